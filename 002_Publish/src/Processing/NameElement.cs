/*
 * Turns an Author, Patient or RelatedEntity element of the input XML into a named XSL template and
 * hands it to the output. The reader is consumed up to the element's own closing name. Ordinary
 * nodes are copied as text inside CDATA blocks, while each Name or Address child becomes a
 * separate formatting template that a placeholder line points to. The shared template field then
 * passes through a fixed sequence of rewrites: base ones, local priority formatting and, for
 * RelatedEntity, a loop template over participants. The order matters because later steps read
 * lines and placeholders that earlier ones wrote.
 */
using System;
using System.Linq;
using System.Xml;

namespace Publish.Processing
{
    class NameElement : Element
    {
        internal NameElement(XmlReader reader, Output output, string uniqueNum, string elementName)
            : base(reader, output, uniqueNum, elementName)
        {
        }

        /// <summary>
        /// Dispatches on the element name the reader is positioned on; for any other name no
        /// template is built here, and the template field is added as it stands.
        /// </summary>
        internal override XmlReader Process()
        {
            switch (xmlReader.LocalName)
            {
                case "Author":
                    ProcessAuthor();
                    break;
                case "Patient":
                    ProcessPatient();
                    break;
                case "RelatedEntity":
                    ProcessRelatedEntity();
                    break;
                default:
                    break;
            }
            output.AddTemplate(template);
            return xmlReader;
        }

        /// <summary>
        /// Reads the xmlDocument and outputs a valid xsl:template.
        /// Processes the xml until the author element ends.
        /// </summary>
        private void ProcessAuthor()
        {
            // buildOutterTemplate must run first: it consumes the reader and creates the template
            // and its Name/Address formatting templates, which every following step rewrites.
            buildOutterTemplate();
            template = ApplyXslPrePostConditionals(template);
            template = ApplyCdaXslValues(template);
            // ApplyPriorityFormatting wraps the direct Name/Address templates, while
            // ApplyDefaultText rewrites their children, so the two steps work on different levels
            // of the template tree.
            template = ApplyPriorityFormatting(template);
            template = ApplyDefaultText(template);
            template = ApplyXslVariables(template);
        }

        /// <summary>
        /// Reads the xmlDocument and outputs a valid xsl:template.
        /// Processes the xml until the patient element ends.
        /// </summary>
        private void ProcessPatient()
        {
            // Same pipeline as for Author.
            buildOutterTemplate();
            template = ApplyXslPrePostConditionals(template);
            template = ApplyCdaXslValues(template);

            template = ApplyPriorityFormatting(template);
            template = ApplyDefaultText(template);
            template = ApplyXslVariables(template);
        }

        /// <summary>
        /// Reads the xmlDocument and outputs a valid xsl:template.
        /// Processes the xml until the RelatedEntity element ends.
        /// </summary>
        private void ProcessRelatedEntity()
        {
            buildOutterTemplate();
            template = ApplyXslPrePostConditionals(template);
            template = ApplyCdaXslValues(template);
            template = ApplyPriorityFormatting(template);
            template = ApplyDefaultText(template);
            template = ApplyXslVariables(template);
            // Appends a second xsl:template after the closing tag that buildOutterTemplate wrote
            // for the main one.
            template = ApplyRELoopTemplate(template);
        }

