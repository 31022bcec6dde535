/*
 * Generates XSLT 2.0 text that renders CDA sections as WordprocessingML, mostly as Template
 * objects for callers to assemble, and for the stylesheet header by appending lines to an Output.
 * SectionChooser and SectionChooserGrouping build the dispatcher output_Sections or
 * output_Sections_Bodies, which routes a section to an output_Section_<name> template by filter or
 * by $Format. OutputGroups builds Output_Group_<name> templates that select sections and call
 * those same section templates. Filter keys join levels with "-MMT-" and alternatives with 'Ï',
 * and BuildMultipleFilterTest and BuildMultipleFilterXPath expand them into XPath tests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Publish.Xsl
{
    /// <summary>
    /// Holds no state beyond the attribute patterns below. Every method builds its XSLT or
    /// WordprocessingML text from its arguments alone, so the same inputs give the same text,
    /// except for the random nsid in GetDefaultListDefinition.
    /// </summary>
    internal static class DynamicTemplates
    {
        #region Natural Paragraph

        /// <summary>
        /// Each pattern ends with =" so IndexOf stops just before the value's digits. The trailing
        /// =" also keeps w:left=" from matching inside w:leftChar=", and the same holds for the
        /// other plain/Char pairs. getIndentValue skips the pattern's length to reach the number.
        /// </summary>
        private const string leftPattern = "w:left=\"";
        private const string leftCharPattern = "w:leftChar=\"";
        private const string rightPattern = "w:right=\"";
        private const string rightCharPattern = "w:rightChar=\"";
        /// <summary>
        /// The hanging and firstLine pairs follow the same rule. In getIndLine a missing hanging
        /// value falls back to 360, while a missing firstLine value is left out.
        /// </summary>
        private const string hangingPattern = "w:hanging=\"";
        private const string hangingCharPattern = "w:hangingChar=\"";
        private const string firstLinePattern = "w:firstLine=\"";
        private const string firstLineCharPattern = "w:firstLineChar=\"";


        #endregion


        /// <summary>
        /// Builds the named dispatcher that picks which output_Section_&lt;name&gt; template
        /// renders the current section. bodies chooses between two variants:
        /// output_Sections_Bodies, whose calls target the _Body templates and carry table and list
        /// position parameters, and output_Sections. The body is one xsl:if guard around an
        /// optional choose. The choose has a when per top-level filtered section, nested by
        /// $SectionDepth 0, 1 and deeper, and an otherwise that falls back to the Filterless,
        /// FilterlessSub and FilterlessSubSub templates. Each choose, when and otherwise is opened
        /// and closed under the same C# condition, so an edit must change both ends together.
        /// </summary>
        internal static Template SectionChooser(Output output, bool bodies)
        {
            Template sectionChooser;
            // Holds the with-param list that each emitted call-template forwards unchanged. It is
            // built once per variant and inserted with ToString at every call site below.
            StringBuilder parameters = new StringBuilder();

            // The bodies variant declares 18 parameters but forwards 16. FilterTitle and
            // FilterCode are read by the guard and the filter tests in this template and are not
            // passed on, so the called _Body templates see those parameters at their declared
            // defaults.
            if (bodies)
            {
                sectionChooser = new Template("output_Sections_Bodies");
                sectionChooser.AppendLine("<xsl:template name=\"output_Sections_Bodies\">");
                sectionChooser.AppendLine("<xsl:param name=\"Context\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterTitle\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterCode\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionDepth\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Type\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ListDepth\" />");
                sectionChooser.AppendLine("<xsl:param name=\"trNum\" />");
                sectionChooser.AppendLine("<xsl:param name=\"tdNum\" />");
                sectionChooser.AppendLine("<xsl:param name=\"trLast\" />");
                sectionChooser.AppendLine("<xsl:param name=\"tdLast\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Filterless\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Format\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionIndex\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionPosition\" />");
                sectionChooser.AppendLine("<xsl:param name=\"LastSection\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ParentLastSection\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ListItemIndex\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ListItemLast\" />");

                parameters.Append("<xsl:with-param name=\"Context\" select=\"$Context\"/>");
                parameters.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                parameters.Append("<xsl:with-param name=\"Type\" select=\"$Type\"/>");
                parameters.Append("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
                parameters.Append("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
                parameters.Append("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
                parameters.Append("<xsl:with-param name=\"trLast\" select=\"$trLast\"/>");
                parameters.Append("<xsl:with-param name=\"tdLast\" select=\"$tdLast\"/>");
                parameters.Append("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
                parameters.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
                parameters.Append("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
                parameters.Append("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
                parameters.Append("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
                parameters.Append("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
                parameters.Append("<xsl:with-param name=\"ListItemIndex\" select=\"$ListItemIndex\"/>");
                parameters.Append("<xsl:with-param name=\"ListItemLast\" select=\"$ListItemLast\"/>");
            }
            else
            {
                // The plain variant declares and forwards the same ten parameters, FilterTitle and
                // FilterCode included.
                sectionChooser = new Template("output_Sections");
                sectionChooser.AppendLine("<xsl:template name=\"output_Sections\">");
                sectionChooser.AppendLine("<xsl:param name=\"Context\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterTitle\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterCode\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionDepth\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Filterless\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Format\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionIndex\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionPosition\" />");
                sectionChooser.AppendLine("<xsl:param name=\"LastSection\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ParentLastSection\" />");

                parameters.Append("<xsl:with-param name=\"Context\" select=\"$Context\"/>");
                parameters.Append("<xsl:with-param name=\"FilterTitle\" select=\"$FilterTitle\"/>");
                parameters.Append("<xsl:with-param name=\"FilterCode\" select=\"$FilterCode\"/>");
                parameters.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                parameters.Append("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
                parameters.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
                parameters.Append("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
                parameters.Append("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
                parameters.Append("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
                parameters.Append("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            }

            // Outer guard around everything this template emits. It drops a section whose
            // $FilterCode is '9001' on its own, or '9001' as the first, last or a middle level of
            // a -MMT- joined path; for example 'X-MMT-9001' is caught by ends-with. It also drops
            // the call when $Filterless is false and both $FilterCode and $FilterTitle are '0'.
            // The matching </xsl:if> is written just before the template closes.
            sectionChooser.AppendLine("<xsl:if test=\"not($FilterCode='9001' or ends-with($FilterCode, '-MMT-9001') or starts-with($FilterCode, '9001-MMT-') or contains($FilterCode, '-MMT-9001-MMT-')) and not(not($Filterless) and $FilterCode='0' and $FilterTitle='0')\">");

            // This choose is opened only when filtered sections exist. The otherwise opened after
            // the loop and the closing tags at the end use the same HasFilteredSections check, so
            // all three stay paired.
            if (output.HasFilteredSections)
            {
                sectionChooser.AppendLine("<xsl:choose>");
            }

            // Visits every section filter key of the output. GetTemplate returns the template
            // registered under each key.
            foreach (string sectionFilter in output.GetSectionFilters())
            {
                Template temp = output.GetTemplate(sectionFilter);

                // Only top-level filtered keys get a when here. Keys holding -MMT- belong to
                // deeper levels and are reached through temp's subsection templates. Keys starting
                // with Filterless are handled after this loop.
                if (!sectionFilter.Contains("-MMT-") && !sectionFilter.StartsWith("Filterless"))
                {
                    // At depth 1, BuildMultipleFilterTest turns the key into one
                    // mm:TestForSectionMatch call per 'Ï' alternative, joined by or. For the key
                    // 'AÏB' the test is the call for 'A' or the call for 'B'.
                    sectionChooser.AppendLine("<xsl:when test=\"" + BuildMultipleFilterTest(sectionFilter, 1) + "\">");
                    sectionChooser.AppendLine("<xsl:choose>");

                    // At depth 0 the section is the top-level one, so temp's own template renders
                    // it. Deeper sections fall into the otherwise below and are matched against
                    // temp's subsection templates.
                    sectionChooser.AppendLine("<xsl:when test=\"$SectionDepth=0\">");

                    // With Ordering 'template', the depth-0 call is emitted inside
                    // not($Filterless), so a call made with a true $Filterless outputs nothing for
                    // this section. The same wrapper is repeated at each level below.
                    if (output.Ordering.Equals("template"))
                    {
                        sectionChooser.AppendLine("<xsl:if test=\"not($Filterless)\">");
                    }

                    // A template with no formatting templates gets no call, which leaves this when
                    // branch empty but still present. The section therefore matches and renders
                    // nothing.
                    if (temp.FormattingTemplateCount > 0)
                    {
                        // bodies only changes the called name, by adding _Body. Every call site in
                        // this method repeats this two-way split with the same parameter list.
                        if (bodies)
                        {
                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "_Body\">");
                            sectionChooser.AppendLine(parameters.ToString());
                            sectionChooser.AppendLine("</xsl:call-template>");
                        }
                        else
                        {
                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "\">");
                            sectionChooser.AppendLine(parameters.ToString());
                            sectionChooser.AppendLine("</xsl:call-template>");
                        }
                    }

                    if (output.Ordering.Equals("template"))
                    {
                        sectionChooser.AppendLine("</xsl:if>");
                    }

                    sectionChooser.AppendLine("</xsl:when>");
                    sectionChooser.AppendLine("<xsl:otherwise>");

                    // With subsections, deeper sections are routed by a nested choose. Without
                    // them, the else branch below renders deeper sections with temp's own
                    // template.
                    if (temp.SubSectionTemplateCount > 0)
                    {
                        sectionChooser.AppendLine("<xsl:choose>");

                        // Remembers a subsection whose filter attribute is empty, found at level 2
                        // or level 3. Both loops assign it, so the last such subsection visited
                        // wins. The final otherwise calls it in preference to temp.
                        Template otherwiseTemplateClosest = null;
                        Template subTemp;

                        for (int subSubIndex = 0; subSubIndex < temp.SubSectionTemplateCount; subSubIndex++)
                        {
                            subTemp = temp.GetSubsectionTemplate(subSubIndex);

                            // A subsection with an empty filter gets no real test. The when
                            // test=false() placeholder never matches, but it keeps the choose
                            // valid even if every subsection is filterless, since XSLT requires at
                            // least one when inside a choose.
                            if (subTemp.GetAttribute("filter").Equals(""))
                            {
                                otherwiseTemplateClosest = subTemp;  
                                sectionChooser.AppendLine("<xsl:when test=\"false()\"/>");
                            }
                            else
                            {
                                // GetConcatFilter gives the subsection's full path key. At depth
                                // 2, BuildMultipleFilterTest emits one call per pair of
                                // alternatives, so 'AÏB-MMT-C' tests 'A-MMT-C' or 'B-MMT-C'.
                                sectionChooser.AppendLine("<xsl:when test=\"" + BuildMultipleFilterTest(subTemp.GetConcatFilter(), 2) + "\">");
                                sectionChooser.AppendLine("<xsl:choose>");

                                // Depth 1 is the subsection's own level, so subTemp renders it.
                                // Depth 2 and beyond go to the otherwise.
                                sectionChooser.AppendLine("<xsl:when test=\"$SectionDepth=1\">");

                                if (output.Ordering.Equals("template") && !subTemp.GetAttribute("filter").Equals(""))
                                {
                                    sectionChooser.AppendLine("<xsl:if test=\"not($Filterless)\">");
                                }

                                if (subTemp.FormattingTemplateCount > 0)
                                {
                                    if (bodies)
                                    {
                                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subTemp.Name + "_Body\">");
                                        sectionChooser.AppendLine(parameters.ToString());
                                        sectionChooser.AppendLine("</xsl:call-template>");
                                    }
                                    else
                                    {
                                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subTemp.Name + "\">");
                                        sectionChooser.AppendLine(parameters.ToString());
                                        sectionChooser.AppendLine("</xsl:call-template>");
                                    }
                                }

                                if (output.Ordering.Equals("template") && !subTemp.GetAttribute("filter").Equals(""))
                                {
                                    sectionChooser.AppendLine("</xsl:if>");
                                }

                                sectionChooser.AppendLine("</xsl:when>");
                                sectionChooser.AppendLine("<xsl:otherwise>");

                                // Declared for each subsection, so it starts null on every pass.
                                // When subTemp has level-3 subsections, it ends the loop holding
                                // the last one visited.
                                Template subSubTemp = null;
                                if (subTemp.SubSectionTemplateCount > 0)
                                {
                                    // Level-3 choose: one when per filtered grandchild, plus an
                                    // otherwise that renders with subTemp when none of them
                                    // matches.
                                    sectionChooser.AppendLine("<xsl:choose>");
                                    for (int subSubSubIndex = 0; subSubSubIndex < subTemp.SubSectionTemplateCount; subSubSubIndex++)
                                    {
                                        subSubTemp = subTemp.GetSubsectionTemplate(subSubSubIndex);

                                        if (subSubTemp.GetAttribute("filter").Equals(""))
                                        {
                                            otherwiseTemplateClosest = subSubTemp;
                                            sectionChooser.AppendLine("<xsl:when test=\"false()\"/>");
                                        }
                                        else
                                        {
                                            // Depth 3 expands every combination of the three
                                            // levels' alternatives. 'AÏB-MMT-C-MMT-D' yields two
                                            // calls, one for 'A-MMT-C-MMT-D' and one for
                                            // 'B-MMT-C-MMT-D'.
                                            sectionChooser.AppendLine("<xsl:when test=\"" + BuildMultipleFilterTest(subSubTemp.GetConcatFilter(), 3) + "\">");

                                            // At level 3 the Filterless wrapper is left out when
                                            // the path key ends with -MMT-, which means its last
                                            // level is empty.
                                            if (output.Ordering.Equals("template") && !subSubTemp.GetConcatFilter().EndsWith("-MMT-"))
                                            {
                                                sectionChooser.AppendLine("<xsl:if test=\"not($Filterless)\">");
                                            }

                                            if (subSubTemp.FormattingTemplateCount > 0)
                                            {
                                                if (bodies)
                                                {
                                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubTemp.Name + "_Body\">");
                                                    sectionChooser.AppendLine(parameters.ToString());
                                                    sectionChooser.AppendLine("</xsl:call-template>");
                                                }
                                                else
                                                {
                                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubTemp.Name + "\">");
                                                    sectionChooser.AppendLine(parameters.ToString());
                                                    sectionChooser.AppendLine("</xsl:call-template>");
                                                }
                                            }

                                            if (output.Ordering.Equals("template") && !subSubTemp.GetConcatFilter().EndsWith("-MMT-"))
                                            {
                                                sectionChooser.AppendLine("</xsl:if>");
                                            }


                                            sectionChooser.AppendLine("</xsl:when>");
                                        }
                                    }

                                    // No level-3 filter matched, so the level-2 template renders
                                    // the section, provided it has formatting templates.
                                    sectionChooser.AppendLine("<xsl:otherwise>");
                                    if (subTemp.FormattingTemplateCount > 0)
                                    {
                                        if (bodies)
                                        {
                                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subTemp.Name + "_Body\">");
                                            sectionChooser.AppendLine(parameters.ToString());
                                            sectionChooser.AppendLine("</xsl:call-template>");
                                        }
                                        else
                                        {
                                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subTemp.Name + "\">");
                                            sectionChooser.AppendLine(parameters.ToString());
                                            sectionChooser.AppendLine("</xsl:call-template>");
                                        }
                                    }
                                    sectionChooser.AppendLine("</xsl:otherwise>");

                                    sectionChooser.AppendLine("</xsl:choose>");
                                }
                                else if (subSubTemp != null)
                                {
                                    if (bodies)
                                    {
                                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubTemp.Name + "_Body\">");
                                        sectionChooser.AppendLine(parameters.ToString());
                                        sectionChooser.AppendLine("</xsl:call-template>");
                                    }
                                    else
                                    {
                                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubTemp.Name + "\">");
                                        sectionChooser.AppendLine(parameters.ToString());
                                        sectionChooser.AppendLine("</xsl:call-template>");
                                    }
                                }
                                else if (subTemp.FormattingTemplateCount > 0)
                                {
                                    if (bodies)
                                    {
                                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subTemp.Name + "_Body\">");
                                        sectionChooser.AppendLine(parameters.ToString());
                                        sectionChooser.AppendLine("</xsl:call-template>");
                                    }
                                    else
                                    {
                                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subTemp.Name + "\">");
                                        sectionChooser.AppendLine(parameters.ToString());
                                        sectionChooser.AppendLine("</xsl:call-template>");
                                    }
                                }

                                sectionChooser.AppendLine("</xsl:otherwise>");
                                sectionChooser.AppendLine("</xsl:choose>");

                                sectionChooser.AppendLine("</xsl:when>"); //subTemp
                            }
                        }

                        // Level-2 fallback. The remembered filterless subsection renders the
                        // section if one was found; otherwise temp renders it, when temp has
                        // formatting templates.
                        sectionChooser.AppendLine("<xsl:otherwise>");
                        if (otherwiseTemplateClosest != null)
                        {
                            if (bodies)
                            {
                                sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + otherwiseTemplateClosest.Name + "_Body\">");
                                sectionChooser.AppendLine(parameters.ToString());
                                sectionChooser.AppendLine("</xsl:call-template>");
                            }
                            else
                            {
                                sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + otherwiseTemplateClosest.Name + "\">");
                                sectionChooser.AppendLine(parameters.ToString());
                                sectionChooser.AppendLine("</xsl:call-template>");
                            }
                        }
                        else if (temp.FormattingTemplateCount > 0)
                        {
                            if (bodies)
                            {
                                sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "_Body\">");
                                sectionChooser.AppendLine(parameters.ToString());
                                sectionChooser.AppendLine("</xsl:call-template>");
                            }
                            else
                            {
                                sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "\">");
                                sectionChooser.AppendLine(parameters.ToString());
                                sectionChooser.AppendLine("</xsl:call-template>");
                            }
                        }

                        sectionChooser.AppendLine("</xsl:otherwise>");

                        sectionChooser.AppendLine("</xsl:choose>");
                    }
                    else if (temp.FormattingTemplateCount > 0)
                    {
                        if (bodies)
                        {
                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "_Body\">");
                            sectionChooser.AppendLine(parameters.ToString());
                            sectionChooser.AppendLine("</xsl:call-template>");
                        }
                        else
                        {
                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "\">");
                            sectionChooser.AppendLine(parameters.ToString());
                            sectionChooser.AppendLine("</xsl:call-template>");
                        }
                    }

                    sectionChooser.AppendLine("</xsl:otherwise>");

                    sectionChooser.AppendLine("</xsl:choose>");
                    sectionChooser.AppendLine("</xsl:when>"); //temp
                }
            }

            // Sections that match no filtered key land here and are handled by the Filterless
            // templates. Without filtered sections, the Filterless code below runs directly inside
            // the guard.
            if (output.HasFilteredSections)
            {
                sectionChooser.AppendLine("<xsl:otherwise>");
            }

            // The three fixed keys hold the templates used below for unmatched sections at depth
            // 0, depth 1 and deeper. A lookup that returns null is treated as absent.
            Template temp2 = output.GetTemplate("Filterless");
            Template filterlessSub = output.GetTemplate("FilterlessSub");
            Template temp3 = output.GetTemplate("FilterlessSubSub");
            Template subSect;
            Template subSubSect;
            // When Filterless has subsections, its call is limited to $SectionDepth=0 and a choose
            // routes deeper sections. Without subsections, it renders the section at every depth.
            if (temp2 != null)
            {
                //Begin Filterless
                if (temp2.SubSectionTemplateCount > 0)
                {
                    sectionChooser.AppendLine("<xsl:choose>");
                    sectionChooser.AppendLine("<xsl:when test=\"$SectionDepth=0\">");
                }

                if (bodies)
                {
                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp2.Name + "_Body\">");
                    sectionChooser.AppendLine(parameters.ToString());
                    sectionChooser.AppendLine("</xsl:call-template>");
                }
                else
                {
                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp2.Name + "\">");
                    sectionChooser.AppendLine(parameters.ToString());
                    sectionChooser.AppendLine("</xsl:call-template>");
                }

                if (temp2.SubSectionTemplateCount > 0)
                {
                    sectionChooser.AppendLine("</xsl:when>");
                }
            }

            // For deeper sections, each filtered subsection of Filterless gets a depth-2 test.
            // FilterlessSub is skipped here and becomes the fallback further down.
            if (temp2 != null && temp2.SubSectionTemplateCount > 0)
            {
                sectionChooser.AppendLine("<xsl:otherwise>");

                // The inner choose exists only when Filterless has filtered subsections. The
                // otherwise and the closing tag further down test the same property, so the tags
                // stay balanced.
                if (temp2.HasFilteredSubSections)
                {
                    sectionChooser.AppendLine("<xsl:choose>");
                }

                for (int subIndex = 0; subIndex < temp2.SubSectionTemplateCount; subIndex++)
                {
                    subSect = temp2.GetSubsectionTemplate(subIndex);
                    if (!subSect.GetConcatFilter().Equals("FilterlessSub"))
                    {

                        sectionChooser.AppendLine("<xsl:when test=\"" + BuildMultipleFilterTest(subSect.GetConcatFilter(), 2) + "\">");


                        // A subsection with children splits again by depth: $SectionDepth=1
                        // renders it, and deeper sections are matched against its children.
                        if (subSect.SubSectionTemplateCount > 0)
                        {
                            sectionChooser.AppendLine("<xsl:choose>");
                            sectionChooser.AppendLine("<xsl:when test=\"$SectionDepth=1\">");
                        }
                        if (subSect.FormattingTemplateCount > 0)
                        {
                            if (bodies)
                            {
                                sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSect.Name + "_Body\">");
                                sectionChooser.AppendLine(parameters.ToString());
                                sectionChooser.AppendLine("</xsl:call-template>");
                            }
                            else
                            {
                                sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSect.Name + "\">");
                                sectionChooser.AppendLine(parameters.ToString());
                                sectionChooser.AppendLine("</xsl:call-template>");
                            }
                        }

                        if (subSect.SubSectionTemplateCount > 0)
                        {
                            sectionChooser.AppendLine("</xsl:when>");
                            sectionChooser.AppendLine("<xsl:otherwise>");

                            if (subSect.HasFilteredSubSections)
                            {
                                sectionChooser.AppendLine("<xsl:choose>");
                            }

                            // Loops over the children of the template registered under subSect's
                            // path key, which is looked up afresh through output.GetTemplate on
                            // each pass, rather than over subSect directly.
                            for (int subSubIndex = 0; subSubIndex < output.GetTemplate(subSect.GetConcatFilter()).SubSectionTemplateCount; subSubIndex++)
                            {
                                subSubSect = output.GetTemplate(subSect.GetConcatFilter()).GetSubsectionTemplate(subSubIndex);
                                // The FilterlessSubSub child gets no when. Sections that match no
                                // level-3 filter reach the otherwise below.
                                if (!subSubSect.GetConcatFilter().Equals("FilterlessSubSub"))
                                {
                                    sectionChooser.AppendLine("<xsl:when test=\"" + BuildMultipleFilterTest(subSubSect.GetConcatFilter(), 3) + "\">");

                                    if (subSubSect.FormattingTemplateCount > 0)
                                    {
                                        if (bodies)
                                        {
                                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubSect.Name + "_Body\">");
                                            sectionChooser.AppendLine(parameters.ToString());
                                            sectionChooser.AppendLine("</xsl:call-template>");
                                        }
                                        else
                                        {
                                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubSect.Name + "\">");
                                            sectionChooser.AppendLine(parameters.ToString());
                                            sectionChooser.AppendLine("</xsl:call-template>");
                                        }
                                    }

                                    sectionChooser.AppendLine("</xsl:when>");
                                }
                            }

                            if (subSect.HasFilteredSubSections)
                            {
                                sectionChooser.AppendLine("<xsl:otherwise>");
                            }


                            // A subsection with a filterless child renders unmatched deeper
                            // sections with the template registered under its filter plus a
                            // trailing -MMT-. For example, the filter 'A' uses the key 'A-MMT-'.
                            if (subSect.HasFilterlessSubSection)
                            {
                                Template filterlessSubSect = output.GetTemplate(subSect.GetAttribute("filter") + "-MMT-");

                                if (bodies)
                                {
                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + filterlessSubSect.Name + "_Body\">");
                                    sectionChooser.AppendLine(parameters.ToString());
                                    sectionChooser.AppendLine("</xsl:call-template>");
                                }
                                else
                                {
                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + filterlessSubSect.Name + "\">");
                                    sectionChooser.AppendLine(parameters.ToString());
                                    sectionChooser.AppendLine("</xsl:call-template>");
                                }
                            }
                            else if (subSect.FormattingTemplateCount > 0)
                            {
                                if (bodies)
                                {
                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSect.Name + "_Body\">");
                                    sectionChooser.AppendLine(parameters.ToString());
                                    sectionChooser.AppendLine("</xsl:call-template>");
                                }
                                else
                                {
                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSect.Name + "\">");
                                    sectionChooser.AppendLine(parameters.ToString());
                                    sectionChooser.AppendLine("</xsl:call-template>");
                                }
                            }

                            if (subSect.HasFilteredSubSections)
                            {
                                sectionChooser.AppendLine("</xsl:otherwise>");
                                sectionChooser.AppendLine("</xsl:choose>");
                            }

                            sectionChooser.AppendLine("</xsl:otherwise>");
                            sectionChooser.AppendLine("</xsl:choose>");
                        }

                        sectionChooser.AppendLine("</xsl:when>");
                    }
                }

                // With a FilterlessSub template, unmatched subsections go through it. Depth 1
                // calls FilterlessSub, and deeper sections try its filtered children, then
                // FilterlessSubSub, then FilterlessSub itself.
                if (filterlessSub != null)
                {
                    if (temp2.HasFilteredSubSections)
                    {
                        sectionChooser.AppendLine("<xsl:otherwise>");
                    }

                    // This choose splits FilterlessSub's work by depth: at $SectionDepth=1 it
                    // renders the section, and deeper sections go to its otherwise.
                    sectionChooser.AppendLine("<xsl:choose>");
                    sectionChooser.AppendLine("<xsl:when test=\"$SectionDepth=1\">");

                    if (bodies)
                    {
                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + filterlessSub.Name + "_Body\">");
                        sectionChooser.AppendLine(parameters.ToString());
                        sectionChooser.AppendLine("</xsl:call-template>");
                    }
                    else
                    {
                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + filterlessSub.Name + "\">");
                        sectionChooser.AppendLine(parameters.ToString());
                        sectionChooser.AppendLine("</xsl:call-template>");
                    }
                    sectionChooser.AppendLine("</xsl:when>");

                    sectionChooser.AppendLine("<xsl:otherwise>");
                    if (filterlessSub.HasFilteredSubSections)
                    {
                        sectionChooser.AppendLine("<xsl:choose>");
                    }
                    // Each child of FilterlessSub gets a depth-3 test except FilterlessSubSub,
                    // which is reached only through the fallback below.
                    for (int subSubIndex = 0; subSubIndex < filterlessSub.SubSectionTemplateCount; subSubIndex++)
                    {
                        subSubSect = filterlessSub.GetSubsectionTemplate(subSubIndex);

                        if (!subSubSect.GetConcatFilter().Equals("FilterlessSubSub"))
                        {
                            sectionChooser.AppendLine("<xsl:when test=\"" + BuildMultipleFilterTest(subSubSect.GetConcatFilter(), 3) + "\">");

                            if (subSubSect.FormattingTemplateCount > 0)
                            {
                                if (bodies)
                                {
                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubSect.Name + "_Body\">");
                                    sectionChooser.AppendLine(parameters.ToString());
                                    sectionChooser.AppendLine("</xsl:call-template>");
                                }
                                else
                                {
                                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + subSubSect.Name + "\">");
                                    sectionChooser.AppendLine(parameters.ToString());
                                    sectionChooser.AppendLine("</xsl:call-template>");
                                }
                            }

                            sectionChooser.AppendLine("</xsl:when>");
                        }
                    }

                    if (filterlessSub.HasFilteredSubSections)
                    {
                        sectionChooser.AppendLine("<xsl:otherwise>");
                    }

                    // When FilterlessSubSub is registered, it renders the deepest unmatched
                    // sections; otherwise FilterlessSub renders them too.
                    if (temp3 != null)
                    {
                        if (bodies)
                        {
                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp3.Name + "_Body\">");
                            sectionChooser.AppendLine(parameters.ToString());
                            sectionChooser.AppendLine("</xsl:call-template>");
                        }
                        else
                        {
                            sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp3.Name + "\">");
                            sectionChooser.AppendLine(parameters.ToString());
                            sectionChooser.AppendLine("</xsl:call-template>");
                        }
                    }
                    else if (bodies)
                    {
                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + filterlessSub.Name + "_Body\">");
                        sectionChooser.AppendLine(parameters.ToString());
                        sectionChooser.AppendLine("</xsl:call-template>");
                    }
                    else
                    {
                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + filterlessSub.Name + "\">");
                        sectionChooser.AppendLine(parameters.ToString());
                        sectionChooser.AppendLine("</xsl:call-template>");
                    }

                    if (filterlessSub.HasFilteredSubSections)
                    {
                        sectionChooser.AppendLine("</xsl:otherwise>");
                        sectionChooser.AppendLine("</xsl:choose>");
                    }
                    sectionChooser.AppendLine("</xsl:otherwise>");

                    sectionChooser.AppendLine("</xsl:choose>");

                    // Closes the otherwise opened above under the same HasFilteredSubSections
                    // test.
                    if (temp2.HasFilteredSubSections)
                    {
                        sectionChooser.AppendLine("</xsl:otherwise>");
                    }
                }
                else if (temp2.HasFilteredSubSections)
                {
                    sectionChooser.AppendLine("<xsl:otherwise>");
                    if (bodies)
                    {
                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp2.Name + "_Body\">");
                        sectionChooser.AppendLine(parameters.ToString());
                        sectionChooser.AppendLine("</xsl:call-template>");
                    }
                    else
                    {
                        sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp2.Name + "\">");
                        sectionChooser.AppendLine(parameters.ToString());
                        sectionChooser.AppendLine("</xsl:call-template>");
                    }
                    sectionChooser.AppendLine("</xsl:otherwise>");
                }

                if (temp2.HasFilteredSubSections)
                {
                    sectionChooser.AppendLine("</xsl:choose>");
                }

                // Closes the depth-based choose opened when Filterless has subsections. This block
                // runs only under that same condition, so the pair matches.
                sectionChooser.AppendLine("</xsl:otherwise>");
                sectionChooser.AppendLine("</xsl:choose>");
            }


            if (output.HasFilteredSections)
            {
                sectionChooser.AppendLine("</xsl:otherwise>");
                sectionChooser.AppendLine("</xsl:choose>");
            }

            // Closes the outer guard and the named template. The Template is returned and is not
            // added to the output here.
            sectionChooser.AppendLine("</xsl:if>");
            sectionChooser.AppendLine("</xsl:template>");

            return sectionChooser;
        }

        /// <summary>
        /// Builds one Output_Group_&lt;name&gt; template per top-level section key. Each template
        /// selects the matching top-level sections of the CDA document and renders them through the
        /// output_Section templates at depth 0. Keys with -MMT- are skipped as deeper levels. A key
        /// with several 'Ï' alternatives gets one selection and one loop per alternative, emitted
        /// in the key's order, so each alternative's sections are rendered as a separate run.
        /// </summary>
        internal static List<Template> OutputGroups(Output output)
        {
            List<Template> groups = new List<Template>();

            foreach (string sectionFilter in output.GetSectionFilters())
            {
                if (!sectionFilter.Contains("-MMT-"))
                {
                    // Skips a key only when it both starts with Filterless and ends with Sub.
                    // 'Filterless' passes, while 'FilterlessSub' and 'FilterlessSubSub' do not.
                    if (!sectionFilter.StartsWith("Filterless") || !sectionFilter.EndsWith("Sub"))
                    {
                        Template temp = output.GetTemplate(sectionFilter);

                        Template groupTemplate = new Template(sectionFilter);
                        // The emitted name uses temp.Name, while the Template object itself is
                        // named by the key.
                        groupTemplate.AppendLine("<xsl:template name=\"Output_Group_" + temp.Name + "\">");

                        // Each alternative becomes its own variable, siblings0, siblings1 and so
                        // on in key order, so later alternatives can check whether earlier ones
                        // selected anything.
                        string[] filters = sectionFilter.Split('Ï');

                        for (int i = 0; i < filters.Length; i++)
                        {
                            string filter = filters[i];
                            string glue = "";

                            // glue becomes the SectionPosition value. The first alternative passes
                            // its position(). A later alternative passes '10' when any earlier
                            // alternative selected sections, and its own position() otherwise. For
                            // i = 2 the text is if (count($siblings0) &gt; 0 or count($siblings1)
                            // &gt; 0) then ('10') else (position()), with &gt; escaped because it
                            // ends up inside an attribute.
                            if (i == 0)
                            {
                                glue = "position()";
                            }
                            else
                            {
                                glue = "if (";

                                for (int x = 0; x < i; x++)
                                {
                                    glue += "count($siblings" + x + ") &gt; 0";
                                    if (x + 1 < i)
                                    {
                                        glue += " or ";
                                    }
                                }

                                glue += ") then ('10') else (position())";
                            }

                            string bodyFilter = "";
                            string titleFilter = "";

                            // bodyFilter keeps a section only when there is non-empty text in its
                            // cda:content elements, or in content inside child components not
                            // coded 9001, after skipping content styled HIDDEN or BOOKMARK.
                            // Padding @styleCode with spaces matches whole tokens: 'bold hidden'
                            // becomes ' BOLD HIDDEN ', which contains ' HIDDEN '.
                            if (output.HideSectionsWithEmptyBodies)
                            {
                                bodyFilter = " and (string-length(string-join(cda:text//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0 or string-length(string-join(cda:component[not(cda:section/cda:code/@code='9001')]//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0)";
                            }
                            // With both flags set, both predicates are appended with and, so a
                            // section needs visible body text and a non-blank title.
                            if (output.HideSectionsWithEmptyTitles)
                            {
                                titleFilter = " and (string-length(normalize-space(cda:title)) &gt; 0)";
                            }
                            // With neither flag set, the two strings form one bracketed or.
                            // bodyFilter opens an extra parenthesis and titleFilter closes it,
                            // giving and ((body tests) or (title test)). A section is then kept
                            // when it has visible body text or a non-blank title.
                            if (!output.HideSectionsWithEmptyBodies && !output.HideSectionsWithEmptyTitles)
                            {
                                bodyFilter = " and ((string-length(string-join(cda:text//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0 or string-length(string-join(cda:component[not(cda:section/cda:code/@code='9001')]//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0)";
                                titleFilter = " or (string-length(normalize-space(cda:title)) &gt; 0))";
                            }

                            // The third argument of mm:GetSiblings is false() when the section
                            // template's filter attribute is empty and true() otherwise. The
                            // selection is the top-level sections that match SectionTest plus the
                            // body and title predicates.
                            if (temp.GetAttribute("filter").Equals(""))
                            {
                                // Every branch above appends an ' and ...' clause. So when
                                // SectionTest returns '1' for a filterless key, the predicate
                                // reads 1 and (...), where 1 acts as true rather than as a
                                // position.
                                groupTemplate.AppendLine("<xsl:variable name=\"siblings" + i + "\" select=\"mm:GetSiblings(/, /cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[" + SectionTest(filter) + bodyFilter + titleFilter + "], false())\"/>");
                            }
                            else
                            {
                                groupTemplate.AppendLine("<xsl:variable name=\"siblings" + i + "\" select=\"mm:GetSiblings(/, /cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[" + SectionTest(filter) + bodyFilter + titleFilter + "], true())\"/>");
                            }

                            // LastSection counts every selected sibling. Each call passes
                            // position() = $LastSection, so the section template can tell whether
                            // it is the last section of this alternative.
                            groupTemplate.AppendLine("<xsl:variable name=\"LastSection\" select=\"count($siblings" + i + ")\"/>");
                            groupTemplate.AppendLine("<xsl:for-each select=\"$siblings" + i + "\">");
                            // Sections coded 9001 are skipped inside the loop, but they still
                            // occupy a position and are still counted in $LastSection.
                            groupTemplate.AppendLine("<xsl:if test=\"not(./cda:code/@code='9001')\">");

                            groupTemplate.AppendLine("<xsl:choose>");

                            // The first section of an alternative is always rendered with the
                            // group's own template. Later sections use it only when
                            // groupFormatting is 'true'; otherwise they use the Filterless
                            // template, which must then be registered.
                            groupTemplate.AppendLine("<xsl:when test=\"position()=1\">");



                            groupTemplate.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "\">");
                            groupTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"''\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"''\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"0\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"''\"/>");
                            // Format carries the template's concat filter, and SectionIndex
                            // appends a dot and the position. With concat filter 'A' and
                            // position() 2, SectionIndex is 'A.2'.
                            groupTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"'" + temp.GetConcatFilter() + "'\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"concat('" + temp.GetConcatFilter() + "', '.', string(position()))\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"" + glue + "\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"position() = $LastSection\"/>");
                            groupTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"false()\"/>");
                            groupTemplate.AppendLine("</xsl:call-template>");

                            groupTemplate.AppendLine("</xsl:when>");

                            groupTemplate.AppendLine("<xsl:otherwise>");

                            if (temp.GetAttribute("groupFormatting").Equals("true"))
                            {
                                groupTemplate.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "\">");
                                groupTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"''\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"''\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"0\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"''\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"'" + temp.GetConcatFilter() + "'\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"concat('" + temp.GetConcatFilter() + "', '.', string(position()))\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"" + glue + "\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"position() = $LastSection\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"false()\"/>");
                                groupTemplate.AppendLine("</xsl:call-template>");
                            }
                            else
                            {
                                // Here Format and SectionIndex come from the Filterless template's
                                // concat filter, so these sections are indexed under Filterless
                                // rather than under the group's key.
                                groupTemplate.AppendLine("<xsl:call-template name=\"output_Section_" + output.GetTemplate("Filterless").Name + "\">");
                                groupTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"''\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"''\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"0\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"''\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"'" + output.GetTemplate("Filterless").GetConcatFilter() + "'\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"concat('" + output.GetTemplate("Filterless").GetConcatFilter() + "', '.', string(position()))\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"" + glue + "\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"position() = $LastSection\"/>");
                                groupTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"false()\"/>");
                                groupTemplate.AppendLine("</xsl:call-template>");
                            }
                            groupTemplate.AppendLine("</xsl:otherwise>");
                            groupTemplate.AppendLine("</xsl:choose>");

                            groupTemplate.AppendLine("</xsl:if>");

                            groupTemplate.AppendLine("</xsl:for-each>");

                            // For a template that has an inTable attribute and whose own text has
                            // no <w:tc, an alternative that selected no sections still emits one
                            // paragraph holding a single preserved space.
                            if (temp.ContainsAttribute("inTable") && !temp.ToString().Contains("<w:tc"))
                            {
                                groupTemplate.AppendLine("<xsl:if test=\"count($siblings" + i + ") = 0\">");
                                groupTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                groupTemplate.AppendLine("<w:p><w:r><w:t xml:space=\"preserve\"> </w:t></w:r></w:p>");
                                groupTemplate.AppendLine("]]></xsl:text>");
                                groupTemplate.AppendLine("</xsl:if>");
                            }
                        }

                        // The closing tag follows all alternatives, so one named template renders
                        // every alternative of the key in turn.
                        groupTemplate.AppendLine("</xsl:template>");
                        groups.Add(groupTemplate);
                    }
                }
            }

            return groups;
        }

        /// <summary>
        /// Builds a recursive named template that writes the plain-text indent for each list level,
        /// from Count up to ListDepth. With a section, it builds outputListIndents_&lt;name&gt;
        /// from that section's own list definitions; with null, it builds outputListIndents from
        /// the output's definitions. Definitions are reused cyclically by Count mod their number,
        /// so with three definitions Count 4 uses definitions[1].
        /// </summary>
        internal static Template OutputListIndents(Output output, Template section)
        {
            Template TheTemplate;
            List<PlainTextListDefintion> definitions = null;
            if (section != null)
            {
                if (!section.UseLocalPlainTextSettings)
                {
                    // Throws a plain Exception when the section does not use local plain-text
                    // settings. The output-wide variant is built by passing null instead.
                    throw new Exception("Don't call this method if you do not have a section with UseLocalPlainTextSettings=true");
                }
                definitions = section.PlainTextListDefinitions;
                TheTemplate = new Template("OutputListIndents_" + section.Name);
                TheTemplate.AppendLine("<xsl:template name=\"outputListIndents_" + section.Name + "\">");
            }
            else
            {
                definitions = output.PlainTextListDefinitions;
                TheTemplate = new Template("OutputListIndents");
                TheTemplate.AppendLine("<xsl:template name=\"outputListIndents\">");
            }

            TheTemplate.AppendLine("<xsl:param name=\"ListDepth\"/>");
            TheTemplate.AppendLine("<xsl:param name=\"Count\"/>");
            // The recursion stops once Count exceeds ListDepth. Started with Count 1 and ListDepth
            // 2, the template writes indents for Count 1 and 2, then calls itself once more with
            // Count 3, which outputs nothing.
            TheTemplate.AppendLine("<xsl:if test=\"$Count &lt;= $ListDepth\">");
            TheTemplate.AppendLine("<xsl:choose>");

            for (int i = 0; i < definitions.Count; i++)
            {
                // With two definitions, Counts 1, 2 and 3 select indexes 1, 0 and 1.
                TheTemplate.AppendLine("<xsl:when test=\"$Count mod " + definitions.Count + " = " + i + "\">");

                // IndentAsSpaces writes IndentQuantity spaces through mm:repeatChar inside a w:t
                // with xml:space preserve; the tags are emitted unescaped through CDATA text.
                // Otherwise IndentQuantity is passed to the repeatTab template.
                if (definitions[i].IndentAsSpaces)
                {
                    TheTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    TheTemplate.AppendLine("<w:t xml:space=\"preserve\">");
                    TheTemplate.AppendLine("]]></xsl:text>");
                    TheTemplate.AppendLine("<xsl:value-of select=\"mm:repeatChar(' ', " + definitions[i].IndentQuantity + ")\"/>");
                    TheTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    TheTemplate.AppendLine("</w:t>");
                    TheTemplate.AppendLine("]]></xsl:text>");
                }
                else
                {
                    TheTemplate.AppendLine("<xsl:call-template name=\"repeatTab\">");
                    TheTemplate.AppendLine("<xsl:with-param name=\"amount\" select=\"" + definitions[i].IndentQuantity + "\"/>");
                    TheTemplate.AppendLine("</xsl:call-template>");
                }
                TheTemplate.AppendLine("</xsl:when>");

            }


            TheTemplate.AppendLine("</xsl:choose>");
            // The recursive call must use the same name as the template header above, so the
            // section-specific variant calls itself by its suffixed name.
            if (section != null)
            {
                TheTemplate.AppendLine("<xsl:call-template name=\"outputListIndents_" + section.Name+"\">");
            }
            else
            {
                TheTemplate.AppendLine("<xsl:call-template name=\"outputListIndents\">");
            }
            TheTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            TheTemplate.AppendLine("<xsl:with-param name=\"Count\" select=\"$Count + 1\"/>");
            TheTemplate.AppendLine("</xsl:call-template>");
            TheTemplate.AppendLine("</xsl:if>");
            TheTemplate.AppendLine("</xsl:template>");

            return TheTemplate;
        }



        /// <summary>
        /// Grouping counterpart of SectionChooser. It declares the same parameters and forwards the
        /// same list, but routes only on the string value of $Format, with one when per section key
        /// that calls that key's template. There is no guard and no depth test. A $Format that
        /// matches no key outputs nothing, because the choose has no otherwise.
        /// </summary>
        internal static Template SectionChooserGrouping(Output output, bool bodies)
        {
            Template sectionChooser;
            StringBuilder parameters = new StringBuilder();

            if (bodies)
            {
                sectionChooser = new Template("output_Sections_Bodies");
                sectionChooser.AppendLine("<xsl:template name=\"output_Sections_Bodies\">");
                sectionChooser.AppendLine("<xsl:param name=\"Context\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterTitle\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterCode\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionDepth\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Type\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ListDepth\" />");
                sectionChooser.AppendLine("<xsl:param name=\"trNum\" />");
                sectionChooser.AppendLine("<xsl:param name=\"tdNum\" />");
                sectionChooser.AppendLine("<xsl:param name=\"trLast\" />");
                sectionChooser.AppendLine("<xsl:param name=\"tdLast\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Filterless\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Format\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionIndex\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionPosition\" />");
                sectionChooser.AppendLine("<xsl:param name=\"LastSection\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ParentLastSection\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ListItemIndex\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ListItemLast\" />");

                parameters.Append("<xsl:with-param name=\"Context\" select=\"$Context\"/>");
                parameters.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                parameters.Append("<xsl:with-param name=\"Type\" select=\"$Type\"/>");
                parameters.Append("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
                parameters.Append("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
                parameters.Append("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
                parameters.Append("<xsl:with-param name=\"trLast\" select=\"$trLast\"/>");
                parameters.Append("<xsl:with-param name=\"tdLast\" select=\"$tdLast\"/>");
                parameters.Append("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
                parameters.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
                parameters.Append("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
                parameters.Append("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
                parameters.Append("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
                parameters.Append("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
                parameters.Append("<xsl:with-param name=\"ListItemIndex\" select=\"$ListItemIndex\"/>");
                parameters.Append("<xsl:with-param name=\"ListItemLast\" select=\"$ListItemLast\"/>");
            }
            else
            {
                sectionChooser = new Template("output_Sections");
                sectionChooser.AppendLine("<xsl:template name=\"output_Sections\">");
                sectionChooser.AppendLine("<xsl:param name=\"Context\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterTitle\" />");
                sectionChooser.AppendLine("<xsl:param name=\"FilterCode\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionDepth\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Filterless\" />");
                sectionChooser.AppendLine("<xsl:param name=\"Format\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionIndex\" />");
                sectionChooser.AppendLine("<xsl:param name=\"SectionPosition\" />");
                sectionChooser.AppendLine("<xsl:param name=\"LastSection\" />");
                sectionChooser.AppendLine("<xsl:param name=\"ParentLastSection\" />");

                parameters.Append("<xsl:with-param name=\"Context\" select=\"$Context\"/>");
                parameters.Append("<xsl:with-param name=\"FilterTitle\" select=\"$FilterTitle\"/>");
                parameters.Append("<xsl:with-param name=\"FilterCode\" select=\"$FilterCode\"/>");
                parameters.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                parameters.Append("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
                parameters.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
                parameters.Append("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
                parameters.Append("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
                parameters.Append("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
                parameters.Append("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            }
            // Finds whether Filterless has a filterless subsection and, if it does, whether that
            // subsection has one of its own. The Filterless template must be registered, since it
            // is used without a null check.
            Template filteredSub = output.GetTemplate("Filterless");
            bool filterlessSub = filteredSub.HasFilterlessSubSection;
            bool filterlessSubSub = false;
            if (filterlessSub)
            {
                // Steps down to the subsection registered under the empty filter, so that
                // filterlessSubSub reflects the second level.
                filteredSub = filteredSub.GetSubsectionTemplate("");
                filterlessSubSub = filteredSub.HasFilterlessSubSection;
            }


            sectionChooser.AppendLine("<xsl:choose>");
            foreach (string sectionFilter in output.GetSectionFilters())
            {
                Template temp = output.GetTemplate(sectionFilter);

                string temp2 = temp.GetConcatFilter();
                // When no separate template exists for a deeper filterless level, its Format value
                // is folded into the parent's test by splicing quotes. For Filterless without a
                // filterless subsection, the test reads string($Format)='Filterless' or
                // string($Format)='FilterlessSub' or string($Format)='FilterlessSubSub'.
                if (temp2.Equals("Filterless"))
                {
                    if (!filterlessSub)
                    {
                        temp2 += "' or string($Format)='FilterlessSub' or string($Format)='FilterlessSubSub";
                    }
                }
                else if (sectionFilter.Equals("FilterlessSub"))
                {
                    // For the FilterlessSub key, only FilterlessSubSub is folded in, and only when
                    // there is no second-level filterless subsection.
                    if (!filterlessSubSub)
                    {
                        temp2 += "' or string($Format)='FilterlessSubSub";
                    }
                }

                // Each key's test compares $Format with the template's concat filter, which is the
                // value OutputGroups passes as Format.
                sectionChooser.AppendLine("<xsl:when test=\"string($Format)='" + temp2 + "'\">");

                if (bodies)
                {
                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "_Body\">");
                }
                else
                {
                    sectionChooser.AppendLine("<xsl:call-template name=\"output_Section_" + temp.Name + "\">");
                }

                // The same forwarded parameter list as in SectionChooser, chosen by bodies.
                sectionChooser.AppendLine(parameters.ToString());
                sectionChooser.AppendLine("</xsl:call-template>");

                sectionChooser.AppendLine("</xsl:when>");
            }
            sectionChooser.AppendLine("</xsl:choose>"); //Filtered

            sectionChooser.AppendLine("</xsl:template>");

            return sectionChooser;
        }

        /// <summary>
        /// Builds the output_Section_&lt;name&gt;_Spacing template. It writes the spacing markup
        /// between two consecutive body elements, chosen by $CurrentElement and $NextElement among
        /// paragraph, list and table. Nine counts start from the output's settings and can be
        /// overridden per section, and buildSpacingOutput turns each count into markup. Returns
        /// null when the output has no paragraph-to-paragraph setting, so callers must handle a
        /// missing spacing template.
        /// </summary>
        internal static Template BuildSpacingXSL(Template sectionTemplate, Output output, string paragraphText, string endP)
        {
            if (output.SpacingParaPara == null)
            {
                return null;
            }

            //course toc doesn't enjoy paragraphs within tables, the paragraph is automatically changed to a line break...so we are forcing a line break.
            bool forceLineBreak = false;

            // Line breaks are forced when this section or its parent has childSectionAsParagraph
            // set to 'true'. The parent is checked first, but either one is enough.
            if (sectionTemplate.ParentTemplate != null && sectionTemplate.ParentTemplate.GetAttribute("childSectionAsParagraph").Equals("true"))
            {
                forceLineBreak = true;
            }
            else if (sectionTemplate.GetAttribute("childSectionAsParagraph").Equals("true"))
            {
                forceLineBreak = true;
            }

            // Template text containing a <w:tc table cell turns the forced line break back off,
            // whatever the attributes say.
            if (sectionTemplate.ToString().Contains("<w:tc"))
            {
                forceLineBreak = false;
            }

            // Convert.ToSByte limits each count to -128..127; a setting outside that range throws
            // OverflowException.
            sbyte paraPara = Convert.ToSByte(output.SpacingParaPara);
            sbyte paraList = Convert.ToSByte(output.SpacingParaList);
            sbyte paraTable = Convert.ToSByte(output.SpacingParaTable);

            sbyte listPara = Convert.ToSByte(output.SpacingListPara);
            sbyte listList = Convert.ToSByte(output.SpacingListList);
            sbyte listTable = Convert.ToSByte(output.SpacingListTable);

            sbyte tablePara = Convert.ToSByte(output.SpacingTablePara);
            sbyte tableList = Convert.ToSByte(output.SpacingTableList);
            sbyte tableTable = Convert.ToSByte(output.SpacingTableTable);


            string temp;

            // Each section attribute overrides the matching output setting unless it is empty or
            // '-', which keep the output-level value. For example, a paragraphListSpacing of '3'
            // replaces SpacingParaList, while '-' keeps it.
            if (sectionTemplate.ContainsAttribute("paragraphParagraphSpacing"))
            {
                temp = sectionTemplate.GetAttribute("paragraphParagraphSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    paraPara = Convert.ToSByte(temp);
                }
            }
            if (sectionTemplate.ContainsAttribute("paragraphListSpacing"))
            {
                temp = sectionTemplate.GetAttribute("paragraphListSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    paraList = Convert.ToSByte(temp);
                }
            }
            if (sectionTemplate.ContainsAttribute("paragraphTableSpacing"))
            {
                temp = sectionTemplate.GetAttribute("paragraphTableSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    paraTable = Convert.ToSByte(temp);
                }
            }

            if (sectionTemplate.ContainsAttribute("listParagraphSpacing"))
            {
                temp = sectionTemplate.GetAttribute("listParagraphSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    listPara = Convert.ToSByte(temp);
                }
            }
            if (sectionTemplate.ContainsAttribute("listListSpacing"))
            {
                temp = sectionTemplate.GetAttribute("listListSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    listList = Convert.ToSByte(temp);
                }
            }
            if (sectionTemplate.ContainsAttribute("listTableSpacing"))
            {
                temp = sectionTemplate.GetAttribute("listTableSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    listTable = Convert.ToSByte(temp);
                }
            }

            if (sectionTemplate.ContainsAttribute("tableParagraphSpacing"))
            {
                temp = sectionTemplate.GetAttribute("tableParagraphSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    tablePara = Convert.ToSByte(temp);
                }
            }
            if (sectionTemplate.ContainsAttribute("tableListSpacing"))
            {
                temp = sectionTemplate.GetAttribute("tableListSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    tableList = Convert.ToSByte(temp);
                }
            }
            if (sectionTemplate.ContainsAttribute("tableTableSpacing"))
            {
                temp = sectionTemplate.GetAttribute("tableTableSpacing");
                if (!String.IsNullOrEmpty(temp) && !temp.Equals("-"))
                {
                    tableTable = Convert.ToSByte(temp);
                }
            }

            //AdditionalParagraphAsLinebreak means that the logic for the count of paragraphs ends will need to be reduced by one so that the number entered
            //will be the amount of additional paragraphs and not total, like it is in word (when it is set to false).
            if (output.AdditionalParagraphAsLinebreak)
            {
                // Only the six rows that start from a list or a table are reduced; rows that start
                // from a paragraph keep the entered value. A listPara of 2 becomes 1, for which
                // buildSpacingOutput's loop makes no passes.
                listPara--;
                listList--;
                listTable--;

                tablePara--;
                tableList--;
                tableTable--;
            }

            //end generate spacing variables

            Template spacingOutput = new Template("output_Section_" + sectionTemplate.Name + "_Spacing");
            // The emitted name is the Template's own name, so callers use
            // output_Section_<name>_Spacing. It takes SubAsParagraph and SectionDepth, which the
            // conditional pieces from buildSpacingOutput test.
            spacingOutput.AppendLine("<xsl:template name=\"" + spacingOutput.Name + "\">");
            spacingOutput.AppendLine("<xsl:param name=\"CurrentElement\"/>");
            spacingOutput.AppendLine("<xsl:param name=\"NextElement\"/>");
            spacingOutput.AppendLine("<xsl:param name=\"SubAsParagraph\"/>");
            spacingOutput.AppendLine("<xsl:param name=\"SectionDepth\"/>");

            spacingOutput.AppendLine("<xsl:choose>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='paragraph' and $NextElement='paragraph'\">");
            // Each branch wraps buildSpacingOutput's text in one CDATA xsl:text with output
            // escaping turned off. buildSpacingOutput closes and reopens that CDATA around its
            // xsl:if pieces, so this wrapper and the helper's output must stay paired.
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");

            // paragraph true marks the current element as a paragraph, and paraNext true marks the
            // next one as a paragraph. Only the paragraph-to-paragraph, list-to-paragraph and
            // table-to-paragraph rows pass paraNext true.
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, paraPara, true, output.AdditionalParagraphAsLinebreak, false, true));

            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='paragraph' and $NextElement='list'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, paraList, true, output.AdditionalParagraphAsLinebreak, false, false));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='paragraph' and $NextElement='table'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, paraTable, true, output.AdditionalParagraphAsLinebreak, false, false));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='list' and $NextElement='paragraph'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            // forceLineBreak reaches buildSpacingOutput only as wrapEndP, in the list-to-paragraph
            // and table-to-paragraph rows; every other row passes false.
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, listPara, false, output.AdditionalParagraphAsLinebreak, forceLineBreak, true));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='list' and $NextElement='list'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, listList, false, output.AdditionalParagraphAsLinebreak, false, false));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='list' and $NextElement='table'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, listTable, false, output.AdditionalParagraphAsLinebreak, false, false));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='table' and $NextElement='paragraph'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, tablePara, false, output.AdditionalParagraphAsLinebreak, forceLineBreak, true));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='table' and $NextElement='list'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, tableList, false, output.AdditionalParagraphAsLinebreak, false, false));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("<xsl:when test=\"$CurrentElement='table' and $NextElement='table'\">");
            spacingOutput.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            spacingOutput.AppendLine(buildSpacingOutput(paragraphText, endP, tableTable, false, output.AdditionalParagraphAsLinebreak, false, false));
            spacingOutput.AppendLine("]]></xsl:text>");
            spacingOutput.AppendLine("</xsl:when>");

            spacingOutput.AppendLine("</xsl:choose>");
            spacingOutput.AppendLine("</xsl:template>");

            return spacingOutput;
        }
        /// <summary>
        /// Returns the spacing markup for one current/next pair, as text placed inside an open
        /// CDATA section of an xsl:text. Whenever it needs a condition on $SubAsParagraph and
        /// $SectionDepth, it closes that CDATA, writes an xsl:if holding its own CDATA text, and
        /// reopens the CDATA, so the result always ends inside an open CDATA. paragraphText opens a
        /// paragraph, endP closes one, count is the number of paragraphs or breaks, and linebreaks
        /// chooses breaks over new paragraphs.
        /// </summary>
        private static string buildSpacingOutput(string paragraphText, string endP, int count, bool paragraph, bool linebreaks, bool wrapEndP, bool paraNext)
        {
            StringBuilder spacingOutput = new StringBuilder();
            //By default, we are looking for the "endP", but then you can elect to use the line break method.  A filterless para to filterless list will use the linebreaks, since paragraphs turn into lists when being filterless.
            //  however, non-filterless paragraphs will be endP...same with lists.
            string lineBreakText = "<w:r><w:br/></w:r>";

            //This part deals with the start, and properly closing out elements - because they may be end tags (endP) 
            if (!paragraph)
            {
                //Return to normal text
                if (linebreaks && count > 0)
                {
                    // A list or table with line breaks and a positive count reopens a paragraph
                    // first, so the breaks below and the endP appended later sit inside it.
                    spacingOutput.Append(paragraphText);
                }
            }

            // The loop runs count - 1 times, and not at all when count is 1 or less. With count 3,
            // paragraph true and linebreaks false, it writes endP, paragraphText, endP,
            // paragraphText.
            for (int i = 1; i < count; i++)
            {
                if (paragraph && !linebreaks)
                {
                    //close open paragraph
                    spacingOutput.Append(endP);
                }

                // With line breaks, each pass writes one break run, so count 3 gives two <w:br/>
                // runs.
                if (linebreaks)
                {
                    //(always open paragraph @ this point for opening break
                    spacingOutput.Append(lineBreakText);
                }
                else
                {
                    spacingOutput.Append(paragraphText);
                }

                // For a list or table without line breaks, each pass writes a complete
                // paragraphText-endP pair, so count 2 yields one such pair.
                if (!paragraph && !linebreaks)
                {
                    //Close the paragraph
                    spacingOutput.Append(endP);
                }
            }

            // With line breaks and a positive count, one extra break is written only for a nested
            // section, that is when $SubAsParagraph is set and $SectionDepth is above 0.
            if (linebreaks && count > 0)
            {
                //close paragraph so that we can attach the correct linebreak
                spacingOutput.Append("]]></xsl:text>");
                spacingOutput.Append("<xsl:if test=\"$SubAsParagraph and $SectionDepth &gt; 0\">");
                spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                spacingOutput.Append(lineBreakText);
                spacingOutput.Append("]]></xsl:text>");
                spacingOutput.Append("</xsl:if>");
                spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");

            }

            if (!paragraph)
            {
                //The end tag has been placed appropriately above...either in the loop for
                //paragraph type (linebreaks=true being false), or before, only once, for list type (linebreaks=true being true).
                if (linebreaks && count > 0)
                {
                    // With wrapEndP, endP is written only when $SubAsParagraph is true and
                    // $SectionDepth is 0. Without wrapEndP, endP is written unconditionally.
                    if (wrapEndP)
                    {
                        spacingOutput.Append("]]></xsl:text>");
                        spacingOutput.Append("<xsl:if test=\"$SubAsParagraph and $SectionDepth = 0\">");
                        spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    }
                    spacingOutput.Append(endP);
                    if (wrapEndP)
                    {
                        spacingOutput.Append("]]></xsl:text>");
                        spacingOutput.Append("</xsl:if>");
                        spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    }
                }

            }

            // Runs unless line breaks are used for a list or table. Without line breaks, the
            // nested-section piece writes endP (only when the current element is a paragraph) and
            // then paragraphText. In every case that reaches this block, it also adds </w:p> when
            // the next element is not a paragraph.
            if (!linebreaks || (linebreaks && paragraph != false))
            {
                spacingOutput.Append("]]></xsl:text>");
                spacingOutput.Append("<xsl:if test=\"$SubAsParagraph and $SectionDepth &gt; 0\">");
                spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");

                //For this to properly function, the previous object opened something that can be closed (which is paragraphs) or is normal text (like lists)
                if (!linebreaks)
                {
                    if (paragraph)
                    {
                        //We know the text was turned into a paragraph...or your xml is improperly formatted...(paragraphs or lists or tables...those last sections are always paragraphs)
                        
                        //Terminate the Paragraph
                        spacingOutput.Append(endP);
                    }
                    spacingOutput.Append(paragraphText);
                }
                // When the next element is a list or table, </w:p> is written here, closing the
                // paragraph this piece opened when linebreaks is off.
                if (!paraNext)
                {
                    spacingOutput.Append("</w:p>");
                }
                
                spacingOutput.Append("]]></xsl:text>");
                spacingOutput.Append("</xsl:if>");
                spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }

            //this part deals with the linebreak issue when the paragraph spacing type following it is closed via the </w:p> tag.

            if ((linebreaks && !paragraph))
            {
                // A list or table with line breaks and a count of 0 or less writes nothing above.
                // So for a nested section followed by a paragraph, this piece opens a paragraph.
                // With listPara 1 reduced to 0 by AdditionalParagraphAsLinebreak, this piece is
                // the whole output.
                if (paraNext)
                {
                    //we can't just put the </w:p> tag at the end because the lists spacing type is using it at the end.   I'm thinking the list spacing type should be rewritten because of this.
                    //However, it may break an old print if we based it on <br/>'s vs. reopening the paragraph tags.
                    if (count <= 0)
                    {
                        spacingOutput.Append("]]></xsl:text>");
                        spacingOutput.Append("<xsl:if test=\"$SubAsParagraph and $SectionDepth &gt; 0\">");
                        spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        spacingOutput.Append(paragraphText);

                        spacingOutput.Append("]]></xsl:text>");
                        spacingOutput.Append("</xsl:if>");
                        spacingOutput.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    }
                }
            }

            return spacingOutput.ToString();
        }

        /// <summary>
        /// Builds the XSLT function mm:TestForSectionMatch with Root and Context parameters. It
        /// returns true when Context matches the path of any section key that does not start with
        /// Filterless, and false otherwise. Unlike SectionChooser, it includes keys containing
        /// -MMT-; BuildMultipleFilterXPath expands each key into an or of absolute paths from
        /// $Root.
        /// </summary>
        internal static Template TestForFiltered(Output output)
        {
            // The Template object is named TestForFiltered, while the emitted element is an
            // xsl:function, not a named template.
            Template tf = new Template("TestForFiltered");
            tf.AppendLine("<xsl:function name=\"mm:TestForSectionMatch\">");
            tf.AppendLine("<xsl:param name=\"Root\"/>");
            tf.AppendLine("<xsl:param name=\"Context\"/>");
            tf.AppendLine("<xsl:choose>");
            foreach (String sectionFilter in output.GetSectionFilters())
            {
                // Filterless keys have no path to test, so they never make the function return
                // true.
                if (!sectionFilter.StartsWith("Filterless"))
                {
                    tf.AppendLine("<xsl:when test=\"" + BuildMultipleFilterXPath(sectionFilter) + "\">");
                    tf.AppendLine("<xsl:sequence select=\"true()\"/>");
                    tf.AppendLine("</xsl:when>");
                }
            }
            tf.AppendLine("<xsl:otherwise>");
            tf.AppendLine("<xsl:sequence select=\"false()\"/>");
            tf.AppendLine("</xsl:otherwise>");
            tf.AppendLine("</xsl:choose>");
            tf.AppendLine("</xsl:function>");

            return tf;
        }


        /// <summary>
        /// Writes the stylesheet's opening lines straight into output, unlike the other builders,
        /// which return Templates. It must run before any template text is added, because it writes
        /// the XML declaration. It ends inside the root template match='/' with an xsl:text CDATA
        /// left open, which later lines must close.
        /// </summary>
        internal static void GenerateXslHeader(Output output, string uiVersion)
        {
            // Starts as null. In C#, += on a null string concatenates as if the string were empty,
            // so the first append yields only the stylesheet start-tag text.
            string generatedFileNotice = null;
            output.AddLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + Environment.NewLine);
            output.AddLine("<?mso-application progid=\"Word.Document\"?>" + Environment.NewLine);
            generatedFileNotice += "<xsl:stylesheet version=\"2.0\" ";
            generatedFileNotice += "xmlns:cda=\"urn:hl7-org:v3\" ";
            generatedFileNotice += "xmlns:mm=\"http://welrevan.com/cdaExtensions\" ";
            generatedFileNotice += "xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">";
            output.AddLine(generatedFileNotice);
            output.AddLine("<xsl:output method=\"xml\" version=\"1.0\" encoding=\"UTF-8\"/>");

            // All whitespace is preserved except inside cda:title elements, whose whitespace-only
            // text nodes are stripped.
            output.AddLine("<xsl:preserve-space elements=\"*\"/>");
            output.AddLine("<xsl:strip-space elements=\"cda:title\"/>");

            output.AddLine("<xsl:template match=\"/\">");
            // uiVersion is placed between single quotes in the select expression, so XPath reads
            // it as a string literal.
            output.AddLine("<xsl:variable name=\"uiVersion\" select=\"'" + uiVersion + "'\"/>");
            // engineVersion is the executing assembly's version in four-part form:
            // major.minor.build.revision.
            output.AddLine("<xsl:variable name=\"engineVersion\" select=\"'" + Assembly.GetExecutingAssembly().GetName().Version.ToString(4) + "'\"/>");
            output.AddLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
        }

        #region Ind OutputManager Methods
        #region Paragraph methods
        /// <summary>
        /// Reads the integer value of the attribute whose pattern was found at start in fullString.
        /// Returns -1 when start is negative (pattern not found) or past the end. The value runs
        /// from after the pattern to the next double quote and is converted with Convert.ToInt16,
        /// so it must be a number in -32768..32767. For '&lt;w:ind w:left="360"/&gt;' with w:left="
        /// at index 7, valueStart is 15 and the value is 360.
        /// </summary>
        private static int getIndentValue(int start, int patternLength, string fullString)
        {
            if (start < 0 || ((start >= 0) && (start >= fullString.Length)))
            {
                return -1;
            }

            int valueStart = start + patternLength;
            int valueEnd = fullString.IndexOf("\"", valueStart);
            string value = fullString.Substring(valueStart, valueEnd - valueStart);

            return Convert.ToInt16(value);
        }

        /// <summary>
        /// Builds the w:ind element for list level ilvl from the body paragraph's indent values,
        /// where -1 means the attribute was absent. A left value grows by 720 per level on top of a
        /// base of 720, and a leftChar value grows by 150 per level on top of 75; when leftChar is
        /// present it replaces left. Right and firstLine values are copied unchanged, and hanging
        /// falls back to 360 when neither hanging form is given.
        /// </summary>
        private static string getIndLine(int ilvl, int LV, int LCV, int RV, int RCV, int HV, int HCV, int FLV, int FLCV)
        {
            StringBuilder indLine = new StringBuilder("<w:ind ");
            if (LCV == -1)
            {
                if (LV == -1)
                {
                    // Example: with no body left indent, ilvl 2 gives 720 + 1440 = 2160; with a
                    // body left of 360 it gives 2520.
                    indLine.AppendFormat("{0}{1}\" ", leftPattern, 720 + (720 * ilvl));
                }
                else
                {
                    indLine.AppendFormat("{0}{1}\" ", leftPattern, LV + 720 + (720 * ilvl));
                }
            }

            if (LCV > -1)
            {
                // Example: a leftChar of 100 at ilvl 1 gives 100 + 75 + 150 = 325.
                indLine.AppendFormat("{0}{1}\" ", leftCharPattern, LCV + 75 + (150 * ilvl));
            }

            if (RV > -1)
            {
                indLine.AppendFormat("{0}{1}\" ", rightPattern, RV);
            }

            if (RCV > -1)
            {
                indLine.AppendFormat("{0}{1}\" ", rightCharPattern, RCV);
            }

            if (HCV == -1)
            {
                if (HV == -1)
                {
                    indLine.AppendFormat("{0}{1}\" ", hangingPattern, 360);
                }
                else
                {
                    indLine.AppendFormat("{0}{1}\" ", hangingPattern, HV);
                }
            }

            if (HCV > -1)
            {
                indLine.AppendFormat("{0}{1}\" ", hangingCharPattern, HCV);
            }

            // firstLine and firstLineChar are written after hanging, each only when it is present
            // in the body properties.
            if (FLV > -1)
            {
                indLine.AppendFormat("{0}{1}\"", firstLinePattern, FLV);
            }

            if (FLCV > -1)
            {
                indLine.AppendFormat("{0}{1}\"", firstLineCharPattern, FLCV);
            }


            indLine.Append("/>");
            return indLine.ToString();
        }

        /// <summary>
        /// Builds a bulleted abstract numbering definition with nine levels, ilvl 0 to 8, plus the
        /// w:num that points to it; both are numbered listIndex. Indent values come from the first
        /// occurrence of each attribute in bodyParaProperties, and getIndLine shifts them per
        /// level. Fonts cycle in threes: levels 0, 3 and 6 use Symbol, levels 1, 4 and 7 use
        /// Courier New with 'o', and levels 2, 5 and 8 use Wingdings.
        /// </summary>
        internal static string GetDefaultListDefinition(int listIndex, string bodyParaProperties)
        {
            // IndexOf returns -1 for a missing attribute. getIndentValue passes that through as
            // -1, the absent marker that getIndLine tests.
            int mLVIdx = bodyParaProperties.IndexOf(leftPattern);
            int mLCVIdx = bodyParaProperties.IndexOf(leftCharPattern);
            int mRVIdx = bodyParaProperties.IndexOf(rightPattern);
            int mRCVIdx = bodyParaProperties.IndexOf(rightCharPattern);
            int mHVIdx = bodyParaProperties.IndexOf(hangingPattern);
            int mHCVIdx = bodyParaProperties.IndexOf(hangingCharPattern);
            int mFLVIdx = bodyParaProperties.IndexOf(firstLinePattern);
            int mFLCVIdx = bodyParaProperties.IndexOf(firstLineCharPattern);

            int mLV = getIndentValue(mLVIdx, leftPattern.Length, bodyParaProperties);
            int mLCV = getIndentValue(mLCVIdx, leftCharPattern.Length, bodyParaProperties);
            int mRV = getIndentValue(mRVIdx, rightPattern.Length, bodyParaProperties);
            int mRCV = getIndentValue(mRCVIdx, rightCharPattern.Length, bodyParaProperties);
            int mHV = getIndentValue(mHVIdx, hangingPattern.Length, bodyParaProperties);
            int mHCV = getIndentValue(mHCVIdx, hangingCharPattern.Length, bodyParaProperties);
            int mFLV = getIndentValue(mFLVIdx, firstLinePattern.Length, bodyParaProperties);
            int mFLCV = getIndentValue(mFLCVIdx, firstLineCharPattern.Length, bodyParaProperties);

            StringBuilder defaultListDefinition = new StringBuilder();

            defaultListDefinition.Append("<w:abstractNum w:abstractNumId=\"" + Convert.ToString(listIndex) + "\">");
            // nsid takes the first 8 hex digits of a new Guid, so each call yields a different
            // identifier even for the same inputs.
            defaultListDefinition.Append("<w:nsid w:val=\"" + Guid.NewGuid().ToString().Substring(0, 8) + "\"/>");
            defaultListDefinition.Append("<w:multiLevelType w:val=\"hybridMultilevel\"/>");
            defaultListDefinition.Append("<w:tmpl w:val=\"0409001D\"/>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"0\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"·\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(0, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Symbol\" w:hAnsi=\"Symbol\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"1\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"o\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(1, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Courier New\" w:hAnsi=\"Courier New\" w:cs=\"Courier New\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"2\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"·\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(2, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Wingdings\" w:hAnsi=\"Wingdings\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"3\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"·\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(3, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Symbol\" w:hAnsi=\"Symbol\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"4\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"o\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(4, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Courier New\" w:hAnsi=\"Courier New\" w:cs=\"Courier New\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"5\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"·\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(5, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Wingdings\" w:hAnsi=\"Wingdings\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"6\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"·\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(6, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Symbol\" w:hAnsi=\"Symbol\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"7\" w:tplc=\"04090003\" w:tentative=\"1\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"o\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(7, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Courier New\" w:hAnsi=\"Courier New\" w:cs=\"Courier New\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("<w:lvl w:ilvl=\"8\">");
            defaultListDefinition.Append("<w:start w:val=\"1\"/>");
            defaultListDefinition.Append("<w:numFmt w:val=\"bullet\"/>");
            defaultListDefinition.Append("<w:lvlText w:val=\"·\"/>");
            defaultListDefinition.Append("<w:lvlJc w:val=\"left\"/>");
            defaultListDefinition.Append("<w:pPr>");
            defaultListDefinition.Append(getIndLine(8, mLV, mLCV, mRV, mRCV, mHV, mHCV, mFLV, mFLCV));
            defaultListDefinition.Append("</w:pPr>");
            defaultListDefinition.Append("<w:rPr>");
            defaultListDefinition.Append("<w:rFonts w:ascii=\"Wingdings\" w:hAnsi=\"Wingdings\" w:hint=\"default\"/>");
            defaultListDefinition.Append("</w:rPr>");
            defaultListDefinition.Append("</w:lvl>");

            defaultListDefinition.Append("</w:abstractNum>");

            // The w:num reuses listIndex both as its numId and as the abstractNumId it references.
            defaultListDefinition.Append("<w:num w:numId=\"" + Convert.ToString(listIndex) + "\">");
            defaultListDefinition.Append("<w:abstractNumId w:val=\"" + Convert.ToString(listIndex) + "\"/>");
            defaultListDefinition.Append("</w:num>");

            return defaultListDefinition.ToString();
        }
        #endregion Paragraph methods

        /// <summary>
        /// Turns a section key into an XPath test that $Context is a section at the key's path
        /// under structuredBody. The key splits on -MMT- into up to three levels, and each level
        /// splits on 'Ï' into alternatives. Every combination of alternatives becomes one absolute
        /// path from $Root, and the paths are joined with or. A level matches a section by exact
        /// code or by upper-cased, space-normalized title; the filter text itself is not
        /// upper-cased here.
        /// </summary>
        private static string BuildMultipleFilterXPath(string filters)
        {
            string test = "";
            string[] filterA = filters.Split(new string[] { "-MMT-" }, StringSplitOptions.None);
            string[] sub = new string[0];
            string[] subSub = new string[0];
            string[] subSubSub = new string[0];

            List<string> l = new List<string>();

            if (filterA.Length > 0)
            {
                // The number of levels comes from how many -MMT- parts the key has, not from a
                // depth argument, so 'A' gives one level and 'A-MMT-B' gives two.
                sub = filterA[0].Split('Ï');
                if (filterA.Length > 1)
                {
                    subSub = filterA[1].Split('Ï');
                    if (filterA.Length > 2)
                    {
                        subSubSub = filterA[2].Split('Ï');
                    }
                }
            }

            foreach (string filter in sub)
            {
                if (filterA.Length > 1)
                {
                    foreach (string filter2 in subSub)
                    {
                        if (filterA.Length > 2)
                        {
                            foreach (string filter3 in subSubSub)
                            {
                                if (filter.Equals("") && filter2.Equals(""))
                                {
                                    //notice we have a 'fake' parent.  This is so all filters will have 3 levels for our template chooser, and we won't get templates for sections for filters that don't exist.
                                    //In other words, we don't want a template for the 2nd level filter to exist with the 'fake' filter.
                                    l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section/cda:component/cda:section/cda:component/cda:section[cda:code/@code='" + filter3 + "' or upper-case(normalize-space(cda:title))='" + filter3 + "']=$Context");
                                }
                                else if (filter.Equals("") && !filter2.Equals(""))
                                {
                                    // An empty first level leaves that section step unconstrained,
                                    // so any top-level section can be the parent of the matched
                                    // descendants.
                                    l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section/cda:component/cda:section[cda:code/@code='" + filter2 + "' or upper-case(normalize-space(cda:title))='" + filter2 + "']/cda:component/cda:section[cda:code/@code='" + filter3 + "' or upper-case(normalize-space(cda:title))='" + filter3 + "']=$Context");
                                }
                                else if (!filter.Equals("") && filter2.Equals(""))
                                {
                                    l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[cda:code/@code='" + filter + "' or upper-case(normalize-space(cda:title))='" + filter + "']/cda:component/cda:section/cda:component/cda:section[cda:code/@code='" + filter3 + "' or upper-case(normalize-space(cda:title))='" + filter3 + "']=$Context");
                                }
                                else
                                {
                                    l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[cda:code/@code='" + filter + "' or upper-case(normalize-space(cda:title))='" + filter + "']/cda:component/cda:section[cda:code/@code='" + filter2 + "' or upper-case(normalize-space(cda:title))='" + filter2 + "']/cda:component/cda:section[cda:code/@code='" + filter3 + "' or upper-case(normalize-space(cda:title))='" + filter3 + "']=$Context");
                                }
                            }
                        }
                        else if (filter.Equals(""))
                        {
                            // Two-level key with an empty first level: any top-level section whose
                            // child matches the second level.
                            l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section/cda:component/cda:section[cda:code/@code='" + filter2 + "' or upper-case(normalize-space(cda:title))='" + filter2 + "']=$Context");
                        }
                        else
                        {
                            l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[cda:code/@code='" + filter + "' or upper-case(normalize-space(cda:title))='" + filter + "']/cda:component/cda:section[cda:code/@code='" + filter2 + "' or upper-case(normalize-space(cda:title))='" + filter2 + "']=$Context");
                        }
                    }
                }
                else
                {
                    // Example: the key 'AÏB' yields two single-step paths, one testing 'A' and one
                    // testing 'B', joined with or.
                    l.Add("$Root/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[cda:code/@code='" + filter + "' or upper-case(normalize-space(cda:title))='" + filter + "']=$Context");
                }
            }

            for (int i = 0; i < l.Count; i++ )
            {
                if(i > 0)
                {
                    test += " or ";
                }

                test += l[i];
            }

            return test;
        }

        /// <summary>
        /// Builds the test for one level of SectionChooser. It calls mm:TestForSectionMatch with
        /// $FilterTitle, $FilterCode, a reassembled path and the depth. The depth argument, not the
        /// number of levels in the key, decides how many levels are combined. Each alternative of
        /// one level is paired with every alternative of the others, and the calls are joined with
        /// or. For ('AÏB-MMT-C', 2) the result is the call for 'A-MMT-C' or the call for 'B-MMT-C',
        /// each with depth 2.
        /// </summary>
        private static string BuildMultipleFilterTest(string filters, int depth)
        {
            string test = "";
            string[] filterA = filters.Split(new string[] { "-MMT-" }, StringSplitOptions.None);
            string[] sub = new string[0];
            string[] subSub = new string[0];
            string[] subSubSub = new string[0];

            List<string> l = new List<string>();

            if (filterA.Length > 0)
            {
                sub = filterA[0].Split('Ï');
                if (filterA.Length > 1)
                {
                    // If the key has fewer levels than depth, the missing level's array stays
                    // empty, so its loop adds no calls for that combination.
                    subSub = filterA[1].Split('Ï');
                    if (filterA.Length > 2)
                    {
                        subSubSub = filterA[2].Split('Ï');
                    }
                }
            }

            foreach (string filter in sub)
            {
                if (depth > 1)
                {
                    foreach (string filter2 in subSub)
                    {
                        if (depth > 2)
                        {
                            foreach (string filter3 in subSubSub)
                            {
                                l.Add("mm:TestForSectionMatch($FilterTitle, $FilterCode, '" + filter + "-MMT-" + filter2 + "-MMT-" + filter3 + "', " + Convert.ToString(depth) + ")");
                            }
                        }
                        else
                        {
                            l.Add("mm:TestForSectionMatch($FilterTitle, $FilterCode, '" + filter + "-MMT-" + filter2 + "', " + Convert.ToString(depth) + ")");
                        }
                    }
                }
                else
                {
                    l.Add("mm:TestForSectionMatch($FilterTitle, $FilterCode, '" + filter + "', " + Convert.ToString(depth) + ")");
                }
            }

            for (int i = 0; i < l.Count; i++)
            {
                if (i > 0)
                {
                    test += " or ";
                }

                test += l[i];
            }

            return test;
        }

        private static string SectionTest(string filter)
        {
            filter = filter.ToUpper();

            if (filter.Equals("") || filter.ToLower().Equals("filterless"))
            {
                return "1";
            }

            return "cda:code/upper-case(@code)='" + filter + "' or upper-case(normalize-space(cda:title))='" + filter + "'";
        }

        /// <summary>
        /// Returns the first subsection of parent whose path key is FilterlessSub or ends with
        /// -MMT-, meaning its last level is empty. Returns parent itself when no subsection
        /// qualifies or parent has no subsections.
        /// </summary>
        private static Template FindFilterless(Template parent)
        {
            for (int i = 0; i < parent.SubSectionTemplateCount; i++)
            {
                Template temp = parent.GetSubsectionTemplate(i);
                if (temp.GetConcatFilter().Equals("FilterlessSub") || temp.GetConcatFilter().EndsWith("-MMT-"))
                {
                    return temp;
                }
            }
            return parent;
        }

        #endregion
    }
}
