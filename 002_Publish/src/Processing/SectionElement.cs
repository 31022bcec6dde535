/*
 * Turns one section definition, read from an XmlReader, into XSLT named templates that write
 * cda:section content out as WordprocessingML; each template is kept as a list of text lines in a
 * Template object. Process starts buildOutterTemplate on the section's opening node. That method
 * copies raw markup into lines, hands each format tag to EvaluateTag, and recurses through it for
 * SubSection and SubSubSection. TitleFormat and BodyFormat leave marker lines where the title and
 * body will go. Only after the whole tree is read does PostProcess run on each template, top level
 * first: ApplyCdaXslValues replaces the markers and AddSectionBodyXsl emits a matching _Body
 * template. All methods share one forward-only reader, and the shared Output collects every
 * template plus the seen section filters, plain-text list settings, default list definitions and
 * the hide and ordering options.
 */
namespace Publish.Processing {
    
    
    /// <summary>
    /// This inherits Element which includes the method ReadAttributesInto(Template tmp) and instance variable xmlReader.
    /// </summary>
    internal class SectionElement : Element {
        
        /// <summary>
        /// Keeps no state of its own. The reader, Output, element name and the template field used
        /// below all come from Element. The reader must sit on the section's opening node when
        /// Process is called, because buildOutterTemplate takes the end marker and the attributes
        /// from that node.
        /// </summary>
        internal SectionElement(System.Xml.XmlReader reader, Output output, string uniqueNum, string elementName) : 
                base(reader, output, uniqueNum, elementName) {
        }
        
        /// <summary>
        /// Determines if there is a template that exists for this section
        /// </summary>
        internal bool HasTemplate {
            // False when Process found the section to be a duplicate of one already registered in
            // Output's filter set; in that case nothing from this element was added to Output.
            get {
                return !(this.template == null);
            }
        }
        
        /// <summary>
        /// Returns the concatenated filter value for the template
        /// </summary>
        internal string TemplateFilter {
            // Dereferences the built template without a null check, so read it only when
            // HasTemplate is true.
            get {
                return this.template.GetConcatFilter();
            }
        }
        
        /// <summary> 
        /// This method builds the templates for one specific section. It does not go to any child 
        /// sections that exist.
        /// </summary>
        /// <returns>The xmlReader that has been advanced to the next start or end section tag. </returns>
        internal override System.Xml.XmlReader Process() {
            
            // Calls the method to handle all depths of sections
            this.template = this.buildOutterTemplate(null);
            // A null result means an earlier section already used the same concatenated filter.
            // The skip loop in buildOutterTemplate has already moved the reader onto this
            // section's closing node, so returning here leaves nothing half-read.
            if ((this.template == null)) {
                return this.xmlReader;
            }
            // Post-processing covers three levels: the section, its subsections and their
            // subsections, matching the SubSection and SubSubSection tags EvaluateTag recurses on.
            // Each call also registers that template with Output, so the parent is registered
            // before its children.
            this.PostProcess(this.template);
            for (int i = 0; (i < this.template.SubSectionTemplateCount); i = (i + 1)) {
                this.PostProcess(this.template.GetSubsectionTemplate(i));
                for (int j = 0; (j < this.template.GetSubsectionTemplate(i).SubSectionTemplateCount); j = (j + 1)) {
                    this.PostProcess(this.template.GetSubsectionTemplate(i).GetSubsectionTemplate(j));
                }
            }
            // The caller continues reading from this position, so this element must not advance
            // the reader beyond its own closing node.
            return this.xmlReader;
        }
        
        /// <summary>
        /// A template that never received a formatting template (no TitleFormat, BodyFormat,
        /// EnumerationFormat, or text after a subsection) has no marker lines and is added as
        /// built. Otherwise ApplyCdaXslValues edits the template in place and returns the same
        /// object. A separate _Body template then goes to Output before the section template, so
        /// the section template is the last one this call adds.
        /// </summary>
        private void PostProcess(Template template) {
            if ((template.FormattingTemplateCount > 0)) {
                template = this.ApplyCdaXslValues(template);
                this.AddSectionBodyXsl(template);
            }
            output.AddTemplate(template);
        }
        
        /// <summary>
        /// This is a recursive method that will handle all levels of depth for the sections. All sections will be combined in one Template object that is returned. 
        /// </summary>
        /// <param name="parentTemplate">On first call (for a section) this will be null. Otherwise, it contains the parent template being constructed.</param>
        /// <returns>This method builds a Template and returns it</returns>
        Template buildOutterTemplate(Template parentTemplate) {
            // The reader is on the opening node of a Section, SubSection or SubSubSection. That
            // local name becomes both the template Type and the stop signal: the scan below ends
            // at the next node with the same local name, whatever its kind, so a nested node of
            // the same name would also end it.
            Template temp = new Template();
            // The parent link is set before any other work. ApplyCdaXslValues later walks this
            // link one or two steps up to find the child-as-paragraph depth, and reads the
            // parent's childSectionAsParagraph attribute through it.
            temp.ParentTemplate = parentTemplate;
            string EndOfSection = this.xmlReader.LocalName;
            temp.Type = EndOfSection;
            
            // read the attributes for the Section tt
            ReadAttributesInto(temp);
            
            // Use filter value to create the xsl template name
            temp.Name = Tools.MakeXslSafeTemplateName(temp.GetConcatFilter());
            // Convert.ToBoolean accepts only true or false, in any letter case, and throws
            // FormatException for anything else, so a bad value stops the build instead of falling
            // back to false. An absent attribute short-circuits to false.
            if (((temp.ContainsAttribute("uselocalPlainTextSettings") && System.Convert.ToBoolean(temp.GetAttribute("uselocalPlainTextSettings"))) 
                        != false)) {
                temp.UseLocalPlainTextSettings = true;
            }
            else {
                temp.UseLocalPlainTextSettings = false;
            }
            // Local list settings are read only when both uselocalPlainTextSettings and
            // customNumbering are true. Nothing else in this class adds local definitions, so
            // usePlainText reports local plain-text lists only for sections where this block ran.
            if (((temp.UseLocalPlainTextSettings 
                        && (temp.ContainsAttribute("customNumbering") && System.Convert.ToBoolean(temp.GetAttribute("customNumbering")))) 
                        != false)) {
                // Each font and size property is overwritten only when its attribute is present;
                // absent ones keep their current value.
                if (temp.ContainsAttribute("PlainTextFontList")) {
                    temp.PlainTextListFont = temp.GetAttribute("PlainTextFontList");
                }
                if (temp.ContainsAttribute("PlainTextSizeList")) {
                    temp.PlainTextListSize = temp.GetAttribute("PlainTextSizeList");
                }
                if (temp.ContainsAttribute("PlainTextFontTable")) {
                    temp.PlainTextTableFont = temp.GetAttribute("PlainTextFontTable");
                }
                if (temp.ContainsAttribute("PlainTextSizeTable")) {
                    temp.PlainTextTableSize = temp.GetAttribute("PlainTextSizeTable");
                }
                // The three definitions come from attribute sets with no suffix, with '2' and with
                // '3', and are added in that order. AddSectionBodyXsl picks one by $ListDepth mod
                // the count: with three entries, depths 0, 3 and 6 use the first, depths 1 and 4
                // the second, and depths 2 and 5 the third.
                PlainTextListDefintion listLv1 = new PlainTextListDefintion(temp.GetAttribute("textListFormat"), temp.GetAttribute("customNumberingSuffix"), temp.GetAttribute("customNumberingAsBullet"), temp.GetAttribute("customNumberingAsBulletSuffix"), temp.GetAttribute("listIndentSpaces"), temp.GetAttribute("listIndentQty"));
                PlainTextListDefintion listLv2 = new PlainTextListDefintion(temp.GetAttribute("textListFormat2"), temp.GetAttribute("customNumberingSuffix2"), temp.GetAttribute("customNumberingAsBullet2"), temp.GetAttribute("customNumberingAsBulletSuffix2"), temp.GetAttribute("listIndentSpaces2"), temp.GetAttribute("listIndentQty2"));
                PlainTextListDefintion listLv3 = new PlainTextListDefintion(temp.GetAttribute("textListFormat3"), temp.GetAttribute("customNumberingSuffix3"), temp.GetAttribute("customNumberingAsBullet3"), temp.GetAttribute("customNumberingAsBulletSuffix3"), temp.GetAttribute("listIndentSpaces3"), temp.GetAttribute("listIndentQty3"));
                temp.PlainTextListDefinitions.Add(listLv1);
                temp.PlainTextListDefinitions.Add(listLv2);
                temp.PlainTextListDefinitions.Add(listLv3);
                // A per-section indent template goes to Output here. AddSectionBodyXsl calls a
                // template named 'outputListIndents_' plus the section name whenever local
                // settings and plain-text lists are both in use.
                output.AddTemplate(Publish.Xsl.DynamicTemplates.OutputListIndents(output, temp));
            }
            
            // Format value is a code in XSLT processor so place fillers
            if ((temp.GetAttribute("filterIsCode").Equals("true") != false)) {
                // When the filter is code, each space inside the trimmed filter becomes the filler
                // character 'Ï'. The ordering code in ApplyCdaXslValues splits the filter on that
                // character, so '  A B ' becomes 'AÏB' and yields two selections, subsN-0 for 'A'
                // and subsN-1 for 'B'. The template Name was derived before this step.
                temp.ReplaceAttribute("filter", temp.GetAttribute("filter").Trim().Replace(' ', 'Ï'));
            }
            
            // Create startup and initial variables
            System.Text.StringBuilder code = new System.Text.StringBuilder();
            // Name comes from MakeXslSafeTemplateName applied to the concatenated filter, and
            // appears here with spaces turned to underscores. The grouping ordering calls
            // 'output_Section_' plus a subsection's Name directly. The header declares the ten
            // parameters that every codeWrapping call in ApplyCdaXslValues passes.
            code.Append((("<xsl:template name=\"output_Section_" 
                            + (temp.Name.Replace(' ', '_') + "\">"))));
            code.Append("<xsl:param name=\"Context\" />");
            code.Append("<xsl:param name=\"FilterTitle\" />");
            code.Append("<xsl:param name=\"FilterCode\" />");
            code.Append("<xsl:param name=\"SectionDepth\" />");
            code.Append("<xsl:param name=\"Filterless\" />");
            code.Append("<xsl:param name=\"Format\" />");
            code.Append("<xsl:param name=\"SectionIndex\" />");
            code.Append("<xsl:param name=\"SectionPosition\" />");
            code.Append("<xsl:param name=\"LastSection\" />");
            code.Append("<xsl:param name=\"ParentLastSection\" />");
            // $Title, $HasTitle and $HasBodyText are evaluated once per call. The title and body
            // XSL that ApplyCdaXslValues puts in place of the markers, and the outer visibility
            // test, read them.
            code.Append("<xsl:variable name=\"Title\" select=\"mm:GetTitle($Context/cda:title)\"/>");
            code.Append("<xsl:variable name=\"HasTitle\" select=\"string-length(normalize-space($Title))>0\"/>");
            // A content node counts as body text only if its styleCode, upper-cased and padded
            // with spaces, holds neither HIDDEN nor BOOKMARK as a whole word. 'bold hidden'
            // becomes ' BOLD HIDDEN ' and is excluded, while 'hiddenNote' becomes ' HIDDENNOTE '
            // and still counts.
            code.Append("<xsl:variable name=\"HasBodyText\" select=\"string-length(string-join($Context/cda:text//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0\"/>");
            
            // Check that the subsections exist before the stylesheet knows what templates to use. Build template
            string temp1 = "";
            // temp1 and temp2 extend the HasSubSections test on child components. With one hide
            // option set, its test is ANDed in; with both set, both are ANDed. With neither, a
            // child counts when it has visible text or a non-blank title; temp2 closes the
            // parenthesis that temp1 opens. Components whose section code is '9001' are always
            // left out. ApplyCdaXslValues builds the same predicate for its child loops, so the
            // two must change together.
            string temp2 = "";
            if (output.HideSectionsWithEmptyBodies) {
                temp1 = " and (string-length(string-join(cda:section/cda:text//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0 " +
                        "or string-length(string-join(cda:section/cda:component[not(cda:section/cda:code/@code=\'9001\')]//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0)";
            }
            if (output.HideSectionsWithEmptyTitles) {
                temp2 = " and (string-length(normalize-space(cda:section/cda:title)) &gt; 0)";
            }
            if ((!output.HideSectionsWithEmptyBodies && !output.HideSectionsWithEmptyTitles)) {
                temp1 = " and ((string-length(string-join(cda:section/cda:text//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0 " +
                        "or string-length(string-join(cda:section/cda:component[not(cda:section/cda:code/@code=\'9001\')]//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0)";
                temp2 = " or (string-length(normalize-space(cda:section/cda:title)) &gt; 0))";
            }
            code.Append((("<xsl:variable name=\"HasSubSections\" select=\"count($Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
                            + (temp1 + (temp2 + "])>0\"/>")))));
            temp.AppendLine(code.ToString());
            temp.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            
            // Check to see if this section has already been encountered if so throw it away
            if ((output.GetSectionFilters().Contains(temp.GetConcatFilter()) != false)) {
                
                // this section is the same as an existing section, ignore everything in this subsection and move to the next so we don't replicate
                temp = null;
                // Output's filter set is shared by all sections, so a later section or subsection
                // with the same concatenated filter is dropped and the method returns null. While
                // skipping, each node whose local name ends in Section and whose NodeType is Start
                // pushes; any other such node pops. A non-Start node met with an empty stack is
                // this section's own closing node. Example: SubSection Start pushes to 1,
                // SubSection End pops to 0, and Section End then returns null. If input runs out
                // first, temp stays null and null is still returned.
                System.Collections.Generic.Stack<string> st = new System.Collections.Generic.Stack<string>();
                while (this.xmlReader.Read()) {
                    if (this.xmlReader.LocalName.EndsWith("Section")) {
                        if (this.xmlReader.GetAttribute("NodeType").Equals("Start")) {
                            st.Push("a");
                        }
                        else if ((st.Count > 0)) {
                            st.Pop();
                        }
                        else {
                            return null;
                        }
                    }
                }
            }
            else {
                // The filter is recorded before the children are read, so the set already holds it
                // when each nested section makes the same check.
                output.AddSectionFilter(temp.GetConcatFilter());
            }
            
            // Iterate through all of the formatting xml and subsections
            while (this.xmlReader.Read()) {
                
                // These if statements break the while loop when we are done with this section. 
                if (this.xmlReader.LocalName.Equals(EndOfSection)) {
                    // Reaching the closing node here means no subsection in this section produced
                    // a child template, because producing one hands control to the inner loop
                    // below.
                    break;
                }
                // Until a subsection produces a child template, each pass either hands a format
                // tag to EvaluateTag or copies the node as a line. EvaluateTag returns a child
                // template only for a subsection that is not a duplicate. Every other tag has
                // already been fully handled by the call and yields null, so the loop moves on.
                // The first non-null result switches to the inner loop, which consumes the rest of
                // the section.
                if ((Tools.IsPresentsTag(this.xmlReader) != false)) {
                    Template formatting = this.EvaluateTag(temp);
                    if ((formatting == null)) {
                        continue;
                    }
                    // Markup after a subsection's closing node is collected in a textAfterSection
                    // template and attached to that subsection's template, not to this one.
                    // ApplyCdaXslValues later writes it after the child's own output.
                    Template textAfterFormat = new Template("textAfterSection");
                    while (this.xmlReader.Read()) {
                        // At a tc node the reader moves on, without copying, to the next format
                        // tag. What was collected so far is attached to the current child, and
                        // that tag then either ends the section or starts the next round.
                        if ((this.xmlReader.LocalName.Equals("tc") != false)) {
                            while ((Tools.IsPresentsTag(this.xmlReader) == false)) {
                                this.xmlReader.Read();
                            }
                            if ((formatting != null)) {
                                formatting.AddFormattingTemplate(textAfterFormat);
                            }
                            if ((this.xmlReader.LocalName.Equals(EndOfSection) != false)) {
                                break;
                            }
                            // The tag that ended the tc skip is evaluated like any other, and
                            // fresh trailing text starts collecting for it.
                            formatting = this.EvaluateTag(temp);
                            textAfterFormat = new Template("textAfterSection");
                        }
                        else if ((this.xmlReader.LocalName.Equals(EndOfSection) != false)) {
                            if ((formatting != null)) {
                                formatting.AddFormattingTemplate(textAfterFormat);
                            }
                            break;
                        }
                        else if ((Tools.IsPresentsTag(this.xmlReader) != false)) {
                            if ((formatting != null)) {
                                formatting.AddFormattingTemplate(textAfterFormat);
                            }
                            formatting = this.EvaluateTag(temp);
                            textAfterFormat = new Template("textAfterSection");
                        }
                        else {
                            // Other nodes become lines of the pending trailing text. A null from
                            // GenerateXmlLine means the node yields no markup.
                            string temp3 = Tools.GenerateXmlLine(this.xmlReader);
                            if ((temp3 != null)) {
                                textAfterFormat.AppendLine(temp3);
                            }
                        }
                    }
                    // The inner loop has already read through the section's closing node or to the
                    // end of input, so the outer loop must not read again.
                    break;
                }
                // Ordinary nodes become lines at their position relative to the marker lines
                // EvaluateTag adds. This placement is what later lets ApplyCdaXslValues split the
                // lines into the title surround, the pre-body text and the body closing text.
                string line = Tools.GenerateXmlLine(this.xmlReader);
                if ((line != null)) {
                    // Once an EnumerationFormat or TableEnumerationFormat formatting template
                    // exists, later markup is dropped except cell, row and table closing tags.
                    // Keeping those closers keeps any table opened earlier in the template
                    // balanced.
                    if (((!temp.ContainsFormattingTemplate("EnumerationFormat") 
                                && !temp.ContainsFormattingTemplate("TableEnumerationFormat")) 
                                != false)) {
                        temp.AppendLine(line);
                    }
                    else if (((line.Equals("</w:tc>") || line.Equals("</w:tr>")) 
                                || line.Equals("</w:tbl>"))) {
                        temp.AppendLine(line);
                    }
                    
                }
            }
            
            // Deals with the format at the end of a subsection
            if ((temp != null)) {
                // A duplicate reaches this point with temp null and gets no closing line.
                // Otherwise the final line becomes ']]></xsl:text></xsl:template>'.
                // ApplyCdaXslValues treats that as the last line: it inserts its wrapper code just
                // before it and may replace it with a version that also closes an xsl:if.
                temp.AppendLine("]]></xsl:text></xsl:template>");
            }
            return temp;
        }
        
        /// <summary>
        /// Based of the tag in the xmlReader, each tag is handled and the formatting is appended to the parent template or the new template. This method calls the method buildOutterTemplate when it has encountered subsections within the section. 
        /// </summary>
        /// <param name="parentTemplate">The template where all the data that has been evaluated so far gets stored.</param>
        /// <returns>The new child template for the subsection, or json table. Returns null if it did not find either. </returns>
        Template EvaluateTag(Template parentTemplate) {
            // TitleFormat and BodyFormat first leave a marker line at the current position in the
            // section's line stream, then build their formatting template. ApplyCdaXslValues later
            // finds and replaces the marker. Lines between the two markers become the pre-body
            // text, lines after the body marker become the body closing text, and lines before the
            // title marker stay as its surround.
            if ((this.xmlReader.LocalName.Equals("TitleFormat") != false)) {
                parentTemplate.AppendLine("***FORMAT GOES HERE***TitleFormat");
                this.ProcessParagraph(parentTemplate);
            }
            else if ((this.xmlReader.LocalName.Equals("BodyFormat") != false)) {
                parentTemplate.AppendLine("***FORMAT GOES HERE***BodyFormat");
                this.ProcessParagraph(parentTemplate);
            }
            else if ((this.xmlReader.LocalName.Equals("EnumerationFormat") != false)) {
                // Enumeration and table formats only fill the section's formatting state. They add
                // no line, so they have no position of their own in the template.
                this.ProcessEnumeration(parentTemplate);
            }
            else if ((this.xmlReader.LocalName.Equals("TableFormat") != false)) {
                this.ProcessTable(parentTemplate);
            }
            else if ((this.xmlReader.LocalName.Equals("SubSection") != false)) {
                // Subsections at either depth are built the same way, by recursion. The child
                // reads everything up to its own closing node and is attached only when it is not
                // a duplicate. It is returned either way, so buildOutterTemplate can tell whether
                // to start collecting trailing text.
                Template subTemplate = this.buildOutterTemplate(parentTemplate);
                if ((subTemplate != null)) {
                    parentTemplate.AddSubsectionTemplate(subTemplate);
                }
                return subTemplate;
            }
            else if ((this.xmlReader.LocalName.Equals("SubSubSection") != false)) {
                Template subTemplate = this.buildOutterTemplate(parentTemplate);
                if ((subTemplate != null)) {
                    parentTemplate.AddSubsectionTemplate(subTemplate);
                }
                return subTemplate;
            }
            // Every non-subsection tag, handled or not, returns null.
            return null;
        }
        
