using System;
using System.Text;
using System.Collections.Generic;

namespace Publish
{
    /// <summary>
    /// Represents the XSL that gets written out to Saxon
    /// </summary>
    class Output
    {
        #region Private Variables
        private List<Template> _templates;                      // Templates to match against
        private List<String> _mainTemplate;                     // Initial XSL file lines
        private List<String> _sections;                         // Keep track of the sections for when the user finally selects a filter
        private List<PlainTextListDefintion> _plainTextListDefinitions;    // Keep track of list definitions

        private bool _hideSectionsWithEmptyTitles;              // Tells the XSL we need to filter sections with no title
        private bool _hideSectionsWithEmptyBodies;              // Tells the XSL we need to filter sections with no body
        private bool _additionalParagraphAsLinebreak;           // Tells the XSL to treat paragraphs as linebreaks
        private bool _plainTextTables;                          // Tells the XSL to treat tables to be plaintext

        /// <summary>
        /// List numbering ids handed out for converted lists start at 250, and each read of
        /// AvailableDefaultListIndex takes the next one.
        /// </summary>
        private int _availableDefaultListIndex = 250;           // All lists to a convert...by default if exist must start from 250
        private StringBuilder _defaultListDefinitions = new StringBuilder();    // Contains the XML required to specify default lists

        private Dictionary<String, String> _documentProperties; // Contains our document metadata for the custom.xml part output

        private string _ordering = "cda";
        private String _plainTextListFont;                      // The Font specified for numbered/bulleted lists
        private String _plainTextListSize;                      // The Text Size specified for numbered/bulleted lists
        private String _plainTextTableFont = "Courier New";     // The Font specified for tables in plain text documents
        private String _plainTextTableSize = "24";              // The Text Size specified for tables in plain text documents

        private String _spacingParaPara;                        // Spacing to use for the Paragraph followed by Paragraph case
        private String _spacingParaList;                        // Spacing to use for the Paragraph followed by List case
        private String _spacingParaTable;                       // Spacing to use for the Paragraph followed by Table case
        private String _spacingListPara;                        // Spacing to use for the List followed by Paragraph case
        private String _spacingListList;                        // Spacing to use for the List followed by List case
        private String _spacingListTable;                       // Spacing to use for the List followed by Table case
        private String _spacingTablePara;                       // Spacing to use for the Table followed by Paragraph case
        private String _spacingTableList;                       // Spacing to use for the Table followed by List case
        private String _spacingTableTable;                      // Spacing to use for the Table followed by Table case

        private int _listItemSpacing = 1;                       // Spacing to put between list items
        #endregion

