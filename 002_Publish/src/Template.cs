using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Publish
{
    /// <summary>
    /// Holds one plain-text list level built from raw setting strings: its list type, the escaped
    /// suffix written after each marker, and the indent rules.
    /// </summary>
    class PlainTextListDefintion
    {
        public listType Type;
        public bool IndentAsSpaces;
        public int IndentQuantity;
        public string Suffix = "";

        public PlainTextListDefintion(
            string textListFormat,
            string suffix,
            string bullet,
            string bulletSuffix,
            string listIndentSpaces,
            string listIndentQty)
        {

            // An empty bullet string skips the bullet branch; any other value must parse as a
            // boolean or Convert.ToBoolean throws FormatException.
            if (bullet != "")
            {
                if(System.Convert.ToBoolean(bullet))
                {
                    this.Type = listType.bullets;
                }

                this.Suffix = bulletSuffix;
            }

            // Numbered formats and the plain suffix apply only when the bullet flag did not select
            // bullets; a bullet entry keeps the bullet suffix.
            if (this.Type != listType.bullets)
            {
                switch (textListFormat)
                {
                    case "Numbers":
                        this.Type = listType.numbering;
                        break;
                    case "Capital letters":
                        this.Type = listType.letters;
                        break;
                    case "Lowercase letters":
                        this.Type = listType.lettersSmall;
                        break;
                    case "Roman numerals (capitals)":
                        this.Type = listType.roman;
                        break;
                    case "Roman numerals (lowercase)":
                        this.Type = listType.romanSmall;
                        break;
                    // An unrecognised format leaves Type at its default enum value.
                    default:
                        break;
                }

                this.Suffix = suffix;
            }

            // {TAB} closes the current text run, emits a tab element and reopens a
            // space-preserving run, so the suffix must be spliced into an open w:t element.
            Suffix = Suffix.Replace("{TAB}", "</w:t><w:tab/><w:t xml:space=\"preserve\">");
            // Undoes one level of double escaping in the suffix so entities reach the output
            // escaped once, for example "&amp;gt;" becomes "&gt;".
            Suffix = Suffix.Replace("&amp;gt;", "&gt;");
            Suffix = Suffix.Replace("&amp;lt;", "&lt;");
            Suffix = Suffix.Replace("&amp;apos;", "&apos;");
            Suffix = Suffix.Replace("&amp;quot;", "&quot;");
            // The "&amp;amp;" replacement runs last so that its "&amp;" result is never re-read by
            // the earlier replacements.
            Suffix = Suffix.Replace("&amp;amp;", "&amp;");

            // An empty flag is read as false so the conversion below does not throw.
            if (listIndentSpaces == "")
            {
                listIndentSpaces = "false";
            }

            this.IndentAsSpaces = System.Convert.ToBoolean(listIndentSpaces);

            if (listIndentQty == "")
            {
                listIndentQty = "0";
            }

            // Convert.ToInt16 throws on non-numeric text and on values outside the Int16 range.
            this.IndentQuantity = System.Convert.ToInt16(listIndentQty);
        }
    }

    /**
     * A datastructure used to build a generic output to any markup language.
     */
    class Template
    {
        /**
         * Name of this template. 
         */
        protected string _name;
        public string Name
        {
            get
            {
                if (_name == null)
                    return "";
                else
                    return _name;
            }
            set
            {
                _name = value;
            }
        }

        /**
         * The contents of this template. Contains method overloads for adding/removing elements.
         */
        protected ArrayList _lines;
        /**
         * The number of lines in this template.
         */
        public int LineCount
        {
            get
            {
                return _lines.Count;
            }
        }
        

        /**
         * A collection of distinct strings that are written out after the first line of the template.
         */
        protected ArrayList _xslVariables;
        public int XslVariableCount
        {
            get
            {
                return _xslVariables.Count;
            }
        }

        /**
         * For use by the main @Section template only. This variable stores the type of a section as determined by the Xml content
         * in Template._Transform.ts.
         */
        private string _type = "";
        public string Type
        {
            get
            {
                if (_type == null)
                    return "";
                else
                    return _type;
            }
            set
            {
                _type = value;
            }
        }

        /**
         * Keeps track of the name and value attributes of this template.
         */
        private Hashtable _attributes;

        private List<Template> _formattingTemplates;
        public int FormattingTemplateCount
        {
            get
            {
                if (_formattingTemplates == null)
                    return 0;
                else
                    return _formattingTemplates.Count;
            }
        }

        private List<Template> _subsectionTemplates;
        public int SubSectionTemplateCount
        {
            get
            {
                if (_subsectionTemplates == null)
                    return 0;
                else
                    return _subsectionTemplates.Count;
            }
        }

        /**
        * Determines whether or not any of this template object's direct subsections has a filter.
        */
        public bool HasFilteredSubSections
        {
            get
            {
                if (_subsectionTemplates == null)
                    return false;

                // A subsection counts as filtered only if its filter is non-empty and does not
                // start with "Filterless".
                foreach (Template subsection in _subsectionTemplates)
                {
                    // GetAttribute upper-cases filter values, so the prefix test ignores case.
                    if (!subsection.GetAttribute("filter").StartsWith("Filterless", StringComparison.OrdinalIgnoreCase) &&
                        !subsection.GetAttribute("filter").Equals(""))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool HasFilterlessSubSection
        {
            get
            {
                if (_subsectionTemplates == null)
                    return false;

                foreach (Template subsection in _subsectionTemplates)
                {
                    if (subsection.GetAttribute("filter").StartsWith("Filterless", StringComparison.OrdinalIgnoreCase) || 
                        subsection.GetAttribute("filter").Equals(""))
                    {
                        return true;
                    }

                    // A subsection whose filter equals this template's filter followed by "-MMT-"
                    // also counts as filterless, as in the concatenated form built by
                    // GetConcatFilter.
                    if(subsection.GetAttribute("filter").Equals(
                        this.GetAttribute("filter") + "-MMT-"))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private Template _parentTemplate;
        public Template ParentTemplate
        {
            get
            {
                return _parentTemplate;
            }
            set
            {
                _parentTemplate = value;
            }
        }

        private string _tableProperties;
        public string TableProperties
        {
            get
            {
                // With no stored properties this builds a default open table and its property
                // block, a grid style with single borders on every edge, and leaves the table
                // element unclosed for the caller to fill in.
                if (_tableProperties.Equals(""))
                {
                    StringBuilder sb = new StringBuilder();

                    sb.Append("<w:tbl>");
                    sb.Append("<w:tblPr>");

                    sb.Append("<w:tblStyle w:val=\"TableGrid\"/>");
                    sb.Append("<w:tblW w:w=\"0\" w:type=\"auto\"/>");
                    sb.Append("<w:tblLook w:val=\"04A0\"/>");

                    sb.Append("<w:tblBorders>");
                    sb.Append("<w:top w:val=\"single\" w:sz=\"1\"/>");
                    sb.Append("<w:left w:val=\"single\" w:sz=\"1\"/>");
                    sb.Append("<w:bottom w:val=\"single\" w:sz=\"1\"/>");
                    sb.Append("<w:right w:val=\"single\" w:sz=\"1\"/>");
                    sb.Append("<w:insideH w:val=\"single\" w:sz=\"1\"/>");
                    sb.Append("<w:insideV w:val=\"single\" w:sz=\"1\"/>");
                    sb.Append("</w:tblBorders>");

                    sb.Append("</w:tblPr>");

                    return sb.ToString();
                }

                return _tableProperties;                
            }
            set
            {
                _tableProperties = value;
            }
        }

        private string _bodyParaProperties;
        public string BodyParaProperties
        {
            get
            {
                // With no stored properties a bare paragraph opening tag is returned, so callers
                // always get a usable paragraph start.
                if (_bodyParaProperties.Equals(""))
                {
                    return "<w:p>";
                }

                return _bodyParaProperties;
            }
            set
            {
                _bodyParaProperties = value;
            }
        }

        string _defaultListFormatting;
        public string ListFormatting
        {
            get
            {
                if (_defaultListFormatting == null)
                    return "";

                return _defaultListFormatting;
            }
            set
            {
                _defaultListFormatting = value;
            }
        }

        /// <summary>
        /// -1 means no default list has been chosen.
        /// </summary>
        int _defaultListIndex = -1;
        public int DefaultListIndex
        {
            get
            {
                return _defaultListIndex;
            }
            set
            {
                _defaultListIndex = value;
            }
        }

        bool _useLocalPlainTextSettings;
        public bool UseLocalPlainTextSettings
        {
            get
            {
                return _useLocalPlainTextSettings;
            }
            set
            {
                _useLocalPlainTextSettings = value;
            }
        }

        List<PlainTextListDefintion> _plainTextListDefinitions;
        public List<PlainTextListDefintion> PlainTextListDefinitions
        {
            get
            {
                return _plainTextListDefinitions;
            }
            set
            {
                _plainTextListDefinitions = value;
            }
        }

        string _plainTextListFont;
        public string PlainTextListFont
        {
            get
            {
                return _plainTextListFont;
            }
            set
            {
                _plainTextListFont = value;
            }
        }

        string _plainTextListSize;
        public string PlainTextListSize
        {
            get
            {
                return _plainTextListSize;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _plainTextListSize = null;
                    return;
                }

                // The value is given in points and stored doubled as half-points, for example "11"
                // is stored as "22"; empty input clears the size to null.
                int font = System.Convert.ToInt16(value);
                font = font * 2;
                _plainTextListSize = System.Convert.ToString(font);
            }
        }

        string _plainTextTableFont = "Courier New";
        public string PlainTextTableFont
        {
            get
            {
                return _plainTextTableFont;
            }
            set
            {
                // Empty or null input restores the default table font instead of clearing it.
                if (string.IsNullOrEmpty(value))
                {
                    _plainTextTableFont = "Courier New";
                    return;
                }

                _plainTextTableFont = value;
            }
        }

        string _plainTextTableSize = "24";
        public string PlainTextTableSize
        {
            get
            {
                return _plainTextTableSize;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _plainTextTableSize = "24";
                    return;
                }

                // The value is stored doubled as half-points, so "12" becomes "24"; empty input
                // restores the default "24", which is 12 points.
                int font = System.Convert.ToInt16(value);
                font = font * 2;
                _plainTextTableSize = System.Convert.ToString(font);
            }
        }

        /**
        * No-arg constructor.
        */
        public Template ()
        {
            this.initialize("");
        }

        /**
         * @constructor
         * @param string name a unique <code>String</code> identifier for the template.
         */
        public Template(string name)
        {
            // Only the one-argument constructor rejects null; the no-argument constructor uses an
            // empty name.
            if (name == null)
                throw new ArgumentNullException("Supplied name is null");

            this.initialize(name);
        }

        /// <summary>
        /// Every collection and the table and paragraph property strings start empty rather than
        /// null, which the Count properties and the property getters depend on.
        /// </summary>
        private void initialize(string name)
        {
            _lines = new ArrayList();
            _attributes = new Hashtable();
            _xslVariables = new ArrayList();
            _formattingTemplates = new List<Template>();
            _subsectionTemplates = new List<Template>();
            _plainTextListDefinitions = new List<PlainTextListDefintion>();
            _name = name;
            _tableProperties = "";
            _bodyParaProperties = "";
        }

        /**
         * Appends a String line to the end of the lines <code>ArrayList</code>.
         * @param string line String to append to the end of the lines <code>ArrayList</code>.
         * @throws ArgumentNullException if line is <code>null</code>.
         */
        public void AppendLine(string line)
        {
            if (line == null)
                throw new ArgumentNullException("Supplied line is null");

            _lines.Add(line);
        }

        /**
         * Returns a String at a specified position of the lines <code>ArrayList</code>.
         * 
         * @param int index The position in the <code>ArrayList</code> of the <code>String</code> you wish to look at.
         * @throws ArgumentOutOfRangeException if index is outside the bounds of the Lines <code>ArrayList</code>. 
         */
        public string GetLine(int index)
        {
            if (index < 0 || index > _lines.Count - 1)
                throw new ArgumentOutOfRangeException();

            return ((string)_lines[index]);
        }

        /**
         * Deletes a <code>String</code> at a specified position of the lines <code>ArrayList</code>.
         * 
         * @param int index The position in the <code>ArrayList</code> of the <code>String</code> you wish to delete.
         * @throws ArgumentOutOfRangeException if index is outside the bounds of the Lines <code>ArrayList</code>. 
         */
        public void DeleteLine(int index)
        {
            if (index < 0 || index > _lines.Count - 1)
                throw new ArgumentOutOfRangeException();

            _lines.RemoveAt(index);
        }

        /**
         * Inserts a String at a specified position of the lines <code>ArrayList</code>.
         * 
         * @param int index in the lines <code>ArrayList</code> to insert line.
         * @param string line <code>String</code> to insert into lines <code>ArrayList</code>.
         * @throws ArgumentOutOfRangeException if index is outside the bounds of the Lines <code>ArrayList</code>.
         * @throws ArgumentNullException if line is null.
         */
        public void InsertLine(int index, string line)
        {
            // Count itself is allowed here so a line can be placed after the last one.
            if (index < 0 || index > _lines.Count)
                throw new ArgumentOutOfRangeException();

            if (line == null)
                throw new ArgumentNullException("Supplied line is null");

            // The first two branches both append at the end, so the result matches Insert for any
            // index from 0 to Count.
            if (index == 0 && _lines.Count == 0)
                _lines.Add(line);
            else if (index == _lines.Count)
                _lines.Add(line);
            else
                _lines.Insert(index, line);
        }

        /**
         * Replaces a String at a specified position of the lines <code>ArrayList</code>.
         * 
         * @param int index in the lines <code>ArrayList</code> to be replaced.
         * @param string line <code>String</code> to be inserted.
         * @throws ArgumentOutOfRangeException if index is outside the bounds of the Lines <code>ArrayList</code>.
         * If the Lines <code>ArrayList</code> is empty.
         * @throws ArgumentNullException if line is null.
         */
        public void ReplaceLine(int index, string line)
        {
            if (index < 0 || index > _lines.Count - 1)
                throw new ArgumentOutOfRangeException();

            if (index == 0 && _lines.Count == 0)
                throw new ArgumentOutOfRangeException();

            if (line == null)
                throw new ArgumentNullException("Supplied line is null");

            _lines[index] = line;
        }

        /**
         * Searches the lines <code>ArrayList</code> for a supplied string and returns the index of the first match.
         * 
         * @param string searchTerm the string to look for in the lines <code>ArrayList<code>.
         * @return the index of the first match, -1 if there was no match.
         */
        public int FindLineContaining(string searchTerm)
        {
            if(_lines.Count == 0)
                return -1;

            if (searchTerm == null)
                return -1;

            // Lines are added only through null-checked methods, but a null entry is still skipped
            // rather than stopping the search.
            for (int i = 0; i < _lines.Count; i++)
            {
                try
                {
                    if (((string)_lines[i]).Contains(searchTerm))
                        return i;
                }
                catch(NullReferenceException)
                {
                    // do nothing
                }
                
            }

            return -1;
        }

        /**
         * Resets the lines array.
         */
        public void ClearLines()
        {
            // This swaps in a fresh list; XSL variables and child templates are left in place.
            _lines = new ArrayList();
        }

        /**
         * Adds a string to the xslVariables <code>ArrayList</code> if it is not already present.
         * @param string line
         */
        public void AddXslVariable(string line)
        {

            // Empty and null variables are dropped, and a duplicate is kept only once, so each
            // variable is written once in ToString.
            if (line == null || line.Equals(""))
                return;

            for (int i = 0; i < _xslVariables.Count; i++)
            {
                if (((string)_xslVariables[i]).Equals(line))
                {
                    return;
                }
            }

            _xslVariables.Add(line);
        }

        public string GetXslVariable(int index)
        {
            if (index < 0 || index > _xslVariables.Count - 1)
                throw new ArgumentOutOfRangeException();

            return ((string)_xslVariables[index]);
        }
        /**
         * Adds a stated name and value pair in the Attributes <code>Hashtable</code>.
         * @param string name <code>Hashtable</code> key.
         * @param string value value paired with <code>Hashtable</code> key.
         * @throws ArgumentNullException if name or value is <code>null</code>.
         */
        public void AddAttribute(string name, string value)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            if (value == null)
                throw new ArgumentNullException("Value cannot be null");

            // Hashtable.Add throws ArgumentException if the name is already present; use
            // ReplaceAttribute to overwrite.
            _attributes.Add(name, value);
        }

        /**
         * Sets a stated name and value pair in the Attributes <code>Hashtable</code>, replacing any existing value.
         * @param string name <code>Hashtable</code> key.
         * @param string value value paired with <code>Hashtable</code> key.
         * @throws ArgumentNullException if name or value is <code>null</code>.
         */
        public void ReplaceAttribute(string name, string value)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            if (value == null)
                throw new ArgumentNullException("Value cannot be null");

            _attributes[name] = value;
        }
        /**
         * Checks to see if the Attributes <code>Hashtable</code> contains a key equal
         * to the supplied name.
         * @param string name <code>Hashtable</code> key.
         * @return bool <code>true</code> if <code>Hashtable</code> contains key, otherwise false.
         * @throws ArgumentNullException if name is <code>null</code>.
         */
        public bool ContainsAttribute(string name)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            return _attributes.ContainsKey(name);
        }

        /**
         * Returns the value assigned to the name supplied.
         * @param string name <code>Hashtable</code> key.
         * @return string value associated with <code>Hashtable</code> key. String.Empty if the key is not found.
         * @throws ArgumentNullException if name is <code>null</code>.
         */
        public string GetAttribute(string name)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            // A missing key and an unset value both read as an empty string.
            if (_attributes[name] == null)
                return "";

            if (name.Equals("filter"))
            {
                // Filter values are upper-cased for comparison, so entities are turned back to
                // lower case. Bare apostrophes are doubled, as an XPath string literal in single
                // quotes needs.
                string sFilter = ((string)_attributes[name]).ToUpper();

                sFilter = sFilter.Replace("&AMP;", "&amp;");
                sFilter = sFilter.Replace("&GT;", "&gt;");
                sFilter = sFilter.Replace("&LT;", "&lt;");
                sFilter = sFilter.Replace("&APOS;", "&apos;");
                sFilter = sFilter.Replace("&QUOT;", "&quot;");
                sFilter = sFilter.Replace("'", "''");

                // Callers compare filters against this trimmed, upper-cased form, so stored
                // filters must be compared through GetAttribute.
                return sFilter.Trim();
            }

            return (string)_attributes[name];
        }

        /**
         * Used to add child nodes that contain the formatting markup to the formatting templates list.
         * 
         * @param FormattingTemplate formattingTemplate <code>FormattingTemplate</code> object to be added to the formatting templates list.
         * @throws ArgumentNullException if formattingTemplate object or the formattingTemplate object's name is null.
         */
        public void AddFormattingTemplate(Template formattingTemplate)
        {
            if (formattingTemplate == null)
                throw new ArgumentNullException("Template cannot be null");

            if (formattingTemplate.Name == null)
                throw new ArgumentNullException("Template.Name cannot be null");

            _formattingTemplates.Add(formattingTemplate);
        }

        /**
         * Uses the supplied name to find and return a child node.
         * 
         * @param string name String value of the child node's name.
         * @return Template templates Template object that was searched for, or null if there is none.
         * @throws ArgumentNullException if name is null.
         */
        public Template GetFormattingTemplate(string name)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            for (int i = 0; i < _formattingTemplates.Count; i++)
            {
                if (_formattingTemplates[i].Name.Equals(name))
                {
                    return _formattingTemplates[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The empty-list check after the range checks never triggers on its own, since an empty
        /// list already fails the first check.
        /// </summary>
        public Template GetFormattingTemplate(int index)
        {
            if (index > _formattingTemplates.Count - 1)
                throw new IndexOutOfRangeException("The supplied index is greater than the allowable range");

            if (index < 0)
                throw new IndexOutOfRangeException("Index must be greater or equal to 0");

            if (_formattingTemplates.Count == 0)
                throw new IndexOutOfRangeException("The list is empty");

            return _formattingTemplates[index];
        }

        /// <summary>
        /// No bounds or null check is done; List indexing throws ArgumentOutOfRangeException on a
        /// bad index.
        /// </summary>
        public void UpdateFormattingTemplate(int index, Template template)
        {
            _formattingTemplates[index] = template;            
        }

        public bool ContainsFormattingTemplate(string name)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            for (int i = 0; i < _formattingTemplates.Count; i++)
            {
                if (_formattingTemplates[i].Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }

        /**
         * Inserts well-formed XSL conditional statements into templates.
         * 
         * @param int index indicates the line in the template into which the statements are to be inserted.
         * @param string parentElementName name of a parent element such as <c>Observation</c>.
         * @param string formatElementName name of a child element of the parent element, such as <c>CodeDisplayName</c>.
         * @param bool when indicates whether or not a <c>when</c> or an <c>if</c> statement should be used.
         * @throws ArguementNullException if either parentElementName or formatElementName is <c>null</c>.
         * @throws ArgumentOutOfRangeException if <c>index</c> does not fit within the bounds of the template class's <c>ArrayList</c>
         * <c>lines</c>.
         */
        public void InsertXslConditionalAt(int index, string parentElementName, string formatElementName, bool when)
        {
            if ((parentElementName == null) || (formatElementName == null))
                throw new ArgumentNullException("Element Name cannot be null");

            if ((index < 0) || (index > this.LineCount))
                throw new ArgumentOutOfRangeException("Index does not fit within bounds of lines array");

            bool bPreviousLineIsXslTextTag = false;

            // If the previous line ends by opening a CDATA text block, the inserted condition
            // first closes that block so the XSL stays well formed.
            if (index > 0 && this.GetLine(index - 1).EndsWith("<xsl:text disable-output-escaping=\"yes\"><![CDATA["))
                bPreviousLineIsXslTextTag = true;

            if (index == this.LineCount)
            {
                // When appending, the when branch does not close an open text block while the if
                // branch always does; both leave a new CDATA text block open for the lines that
                // follow.
                if (when)
                    this.AppendLine("<xsl:when test=\"" + Xsl.Conditional.Get(parentElementName + formatElementName) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                else
                    this.AppendLine("]]></xsl:text>" +
                                    "<xsl:if test=\"" + Xsl.Conditional.Get(parentElementName + formatElementName) + "\">" +
                                    "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            else
            {
                if (when)
                {
                    if (bPreviousLineIsXslTextTag)
                        this.InsertLine(index, "]]></xsl:text><xsl:when test=\"" + Xsl.Conditional.Get(parentElementName + formatElementName) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    else
                        this.InsertLine(index, "<xsl:when test=\"" + Xsl.Conditional.Get(parentElementName + formatElementName) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
                else
                {
                    if (bPreviousLineIsXslTextTag)
                        this.InsertLine(index, "]]></xsl:text>" +
                                                "<xsl:if test=\"" + Xsl.Conditional.Get(parentElementName + formatElementName) + "\">" +
                                                "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                    else
                        this.InsertLine(index, "<xsl:if test=\"" + Xsl.Conditional.Get(parentElementName + formatElementName) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                }
            }
        }

        /**
         * Replaces a line in a template with an XSL value of statement that exports the contents of the supplied CDA tag.
         * 
         * @param int templateIndex the index of the <c>FormattingTemplate</c> that is to be modified.
         * @param int lineIndex the line at which to insert the modified code.
         * @param string parentElementName the name of the parent element in the supplied <c>Template</c> object.
         * @param string formatElementName the name of the child element whose content is to be retrieved.
         * @throws ArguementNullException if either parentElementName or formatElementName is <c>null</c>.
         * @throws ArgumentOutOfRangeException if <c>templateIndex</c> does not fit within the bounds of the formatting templates list
         * or <c>lineIndex</c> does not fit within the bounds of that template's <c>lines</c>.
         */
        public void ReplaceCdaXslValueAt(int templateIndex, int lineIndex, string parentElementName, string formatElementName)
        {
            if ((parentElementName == null) || (formatElementName == null))
                throw new ArgumentNullException("Element Name cannot be null");

            if ((templateIndex < 0) || (templateIndex >= this.FormattingTemplateCount))
                throw new ArgumentOutOfRangeException("Template index does not fit within bounds of formatting templates list");

            if ((lineIndex < 0) || (lineIndex >= this.GetFormattingTemplate(templateIndex).LineCount))
                throw new ArgumentOutOfRangeException("Line index does not fit within bounds of lines array for the specified formatting template");

            // The replacement closes the open text block, writes the value lookup and reopens a
            // CDATA text block, so it must stand between two literal-text lines.
            this.GetFormattingTemplate(templateIndex).ReplaceLine(lineIndex, "]]></xsl:text>" + Xsl.Value.Get(parentElementName + formatElementName) + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
        }

        public void ReplaceCdaXslValueAt(int lineIndex, string parentElementName, string formatElementName)
        {
            if ((parentElementName == null) || (formatElementName == null))
                throw new ArgumentNullException("Element Name cannot be null");

            if ((lineIndex < 0) || (lineIndex >= this.LineCount))
                throw new ArgumentOutOfRangeException("Line index does not fit within bounds of lines array for the specified formatting template");

            // For a Section the lookup is always the title of the enclosing element; the filter
            // read below does not change the output.
            if (parentElementName.Equals("Section"))
            {
                Template tmplt; // used to get access to the subsection template information, if the Section has a filter
                if (this.ParentTemplate != null)
                {
                    // Walks at most two levels up, to the grandparent if one exists, otherwise the
                    // parent or this template itself.
                    tmplt = this._parentTemplate;

                    if (tmplt._parentTemplate != null)
                        tmplt = tmplt._parentTemplate;
                }
                else
                {
                    tmplt = this;
                }

                if (tmplt.ContainsAttribute("filter"))
                {
                    string filter = tmplt.GetAttribute("filter");
                    
                }

                this.ReplaceLine(lineIndex, "]]></xsl:text><xsl:value-of select=\"normalize-space(./../cda:title)\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            else
                this.ReplaceLine(lineIndex, "]]></xsl:text>" + Xsl.Value.Get(parentElementName + formatElementName) + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
        }

        /**
         * Inserts into a template an XSL value of statement that exports the contents of the supplied CDA tag.
         * 
         * @param int lineIndex the line at which to insert the modified code.
         * @param string parentElementName the name of the parent element in the supplied <c>Template</c> object.
         * @param string formatElementName the name of the child element whose content is to be retrieved.
         * @throws ArguementNullException if either parentElementName or formatElementName is <c>null</c>.
         * @throws ArgumentOutOfRangeException if <c>lineIndex</c> does not fit within the bounds of the template class's <c>ArrayList</c>
         * <c>lines</c>.
         */
        public void InsertCdaXslValueAt(int lineIndex, string parentElementName, string formatElementName)
        {
            if ((parentElementName == null) || (formatElementName == null))
                throw new ArgumentNullException("Element Name cannot be null");

            if ((lineIndex < 0) || (lineIndex > this.LineCount))
                throw new ArgumentOutOfRangeException("Index does not fit within bounds of lines array");

            // Section values always emit the enclosing title; filter and filterIsCode are read but
            // do not change the emitted line.
            if (parentElementName.Equals("Section"))
            {
                Template tmplt; // used to get access to the subsection template information, if the Section has a filter
                if (this.ParentTemplate != null)
                {
                    tmplt = this._parentTemplate;

                    if (tmplt._parentTemplate != null)
                        tmplt = tmplt._parentTemplate;
                }
                else
                {
                    tmplt = this;
                }

                string filter = "";
                bool isCode = false;
                

                if (tmplt.ContainsAttribute("filter"))
                {
                    filter = tmplt.GetAttribute("filter");
                }

                if (tmplt.ContainsAttribute("filterIsCode"))
                {
                    // Convert.ToBoolean throws FormatException if filterIsCode holds text other
                    // than a boolean string.
                    isCode = System.Convert.ToBoolean(tmplt.GetAttribute("filterIsCode"));
                }

                if (lineIndex == this.LineCount)
                    this.AppendLine("]]></xsl:text><xsl:value-of select=\"normalize-space(./../cda:title)\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                else
                    this.InsertLine(lineIndex, "]]></xsl:text><xsl:value-of select=\"normalize-space(./../cda:title)\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }
            else
            {
                if (lineIndex == this.LineCount)
                    this.AppendLine("]]></xsl:text>" + Xsl.Value.Get(parentElementName + formatElementName) + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
                else
                    this.InsertLine(lineIndex, "]]></xsl:text>" + Xsl.Value.Get(parentElementName + formatElementName) + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            }

        }

        /**
         * Adds a subsection template to this template's list and makes this template its parent.
         * 
         * @param Template subsectionTemplate the subsection to add.
         */
        public void AddSubsectionTemplate(Template subsectionTemplate)
        {
            if (subsectionTemplate == null)
                throw new ArgumentNullException("Template cannot be null");

            if (subsectionTemplate.Name == null)
                throw new ArgumentNullException("Template.Name cannot be null");

            // The parent link is set before the add, so filter walks from the child reach this
            // template.
            subsectionTemplate._parentTemplate = this;
            _subsectionTemplates.Add(subsectionTemplate);
        }

        /**
         * Gets the subsection template at the index supplied.
         * 
         * @param int index the index in the subsection template list to get.
         * @return Template the subsection template.
         */
        public Template GetSubsectionTemplate(int index)
        {
            if (index > _subsectionTemplates.Count - 1)
                throw new IndexOutOfRangeException("The supplied index is greater than the allowable range");

            if (index < 0)
                throw new IndexOutOfRangeException("Index must be greater or equal to 0");

            if (_subsectionTemplates.Count == 0)
                throw new IndexOutOfRangeException("The list is empty");

            return _subsectionTemplates[index];
        }

        /// <summary>
        /// Compares against the upper-cased form GetAttribute returns, so the supplied filter must
        /// be in that form; no match throws instead of returning null.
        /// </summary>
        public Template GetSubsectionTemplate(string filter)
        {
            if (filter == null)
                throw new ArgumentNullException("Null filter is not permitted");

            if (_subsectionTemplates.Count == 0)
                throw new IndexOutOfRangeException("The list is empty");

            for (int i = 0; i < this.SubSectionTemplateCount; i++)
            {
                if (this._subsectionTemplates[i].GetAttribute("filter").Equals(filter))
                    return this._subsectionTemplates[i];
            }

            throw new IndexOutOfRangeException("There were no subsections that matched the supplied filter");
        }

        /**
         * Checks to see if the subsection templates list contains a template whose name
         * equals the supplied name.
         * @param string name the subsection template name.
         * @return bool <code>true</code> if a matching subsection exists, otherwise false.
         * @throws ArgumentNullException if name is <code>null</code>.
         */
        public bool ContainsSubsectionTemplate(string name)
        {
            if (name == null)
                throw new ArgumentNullException("Name cannot be null");

            for (int i = 0; i < _subsectionTemplates.Count; i++)
            {
                if (this._subsectionTemplates[i].Name.Equals(name))
                    return true;
            }

            return false;
        }
        /**
        * Returns a string that represents the filter attributes of a template object and
        * its parent objects.
        * 
        * @return string the concatenated filter
        */
        public string GetConcatFilter()
        {
            string sFilter = this.GetAttribute("filter");

            for (Template tmplt = this._parentTemplate; tmplt != null; tmplt = tmplt._parentTemplate)
            {
                // Builds the path from the top ancestor down, joined by "-MMT-"; for example a
                // parent "A" over child "B" gives "A-MMT-B".
                sFilter = tmplt.GetAttribute("filter") + "-MMT-" + sFilter;
            }

            if (sFilter == null)
                sFilter = "";

            // Chains made only of empty filters, up to three levels deep, get named markers; for
            // example two empty levels give "-MMT-", which becomes "FilterlessSub".
            if (sFilter.Equals(""))
                sFilter = "Filterless";
            else if (sFilter.Equals("-MMT-"))
                sFilter = "FilterlessSub";
            else if (sFilter.Equals("-MMT--MMT-"))
                sFilter = "FilterlessSubSub";

            return sFilter;
        }

        /**
        * Returns a string array representing all of this template object's filters and
        * its parent objects, ordered from the topmost parent down to this object.
        * 
         * @return string[]
        */
        public string[] GetFilterArray()
        {
            List<string> filters = new List<string>();

            filters.Add(this.GetAttribute("filter"));

            for (Template tmplt = this._parentTemplate; tmplt != null; tmplt = tmplt._parentTemplate)
            {
                filters.Add(tmplt.GetAttribute("filter"));
            }

            // Filters are collected from this template upward, so the list is reversed to run from
            // the topmost parent down.
            filters.Reverse();

            return filters.ToArray();            
        }

        /**
        * Returns a bool array representing the filterIsCode attributes of this template object and
        * its parent objects, ordered from the topmost parent down to this object.
        * 
         * @return bool[]
        */
        public bool[] GetFilterIsCodeArray()
        {
            List<bool> codes = new List<bool>();

            // A missing filterIsCode reads as an empty string, which Convert.ToBoolean rejects
            // with FormatException, so every template in the chain needs this attribute.
            codes.Add(System.Convert.ToBoolean(this.GetAttribute("filterIsCode")));

            for (Template tmplt = this._parentTemplate; tmplt != null; tmplt = tmplt._parentTemplate)
            {
                codes.Add(System.Convert.ToBoolean(tmplt.GetAttribute("filterIsCode")));
            }

            codes.Reverse();

            return codes.ToArray();
        }

        /**
         * Returns a concatenated String of the array elements from the start index
         * through the end index.
         * 
         * @param int startIndex the array index at which the string starts.
         * @param int endIndex the array index at which the string stops, inclusive.
         * @return string the concatenated string.
         */
        public string GetStringRange(int startIndex, int endIndex)
        {
            // Both bounds are inclusive, so startIndex equal to endIndex returns that single line.
            if (startIndex < 0)
                throw new ArgumentOutOfRangeException("startIndex must be greater than or equal to 0");

            if (endIndex > _lines.Count - 1)
                throw new ArgumentOutOfRangeException("endIndex cannot be greater than the highest line index");

            if (endIndex < startIndex)
                throw new ArgumentOutOfRangeException("endIndex must be greater or equal to the start index");

            string range = "";

            for (int i = startIndex; i <= endIndex; i++)
            {
                try
                {
                    range += _lines[i];
                }
                catch (NullReferenceException)
                {
                    // do nothing
                }
            }

            return range;
        }

        /**
         * The string representation of this object. Extracts the content of the lines array.
         * @return string
         */       
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            for (int i = 0; i < _lines.Count; i++)
            {
                // XSL variables are written once, just before the second line, so the first line
                // must be the opening element they belong inside; with a single line they are
                // never written.
                if (i == 1 && this.XslVariableCount > 0)
                {
                    for (int ii = 0; ii < _xslVariables.Count; ii++)
                    {
                        result.Append(_xslVariables[ii]);
                    }
                }

                // A line marked as a formatting tag is replaced by the full rendered text of the
                // formatting template it names, recursively.
                if (Tools.IsMarkedFormattingTag((string)_lines[i]))
                {
                    // If no formatting template has that name, the lookup returns null and the
                    // ToString call below throws NullReferenceException.
                    Template tmplt = this.GetFormattingTemplate(Tools.GetFormattingTemplateName((string)_lines[i]));
                    result.Append(tmplt.ToString());
                }
                else
                    result.Append(_lines[i]);
            }

            return result.ToString();
        }
    }   
}
