/*
 * Turns a WordML package holding custom marker elements into an XSL stylesheet and returns it
 * encrypted with triple DES. Generate preprocesses the text and streams it node by node into an
 * Output buffer. Recognised marker tags go to EvaluateTag, and every other node is copied as a
 * line. Copied document text sits inside xsl:text CDATA blocks, so each generated XSL instruction
 * first closes the block with ]]></xsl:text> and then reopens it. At the package end, Generate
 * adds any numbering or custom-property part the source lacked, appends helper templates chosen by
 * Output.Ordering, then serialises and encrypts the result.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using SyteLio;
using System.Xml.Xsl;
using System.Xml;
using Publish.Processing;
using Publish.Xsl;
namespace Publish
{
    internal class Generator
    {
        /// <summary>
        /// Set by the first section marker under cda ordering when it writes its CdaSectionOrdering
        /// call. Nothing resets it, so if Generate runs again on the same Generator, no later
        /// section marker writes that call.
        /// </summary>
        private bool foundFirstSection_ = false;
        /// <summary>
        /// Returns the encrypted stylesheet bytes; uiVersion ends up in the custom-properties part
        /// as a quoted XPath string.
        /// </summary>
        public byte[] Generate(string wordML, string uiVersion)
        {
            // Each flag records that the part it guards was found in the source or has already
            // been written, so the closing-package branch adds a part only when it is still
            // missing.
            bool foundNumbering   = false;
            bool foundDocCustProps = false;



            // preprocess the document
            wordML = PreProcessWml.PreProcess(wordML);


            XmlReader xmlReader = Tools.ConvertToXmlReader(wordML);

            // search forward until pkg:package is found
            while (xmlReader.Read())
            {
                if (xmlReader.LocalName.Equals("package")) break;
            }

            Output output = new Output();
            // The XSL header goes out first, followed by the package start tag the search stopped
            // on.
            DynamicTemplates.GenerateXslHeader(output, uiVersion);
            output.AddLine(Tools.GenerateXmlLine(xmlReader));


            string rawLine;
            while (xmlReader.Read())
            {
                // EvaluateTag receives this same reader, so whatever its element processors read
                // is not copied by this loop.
                if (Tools.IsPresentsTag(xmlReader))
                {
                    EvaluateTag(xmlReader, output);
                }
                else
                {
                    rawLine = Tools.GenerateXmlLine(xmlReader);
                    // The missing parts are written before the closing package tag so that they
                    // end up inside the package.
                    if (rawLine.Equals("</pkg:package>"))
                    {
                        if (!foundNumbering)
                        {
                            //numbering
                            output.AddLine("<pkg:part pkg:name=\"/word/numbering.xml\" pkg:contentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml\">");
                            output.AddLine("<pkg:xmlData>");
                            output.AddLine("<w:numbering xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">");
                            output.AddLine(output.DefaultListDefinitions);
                            output.AddLine("</w:numbering>");
                            output.AddLine("</pkg:xmlData>");
                            output.AddLine("</pkg:part>");                            
                            foundNumbering = true;
                        }

                        if (!foundDocCustProps)
                        {
                            // this will emit a generated custom properties part into the wordml package
                            // for cases where the source doc did not have this part
                            output.AddLine("<pkg:part pkg:name=\"/docProps/custom.xml\" pkg:contentType=\"application/vnd.openxmlformats-officedocument.custom-properties+xml\" pkg:padding=\"256\">");
                            output.AddLine("<pkg:xmlData>");
                            output.AddLine("<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties\" xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\">");
                            // In a freshly written part the three properties get pids 2, 3 and 4.
                            addDocProperties(output,2,uiVersion);
                            output.AddLine("</Properties>");
                            output.AddLine("</pkg:xmlData>");
                            output.AddLine("</pkg:part>");
                            foundDocCustProps = true;
                        }

                        output.AddLine(rawLine);
                    }
                    else if (!foundNumbering && rawLine.StartsWith("<w:num "))
                    {
                        output.AddLine(output.DefaultListDefinitions);
                        foundNumbering = true;
                        output.AddLine(rawLine);
                    }
                    else if (!foundDocCustProps && rawLine.StartsWith("<Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties"))
                    {
                        output.AddLine(rawLine);
                        // Properties are appended right after the existing part's opening tag and
                        // numbered 3000, 3001 and 3002, well above the pids used for a fresh part,
                        // so the source's own entries keep their numbers.
                        addDocProperties(output,3000,uiVersion);
                        foundDocCustProps = true;
                    }
                    else if (rawLine.Contains("/word/_rels/document.xml.rels"))
                    {
                        // The relationships part is copied line by line up to </Relationships>,
                        // noting whether any line mentions numbering.xml; the do-while writes the
                        // current line before reading, so the part's opening line is copied and
                        // the closing tag is held back until after any added relationship.
                        bool foundRelationship = false;
                        do
                        {
                            output.AddLine(rawLine);
                            xmlReader.Read();
                            rawLine = Tools.GenerateXmlLine(xmlReader);
                            if (!foundRelationship) foundRelationship = rawLine.Contains("numbering.xml");
                        }
                        while (!rawLine.Equals("</Relationships>"));

                        if (!foundRelationship)
                        {
                            // make sure numbering.xml is associated with the document
                            output.AddLine("<Relationship Id=\"rId99\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering\" Target=\"numbering.xml\"/>");
                        }
                        output.AddLine(rawLine);
                    }
                    else
                    {
                        output.AddLine(rawLine);
                    }
                }
            }


            xmlReader.Close();


            // Only the orderings cda, template and grouping add templates; any other value leaves
            // just what the body produced. When SectionCount is zero, only the date and text
            // helpers are added.
            switch (output.Ordering)
            {
                // cda and template add identical templates; the two orderings differ in the
                // section calls EvaluateTag wrote into the body.
                case "cda":
                    {
                        output.AddTemplate(StaticTemplates.CdaToDateTime());
                        output.AddTemplate(StaticTemplates.OutputText());
                        if (output.SectionCount > 0)
                        {
                            output.AddTemplate(StaticTemplates.Paragraph());
                            output.AddTemplate(StaticTemplates.List());
                            output.AddTemplate(StaticTemplates.Table());
                            output.AddTemplate(StaticTemplates.TestForSectionMatch());
                            output.AddTemplate(StaticTemplates.CdaSectionOrdering(output.HideSectionsWithEmptyBodies, output.HideSectionsWithEmptyTitles));
                            output.AddTemplate(StaticTemplates.GetTitle());
                            // list templates
                            output.AddTemplate(StaticTemplates.RepeatTab());
                            output.AddTemplate(StaticTemplates.RepeatChar());
                            output.AddTemplate(StaticTemplates.OutputListItem());

                            // The chooser is generated for both values of its flag, so two
                            // variants are added.
                            output.AddTemplate(DynamicTemplates.SectionChooser(output, false));
                            output.AddTemplate(DynamicTemplates.SectionChooser(output, true));
                            if (output.PlainTextTables)
                            {
                                output.AddTemplate(PlainTextTables.GetStaticTemplates());
                            }

                            
                            // List indent templates are added only when Output holds plain-text
                            // list definitions once the body has been processed.
                            if (output.PlainTextListDefinitions.Count > 0)
                            {
                                output.AddTemplate(DynamicTemplates.OutputListIndents(output, null));
                            }
                            
                            
                        }
                        break;
                    }
                case "template":
                    {
                        output.AddTemplate(StaticTemplates.CdaToDateTime());
                        output.AddTemplate(StaticTemplates.OutputText());
                        if (output.SectionCount > 0)
                        {
                            output.AddTemplate(StaticTemplates.Paragraph());
                            output.AddTemplate(StaticTemplates.List());
                            output.AddTemplate(StaticTemplates.Table());
                            output.AddTemplate(StaticTemplates.TestForSectionMatch());
                            output.AddTemplate(StaticTemplates.CdaSectionOrdering(output.HideSectionsWithEmptyBodies, output.HideSectionsWithEmptyTitles));
                            output.AddTemplate(StaticTemplates.GetTitle());
                            // list templates
                            output.AddTemplate(StaticTemplates.RepeatTab());
                            output.AddTemplate(StaticTemplates.RepeatChar());
                            output.AddTemplate(StaticTemplates.OutputListItem());

                            output.AddTemplate(DynamicTemplates.SectionChooser(output, false));

                            output.AddTemplate(DynamicTemplates.SectionChooser(output, true));
                            if (output.PlainTextTables)
                            {
                                output.AddTemplate(PlainTextTables.GetStaticTemplates());
                            }

                            
                            if (output.PlainTextListDefinitions.Count > 0)
                            {
                                output.AddTemplate(DynamicTemplates.OutputListIndents(output, null));
                            }
                            
                            
                        }
                        break;
                    }
                // Grouping swaps the section-ordering templates for sibling lookup, filter testing
                // and per-group templates from OutputGroups; grouped sections in the body call
                // templates named Output_Group_ followed by their template name.
                case "grouping":
                    {
                        output.AddTemplate(StaticTemplates.CdaToDateTime());
                        output.AddTemplate(StaticTemplates.OutputText());
                        if (output.SectionCount > 0)
                        {
                            output.AddTemplate(StaticTemplates.Paragraph());
                            output.AddTemplate(StaticTemplates.List());
                            output.AddTemplate(StaticTemplates.Table());
                            output.AddTemplate(StaticTemplates.GetSiblings());
                            output.AddTemplate(StaticTemplates.GetTitle());
                            // list templates
                            output.AddTemplate(StaticTemplates.RepeatTab());
                            output.AddTemplate(StaticTemplates.RepeatChar());
                            output.AddTemplate(StaticTemplates.OutputListItem());
                            output.AddTemplate(DynamicTemplates.TestForFiltered(output));

                            output.AddTemplates(DynamicTemplates.OutputGroups(output));
                            output.AddTemplate(DynamicTemplates.SectionChooserGrouping(output, false));
                            output.AddTemplate(DynamicTemplates.SectionChooserGrouping(output, true));
                            if (output.PlainTextTables)
                            {
                                output.AddTemplate(PlainTextTables.GetStaticTemplates());
                            }
                            if(output.PlainTextListDefinitions.Count > 0)
                            {
                                output.AddTemplate(DynamicTemplates.OutputListIndents(output, null));
                            }
                        }
                        break;
                    }
            }
     
            wordML = output.GetOutput();
            // Drops escaped xsl:text blocks that carry no text at all.
            wordML = wordML.Replace("<xsl:text disable-output-escaping=\"yes\"><![CDATA[]]></xsl:text>", "");
            // Every LF becomes CRLF before encoding.
            wordML = wordML.Replace("\n", "\r\n");

            // The stylesheet is UTF-8 encoded and encrypted with a key that generateKey derives
            // from a fixed string; the caller receives only the encrypted bytes.
            byte[] template3 = CryptoTools.encrypt3des(Encoding.UTF8.GetBytes(wordML), CryptoTools.generateKey("TEMPLATE_ENCRYPTION_KEY_PLACEHOLDER"));

            return template3;

        }

        /// <summary>
        /// Writes three user-defined properties with consecutive pids, starting at pid; the fmtid
        /// is the standard identifier for user-defined properties. Each value is an xsl:value-of
        /// placed between a closed and a reopened CDATA block, so the transform writes the value as
        /// the text of vt:lpwstr. Starting from 2 gives pids 2, 3 and 4.
        /// </summary>
        private void addDocProperties(Output output, int pid,string uiVersion)
        {
            output.AddLine("<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"" + Convert.ToString(pid) + "\" name=\"uiVersion\">");
            output.AddLine("<vt:lpwstr>]]></xsl:text>");
            // Wrapping uiVersion in single quotes makes XPath read it as a string literal.
            output.AddLine("<xsl:value-of select=\"'"+uiVersion+"'\"/>");
            output.AddLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</vt:lpwstr>");
            output.AddLine("</property>");

            pid++;
            output.AddLine("<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"" + Convert.ToString(pid) + "\" name=\"compileEngineVersion\">");
            output.AddLine("<vt:lpwstr>]]></xsl:text>");
            // ToString(4) yields all four version parts, for example 1.2.0.15.
            output.AddLine("<xsl:value-of select=\"'" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(4) + "'\"/>");
            output.AddLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</vt:lpwstr>");
            output.AddLine("</property>");

            pid++;
            output.AddLine("<property fmtid=\"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}\" pid=\"" + Convert.ToString(pid) + "\" name=\"renderEngineVersion\">");
            output.AddLine("<vt:lpwstr>]]></xsl:text>");
            // This value is a fixed literal string rather than a version looked up at this point.
            output.AddLine("<xsl:value-of select=\"'***RENDERENGINEVERSION***'\"/>");
            output.AddLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</vt:lpwstr>");
            output.AddLine("</property>");
        }

        /// <summary>
        /// Converts one marker element into XSL. Most tags are handed to an element processor built
        /// with the reader, the Output, a fresh unique number and the tag name. After the switch,
        /// Section, RelatedEntity and the remaining simple or name tags get a call-template line,
        /// while Conditional and ConditionBlock return from inside the switch.
        /// </summary>
        private void EvaluateTag(XmlReader xmlReader, Output output)
        {
            string elementName = xmlReader.LocalName;

            SectionElement section = null;
            SimpleElement simple = null;
            NameElement name = null;
            ConditionBlockElement conditionBlock = null;
            // The call names built below join the tag name and this number, for example Date_
            // followed by the number for a Date tag.
            string uniqueNum = Tools.GetUniqueNum();


            switch (elementName)
            {
                // AMP is processed but gets no call-template line afterwards.
                case "AMP":
                    AMPElement ampElement = new AMPElement(xmlReader, output, uniqueNum, "AMP");
                    xmlReader = ampElement.Process();
                    break;
                case "Section":
                    section = new SectionElement(xmlReader, output, uniqueNum, "Section");
                    xmlReader = section.Process();
                    break;
                case "Date":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "Date");
                    xmlReader = simple.Process();
                    break;
                case "DocTitle":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "DocTitle");
                    xmlReader = simple.Process();
                    break;
                case "Author":
                    name = new NameElement(xmlReader, output, uniqueNum, "Author");
                    xmlReader = name.Process();
                    break;
                case "Patient":
                    name = new NameElement(xmlReader, output, uniqueNum, "Patient");
                    xmlReader = name.Process();
                    break;
                case "MRN":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "MRN");
                    xmlReader = simple.Process();
                    break;
                case "DOB":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "DOB");
                    xmlReader = simple.Process();
                    break;
                case "MT":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "MT");
                    xmlReader = simple.Process();
                    break;
                case "CustomProperty":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "CustomProperty");
                    xmlReader = simple.Process();
                    break;
                case "XPath":
                    simple = new SimpleElement(xmlReader, output, uniqueNum, "XPath");
                    xmlReader = simple.Process();
                    break;
                case "RelatedEntity":
                    name = new NameElement(xmlReader, output, uniqueNum, "RelatedEntity");
                    xmlReader = name.Process();
                    break;
                case "Conditional":
                    {
                        // NodeType Start opens an xsl:if tested on the path attribute, and every
                        // other value closes the innermost open xsl:if. Start markers and their
                        // closing markers must therefore pair and nest in document order.
                        string nodeType = xmlReader.GetAttribute("NodeType").Trim();
                        if (nodeType.Equals("Start"))
                        {
                            string xpath = xmlReader.GetAttribute("path").Trim();
                            output.AddLine("]]></xsl:text><xsl:if test=\"" + xpath + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }
                        else
                        {
                            output.AddLine("]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }
                        return;
                    }
                // ConditionBlock returns without a call-template line.
                case "ConditionBlock":
                    conditionBlock = new ConditionBlockElement(xmlReader, output, uniqueNum, "ConditionBlock");
                    xmlReader = conditionBlock.Process();
                    return;
            }



            // check if tag is Section
            if (elementName.Equals("Section"))
            {
                // if the section has a callout method (template) then call that from the WordML document
                if (section.HasTemplate)
                {
                    // A section without a template writes nothing at all. Under grouping ordering,
                    // the call goes to the Output_Group_ template named after the section's
                    // template, and no filters are expanded.
                    if (output.Ordering.Equals("grouping"))
                    {
                        output.AddLine("]]></xsl:text><xsl:call-template name=\"Output_Group_"+section.template.Name+"\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        return;
                    }

                    // Under cda ordering one CdaSectionOrdering call produces the whole ordered
                    // section list, so only the first section marker writes it and later ones
                    // write nothing.
                    if (output.Ordering.Equals("cda"))
                    {
                        if (!foundFirstSection_)
                        {
                            foundFirstSection_ = true;

                            Template newTemplate = new Template("output_Sections");
                            // instead of getting the specific sections just call the child/siblings
                            output.AddLine("]]></xsl:text><xsl:call-template name=\"CdaSectionOrdering\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }

                        return;
                    }

                    // From here on the ordering is template; a filter beginning with Filterless
                    // matches every section and is served by the same ordering template that cda
                    // uses.
                    if (section.TemplateFilter.StartsWith("Filterless"))
                    {
                        // no filter this is a true widcard for all sections
                        output.AddLine("]]></xsl:text><xsl:call-template name=\"CdaSectionOrdering\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        return;
                    }
                    else
                    {
                        // Filter values are separated by the Ï character. Each value is compared
                        // with a section's upper-cased, space-normalised title or with its code,
                        // so a value containing lower-case letters can match only a code.
                        string[] filters = section.TemplateFilter.Split(new char[1] { 'Ï' });
                        string counts = "";
                        for (int i = 0; i < filters.Length; i++)
                        {
                            string var = filters[i];

                            string positions = "";
                            // SectionPosition for the first filter is plain position(). For later
                            // filters it becomes '10' once any earlier filter matched a section;
                            // for example, i = 2 gives if (count($aN_0) &gt; 0 or count($aN_1)
                            // &gt; 0) then ('10') else (position()), where N is uniqueNum.
                            if(i == 0)
                            {
                                positions = "position()";
                            }
                            else
                            {
                                positions = "if (";
                                for(int j = 0; j < i; j++)
                                {
                                    positions = positions +"count($a" +uniqueNum+ "_" + j + ") &gt; 0";
                                    if((j+1) < i)
                                    {
                                        positions = positions + " or ";
                                    }
                                }
                                positions = positions + ") then ('10') else (position())";
                            }
                            counts = counts + "count($a" + uniqueNum + "_" + Convert.ToString(i) + ")";
                            if(i >0 && i < (filters.Length -1))
                            {
                                counts = counts + " + ";
                            }
                            // Body text counts only content not styled HIDDEN or BOOKMARK. Padding
                            // @styleCode with spaces and upper-casing it makes a whole-token
                            // match, so 'bold hidden' is caught but 'xhidden' is not. Nested
                            // components whose section code is 9001 are left out of the count.
                            string emptyBodiesFilter = "";
                            if (output.HideSectionsWithEmptyBodies)
                            {
                                emptyBodiesFilter = " and (string-length(string-join(cda:text//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0 or string-length(string-join(cda:component[not(cda:section/cda:code/@code='9001')]//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0)"; 
                            } 
                            string emptyTitlesFilter = "";
                            // This option requires a title that is not blank after whitespace
                            // normalisation.
                            if (output.HideSectionsWithEmptyTitles)
                            {
                                emptyTitlesFilter = " and (string-length(normalize-space(cda:title)) &gt; 0)";
                            }

                            // With neither hide option set, the two strings form one clause that
                            // keeps a section with body text or a non-empty title: the first
                            // string opens (( and the second closes )).
                            if (!output.HideSectionsWithEmptyBodies && !output.HideSectionsWithEmptyTitles)
                            {
                                emptyBodiesFilter = " and ((string-length(string-join(cda:text//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0 or string-length(string-join(cda:component[not(cda:section/cda:code/@code='9001')]//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0)";
                                emptyTitlesFilter = " or (string-length(normalize-space(cda:title)) &gt; 0))";
                            }

                            output.AddLine("]]></xsl:text>");

                            // Each filter gets its own variable a<uniqueNum>_<i>, which the
                            // positions expressions of later filters count.
                            output.AddLine("<xsl:variable name=\"a" + uniqueNum + "_" + Convert.ToString(i) + "\" select=\"/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[upper-case(normalize-space(cda:title))='" + var + "' or cda:code/@code='" + var + "'" + emptyBodiesFilter + emptyTitlesFilter + "]\"/>");
                            
                            // Every matching section is rendered through output_Sections at depth
                            // 0. SectionIndex reads, for example, PLAN.2 for the second section
                            // matched by the filter value PLAN, and an empty title or code is
                            // passed as '0'.
                            output.AddLine("<xsl:for-each select=\"$a" + uniqueNum + "_" + Convert.ToString(i) + "\">");
                            output.AddLine("<xsl:call-template name=\"output_Sections\">");

                            output.AddLine("<xsl:with-param name=\"Context\" select=\".\"/>");
                            output.AddLine("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = '') then ('0') else (upper-case(normalize-space(./cda:title/text())))\"/>");
                            output.AddLine("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = '') then ('0') else (upper-case(./cda:code/@code))\"/>");
                            
                            output.AddLine("<xsl:with-param name=\"SectionDepth\" select=\"0\"/>");
                            output.AddLine("<xsl:with-param name=\"Filterless\" select=\"false()\"/>");
                            output.AddLine("<xsl:with-param name=\"Format\" select=\"''\"/>");
                            output.AddLine("<xsl:with-param name=\"SectionIndex\" select=\"concat('" + var + "', '.', string(position()))\"/>");
                            output.AddLine("<xsl:with-param name=\"SectionPosition\" select=\"" + positions + "\"/>");

                            output.AddLine("</xsl:call-template>");
                            output.AddLine("</xsl:for-each>");

                            // When the section template is marked inTable but its text holds no
                            // w:tc of its own, a filter with no matches writes one paragraph
                            // containing a space, so the enclosing table cell still receives a
                            // paragraph.
                            if (section.template.ContainsAttribute("inTable") && !section.template.ToString().Contains("<w:tc"))
                            {
                                output.AddLine("<xsl:variable name=\"a"+uniqueNum+"_all\" select=\"/cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[upper-case(normalize-space(cda:title))='" + var + "' or cda:code/@code='" + var + "'" + emptyBodiesFilter + emptyTitlesFilter + "]\"/>");
                                output.AddLine("<xsl:if test=\"count($a" + uniqueNum + "_all) = 0\">");
                                output.AddLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                output.AddLine("<w:p><w:r><w:t xml:space=\"preserve\"> </w:t></w:r></w:p>");
                                output.AddLine("]]></xsl:text>");
                                output.AddLine("</xsl:if>");
                            }

                            // Reopens the escaped text block that was closed at the start of this
                            // iteration.
                            output.AddLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }

                        return;
                    }
                }
            }
            else if (elementName.Equals("RelatedEntity"))
            {
                // RelatedEntity calls its _Loop template instead of the plain one.
                output.AddLine("]]></xsl:text><xsl:call-template name=\"" + elementName + "_" + uniqueNum + "_Loop\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            else if (!elementName.Equals("AMP"))
            {
                // The remaining tags call Name_uniqueNum, for example MRN_ followed by the number
                // drawn above.
                output.AddLine("]]></xsl:text><xsl:call-template name=\"" + elementName + "_" + uniqueNum + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
        }
    }
}