        /// <summary>
        /// Reads all the Name and Address elements and places them in the subtemplates.
        /// </summary>
        private void buildOutterTemplate()
        {
            // The name joins the element name and the unique number with an underscore, so
            // repeated elements of the same kind yield distinct template names.
            template = new Template(elementName + "_" + uniqueNum);
            template.AppendLine("<xsl:template name=\"" + template.Name + "\"><xsl:param name=\"Context\" />");
            // Literal WordprocessingML is emitted unescaped inside CDATA; each Name/Address insert
            // closes this block and reopens it afterwards.
            template.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            ReadAttributesInto(template);
            // Reading stops after the node whose local name equals elementName, which is the
            // closing tag when the reader starts on the opening one; if the input ends first, the
            // loop ends when Read returns false.
            while (xmlReader.Read()) //authorname read
            {
                if (Tools.IsPresentsTag(xmlReader))
                {
                    #region /cda:Name /cda:Address
                    if (xmlReader.LocalName.Equals("Name") || xmlReader.LocalName.Equals("Address"))
                    {
                        template.AppendLine("]]></xsl:text>");
                        Template tempTemplate = buildTemplate();
                        tempTemplate = ApplyCdaXslValues(tempTemplate);
                        // A one-line subtemplate holds a bare value, so it is wrapped in run/text
                        // tags that match the context where its placeholder lands.
                        if (tempTemplate.LineCount == 1)
                        {
                            // LineCount - 2 skips the "]]></xsl:text>" just appended and gives the
                            // last literal line before the placeholder. For example, "<w:p>" means
                            // the value sits outside any run, so both <w:r> and <w:t> are added,
                            // while after "<w:r ...>" only <w:t> is needed.
                            string formattingLine = template.GetLine(template.LineCount - 2);
                            if (formattingLine.StartsWith("</w:r") || formattingLine.StartsWith("<w:p"))
                            {
                                tempTemplate.InsertLine(0, "<w:r>");
                                tempTemplate.InsertLine(1, "<w:t xml:space=\"preserve\">");
                                // The placeholder line marks where the subtemplate is substituted;
                                // later steps find it by this prefix plus the subtemplate name.
                                template.AppendLine("***FORMAT GOES HERE***" + tempTemplate.Name);
                                tempTemplate.AppendLine("</w:t>");
                                tempTemplate.AppendLine("</w:r>");
                            }
                            else if (formattingLine.StartsWith("<w:r"))
                            {
                                tempTemplate.InsertLine(0, "<w:t xml:space=\"preserve\">");
                                template.AppendLine("***FORMAT GOES HERE***" + tempTemplate.Name);
                                tempTemplate.AppendLine("</w:t>");
                            }
                            else
                                template.AppendLine("***FORMAT GOES HERE***" + tempTemplate.Name);
                        }
                        else
                            template.AppendLine("***FORMAT GOES HERE***" + tempTemplate.Name);
                        // Registering lets later steps look up the subtemplate by the name that
                        // follows the placeholder prefix.
                        template.AddFormattingTemplate(tempTemplate);
                        // ApplyPriorityFormatting reads this parent link to build its variable and
                        // flat tests from the parent and child names.
                        tempTemplate.ParentTemplate = template;
                        template.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    }
                    #endregion
                }
                else
                {
                    // Nodes other than recognised Name/Address tags are serialized by
                    // Tools.GenerateXmlLine; a null result adds nothing.
                    string xmlLine = Tools.GenerateXmlLine(xmlReader);
                    if (xmlLine != null)
                        template.AppendLine(xmlLine);
                }
                if (xmlReader.LocalName.Equals(this.elementName))
                    break;
            }
            // Closes the CDATA text opened last and the xsl:template itself.
            template.AppendLine("]]></xsl:text></xsl:template>");
        }

        /// <summary>
        /// Populates the formatting template with the values from the XML.
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        protected override Template ApplyXslVariables(Template temp)
        {
            // Uses the template field rather than temp; in the Process pipelines both are the same
            // object, so each Name/Address template gets the base variable rewrite before the
            // outer template does.
            for (int i = 0; i < template.FormattingTemplateCount; i++)
            {
                template.UpdateFormattingTemplate(i, base.ApplyXslVariables(template.GetFormattingTemplate(i)));
            }
            return base.ApplyXslVariables(temp);
        }

