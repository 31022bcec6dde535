/*
 * Translates one amp:ConditionBlock region of a Word table into Word XML mixed with xsl:if tests
 * and writes it to output. Process walks the reader node by node, building a paragraph's XML in
 * lineText_ and a table row's XML in rowText_, and turns the paths of amp: elements inside them
 * into conditions joined with ' or '. GetConditionFromElement and ProcessConditional run nested
 * SimpleElement or NameElement processing, which advances the shared reader, and append
 * xsl:call-template lines naming the templates those elements get. Each XSL fragment closes the
 * open CDATA text block first and reopens it after.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

namespace Publish.Processing
{
    internal class ConditionBlockElement : Element
    {
        /// <summary>
        /// XML of the row being built while a w:tr is open; flushed to output when the row's
        /// closing tag arrives, then cleared.
        /// </summary>
        string rowText_ = "";
        /// <summary>
        /// XML of the line or paragraph being built; ProcessConditional and GetConditionFromElement
        /// append to it directly, and it is cleared after each flush.
        /// </summary>
        string lineText_ = "";
        internal ConditionBlockElement( XmlReader reader, Output output, string uniqueNum, string elementName)
            : base( reader, output, uniqueNum, elementName )
        {
        }

        /*
         * Conditional block is a list of conditions. Each condition is like a conditional statement
         * Each section or row is either a condition statement by itself or a concat of conditions
         * with ors. Here is an example:
            
            <w:tbl>
                Situation #5
                <amp:ConditionBlock><amp:ConditionBlock>
                <amp:Conditional path="conditional_1_condition"/>
                <w:tr>
                    <w:tc>
                        <w:p>
                            <w:pPr>
                                <w:rPr>
                                    <w:sz w:val="36"/>
                                    <w:szCs w:val="36"/>
                                </w:rPr>
                            </w:pPr>
                            <w:r>
                                <w:rPr>
                                    <w:sz w:val="24"/>
                                    <w:szCs w:val="24"/>
                                </w:rPr>
                                <w:t>Situation #5
                                </w:t>
                            </w:r>
                        </w:p>
                    </w:tc>
                </w:tr>
                <w:tr>
                    <w:trPr>
                        <w:cantSplit/>
                        <w:tblHeader/>
                    </w:trPr>
                    <w:tc>
                        <w:p>
                            <amp:XPath path="client/mrn">
                            <w:r>
                                <w:rPr>
                                    <w:sz w:val="24"/>
                                    <w:szCs w:val="24"/>
                                </w:rPr>
                                <w:t>
                                    MRN: 
                                    <a:ReportString element =" /cda:ClinicalDocument/client/mrn" id="xxx"/> 
                                    <w:br/>
                                </w:t> 
                            <w:r>
                        </w:p>
                        <w:p>
                            <amp:XPath path="client/dob">
                            <w:r>
                                <w:rPr>
                                    <w:sz w:val="24"/>
                                    <w:szCs w:val="24"/>
                                </w:rPr>
                                <w:t>
                                    DOB: 
                                    <a:ReportString element =" /cda:ClinicalDocument/client/dob" id="xxx"/> 
                                </w:t>
                            </w:r>
                        </w:p>
                    </w:tc>
                 </w:tr>
                </ConditionBlock>
                <ConditionBlock>
                    <Conditional path="conditional_1_condition"/>
                    <w:tr>
                        <w:tc>
                            <w:p>
                                <w:pPr>
                                    <w:rPr>
                                        <w:sz w:val="36"/>
                                        <w:szCs w:val="36"/>
                                    </w:rPr>
                                </w:pPr>
                                <w:r>
                                    <w:rPr>
                                        <w:sz w:val="24"/>
                                        <w:szCs w:val="24"/>
                                    </w:rPr>
                                    <w:t>bbbbb</w:t>
                                </w:r>
                           </w:p>
                        </w:tc>
                    </w:tr>
                    <w:tr>
                        <w:trPr>
                            <w:cantSplit/>
                            <w:tblHeader/>
                        </w:trPr>
                        <w:tc>
                            <w:tcPr>
                                <w:tcW w:w="8640" w:type="dxa"/>
                                <w:shd w:val="clear" w:color="auto" w:fill="FFFFFF"/>
                            </w:tcPr>
                            <w:p>
                                <w:pPr>
                                    <w:spacing w:line="260" w:lineRule="exact"/>
                                    <w:rPr>
                                        <w:sz w:val="24"/>
                                        <w:szCs w:val="24"/>
                                    </w:rPr>
                                </w:pPr>
                                <w:r>
                                    <w:rPr>
                                        <w:sz w:val="24"/>
                                        <w:szCs w:val="24"/>
                                    </w:rPr>
                                    <w:t xml:space="preserve">mmm
                                    </w:t>
                                </w:r>
                            </w:p>
                        </w:tc>
                    </w:tr>
                </ConditionBlock>
            </w:tbl>
         */
        internal override XmlReader Process()
        {
            // conditions: uses the xpath attribute of amp:Conditional and
            //   joins the rows with an 'or' in xsl

            // formatting lines: has all row data, it holds formatting tags < w:p> and all literal text and concatenated values
            // we opted not to do this at the row level since we need to rebuild a text line for the output
            bool multiRow = false;                          // does the condition block contain more than on row
            // By the code, multiRow flips at each w:tr node: it turns true at a row's start tag,
            // and the next w:tr node (its end tag) flushes the row and turns it false. conditions
            // holds one entry per conditioned line of the current row; lineConditions holds those
            // of the line being read.
            List<string> conditions = new List<string>();   // each block's condition will be stored here
            List<string> lineConditions = new List<string>();

            // One node per pass; the loop ends at the next node named amp:ConditionBlock or when
            // the reader runs out, and the reader is returned positioned there.
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "amp:ConditionBlock")
                {
                    break;
                }
                else if (xmlReader.Name == "w:tr")
                {
                    // The w:tr line is appended before the check, so the row's closing tag is
                    // already part of rowText_ when the row is flushed.
                    rowText_ += Tools.GenerateXmlLine(xmlReader);
                    if (multiRow)
                    {
                        // Row test example: paragraphs conditioned on 'client/mrn' and
                        // 'client/dob' give 'client/mrn or client/dob', so the row is kept if
                        // either path selects something. Lines without a condition add nothing to
                        // this test.
                        string condition = GetConcatCondition(conditions);
                        if (!string.IsNullOrEmpty(condition))
                        {
                            // came from an element inside of the table - <condition> = <use specified>
                            output.AddLine("]]></xsl:text><xsl:if test=\"" + condition + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            output.AddLine(rowText_);
                            output.AddLine("]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }
                        else
                        {
                            //no filter, we don't know the amount of columns, we don't need the ConditionBlock around the output..
                            output.AddLine(rowText_);
                        }
                        // State is reset so the next row starts empty.
                        multiRow = false;
                        conditions = new List<string>();
                        lineConditions = new List<string>();
                        rowText_ = "";
                        lineText_ = "";
                    }
                    else
                    {
                        multiRow = true;
                    }
                }
                else if (xmlReader.Name.StartsWith("amp:"))
                {
                    //gather the condition!
                    string lineCondition = GetConditionFromElement();
                    // An amp: element outside a paragraph forms a line of its own:
                    // GetConditionFromElement appends its call-template to lineText_ and returns
                    // its condition, or '' for names it does not handle.
                    if (!string.IsNullOrEmpty(lineCondition))
                        lineConditions.Add(lineCondition);
                    //if there is only one row, we add out
                    if (!multiRow)
                    {
                        // Outside a row the line goes straight to output, wrapped in xsl:if when
                        // it has conditions.
                        if (lineConditions.Count == 0)
                            output.AddLine(lineText_);
                        else
                        {
                            output.AddLine("]]></xsl:text><xsl:if test=\"" + GetConcatCondition(lineConditions) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                            output.AddLine(lineText_);
                            output.AddLine("]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                        }

                        rowText_ = "";
                        lineText_ = "";
                        conditions = new List<string>();
                        lineConditions = new List<string>();
                    }
                    else
                    {
                        // Inside a row the line joins rowText_, wrapped when conditioned, and its
                        // joined condition is added to conditions for the row test.
                        if (lineConditions.Count == 0)
                            rowText_ += lineText_;
                        else
                        {
                            conditions.Add(GetConcatCondition(lineConditions));
                            rowText_ += "]]></xsl:text><xsl:if test=\"" + GetConcatCondition(lineConditions) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                            rowText_ += lineText_;
                            rowText_ += "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                        }
                        lineText_ = "";
                        lineConditions = new List<string>();
                    }
                }
                else if (xmlReader.Name == "w:p" && !xmlReader.IsEmptyElement)
                {
                    // A non-empty paragraph is read through to its closing w:p; amp: elements
                    // inside add conditions and call-templates, and other nodes are copied as
                    // lines.
                    lineText_ += Tools.GenerateXmlLine(xmlReader);
                    while (xmlReader.Read())
                    {
                        if (xmlReader.Name.StartsWith("amp:"))
                        {
                            string lineCondition = GetConditionFromElement();
                            if (!string.IsNullOrEmpty(lineCondition))
                                lineConditions.Add(lineCondition);
                        }
                        else
                        {
                            lineText_ += Tools.GenerateXmlLine(xmlReader);
                        }
                        // Checked after the node is handled, so the closing </w:p> line is already
                        // in lineText_ when the paragraph is flushed.
                        if (xmlReader.Name == "w:p") // done with the w:p, add it...
                        {
                            string condition = GetConcatCondition(lineConditions);
                            if (!multiRow)
                            {
                                if (string.IsNullOrEmpty(condition))
                                {
                                    output.AddLine(lineText_);
                                    rowText_ = "";
                                    lineText_ = "";
                                    conditions = new List<string>();
                                    lineConditions = new List<string>();
                                }
                                else
                                {
                                    output.AddLine("]]></xsl:text><xsl:if test=\"" + condition + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                                    output.AddLine(lineText_);
                                    output.AddLine("]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");

                                    rowText_ = "";
                                    lineText_ = "";
                                    conditions = new List<string>();
                                    lineConditions = new List<string>();
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(condition))
                                {
                                    rowText_ += lineText_;
                                }
                                else
                                {
                                    conditions.Add(condition);
                                    rowText_ += "]]></xsl:text><xsl:if test=\"" + condition + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                                    rowText_ += lineText_;
                                    rowText_ += "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                                }
                                lineText_ = "";
                                lineConditions = new List<string>();
                            }
                            // Leaves only the inner loop; the outer loop's next Read moves past
                            // the paragraph.
                            break;
                        }
                    }
                }
                else
                {
                    // Any other node, such as table, cell or property tags, goes into the open row
                    // if there is one, otherwise straight to output.
                    if (multiRow)
                        rowText_ += Tools.GenerateXmlLine(xmlReader);
                    else
                        output.AddLine(Tools.GenerateXmlLine(xmlReader));
                }
            }
            return xmlReader;
        }

        /*
         * Processes the outline's conditions from out of the ConditionBlockElement
         */
        private void ProcessConditional()
        {
            // Reads the body of a Conditional whose opening xsl:if the caller has already written,
            // up to its matching end marker. A nested Start raises elementCounter and opens
            // another if; each other marker lowers it and closes one, and the marker that drops it
            // below zero ends the outer block. Example: Start, End, End gives 1, 0, -1, so it
            // returns on the second End and the caller closes the outer if.
            SimpleElement simple = null;
            NameElement name = null;
            int elementCounter = 0; //Handles when there are multiple conditionals
            while (xmlReader.Read())
            {
                if (xmlReader.Name.StartsWith("amp:"))
                {
                    // Each nested element gets a fresh unique string, passed to it and reused in
                    // the call-template name written below.
                    string uniqueString = Tools.GetUniqueNum();
                    string tempName = xmlReader.LocalName;
                    switch (tempName)
                    {
                        case "DocTitle":
                            simple = new SimpleElement(xmlReader, output, uniqueString, "DocTitle");
                            // The nested element reads its own nodes, so the reader it returns
                            // replaces this one.
                            xmlReader = simple.Process();
                            break;
                        case "Author":
                            name = new NameElement(xmlReader, output, uniqueString, "Author");
                            xmlReader = name.Process();
                            break;
                        case "Patient":
                            name = new NameElement(xmlReader, output, uniqueString, "Patient");
                            xmlReader = name.Process();
                            break;
                        case "MRN":
                            simple = new SimpleElement(xmlReader, output, uniqueString, "MRN");
                            xmlReader = simple.Process();
                            break;
                        case "DOB":
                            simple = new SimpleElement(xmlReader, output, uniqueString, "DOB");
                            xmlReader = simple.Process();
                            break;
                        case "MT":
                            simple = new SimpleElement(xmlReader, output, uniqueString, "MT");
                            xmlReader = simple.Process();
                            break;
                        case "CustomProperty":
                            simple = new SimpleElement(xmlReader, output, uniqueString, "CustomProperty");
                            xmlReader = simple.Process();
                            break;
                        case "XPath":
                            simple = new SimpleElement(xmlReader, output, uniqueString, "XPath");
                            xmlReader = simple.Process();
                            break;
                        case "RelatedEntity":
                            name = new NameElement(xmlReader, output, uniqueString, "RelatedEntity");
                            xmlReader = name.Process();
                            break;
                        case "Conditional":
                            // Each Conditional node here needs a NodeType attribute; 'Start' opens
                            // a nested if, and any other value is treated as an end.
                            string nodeType = xmlReader.GetAttribute("NodeType").Trim();
                            if (nodeType.Equals("Start"))
                            {
                                string curr = xmlReader.GetAttribute("path").Trim();
                                lineText_ += "]]></xsl:text><xsl:if test=\"" + curr + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                                elementCounter++;
                            }
                            else
                            {
                                //End of conditional block
                                elementCounter--;
                                if (elementCounter >= 0) //still have nested conditionals
                                    lineText_ += "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                                else
                                    return;
                            }
                            break;
                    }
                    // RelatedEntity calls a '_Loop' template; other tags except Conditional call
                    // 'Tag_' plus the unique string, e.g. 'MRN_' followed by it.
                    if (tempName.Equals("RelatedEntity"))
                    {
                        lineText_ += "]]></xsl:text><xsl:call-template name=\"" + tempName + "_" + uniqueString + "_Loop\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                    }
                    else if (!tempName.Equals("Conditional"))
                    {
                        lineText_ += "]]></xsl:text><xsl:call-template name=\"" + tempName + "_" + uniqueString + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                    }
                }
                else
                {
                    // Literal Word XML in the conditional's body goes into lineText_ as generated
                    // lines.
                    lineText_ += Tools.GenerateXmlLine(xmlReader);
                }
            }
        }

        /*
         * Returns the condition text from an element like amp:XPath
         */
        private string GetConditionFromElement()
        {
            // Handles the amp: element at the reader and returns the test that decides whether its
            // line shows; other names return '' and leave both the reader and lineText_ untouched.
            SimpleElement simple = null;
            string uniqueString = Tools.GetUniqueNum();
            switch (xmlReader.LocalName)
            {
                case "Conditional":
                    // A Conditional wraps its whole body in xsl:if on its path attribute and
                    // returns that same path, so the line's own test also includes it.
                    string curr = xmlReader.GetAttribute("path").Trim();
                    lineText_ += "]]></xsl:text><xsl:if test=\"" + curr + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                    ProcessConditional();
                    lineText_ += "]]></xsl:text></xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                    return curr;
                case "CustomProperty":
                    simple = new SimpleElement(xmlReader, output, uniqueString, "CustomProperty");
                    xmlReader = simple.Process();
                    lineText_ += "]]></xsl:text><xsl:call-template name=\"CustomProperty_" + uniqueString + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                    // The test depends on the 'Format' child's defaultText: when it is empty or a
                    // single space, the line needs the property to have a non-empty value, either
                    // inside the named property group or directly under customerADT.
                    string defaultText = simple.template.GetFormattingTemplate("Format").GetAttribute("defaultText");
                    if (string.IsNullOrEmpty(defaultText) || defaultText.Equals(" "))
                    {
                        string group = simple.template.GetAttribute("group");
                        string property = simple.template.GetAttribute("property");
                        return "(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group +
                            "']/mm:property[@key='" + property + "']/@value and string-length(" +
                            "/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group +
                            "']/mm:property[@key='" + property + "']/@value)>0) or (" +
                            "/cda:ClinicalDocument/mm:customerADT/mm:property[@key='" + property + 
                            "']/@value and string-length(" + "/cda:ClinicalDocument/mm:customerADT/mm:property[@key='" + property +
                            "']/@value) > 0)";
                    }
                    // Real default text gives the constant test true(), so this element does not
                    // hide its line.
                    return "true()";
                case "XPath":
                    simple = new SimpleElement(xmlReader, output, uniqueString, "XPath");
                    xmlReader = simple.Process();
                    lineText_ += "]]></xsl:text><xsl:call-template name=\"XPath_" + uniqueString + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                    // An XPath element uses its path attribute as the test.
                    return simple.template.GetAttribute("path");
                default:
                    break;
            }
            return "";
        }

        /*
         * Concatenates the conditions together with an 'or'
         */
        private string GetConcatCondition(List<string> conditions)
        {
            // Joins in list order with ' or ': ['a', 'b', 'c'] gives 'a or b or c'. An empty list
            // gives '', which callers treat as no condition.
            string condition = "";
            for (int pos = 0; pos < conditions.Count; pos++)
            {
                if (pos > 0)
                    condition += " or ";
                condition += conditions[pos];
            }
            return condition;
        }

    }
}