        #region Constructors
        /// <summary>
        /// Create a new instance of Output.
        /// </summary>
        internal Output()
        {
            _templates = new List<Template>();
            _mainTemplate = new List<String>();
            _sections = new List<String>();
            _plainTextListDefinitions = new List<PlainTextListDefintion>();

            _documentProperties = new Dictionary<String, String>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get or set or sort the plain text list definitions.
        /// </summary>
        internal List<PlainTextListDefintion> PlainTextListDefinitions
        {
            get { return _plainTextListDefinitions; }
            set { _plainTextListDefinitions = value; }
        }

        /// <summary>
        /// Get the count of sections this Output contains.
        /// </summary>
        internal int SectionCount
        {
            get { return _sections.Count; }
        }

        /// <summary>
        /// Get the number of lines this output contains.
        /// </summary>
        internal int LineCount
        {
            get { return _mainTemplate.Count; }
        }

        /// <summary>
        /// Gets the next available index of this list.
        /// This can't be an indicator of the count of default lists because
        /// users may have defined lists arbitraily; so the driver can't count
        /// on the list to contain 250 entries.
        /// </summary>
        internal int AvailableDefaultListIndex
        {
            get
            {
                // Reading the property has a side effect: each get returns the current value and
                // increments it. The first read returns 250 and the second 251. Avoid reading it
                // just to inspect it.
                return _availableDefaultListIndex++;
            }
        }

        /// <summary>
        /// Gets all of default list definitions specified in this list.
        /// </summary>
        internal String DefaultListDefinitions
        {
            get { return _defaultListDefinitions.ToString(); }
        }
        
        internal string Ordering
        {
            get { return _ordering; }
            set
            {
                _ordering = value;
            }
        }

        /// <summary>
        /// Gets or sets whether section filtering should hide sections with blank titles.
        /// </summary>
        internal bool HideSectionsWithEmptyTitles
        {
            get { return _hideSectionsWithEmptyTitles; }
            set { _hideSectionsWithEmptyTitles = value; }
        }

        /// <summary>
        /// Gets or sets whether section filtering should hide sections with no elements.
        /// </summary>
        internal bool HideSectionsWithEmptyBodies
        {
            get { return _hideSectionsWithEmptyBodies; }
            set { _hideSectionsWithEmptyBodies = value; }
        }

        /// <summary>
        /// Gets or sets whether the output should have paragraphs as linebreaks.
        /// </summary>
        internal bool AdditionalParagraphAsLinebreak
        {
            get { return _additionalParagraphAsLinebreak; }
            set { _additionalParagraphAsLinebreak = value; }
        }

       
        /// <summary>
        /// Indicates whether this Output has any templates in it other than the filterless 
        /// and -MMT- templates.  The .xaml uses this to determine whether or not it should
        /// show the option for 'Change Filter'.
        /// </summary>
        internal bool HasFilteredSections
        {
            get
            {
                for (int i = 0; i < _sections.Count; i++)
                {
                    if (!_sections[i].StartsWith("Filterless") &&
                        !_sections[i].StartsWith("-MMT-"))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets whether all tables in a plain text output should be plain-text'd
        /// </summary>
        internal Boolean PlainTextTables
        {
            get { return _plainTextTables; }
            set { _plainTextTables = value; }
        }

        /// <summary>
        /// Gets or sets the font to use for lists in plain text
        /// </summary>
        internal String PlainTextListFont
        {
            get { return _plainTextListFont; }
            set { _plainTextListFont = value; }
        }

        /// <summary>
        /// Gets or sets the font size to use for lists in plain text
        /// </summary>
        internal String PlainTextListSize
        {
            get { return _plainTextListSize; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    _plainTextListSize = null;
                    return;
                }

                // The size is stored doubled, for example "12" becomes "24". The input is parsed
                // as Int16, so non-numeric or out-of-range text throws, and doubling is done in
                // Int32 to avoid overflow.
                Int32 temp = Convert.ToInt16(value);
                temp *= 2;
                _plainTextListSize = Convert.ToString(temp);
            }
        }

        /// <summary>
        /// Gets or sets the font to use for tables in plain text
        /// </summary>
        internal String PlainTextTableFont
        {
            get { return _plainTextTableFont; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    // An empty font falls back to the same default as the field initialiser.
                    _plainTextTableFont = "Courier New";
                    return;
                }

                _plainTextTableFont = value;
            }
        }

        /// <summary>
        /// Gets or sets the font size to use for tables in plain text
        /// </summary>
        internal String PlainTextTableSize
        {
            get { return _plainTextTableSize; }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    // "24" is the default after doubling, which is 12 input units.
                    _plainTextTableSize = "24";
                    return;
                }

                // Same doubling as PlainTextListSize. Values already doubled must not be assigned
                // back here, or they double again.
                Int32 temp = Convert.ToInt16(value);
                temp *= 2;
                _plainTextTableSize = Convert.ToString(temp);
            }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingParaPara
        {
            get { return _spacingParaPara; }
            set { _spacingParaPara = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingParaList
        {
            get { return _spacingParaList; }
            set { _spacingParaList = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingParaTable
        {
            get { return _spacingParaTable; }
            set { _spacingParaTable = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingListPara
        {
            get { return _spacingListPara; }
            set { _spacingListPara = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingListList
        {
            get { return _spacingListList; }
            set { _spacingListList = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingListTable
        {
            get { return _spacingListTable; }
            set { _spacingListTable = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingTablePara
        {
            get { return _spacingTablePara; }
            set { _spacingTablePara = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingTableList
        {
            get { return _spacingTableList; }
            set { _spacingTableList = value; }
        }

        /// <summary>
        /// Gets or sets the spacing to use between document format combinations.
        /// </summary>
        internal String SpacingTableTable
        {
            get { return _spacingTableTable; }
            set { _spacingTableTable = value; }
        }

        /// <summary>
        /// Gets or sets the amount of spacing to put between list items.
        /// </summary>
        internal Int32 ListItemSpacing
        {
            get { return _listItemSpacing; }
            set { _listItemSpacing = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds a line to the initial XSL template.
        /// </summary>
        /// <param name="line"></param>
        internal void AddLine(String line)
        {
            _mainTemplate.Add(line);
        }

        /// <summary>
        /// Adds an array of lines to the initial XSL template.
        /// </summary>
        /// <param name="lines"></param>
        internal void AddLines(String[] lines)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                _mainTemplate.Add(lines[i]);
            }
        }

        /// <summary>
        /// Gets the line of the primary XSL template at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        internal String GetLine(int index)
        {
            return _mainTemplate[index];
        }

        /// <summary>
        /// Deletes the line from the primary XSL template at the specified index.
        /// </summary>
        /// <param name="index"></param>
        internal void DeleteLine(int index)
        {
            _mainTemplate.RemoveAt(index);
        }
        
        /// <summary>
        /// Adds a line to the default list definitions.
        /// </summary>
        /// <param name="def"></param>
        internal void AddDefaultListDefinition(String def)
        {
            _defaultListDefinitions.AppendLine(def);
        }

        /// <summary>
        /// Adds an XSL template to initial XSL template.
        /// </summary>
        /// <param name="template"></param>
        internal void AddTemplate(Template template)
        {
            _templates.Add(template);
        }

        internal void AddTemplates(List<Template> templates)
        {
            _templates.AddRange(templates);
        }

        /// <summary>
        /// Returns true if this template is the first section in the template list.
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        internal bool IsFirstSection(Template section)
        {
            // Only the first "Section" template decides the result. The result is also true when
            // no Section template exists.
            foreach (Template template in _templates)
            {
                if (template.Type.Equals("Section"))
                {
                    if (template == section)
                    {
                        return true;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a concatenated section filter to the internal list.  This also goes nicely with 
        /// the way we were doping the code originally and was coupled to the UI.
        /// </summary>
        /// <param name="sectionFilter"></param>
        internal void AddSectionFilter(String sectionFilter)
        {
            _sections.Add(sectionFilter);
        }

        /// <summary>
        /// Gets just the .xaml filter names, as they're being tracked in 
        /// concatenated form in the internal list.
        /// </summary>
        /// <returns>list of filters</returns>
        public List<String> GetSectionFilters()
        {
            List<String> filters = new List<string>();
            foreach (String section in _sections)
            {
                // Names ending in "_Body" are internal companions of a filter and are left out of
                // the list shown for selection.
                if (!section.EndsWith("_Body"))
                {
                    filters.Add(section);
                }
            }
            return filters;
        }

        /// <summary>
        /// Gets the template that has the filter that's passed in.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        internal Template GetTemplate(String filter)
        {
            // "Filterless" matches by name prefix, skipping its _Body companion. Other filters are
            // searched up to two subsection levels deep, and the first match wins.
            if (filter.Equals("Filterless"))
            {
                foreach (Template template in _templates)
                {
                    if (template.Name.StartsWith("Filterless_")
                        && !template.Name.EndsWith("_Body"))
                    {
                        return template;
                    }
                }
            }
            else
            {
                foreach (Template template in _templates)
                {
                    if (template.GetConcatFilter().Equals(filter))
                    {
                        return template;
                    }
                    
                    for (int i = 0; i < template.SubSectionTemplateCount; i++)
                    {
                        Template subsubtemplate = template.GetSubsectionTemplate(i);

                        if (subsubtemplate.GetConcatFilter().Equals(filter))
                        {
                            return subsubtemplate;
                        }

                        for (int j = 0; j < subsubtemplate.SubSectionTemplateCount; j++)
                        {
                            Template subsubsubtemplate = subsubtemplate.GetSubsectionTemplate(j);

                            if (subsubsubtemplate.GetConcatFilter().Equals(filter))
                            {
                                return subsubsubtemplate;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns whether this output already contains a template with
        /// the supplied name.
        /// </summary>
        /// <param name="name">name of template to find</param>
        /// <returns></returns>
        internal Boolean ContainsTemplate(String name)
        {
            foreach (Template template in _templates)
            {
                if (template.Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Concatenates all the lines in this output in XSL format as a string.
        /// </summary>
        /// <returns></returns>
        internal String GetOutput()
        {
            StringBuilder sb = new StringBuilder();

            foreach (string n in _mainTemplate)
            {
                sb.Append(n);
            }

            // The main template lines are expected to leave an open CDATA text node inside an open
            // template, and these lines close both. The other templates follow at the top level of
            // the stylesheet.
            sb.Append("]]></xsl:text>");
            sb.Append("</xsl:template>");

            foreach (Template t in _templates)
            {
                sb.Append(t.ToString());
            }

            sb.Append("</xsl:stylesheet>");

            return sb.ToString();
        }
        #endregion
    }
}