        //This assumes there is a child template that contains an attribute and no other child templates.
        /// <summary>
        /// Takes the value of the attribute defaultText and moves it.
        /// Example: <cda:PEDANTIC defaultText="yes"/>
        /// ends up
        /// <xsl:when <cda:PEDANTIC />>yes</xsl:when>
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        protected override Template ApplyDefaultText(Template temp)
        {
            if (this.elementName == null)
                throw new ArgumentNullException("Element Name cannot be null");


            // Works two levels down: on the children of each Name/Address template, such as the
            // individual name-part or address-line formats.
            for (int i = 0; i < temp.FormattingTemplateCount; i++)
            {
                Template formatTemplate = temp.GetFormattingTemplate(i);
                for (int j = 0; j < formatTemplate.FormattingTemplateCount; j++)
                {
                    Template subFormatTemplate = formatTemplate.GetFormattingTemplate(j);
                    if (subFormatTemplate.ContainsAttribute("defaultText"))
                    {
                        string defaultText = subFormatTemplate.GetAttribute("defaultText");
                        if (defaultText!= null && !defaultText.Equals(""))
                        {
                            // After this insert and the next one, the subtemplate opens an
                            // xsl:choose whose first branch is the conditional built from the
                            // cleaned outer and subtemplate names.
                            subFormatTemplate.InsertXslConditionalAt(0, CleanElementName(template.Name), CleanElementName(subFormatTemplate.Name), true);
                            subFormatTemplate.InsertLine(0, "]]></xsl:text><xsl:choose>");
                            subFormatTemplate.AppendLine("]]></xsl:text></xsl:when><xsl:otherwise><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            for (int l = subFormatTemplate.LineCount - 1, k = 2; k < l; k++)
                            {
                                if (subFormatTemplate.GetLine(k).Contains("<xsl:value-of"))
                                    subFormatTemplate.AppendLine(defaultText);
                                else
                                    subFormatTemplate.AppendLine(subFormatTemplate.GetLine(k));
                            }
                            subFormatTemplate.AppendLine("]]></xsl:text></xsl:otherwise></xsl:choose><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Applies the priority formatting that looks for a 
        /// value in the XmlDocument, it outputs that, else it outputs the defaultText.
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        private Template ApplyPriorityFormatting(Template temp)
        {
            // Each Name/Address template becomes an xsl:choose. Its first branch is the full
            // formatted body, used when the parent+name variable is true. The second is a flat
            // single-run rendering, used when the Xsl.Conditional.GetFlat test holds. An otherwise
            // branch is added only in some cases.
            for (int i = 0; i < temp.FormattingTemplateCount; i++)
            {
                Template formatTemplate = temp.GetFormattingTemplate(i);
                string formatTemplateName = CleanElementName(formatTemplate.Name);
                string formatTemplateParentName = CleanElementName(formatTemplate.ParentTemplate.Name);
                int fallbackAt = 0;

                if (temp.GetLine(temp.FindLineContaining("***FORMAT GOES HERE***" + formatTemplateName) - 1).EndsWith("]]></xsl:text>")) { //If the ***FORMAT GOES HERE*** also has the text tag on the same line, then dont worry about it.
                    formatTemplate.InsertLine(0, "<xsl:choose>");
                } else {
                    formatTemplate.InsertLine(0, "]]></xsl:text><xsl:choose>");
                }
                formatTemplate.InsertLine(1, "<xsl:when test=\"$" + formatTemplateParentName + formatTemplateName + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");

                fallbackAt = formatTemplate.LineCount;

                formatTemplate.AppendLine("]]></xsl:text></xsl:when>");



                formatTemplate.AppendLine("<xsl:when test=\"" + Xsl.Conditional.GetFlat(formatTemplateParentName+formatTemplateName) +
                    "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");

                Template nameFormats = null;

                // The first existing sub-format in this fixed order supplies the formatting for
                // the flat rendering: name parts for Name, address lines for anything else.
                if (formatTemplateName.Equals("Name"))
                {
                    nameFormats = formatTemplate.GetFormattingTemplate("LastFormat");

                    if (nameFormats == null)
                    {
                        nameFormats = formatTemplate.GetFormattingTemplate("FirstFormat");
                        if (nameFormats == null)
                        {
                            nameFormats = formatTemplate.GetFormattingTemplate("MiddleFormat");
                            if (nameFormats == null)
                            {
                                nameFormats = formatTemplate.GetFormattingTemplate("PrefixFormat");
                                if (nameFormats == null)
                                    nameFormats = formatTemplate.GetFormattingTemplate("SuffixFormat");
                            }
                        }
                    }
                }
                else
                {
                    nameFormats = formatTemplate.GetFormattingTemplate("Line1Format");
                    if (nameFormats == null)
                    {
                        nameFormats = formatTemplate.GetFormattingTemplate("Line2Format");
                        if (nameFormats == null)
                        {
                            nameFormats = formatTemplate.GetFormattingTemplate("CityFormat");
                            if (nameFormats == null)
                            {
                                nameFormats = formatTemplate.GetFormattingTemplate("StateFormat");
                                if (nameFormats == null)
                                    nameFormats = formatTemplate.GetFormattingTemplate("ZipFormat");
                            }
                        }
                    }
                }
                Template lastFormatting = null;
                // Paragraph properties come from that sub-format if it has a paragraph line.
                // Otherwise the body is searched backwards from its placeholder, both for a
                // literal paragraph and inside the templates of earlier placeholders.
                int paragraphFormatPosistion = nameFormats.FindLineContaining("<w:p>");
                if (paragraphFormatPosistion < 0)
                {
                    paragraphFormatPosistion = nameFormats.FindLineContaining("<w:p ");
                }
                if (paragraphFormatPosistion >= 0)
                {
                    lastFormatting = nameFormats;
                }
                else
                {
                    int placeholder = formatTemplate.FindLineContaining("***FORMAT GOES HERE***" + nameFormats.Name);
                    for (int j = placeholder; j > 0; j--)
                    {
                        string line = formatTemplate.GetLine(j);
                        if (line.Equals("<w:p>") || line.StartsWith("<w:p ")) {
                            paragraphFormatPosistion = j;
                            lastFormatting = formatTemplate;
                            break;
                        }
                        else if (line.StartsWith("***FORMAT GOES HERE***"))
                        {
                            String placedFormatTemplate = line.Substring("***FORMAT GOES HERE***".Length);
                            Template placedFormatTemplateTemplate = formatTemplate.GetFormattingTemplate(placedFormatTemplate);
                            for (int k = placedFormatTemplateTemplate.LineCount - 1; k > 0; k--)
                            {
                                string paragraphLine = placedFormatTemplateTemplate.GetLine(k);
                                if (paragraphLine.Equals("<w:p>") || paragraphLine.StartsWith("<w:p "))
                                {
                                    paragraphFormatPosistion = k;
                                    lastFormatting = placedFormatTemplateTemplate;
                                    break;
                                }
                            }
                            if (lastFormatting != null)
                            {
                                break;
                            }
                        }
                    }
                }
                if (paragraphFormatPosistion > -1)
                { //then it has a paragraph format
                    // Copies the paragraph start and its properties, stopping at the first run,
                    // placeholder or text-block close so that no content is copied.
                    for (int j = paragraphFormatPosistion; j < lastFormatting.LineCount; j++)
                    {

                        if (lastFormatting.GetLine(j).StartsWith("<w:r ") ||
                            lastFormatting.GetLine(j).Equals("<w:r>") ||
                            lastFormatting.GetLine(j).StartsWith("***FORMAT GOES HERE***") ||
                            lastFormatting.GetLine(j).StartsWith("]]></xsl:text>"))
                            break;
                        else
                        {
                            formatTemplate.AppendLine(lastFormatting.GetLine(j));
                        }
                    }
                }
                // Likewise copies the run start and its properties up to the text element, so the
                // flat value reuses the chosen sub-format's run formatting.
                int runFormat = nameFormats.FindLineContaining("<w:r>");
                if (runFormat < 0)
                {
                    runFormat = nameFormats.FindLineContaining("<w:r ");
                }
                for (int k = runFormat; k < nameFormats.LineCount; k++)
                {
                    if (nameFormats.GetLine(k).StartsWith("<w:t ") || 
                        nameFormats.GetLine(k).Equals("<w:t>"))
                        break;
                    else
                    {
                        formatTemplate.AppendLine(nameFormats.GetLine(k));
                    }
                }
                formatTemplate.AppendLine("<w:t xml:space=\"preserve\">");
                formatTemplate.InsertCdaXslValueAt(formatTemplate.LineCount, formatTemplateParentName, formatTemplateName);

                formatTemplate.AppendLine("</w:t>");
                formatTemplate.AppendLine("</w:r>");
                // The paragraph is closed only when one was found and opened above.
                if (paragraphFormatPosistion > -1)
                {
                    formatTemplate.AppendLine("</w:p>");
                }
                formatTemplate.AppendLine( "]]></xsl:text></xsl:when>");


                bool hasDefaultText = false;
                bool hasWhiteSpace = false;
                // Scans the direct sub-formats' defaultText. Any value other than empty or a
                // single space turns on the body replay. A single space alone gives an otherwise
                // branch that is empty, or that holds an empty paragraph inside a table cell that
                // has no paragraph.
                for (int k = 0; k < formatTemplate.FormattingTemplateCount; k++)
                {
                    string defaultText = formatTemplate.GetFormattingTemplate(k).GetAttribute("defaultText");
                    if (!defaultText.Equals("") && !defaultText.Equals(" "))
                    {
                        hasDefaultText = true;
                    }
                    if (defaultText.Equals(" "))
                    {
                        hasWhiteSpace = true;
                    }
                }

                // Without either flag the choose has no otherwise branch, so it outputs nothing
                // when both tests fail.
                if (hasWhiteSpace || hasDefaultText)
                {
                    formatTemplate.AppendLine("<xsl:otherwise><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    if (hasDefaultText)
                    {
                        // The replayed body includes the placeholder lines, so the sub-format
                        // templates, with any defaults that ApplyDefaultText adds, also render in
                        // this branch.
                        for (int k = 2; k < fallbackAt; k++)
                        {
                            formatTemplate.AppendLine(formatTemplate.GetLine(k));
                        }
                    }
                    else if (temp.FindLineContaining("<w:tc>") > -1 && temp.FindLineContaining("<w:p>") <= -1 && temp.FindLineContaining("<w:p ") <= -1) {
                        formatTemplate.AppendLine("<w:p/>"); //a way to fix display errors in word
                    }
                    formatTemplate.AppendLine("]]></xsl:text></xsl:otherwise>");
                }
                formatTemplate.AppendLine("</xsl:choose>");
                temp.UpdateFormattingTemplate(i, formatTemplate);
            }
            return temp;
        }

        private Template ApplyRELoopTemplate(Template temp)
        {
            if (temp == null)
                throw new ArgumentNullException("template cannot be null");
            // A non-empty type attribute becomes a typeCode filter; for example, type X gives
            // cda:participant[@typeCode='X'], while an empty one selects every participant.
            string typeAttribute = temp.GetAttribute("type");
            if (!typeAttribute.Equals(""))
                typeAttribute = "[@typeCode='"+typeAttribute+"']";
            // The loop template sits after the main template's closing tag, as a sibling in the
            // same text, and calls the main template once for each matching participant, with that
            // participant as Context.
            temp.AppendLine("<xsl:template name=\"" + temp.Name + "_Loop\">");
            temp.AppendLine("<xsl:for-each select=\"/cda:ClinicalDocument/cda:participant"+typeAttribute+"\">");
            temp.AppendLine("<xsl:call-template name=\""+temp.Name+"\">");
            temp.AppendLine("<xsl:with-param name=\"Context\" select=\".\" />");
            temp.AppendLine("</xsl:call-template>");
            temp.AppendLine("</xsl:for-each>");
            temp.AppendLine("</xsl:template>");
            return temp;
        }
    }
}