        /// <summary>
        /// The reader is on the opening node of a TitleFormat or BodyFormat. The new template takes
        /// that name, and the name also decides below whether title or body text markup is
        /// generated.
        /// </summary>
        void ProcessParagraph(Template parentTemplate) {
            Template part = null;
            if ((this.xmlReader.LocalName.Equals("TitleFormat") != false)) {
                part = new Template("TitleFormat");
            }
            else {
                part = new Template("BodyFormat");
            }
            part.ParentTemplate = parentTemplate;
            this.ReadAttributesInto(part);
            // go becomes true once the sample's first w:t has been replaced by generated XSL.
            // fisrtRun becomes true once the sample's first run has started. insertAfterParaEnd
            // becomes true once any paragraph-level line has been moved into the parent.
            bool go = false;
            bool fisrtRun = false;
            bool insertAfterParaEnd = false;
            // A NodeType of Empty skips the sample entirely, so the default paragraph below is
            // used.
            if ((part.GetAttribute("NodeType").Equals("Empty") == false)) {
                // Nothing is taken from the sample until its first w:r or w:p. After go is set,
                // the remaining nodes up to the closing format tag are read and discarded.
                while (this.xmlReader.Read()) {
                    if ((Tools.IsPresentsFormatTag(this.xmlReader) != false)) {
                        break;
                    }
                    if ((go == false)) {
                        if ((this.xmlReader.Name.Equals("w:r") || this.xmlReader.Name.Equals("w:p"))) {
                            // paragraph formatting for titles / body format
                            do {
                                if ((Tools.IsPresentsFormatTag(this.xmlReader) != false)) {
                                    break;
                                }
                                // The sample's first w:t marks where the real text goes; its own
                                // text is never copied. For a title, the text is the normalized
                                // cda:title. For a body, it is the current node, written inside
                                // generated bold, italic and underline tests and suppressed for
                                // HIDDEN or BOOKMARK style codes.
                                if (this.xmlReader.Name.Equals("w:t")) {
                                    if (part.Name.Equals("TitleFormat")) {
                                        
                                        // add the actual text element, put markup for the text, close elements
                                        part.AppendLine("<w:t xml:space=\"preserve\">");
                                        part.AppendLine("]]></xsl:text>");
                                        part.AppendLine("<xsl:call-template name=\"outputText\">");
                                        part.AppendLine("<xsl:with-param name=\"text\" select=\"normalize-space($Context/cda:title)\"/>");
                                        part.AppendLine("</xsl:call-template>");
                                        part.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        part.AppendLine("</w:t>");
                                        part.AppendLine("</w:r>");
                                    }
                                    else {
                                        
                                        //add the markup for the text, but put the actually template in &  close out t
                                        part.AppendLine("<w:rPr>]]></xsl:text>");
                                        // The body XSL reads '.' and ./@styleCode.
                                        // AddSectionBodyXsl writes this template's text inside a
                                        // for-each over cda:content, so both refer to one content
                                        // node.
                                        part.AppendLine("<xsl:variable name=\"styleCode\" select=\"concat(\' \', upper-case(./@styleCode), \' \')\"/>");
                                        part.AppendLine("<xsl:if test=\"contains($styleCode, \' BOLD \')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        part.AppendLine("<w:b/>]]></xsl:text>");
                                        part.AppendLine("</xsl:if>");
                                        part.AppendLine("<xsl:if test=\"contains($styleCode, \' ITALIC \')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        part.AppendLine("<w:i/>]]></xsl:text>");
                                        part.AppendLine("</xsl:if>");
                                        part.AppendLine("<xsl:if test=\"contains($styleCode, \' UNDERLINE \')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        part.AppendLine("<w:u w:val=\"single\"/>]]></xsl:text>");
                                        part.AppendLine("</xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        part.AppendLine("</w:rPr>");
                                        part.AppendLine("<w:t xml:space=\"preserve\">]]></xsl:text>");
                                        part.AppendLine("<xsl:if test=\"not(contains($styleCode, \' BOOKMARK \') or contains($styleCode, \' HIDDEN \'))\" >");
                                        part.AppendLine("<xsl:call-template name=\"outputText\">");
                                        part.AppendLine("<xsl:with-param name=\"text\" select=\".\"/>");
                                        part.AppendLine("</xsl:call-template>");
                                        part.AppendLine("</xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        part.AppendLine("</w:t>");
                                        part.AppendLine("</w:r>");
                                    }
                                    // Once the text is placed the do loop is left. go then makes
                                    // the outer loop read through the rest of the sample without
                                    // copying.
                                    go = true;
                                    break;
                                }
                                else if ((fisrtRun != false)) {
                                    // After the first run has started, every node up to the w:t,
                                    // such as the run's properties, is copied into the format.
                                    part.AppendLine(Tools.GenerateXmlLine(this.xmlReader));
                                }
                                else if (this.xmlReader.Name.Equals("w:r")) {
                                    // starting paragraph properties
                                    part.AppendLine(Tools.GenerateXmlLine(this.xmlReader));
                                    fisrtRun = true;
                                }
                                else {
                                    // deal with paragraph opener stuff afterSection
                                    parentTemplate.InsertLine((parentTemplate.LineCount - 1), Tools.GenerateXmlLine(this.xmlReader));
                                    insertAfterParaEnd = true;
                                }
                            }
                            while (this.xmlReader.Read());
                            if ((Tools.IsPresentsFormatTag(this.xmlReader) != false)) {
                                break;
                            }
                        }
                    }
                }
            }
            // Without a w:t in the sample, whatever was copied is discarded and
            // Tools.defaultParagraph supplies the run, with its flag set for TitleFormat.
            if ((go == false)) {
                part.ClearLines();
                part.AppendLine(Tools.defaultParagraph((part.Name.Equals("TitleFormat") == true)));
            }
            // A paragraph opener moved into the parent gets its close right after the marker, so
            // the marker, and later the title or body XSL, sits between the two.
            if ((insertAfterParaEnd != false)) {
                parentTemplate.AppendLine("</w:p>");
            }
            // The format is attached even when it fell back to the default, so
            // ContainsFormattingTemplate reports the tag whenever it appeared, including with
            // NodeType Empty.
            parentTemplate.AddFormattingTemplate(part);
        }
        
