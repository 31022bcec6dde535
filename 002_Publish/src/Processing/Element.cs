/*
 * Turns Word XML templates carrying amp: markup into Template objects made of text lines, then
 * rewrites those lines into XSL. Subclasses implement Process. buildTemplate copies an element's
 * XML into lines and makes each formatting tag a child Template, found later through a '***FORMAT
 * GOES HERE***' marker line; the Apply* methods and WrapTemplateInCondition then edit those lines
 * in place. Every XSL fragment assumes the surrounding text sits inside an open
 * disable-output-escaping xsl:text CDATA block, so it closes that block with ']]></xsl:text>' and
 * reopens it afterwards. The template property links buildTemplate, which adds XSL variables to
 * it, with HasDefaultText and ApplyDefaultText, which read its name and children.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace Publish.Processing
{
    /// <summary>
    /// Holds the reader, output sink, unique number and element name that a subclass's Process
    /// shares with the helpers below; the reader can be swapped for the one a nested element's
    /// Process hands back.
    /// </summary>
    internal abstract class Element
    {
        /// <summary>
        /// Positioned on the node being handled; ReadFormatting, ReadAttributesInto and
        /// buildTemplate all advance it, so the order of their calls decides which nodes each one
        /// consumes.
        /// </summary>
        private XmlReader reader_;
        private Output output_;
        /// <summary>
        /// Appended after an underscore to a tag's local name in buildTemplate, so tag 'DOB' with
        /// '17' becomes 'DOB_17'; CleanElementName strips it again to get lookup keys.
        /// </summary>
        private string uniqueNum_;

        /// <summary>
        /// Null until assigned from outside; buildTemplate (for Empty nodes), HasDefaultText and
        /// ApplyDefaultText dereference it, so it has to be set before any of them runs.
        /// </summary>
        private Template template_ = null;
        /// <summary>
        /// Prefix of the CDA lookup keys, e.g. element 'Author' with tag 'Name' gives 'AuthorName';
        /// the value 'Section' also switches variable creation to title variables.
        /// </summary>
        private string elementName_;

        /*
         * The process function detects where the current position of the XMLreader is and decides
         * which function should process the xml.
        */
        internal abstract XmlReader Process();

        /// <summary>
        /// Only stores the values; nothing is read from the reader until Process or a helper runs.
        /// </summary>
        protected Element(XmlReader reader, Output output, string uniqueNum, string elementName)
        {
            this.reader_ = reader;
            this.output_ = output;
            this.uniqueNum_ = uniqueNum;
            this.elementName_ = elementName;
        }

        /// <summary>
        /// Settable so a subclass can adopt the reader returned by a nested element's Process after
        /// that element has consumed its nodes.
        /// </summary>
        protected XmlReader xmlReader
        {
            get { return reader_; }
            set { reader_ = value; }
        }

        protected Output output
        {
            get { return output_; }
        }

        protected string uniqueNum
        {
            get { return uniqueNum_; }
        }

        internal Template template
        {
            get { return template_; }
            set { template_ = value; }
        }        
        protected string elementName
        {
            get { return elementName_; }
            set { elementName_ = value; }
        }

        /*
         * This function reads a formatting node and returns a template object whose lines
         * hold the node's xml, with '***CDA GOES HERE***' marking where the cda value goes.
        */
        protected Template ReadFormatting()
        {
            // Expects the reader on a formatting tag's start element. startingTag is its qualified
            // name, and copying stops at the next node with that same name, normally its end tag.
            // On return the reader sits on that end tag, or, for an Empty node, still on the
            // attributes just read.
            Template template = new Template();
            string startingTag = reader_.Name;

            template.Name = reader_.LocalName;
            ReadAttributesInto(template);
            // An Empty node has no body to copy, so the template is a single run whose text is the
            // CDA placeholder.
            if (template.GetAttribute("NodeType").Equals("Empty"))
            {
                template.AppendLine("<w:r>");
                template.AppendLine("<w:t xml:space=\"preserve\">");
                template.AppendLine("***CDA GOES HERE***");
                template.AppendLine("</w:t>");
                template.AppendLine("</w:r>");
                return template;
            }
            xmlReader.Read();
            // Each pass copies one node as a line, except that w:t and empty w:p are replaced by
            // placeholder runs instead of being copied.
            while (reader_.Name != startingTag)
            {
                if (reader_.Name == "w:t")
                {
                    // The original text inside w:t is dropped; only a space-preserving opening tag
                    // and the placeholder are written.
                    template.AppendLine("<w:t xml:space=\"preserve\">");
                    template.AppendLine("***CDA GOES HERE***");
                    bool goodToGo = true;
                    // Copies end tags (e.g. </w:t>, </w:r>, </w:p>) until the first nested start
                    // element; from then on goodToGo stays false and nothing more is copied up to
                    // the formatting tag's own end.
                    while (reader_.Read())
                    {
                        if (reader_.Name == startingTag)
                        {
                        	break;
                        }
                        else if (reader_.NodeType == XmlNodeType.Element)
                        {
                        	goodToGo = false;
                        }
                        if (goodToGo && reader_.NodeType == XmlNodeType.EndElement)
                        {
                        	template.AppendLine(Tools.GenerateXmlLine(reader_));
                        }
                    }
                    // Leaves the outer loop as well, so nothing after the first w:t is copied and
                    // the reader is already on the closing tag.
                    break;
                }
                else if (reader_.Name == "w:p" && reader_.IsEmptyElement)
                {
                    string xmlLine = Tools.GenerateXmlLine(reader_);
                    // Turns the self-closing paragraph line into an opening tag by replacing its
                    // last two characters with '>', so a placeholder run and a matching </w:p> can
                    // follow.
                    xmlLine = xmlLine.Substring(0, xmlLine.Length - 2) + ">";
                    template.AppendLine(xmlLine);
                    template.AppendLine("<w:r>");
                    template.AppendLine("<w:t xml:space=\"preserve\">");
                    template.AppendLine("***CDA GOES HERE***");
                    template.AppendLine("</w:t>");
                    template.AppendLine("</w:r>");
                    template.AppendLine("</w:p>");
                }
                else
                {
                    // GenerateXmlLine can yield null, and such nodes add no line.
                    string xmlLine = Tools.GenerateXmlLine(xmlReader);
                    if (xmlLine != null)
                    {
                    	template.AppendLine(xmlLine);
                    }
                }
                reader_.Read();
            }

            if (template.GetLine(0).StartsWith("<w:p ") && !template.GetLine(template.LineCount - 1).Equals("</w:p>"))
            {
            	template.AppendLine("</w:p>");
            }
            return template;
        }        
        
        /// <summary>
        /// Copies each attribute of the current node into the template by local name, keeping any
        /// value the template already holds, so the first value wins. The reader is left on the
        /// last attribute; the next Read moves on past the element.
        /// </summary>
        protected void ReadAttributesInto(Template template)
        {
            if (reader_.HasAttributes)
            {
                reader_.MoveToFirstAttribute();
                do
                {
                    string attrName = reader_.LocalName;
                    string attrValue = reader_.Value;
                    if (!template.ContainsAttribute(attrName))
                    {
                        template.AddAttribute(attrName, attrValue);
                    }
                } while (reader_.MoveToNextAttribute());
            }
        }
        
        /*
         * Adds xsl which checks to see if the xml that is contained in this template will be written.
         * If the xml evaluates to write nothing, the xsl will place an empty tag or a removed
         * column tag as it's replacement text.
        */
        protected virtual Template ApplyXslPrePostConditionals(Template temp)
        {
            // Handles temp's children in order, recursing first into any child that has children
            // of its own. For a child whose preTextConditional or postTextConditional is 'true',
            // it wraps the lines before or after that child's marker in xsl:if or xsl:choose on
            // the child's key, so that literal text depends on the child's data. Each insertion
            // shifts later indexes, so the marker position is looked up again for every child.
            if (temp == null)
            {
                throw new ArgumentNullException("template cannot be null");
            }
            
            for (int i = 0; i < temp.FormattingTemplateCount; i++)
            {
                Template myTemplate = temp.GetFormattingTemplate(i);

                // Key prefix: temp's cleaned name, preceded by its parent's. Example: temp
                // 'Patient_12' under 'Section_3' with child 'Name_7' gives tempName
                // 'SectionPatient', myName 'Name' and key 'SectionPatientName'.
                string tempName = CleanElementName(temp.Name);
                if (temp.ParentTemplate != null)
                {
                    string parentName = "";
                    parentName = CleanElementName(temp.ParentTemplate.Name);
                    tempName = parentName + tempName;
                }

                string myName = CleanElementName(myTemplate.Name);

                if (myTemplate.FormattingTemplateCount > 0)
                {
                    // The recursion rewrites the child's own lines before the child's attributes
                    // are read here.
                    myTemplate = ApplyXslPrePostConditionals(myTemplate);
                }

                bool hasPreTextConditional = myTemplate.ContainsAttribute("preTextConditional");
                bool hasPostTextConditional = myTemplate.ContainsAttribute("postTextConditional");
                if (hasPreTextConditional)
                {
                	// Convert.ToBoolean accepts 'true' or 'false' in any case; other text throws
                	// FormatException.
                	hasPreTextConditional = Convert.ToBoolean(myTemplate.GetAttribute("preTextConditional"));
                }
                if (hasPostTextConditional)
                {
                	hasPostTextConditional = Convert.ToBoolean(myTemplate.GetAttribute("postTextConditional"));
                }
                // Index of this child's marker line in temp, or -1 when absent.
                int myFormatLine = temp.FindLineContaining("***FORMAT GOES HERE***" + myTemplate.Name);
                int start = 0;
                int end = 0;

                // Despite its name, this stays true only when this child, every sibling and each
                // sibling's children all have a defaultText of ' ' or ''; any real default text
                // turns both conditionals off.
                bool containsDefaultText = true;
                //check to see if this template and all of its children templates have no default text
                if (!myTemplate.GetAttribute("defaultText").Equals(" ") &&
                    !myTemplate.GetAttribute("defaultText").Equals(""))
                {
                    containsDefaultText = false;
                }
                else
                {
                    for (int j = 0; j < temp.FormattingTemplateCount; j++)
                    {
                        if (!temp.GetFormattingTemplate(j).GetAttribute("defaultText").Equals(" ") &&
                            !temp.GetFormattingTemplate(j).GetAttribute("defaultText").Equals(""))
                        {
                            containsDefaultText = false;
                        }
                        else
                        {
                            for (int k = 0; k < temp.GetFormattingTemplate(j).FormattingTemplateCount; k++)
                            {
                                if (!temp.GetFormattingTemplate(j).GetFormattingTemplate(k).GetAttribute("defaultText").Equals(" ") &&
                                    !temp.GetFormattingTemplate(j).GetFormattingTemplate(k).GetAttribute("defaultText").Equals(""))
                                {
                                    containsDefaultText = false;
                                }
                            }
                        }
                    }
                }
                if (containsDefaultText)
                {
                    string prepend;
                    string postpend;

                    //add prepend condition 
                    if (hasPreTextConditional)
                    {
                        //find where to place prepend condition
                        if (i == 0)
                        {
                            if (temp.GetLine(0).StartsWith("<xsl:template"))
                            {
                                start = 1;
                            }
                            else
                            {
                                start = 0;
                            }
                        }
                        else
                        {
                            // A later child's leading text starts just after the previous
                            // sibling's marker.
                            start = temp.FindLineContaining("***FORMAT GOES HERE***" + temp.GetFormattingTemplate(i - 1).Name);
                            start++;
                        }

                        // When the next line opens a table cell, start moves to the first run line
                        // (or stops at the marker), the CDATA block is split there so the cell's
                        // opening lines stay outside, and xsl:choose is used instead of xsl:if.
                        if (temp.LineCount > (start + 1) && temp.GetLine(start + 1).Contains("<w:tc"))
                        {
                            while (!temp.GetLine(start).Equals("<w:r>") && !temp.GetLine(start).StartsWith("<w:r ") && start != myFormatLine)
                            {
                                start++;
                            }
                            if (start != myFormatLine)
                            {
                                temp.ReplaceLine(start - 1, temp.GetLine(start - 1) + "]]></xsl:text>");
                                temp.ReplaceLine(start, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + temp.GetLine(start));
                            }

                            // we will need to wrap everything in an if else statement here
                            prepend = "<xsl:choose>";
                            prepend += "<xsl:when test=\"" + Xsl.Conditional.Get(tempName + myName) + "\">";

                            
                            postpend = "</xsl:when>";
                            postpend += "<xsl:otherwise>";

                            for (int j = start; !temp.GetLine(j).StartsWith("<w:r ") && !temp.GetLine(j).Equals("<w:r>") && j != myFormatLine; j++)
                            {
                                postpend += temp.GetLine(j);
                            }

                            postpend += "]]></xsl:text>";
                            postpend += "</xsl:otherwise>";
                            postpend += "</xsl:choose><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                        }
                        else
                        {
                            // we will need to wrap everything in an if statement here
                            if (myName.Equals("Name") || myName.Equals("Address"))
                            {
                                prepend = "<xsl:if test=\"" + Xsl.Conditional.Get(tempName + myName) + " or " + Xsl.Conditional.GetFlat(tempName + myName) + "\">" +
                                           "<xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                                postpend = "</xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                            }
                            else
                            {
                                prepend = "<xsl:if test=\"" + Xsl.Conditional.Get(tempName + myName) + "\">" +
                                    "<xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                                postpend = "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                            }
                        }

                        // start then moves forward to the first run line. met ends true only when
                        // start moved at least once and stopped on a run instead of a marker; only
                        // then is the text block closed on the line before, so the condition opens
                        // right at the run.
                        if (i < (temp.FormattingTemplateCount - 1) || myName.Equals("Name") || myName.Equals("Address")) //this prevents <w:p> tags from being paired etc...
                        {
                            bool stilllooking = true;
                            bool met = false;
                            while (stilllooking)
                            {
                                string val = temp.GetLine(start);
                                stilllooking = !val.Equals("<w:r>") && !val.StartsWith("<w:r ") && !val.StartsWith("***FORMAT GOES HERE***");
                                if (val.StartsWith("***FORMAT GOES HERE***"))
                                {
                                    met = false;
                                }
                                if (stilllooking)
                                {
                                    start++;
                                    met = true;
                                }
                            }

                            if (met){
                                temp.ReplaceLine(start - 1, temp.GetLine(start - 1) + "]]></xsl:text>");
                            }
                        }

                        // Nothing is wrapped when start has reached the marker itself, since no
                        // leading lines remain.
                        if (start != myFormatLine)
                        {
                            // Inside Name or Address templates the prepend must first close the
                            // open text block, unless start is 0 or the previous line already
                            // closed it.
                            if ((tempName.EndsWith("Name") || tempName.EndsWith("Address")) && (start == 0 || !temp.GetLine(start - 1).EndsWith("]]></xsl:text>")))
                            {
                                prepend = "]]></xsl:text>" + prepend;
                            }
                            temp.InsertLine(start, prepend);
                            // Inserting prepend at start shifts the marker to myFormatLine + 1,
                            // where postpend is inserted; myFormatLine += 2 then follows the
                            // marker past both new lines.
                            temp.InsertLine(myFormatLine + 1, postpend);
                            myFormatLine += 2;
                        }
                    }

                    //add postpend condition
                    if (hasPostTextConditional)
                    {
                        //find where to place postpend condition
                        if (i == temp.FormattingTemplateCount - 1)
                        {
                            // The last child's trailing text runs to the final line; for the
                            // others it ends at the next sibling's marker.
                            end = temp.LineCount - 1;
                        }
                        else
                        {
                            end = temp.FindLineContaining("***FORMAT GOES HERE***" + temp.GetFormattingTemplate(i + 1).Name);
                        }

                        // A cell closing just before end: end steps back onto that line, the text
                        // is split there, and when the test fails the otherwise branch writes a
                        // bare '</w:p>'.
                        if (temp.GetLine(end - 1).Contains("</w:tc>"))
                        {
                            end--;
                            temp.ReplaceLine(end - 1, temp.GetLine(end - 1) + "]]></xsl:text>");
                            temp.ReplaceLine(end, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + temp.GetLine(end));
                            // we will need to wrap everything in an if else statement here
                            prepend = "]]></xsl:text><xsl:choose>";
                            prepend += "<xsl:when test=\"" + Xsl.Conditional.Get(tempName + myName) + "\">";

                            postpend = "</xsl:when>";
                            postpend += "<xsl:otherwise>";
                            postpend += "<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:p>]]></xsl:text>";
                            postpend += "</xsl:otherwise>";
                            postpend += "</xsl:choose>";
                        }
                        else
                        {
                            if (myName.Equals("Name") || myName.Equals("Address"))
                            {
                                prepend = "<xsl:if test=\"" + Xsl.Conditional.Get(tempName + myName) + " or " + Xsl.Conditional.GetFlat(tempName + myName) + "\">";
                            }
                            else
                            {
                                prepend = "<xsl:if test=\"" + Xsl.Conditional.Get(tempName + myName) + "\">";
                            }
                            // How the if closes depends on whether the preceding line already
                            // ended the text block, so the CDATA section is not closed a second
                            // time.
                            if (temp.GetLine(end - 1).EndsWith("]]></xsl:text>"))
                            {
                                postpend = "</xsl:if>";
                            }
                            else
                            {
                                postpend = "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                            }
                        }
                        // A text opener is added to prepend unless the line after the marker
                        // already opens one.
                        if (!temp.GetLine(myFormatLine + 1).StartsWith("<xsl:text disable-output-escaping=\"yes\"><![CDATA["))
                        {
                            prepend = prepend + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                        }
                        // A trailing '</w:p>' of the last child, or of a Name or Address child, is
                        // left outside the condition.
                        if (i == temp.FormattingTemplateCount - 1 || myName.Equals("Name") || myName.Equals("Address"))
                        {
                            if (temp.GetLine(end - 1).Equals("</w:p>"))
                            {
                                end--;
                            }
                        }
                        // Wraps only when more than three lines lie between marker and end: marker
                        // at 4 with end at 9 qualifies, end at 7 does not. Prepend goes right
                        // after the marker, which shifts end by one, hence end + 1.
                        if ((end - myFormatLine) > 3)
                        {
                            temp.InsertLine(myFormatLine + 1, prepend);
                            temp.InsertLine(end + 1, postpend);
                        }
                    }
                }
                // Name and Address children with no pre-text conditional, or whose parent's
                // defaultText is ' ', get a text opener where the marker was; the post-increment
                // leaves myFormatLine on the marker again.
                if ((myName.Equals("Name") || myName.Equals("Address")) &&
                    (!hasPreTextConditional || temp.GetAttribute("defaultText").Equals(" ")))
                {
                    temp.InsertLine(myFormatLine++, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
            }
            return temp;
        }
        
        /*
         * Add's the xsl variables from the template object's xsl variable field to the top of the 
         * xsl template.
         */
        protected virtual Template ApplyXslVariables(Template temp)
        {
            string tempName;
            // Adds one XSL variable per child to temp's list, or to the parent's for children of a
            // Name or Address template, using the same key prefix rule as
            // ApplyXslPrePostConditionals.
            if (temp == null)
            {
                throw new ArgumentNullException("template cannot be null");
            }
            for (int i = 0; i < temp.FormattingTemplateCount; i++)
            {

                Template myTemplate = temp.GetFormattingTemplate(i);

                tempName = CleanElementName(temp.Name);
                if (temp.ParentTemplate != null)
                {
                    string parentName = "";
                    parentName = CleanElementName(temp.ParentTemplate.Name);
                    tempName = parentName + tempName;
                }

                string myName = CleanElementName(myTemplate.Name);

                if (myName.Equals("Name") || myName.Equals("Address"))
                {
                    if (myTemplate.FormattingTemplateCount > 0)
                    {
                        // A Name or Address child with children becomes one variable ORing theirs:
                        // tempName 'Patient' with children 'First_1' and 'Last_2' gives
                        // <xsl:variable name="PatientName" select="$PatientFirst or
                        // $PatientLast"/>; Trim drops the space left after the last entry.
                        string myLine = "<xsl:variable name=\"";
                        myLine = myLine + tempName + myName;
                        myLine += "\" select=\"";

                        for (int j = 0; j < myTemplate.FormattingTemplateCount; j++)
                        {
                            string subName = myTemplate.GetFormattingTemplate(j).Name;
                            if (subName.Contains("_"))
                            {
                                subName = subName.Substring(0, subName.IndexOf('_'));
                            }
                            myLine = myLine + "$" + tempName + subName + " ";

                            if (j != myTemplate.FormattingTemplateCount - 1)
                                myLine += "or ";
                        }

                        myLine = myLine.Trim();
                        myLine += "\"/>";
                        temp.AddXslVariable(myLine);
                    }
                    else
                    {
                        temp.AddXslVariable(Xsl.Variable.Get(tempName + myName));
                    }

                }
                else if (elementName.Equals("Section"))
                {
                    // For a Section element each child adds a title variable built from temp's
                    // filter arrays rather than a key variable of its own.
                    temp.AddXslVariable(Xsl.Variable.GetTitle(temp.GetFilterArray(), temp.GetFilterIsCodeArray()));
                }
                else if (temp.Name.StartsWith("Name") || temp.Name.StartsWith("Address"))
                {
                    // Inside a Name or Address template the variable goes to the parent, so
                    // ParentTemplate has to be set here.
                    temp.ParentTemplate.AddXslVariable(Xsl.Variable.Get(tempName + myName));
                }
                else
                {
                    temp.AddXslVariable(Xsl.Variable.Get(tempName + myName));
                }

            }
            return temp;
        }

        /*
         * Wraps a template in an if statement that checks to see if the templates
         * xml nodes will be written to the document
        */
        protected Template WrapTemplateInCondition(Template temp)
        {
            if (temp == null)
            {
                throw new ArgumentNullException("template cannot be null");
            }
            // tempName is temp's name without its unique suffix, e.g. 'MRN_5' becomes 'MRN'.
            // HasDefaultText below looks at the template property's children, not at temp.
            string tempName = temp.Name;
            if (tempName.Contains("_"))
            {
                tempName = tempName.Substring(0, tempName.IndexOf('_'));
            }

            //before we add a getter string the xsl if statement, we need to check
            // to see if we have default text because if we do, we need to add a 
            // different if statement for that case. This if statement will
            // insert the default text if the xml validations fail.
            if (!HasDefaultText())
            {
                if (tempName.Equals("CustomProperty"))
                {
                    string group = temp.GetAttribute("group");
                    string property = temp.GetAttribute("property");
                    temp.InsertLine(0, "<xsl:if test=\"" + Xsl.Conditional.GetCustomProperty(group, property) +
                        "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                else if (tempName.Equals("MT"))
                {
                    // MT has no key of its own: it shows when the CDA log holds at least one
                    // logEntry with an MT attribute ('&gt;' is the escaped '>' inside the
                    // attribute value).
                    temp.InsertLine(0, "]]></xsl:text><xsl:if test=\"count(/cda:ClinicalDocument/mm:log/mm:logEntry[@MT]) &gt; 0\">" +
                        "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                else
                {
                    temp.InsertXslConditionalAt(0, tempName, "", false);
                }
                
                temp.AppendLine("]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            else
            {
                temp.InsertLine(0, "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            //if we have default text which means we didn't add the xsl if statement above, 
            //we need to add another xsl if statement but this time, checking to see if we
            // replaced the specifed template with default text. If we didn't, we need to replace the
            // section template we are editing with an empty string
            if (temp.GetAttribute("defaultText").Equals(" "))
            {
                if (tempName.Equals("CustomProperty"))
                {
                    string group = temp.GetAttribute("group");
                    string property = temp.GetAttribute("property");
                    temp.AppendLine("]]></xsl:text><xsl:if test=\"" +
                        "not(" + Xsl.Conditional.GetCustomProperty(group, property) + ")\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                else if (tempName.Equals("MT"))
                {
                    temp.AppendLine("]]></xsl:text><xsl:if test=\"" +
                        "not(" + Xsl.Conditional.Get("MTWrap") + ")\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                else
                {
                    temp.AppendLine("]]></xsl:text><xsl:if test=\"" +
                        "not(" + Xsl.Conditional.Get(tempName) + ")\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                string tempIsTable = temp.ToString();
                if (tempIsTable.Contains("<w:p ") || tempIsTable.Contains("<w:p>"))
                {
                    temp.AppendLine("<w:p/>");
                }
                else
                {
                    temp.AppendLine("<w:r><w:t/></w:r>");
                }
                temp.AppendLine("]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            return temp;
        }

        /*
         * Takes the cda xsl values stored in the template object and replaces the '***CDA GOES HERE***'
         * text with the corresponding cda value.
        */
        protected virtual Template ApplyCdaXslValues(Template temp)
        {
            // Looks in each child for the placeholder line and lets temp replace it, passing the
            // child's index, the line index inside the child, elementName and the cleaned child
            // name; children without a placeholder (index -1) are left unchanged.
            if (elementName == null)
            {
                throw new ArgumentNullException("Element Name cannot be null");
            }

            for (int i = 0; i < temp.FormattingTemplateCount; i++)
            {
                Template myTemplate = temp.GetFormattingTemplate(i);
                int lineNumber = myTemplate.FindLineContaining("***CDA GOES HERE***");
                if (lineNumber != -1)
                {
                    string myTemplateName = CleanElementName(myTemplate.Name);
                    temp.ReplaceCdaXslValueAt(i, lineNumber, elementName, myTemplateName);
                }
            }
            return temp;
        }

        /*
         * Adds xsl to the default replacement text in the template. The xsl checks to see if
         * the xml nodes evalute to write xml. If they do, the xml values are placed into the
         * output. If they don't, the defualt text is inserted into the output
        */
        protected virtual Template ApplyDefaultText(Template temp)
        {
            // Each child with a non-empty defaultText (a single space counts) is turned into an
            // xsl:choose. The line from InsertXslConditionalAt with the flag true is closed by the
            // '</xsl:when>' appended after the original lines, and the otherwise branch repeats
            // those lines with defaultText in place of each placeholder line.
            if (elementName == null)
            {
                throw new ArgumentNullException("Element Name cannot be null");
            }
            for (int i = 0; i < temp.FormattingTemplateCount; i++)
            {
                Template myTemplate = temp.GetFormattingTemplate(i);

                if (myTemplate.ContainsAttribute("defaultText"))
                {
                    string defaultText = myTemplate.GetAttribute("defaultText");

                    if (defaultText != null && !(defaultText.Equals("")))
                    {
                        // The key uses the template property's name, not temp's.
                        myTemplate.InsertXslConditionalAt(0, CleanElementName(template.Name), CleanElementName(myTemplate.Name), true);
                        myTemplate.InsertLine(0, "]]></xsl:text><xsl:choose>");

                        myTemplate.AppendLine("]]></xsl:text></xsl:when><xsl:otherwise><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        // Example: lines [A, placeholder, B] become [choose, conditional, A,
                        // placeholder, B, when-end], so count is 5 and j runs 2 to 4, appending A,
                        // the default text and B. count is fixed first so appended lines are not
                        // copied again.
                        int count = myTemplate.LineCount - 1;
                        for (int j = 2; j < count; j++)
                        {
                            if (myTemplate.GetLine(j).Contains("***CDA GOES HERE***"))
                            {
                                myTemplate.AppendLine(defaultText);
                            }
                            else
                            {
                                myTemplate.AppendLine(myTemplate.GetLine(j));
                            }
                        }
                        myTemplate.AppendLine("]]></xsl:text></xsl:otherwise></xsl:choose><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    }
                }
            }
            return temp;
        }

        /*
         * Builds a template object. A template object consists of several lines. These lines outline the structure for each tag in the document and whether
         * those tags have default text or xml ***CDA GOES HERE***.
         * Each formatting tag becomes a child template, and a '***FORMAT GOES HERE***' marker line is placed
         * in this template so the child can be found later.
        */
        protected Template buildTemplate()
        {
            //init template
            Template myTemplate = new Template(xmlReader.LocalName + "_" + uniqueNum);
            // The name is the tag's local name plus '_' and uniqueNum, e.g. 'DOB_17';
            // CleanElementName later strips the suffix to form lookup keys.
            ReadAttributesInto(myTemplate);
            // An Empty node has no body: its variable goes onto the template property, and its
            // only line is the CDA value, or for Section a placeholder tagged with 'Section' plus
            // the tag name.
            if (myTemplate.GetAttribute("NodeType").Equals("Empty"))
            {
                string tempName = myTemplate.Name;
                if (tempName.Contains("_"))
                {
                    tempName = tempName.Substring(0, tempName.IndexOf('_'));
                }

                if (elementName.Equals("Section"))
                {
                    string filter = "";
                    bool isCode = false;
                    if (template.ContainsAttribute("filter"))
                    {
                        filter = template.GetAttribute("filter");
                    }
                    if (template.ContainsAttribute("filterIsCode"))
                    {
                        isCode = Convert.ToBoolean(template.GetAttribute("filterIsCode"));
                    }

                    template.AddXslVariable(Xsl.Variable.GetTitle(template.GetFilterArray(), template.GetFilterIsCodeArray()));
                    myTemplate.AppendLine("***CDA GOES HERE***" + elementName + tempName);
                }
                else
                {
                    template.AddXslVariable(Xsl.Variable.Get(elementName + tempName));
                    myTemplate.InsertCdaXslValueAt(0, elementName, tempName);
                }
                return myTemplate;
            }

            // Reads until a named node whose local name begins myTemplate.Name, normally the
            // element's own end tag; text nodes have LocalName '' and are copied.
            while (xmlReader.Read())
            {
                string nameForComparison = xmlReader.LocalName;
                if (nameForComparison.Equals("") || !myTemplate.Name.StartsWith(nameForComparison))
                {
                    if (Tools.IsPresentsFormatTag(xmlReader))
                    {
                        // ReadFormatting consumes the whole formatting tag, so the next Read
                        // continues after it.
                        Template xlstagTemplate = ReadFormatting();
                        myTemplate.AddFormattingTemplate(xlstagTemplate);
                        xlstagTemplate.ParentTemplate = myTemplate;

                        //place line numbers in parent's doc to find children later
                        myTemplate.AppendLine("***FORMAT GOES HERE***" + xlstagTemplate.Name);
                    }
                    else
                    {
                        string xmlLine = Tools.GenerateXmlLine(xmlReader);
                        if (xmlLine != null)
                        {
                        	myTemplate.AppendLine(xmlLine);
                        }
                    }
                }
                else
                    break;
            }
            return myTemplate;
        }
        /// <summary>
        /// Cuts at the first underscore: 'Name_42' gives 'Name' and 'A_B_C' gives 'A'; a name
        /// without one is returned unchanged.
        /// </summary>
        protected static string CleanElementName(string elementName)
        {
            if (elementName.Contains("_"))
            {
                elementName = elementName.Substring(0, elementName.IndexOf('_'));
            }
            return elementName;
        }
        /// <summary>
        /// True when any child of the template property has a defaultText other than '' or ' '; a
        /// missing attribute counts as none.
        /// </summary>
        private bool HasDefaultText()
        {
            for (int i = 0; i < template.FormattingTemplateCount; i++)
            {
                Template temp = template.GetFormattingTemplate(i);
                if (temp.ContainsAttribute("defaultText") && !temp.GetAttribute("defaultText").Equals("") && !temp.GetAttribute("defaultText").Equals(" "))
                {
                    return true;
                }
            }
            return false;
        }
    }
    

}    
