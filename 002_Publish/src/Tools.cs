namespace Publish
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;
    using System.Reflection;

    /// <summary>
    /// Helper functions for the WordML to WSD converter
    /// </summary>
    internal static class Tools
    {
        /// <summary>
        /// Namespace for AMP information
        /// </summary>
        internal const string AMP_NAMESPACE_URI = "http://www.welrevan.com/AMP.xsd";

        /// <summary>
        /// Marker for CDA location, replaced by the XSL creator
        /// </summary>
        internal const string CDA_LOCATION = "***CDA GOES HERE***";

        /// <summary>
        /// Marker for the Format location, replaced by the XSL creator
        /// </summary>
        internal const string FORMAT_LOCATION = "***FORMAT GOES HERE***";

        /// <summary>
        /// Marker for the List Index location, replaced by the XSL creator
        /// </summary>
        internal const string DEFAULT_LIST_INDEX = "***LIST INDEX GOES HERE***";

        /// <summary>
        /// Marker for a Marked List Definition
        /// </summary>
        internal const string MARKED_LIST_DEF = " amp:TEMP=\"***MARKED***\"";

        /// <summary>
        /// Marker for the RenderEngineVersion
        /// </summary>
        internal const string RENDER_ENGINE_VERSION = "***RENDERENGINEVERSION***";

        /// <summary>
        /// Opens an unescaped XSL text block
        /// </summary>
        internal const string CDATA_START = "<xsl:text disable-output-escaping=\"yes\"><![CDATA[";

        /// <summary>
        /// Closes an unescaped XSL text block
        /// </summary>
        internal const string CDATA_END = "]]></xsl:text>";

        /// <summary>
        /// Delimiter between section filters
        /// </summary>
        internal const char SECTION_FILTER_DELIM = 'Ï';

        /// <summary>
        /// Version number used by the renderers to track their version
        /// </summary>
        internal static string VERSION = Assembly.GetExecutingAssembly().GetName().Version.ToString(4);

        /// <summary>
        /// A default Word Processing Paragraph marker, used to create both Title and Body marker
        /// Created as a function to allow for title formatting
        /// </summary>
        /// <param name="TitleFormat">Title specific formatting is only added when this is true</param>
        /// <returns>Default Word Processing paragraph marker</returns>
        internal static string defaultParagraph(bool TitleFormat)
        {
            // The returned text assumes the caller has already opened an unescaped xsl:text block,
            // because it starts with raw WordML markup and then closes that block with
            // "]]></xsl:text>" before switching to XSL instructions.
            StringBuilder XSLContent = new StringBuilder();
            // With a title, the whole paragraph is emitted, and its text is the normalized
            // cda:title of $Context. Without one, only a run is emitted, and its text is the
            // current node.
            if (TitleFormat)
            {
                XSLContent.Append("<w:p>");
                XSLContent.Append("<w:r>");
                // The CDATA block is closed here so outputText runs as XSL. A new unescaped block
                // is then opened, so the closing w:t, w:r and w:p that follow are written as raw
                // text, and the caller must close that block.
                XSLContent.Append("<w:t xml:space=\"preserve\">]]></xsl:text>");
                XSLContent.Append("<xsl:call-template name=\"outputText\">");
                XSLContent.Append("<xsl:with-param name=\"text\" select=\"normalize-space($Context/cda:title)\"/>");
                XSLContent.Append("</xsl:call-template>");
                XSLContent.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:t>");
                XSLContent.Append("</w:r>");
                XSLContent.Append("</w:p>");
            }
            else
            {
                XSLContent.Append("<w:r>");
                XSLContent.Append("<w:rPr>]]></xsl:text>");
                // The styleCode value is padded with spaces and upper-cased, so each test below
                // matches whole tokens only. For example, "bold italic" becomes " BOLD ITALIC ",
                // which contains " BOLD " but would not match a code such as "BOLDER".
                XSLContent.Append("<xsl:variable name=\"styleCode\" select=\"concat(' ', upper-case(./@styleCode), ' ')\"/>");
                XSLContent.Append("<xsl:if test=\"contains($styleCode, ' BOLD ')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                XSLContent.Append("<w:b/>]]></xsl:text>");
                XSLContent.Append("</xsl:if>");
                XSLContent.Append("<xsl:if test=\"contains($styleCode, ' ITALIC ')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                XSLContent.Append("<w:i/>]]></xsl:text>");
                XSLContent.Append("</xsl:if>");
                XSLContent.Append("<xsl:if test=\"contains($styleCode, ' UNDERLINE ')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                XSLContent.Append("<w:u w:val=\"single\"/>]]></xsl:text>");
                // After the last xsl:if, a new unescaped block is opened, so the closing rPr and
                // the opening w:t are written as raw text.
                XSLContent.Append("</xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                XSLContent.Append("</w:rPr>");
                XSLContent.Append("<w:t xml:space=\"preserve\">]]></xsl:text>");
                // Runs marked HIDDEN or BOOKMARK still emit an empty w:t, so the run's markup
                // stays balanced, but none of their text is emitted.
                XSLContent.Append("<xsl:if test=\"not(contains($styleCode, ' HIDDEN ') or contains($styleCode, ' BOOKMARK '))\" >");
                XSLContent.Append("<xsl:call-template name=\"outputText\">");
                XSLContent.Append("<xsl:with-param name=\"text\" select=\".\"/>");
                XSLContent.Append("</xsl:call-template>");
                XSLContent.Append("</xsl:if>");
                // The unescaped block reopened here is left open when the method returns. The
                // caller must close it with CDATA_END or further text.
                XSLContent.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:t>");
                XSLContent.Append("</w:r>");
            }

            return XSLContent.ToString();
        }

        /// <summary>
        /// This has the same run layout as the non-title branch of defaultParagraph. The string
        /// opens with "&lt;w:r&gt;" and then
        /// "&lt;w:rPr&gt;]]&gt;&lt;/xsl:text&gt;", so it closes the caller's unescaped block once
        /// before any XSL instruction.
        /// </summary>
        internal static string defaultTableParagraph
        {
            get
            {
                string XSLContent = "";
                XSLContent += "<w:r>";
                XSLContent += "<w:rPr>]]></xsl:text>";
                XSLContent += "<xsl:variable name=\"styleCode\" select=\"concat(' ', upper-case(./@styleCode), ' ')\"/>";
                XSLContent += "<xsl:if test=\"contains($styleCode, ' BOLD ')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                XSLContent += "<w:b/>]]></xsl:text>";
                XSLContent += "</xsl:if>";
                XSLContent += "<xsl:if test=\"contains($styleCode, ' ITALIC ')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                XSLContent += "<w:i/>]]></xsl:text>";
                XSLContent += "</xsl:if>";
                XSLContent += "<xsl:if test=\"contains($styleCode, ' UNDERLINE ')\" ><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                XSLContent += "<w:u w:val=\"single\"/>]]></xsl:text>";
                XSLContent += "</xsl:if><xsl:text disable-output-escaping=\"yes\"><![CDATA[";
                XSLContent += "</w:rPr>";
                XSLContent += "<w:t xml:space=\"preserve\">]]></xsl:text>";
                XSLContent += "<xsl:if test=\"not(contains($styleCode, ' HIDDEN ') or contains($styleCode, ' BOOKMARK '))\" >";
                XSLContent += "<xsl:call-template name=\"outputText\">";
                XSLContent += "<xsl:with-param name=\"text\" select=\".\"/>";
                XSLContent += "</xsl:call-template>";
                XSLContent += "</xsl:if>";
                // As in defaultParagraph, the result ends inside an open unescaped xsl:text block,
                // which the caller is expected to close.
                XSLContent += "<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:t>";
                XSLContent += "</w:r>";
                return XSLContent;
            }
        }

        /// <summary>
        /// Increments the uniqueNum_ to a maximum of two-bytes
        /// </summary>
        /// <returns>Unique number, the same can't be returned twice in one session</returns>
        internal static string GetUniqueNum()
        {
            // If we're at the max value for 2 bytes, we should start rep'ing
            if (uniqueNum_ == ushort.MaxValue)
            {
                // The counter wraps from 65535 to 0 instead of overflowing. After 65536 calls,
                // numbers repeat, so names built from them are unique only within that span.
                uniqueNum_ = 0;
                return Convert.ToString(uniqueNum_);
            }
            else
            {
                // Otherwise, up the counter and continue
                uniqueNum_++;
                // Each call first increments and then returns, so the first value returned in a
                // process is "1".
                return Convert.ToString(uniqueNum_);
            }
        }

        /// <summary>
        /// Strip the filter data so that it is a valid XSL variable name
        /// </summary>
        /// <param name="filter">The current section to look for</param>
        /// <returns>An XSL friendly variable name</returns>
        internal static string MakeXslSafeTemplateName(string filter)
        {
            // The string is rewritten in place while the loop runs. Every replacement swaps
            // exactly one character for "_", so the length and the later indexes stay valid.
            for (int i = 0; i < filter.Length; i++)
            {
                char c = Convert.ToChar(filter.Substring(i, 1));
                // Char.IsLetter and Char.IsNumber accept any Unicode letter or digit, not just
                // ASCII. The delimiter SECTION_FILTER_DELIM is a letter, so it is kept rather than
                // replaced.
                if (!Char.IsLetter(c) && !Char.IsNumber(c))
                {
                    filter = filter.Substring(0, i) + "_" + filter.Substring(i + 1, filter.Length - i - 1);
                }
            }

            // A counter suffix is appended so that two filters that differ only in punctuation
            // still produce different names. For example, "A.B" and "A-B" both become "A_B", and
            // then "A_B_1" and "A_B_2".
            return filter + "_" + GetUniqueNum();
        }

        /// <summary>
        /// Replaces XML reserved characters with xml-friendly references
        /// </summary>
        /// <param name="str">The string to process</param>
        /// <returns>An xml-safe string</returns>
        internal static string String2XmlString(string str)
        {
            // The ampersand must be replaced first. Otherwise the ampersands added by the later
            // replacements would be escaped again, turning "<" into "&amp;lt;".
            return str.Replace("&", "&amp;").Replace(">", "&gt;").Replace("<", "&lt;").Replace("'", "&apos;").Replace("\"", "&quot;");
        }

        /// <summary>
        /// Replaces XML reserved characters with xml-friendly references
        /// </summary>
        /// <param name="str">The string to process</param>
        /// <returns>An xml-safe string</returns>
        internal static string XmlString2String(string str)
        {
            // Here "&amp;" is decoded first, so input that was escaped twice is decoded only once
            // per entity. "&amp;lt;" becomes "&lt;", not "<".
            return str.Replace("&amp;", "&").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&apos;", "'").Replace("&quot;", "\"");
        }

        /// <summary>
        /// Converts and XmlReader "line" into a string
        /// </summary>
        /// <param name="reader">XmlReader to generate from</param>
        /// <returns>A string format of the current state of the XmlReader</returns>
        internal static string GenerateXmlLine(XmlReader reader)
        {
            string curLine = "";
            string name = reader.Name;
            string value = reader.Value;
            bool isEmptyElement = reader.IsEmptyElement;
            // Text and whitespace values are re-escaped because reader.Value returns them already
            // decoded.
            value = String2XmlString(value);

            if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
                curLine = value;
            else
            {
                // Nodes without a name, and the XML declaration, produce null, so callers must
                // treat null as "emit nothing".
                if (name.Length < 1 || reader.NodeType == XmlNodeType.XmlDeclaration)
                {
                    return null;
                }
                else if (name.Equals("w:proofErr"))
                {
                    // w:proofErr elements are always left out of the rebuilt output.
                    return null;
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    curLine = "</" + name + ">";
                }
                else
                {
                    curLine = "<";
                    curLine += name;
                    while (reader.MoveToNextAttribute())
                    {
                        // Attribute values use a different escaping from text. Double quotes
                        // become single quotes instead of "&quot;" so that the value can be
                        // wrapped in double quotes.
                        value = reader.Value.Replace("&", "&amp;").Replace("\"", "'").Replace(">", "&gt;").Replace("<", "&lt;");
                        curLine += " " + reader.Name + "=\"" + value + "\"";

                        // If we copy the DM, ignore this whole element
                        if (value.Contains("mm_dm"))
                        {
                            return null;
                        }
                    }

                    // IsEmptyElement is read before the attribute loop, because
                    // MoveToNextAttribute moves the reader onto an attribute node, where that
                    // property reports false.
                    if (isEmptyElement)
                    {
                        curLine += "/>";
                    }
                    else
                    {
                        curLine += ">";
                    }
                }
            }

            return curLine;
        }

        /// <summary>
        /// Determine if the current tag should be handled as an AMP tag
        /// </summary>
        /// <param name="reader">Reader Line to check</param>
        /// <returns>true if it is an AMP tag</returns>
        internal static bool IsPresentsTag(XmlReader reader)
        {
            // Any exception from the reader is treated as "not an AMP tag" instead of being passed
            // on.
            try
            {
                if (reader.NamespaceURI.Equals(AMP_NAMESPACE_URI))
                {
                    return true;
                }
                else if (reader.Name.Equals("w:customXml"))
                {
                    // w:customXml elements are always treated as AMP tags, whatever their
                    // namespace.
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determine if the current tag should be handled as an AMP Format tag
        /// </summary>
        /// <param name="reader">Reader Line to check</param>
        /// <returns>true if it is an AMP format tag</returns>
        internal static bool IsPresentsFormatTag(XmlReader reader)
        {
            try
            {
                if (reader.NamespaceURI.Equals(AMP_NAMESPACE_URI))
                {
                    // Only elements in the AMP namespace whose local name ends in "Format" count.
                    // For example, "AuthorNameFormat" counts, but "Format" in any other namespace
                    // does not.
                    if (reader.LocalName.EndsWith("Format"))
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determine if the current text is a end format tag
        /// </summary>
        /// <param name="line">The line to test</param>
        /// <returns>true if it is a format clostag</returns>
        internal static bool IsMarkedFormattingTag(string line)
        {
            try
            {
                // A null line throws inside the try and is reported as false.
                return line.StartsWith(FORMAT_LOCATION);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determine if the element is a simple element that we can process subsequent to the initial read
        /// </summary>
        /// <param name="elementName">Name of the element to check</param>
        /// <returns>True if it is a Simple Element</returns>
        internal static bool IsSimpleElement(string elementName)
        {
            try
            {
                // The match is case-sensitive and exact. A null name lands in the catch and
                // returns false.
                return elementName.Equals("MRN")
                || elementName.Equals("MT")
                || elementName.Equals("DocTitle")
                || elementName.Equals("ADT")
                || elementName.Equals("XPath");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieve the xpath of the Formatting Template from the End tag
        /// </summary>
        /// <param name="line">The line to parse</param>
        /// <returns>The xpath format template to call.  Passing an incorrect line will result in a haywire xpath</returns>
        internal static string GetFormattingTemplateName(string line)
        {
            string templateName = null;
            // The template name is everything after the FORMAT_LOCATION marker. The prefix itself
            // is not checked, so this should only be called on lines that passed
            // IsMarkedFormattingTag.
            int startPos = FORMAT_LOCATION.Length;

            try
            {
                templateName = line.Substring(startPos);
            }
            catch (Exception ex)
            {
                // This only throws when the line is null or shorter than the marker.
                throw new ArgumentException("Could not parse element name", ex);
            }

            return templateName;
        }

        /// <summary>
        /// Convert a string to an XmlReader
        /// </summary>
        /// <param name="str">The string to convert</param>
        /// <returns>An XmlReader prepared with the string contents</returns>
        internal static XmlReader ConvertToXmlReader(string str)
        {
            // The text is read through a StringReader, so any encoding named in the declaration
            // is ignored.
            StringReader stringReader = new StringReader(str);
            XmlReaderSettings xrs = new XmlReaderSettings();
            xrs.IgnoreWhitespace = false;
            xrs.IgnoreProcessingInstructions = true;
            // Character checking is turned off, so characters that are invalid in XML but present
            // in WordML text do not stop parsing.
            xrs.CheckCharacters = false;
            // CloseInput is set so that disposing the reader also disposes the StringReader it
            // owns.
            xrs.CloseInput = true;
            xrs.ValidationType = ValidationType.None;
            xrs.ValidationFlags = XmlSchemaValidationFlags.None;
            xrs.ConformanceLevel = ConformanceLevel.Document;
            XmlReader xmlr = XmlReader.Create(stringReader, xrs);
            return xmlr;
        }
        /// <summary>
        /// Counter to allow for unique XSL variables
        /// </summary>
        internal static ushort uniqueNum_ = 0;
    }
}