        // Are we using the XML or XSL plain text settings
        bool usePlainText(Template templateToCheck) {
            // With local settings, only the section's own definitions count, even when it has none
            // and Output has some. Without local settings, only Output's definitions count. So a
            // local-settings section with zero definitions returns false even though Output may
            // hold three.
            if ((templateToCheck.UseLocalPlainTextSettings != false)) {
                if ((templateToCheck.PlainTextListDefinitions.Count > 0)) {
                    return true;
                }
            }
            else if ((output.PlainTextListDefinitions.Count > 0)) {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// When the Enumeration tag is encountered in the xmlReader, it deals with it
        /// </summary>
        /// <param name="parentTemplate"> The parent template, will add to to this template when the list element is finished </param>
        void ProcessEnumeration(Template parentTemplate) {
            // Builds the list-item sample that AddSectionBodyXsl later copies. A NodeType of Empty
            // leaves the section with no EnumerationFormat at all.
            Template enumerationFormatting = new Template("EnumerationFormat");
            this.ReadAttributesInto(enumerationFormatting);
            if ((enumerationFormatting.GetAttribute("NodeType").Equals("Empty") == false)) {
                // listDepth records that the sample carried a list level or a numbering block. It
                // decides whether a later paragraph may restart the capture and whether the result
                // is kept.
                bool listDepth = false;
                while (this.xmlReader.Read()) {
                    // Special case. If <w:p/> is empty element, move to the next element.
                    if ((this.xmlReader.Name.Equals("w:p") && this.xmlReader.IsEmptyElement)) {
                        // An empty w:p element cannot hold the list sample, so the reader steps
                        // past it before the test below.
                        this.xmlReader.Read();
                    }
                    // If w:p is start element, pick up w:p element. If w:pPr is start element, copy the data of parent template.
                    if ((this.xmlReader.Name.Equals("w:p") || this.xmlReader.Name.Equals("w:pPr"))) {
                        // Until level information is seen, each w:p or w:pPr restarts the capture.
                        // A non-list paragraph before the list paragraph is therefore thrown away,
                        // and only the last candidate survives.
                        if ((listDepth == false)) {
                            enumerationFormatting.ClearLines();
                            if ((this.xmlReader.Name.Equals("w:pPr") != false)) {
                                // A sample that starts at w:pPr borrows a paragraph opener. If the
                                // section's last line is an open <w:p...>, it is moved here;
                                // otherwise a bare <w:p> is supplied, so the capture begins with a
                                // paragraph opener.
                                string temp = parentTemplate.GetLine((parentTemplate.LineCount - 1));
                                if ((temp.StartsWith("<w:p") && !temp.EndsWith("/>"))) {
                                    enumerationFormatting.AppendLine(temp);
                                    parentTemplate.DeleteLine((parentTemplate.LineCount - 1));
                                }
                                else {
                                    enumerationFormatting.AppendLine("<w:p>");
                                }
                            }
                            // The w:p or w:pPr node itself is copied next, after any borrowed
                            // opener.
                            enumerationFormatting.AppendLine(Tools.GenerateXmlLine(this.xmlReader));
                            string overrideRunProperties = "";
                            // Each check below acts on the current node and consumes it with an
                            // extra Read, so later checks in the same pass see the following node.
                            // Whatever no check takes falls through to the generic copy at the end
                            // of the pass.
                            while (this.xmlReader.Read()) {
                                // Skips plain text list properties back in XML
                                if ((this.usePlainText(parentTemplate) && this.xmlReader.Name.EndsWith("w:numPr"))) {
                                    // When plain-text lists apply, the sample's whole w:numPr
                                    // block is skipped, because the list marker is then written as
                                    // text. listDepth is still set so the template is kept. The
                                    // loop stops on the numPr end element, and the final Read
                                    // moves past it.
                                    listDepth = true;
                                    do {
                                        this.xmlReader.Read();
                                    }
                                    while (((this.xmlReader.Name.EndsWith("w:numPr") == false) 
                                                    || (this.xmlReader.NodeType != System.Xml.XmlNodeType.EndElement)));
                                    this.xmlReader.Read();
                                }
                                // A wx:t node is skipped by one Read and never copied.
                                if ((this.xmlReader.Name.Equals("wx:t") != false)) {
                                    this.xmlReader.Read();
                                }
                                // The indent element is rebuilt attribute by attribute so indents
                                // grow with nesting. Each value is the text between the
                                // attribute's opening quote and the next quote. left and leftChar
                                // get 720 or 150 times $ListDepth added. firstLine and
                                // firstLineChar get the same only when neither left attribute
                                // exists. For w:left="360" the output is an xsl:value-of of 360 +
                                // (720 * $ListDepth), so depth 2 gives 1800.
                                if ((this.xmlReader.Name.Equals("w:ind") != false)) {
                                    string runProperty = Tools.GenerateXmlLine(this.xmlReader);
                                    this.xmlReader.Read();
                                    System.Text.StringBuilder newRunProperty = new System.Text.StringBuilder();
                                    // Attributes are written in this fixed order regardless of
                                    // their order in the sample, and any attribute other than
                                    // these eight is dropped.
                                    newRunProperty.Append("<w:ind ");
                                    int posLeft = runProperty.IndexOf("w:left=\"");
                                    int posLeftChar = runProperty.IndexOf("w:leftChar=\"");
                                    int posRight = runProperty.IndexOf("w:right=\"");
                                    int posRightChar = runProperty.IndexOf("w:rightChar=\"");
                                    int posHanging = runProperty.IndexOf("w:hanging=\"");
                                    int posHangingChar = runProperty.IndexOf("w:hangingChar=\"");
                                    int posFirstLine = runProperty.IndexOf("w:firstLine=\"");
                                    int posFirstLineChar = runProperty.IndexOf("w:firstLineChar=\"");
                                    if ((posLeft > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:left=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posLeft + "w:left=\"".Length));
                                        string left = runProperty.Substring((posLeft + "w:left=\"".Length), (temp 
                                                        - (posLeft + "w:left=\"".Length)));
                                        newRunProperty.AppendFormat("<xsl:value-of select=\"{0} + (720 * $ListDepth)\"/>{1}\" ", left, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    }
                                    if ((posLeftChar > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:leftChar=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posLeftChar + "w:leftChar=\"".Length));
                                        string leftChar = runProperty.Substring((posLeftChar + "w:leftChar=\"".Length), (temp 
                                                        - (posLeftChar + "w:leftChar=\"".Length)));
                                        newRunProperty.AppendFormat("<xsl:value-of select=\"{0} + (150 * $ListDepth)\"/>{1}\" ", leftChar, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    }
                                    if ((posRight > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:right=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posRight + "w:right=\"".Length));
                                        string right = runProperty.Substring((posRight + "w:right=\"".Length), (temp 
                                                        - (posRight + "w:right=\"".Length)));
                                        newRunProperty.AppendFormat("<xsl:value-of select=\"{0}\"/>{1}\" ", right, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    }
                                    if ((posRightChar > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:rightChar=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posRightChar + "w:rightChar=\"".Length));
                                        string rightChar = runProperty.Substring((posRightChar + "w:rightChar=\"".Length), (temp 
                                                        - (posRightChar + "w:rightChar=\"".Length)));
                                        newRunProperty.AppendFormat("<xsl:value-of select=\"{0}\"/>{1}\" ", rightChar, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    }
                                    if ((posHanging > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:hanging=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posHanging + "w:hanging=\"".Length));
                                        string hanging = runProperty.Substring((posHanging + "w:hanging=\"".Length), (temp 
                                                        - (posHanging + "w:hanging=\"".Length)));
                                        newRunProperty.AppendFormat("<xsl:value-of select=\"{0}\"/>{1}\" ", hanging, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    }
                                    if ((posHangingChar > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:hangingChar=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posHangingChar + "w:hangingChar=\"".Length));
                                        string hangingChar = runProperty.Substring((posHangingChar + "w:hangingChar=\"".Length), (temp 
                                                        - (posHangingChar + "w:hangingChar=\"".Length)));
                                        newRunProperty.AppendFormat("<xsl:value-of select=\"{0}\"/>{1}\" ", hangingChar, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    }
                                    if ((posFirstLine > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:firstLine=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posFirstLine + "w:firstLine=\"".Length));
                                        string firstLine = runProperty.Substring((posFirstLine + "w:firstLine=\"".Length), (temp 
                                                        - (posFirstLine + "w:firstLine=\"".Length)));
                                        if (((posLeft == -1) && (posLeftChar == -1))) {
                                            newRunProperty.AppendFormat("<xsl:value-of select=\"{0} + (720 * $ListDepth)\"/>{1}\" ", firstLine, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        }
                                        else {
                                            newRunProperty.AppendFormat("<xsl:value-of select=\"{0}\"/>{1}\" ", firstLine, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        }
                                    }
                                    if ((posFirstLineChar > -1)) {
                                        newRunProperty.AppendFormat("{0}{1}", "w:firstLineChar=\"", "]]></xsl:text>");
                                        int temp = runProperty.IndexOf("\"", (posFirstLineChar + "w:firstLineChar=\"".Length));
                                        string firstLineChar = runProperty.Substring((posFirstLineChar + "w:firstLineChar=\"".Length), (temp 
                                                        - (posFirstLineChar + "w:firstLineChar=\"".Length)));
                                        if (((posLeft == -1) && (posLeftChar == -1))) {
                                            newRunProperty.AppendFormat("<xsl:value-of select=\"{0} + (150 * $ListDepth)\"/>{1}\" ", firstLineChar, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        }
                                        else {
                                            newRunProperty.AppendFormat("<xsl:value-of select=\"{0}\"/>{1}\" ", firstLineChar, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                        }
                                    }
                                    newRunProperty.Append("/>");
                                    enumerationFormatting.AppendLine(newRunProperty.ToString());
                                }
                                // The sample's level value is dropped and $ListDepth is written
                                // instead, so one sample serves every nesting depth.
                                if ((this.xmlReader.Name.Equals("w:ilvl") != false)) {
                                    this.xmlReader.Read();
                                    enumerationFormatting.AppendLine("<w:ilvl w:val=\"]]></xsl:text><xsl:value-of select=\"$ListDepth\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[\"/>");
                                    listDepth = true;
                                }
                                // The numbering reference keeps its own value and gains itemIndex,
                                // sectionIndex and continue attributes after its last two
                                // characters, taken as '/>', are cut. For example, <w:numId
                                // w:val="3"/> becomes <w:numId w:val="3" itemIndex="..."
                                // sectionIndex="..." continue="true" /> when continualNumbering is
                                // true. The two index values are filled from $ListItemIndex and
                                // $SectionIndex at run time.
                                if ((this.xmlReader.Name.Equals("w:numId") != false)) {
                                    string temp = Tools.GenerateXmlLine(this.xmlReader);
                                    this.xmlReader.Read();
                                    temp = temp.Substring(0, (temp.Length - 2));
                                    temp = (temp + " itemIndex=\"]]></xsl:text>");
                                    temp = (temp + "<xsl:value-of select=\"$ListItemIndex\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    temp = (temp + "\" sectionIndex=\"]]></xsl:text>");
                                    temp = (temp + "<xsl:value-of select=\"$SectionIndex\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    temp = (temp + "\" continue=\"");
                                    temp = (temp + parentTemplate.GetAttribute("continualNumbering") + "\" />");
                                    enumerationFormatting.AppendLine(temp);
                                }
                                // Reaching the sample's text ends the capture. The run markup
                                // gathered in overrideRunProperties becomes the section's
                                // ListFormatting and is written before every cda:content run. Each
                                // run gets bold, italic and underline from its styleCode, and no
                                // text when it is HIDDEN or BOOKMARK. ApplyCdaXslValues sets
                                // ListFormatting only while it is still empty, so this value wins.
                                if ((this.xmlReader.Name.Equals("w:t") != false)) {
                                    parentTemplate.ListFormatting = overrideRunProperties;
                                    
                                    /* Set formatting that will be added before the <w:t> */
                                    enumerationFormatting.AppendLine("]]></xsl:text>");
                                    enumerationFormatting.AppendLine("<xsl:for-each select=\"./cda:content\">");
                                    enumerationFormatting.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                                                    + (parentTemplate.ListFormatting + "<w:rPr>]]></xsl:text>"))));
                                    enumerationFormatting.AppendLine("<xsl:variable name=\"styleCode\" select=\"concat(\' \', upper-case(./@styleCode), \' \')\" />");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"contains($styleCode, \' BOLD \')\" >");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:b/>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"contains($styleCode, \' ITALIC \')\" >");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:i/>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"contains($styleCode, \' UNDERLINE \')\" >");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:u w:val=\"single\"/>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:rPr>");
                                    enumerationFormatting.AppendLine("<w:t xml:space=\"preserve\">");
                                    enumerationFormatting.AppendLine("]]></xsl:text>");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"not(contains($styleCode, \' HIDDEN \') or contains($styleCode, \' BOOKMARK \'))\" >");
                                    enumerationFormatting.AppendLine("<xsl:call-template name=\"outputText\">");
                                    enumerationFormatting.AppendLine("<xsl:with-param name=\"text\" select=\".\"/>");
                                    enumerationFormatting.AppendLine("</xsl:call-template>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    enumerationFormatting.AppendLine("</w:t>");
                                    enumerationFormatting.AppendLine("</w:r>");
                                    enumerationFormatting.AppendLine("]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:for-each>");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    enumerationFormatting.AppendLine("</w:p>");
                                    break;
                                }
                                // A paragraph that ends, or a format tag reached, without any w:t
                                // still yields a complete item. Each cda:content gets a plain
                                // <w:r> with the same style tests, and no captured run markup is
                                // used.
                                if (((this.xmlReader.Name.Equals("w:p") 
                                                && (this.xmlReader.NodeType == System.Xml.XmlNodeType.EndElement)) 
                                                || this.xmlReader.LocalName.Equals("EnumerationFormat"))) {
                                    enumerationFormatting.AppendLine("]]></xsl:text>");
                                    enumerationFormatting.AppendLine("<xsl:for-each select=\"./cda:content\">");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:r><w:rPr>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("<xsl:variable name=\"styleCode\" select=\"concat(\' \', upper-case(./@styleCode), \' \')\" />");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"contains($styleCode, \' BOLD \')\" >");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:b/>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"contains($styleCode, \' ITALIC \')\" >");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:i/>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"contains($styleCode, \' UNDERLINE \')\" >");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:u w:val=\"single\"/>]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:rPr><w:t xml:space=\"preserve\">]]></xsl:text>");
                                    enumerationFormatting.AppendLine("<xsl:if test=\"not(contains($styleCode, \' HIDDEN \') or contains($styleCode, \' BOOKMARK \'))\" >");
                                    enumerationFormatting.AppendLine("<xsl:call-template name=\"outputText\">");
                                    enumerationFormatting.AppendLine("<xsl:with-param name=\"text\" select=\".\"/>");
                                    enumerationFormatting.AppendLine("</xsl:call-template>");
                                    enumerationFormatting.AppendLine("</xsl:if>");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    enumerationFormatting.AppendLine("</w:t>");
                                    enumerationFormatting.AppendLine("</w:r>");
                                    enumerationFormatting.AppendLine("]]></xsl:text>");
                                    enumerationFormatting.AppendLine("</xsl:for-each>");
                                    enumerationFormatting.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    enumerationFormatting.AppendLine("</w:p>");
                                    break;
                                }
                                // Remaining nodes are copied. A run opener starts a fresh capture
                                // in overrideRunProperties, and later nodes join that capture once
                                // it has started. Nodes before any run, the paragraph properties,
                                // go straight into the template.
                                string tempEvaluating = Tools.GenerateXmlLine(this.xmlReader);
                                if (((tempEvaluating == "<w:r>") 
                                            || tempEvaluating.StartsWith("<w:r "))) {
                                    overrideRunProperties = tempEvaluating;
                                }
                                else if ((string.IsNullOrEmpty(overrideRunProperties) == false)) {
                                    overrideRunProperties += tempEvaluating;
                                }
                                else {
                                    enumerationFormatting.AppendLine(tempEvaluating);
                                }
                            }
                        }
                    }
                    // The closing format tag ends the scan of the sample.
                    if ((Tools.IsPresentsFormatTag(this.xmlReader) != false)) {
                        break;
                    }
                }
                // The sample is kept only if level or numbering information was found. Otherwise
                // the section has no EnumerationFormat, and ApplyCdaXslValues gives it a default
                // list definition instead.
                if ((listDepth != false)) {
                    parentTemplate.AddFormattingTemplate(enumerationFormatting);
                    enumerationFormatting.ParentTemplate = parentTemplate;
                }
            }
        }
        
        /// <summary>
        /// When the Table tag is encountered in the xmlReader, it deals with it
        /// </summary>
        /// <param name="parentTemplate"> The parent template, will add to to this template when the table element is finished </param>
        void ProcessTable(Template parentTemplate) {
            // Table attributes are read into the section template itself, not into a new one, so
            // 'type' and 'configuration' become section attributes. ApplyCdaXslValues reads the
            // same 'type' to route body tables to the PlainTextTable_ template.
            this.ReadAttributesInto(parentTemplate);
            // Any type other than 'word' or empty turns on plain-text tables. The table templates
            // are built from the section name with spaces as underscores, the same form the
            // PlainTextTable_ call uses, and Output is flagged.
            if (((parentTemplate.GetAttribute("type").Equals("word") == false) 
                        && (parentTemplate.GetAttribute("type").Equals("") == false))) {
                this.output.AddTemplate(Publish.Xsl.PlainTextTables.GetDynamicTemplates(this.output, parentTemplate.Name.Replace(' ', '_'), parentTemplate.GetAttribute("type"), parentTemplate.GetAttribute("configuration"), parentTemplate));
                this.output.PlainTextTables = true;
            }
            // The test is on the whole generated line of the TableFormat node, so the word Empty
            // anywhere in it skips the scan. The attributes read above still apply.
            if ((Tools.GenerateXmlLine(this.xmlReader).Contains("Empty") == false)) {
                // The first non-empty w:tbl or w:tblPr starts collection. A w:tblPr start gets
                // '<w:tbl>' in front, so the stored text begins with a table opener in both cases.
                // Lines are gathered up to, but not including, the first row, and reading stops at
                // the table's end or the TableFormat node. For
                // <w:tbl><w:tblPr>..</w:tblPr><w:tblGrid>..</w:tblGrid><w:tr>.. the result is
                // everything before <w:tr>.
                bool tableProps = false;
                string properties = "";
                while (this.xmlReader.Read()) {
                    if ((this.xmlReader.Name.Equals("w:tbl") || this.xmlReader.Name.Equals("w:tblPr"))) {
                        if (((tableProps == false) 
                                    && (this.xmlReader.IsEmptyElement == false))) {
                            tableProps = true;
                            if ((this.xmlReader.Name.Equals("w:tblPr") != false)) {
                                properties += "<w:tbl>";
                            }
                            properties += Tools.GenerateXmlLine(this.xmlReader);
							bool appendProps = false;
							string line = "";
							while (this.xmlReader.Read()) {
								line = Tools.GenerateXmlLine(this.xmlReader);
								if((line.StartsWith("<w:tr ") || line == "<w:tr>")) {
									appendProps = true;
								}
								if ((appendProps == false)) {
									properties += line;
								}
								if ((this.xmlReader.LocalName.Equals("TableFormat") || (this.xmlReader.Name.Equals("w:tbl") && (this.xmlReader.NodeType == System.Xml.XmlNodeType.EndElement)))) {
									break;
								}
							}
                        }
                    }
                    if ((Tools.IsPresentsFormatTag(this.xmlReader) != false)) {
                        break;
                    }
                }
                if ((tableProps != false)) {
                    // Stored only when a table sample was found. AddSectionBodyXsl writes
                    // TableProperties before the first cell of the first row.
                    parentTemplate.TableProperties = properties;
                }
            }
        }
        
        /// <summary>
        /// Rewrites a built section template in place and returns the same object. It reads the
        /// section's options and cuts the lines around the two markers into title, pre-body and
        /// body pieces. It then derives the body paragraph properties, replaces the markers with
        /// XSL that writes title and body under conditions, and appends code that visits child
        /// sections in the configured ordering. Line indexes shift as lines are inserted and
        /// deleted, which is why markers are searched for again rather than reused.
        /// </summary>
        protected override Template ApplyCdaXslValues(Template temp) {
            bool childSectionInsert = false;
            bool continualNumbering = false;
            bool normalizeParaIndentation = false;
            bool continueAfterTitle = false;
            int insertSectionDepth = 0;
            // A template that already holds a cell opener counts as in a table. The depth wrappers
            // on the title lines, pre-body text, paragraph properties and paragraph closer are
            // then left out.
            bool insideTable = (temp.ToString().Contains("<w:tc") == true);
            // paraSpacing falls back to 1 when empty or 'DELETED'; Convert.ToInt16 throws for
            // other non-numeric text. A value n yields n - 1 extra breaks or empty paragraphs
            // between body elements, so 1 adds none.
            string newParameter = temp.GetAttribute("paraSpacing");
            if ((newParameter.Equals("") || newParameter.Equals("DELETED"))) {
                newParameter = "1";
            }
            int paragraphSpace = System.Convert.ToInt16(newParameter);
            // Whether each format exists decides which of the title, body and visibility blocks
            // below run.
            bool hasTitleFormatting = temp.ContainsFormattingTemplate("TitleFormat");
            bool hasBodyFormatting = temp.ContainsFormattingTemplate("BodyFormat");
            bool preTitleConditionalExists = false;
            bool postTitleConditionalExists = false;
            bool preBodyConditionalExists = false;
            bool postBodyConditionalExists = false;
            // Marker indexes, -1 when absent. The pre-body cut below deletes lines above the body
            // marker, so endBodyBefore is stale after it, and later code searches again.
            int endsTitleBefore = temp.FindLineContaining("***FORMAT GOES HERE***TitleFormat");
            int endBodyBefore = temp.FindLineContaining("***FORMAT GOES HERE***BodyFormat");
            string defTitle = "";
            string defBody = "";
            string titleXsl = "";
            string prParams = "";
            string preBodyXsl = "";
            string bodyXsl = "";
            string endSectionParams = "</w:p>";
            if ((temp.ContainsAttribute("continualNumbering") != false)) {
                // List continual numbering
                continualNumbering = System.Convert.ToBoolean(temp.GetAttribute("continualNumbering"));
            }
            if ((temp.ContainsAttribute("normalizeParagraphIndentation") != false)) {
                // Table paragraph indentation normalization
                normalizeParaIndentation = System.Convert.ToBoolean(temp.GetAttribute("normalizeParagraphIndentation"));
            }
            // This option, held as continueAfterTitle, changes how paragraphs are closed around
            // the title, after the body and before the child sections.
            if ((temp.ContainsAttribute("startSubsectionsOnSameLineAsTitle") != false)) {
                continueAfterTitle = System.Convert.ToBoolean(temp.GetAttribute("startSubsectionsOnSameLineAsTitle"));
            }
            // Checks if insert closing wrapper with proper condition
            if (((temp.ParentTemplate != null) 
                        && temp.ParentTemplate.GetAttribute("childSectionAsParagraph").Equals("true"))) {
                // childSectionAsParagraph on the parent wins, and every child of such a section
                // uses depth -1 in its wrappers. When only this template has the attribute, the
                // depth is its own level, found by walking ParentTemplate: 0 at the top, 1 for a
                // subsection, 2 for a subsubsection.
                childSectionInsert = true;
                insertSectionDepth = -1;
            }
            else if (temp.GetAttribute("childSectionAsParagraph").Equals("true")) {
                childSectionInsert = true;
                if ((temp.ParentTemplate != null)) {
                    insertSectionDepth = 1;
                    if ((temp.ParentTemplate.ParentTemplate != null)) {
                        insertSectionDepth = 2;
                    }
                }
            }
            // Insert closing paragraph tags when child sections as paragraphs
            if ((childSectionInsert && (insideTable == false))) {
                // endSectionParams is the paragraph closer used throughout. With children as
                // paragraphs outside a table, it is wrapped so the close is written only when
                // $SectionDepth equals insertSectionDepth.
                endSectionParams = InsertParagraphConds(endSectionParams, insertSectionDepth);
            }
            // Without a title marker, index 1 stands in, so the scans that run down to the title
            // marker stop at the first content line.
            if ((endsTitleBefore == -1)) {
                endsTitleBefore = 1;
            }
            // PRETEXT Exists in Title Format 
            if ((hasTitleFormatting != false)) {
                defTitle = temp.GetFormattingTemplate("TitleFormat").GetAttribute("defaultText");
                if (((defTitle.Equals("") || defTitle.Equals(" ")) != false)) {
                    preTitleConditionalExists = temp.GetFormattingTemplate("TitleFormat").ContainsAttribute("preTextConditional");
                    postTitleConditionalExists = temp.GetFormattingTemplate("TitleFormat").ContainsAttribute("postTextConditional");
                }
            }
            // PRETEXT Exists in Body Format 
            if ((hasBodyFormatting != false)) {
                defBody = temp.GetFormattingTemplate("BodyFormat").GetAttribute("defaultText");
                if (((defBody.Equals("") || defBody.Equals(" ")) != false)) {
                    preBodyConditionalExists = temp.GetFormattingTemplate("BodyFormat").ContainsAttribute("preTextConditional");
                    postBodyConditionalExists = temp.GetFormattingTemplate("BodyFormat").ContainsAttribute("postTextConditional");
                }
            }
            // bypassConditionTitle narrows the $pos = 1 branches of the body loop. A true
            // postTextConditional on the title requires $HasTitle; a true preTextConditional on
            // the body, checked later, replaces that with body text or subsections.
            // bypassConditionSubsections becomes a real test only for a true postTextConditional
            // on the body. The title's preTextConditional is only parsed here and is used for the
            // title wrapper.
            string bypassConditionTitle = "";
            string bypassConditionSubsections = "true()";
            if (preTitleConditionalExists) {
                preTitleConditionalExists = System.Convert.ToBoolean(temp.GetFormattingTemplate("TitleFormat").GetAttribute("preTextConditional"));
            }
            if (postTitleConditionalExists) {
                postTitleConditionalExists = System.Convert.ToBoolean(temp.GetFormattingTemplate("TitleFormat").GetAttribute("postTextConditional"));
                if (postTitleConditionalExists) {
                    bypassConditionTitle = " and $HasTitle";
                }
            }
            if (preBodyConditionalExists) {
                preBodyConditionalExists = System.Convert.ToBoolean(temp.GetFormattingTemplate("BodyFormat").GetAttribute("preTextConditional"));
                if (preBodyConditionalExists) {
                    bypassConditionTitle = " and ($HasBodyText or $HasSubSections)";
                }
            }
            if (postBodyConditionalExists) {
                postBodyConditionalExists = System.Convert.ToBoolean(temp.GetFormattingTemplate("BodyFormat").GetAttribute("postTextConditional"));
                if (postBodyConditionalExists) {
                    bypassConditionSubsections = "$HasBodyText or $HasSubSections";
                }
            }
            // Create the front part of the template for the title
            int i;
            // titleXsl gathers the lines from the first content line up to the title marker.
            // Below, it is only checked for a table opener.
            if ((hasTitleFormatting != false)) {
                for (i = 2; (i < temp.FindLineContaining("***FORMAT GOES HERE***TitleFormat")); i++) {
                    titleXsl += temp.GetLine(i);
                }
                if ((childSectionInsert && (insideTable == false))) {
                    // Insert opening paragraph tags when child sections as paragraphs
                    titleXsl = InsertParagraphConds(titleXsl, insertSectionDepth);
                }
            }
            // Create the front part of the template for the body
            if ((hasBodyFormatting != false)) {
                // Everything after the body marker, up to the closing template line, is moved into
                // bodyXsl. Deleting at k leaves k pointing at the next line, so the loop advances
                // without incrementing.
                int k = (endBodyBefore + 1);
                while ((k < temp.LineCount)) {
                    if (temp.GetLine(k).EndsWith("</xsl:template>")) {
                        break;
                    }
                    bodyXsl += temp.GetLine(k);
                    temp.DeleteLine(k);
                }
                // A trailing '</w:p>' (six characters) is dropped, and a doubled closer at the
                // start is reduced to one.
                if (bodyXsl.EndsWith("</w:p>")) {
                    bodyXsl = bodyXsl.Substring(0, (bodyXsl.Length - 6));
                }
                if (bodyXsl.StartsWith((endSectionParams + endSectionParams))) {
                    // Handles adding the number of empty lines between sections
                    bodyXsl = bodyXsl.Substring(endSectionParams.Length);
                }
            }
            // Adding closing table tags
            string tableLines = "";
            // Table closing material is split off: from the first '</w:tc>' to the end of bodyXsl
            // becomes tableLines, which is put back near the end of the template after the
            // child-section code. A title inside a table with no such closers still gets
            // '</w:tc></w:tr></w:tbl>'.
            if (bodyXsl.Contains("</w:tc>")) {
                int tableposEnd = bodyXsl.IndexOf("</w:tc>");
                tableLines = bodyXsl.Substring(tableposEnd);
                int trimmedLength = (bodyXsl.Length - tableLines.Length);
                bodyXsl = bodyXsl.Substring(0, trimmedLength);
            }
            if (string.IsNullOrEmpty(tableLines) && titleXsl.Contains("<w:tbl>")) {
                // Adding closing table tags when there are no subsections
                tableLines = "</w:tc></w:tr></w:tbl>";
            }
            // A closer left at the end is cut; the generated body code writes endSectionParams
            // itself where needed.
            if (bodyXsl.EndsWith(endSectionParams)) {
                bodyXsl = bodyXsl.Substring(0, (bodyXsl.Length - endSectionParams.Length));
            }
            // Gets this template's run properties for its paragraphs.
            int j;
            // prParams is the paragraph opener repeated for each new body paragraph. It is taken
            // from the last <w:p> between the title and body markers, from that line up to the
            // first run opener. This must run before the pre-body lines are deleted further down.
            for (j = (endBodyBefore - 1); (j > endsTitleBefore); j--) {
                if ((temp.GetLine(j).StartsWith("<w:p ") || temp.GetLine(j).StartsWith("<w:p>"))) {
                    int m;
                    for (m = j; (m < endBodyBefore); m++) {
                        if ((temp.GetLine(m).StartsWith("<w:r ") || temp.GetLine(m).Equals("<w:r>"))) {
                            break;
                        }
                        prParams += temp.GetLine(m);
                    }
                    break;
                }
            }
            // If there are no paragraphs in range above, then uses the one just above title tags.
            if ((hasTitleFormatting && prParams.Equals(""))) {
                // Failing that, the nearest paragraph above the title marker is used, stopping at
                // a run opener or a CDATA close.
                for (int k = (endsTitleBefore - 1); (k > 0); k--) {
                    if ((temp.GetLine(k).StartsWith("<w:p ") || temp.GetLine(k).StartsWith("<w:p>"))) {
                        int m;
                        for (m = k; (m < endsTitleBefore); m++) {
                            if ((temp.GetLine(m).StartsWith("<w:r ") 
                                        || (temp.GetLine(m).Equals("<w:r>") 
                                        || temp.GetLine(m).Equals("]]></xsl:text>")))) {
                                break;
                            }
                            prParams += temp.GetLine(m);
                        }
                        break;
                    }
                }
            }
            if ((prParams.Equals("") != false)) {
                string formattingFirstLine = temp.GetLine(1);
                if ((formattingFirstLine.StartsWith("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:p") != false)) {
                    int posRunBegin = formattingFirstLine.IndexOf("<w:r ");
                    if ((posRunBegin < formattingFirstLine.IndexOf("<w:r>"))) {
                        posRunBegin = formattingFirstLine.IndexOf("<w:r>");
                    }
                    if ((posRunBegin > -1)) {
                        prParams = formattingFirstLine.Substring("<xsl:text disable-output-escaping=\"yes\"><![CDATA[".Length, (posRunBegin - "<xsl:text disable-output-escaping=\"yes\"><![CDATA[".Length));
                    }
                    else {
                        prParams = formattingFirstLine.Substring("<xsl:text disable-output-escaping=\"yes\"><![CDATA[".Length);
                    }
                }
            }
            // The same properties are stored on the template for AddSectionBodyXsl and the spacing
            // template. They also become ListFormatting unless ProcessEnumeration already set it.
            temp.BodyParaProperties = prParams;
            if (string.IsNullOrEmpty(temp.ListFormatting)) {
                temp.ListFormatting = prParams;
            }
            // Sections without their own list sample get the next free default list index from
            // Output, plus a list definition built from the body paragraph properties.
            // AddSectionBodyXsl writes this index into numId in its default list markup.
            if ((temp.ContainsFormattingTemplate("EnumerationFormat") == false)) {
                // Setting DefaultList
                temp.DefaultListIndex = output.AvailableDefaultListIndex;
                string newDefaultList = Publish.Xsl.DynamicTemplates.GetDefaultListDefinition(temp.DefaultListIndex, temp.BodyParaProperties);
                output.AddDefaultListDefinition(newDefaultList);
            }
            // Insert opening paragraph tags when child sections as paragraphs
            if ((childSectionInsert && (insideTable == false))) {
                prParams = InsertParagraphConds(prParams, insertSectionDepth);
            }
            // Only the first w:hanging attribute is cut, from its name through its closing quote:
            // <w:ind w:left="720" w:hanging="360"/> becomes <w:ind w:left="720" />.
            if ((normalizeParaIndentation != false)) {
                // Delete any hanging indentations on paragraphs
                int posHang = prParams.IndexOf("w:hanging");
                if ((posHang > 0)) {
                    int endHang = prParams.IndexOf('"', (posHang + "w:hanging=\"".Length));
                    prParams = (prParams.Substring(0, posHang) + prParams.Substring((endHang + 1)));
                }
            }
            // Pulls the formatting strings for after the Tag stylesheet commands
            for (i = (endBodyBefore - 1); (i > endsTitleBefore); i--) {
                preBodyXsl = (temp.GetLine(i) + preBodyXsl);
                temp.DeleteLine(i);
            }
            // Insert closing wrapper template with proper condition for title
            if ((childSectionInsert && (insideTable == false))) {
                // The pre-body text also gets depth conditions when children are paragraphs
                // outside a table.
                preBodyXsl = InsertParagraphConds(preBodyXsl, insertSectionDepth);
            }
            // A warning is printed when table closers combine with children as paragraphs;
            // generation carries on.
            if ((string.IsNullOrEmpty(tableLines) == false)) {
                if (childSectionInsert) {
                    System.Console.WriteLine("WARNING: section in table paired with SubSectionsAsPara can cause errors(ensure there is a filterless subsection defined that is NOT in a table structure)");
                }
            }
            // The spacing template, called when Output has SpacingParaPara set, is built from the
            // plain body paragraph properties and added if one is returned.
            Template temXsl = Publish.Xsl.DynamicTemplates.BuildSpacingXSL(temp, output, temp.BodyParaProperties, "</w:p>");
            if ((temXsl != null)) {
                this.output.AddTemplate(temXsl);
            }
            if (((hasBodyFormatting == false) 
                        && ((string.IsNullOrEmpty(tableLines) == false) 
                        && (temp.GetLine((temp.LineCount - 2)) == "</w:tbl>")))) {
                // Removes table closing tags when sections are in the table but the template cuts the body off
                temp.DeleteLine((temp.LineCount - 2));
                // With no body format and a second-to-last line of '</w:tbl>', the three lines
                // before the final line are removed. tableLines holds the default closers and is
                // inserted again before the final line further down.
                temp.DeleteLine((temp.LineCount - 2));
                temp.DeleteLine((temp.LineCount - 2));
            }
            // Add the Title portion of the template
            int formatplace = endsTitleBefore;
            // formatplace tracks the title marker through the insertions below, and each insert
            // above the marker adds one to it.
            if ((hasTitleFormatting != false)) {
                formatplace = temp.FindLineContaining("***FORMAT GOES HERE***TitleFormat");
                if ((formatplace != -1)) {
                    // Handles inserting table title information
                    bool tableAddition = ((preBodyXsl.Contains("</w:p>") && (defTitle.Equals(" ") == false)) 
                                && preTitleConditionalExists);
                    // With a pre-title conditional, a default title other than a single space, and
                    // a paragraph close in the pre-body text, a choose makes the lines ahead of
                    // the title depend on $HasTitle. When there is no title, prParams is written
                    // in their place.
                    string startTableTitleAddition = "";
                    string endTableTitleAddition = "";
                    if ((tableAddition != false)) {
                        endTableTitleAddition = "<xsl:choose><xsl:when test=\"$HasTitle\">";
                        startTableTitleAddition = ("</xsl:when><xsl:otherwise><xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                                    + (prParams + "]]></xsl:text></xsl:otherwise></xsl:choose>"));
                    }
                    // Return material before the opening <w:t>
                    if ((preTitleConditionalExists || ((output.Ordering == "cda") 
                                || ((output.Ordering != "cda") 
                                && output.IsFirstSection(temp))))) {
                        // The pre-title wrapper is written for a true preTextConditional, for
                        // 'cda' ordering, or for the first section under other orderings. Its test
                        // skips the material for a section at position 1 not below the insert
                        // depth. With 'cda' ordering, a true conditional and depth 0, it reads
                        // (number($SectionPosition) &gt; 1 or number($SectionDepth) &gt; 0) and
                        // $HasTitle.
                        string preTitleConditionalString = "<xsl:if test=\"";
                        if (((output.Ordering == "cda") 
                                    || ((output.Ordering != "cda") 
                                    && output.IsFirstSection(temp)))) {
                            preTitleConditionalString = (preTitleConditionalString + ((("(number($SectionPosition) &gt; 1 or number($SectionDepth) &gt; " 
                                            + (insertSectionDepth + ")")) 
                                            + (preTitleConditionalExists ? " and " : ""))));
                        }
                        if ((preTitleConditionalExists != false)) {
                            preTitleConditionalString += "$HasTitle";
                        }
                        preTitleConditionalString += "\">";
                        int linePlaceBefore = formatplace;
                        bool beforeInsert = false;
                        // The search runs up from the marker to the title's paragraph opener or to
                        // the end of its properties. If that is the line right above the marker,
                        // nothing is wrapped. Otherwise the lines between it and the marker, such
                        // as fixed runs before the title text, are enclosed, with the close going
                        // immediately above the marker.
                        for (; (linePlaceBefore >= 1); linePlaceBefore--) {
                            if (((temp.GetLine(linePlaceBefore) == "<w:p>") 
                                        || ((temp.GetLine(linePlaceBefore).StartsWith("<w:p ") || (temp.GetLine(linePlaceBefore) == "</w:pPr>")) != false))) {
                                if ((linePlaceBefore == (formatplace - 1))) {
                                    break;
                                }
                                beforeInsert = true;
                                temp.InsertLine((linePlaceBefore + 1), ("]]></xsl:text>" 
                                                + (startTableTitleAddition + (preTitleConditionalString + "<xsl:text disable-output-escaping=\"yes\"><![CDATA["))));
                                temp.InsertLine((formatplace + 1), "]]></xsl:text></xsl:if>");
                                formatplace += 2;
                                break;
                            }
                        }
                        // When the search stopped at '</w:pPr>', it continues up to the matching
                        // paragraph opener, so linePlaceBefore ends on the <w:p> line.
                        if ((temp.GetLine(linePlaceBefore) == "</w:pPr>")) {
                            for (; (linePlaceBefore >= 2); linePlaceBefore--) {
                                if ((temp.GetLine(linePlaceBefore) == "<w:p>") || temp.GetLine(linePlaceBefore).StartsWith("<w:p ")) {
                                    break;
                                }
                            }
                        }
                        // If the title paragraph is not the first content line, the content before
                        // it, after any leading bookmarks, gets the same wrapper. When that
                        // content opens with a table, row or cell, the wrapper starts at the first
                        // paragraph inside it, so the table structure stays unconditional.
                        if ((linePlaceBefore > 2)) {
                            int moveLine = 2;
                            for (; temp.GetLine(moveLine).StartsWith("<w:bookmark"); moveLine++) {
                            }
                            if (((temp.GetLine(moveLine) == "<w:tbl>") 
                                        || (temp.GetLine(moveLine) == "<w:tc>") 
                                        || temp.GetLine(moveLine).StartsWith("<w:tr"))) {
                                for (int z = moveLine; (z <= linePlaceBefore); z++) {
                                    if (((temp.GetLine(z) == "<w:p>") 
                                                || temp.GetLine(z).StartsWith("<w:p "))) {
                                        moveLine = z;
                                        break;
                                    }
                                }
                            }
                            temp.InsertLine(moveLine, ("]]></xsl:text>" 
                                            + (preTitleConditionalString + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                            temp.InsertLine((linePlaceBefore + 1), ("]]></xsl:text></xsl:if>" 
                                            + (endTableTitleAddition + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                            formatplace += 2;
                        }
                        if ((linePlaceBefore == 2)) {
                            if ((beforeInsert == false)) {
                                temp.InsertLine(formatplace++, ("]]></xsl:text>" 
                                                + startTableTitleAddition));
                            }
                            if ((tableAddition != false)) {
                                temp.InsertLine(2, ("]]></xsl:text>" 
                                                + (endTableTitleAddition + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                                formatplace++;
                            }
                        }
                        else {
                            // Otherwise the CDATA must still be closed before the marker, unless
                            // the line above already ends with the wrapper's '</xsl:if>', which
                            // has closed it.
                            string lineBeforeFormat = temp.GetLine((formatplace - 1));
                            if ((((lineBeforeFormat == "<w:p>") 
                                        || lineBeforeFormat.StartsWith("<w:p ")) 
                                        || (lineBeforeFormat == "</w:pPr>"))) {
                                temp.InsertLine(formatplace++, ("]]></xsl:text>" 
                                                + startTableTitleAddition));
                            }
                            else if ((lineBeforeFormat.EndsWith("</xsl:if>") == false)) {
                                temp.InsertLine(formatplace++, "]]></xsl:text>");
                            }
                        }
                    }
                    else {
                        // Without a pre-title wrapper, the CDATA is closed before the marker
                        // directly.
                        temp.InsertLine(formatplace++, ("]]></xsl:text>" + startTableTitleAddition));
                        if ((tableAddition != false)) {
                            temp.InsertLine(2, ("]]></xsl:text>" 
                                            + (endTableTitleAddition + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                            formatplace++;
                        }
                    }
                    // Return meterial from the TitleFormat Tag after the closing <w:t>
                    System.Text.StringBuilder titleTemp = new System.Text.StringBuilder();
                    // With any default title, including a single space, a choose writes the title
                    // format with the default text in place of the title call when there is no
                    // title, and the normal format otherwise. Without a default, the title is
                    // written only when $HasTitle.
                    if ((defTitle.Equals("") == false)) {
                        // Start the choose and for the empty math
                        titleTemp.Append("<xsl:choose>");
                        titleTemp.Append("<xsl:when test=\"not($HasTitle)\">");
                        titleTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        if ((preTitleConditionalExists && (defTitle.Equals(" ") == false))) {
                            // With a pre-title conditional, the $HasTitle wrapper above leaves out
                            // paragraph opening lines when there is no title. The lines from the
                            // nearest paragraph opener above the marker are therefore copied into
                            // the no-title branch to open it again.
                            int insertTableDefault = -1;
                            int posRPr = -1;
                            for (int tabledefault = (formatplace - 1); (tabledefault > 1); tabledefault--) {
                                if ((temp.GetLine(tabledefault).StartsWith("<w:p ") || temp.GetLine(tabledefault).Equals("<w:p>"))) {
                                    insertTableDefault = tabledefault;
                                    int extra = tabledefault;
                                    for (; (extra < (formatplace - 1)); extra++) {
                                        if ((temp.GetLine(extra).StartsWith("w:r ") || temp.GetLine(extra).Equals("<w:r>"))) {
                                            posRPr = extra;
                                            break;
                                        }
                                        if ((posRPr == -1)) {
                                            posRPr = (formatplace - 2);
                                        }
                                    }
                                    break;
                                }
                            }
                            titleTemp.Append(temp.GetStringRange(insertTableDefault, posRPr));
                        }
                        string tempMain = temp.GetFormattingTemplate("TitleFormat").ToString();
                        // The Replace matches the title lines that ProcessParagraph wrote as one
                        // string, so the default text lands inside the CDATA, between <w:t> and
                        // </w:t>.
                        tempMain = tempMain.Replace(("]]></xsl:text><xsl:call-template name=\"outputText\"><xsl:with-param name=\"text\" select=\"normalize-space($Context/cda:title)\"/></xsl:call-template><xsl:text disable-output-escaping=\"yes\"><![CDATA["), defTitle);
                        titleTemp.Append(tempMain);
                        titleTemp.Append("]]></xsl:text>");
                        titleTemp.Append("</xsl:when>");
                        titleTemp.Append("<xsl:otherwise>");
                        titleTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        titleTemp.Append(temp.GetFormattingTemplate("TitleFormat").ToString());
                        titleTemp.Append("]]></xsl:text>");
                        titleTemp.Append("</xsl:otherwise>");
                        // Close out the choose and for the empty math
                        titleTemp.Append("</xsl:choose>");
                    }
                    else {
                        titleTemp.Append("<xsl:if test=\"$HasTitle\">");
                        titleTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        titleTemp.Append(temp.GetFormattingTemplate("TitleFormat").ToString());
                        titleTemp.Append("]]></xsl:text>");
                        titleTemp.Append("</xsl:if>");
                    }
                    // The marker line is replaced by the finished title XSL.
                    temp.ReplaceLine(formatplace, titleTemp.ToString());
                    // For children as paragraphs outside a table, every paragraph opener and
                    // closer is put inside a $SectionDepth test. A self-closing <w:p .../> and a
                    // '</w:p>' are enclosed whole; an open <w:p> is enclosed up to its first run
                    // or CDATA close. So <w:p>, <w:pPr>, </w:pPr>, <w:r> becomes if-open, <w:p>,
                    // <w:pPr>, </w:pPr>, if-close, <w:r>, and runs stay unconditional. formatplace
                    // follows insertions above it because the no-body path still uses it.
                    if ((childSectionInsert && (insideTable == false))) {
                        int z = 1;
                        while ((z < temp.LineCount)) {
                            if ((temp.GetLine(z).StartsWith("<w:p") != false)) {
                                if ((temp.GetLine(z).EndsWith("/>") != false)) {
                                    if ((z < formatplace)) {
                                        formatplace += 2;
                                    }
                                    temp.InsertLine(z, ("]]></xsl:text><xsl:if test=\"$SectionDepth=" 
                                                    + (insertSectionDepth + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                                    temp.InsertLine((z + 2), "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    z += 3;
                                }
                                else {
                                    if ((z < formatplace)) {
                                        formatplace += 1;
                                    }
                                    temp.InsertLine(z, ("]]></xsl:text><xsl:if test=\"$SectionDepth=" 
                                                    + (insertSectionDepth + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                                    z += 2;
                                    for (; (z < temp.LineCount); z++) {
                                        if ((((temp.GetLine(z) == "<w:r>") 
                                                    || temp.GetLine(z).StartsWith("<w:r ")) 
                                                    || temp.GetLine(z).StartsWith("]]></xsl:text>"))) {
                                            if ((z < formatplace)) {
                                                formatplace += 1;
                                            }
                                            temp.InsertLine(z, "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                            z += 2;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if ((temp.GetLine(z).StartsWith("</w:p>") != false)) {
                                if ((z < formatplace)) {
                                    formatplace += 2;
                                }
                                temp.InsertLine(z, ("]]></xsl:text><xsl:if test=\"$SectionDepth=" 
                                                + (insertSectionDepth + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[")));
                                temp.InsertLine((z + 2), "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                z += 3;
                            }
                            else {
                                z++;
                            }
                        }
                    }
                }
            }
            // The body marker becomes one xsl:choose. With body text, a for-each over the children
            // of cda:text writes each one through the matching templates, with paragraph openers,
            // spacing and closers chosen by position and kind. Without body text, the otherwise
            // branch writes default body text or only closing markup.
            if ((hasBodyFormatting != false)) {
                // Put the subsections here
                formatplace = temp.FindLineContaining("***FORMAT GOES HERE***BodyFormat");
                System.Text.StringBuilder bodyTemp = new System.Text.StringBuilder();
                // Start adding body template
                bodyTemp.Append("<xsl:choose>");
                // $BodyData holds only the children of cda:text with visible content, by the same
                // HIDDEN and BOOKMARK rule as $HasBodyText. Children without such content
                // therefore do not count in $pos or last().
                bodyTemp.Append("<xsl:when test=\"$HasBodyText\">");
                bodyTemp.Append("<xsl:variable name=\"BodyData\" select=\"($Context/cda:text/child::element()[string-length(string-join(.//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0])\"/>");
                bodyTemp.Append("<xsl:for-each select=\"$BodyData\">");
                bodyTemp.Append("<xsl:variable name=\"pos\" select=\"position()\"/>");
                // Checks for if defaultText exists on the bodyFormat
                if ((temp.GetFormattingTemplate("BodyFormat").ContainsAttribute("defaultText") != false)) {
                    defBody = temp.GetFormattingTemplate("BodyFormat").GetAttribute("defaultText");
                }
                bodyTemp.Append("<xsl:choose>");
                // Positions of the last paragraph opener, text opener and cell opener in the
                // pre-body text decide what comes before a first list or table.
                int lastPOpen = -1;
                int lastWTOpen = -1;
                int lastTABLEOpen = -1;
                lastPOpen = preBodyXsl.LastIndexOf("<w:p ");
                if ((lastPOpen < preBodyXsl.LastIndexOf("<w:p>"))) {
                    lastPOpen = preBodyXsl.LastIndexOf("<w:p>");
                }
                lastWTOpen = preBodyXsl.LastIndexOf("<w:t>");
                if ((lastWTOpen < preBodyXsl.LastIndexOf("<w:t "))) {
                    lastWTOpen = preBodyXsl.LastIndexOf("<w:t ");
                }
                lastTABLEOpen = preBodyXsl.LastIndexOf("<w:tc>");
                if ((lastTABLEOpen < preBodyXsl.LastIndexOf("<w:tc "))) {
                    lastTABLEOpen = preBodyXsl.LastIndexOf("<w:tc ");
                }
                // startXsl is written before a first element that is not a paragraph. If the last
                // text comes before the last cell, a paragraph close is added. If a paragraph
                // opens after the last text, the text is cut before that opener, or before the
                // last depth wrapper for children as paragraphs.
                // '<w:p><w:r><w:t>Note</w:t></w:r></w:p><w:p><w:pPr>..' gives
                // '<w:p><w:r><w:t>Note</w:t></w:r></w:p>'.
                string startXsl = preBodyXsl;
                if ((lastPOpen != -1)) {
                    // remove last tag closures from bodyTemp
                    if ((lastWTOpen < lastTABLEOpen && lastWTOpen != -1)) {
                        startXsl = preBodyXsl +"</w:p>";
                    }
                    else if ((lastWTOpen < lastPOpen)) {
                        if ((childSectionInsert != false)) {
                            int tempPOpen = preBodyXsl.LastIndexOf("]]></xsl:text><xsl:if test");
                            if ((tempPOpen > -1)) {
                                string floatTemp = preBodyXsl.Substring(0, tempPOpen);
                                startXsl = floatTemp;
                            }
                        }
                        else {
                            startXsl = preBodyXsl.Substring(0, lastPOpen);
                        }
                    }
                    // A closer carrying depth conditions is swapped here for a plain '</w:p>'.
                    if ((startXsl.EndsWith(endSectionParams) != false)) {
                        startXsl = startXsl.Substring(0, (startXsl.Length - endSectionParams.Length));
                        startXsl = startXsl + "</w:p>";
                    }
                }
                // tempEndXsl is the pre-body text from its first '</w:p></w:tc>' onward, or all of
                // it. When a paragraph opens after the last text, only the part before that opener
                // is used. The no-title branches use it for a single-space default title.
                int postTableData = preBodyXsl.IndexOf("</w:p></w:tc>");
                string tempEndXsl = preBodyXsl.Substring(((postTableData > -1) ? postTableData : 0));
                // For the custon final output order
                if ((lastWTOpen < lastPOpen)) {
                    string addToEnd = preBodyXsl.Substring(0, lastPOpen);
                    int insidePOpen = addToEnd.IndexOf("</w:p></w:tc>");
                    tempEndXsl = addToEnd.Substring(((insidePOpen > -1) ? insidePOpen : 0));
                }
                string deleteStringParams = ("]]></xsl:text><xsl:if test=\"$SectionDepth=" 
                            + (insertSectionDepth + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA["));
                // A depth-wrapper opener left at the end is removed, so no xsl:if is left open in
                // this text.
                if (tempEndXsl.EndsWith(deleteStringParams)) {
                    tempEndXsl = tempEndXsl.Substring(0, (tempEndXsl.Length - deleteStringParams.Length));
                }
                // With no pre-body text, a first paragraph writes nothing before itself, and a
                // first list or table writes only a paragraph close.
                if (preBodyXsl.Equals("")) {
                    // Handle template t determine when there is not text after the section (STYLE GUIDE 2.10)
                    bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\'\"/>");
                    bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\')\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append("</w:p>");
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:when>");
                }
                else if ((preBodyXsl.Contains("<w:r ") || preBodyXsl.Contains("<w:r>"))) {
                    // Handle when the body paragraph properties have text formatting in them
                    // handles the first paragraph in the sequence
                    bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\'" + bypassConditionTitle  + "\">");
                    // With pre-body text, a first paragraph is preceded by the whole text, and a
                    // first list or table by startXsl. This branch, for text containing runs,
                    // differs from the one below only by adding a paragraph close after startXsl.
                    // It does so when the last text opener follows the last cell opener, or there
                    // is no cell, and startXsl is not already closed.
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(preBodyXsl);
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:when>");
                    // handles the first item if it is a list
                    bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\')" + bypassConditionTitle + "\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(startXsl);
                    if ((lastWTOpen > lastTABLEOpen) && !startXsl.EndsWith("</w:p>")) {
                        bodyTemp.Append("</w:p>");
                    }
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:when>");
                    // These not($HasTitle) branches are reached only when the earlier $pos = 1
                    // branches fail. With bypassConditionTitle ' and $HasTitle', that means there
                    // is no title. If a body pre-text conditional replaced the bypass, the earlier
                    // branches always match here, because $HasBodyText is true inside this loop.
                    if (((defTitle.Equals(" ") 
                                && (postTitleConditionalExists != false)) 
                                != false)) {
                        // Don't output body text if title exists
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\' and not($HasTitle)\">");
                        bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        bodyTemp.Append((tempEndXsl + prParams));
                        bodyTemp.Append("]]></xsl:text>");
                        bodyTemp.Append("</xsl:when>");
                        // First item if it is a list
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\') and not($HasTitle)\">");
                        bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        bodyTemp.Append(tempEndXsl);
                        bodyTemp.Append("]]></xsl:text>");
                        bodyTemp.Append("</xsl:when>");
                    }
                    else if (postTitleConditionalExists) {
                        // don't output body text if title exists
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\' and not($HasTitle)\"/>");
                        // first item if it is a list
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\') and not($HasTitle)\">");
                        bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        bodyTemp.Append("</w:p>");
                        bodyTemp.Append("]]></xsl:text>");
                        bodyTemp.Append("</xsl:when>");
                    }
                }
                else {
                    // handles the first paragraph in the sequence
                    bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\'" + bypassConditionTitle + "\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(preBodyXsl);
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:when>");
                    // handles if the first item is a list
                    bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\')" + bypassConditionTitle + "\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(startXsl);
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:when>");
                    if ((((defTitle.Equals(" ") 
                                && (postTitleConditionalExists != false)) 
                                != false))) {
                        // Dont output body text if title exists
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\' and not($HasTitle)\">");
                        bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        bodyTemp.Append((tempEndXsl + prParams));
                        bodyTemp.Append("]]></xsl:text>");
                        bodyTemp.Append("</xsl:when>");
                        // First item if it is a list
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\') and not($HasTitle)\">");
                        bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        bodyTemp.Append(tempEndXsl);
                        bodyTemp.Append("]]></xsl:text>");
                        bodyTemp.Append("</xsl:when>");
                    }
                    else if (postTitleConditionalExists) {
                        // Don't output body text if title exists
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and local-name()=\'paragraph\' and not($HasTitle)\"/>");
                        // First item if it is a list
                        bodyTemp.Append("<xsl:when test=\"$pos = 1 and not(local-name()=\'paragraph\') and not($HasTitle)\">");
                        bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        bodyTemp.Append("</w:p>");
                        bodyTemp.Append("]]></xsl:text>");
                        bodyTemp.Append("</xsl:when>");
                    }
                }
                // handles all the following paragraph elements
                bodyTemp.Append("<xsl:when test=\"not($pos = 1) and local-name()=\'paragraph\'\">");
                bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                bodyTemp.Append(prParams);
                bodyTemp.Append("]]></xsl:text>");
                bodyTemp.Append("</xsl:when>");
                bodyTemp.Append("<xsl:when test=\"not($pos = 1) and not(local-name()=\'paragraph\')\"/>");
                bodyTemp.Append("</xsl:choose>");
                // When the section's table type is not 'word' or empty, elements named table go to
                // the plain-text table template, and everything else goes to the generic
                // apply-templates.
                if (((temp.GetAttribute("type").Equals("word") 
                            || temp.GetAttribute("type").Equals("")) 
                            == false)) {
                    // Writes the option to send to a specific named template for plain text tables
                    bodyTemp.Append("<xsl:choose>");
                    bodyTemp.Append("<xsl:when test=\"local-name() = \'table\'\">");
                    bodyTemp.Append((("<xsl:call-template name=\"PlainTextTable_" 
                                    + (temp.Name.Replace(' ', '_') + " \"/>"))));
                    bodyTemp.Append("</xsl:when>");
                    bodyTemp.Append("<xsl:otherwise>");
                }
                // Writes the generic apply templates line
                bodyTemp.Append("<xsl:apply-templates select=\".\">");
                bodyTemp.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
                bodyTemp.Append("<xsl:with-param name=\"FilterTitle\" select=\"$FilterTitle\"/>");
                bodyTemp.Append("<xsl:with-param name=\"FilterCode\" select=\"$FilterCode\"/>");
                bodyTemp.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                bodyTemp.Append("<xsl:with-param name=\"Type\" select=\"\' \'\"/>");
                bodyTemp.Append("<xsl:with-param name=\"ListDepth\" select=\"-1\"/>");
                bodyTemp.Append("<xsl:with-param name=\"trNum\" select=\"0\"/>");
                bodyTemp.Append("<xsl:with-param name=\"tdNum\" select=\"0\"/>");
                bodyTemp.Append("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
                bodyTemp.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
                bodyTemp.Append("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
                bodyTemp.Append("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
                bodyTemp.Append("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
                bodyTemp.Append("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
                bodyTemp.Append("</xsl:apply-templates>");
                if (((temp.GetAttribute("type").Equals("word") 
                            || temp.GetAttribute("type").Equals("")) 
                            == false)) {
                    // Close the conditional template
                    bodyTemp.Append("</xsl:otherwise>");
                    bodyTemp.Append("</xsl:choose>");
                }
                // loopInnerParams is the spacing written between body elements. With
                // SpacingParaPara on Output, it calls output_Section_<name>_Spacing with the
                // current and next element names. Otherwise, for paraSpacing n, linebreak mode
                // writes n - 1 '<w:r><w:br/></w:r>', plus one for children as paragraphs, inside a
                // paragraph opened and closed around lists and tables. Paragraph mode writes n - 1
                // empty paragraphs instead, so paraSpacing 3 gives two of either. With paraSpacing
                // 1 and no setting, it stays empty.
                System.Text.StringBuilder temp1 = new System.Text.StringBuilder();
                if ((output.AdditionalParagraphAsLinebreak != false)) {
                    if (((paragraphSpace > 1) 
                                || (output.SpacingParaPara != null))) {
                        if ((output.SpacingParaPara != null)) {
                            // New dynamic spacing strings for the XSL
                            temp1.Append((("<xsl:call-template name=\"output_Section_" 
                                            + (temp.Name + "_Spacing\">"))));
                            temp1.Append("<xsl:with-param name=\"CurrentElement\" select=\"local-name()\"/>");
                            temp1.Append("<xsl:with-param name=\"NextElement\" select=\"$next\"/>");
                            temp1.Append(("<xsl:with-param name=\"SubAsParagraph\" select=\"" 
                                            + ((childSectionInsert ? "true()" : "false()") + "\"/>")));
                            temp1.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                            temp1.Append("</xsl:call-template>");
                        }
                        else {
                            temp1.Append("<xsl:if test=\"not(local-name()=\'paragraph\')\">");
                            temp1.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            temp1.Append(prParams);
                            temp1.Append("]]></xsl:text>");
                            temp1.Append("</xsl:if>");
                            temp1.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            for (int m = 1; (m < paragraphSpace); m++) {
                                temp1.Append("<w:r><w:br/></w:r>");
                            }
                            if ((childSectionInsert != false)) {
                                temp1.Append("<w:r><w:br/></w:r>");
                            }
                            temp1.Append("]]></xsl:text>");
                            temp1.Append("<xsl:if test=\"not(local-name()=\'paragraph\')\">");
                            temp1.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            temp1.Append(endSectionParams);
                            temp1.Append("]]></xsl:text>");
                            temp1.Append("</xsl:if>");
                        }
                    }
                }
                else {
                    if (((paragraphSpace > 1) 
                                || (output.SpacingParaPara != null))) {
                        if ((output.SpacingParaPara != null)) {
                            // New dynamic spacing strings for the XSL
                            temp1.Append((("<xsl:call-template name=\"output_Section_" 
                                            + (temp.Name + "_Spacing\">"))));
                            temp1.Append("<xsl:with-param name=\"CurrentElement\" select=\"local-name()\"/>");
                            temp1.Append("<xsl:with-param name=\"NextElement\" select=\"$next\"/>");
                            temp1.Append(("<xsl:with-param name=\"SubAsParagraph\" select=\"" 
                                            + ((childSectionInsert ? "true()" : "false()") + "\"/>")));
                            temp1.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
                            temp1.Append("</xsl:call-template>");
                        }
                        else {
                            temp1.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            for (int m = 1; (m < paragraphSpace); m++) {
                                temp1.Append((prParams + endSectionParams));
                            }
                            temp1.Append("]]></xsl:text>");
                        }
                    }
                }
                // Each place below that inserts loopInnerParams first declares the variable next,
                // which the spacing call reads.
                string loopInnerParams = "";
                loopInnerParams = temp1.ToString();
                // appendBeginOrEnd is bodyXsl without its leading closer, or, when it has none,
                // bodyXsl behind an opener from BodyParaProperties. It is written after a last
                // list or table.
                string appendBeginOrEnd = bodyXsl;
                if (bodyXsl.StartsWith(endSectionParams)) {
                    appendBeginOrEnd = bodyXsl.Substring(endSectionParams.Length);
                }
                else {
                    appendBeginOrEnd = (temp.BodyParaProperties + appendBeginOrEnd);
                }
                // After a last paragraph: with children as paragraphs, subsections present and not
                // continuing on the title line, spacing is written and the paragraph is closed and
                // reopened. The body closing text follows unless this is the last section and has
                // no subsections. The paragraph is then closed unconditionally, or, for children
                // as paragraphs, only under the depth test below.
                bodyTemp.Append("<xsl:choose>");
                bodyTemp.Append("<xsl:when test=\"position()=last()\">");
                bodyTemp.Append("<xsl:choose>");
                bodyTemp.Append("<xsl:when test=\"local-name()=\'paragraph\'\">");
                if ((childSectionInsert && (continueAfterTitle == false))) {
                    // Handles putting the correct paragraph tags out when the body ends with as section
                    bodyTemp.Append("<xsl:if test=\"$HasBodyText and $HasSubSections\">");
                    bodyTemp.Append("<xsl:variable name=\"next\" select=\"\'paragraph\'\"/>");
                    bodyTemp.Append(loopInnerParams);
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(endSectionParams);
                    bodyTemp.Append(prParams);
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                }
                bodyTemp.Append("<xsl:if test=\"" + bypassConditionSubsections + "\">");
                bodyTemp.Append("<xsl:if test=\"not($LastSection and not($HasSubSections))\">");
                bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                if ((childSectionInsert != false)) {
                    bodyTemp.Append(InsertParagraphConds(bodyXsl, insertSectionDepth));
                }
                else {
                    bodyTemp.Append(bodyXsl);
                }
                bodyTemp.Append("]]></xsl:text>");
                bodyTemp.Append("</xsl:if>");
                bodyTemp.Append("</xsl:if>");
                if ((childSectionInsert == false)) {
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(endSectionParams);
                    bodyTemp.Append("]]></xsl:text>");
                }
                else {
                    // For insertSectionDepth 0 the close is written when there are no subsections
                    // and either the depth is 0, or the depth is greater and both this section and
                    // its parent are last.
                    bodyTemp.Append("<xsl:if test=\"not($HasSubSections) and ($SectionDepth = " + insertSectionDepth + " or ($SectionDepth &gt; " + insertSectionDepth  + " and $LastSection and $ParentLastSection))\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append("</w:p>");
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                }
                bodyTemp.Append("</xsl:when>");
                // After a last list or table the same rules apply, but the closing text is
                // appendBeginOrEnd and another paragraph close follows. With empty bodyXsl and
                // children as paragraphs, the block is written only below the insert depth, or at
                // it when there are subsections; with empty bodyXsl otherwise, nothing is written.
                bodyTemp.Append("<xsl:when test=\"not(local-name()=\'paragraph\')\">");
                if ((childSectionInsert && (continueAfterTitle == false))) {
                    // Handles putting the correct paragraph tags out when the body ends with as section
                    bodyTemp.Append("<xsl:if test=\"$HasBodyText and $HasSubSections\">");
                    bodyTemp.Append("<xsl:variable name=\"next\" select=\"\'paragraph\'\"/>");
                    bodyTemp.Append(loopInnerParams);
                    bodyTemp.Append("</xsl:if>");
                }
                bodyTemp.Append("<xsl:if test=\"" + bypassConditionSubsections + "\">");
                if (((bodyXsl != "") 
                            || childSectionInsert)) {
                    bodyTemp.Append("<xsl:if test=\"not($LastSection and not($HasSubSections))\">");
                    if ((bodyXsl == "")) {
                        if ((childSectionInsert != false)) {
                            bodyTemp.Append(("<xsl:if test=\"($SectionDepth &gt; " 
                                            + (insertSectionDepth + (") or ($SectionDepth = " 
                                            + (insertSectionDepth + " and $HasSubSections)\">")))));
                        }
                    }
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(appendBeginOrEnd);
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("<xsl:if test=\"");
                    string tempSubSectionCondition;
                    if ((childSectionInsert == false)) {
                        tempSubSectionCondition = "true()";
                    }
                    else {
                        tempSubSectionCondition = ((((("not($HasSubSections) and ($SectionDepth = " + insertSectionDepth) + " or ($SectionDepth &gt; ") 
                                    + (insertSectionDepth + " and $LastSection and $ParentLastSection))"))));
                    }
                    bodyTemp.Append((tempSubSectionCondition + "\">"));
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append("</w:p>");
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                    if ((bodyXsl == "")) {
                        bodyTemp.Append("</xsl:if>");
                    }
                    bodyTemp.Append("</xsl:if>");
                }
                bodyTemp.Append("</xsl:if>");
                // With children as paragraphs, after a last list or table, a paragraph is opened
                // with BodyParaProperties when there are subsections at the insert depth and
                // bypassConditionSubsections is false.
                if ((childSectionInsert != false)) {
                    bodyTemp.Append(("<xsl:if test=\"$HasSubSections and $SectionDepth = " 
                                    + (insertSectionDepth + (" and not(" 
                                    + (bypassConditionSubsections + ")\">")))));
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append(temp.BodyParaProperties);
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                }
                bodyTemp.Append("</xsl:when>");
                bodyTemp.Append("</xsl:choose>");
                bodyTemp.Append("</xsl:when>");
                // Between elements, a paragraph is followed by spacing and a close, and a list or
                // table only by spacing. next is the local name of the following element in
                // $BodyData.
                bodyTemp.Append("<xsl:when test=\"not(position() = last())\">");
                bodyTemp.Append("<xsl:choose>");
                bodyTemp.Append("<xsl:when test=\"local-name()=\'paragraph\'\">");
                // Insert what should be between the paragraphs
                bodyTemp.Append("<xsl:variable name=\"next\" select=\"$BodyData[$pos + 1]/local-name()\"/>");
                bodyTemp.Append(loopInnerParams);
                bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                bodyTemp.Append(endSectionParams);
                bodyTemp.Append("]]></xsl:text>");
                bodyTemp.Append("</xsl:when>");
                bodyTemp.Append("<xsl:when test=\"not(local-name()=\'paragraph\')\">");
                // Insert what should be between the paragraphs
                bodyTemp.Append("<xsl:variable name=\"next\" select=\"$BodyData[$pos + 1]/local-name()\"/>");
                bodyTemp.Append(loopInnerParams);
                bodyTemp.Append("</xsl:when>");
                bodyTemp.Append("</xsl:choose>");
                bodyTemp.Append("</xsl:when>");
                bodyTemp.Append("</xsl:choose>");
                bodyTemp.Append("</xsl:for-each>");
                bodyTemp.Append("</xsl:when>");
                bodyTemp.Append("<xsl:otherwise>");
                // Without body text, a true postTextConditional on the title writes the pre-body
                // text only when the title string is non-empty. The text is cut before the last
                // '</w:p></w:tc' for a single-space default body. For an empty default it is cut
                // before the last closer, when children are not paragraphs and that closer follows
                // the last text opener.
                if ((postTitleConditionalExists != false)) {
                    // this checks if there are any contents to even print, even spaces
                    bodyTemp.Append("<xsl:if test=\"string-length($Title)>0\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    if (defBody.Equals(" ")) {
                        int position = preBodyXsl.LastIndexOf("</w:p></w:tc");
                        if ((position != -1)) {
                            bodyTemp.Append(preBodyXsl.Substring(0, position));
                        }
                        else {
                            bodyTemp.Append(preBodyXsl);
                        }
                    }
                    else if (defBody.Equals("")) {
                        // in the case the template calls for an empty body no matter what
                        int position = preBodyXsl.LastIndexOf(endSectionParams);
                        if (((childSectionInsert == false) 
                                    && (position > lastWTOpen))) {
                            bodyTemp.Append(preBodyXsl.Substring(0, position));
                        }
                        else {
                            bodyTemp.Append(preBodyXsl);
                        }
                    }
                    else {
                        bodyTemp.Append(preBodyXsl);
                    }
                    // Insert closing tags information
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                }
                bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                // A single-space default body closes the paragraph and brings back the cell ending
                // from the pre-body text. That ending runs from the first '</w:tc>' to just past
                // the last '</w:tcPr>' or '<w:tc>', whichever is later; 6 and 9 are those tags'
                // lengths. An empty paragraph is then added when there are no subsections.
                if ((defBody.Equals(" ") != false)) {
                    // Some templates want a body to exists and be empty, so we need closing paragraph tag
                    bodyTemp.Append("</w:p>");
                    // Port the end of subsection from the subsection to the nothing title
                    int posCellEnd = preBodyXsl.IndexOf("</w:tc>");
                    if ((posCellEnd > -1)) {
                        // THIS ADDS THE SECTIONS CODE BACK IN.
                        int sectionStooped = (preBodyXsl.LastIndexOf("<w:tc>") + 6);
                        int spartBack = (preBodyXsl.LastIndexOf("</w:tcPr>") + 9);
                        if ((spartBack > sectionStooped)) {
                            bodyTemp.Append(preBodyXsl.Substring(posCellEnd, (spartBack - posCellEnd)));
                        }
                        else {
                            bodyTemp.Append(preBodyXsl.Substring(posCellEnd, (sectionStooped - posCellEnd)));
                        }
                    }
                    else {
                        bodyTemp.Append(preBodyXsl);
                    }
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("<xsl:if test=\"not($HasSubSections)\">");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    bodyTemp.Append("<w:p><w:r><w:t xml:space=\"preserve\"> </w:t></w:r></w:p>");
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                else if (defBody.Equals("") == false) {
                    // Insert the default title in the body format
                    string bodyFormXSL = temp.GetFormattingTemplate("BodyFormat").ToString();
                    // Other default body text is written as a run. It uses the BodyFormat text
                    // from its first run opener up to its last <w:rPr>, which in a
                    // ProcessParagraph body is the generated style block, so the sample run's
                    // opener and own properties are kept, then the default text in a w:t. The
                    // pre-body text goes first unless the title's postTextConditional already
                    // handled it.
                    int bodyStartReplace = bodyFormXSL.IndexOf("<w:r ");
                    if ((bodyStartReplace == -1)) {
                        bodyStartReplace = bodyFormXSL.IndexOf("<w:r>");
                    }
                    int bodyRPrePlace = bodyFormXSL.LastIndexOf("<w:rPr>");
                    // Handle inserting TitleFormat excess when Body is not contained
                    if ((postTitleConditionalExists == false)) {
                        bodyTemp.Append(preBodyXsl);
                    }
                    bodyTemp.Append(bodyFormXSL.Substring(bodyStartReplace, (bodyRPrePlace - bodyStartReplace)));
                    bodyTemp.Append("<w:t xml:space=\"preserve\">");
                    bodyTemp.Append(defBody);
                    bodyTemp.Append("</w:t></w:r>");
                    bodyTemp.Append("]]></xsl:text>");
                    // Handle when the template exists in the middle of part
                    bodyTemp.Append("<xsl:if test=\"not($LastSection)\">");
                    // Except in the last section, the body closing text follows the default run;
                    // when tableLines exists, its part before the first cell close is used
                    // instead.
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    if ((tableLines == "")) {
                        bodyTemp.Append(bodyXsl);
                    }
                    else {
                        int replacePartindexOf = tableLines.IndexOf("</w:tc");
                        if ((replacePartindexOf > 0)) {
                            bodyTemp.Append(tableLines.Substring(0, replacePartindexOf));
                        }
                    }
                    bodyTemp.Append("]]></xsl:text>");
                    bodyTemp.Append("</xsl:if>");
                    bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    // Create the final closing for the subsection if the title template is not last
                    if ((hasTitleFormatting 
                                && (temp.GetLine((temp.LineCount - 1)).EndsWith("</w:p>]]></xsl:text></xsl:template>") == false) 
                                && ((tableLines.Length <= 0) || (tableLines.Contains("</w:p>") == false)) 
                                && (temp.GetLine((temp.LineCount - 1)).EndsWith("</w:tr>]]></xsl:text></xsl:template>") == false) 
                                && ((tableLines.Length > 0) || (continueAfterTitle == false)) 
                                && ((childSectionInsert == false) || postBodyConditionalExists || (bodyXsl == "")))) {
                        // This paragraph close is added only when all of these hold: there is a
                        // title format; the template does not already end by closing a paragraph
                        // or row; tableLines holds no paragraph close; subsections do not start on
                        // the title line, unless tableLines exists; and, for children as
                        // paragraphs, the body has a post conditional or no closing text.
                        bodyTemp.Append(endSectionParams);
                    }
                }
                else {
                    // Do things if no body exist
                    if (((postTitleConditionalExists == false) 
                                && (preBodyConditionalExists == false) 
                                && (preBodyXsl != "") 
                                && (preBodyXsl != prParams))) {
                        // Handles older documents
                        bodyTemp.Append(preBodyXsl);
                    }
                    // Without default body text, the body closing text is written unless a body
                    // post conditional applies.
                    if (((postBodyConditionalExists == false) && (bodyXsl != ""))) {
                        bodyTemp.Append(bodyXsl);
                    }
                    // If title is the last part of the template, then we need a closing tag
                    if ((hasTitleFormatting 
                                && (temp.GetLine((temp.LineCount - 1)).EndsWith("</w:p>]]></xsl:text></xsl:template>") == false) 
                                && (tableLines.Length <= 0) 
                                && (temp.GetLine((temp.LineCount - 1)).EndsWith("</w:tr>]]></xsl:text></xsl:template>") == false) 
                                && (continueAfterTitle == false))) {
                        // For children as paragraphs, the final close is written only with a body
                        // post conditional or no body closing text, the same rule used with
                        // default body text.
                        if (((childSectionInsert == false) 
                                    || postBodyConditionalExists 
                                    || (bodyXsl == ""))) {
                            bodyTemp.Append(endSectionParams);
                        }
                    }
                }
                bodyTemp.Append("]]></xsl:text>");
                bodyTemp.Append("</xsl:otherwise>");
                bodyTemp.Append("</xsl:choose>");
                bodyTemp.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                // The marker is searched for again because the title block inserted lines above
                // it.
                formatplace = temp.FindLineContaining("***FORMAT GOES HERE***BodyFormat");
                temp.ReplaceLine(formatplace, bodyTemp.ToString());
            }
            else {
                // Without a body format, the CDATA is reopened right after the title line, because
                // the title XSL ends outside it.
                temp.InsertLine((formatplace + 1), "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            if ((hasTitleFormatting == false)) {
                // NO REASON FOR HAVING THOSE OPEN CLOSE TEXT CDATA TAGS
                temp.DeleteLine(1);
            }
            // codeWrapping closes the CDATA, may open a paragraph for children, visits the child
            // sections in the configured ordering, may close a paragraph, and reopens the CDATA.
            // It is inserted just before the final line.
            System.Text.StringBuilder codeWrapping = new System.Text.StringBuilder();
            codeWrapping.Append("]]></xsl:text>");
            // With subsections on the title line and children as paragraphs, prParams is written
            // before the children when there are subsections and no body text, and, if the section
            // has a title format, no title. The condition also requires body closing text or a
            // post conditional, and pre-body text that is empty, conditional or just the opener.
            if ((continueAfterTitle != false)) {
                if ((childSectionInsert 
                            && (postBodyConditionalExists || (bodyXsl != "")) 
                            && (preBodyConditionalExists || (preBodyXsl == "") || preBodyXsl.Equals(prParams))))
                {
                    // Case to make sure there are paragraphs for sections between sections titles
                    codeWrapping.Append((("<xsl:if test=\"not($HasTitle and " 
                                    + ((hasTitleFormatting ? "true()" : "false()") + ") and $HasSubSections and not($HasBodyText)\" >"))));
                    if ((hasTitleFormatting != false)) {
                        codeWrapping.Append("<xsl:if test=\"$HasTitle\" >");
                        codeWrapping.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        codeWrapping.Append(endSectionParams);
                        codeWrapping.Append("]]></xsl:text>");
                        codeWrapping.Append("</xsl:if>");
                    }
                    codeWrapping.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    codeWrapping.Append(prParams);
                    codeWrapping.Append("]]></xsl:text>");
                    codeWrapping.Append("</xsl:if>");
                }
            }
            else if ((childSectionInsert != false)) {
                // Without continueAfterTitle, a section with subsections and no body text opens a
                // paragraph before its children in either of two cases. One is a body post
                // conditional or no closing text, together with a pre-body conditional, empty
                // pre-body text or a title format. The other is pre-body text that is just the
                // opener without a conditional.
                if ((((postBodyConditionalExists || (bodyXsl == "")) 
                                && (preBodyConditionalExists || (preBodyXsl == "") || hasTitleFormatting)) 
                                || ((preBodyConditionalExists == false) && preBodyXsl.Equals(prParams)))) {
                    codeWrapping.Append("<xsl:if test=\"$HasSubSections and not($HasBodyText)\" >");
                    codeWrapping.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    codeWrapping.Append(prParams);
                    codeWrapping.Append("]]></xsl:text>");
                    codeWrapping.Append("</xsl:if>");
                }
            }
            // This is the same three-way predicate as HasSubSections in buildOutterTemplate, so
            // the children visited are the ones HasSubSections counted.
            string tempHideBody = "";
            string tempHideTitle = "";
            if ((output.HideSectionsWithEmptyBodies != false)) {
                // Handles a changed attribute on the output element
                tempHideBody = " and (string-length(string-join(cda:section/cda:text//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0 or " +
                        "string-length(string-join(cda:section/cda:component[not(cda:section/cda:code/@code=\'9001\')]//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0)";
            }
            if ((output.HideSectionsWithEmptyTitles != false)) {
                // Handles a changed attribute on the output element
                tempHideTitle = " and (string-length(normalize-space(cda:section/cda:title)) &gt; 0)";
            }
            if (((output.HideSectionsWithEmptyBodies == false) 
                        && (output.HideSectionsWithEmptyTitles == false))) {
                // Handles to the old output attributes
                tempHideBody = " and ((string-length(string-join(cda:section/cda:text//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0 or " +
                        "string-length(string-join(cda:section/cda:component[not(cda:section/cda:code/@code=\'9001\')]//cda:content[not(contains(upper-case(concat(\' \', @styleCode, \' \')), \' HIDDEN \') or contains(upper-case(concat(\' \', @styleCode, \' \')), \' BOOKMARK \'))]/text(),\'\'))>0)";
                tempHideTitle = " or (string-length(normalize-space(cda:section/cda:title)) &gt; 0))";
            }
            // Iterating through all the subsection templates
            int output1 = 999;
            // 'cda' visits qualifying children in document order through output_Sections.
            // 'grouping' and 'template' visit them group by group, one group per filter of each
            // subsection template, plus a default group of all qualifying children when no
            // subsection is filterless. Any other value writes no child visits.
            switch (output.Ordering) {
                case "cda":// CDA Ordering
                    codeWrapping.Append((("<xsl:for-each select=\"$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
                                    + (tempHideBody + (tempHideTitle + "]/cda:section\">")))));
                    codeWrapping.Append("<xsl:call-template name=\"output_Sections\">");
                    codeWrapping.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
                    // The filter path grows by one level per call. A blank title adds '0',
                    // otherwise the upper-cased title, joined with the literal '-OBDAVIA-'.
                    codeWrapping.Append("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = \'\') then (concat(string($FilterTitle),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterTitle),\'-OBDAVIA-\',upper-case(normalize-space(./cda:title/text()))))\"/>");
                    codeWrapping.Append("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = \'\') then (concat(string($FilterCode),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterCode),\'-OBDAVIA-\',./cda:code/@code))\"/>");
                    codeWrapping.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth+1\"/>");
                    codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"true()\"/>");
                    codeWrapping.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
                    // SectionIndex grows by one dotted step per level: under parent '1', the third
                    // child gets '1.3'.
                    codeWrapping.Append("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex), \'.\', string(position()))\"/>");
                    codeWrapping.Append("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
                    codeWrapping.Append("<xsl:with-param name=\"LastSection\" select=\"position() = last()\"/>");
                    // ParentLastSection passed to the children is true when this section is at the
                    // insert depth; otherwise it passes on this section's own LastSection. The
                    // same expression appears in every ordering.
                    codeWrapping.Append((("<xsl:with-param name=\"ParentLastSection\" select=\"if($SectionDepth = " 
                                    + (insertSectionDepth + ") then (true()) else ($LastSection)\"/>"))));
                    codeWrapping.Append("</xsl:call-template>");
                    codeWrapping.Append("</xsl:for-each>");
                    break;
                case "grouping":// grouping elements
				{
					// The default group variable is declared only when no subsection template is
					// filterless, and only then is that group visited at the end.
					if (!temp.HasFilterlessSubSection) {
						codeWrapping.Append((("<xsl:variable name=\"subsDefaultFilterless\" select=\"$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
										+ (tempHideBody + (tempHideTitle + "]/cda:section\"/>")))));
					}
					int z;
					// Iterates to put in variables that list all the sections that need to use the current template
					for (z = 0; (z < temp.SubSectionTemplateCount); z++) {
						// Each subsection template z and each of its filters m get a variable
						// subsz-m. The path passed to mm:GetSiblings selects every qualifying
						// child for an empty filter. Otherwise it selects the children whose
						// upper-cased, whitespace-normalized title, or whose code, equals the
						// filter; filter 'NOTES' matches the title ' notes '.
						Template tempSub = temp.GetSubsectionTemplate(z);
						string[] multiFilter = tempSub.GetAttribute("filter").Split(new char[] {
									'Ï'});
						for (int m = 0; (m < multiFilter.Length); m++) {
							string TitleFilter = multiFilter[m];
							if (string.IsNullOrEmpty(TitleFilter)) {
								codeWrapping.Append(("<xsl:variable name=\"subs" + z + "-" + m 
												+ "\" select=\"mm:GetSiblings(/,$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
												+ tempHideBody + tempHideTitle + "]/cda:section, false())\"/>"));
							}
							else {
								codeWrapping.Append(("<xsl:variable name=\"subs" + z + "-" + m 
												+ "\" select=\"mm:GetSiblings(/,$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
												+ tempHideBody + tempHideTitle + "]/cda:section[upper-case(normalize-space(cda:title))=\'" 
												+ TitleFilter + "\' or cda:code/@code=\'" + TitleFilter + "\'], true())\"/>"));
							}
						}
					}
					string compareString = "";
					string closeCompareString = "";
					// lastSectionWithOutput names the group whose last member gets LastSection
					// true. The nested ifs test groups in reverse visiting order, default group
					// first, so the last non-empty group to be visited wins. With filter A in
					// template 0, B in template 1 and no default group, the result is if
					// (count($subs1-0) &gt; 0) then ('1-0') else (if (count($subs0-0) &gt; 0) then
					// ('0-0') else ()), giving '0-0' when only A children exist. 'none' appears
					// only with neither a default group nor any subsection template.
					codeWrapping.Append("<xsl:variable name=\"lastSectionWithOutput\" select=\"");
					if ((temp.HasFilterlessSubSection == false)) {
						// Changes templates to deal with <filterless> subsections
						compareString += ("if (count($subsDefaultFilterless) &gt; 0) then (\'" 
									+ (output1 + "\') else ("));
						closeCompareString += ")";
					}
					// Create the select statement
					for (int z1 = (temp.SubSectionTemplateCount - 1); (z1 >= 0); z1--) {
						Template tempSub = temp.GetSubsectionTemplate(z1);
						string[] multiFilter = tempSub.GetAttribute("filter").Split(new char[] {
									'Ï'});
						for (int m = (multiFilter.Length - 1); (m >= 0); m--) {
							compareString += ("if (count($subs" + z1 + "-" + m 
											+ ") &gt; 0) then (\'" + z1 + "-" + m + "\') else (");
							closeCompareString += ")";
						}
					}
					// If there are any filterless sections in the subsection and none of there preceding sections qualify. 
					if ((compareString == "")) {
						compareString = "\'none\'";
					}
					codeWrapping.Append(((compareString + (closeCompareString + "\"/>"))));
					// Apply the sections to the subsection templates
					for (int z2 = 0; (z2 < temp.SubSectionTemplateCount); z2++) {
						// Groups are visited in order. With groupFormatting exactly 'false', only
						// each group's first member uses the subsection's template, and the rest
						// use this section's own template with the filter path grown. Any other
						// value sends every member to the subsection's template. Format is the
						// subsection's concatenated filter, and SectionIndex includes it with the
						// filler character turned into '_'.
						Template tempSub = temp.GetSubsectionTemplate(z2);
						string[] multiFilter = tempSub.GetAttribute("filter").Split(new char[] {
									'Ï'});
						for (int m = 0; (m < multiFilter.Length); m++) {
							codeWrapping.Append(("<xsl:for-each select=\"$subs" + z2 + "-" + m + "\">"));
							if ((temp.GetAttribute("groupFormatting").Equals("false") != false)) {
								// If each group of sections need a special format then it picks it up 3 lines afterwards
								codeWrapping.Append("<xsl:choose>");
								codeWrapping.Append("<xsl:when test=\"position()=1\">");
							}
							// If it leads with filterless, then it will be added at the end of the title document
							codeWrapping.Append((("<xsl:call-template name=\"output_Section_" 
											+ (tempSub.Name + "\">"))));
							codeWrapping.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
							codeWrapping.Append("<xsl:with-param name=\"FilterTitle\" select=\"\'\'\"/>");
							codeWrapping.Append("<xsl:with-param name=\"FilterCode\" select=\"\'\'\"/>");
							codeWrapping.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth+1\"/>");
							codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"\'\'\"/>");
							codeWrapping.Append((("<xsl:with-param name=\"Format\" select=\"\'" 
											+ (tempSub.GetConcatFilter() + "\'\"/>"))));
							codeWrapping.Append((("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex),\'.\', \'" 
											+ (tempSub.GetConcatFilter().Replace('Ï', '_') + "\', \'.\', string(position()))\"/>"))));
							codeWrapping.Append("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
							codeWrapping.Append(("<xsl:with-param name=\"LastSection\" select=\"position() = last() and $lastSectionWithOutput=\'" 
											+ z2 + "-" + m + "\'\"/>"));
							codeWrapping.Append((("<xsl:with-param name=\"ParentLastSection\" select=\"if($SectionDepth = " 
											+ (insertSectionDepth + ") then (true()) else ($LastSection)\"/>"))));
							codeWrapping.Append("</xsl:call-template>");
							if ((temp.GetAttribute("groupFormatting").Equals("false") != false)) {
								// This is the other part of the groupFormatting if statement
								codeWrapping.Append("</xsl:when>");
								codeWrapping.Append("<xsl:otherwise>");
								codeWrapping.Append((("<xsl:call-template name=\"output_Section_" 
												+ (temp.Name + "\">"))));
								codeWrapping.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
								codeWrapping.Append("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = \'\') then (concat(string($FilterTitle),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterTitle),\'-OBDAVIA-\',upper-case(normalize-space(./cda:title/text()))))\"/>");
								codeWrapping.Append("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = \'\') then (concat(string($FilterCode),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterCode),\'-OBDAVIA-\',./cda:code/@code))\"/>");
								codeWrapping.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth+1\"/>");
								codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
								codeWrapping.Append((("<xsl:with-param name=\"Format\" select=\"\'" 
												+ (temp.GetConcatFilter() + "\'\"/>"))));
								codeWrapping.Append((("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex),\'.\', \'" 
												+ (temp.GetConcatFilter().Replace('Ï', '_') + "\', \'.\', string(position()))\"/>"))));
								codeWrapping.Append("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
								codeWrapping.Append(("<xsl:with-param name=\"LastSection\" select=\"position() = last() and $lastSectionWithOutput=\'" 
												+ z2 + "-" + m + "\'\"/>"));
								codeWrapping.Append((("<xsl:with-param name=\"ParentLastSection\" select=\"if($SectionDepth = " 
												+ (insertSectionDepth + ") then (true()) else ($LastSection)\"/>"))));
								codeWrapping.Append("</xsl:call-template>");
								codeWrapping.Append("</xsl:otherwise>");
								codeWrapping.Append("</xsl:choose>");
							}
							codeWrapping.Append("</xsl:for-each>");
						}
					}
					// With a filterless subsection template, there is no default group to visit.
					if ((temp.HasFilterlessSubSection != false)) {
						break;
					}
					codeWrapping.Append("<xsl:for-each select=\"$subsDefaultFilterless\">");
					codeWrapping.Append("<xsl:call-template name=\"output_Sections\">");
					codeWrapping.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
					codeWrapping.Append("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = \'\') then (concat(string($FilterTitle),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterTitle),\'-OBDAVIA-\',upper-case(normalize-space(./cda:title/text()))))\"/>");
					codeWrapping.Append("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = \'\') then (concat(string($FilterCode),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterCode),\'-OBDAVIA-\',./cda:code/@code))\"/>");
					codeWrapping.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth+1\"/>");
					codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"true()\"/>");
					if ((temp.GetAttribute("groupFormatting").Equals("true") != false)) {
						codeWrapping.Append((("<xsl:with-param name=\"Format\" select=\"\'" 
										+ (temp.GetConcatFilter() + "\'\"/>"))));
					}
					else {
						// For the default group, Format is this section's filter when
						// groupFormatting is 'true'. Otherwise it is FilterlessSub when this
						// section sits at the insert depth, and FilterlessSubSub below it.
						codeWrapping.Append((("<xsl:with-param name=\"Format\" select=\"if($SectionDepth=" 
										+ (insertSectionDepth + ") then (\'FilterlessSub\') else (\'FilterlessSubSub\')\"/>"))));
					}
					codeWrapping.Append("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex), \'.\', \'Filterless\', \'.\', string(position()))\"/>");
					codeWrapping.Append("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
					codeWrapping.Append((("<xsl:with-param name=\"LastSection\" select=\"position() = last() and $lastSectionWithOutput=\'" 
									+ (output1 + "\'\"/>"))));
					codeWrapping.Append((("<xsl:with-param name=\"ParentLastSection\" select=\"if($SectionDepth = " 
									+ (insertSectionDepth + ") then (true()) else ($LastSection)\"/>"))));
					codeWrapping.Append("</xsl:call-template>");
					codeWrapping.Append("</xsl:for-each>");
					break;
				}
                // Works like grouping, except that each variable holds the child path directly and
                // every group goes through output_Sections. A group from an empty filter, or from
                // a FilterlessSub or FilterlessSubSub template, selects all qualifying children
                // and is marked Filterless. SectionIndex carries the filter text: the second match
                // of 'NOTES' under '1' gets '1.NOTES.2', and a filterless group gets
                // '1.Filterless.2'.
                case "template":// original Ordering
				{
					if ((temp.HasFilterlessSubSection == false)) {
						codeWrapping.Append((("<xsl:variable name=\"subsDefaultFilterless\" select=\"$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
										+ (tempHideBody + (tempHideTitle + "]/cda:section\"/>")))));
					}
					for (int z = 0; (z < temp.SubSectionTemplateCount); z++) {
						Template tempSub = temp.GetSubsectionTemplate(z);
						string[] multiFilter = tempSub.GetAttribute("filter").Split(new char[] {
									'Ï'});
						for (int m = 0; (m < multiFilter.Length); m++) {
							string TitleFilter = multiFilter[m];
							if ((((TitleFilter.Equals("")) 
										|| (tempSub.GetConcatFilter().Equals("FilterlessSub") 
										|| tempSub.GetConcatFilter().Equals("FilterlessSubSub"))) 
										!= false)) {
								codeWrapping.Append(("<xsl:variable name=\"subs" + z + "-" + m 
												+ "\" select=\"$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
												+ tempHideBody + tempHideTitle + "]/cda:section\"/>"));
							}
							else {
								codeWrapping.Append(("<xsl:variable name=\"subs" + z + "-" + m 
												+ "\" select=\"$Context/cda:component[not(cda:section/cda:code/@code=\'9001\')" 
												+ tempHideBody + tempHideTitle + "]/cda:section[upper-case(normalize-space(cda:title))=\'" 
												+ TitleFilter + "\' or cda:code/@code=\'" + TitleFilter + "\']\"/>"));
							}
						}
					}
					string compareString = "";
					string closeCompareString = "";
					codeWrapping.Append("<xsl:variable name=\"lastSectionWithOutput\" select=\"");
					if ((temp.HasFilterlessSubSection == false)) {
						// '999' is only a label for the default group in lastSectionWithOutput,
						// distinct from the 'z-m' labels of the filtered groups.
						compareString += ("if (count($subsDefaultFilterless) &gt; 0) then (\'" 
									+ (output1 + "\') else ("));
						closeCompareString += ")";
					}
					for (int z1 = (temp.SubSectionTemplateCount - 1); (z1 >= 0); z1--) {
						Template tempSub = temp.GetSubsectionTemplate(z1);
						string[] multiFilter = tempSub.GetAttribute("filter").Split(new char[] {
									'Ï'});
						for (int m = (multiFilter.Length - 1); (m >= 0); m--) {
							compareString += ("if (count($subs" + z1 + "-" + m 
											+ ") &gt; 0) then (\'" + z1 + "-" + m + "\') else (");
							closeCompareString += ")";
						}
					}
					if ((compareString == "")) {
						compareString = "\'none\'";
					}
					codeWrapping.Append(((compareString + (closeCompareString + "\"/>"))));
					for (int z2 = 0; (z2 < temp.SubSectionTemplateCount); z2++) {
						Template tempSub = temp.GetSubsectionTemplate(z2);
						string[] multiFilter = tempSub.GetAttribute("filter").Split(new char[] {
									'Ï'});
						for (int m = 0; (m < multiFilter.Length); m++) {
							string TitleFilter = multiFilter[m];
							codeWrapping.Append(("<xsl:for-each select=\"$subs" + z2 + "-" + m + "\">"));
							codeWrapping.Append("<xsl:call-template name=\"output_Sections\">");
							codeWrapping.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
							codeWrapping.Append("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = \'\') then (concat(string($FilterTitle),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterTitle),\'-OBDAVIA-\',upper-case(normalize-space(./cda:title/text()))))\"/>");
							codeWrapping.Append("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = \'\') then (concat(string($FilterCode),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterCode),\'-OBDAVIA-\',./cda:code/@code))\"/>");
							codeWrapping.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth+1\"/>");
							if ((((TitleFilter.Equals("")) 
										|| (tempSub.GetConcatFilter().Equals("FilterlessSub") 
										|| tempSub.GetConcatFilter().Equals("FilterlessSubSub"))) 
										!= false)) {
								codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"true()\"/>");
							}
							else {
								codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"false()\"/>");
							}
							codeWrapping.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
							if ((tempSub.GetConcatFilter().Equals("FilterlessSub") 
										|| tempSub.GetConcatFilter().Equals("FilterlessSubSub"))) {
								codeWrapping.Append("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex), \'.\', \'Filterless\', \'.\', string(position()))\"/>");
							}
							else {
								codeWrapping.Append((("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex),\'.\', \'" 
												+ (TitleFilter + "\', \'.\', string(position()))\"/>"))));
							}
							codeWrapping.Append("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
							codeWrapping.Append(("<xsl:with-param name=\"LastSection\" select=\"position() = last() and $lastSectionWithOutput=\'" 
											+ z2 + "-" + m + "\'\"/>"));
							codeWrapping.Append((("<xsl:with-param name=\"ParentLastSection\" select=\"if($SectionDepth = " 
											+ (insertSectionDepth + ") then (true()) else ($LastSection)\"/>"))));
							codeWrapping.Append("</xsl:call-template>");
							codeWrapping.Append("</xsl:for-each>");
						}
					}
					if ((temp.HasFilterlessSubSection == false)) {
						codeWrapping.Append("<xsl:for-each select=\"$subsDefaultFilterless\">");
						codeWrapping.Append("<xsl:call-template name=\"output_Sections\">");
						codeWrapping.Append("<xsl:with-param name=\"Context\" select=\".\"/>");
						codeWrapping.Append("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = \'\') then (concat(string($FilterTitle),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterTitle),\'-OBDAVIA-\',upper-case(normalize-space(./cda:title/text()))))\"/>");
						codeWrapping.Append("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = \'\') then (concat(string($FilterCode),\'-OBDAVIA-\', \'0\')) else (concat(string($FilterCode),\'-OBDAVIA-\',./cda:code/@code))\"/>");
						codeWrapping.Append("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth+1\"/>");
						codeWrapping.Append("<xsl:with-param name=\"Filterless\" select=\"true()\"/>");
						codeWrapping.Append("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
						codeWrapping.Append("<xsl:with-param name=\"SectionIndex\" select=\"concat(string($SectionIndex), \'.\', \'Filterless\', \'.\', string(position()))\"/>");
						codeWrapping.Append("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
						codeWrapping.Append((("<xsl:with-param name=\"LastSection\" select=\"position() = last() and $lastSectionWithOutput=\'" 
										+ (output1 + "\'\"/>"))));
						codeWrapping.Append((("<xsl:with-param name=\"ParentLastSection\" select=\"if($SectionDepth = " 
										+ (insertSectionDepth + ") then (true()) else ($LastSection)\"/>"))));
						codeWrapping.Append("</xsl:call-template>");
						codeWrapping.Append("</xsl:for-each>");
					}
					break;
				}
                default:
                    break;
            }
            // With children as paragraphs, a section with neither subsections nor body text closes
            // its paragraph here. It does so when subsections continue on the title line, or when
            // there is body closing text without a body post conditional.
            codeWrapping.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            if ((childSectionInsert != false)) {
                // Close everything
                codeWrapping.Append("]]></xsl:text>");
                codeWrapping.Append("<xsl:if test=\"not($HasSubSections) and not($HasBodyText) \">");
                // Don't need to put a close tag if theres no text and therefore no open.
                if ((continueAfterTitle 
                            || (childSectionInsert && (postBodyConditionalExists == false) && (bodyXsl != "")))) {
                    codeWrapping.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    codeWrapping.Append(endSectionParams);
                    codeWrapping.Append("]]></xsl:text>");
                }
                codeWrapping.Append("</xsl:if>");
                codeWrapping.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            // Both inserts go before the final line, so the order is child visits, then table
            // closers, then any text found after this section.
            temp.InsertLine((temp.LineCount - 1), codeWrapping.ToString());
            if ((string.IsNullOrEmpty(tableLines) == false)) {
                temp.InsertLine((temp.LineCount - 1), tableLines);
            }
            // Add output of the format name in <textAfterFormat>
            if (((temp.ContainsFormattingTemplate("textAfterSection") && (temp.ParentTemplate.GetAttribute("childSectionAsParagraph").Equals("true") == false)) 
                        != false)) {
                // Text found after this subsection in its parent is written here unless the parent
                // treats children as paragraphs. textAfterSection exists only on subsection
                // templates, so ParentTemplate is set. Inside tables its leading paragraph is
                // dropped: a self-closing first <w:p .../> up to its '>', otherwise everything
                // through the first closer.
                string afterFormat = temp.GetFormattingTemplate("textAfterSection").ToString();
                // Send the run properties to the <w:p> if there is a table in format and strip the <w:p>
                if ((tableLines.Equals("") == false)) {
                    int posStart = afterFormat.IndexOf(endSectionParams);
                    int posPMark = afterFormat.IndexOf("<w:p ");
                    int posFindClose = -1;
                    if ((posPMark > -1)) {
                        posFindClose = afterFormat.IndexOf(">", posPMark);
                    }
                    if ((posFindClose != -1)) {
                        if ((afterFormat.Substring((posFindClose - 1), 1).Equals("/") != false)) {
                            afterFormat = afterFormat.Substring((posFindClose + 1));
                        }
                        else {
                            afterFormat = afterFormat.Substring((posStart + endSectionParams.Length));
                        }
                    }
                }
                temp.InsertLine((temp.LineCount - 1), afterFormat);
            }
            // Hiding by empty body or empty title applies only when that part's default text is
            // empty or a single space.
            bool hideBody = (output.HideSectionsWithEmptyBodies && (defBody.Equals("") || defBody.Equals(" ")));
            bool hideTitle = (output.HideSectionsWithEmptyTitles && (defTitle.Equals("") || defTitle.Equals(" ")));
            // The outer xsl:if, inserted right after the header, decides whether the section
            // writes anything. It tests title and content when both hides apply; content, meaning
            // body text or subsections, when body hiding applies or there is no title format; the
            // title when title hiding applies; and title or subsections when there is no body
            // format. Otherwise there is no test.
            if ((hideBody && hideTitle)) {
                // new hasTitle and (HasBodyText or Has Subsections logic
                temp.InsertLine(1, "<xsl:if test=\"$HasTitle and ($HasBodyText or $HasSubSections)\">");
            }
            else if ((hideBody || (hasTitleFormatting == false))) {
                // New logic if-statement for body text
                temp.InsertLine(1, "<xsl:if test=\"$HasBodyText or $HasSubSections\">");
            }
            else if ((hideTitle != false)) {
                // New logic if-statement for title text
                temp.InsertLine(1, "<xsl:if test=\"$HasTitle\">");
            }
            else if ((hasBodyFormatting == false)) {
                // Old logic if-statement
                temp.InsertLine(1, "<xsl:if test=\"$HasTitle or $HasSubSections\">");
            }
            // This condition is the union of the four branches above, so a closing </xsl:if> is
            // added exactly when an opening one was inserted.
            if ((hideTitle || hideBody || (hasBodyFormatting == false) || (hasTitleFormatting == false))) {
                temp.ReplaceLine((temp.LineCount - 1), "]]></xsl:text></xsl:if></xsl:template>");
            }
            return temp;
        }
        
        /// <summary>
        /// Builds the companion template output_Section_&lt;name&gt;_Body, which renders one body
        /// element by $Type: paragraph content runs, list items with markers and spacing, or table
        /// cells. Its run and list markup come from the formats gathered for the section.
        /// PostProcess sends it to Output before the section template.
        /// </summary>
        void AddSectionBodyXsl(Template section) {
            string sectionFilter = section.GetConcatFilter();
            bool hasBody = section.ContainsFormattingTemplate("BodyFormat");
            // Item spacing comes from Output unless itemSpacing holds something other than '' or
            // '-'. A value n adds n - 1 breaks or empty paragraphs after each item except the last
            // item of a list at depth 0, so '3' adds two.
            int linebreaks = output.ListItemSpacing;
            string mod = section.GetAttribute("itemSpacing");
            if ((mod.Equals("") == false && mod.Equals("-") == false)) {
                linebreaks = System.Convert.ToInt16(mod);
            }
            string bodyFormat = "";
            string paragraphProperties = "";
            
            // A section without a body format uses its title format for body runs. An empty result
            // falls back to the default paragraph, with a bare '<w:r>' as run opener.
            if ((hasBody != false)) {
                // Gets the body Format template
                bodyFormat = section.GetFormattingTemplate("BodyFormat").ToString();
            }
            else {
                // Sets the body format to the default value
                bodyFormat = section.GetFormattingTemplate("TitleFormat").ToString();
            }
            if ((bodyFormat.Equals("") != false)) {
                bodyFormat = Tools.defaultParagraph(false);
                paragraphProperties = "<w:r>";
            }
            else {
                // Gets the runproperties
                int posBegin = bodyFormat.IndexOf("<w:r ");
                if ((posBegin == -1)) {
                    posBegin = bodyFormat.IndexOf("<w:r>");
                }
                int posEnd = bodyFormat.IndexOf("<w:t");
                // paragraphProperties is the run opener with its properties: from the first '<w:r
                // ' (or '<w:r>') up to the first '<w:t'.
                paragraphProperties = bodyFormat.Substring(posBegin, (posEnd - posBegin));
                // With plain-text lists, the list font and size from the section (with local
                // settings) or from Output are forced into those run properties.
                if (this.usePlainText(section)) {
                    // Sets the aciis list font to the same as any other plaintext
                    if ((paragraphProperties.Contains("w:rPr") != false)) {
                        string listInsertFont;
                        if ((section.UseLocalPlainTextSettings && !string.IsNullOrEmpty(section.PlainTextListFont) || !section.UseLocalPlainTextSettings && !string.IsNullOrEmpty(output.PlainTextListFont))) {
                            // Don't want to insert the ascii font if there is a symbol font
                            listInsertFont = "";
                            if (section.UseLocalPlainTextSettings) {
                                listInsertFont = ("<w:rFonts w:ascii=\"" + section.PlainTextListFont 
                                            + "\" w:hAnsi=\"" + section.PlainTextListFont 
                                            + "\" w:cs=\"" + section.PlainTextListFont + "\" />");
                            }
                            else {
                                listInsertFont = ("<w:rFonts w:ascii=\"" + output.PlainTextListFont 
                                            + "\" w:hAnsi=\"" + output.PlainTextListFont 
                                            + "\" w:cs=\"" + output.PlainTextListFont + "\" />");
                            }
                            // An existing <w:rFonts .../> is replaced whole, up to its '>';
                            // otherwise the new one goes just before '</w:rPr>'.
                            int replaceFont = paragraphProperties.IndexOf("<w:rFonts");
                            if ((replaceFont > 0)) {
                                int endTag = paragraphProperties.IndexOf('>', replaceFont);
                                paragraphProperties = (paragraphProperties.Substring(0, replaceFont) + (listInsertFont + paragraphProperties.Substring((endTag + 1))));
                            }
                            else {
                                int fontPos = paragraphProperties.IndexOf("</w:rPr>");
                                paragraphProperties = paragraphProperties.Insert(fontPos, listInsertFont);
                            }
                        }
                        if ((section.UseLocalPlainTextSettings && !string.IsNullOrEmpty(section.PlainTextListSize) || !section.UseLocalPlainTextSettings && !string.IsNullOrEmpty(output.PlainTextListSize))) {
                            // An existing size value is swapped between its quotes: with size 20,
                            // '<w:sz w:val="22"/>' becomes '<w:sz w:val="20"/>'. A missing element
                            // is inserted before '</w:rPr>'. The complex-script size is handled
                            // the same way, and '<w:sz w:val=' never matches '<w:szCs'.
                            int replaceFont = paragraphProperties.IndexOf("<w:sz w:val=");
                            if ((replaceFont > 0)) {
                                int replaceEnd = (paragraphProperties.IndexOf('"', replaceFont) + 1);
                                int endTag = paragraphProperties.IndexOf('"', replaceEnd);
                                if (section.UseLocalPlainTextSettings) {
                                    paragraphProperties = (paragraphProperties.Substring(0, replaceEnd) + (section.PlainTextListSize + paragraphProperties.Substring((endTag + 0))));
                                }
                                else {
                                    paragraphProperties = (paragraphProperties.Substring(0, replaceEnd) + (output.PlainTextListSize + paragraphProperties.Substring((endTag + 0))));
                                }
                            }
                            else {
                                int fontPos = paragraphProperties.IndexOf("</w:rPr>");
                                if (section.UseLocalPlainTextSettings) {
                                    paragraphProperties = paragraphProperties.Insert(fontPos, ("<w:sz w:val=\"" + (section.PlainTextListSize + "\" />")));
                                }
                                else {
                                    paragraphProperties = paragraphProperties.Insert(fontPos, ("<w:sz w:val=\"" + (output.PlainTextListSize + "\" />")));
                                }
                            }
                            int replaceFontCs = paragraphProperties.IndexOf("<w:szCs w:val=");
                            if ((replaceFontCs > 0)) {
                                int replaceEnd = (paragraphProperties.IndexOf('"', replaceFontCs) + 1);
                                int endTag = paragraphProperties.IndexOf('"', replaceEnd);
                                if (section.UseLocalPlainTextSettings) {
                                    paragraphProperties = (paragraphProperties.Substring(0, replaceEnd) + (section.PlainTextListSize + paragraphProperties.Substring((endTag + 0))));
                                }
                                else {
                                    paragraphProperties = (paragraphProperties.Substring(0, replaceEnd) + (output.PlainTextListSize + paragraphProperties.Substring((endTag + 0))));
                                }
                            }
                            else {
                                int fontPos = paragraphProperties.IndexOf("</w:rPr>");
                                if (section.UseLocalPlainTextSettings) {
                                    paragraphProperties = paragraphProperties.Insert(fontPos, ("<w:szCs w:val=\"" + (section.PlainTextListSize + "\" />")));
                                }
                                else {
                                    paragraphProperties = paragraphProperties.Insert(fontPos, ("<w:szCs w:val=\"" + (output.PlainTextListSize + "\" />")));
                                }
                            }
                        }
                    }
                    else {
                        // Need to create the rPr element
                        int startPos = paragraphProperties.IndexOf(">");
                        // Without run properties, a new <w:rPr> holding only the configured font
                        // and size is inserted after the run opener's first '>', so '<w:r>'
                        // becomes '<w:r><w:rPr>..</w:rPr>'.
                        string tRpr = "<w:rPr>";
                        if (section.UseLocalPlainTextSettings) {
                            if (!string.IsNullOrEmpty(section.PlainTextListFont)) {
                                tRpr = (tRpr + "<w:rFonts w:ascii=\"" + section.PlainTextListFont 
                                                + "\" w:hAnsi=\"" + section.PlainTextListFont 
                                                + "\" w:cs=\"" + section.PlainTextListFont + "\" />");
                            }
                            if (!string.IsNullOrEmpty(section.PlainTextListSize)) {
                                tRpr = (tRpr + ("<w:sz w:val=\"" 
                                            + (section.PlainTextListSize + "\" />")));
                                tRpr = (tRpr + ("<w:szCs w:val=\"" 
                                            + (section.PlainTextListSize + "\" />")));
                            }
                        }
                        else {
                            if (!string.IsNullOrEmpty(output.PlainTextListFont)) {
                                tRpr = (tRpr + "<w:rFonts w:ascii=\"" + output.PlainTextListFont 
                                                + "\" w:hAnsi=\"" + output.PlainTextListFont 
                                                + "\" w:cs=\"" + output.PlainTextListFont + "\" />");
                            }
                            if (!string.IsNullOrEmpty(output.PlainTextListSize)) {
                                tRpr = (tRpr + ("<w:sz w:val=\"" 
                                            + (output.PlainTextListSize + "\" />")));
                                tRpr = (tRpr + ("<w:szCs w:val=\"" 
                                            + (output.PlainTextListSize + "\" />")));
                            }
                        }
                        tRpr += "</w:rPr>";
                        paragraphProperties = paragraphProperties.Insert((startPos + 1), tRpr);
                    }
                }
            }
            // Need to create the code for the Body section templates
            Template newTemplate = new Template((section.Name + "_Body"));
            // The parameter list adds list and table counters to the section parameters. XSLT
            // leaves parameters a caller omits empty.
            newTemplate.AppendLine((("<xsl:template name=\"output_Section_" 
                            + (newTemplate.Name + "\">"))));
            newTemplate.AppendLine("<xsl:param name=\"Context\" />");
            newTemplate.AppendLine("<xsl:param name=\"SectionDepth\" />");
            newTemplate.AppendLine("<xsl:param name=\"Type\" />");
            newTemplate.AppendLine("<xsl:param name=\"ListDepth\" />");
            newTemplate.AppendLine("<xsl:param name=\"trNum\" />");
            newTemplate.AppendLine("<xsl:param name=\"tdNum\" />");
            newTemplate.AppendLine("<xsl:param name=\"trLast\" />");
            newTemplate.AppendLine("<xsl:param name=\"tdLast\" />");
            newTemplate.AppendLine("<xsl:param name=\"Filterless\" />");
            newTemplate.AppendLine("<xsl:param name=\"Format\" />");
            newTemplate.AppendLine("<xsl:param name=\"SectionIndex\" />");
            newTemplate.AppendLine("<xsl:param name=\"SectionPosition\" />");
            newTemplate.AppendLine("<xsl:param name=\"LastSection\" />");
            newTemplate.AppendLine("<xsl:param name=\"ParentLastSection\" />");
            newTemplate.AppendLine("<xsl:param name=\"ListItemIndex\" />");
            newTemplate.AppendLine("<xsl:param name=\"ListItemLast\" />");
            newTemplate.AppendLine("<xsl:choose>");
            // A paragraph writes every cda:content through bodyFormat, whose generated XSL reads
            // the current content node.
            newTemplate.AppendLine("<xsl:when test=\"$Type=\'paragraph\'\">");
            newTemplate.AppendLine("<xsl:for-each select=\"./cda:content\" >");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (bodyFormat + "]]></xsl:text>"))));
            newTemplate.AppendLine("</xsl:for-each>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:when test=\"$Type=\'list\'\">");
            newTemplate.AppendLine("<xsl:for-each select=\"./child::element()\">");
            newTemplate.AppendLine("<xsl:choose>");
            newTemplate.AppendLine("<xsl:when test=\"local-name()=\'paragraph\'\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            if ((section.ContainsFormattingTemplate("EnumerationFormat") != false)) {
                // Fills "<w:lvlText w:val=\"%1.%2.%3.%4\">" correctly
                Template enumFormat = section.GetFormattingTemplate("EnumerationFormat");
                bool plainTextInEnum = this.usePlainText(section);
                for (int z = 0; (z < enumFormat.LineCount); z++) {
                    if (((plainTextInEnum 
                                && enumFormat.GetLine(z).Equals("<xsl:for-each select=\"./cda:content\">")) 
                                != false)) {
                        newTemplate.AppendLine("<xsl:if test=\"position()=1\">");
                        newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        newTemplate.AppendLine(section.ListFormatting);
                        newTemplate.AppendLine("]]></xsl:text>");
                        if ((section.UseLocalPlainTextSettings != false)) {
                            newTemplate.AppendLine((("<xsl:call-template name=\"outputListIndents_" 
                                            + (section.Name + "\">"))));
                        }
                        else {
                            newTemplate.AppendLine("<xsl:call-template name=\"outputListIndents\">");
                        }
                        newTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
                        newTemplate.AppendLine("<xsl:with-param name=\"Count\" select=\"0\"/>");
                        newTemplate.AppendLine("</xsl:call-template>");
                        newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        newTemplate.AppendLine("<w:t xml:space=\"preserve\">");
                        if ((section.UseLocalPlainTextSettings != false)) {
                            if ((section.PlainTextListDefinitions.Count > 0)) {
                                for (int listNum = 0; (listNum < section.PlainTextListDefinitions.Count); listNum++) {
                                    newTemplate.AppendLine("]]></xsl:text>");
                                    newTemplate.AppendLine(("<xsl:if test=\"$ListDepth mod " + section.PlainTextListDefinitions.Count 
                                                    + " = " + listNum + " and position()=1\">"));
                                    if ((section.PlainTextListDefinitions[listNum].Type == listType.numbering)) {
                                        newTemplate.AppendLine("<xsl:value-of select=\"$ListItemIndex\"/>");
                                    }
                                    else if ((section.PlainTextListDefinitions[listNum].Type == listType.letters)) {
                                        newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letter\')\"/>");
                                    }
                                    else if ((section.PlainTextListDefinitions[listNum].Type == listType.lettersSmall)) {
                                        newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letterSmall\')\"/>");
                                    }
                                    else if ((section.PlainTextListDefinitions[listNum].Type == listType.roman)) {
                                        newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'roman\')\"/>");
                                    }
                                    else if ((section.PlainTextListDefinitions[listNum].Type == listType.romanSmall)) {
                                        newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'romanSmall\')\"/>");
                                    }
                                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    newTemplate.AppendLine(section.PlainTextListDefinitions[listNum].Suffix);
                                    newTemplate.AppendLine("]]></xsl:text>");
                                    newTemplate.AppendLine("</xsl:if>");
                                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                }
                            }
                        }
                        else if ((output.PlainTextListDefinitions.Count > 0)) {
                            for (int listNum = 0; (listNum < output.PlainTextListDefinitions.Count); listNum++) {
                                newTemplate.AppendLine("]]></xsl:text>");
                                newTemplate.AppendLine(("<xsl:if test=\"$ListDepth mod " + output.PlainTextListDefinitions.Count 
                                                + " = " + listNum + " and position()=1\">"));
                                if ((output.PlainTextListDefinitions[listNum].Type == listType.numbering)) {
                                    newTemplate.AppendLine("<xsl:value-of select=\"$ListItemIndex\"/>");
                                }
                                else if ((output.PlainTextListDefinitions[listNum].Type == listType.letters)) {
                                    newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letter\')\"/>");
                                }
                                else if ((output.PlainTextListDefinitions[listNum].Type == listType.lettersSmall)) {
                                    newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letterSmall\')\"/>");
                                }
                                else if ((output.PlainTextListDefinitions[listNum].Type == listType.roman)) {
                                    newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'roman\')\"/>");
                                }
                                else if ((output.PlainTextListDefinitions[listNum].Type == listType.romanSmall)) {
                                    newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'romanSmall\')\"/>");
                                }
                                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                newTemplate.AppendLine(output.PlainTextListDefinitions[listNum].Suffix);
                                newTemplate.AppendLine("]]></xsl:text>");
                                newTemplate.AppendLine("</xsl:if>");
                                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            }
                        }
                        newTemplate.AppendLine("</w:t></w:r>");
                        newTemplate.AppendLine("]]></xsl:text>");
                        newTemplate.AppendLine("</xsl:if>");
                        newTemplate.AppendLine(enumFormat.GetLine(z));
                    }
                    else if (((plainTextInEnum == false) 
                                && enumFormat.GetLine(z).Equals("<w:numPr>"))) {
                        // Case for if there are plain text lists but they want unnumbered lists
                        newTemplate.AppendLine("]]></xsl:text>");
                        newTemplate.AppendLine("<xsl:if test=\"position()=1\">");
                        newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        newTemplate.AppendLine(enumFormat.GetLine(z));
                    }
                    else if (((plainTextInEnum == false) 
                                && enumFormat.GetLine(z).Equals("</w:numPr>"))) {
                        newTemplate.AppendLine(enumFormat.GetLine(z));
                        newTemplate.AppendLine("]]></xsl:text>");
                        newTemplate.AppendLine("</xsl:if>");
                        newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    }
                    else if (enumFormat.GetLine(z).StartsWith("</w:p>")) {
                        if ((output.AdditionalParagraphAsLinebreak && (linebreaks > 1))) {
                            // Need to write the additional empty paragraphs this way to deal with spacing before and after the section.
                            newTemplate.AppendLine("]]></xsl:text>");
                            newTemplate.AppendLine("<xsl:if test=\"not($ListItemIndex = $ListItemLast) or $ListDepth > 0\">");
                            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            for (int num = 1; (num < linebreaks); num++) {
                                newTemplate.AppendLine("<w:r><w:br/></w:r>");
                            }
                            newTemplate.AppendLine("]]></xsl:text>");
                            newTemplate.AppendLine("</xsl:if>");
                            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }
                        newTemplate.AppendLine("</w:p>");
                        if ((output.AdditionalParagraphAsLinebreak == false && linebreaks > 1)) {
                            // Need to write the additional empty paragraphs this way to deal with spacing before and after the section.
                            newTemplate.AppendLine("]]></xsl:text>");
                            newTemplate.AppendLine("<xsl:if test=\"not($ListItemIndex = $ListItemLast) or $ListDepth > 0\">");
                            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            for (int num = 1; (num < linebreaks); num++) {
                                newTemplate.AppendLine((section.BodyParaProperties + "</w:p>"));
                            }
                            newTemplate.AppendLine("]]></xsl:text>");
                            newTemplate.AppendLine("</xsl:if>");
                            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }
                    }
                    else {
                        newTemplate.AppendLine(enumFormat.GetLine(z));
                    }
                }
            }
            else {
                // Use the default Enumeration strings with the body paragraph properties as part of the list formatting
                string tempListFormat = section.ListFormatting;
                int posInd = tempListFormat.IndexOf("<w:ind");
                if ((posInd > 0)) {
                    int posIndEnd = tempListFormat.IndexOf("/>", posInd);
                    tempListFormat = (tempListFormat.Substring(0, posInd) + tempListFormat.Substring((posIndEnd + 2)));
                }
                newTemplate.AppendLine(tempListFormat);
                newTemplate.AppendLine("]]></xsl:text>");
                newTemplate.AppendLine("<xsl:if test=\"position()=1\">");
                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                newTemplate.AppendLine("<w:pPr>");
                if ((((section.UseLocalPlainTextSettings && (section.PlainTextListDefinitions.Count == 0)) 
                            || (section.UseLocalPlainTextSettings == false && output.PlainTextListDefinitions.Count == 0)) 
                            != false)) {
                    newTemplate.AppendLine("<w:pStyle w:val=\"ListParagraph\"/>");
                    newTemplate.AppendLine("<w:numPr>");
                    newTemplate.AppendLine("<w:ilvl w:val=\"]]></xsl:text><xsl:value-of select=\"$ListDepth\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[\"/>");
                    string number = ("<w:numId w:val=\"" 
                                + (section.DefaultListIndex + "\""));
                    number = (number + " itemIndex=\"]]></xsl:text>");
                    number = (number + ("<xsl:value-of select=\"$ListItemIndex\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                                + "\" sectionIndex=\"]]></xsl:text>"));
                    number = (number + ("<xsl:value-of select=\"$SectionIndex\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                                + "\" continue=\""));
                    number = (number + (section.GetAttribute("continualNumbering") + "\" />"));
                    newTemplate.AppendLine(number);
                    newTemplate.AppendLine("</w:numPr>");
                }
                newTemplate.AppendLine("</w:pPr>");
                if ((this.usePlainText(section) != false)) {
                    newTemplate.AppendLine(paragraphProperties);
                    newTemplate.AppendLine("]]></xsl:text>");
                    if ((section.UseLocalPlainTextSettings != false)) {
                        newTemplate.AppendLine("<xsl:call-template name=\"outputListIndents_" + section.Name + "\">");
                    }
                    else {
                        newTemplate.AppendLine("<xsl:call-template name=\"outputListIndents\">");
                    }
                    newTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
                    newTemplate.AppendLine("<xsl:with-param name=\"Count\" select=\"0\"/>");
                    newTemplate.AppendLine("</xsl:call-template>");
                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    newTemplate.AppendLine("<w:t xml:space=\"preserve\">");
                    newTemplate.AppendLine("]]></xsl:text>");
                    if ((section.UseLocalPlainTextSettings != false)) {
                        for (int num = 0; (num < section.PlainTextListDefinitions.Count); num++) {
                            newTemplate.AppendLine(("<xsl:if test=\"$ListDepth mod " + section.PlainTextListDefinitions.Count 
                                            + " = " + num + "\">"));
                            if ((section.PlainTextListDefinitions[num].Type == listType.numbering)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"$ListItemIndex\"/>");
                            }
                            else if ((section.PlainTextListDefinitions[num].Type == listType.letters)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letter\')\"/>");
                            }
                            else if ((section.PlainTextListDefinitions[num].Type == listType.lettersSmall)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letterSmall\')\"/>");
                            }
                            else if ((section.PlainTextListDefinitions[num].Type == listType.roman)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'roman\')\"/>");
                            }
                            else if ((section.PlainTextListDefinitions[num].Type == listType.romanSmall)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'romanSmall\')\"/>");
                            }
                            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            newTemplate.AppendLine(section.PlainTextListDefinitions[num].Suffix);
                            newTemplate.AppendLine("</w:t></w:r>");
                            newTemplate.AppendLine("]]></xsl:text>");
                            newTemplate.AppendLine("</xsl:if>");
                        }
                    }
                    else {
                        for (int num = 0; (num < output.PlainTextListDefinitions.Count); num++) {
                            newTemplate.AppendLine(("<xsl:if test=\"$ListDepth mod " + output.PlainTextListDefinitions.Count 
                                            + " = " + num + "\">"));
                            if ((output.PlainTextListDefinitions[num].Type == listType.numbering)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"$ListItemIndex\"/>");
                            }
                            else if ((output.PlainTextListDefinitions[num].Type == listType.letters)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letter\')\"/>");
                            }
                            else if ((output.PlainTextListDefinitions[num].Type == listType.lettersSmall)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'letterSmall\')\"/>");
                            }
                            else if ((output.PlainTextListDefinitions[num].Type == listType.roman)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'roman\')\"/>");
                            }
                            else if ((output.PlainTextListDefinitions[num].Type == listType.romanSmall)) {
                                newTemplate.AppendLine("<xsl:value-of select=\"mm:outputListItem($ListItemIndex, \'romanSmall\')\"/>");
                            }
                            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            newTemplate.AppendLine(output.PlainTextListDefinitions[num].Suffix);
                            newTemplate.AppendLine("</w:t></w:r>");
                            newTemplate.AppendLine("]]></xsl:text>");
                            newTemplate.AppendLine("</xsl:if>");
                        }
                    }
                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                newTemplate.AppendLine("]]></xsl:text>");
                newTemplate.AppendLine("</xsl:if>");
                newTemplate.AppendLine("<xsl:for-each select=\"./cda:content\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                newTemplate.AppendLine(paragraphProperties);
                newTemplate.AppendLine("<w:rPr>]]></xsl:text>");
                newTemplate.AppendLine("<xsl:variable name=\"styleCode\" select=\"concat(\' \', upper-case(./@styleCode), \' \')\" />");
                newTemplate.AppendLine("<xsl:if test=\"contains($styleCode, \' BOLD \')\" >");
                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:b/>]]></xsl:text>");
                newTemplate.AppendLine("</xsl:if>");
                newTemplate.AppendLine("<xsl:if test=\"contains($styleCode, \' ITALIC \')\" >");
                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:i/>]]></xsl:text>");
                newTemplate.AppendLine("</xsl:if>");
                newTemplate.AppendLine("<xsl:if test=\"contains($styleCode, \' UNDERLINE \')\" >");
                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:u w:val=\"single\"/>]]></xsl:text>");
                newTemplate.AppendLine("</xsl:if>");
                newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:rPr><w:t xml:space=\"preserve\">]]></xsl:text>");
                newTemplate.AppendLine("<xsl:if test=\"not(contains($styleCode, \' HIDDEN \') or contains($styleCode, \' BOOKMARK \'))\" >");
                newTemplate.AppendLine("<xsl:call-template name=\"outputText\">");
                newTemplate.AppendLine("<xsl:with-param name=\"text\" select=\".\"/>");
                newTemplate.AppendLine("</xsl:call-template>");
                newTemplate.AppendLine("</xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                newTemplate.AppendLine("</w:t>");
                newTemplate.AppendLine("</w:r>]]></xsl:text>");
                newTemplate.AppendLine("</xsl:for-each><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                if ((output.AdditionalParagraphAsLinebreak && (linebreaks > 1))) {
                    newTemplate.AppendLine("]]></xsl:text>");
                    newTemplate.AppendLine("<xsl:if test=\"not($ListItemIndex = $ListItemLast) or $ListDepth > 0\">");
                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    for (int num = 1; (num < linebreaks); num++) {
                        newTemplate.AppendLine("<w:r><w:br/></w:r>");
                    }
                    newTemplate.AppendLine("]]></xsl:text>");
                    newTemplate.AppendLine("</xsl:if>");
                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                newTemplate.AppendLine("</w:p>");
                if ((output.AdditionalParagraphAsLinebreak == false && linebreaks > 1)) {
                    newTemplate.AppendLine("]]></xsl:text>");
                    newTemplate.AppendLine("<xsl:if test=\"not($ListItemIndex = $ListItemLast) or $ListDepth > 0\">");
                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    for (int num = 1; (num < linebreaks); num++) {
                        newTemplate.AppendLine((section.BodyParaProperties + "</w:p>"));
                    }
                    newTemplate.AppendLine("]]></xsl:text>");
                    newTemplate.AppendLine("</xsl:if>");
                    newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
            }
            // Add the closing tags to each item in the section
            newTemplate.AppendLine("]]></xsl:text>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:when test=\"local-name()=\'list\'\">");
            newTemplate.AppendLine("<xsl:if test=\"position()=1\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            if ((section.ContainsFormattingTemplate("EnumerationFormat") != false)) {
                // Fills "<w:lvlText w:val=\"%1.%2.%3.%4\">" correctly
                Template table = section.GetFormattingTemplate("EnumerationFormat");
                for (int z = 0; (z < table.LineCount); z++) {
                    newTemplate.AppendLine(table.GetLine(z));
                    if ((table.GetLine(z).StartsWith("<w:t ") 
                                || table.GetLine(z).Equals("<w:t>"))) {
                        // Adds the enumeration indicator in raw xml words at the beginning of an ordered list. Surrounded in post process by a choose
                        newTemplate.AppendLine(" ");
                    }
                }
            }
            else {
                // Use the default Enumeration strings
                newTemplate.AppendLine(section.ListFormatting);
                newTemplate.AppendLine("<w:pPr>");
                newTemplate.AppendLine("<w:pStyle w:val=\"ListParagraph\"/>");
                newTemplate.AppendLine("<w:numPr>");
                newTemplate.AppendLine("<w:ilvl w:val=\"]]></xsl:text><xsl:value-of select=\"$ListDepth\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[\"/>");
                newTemplate.AppendLine((("<w:numId w:val=\"" 
                                + (section.DefaultListIndex + "\"/>"))));
                newTemplate.AppendLine("</w:numPr>");
                newTemplate.AppendLine("</w:pPr>");
                newTemplate.AppendLine("<w:r>");
                newTemplate.AppendLine("<w:t xml:space=\"preserve\"> ");
                newTemplate.AppendLine("</w:t>");
                newTemplate.AppendLine("</w:r>");
                newTemplate.AppendLine("</w:p>");
            }
            newTemplate.AppendLine("]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:call-template name=\"List\">");
            newTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterTitle\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterCode\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Type\" select=\"\'list\'\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            newTemplate.AppendLine("</xsl:call-template>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:otherwise> <!-- table -->");
            newTemplate.AppendLine("<xsl:if test=\"position()=1\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            if ((section.ContainsFormattingTemplate("EnumerationFormat") != false)) {
                // Fills "<w:lvlText w:val=\"%1.%2.%3.%4\">" correctly
                Template table = section.GetFormattingTemplate("EnumerationFormat");
                for (int z = 0; (z < table.LineCount); z++) {
                    newTemplate.AppendLine(table.GetLine(z));
                    if ((table.GetLine(z).StartsWith("<w:t") 
                                || table.GetLine(z).Equals("<w:t>"))) {
                        newTemplate.AppendLine(" ");
                    }
                }
            }
            else {
                // Use the default Enumeration strings
                newTemplate.AppendLine("<w:p>");
                newTemplate.AppendLine("<w:pPr>");
                newTemplate.AppendLine("<w:pStyle w:val=\"ListParagraph\"/>");
                newTemplate.AppendLine("<w:numPr>");
                newTemplate.AppendLine("<w:ilvl w:val=\"]]></xsl:text><xsl:value-of select=\"$ListDepth\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[\"/>");
                newTemplate.AppendLine((("<w:numId w:val=\"" 
                                + (section.DefaultListIndex + "\"/>"))));
                newTemplate.AppendLine("</w:numPr>");
                newTemplate.AppendLine("</w:pPr>");
                newTemplate.AppendLine("<w:r>");
                newTemplate.AppendLine("<w:t xml:space=\"preserve\"> ");
                newTemplate.AppendLine("</w:t>");
                newTemplate.AppendLine("</w:r>");
                newTemplate.AppendLine("</w:p>");
            }
            newTemplate.AppendLine("]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:call-template name=\"Table\">");
            newTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterTitle\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterCode\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Type\" select=\"\'table\'\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            newTemplate.AppendLine("</xsl:call-template>");
            newTemplate.AppendLine("</xsl:otherwise>");
            newTemplate.AppendLine("</xsl:choose>");
            newTemplate.AppendLine("</xsl:for-each>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:when test=\"$Type=\'table\'\">");
            newTemplate.AppendLine("<xsl:if test=\"$trNum=1 and $tdNum=1\">");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (section.TableProperties + "]]></xsl:text>"))));
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:if test=\"$tdNum=1\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:tr>]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:tc>]]></xsl:text>");
            newTemplate.AppendLine("<xsl:variable name=\"colSpan\">");
            newTemplate.AppendLine("<xsl:choose>");
            newTemplate.AppendLine("<xsl:when test=\"number(./@colspan) &gt; 0\">");
            newTemplate.AppendLine("<xsl:value-of select=\"number(./@colspan)\"/>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:otherwise>");
            newTemplate.AppendLine("<xsl:value-of select=\"1\"/>");
            newTemplate.AppendLine("</xsl:otherwise>");
            newTemplate.AppendLine("</xsl:choose>");
            newTemplate.AppendLine("</xsl:variable>");
            newTemplate.AppendLine("<xsl:if test=\"$colSpan &gt; 1\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            newTemplate.AppendLine("<w:tcPr>");
            newTemplate.AppendLine("<w:gridSpan w:val=\"");
            newTemplate.AppendLine("]]></xsl:text>");
            newTemplate.AppendLine("<xsl:value-of select=\"$colSpan\"/>");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            newTemplate.AppendLine("\"/>");
            newTemplate.AppendLine("</w:tcPr>");
            newTemplate.AppendLine("]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:if test=\"count(./child::element()) = 0\">");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (section.BodyParaProperties + "</w:p>]]></xsl:text>"))));
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:for-each select=\"./child::element()\">");
            newTemplate.AppendLine("<xsl:choose>");
            newTemplate.AppendLine("<xsl:when test=\"local-name()=\'content\'\">");
            newTemplate.AppendLine("<xsl:if test=\"position()=1 or not(preceding-sibling::element()[1]/local-name() = \'content\')\">");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (section.BodyParaProperties + "]]></xsl:text>"))));
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (bodyFormat + "]]></xsl:text>"))));
            newTemplate.AppendLine("<xsl:if test=\"position()=last() or not(following-sibling::element()[1]/local-name() = \'content\')\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:p>]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:when test=\"local-name()=\'paragraph\'\">");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (section.BodyParaProperties + "]]></xsl:text>"))));
            newTemplate.AppendLine("<xsl:for-each select=\"cda:content\">");
            newTemplate.AppendLine((("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" 
                            + (bodyFormat + "]]></xsl:text>"))));
            newTemplate.AppendLine("</xsl:for-each>");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:p>]]></xsl:text>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:when test=\"local-name()=\'list\'\">");
            newTemplate.AppendLine("<xsl:call-template name=\"List\">");
            newTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterTitle\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterCode\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Type\" select=\"\'list\'\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            newTemplate.AppendLine("</xsl:call-template>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("<xsl:otherwise> <!-- table -->");
            newTemplate.AppendLine("<xsl:call-template name=\"Table\">");
            newTemplate.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterTitle\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine((("<xsl:with-param name=\"FilterCode\" select=\"\'" 
                            + (sectionFilter + "\'\"/>"))));
            newTemplate.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Type\" select=\"\'table\'\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            newTemplate.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            newTemplate.AppendLine("</xsl:call-template>");
            newTemplate.AppendLine("</xsl:otherwise>");
            newTemplate.AppendLine("</xsl:choose>");
            newTemplate.AppendLine("</xsl:for-each>");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:tc>]]></xsl:text>");
            newTemplate.AppendLine("<xsl:if test=\"$tdLast\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:tr>]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("<xsl:if test=\"$trLast and $tdLast\">");
            newTemplate.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:tbl>]]></xsl:text>");
            newTemplate.AppendLine("</xsl:if>");
            newTemplate.AppendLine("</xsl:when>");
            newTemplate.AppendLine("</xsl:choose>");
            newTemplate.AppendLine("</xsl:template>");
            output.AddTemplate(newTemplate);
        }

        private static string InsertParagraphConds(string text, int SectionDepth) {
            string insertStuff = ("]]></xsl:text><xsl:if test=\"$SectionDepth=" 
                            + (SectionDepth + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA["));
            string secondaryPart = "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
            int totalLength = (insertStuff.Length + secondaryPart.Length);
            string returnString = text.Replace("</w:p>", ((insertStuff 
                            + ("</w:p>" + secondaryPart))));
            int search = 0;
            while ((search > -1)) {
                int nextP = returnString.IndexOf("<w:p", search);
                if ((nextP > -1)) {
                    int pSearch = returnString.IndexOf("<w:r ", nextP);
                    if ((pSearch < 0)) {
                        pSearch = returnString.IndexOf("<w:r>", nextP);
                    }
                    if ((pSearch < 0)) {
                        pSearch = returnString.IndexOf("</w:pPr>", nextP);
                        if ((pSearch > 0)) {
                            pSearch = (pSearch + "</w:pPr>".Length);
                        }
                    }
                    if ((pSearch < 0)) {
                        pSearch = (returnString.IndexOf(">", nextP) + 1);
                    }
                    if ((pSearch > 0)) {
                        returnString = returnString.Insert(pSearch, secondaryPart);
                        returnString = returnString.Insert(nextP, insertStuff);
                    }
                    search = (pSearch + totalLength);
                }
                else {
                    break;
                }
            }
            return returnString;
        }
    }
}
