/*
 * Holds the static helpers for marking up Word documents with AMP XML elements: name constants for
 * elements, attributes and values; lookups that walk Word XMLNode trees; and routines that add the
 * AMP root element, insert XML fragments and sections at the cursor, and keep line breaks around
 * them. Most helpers read the static WordApp without a null check, so it must be assigned before
 * they run. The preview, user settings, date formats and service tree are created lazily and
 * shared by all callers. Attributes are written through SetAttribute and read through
 * GetAttribute, which convert between XML and .NET boolean spellings. updateAMPVersion upgrades
 * documents stamped with older schema versions.
 */
using System;
using System.Collections;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security.Principal;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using AMP.DocumentModel;
using SyteLio.ErrorReporting;
using AMP.TaskPanel.Templates;
using AMP.Ribbons;
using AMP.Preview;
using SyteLio.DataView;
using SyteLio;
using SyteLio.ServerAccess;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using System.Threading;

namespace AMP {
    public partial class WordTools {
        /// <summary>
        /// Schema version that AddAmpNode and updateAMPVersion write into the AMP element's version
        /// attribute; updateAMPVersion compares a document's stored version against older values to
        /// decide whether the spacing upgrade runs.
        /// </summary>
        public static String AmpXsdVersion = "1.5";

        #region Statics
        /// <summary>
        /// Single shared instance handed out by getDateTools.
        /// </summary>
        private static DateTools dateTools = new AMP.DateTools();
        /// <summary>
        /// Built lazily by GetServiceTreeControl and rebuilt whenever its tree view has no nodes.
        /// </summary>
        private static FastServiceCatalogTree treeBrowser_ = null;

        /// <summary>
        /// Passed by reference wherever a Word COM method takes an optional argument that should
        /// keep its default.
        /// </summary>
        public static object missing_ = System.Type.Missing;
        /// <summary>
        /// Parsed copy of the embedded AMP schema, loaded once by GetDateFormatStrings.
        /// </summary>
        private static XmlDocument ampSchema_ = null;
        /// <summary>
        /// Cache of the date format enumeration values; null until GetDateFormatStrings first runs.
        /// </summary>
        private static string[] dateFormats_ = null;

        /// <summary>
        /// Namespace of HL7 CDA documents, bound to the hl7 prefix by NewCdsXmlNamespaceManager.
        /// </summary>
        public static readonly string HL7_NAMESPACE       = "urn:hl7-org:v3";
        public static readonly string MM_NAMESPACE        = "http://welrevan.com/cdaExtensions";
        /// <summary>
        /// Namespace under which the AMP schema is registered with Word and attached to documents;
        /// AddAmpNode creates the AMP element in it.
        /// </summary>
        public static readonly string AMP_NAMESPACE       = "http://www.welrevan.com/AMP.xsd";
        public static readonly string XS_NAMESPACE        = "http://www.w3.org/2001/XMLSchema";
        /// <summary>
        /// Same URI as AMP_NAMESPACE, bound to the mstns prefix for XPath queries against the
        /// schema.
        /// </summary>
        public static readonly string MSTNS_NAMESPACE     = "http://www.welrevan.com/AMP.xsd";
        /// <summary>
        /// Same URI again, bound to the ns1 prefix by NewXsdXmlNamespaceManager.
        /// </summary>
        public static readonly string NS1_NAMESPACE       = "http://www.welrevan.com/AMP.xsd";

        public static readonly string MS_ACTION_NAMESPACE = "ActionsPane";

        public static readonly string WORDVAR_DM             = @"mm_dm";
        public static readonly string WORDVAR_DM_OIDPATH     = @"mm_dm_oidPath";
        public static readonly string WORDVAR_DM_DISPNAME    = @"mm_dm_dispName";
        public static readonly string WORDVAR_DM_CODE        = @"mm_dm_code";
        public static readonly string WORDVAR_DM_CODESYSTEM  = @"mm_dm_codeSystem";
        public static readonly string WORDVAR_DM_CODEDISNAME = "mm_dm_codeDisplayName";
        public static readonly string WORDVAR_INFO           = @"mm_info";

        public static readonly string WELREVAN_LIB     = "WelreVan";
        public static readonly string WELREVAN_LIB_GENERIC   = "Generic";
        public static readonly string WELREVAN_LIB_SNIPPETS  = "Snippets";
        public static readonly string WELREVAN_LIB_NUMBERING = "Numbering";

        /// <summary>
        /// User configuration key whose value AddAmpNode copies into a new AMP element's
        /// sectionOrdering attribute.
        /// </summary>
        public static readonly string REGISTRY_SECTION_ORDERING = "SectionOrdering";

        public static readonly string VAL_STRING                  = @"string";
        public static readonly string VAL_NUMERIC                 = @"numeric";
        public static readonly string VAL_DATE                    = @"date";
        /// <summary>
        /// Possible values of the sectionOrdering attribute; AddAmpNode falls back to the cda value
        /// when the user configuration has none.
        /// </summary>
        public static readonly string VAL_SECTIONORDER_TEMPLATE   = @"template";
        public static readonly string VAL_SECTIONORDER_CDA        = @"cda";
        public static readonly string VAL_SECTIONORDER_GROUPING   = "grouping";

        /// <summary>
        /// Stored table format values; each one pairs with the display text of the same suffix
        /// declared just below.
        /// </summary>
        public static readonly string VAL_TABLEFORMATTYPE_WORD       = "word";
        public static readonly string VAL_TABLEFORMATTYPE_SPACE      = "space";
        public static readonly string VAL_TABLEFORMATTYPE_127        = "127";
        public static readonly string VAL_TABLEFORMATTYPE_FANCY      = "fancy";
        public static readonly string VAL_TABLEFORMATTYPE_BORDERLESS = "borderless";

        /// <summary>
        /// Text shown to the user for the stored value with the same suffix above.
        /// </summary>
        public static readonly string VAL_TABLEFORMATTYPE_WORD_DISP      = "Word Defined";
        public static readonly string VAL_TABLEFORMATTYPE_SPACE_DISP     = "ASCII Space";
        public static readonly string VAL_TABLEFORMATTYPE_127_DISP       = "ASCII Basic";
        public static readonly string VAL_TABLEFORMATTYPE_FANCY_DISP     = "ASCII Fancy";
        public static readonly string VAL_TABLEFORMATTYPE_BORDERLESS_DISP= "ASCII Borderless";

        /// <summary>
        /// Written by AddAmpNode and updateAMPVersion with the running assembly's four-part
        /// version, for example 2.0.1.7.
        /// </summary>
        public static readonly String ATTR_PLUGIN_VERSION = "pluginVersion";
        public static readonly String ATTR_VERSION        = "version";
        public static readonly String ATTR_CUSTOM_NUMBERING        = "customNumbering";
        public static readonly String ATTR_CUSTOM_NUMBERING_SUFFIX = "customNumberingSuffix";
        public static readonly String ATTR_CUSTOM_NUMBERING2_SUFFIX = "customNumberingSuffix2";
        public static readonly String ATTR_CUSTOM_NUMBERING3_SUFFIX = "customNumberingSuffix3";

        public static readonly String ATTR_CUSTOM_NUMBERING_AS_BULLET = "customNumberingAsBullet";
        public static readonly String ATTR_CUSTOM_NUMBERING_AS_BULLET_SUFFIX = "customNumberingAsBulletSuffix";
        public static readonly String ATTR_CUSTOM_NUMBERING_AS_BULLET2 = "customNumberingAsBullet2";
        public static readonly String ATTR_CUSTOM_NUMBERING_AS_BULLET2_SUFFIX = "customNumberingAsBulletSuffix2";
        public static readonly String ATTR_CUSTOM_NUMBERING_AS_BULLET3 = "customNumberingAsBullet3";
        public static readonly String ATTR_CUSTOM_NUMBERING_AS_BULLET3_SUFFIX = "customNumberingAsBulletSuffix3";

        public static readonly String ATTR_SHOWCDABOOKMARKS = "showCdaBookmarksInWord"; 
        /// <summary>
        /// ATTR_PROVIDER, ATTR_TYPE and ATTR_TABLETYPE all name the same attribute, type, so they
        /// read and write one value on a node.
        /// </summary>
        public static readonly String ATTR_PROVIDER = "type";
        public static readonly String ATTR_XPATH = "path";
        /// <summary>
        /// Holds a list of entries joined by FILTER_DELIMITER; GetFilter splits it and SetFilter
        /// joins it.
        /// </summary>
        public static readonly String ATTR_FILTER = "filter";
        /// <summary>
        /// Read as a boolean; when true, the filter entries are codes and go through
        /// WrittenFormCache mapping.
        /// </summary>
        public static readonly String ATTR_FILTER_IS_CODE = "filterIsCode";
        public static readonly String ATTR_ITEM_SPACING = "itemSpacing";
        /// <summary>
        /// Legacy per-section spacing attribute; InsertXML rewrites it in incoming XML, and
        /// updatePre1_3Spacing moves its value to paragraphParagraphSpacing.
        /// </summary>
        public static readonly String ATTR_PARA_SPACING = "paraSpacing";
        public static readonly String ATTR_CHILDSECTION_PARA = "childSectionAsParagraph";
        public static readonly String ATTR_DEFAULT_TEXT = "defaultText";
        public static readonly String ATTR_PRE_CONDITIONAL = "preTextConditional";
        public static readonly String ATTR_POST_CONDITIONAL = "postTextConditional";
        public static readonly String ATTR_DATEFORMAT = "dateFormat";
        public static readonly String ATTR_ADT_GROUP = "group";
        public static readonly String ATTR_ADT_PROPERTY = "property";

        //Table Group
        public static readonly String ATTR_TYPE = "type";
        public static readonly String ATTR_TABLETYPE = "type";
        public static readonly String ATTR_TABLECONFIG = "configuration";
        public static readonly String ATTR_NUMBERFORMAT = "numberFormat";     //id of group item format
        public static readonly String ATTR_HIDEBODY = "hideSectionsWithEmptyBody";
        public static readonly String ATTR_HIDETITLE = "hideSectionsWithEmptyTitle";
        public static readonly String ATTR_BASICLAYOUTONLY = "basicLayoutOnly";
        public static readonly String ATTR_FIRSTROWISHEADER = "firstRowIsHeader";

        public static readonly String ATTR_SECTION_ORDERING = "sectionOrdering";
        public static readonly String ATTR_GROUP_FORMATING = "groupFormatting";

        /// <summary>
        /// Set to true on every new AMP element in the main story by AddAmpNode.
        /// </summary>
        public static readonly String ATTR_PARA_AS_LINEBREAK = "additionalPargraphAsLinebreak";

        public static readonly String ATTR_CONTINUAL_NUMBERING = "continualNumbering";

        //Plain text tables
        public static readonly String ATTR_LOCAL_PLAINTEXT_SETTINGS = "uselocalPlainTextSettings";
        public static readonly String ATTR_FONTNAMELIST = "PlainTextFontList";
        public static readonly String ATTR_FONTSIZELIST = "PlainTextSizeList";
        public static readonly String ATTR_FONTNAMETABLE = "PlainTextFontTable";
        public static readonly String ATTR_FONTSIZETABLE = "PlainTextSizeTable";

        //Text Spacing Group
        public static readonly String ATTR_NORMALIZEPARAINDENT = "normalizeParagraphIndentation";
        public static readonly String ATTR_SUBSECTIONSAMELINE = "startSubsectionsOnSameLineAsTitle";
        /// <summary>
        /// The nine spacing attributes from here to tableTableSpacing each get the value 2 on a new
        /// AMP element and again during the pre-1.3 upgrade.
        /// </summary>
        public static readonly String ATTR_PARA_PARA_SPACING = "paragraphParagraphSpacing";
        public static readonly String ATTR_PARA_LIST_SPACING = "paragraphListSpacing";
        public static readonly String ATTR_PARA_TABLE_SPACING = "paragraphTableSpacing";

        public static readonly String ATTR_LIST_PARA_SPACING = "listParagraphSpacing";
        public static readonly String ATTR_LIST_LIST_SPACING = "listListSpacing";
        public static readonly String ATTR_LIST_TABLE_SPACING = "listTableSpacing";

        public static readonly String ATTR_TABLE_PARA_SPACING = "tableParagraphSpacing";
        public static readonly String ATTR_TABLE_LIST_SPACING = "tableListSpacing";
        public static readonly String ATTR_TABLE_TABLE_SPACING = "tableTableSpacing";


        public static readonly String ATTR_TEXT_LIST_TYPE = "textListFormat";
        public static readonly String ATTR_TEXT_LIST_TYPE2 = "textListFormat2";
        public static readonly String ATTR_TEXT_LIST_TYPE3 = "textListFormat3";

        public static readonly String ATTR_LIST_INDENT_SPACES = "listIndentSpaces";
        public static readonly String ATTR_LIST_INDENT_SPACES2 = "listIndentSpaces2";
        public static readonly String ATTR_LIST_INDENT_SPACES3 = "listIndentSpaces3";

        public static readonly String ATTR_LIST_INDENT_QTY = "listIndentQty";
        public static readonly String ATTR_LIST_INDENT_QTY2 = "listIndentQty2";
        public static readonly String ATTR_LIST_INDENT_QTY3 = "listIndentQty3";

        /// <summary>
        /// Choices offered for the plain text font and size settings.
        /// </summary>
        public static string[] FONTS = new string[] {"Terminal", "Courier", "Courier New", "Fixedsys", "Lucida Console"};
        public static string[] TEXT_LIST_FORMATS = new string[] {"Numbers","Capital letters","Lowercase letters","Roman numerals (capitals)","Roman numerals (lowercase)"};

        public static string[] FONTSIZES = new string[] {"8", "9", "10", "11", "12", "13", "14", "15", "16", "17", "18"};
        /// <summary>
        /// Separator between entries in a filter attribute value.
        /// </summary>
        public static readonly char FILTER_DELIMITER = 'Ï';

        /// <summary>
        /// Name of the root element that wraps a whole story; several lookups search the XML nodes
        /// for the first element with this name.
        /// </summary>
        public static readonly String ELEM_AMP = "AMP";
        public static readonly String ELEM_FORMAT = "Format";
        public static readonly String ELEM_DATE = "Date";
        public static readonly String ELEM_DOCTITLE = "DocTitle";
        public static readonly String ELEM_SECTION = "Section";
        public static readonly String ELEM_SUBSECTION = "SubSection";
        public static readonly String ELEM_SUBSUBSECTION = "SubSubSection";
        public static readonly String ELEM_AUTHOR  = "Author";
        public static readonly String ELEM_PATIENT = "Patient";
        public static readonly String ELEM_MRN       = "MRN";
        public static readonly String ELEM_DOB       = "DOB";
        public static readonly String ELEM_MT        = "MT";
        public static readonly String ELEM_CUSTOMPROPERTY = "CustomProperty";
        public static readonly String ELEM_XPATH = "XPath";
        public static readonly String ELEM_RELATED_ENTITY = "RelatedEntity";

        //Fancy Format Group
        public static readonly String ELEM_TITLE_FORMAT = "TitleFormat";
        public static readonly String ELEM_BODY_FORMAT = "BodyFormat";
        public static readonly String ELEM_ENUMERATIONFORMAT = "EnumerationFormat";
        public static readonly String ELEM_TABLEFORMAT = "TableFormat";
        public static readonly String ELEM_BOOKMARKFORMAT = "BookmarkFormat";
        public static readonly String ELEM_SUFFIX_FORMAT = "SuffixFormat";
        public static readonly String ELEM_PREFIX_FORMAT = "PrefixFormat";
        public static readonly String ELEM_FNAME_FORMAT = "FirstFormat";
        public static readonly String ELEM_MNAME_FORMAT = "MiddleFormat";
        public static readonly String ELEM_LNAME_FORMAT = "LastFormat";
        public static readonly String ELEM_ADDRLINE1_FORMAT = "Line1Format";
        public static readonly String ELEM_ADDRLINE2_FORMAT = "Line2Format";
        public static readonly String ELEM_CITY_FORMAT = "CityFormat";
        public static readonly String ELEM_STATE_FORMAT = "StateFormat";
        public static readonly String ELEM_ZIP_FORMAT = "ZipFormat";
        public static readonly String ELEM_NAME = "Name";
        public static readonly String ELEM_ADDRESS = "Address";

        public static readonly String ELEM_CONDITIONAL = "Conditional";
        public static readonly String ELEM_CONDITIOBLOCK = "ConditionBlock";

        #endregion Statics

        #region ActiveStatics

        /// <summary>
        /// Set to true only by DoConnect after the server dialog returns OK; nothing in this code
        /// sets it back to false.
        /// </summary>
        private static bool connected = false;
        /// <summary>
        /// Created on first use by ReadFromUserConfig or WriteUserConfig and then shared.
        /// </summary>
        private static UserSettings userSettings = null;
        private static AMP.Preview.Preview preview_;
        /// <summary>
        /// Filled once by RootNodeNames and used by FindRootParent.
        /// </summary>
        private static ArrayList rootNodeNames_;
        /// <summary>
        /// Assigned from outside through WordApp; the Word helpers dereference it directly, so they
        /// fail until it is set.
        /// </summary>
        private static Microsoft.Office.Interop.Word.Application wordApp_;
        private static AMP.Ribbons.AMPRibbon ribbon_;

        /// <summary>
        /// Returns one shared Preview control, creating it on the first call.
        /// </summary>
        public static AMP.Preview.Preview GetPreviewControl() {
            if (preview_ == null) {
                preview_ = new AMP.Preview.Preview();
            }
            return preview_;
        }

        /// <summary>
        /// Ribbon instance stored for other code to reach; this code only gets and sets it.
        /// </summary>
        public static AMPRibbon Ribbon {
            get {
                return ribbon_;
            }
            set {
                ribbon_ = value;
            }
        }

        public static Microsoft.Office.Interop.Word.Application WordApp {
            get {
                return wordApp_;
            }
            set {
                wordApp_ = value;
            }
        }

        /// <summary>
        /// Lazily builds the list of element names that count as root-level markup for
        /// FindRootParent; the AMP element itself is not in it.
        /// </summary>
        public static ArrayList RootNodeNames {
            get {
                if (rootNodeNames_ == null) {
                    rootNodeNames_ = new ArrayList();
                    rootNodeNames_.Add(ELEM_DATE);
                    rootNodeNames_.Add(ELEM_DOCTITLE);
                    rootNodeNames_.Add(ELEM_SECTION);
                    rootNodeNames_.Add(ELEM_SUBSECTION);
                    rootNodeNames_.Add(ELEM_SUBSUBSECTION);
                    rootNodeNames_.Add(ELEM_AUTHOR);
                    rootNodeNames_.Add(ELEM_PATIENT);
                    rootNodeNames_.Add(ELEM_MRN);
                    rootNodeNames_.Add(ELEM_DOB);
                    rootNodeNames_.Add(ELEM_MT);
                    rootNodeNames_.Add(ELEM_CUSTOMPROPERTY);
                    rootNodeNames_.Add(ELEM_XPATH);
                    rootNodeNames_.Add(ELEM_RELATED_ENTITY);

                    rootNodeNames_.Add(ELEM_CONDITIONAL);
                    rootNodeNames_.Add(ELEM_CONDITIOBLOCK);
                }
                return rootNodeNames_;
            }
        }
        #endregion ActiveStatics

        #region Util

        /// <summary>
        /// Walks up from node and returns the first node, node itself included, whose name is in
        /// RootNodeNames; if none matches, it returns the topmost ancestor. For example, from a
        /// node inside a Section, it climbs until it reaches the Section and returns it. A null
        /// node gives null.
        /// </summary>
        public static XMLNode FindRootParent(XMLNode node) {
            if (node == null) {
                return null;
            } else if (node.ParentNode == null || RootNodeNames.Contains(node.BaseName)) {
                return node;
            } else {
                return FindRootParent(node.ParentNode);
            } 
        }

        /// <summary>
        /// Returns the nearest node, starting with node itself, whose BaseName equals parentName
        /// exactly, or null once the climb passes the top without a match.
        /// </summary>
        public static XMLNode FindParent(XMLNode node, String parentName) {
            if (node == null) {
                return null;
            } else if (parentName == node.BaseName) {
                return node;
            } else {
                return FindParent(node.ParentNode, parentName);
            }
        }

        /// <summary>
        /// Searches the XML nodes of the story that holds the cursor, as chosen by GetStoryXml, and
        /// returns the first AMP element. If GetStoryXml returns null, the Count call throws; that
        /// exception, like any other, is reported silently and turns into null.
        /// </summary>
        public static XMLNode getAMPNode() {
            try {
                Microsoft.Office.Interop.Word.XMLNodes arrNodes = GetStoryXml();
                // Word collections are 1-based, so the loop runs from 1 through Count.
                for (int i = 1; i <= arrNodes.Count; i++) {
                    if (arrNodes.get_Item(i).BaseName == WordTools.ELEM_AMP) {
                        return arrNodes.get_Item(i);
                    }
                }
                return null;
            } catch (Exception e) {
                ErrorUtil.ReportSilentException(e);
                return null;
            }
        }

        /// <summary>
        /// Uses the active document, so an open document is needed; with none, the overload below
        /// dereferences null.
        /// </summary>
        public static XMLNode GetMainDocumentAmpNode() {
            return GetMainDocumentAmpNode(GetActiveDocument());
        }

        /// <summary>
        /// Looks only in the main text story, wherever the cursor is, so header and footer AMP
        /// elements are never returned here.
        /// </summary>
        public static XMLNode GetMainDocumentAmpNode(Microsoft.Office.Interop.Word.Document doc) {
            Microsoft.Office.Interop.Word.XMLNodes arrNodes = doc.StoryRanges[Microsoft.Office.Interop.Word.WdStoryType.wdMainTextStory].XMLNodes;
            for (int i = 1; i <= arrNodes.Count; i++) {
                if (arrNodes.get_Item(i).BaseName == WordTools.ELEM_AMP) {
                    return arrNodes.get_Item(i);
                }
            }
            return null;
        }

        public static bool HasAmpNode() {
            return WordTools.getAMPNode() != null;
        }

        /// <summary>
        /// True whenever the selection sits inside any XML element, not only root elements.
        /// </summary>
        public static bool IsWithinRootNode() {
            Microsoft.Office.Interop.Word.XMLNode node = WordApp.ActiveWindow.Selection.XMLParentNode;
            if (node == null) {
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Checks just the innermost element around the selection, so a match on an outer ancestor
        /// returns false.
        /// </summary>
        public static bool IsDirectInNode(String elemName) {
            Microsoft.Office.Interop.Word.XMLNode node = WordApp.ActiveWindow.Selection.XMLParentNode;
            if (node == null) {
                return false;
            } else {
                return node.BaseName == elemName;
            }
        }
        /// <summary>
        /// Climbs from the element around the selection to its topmost ancestor and reports whether
        /// that ancestor is the AMP element; false when the selection is outside all markup.
        /// </summary>
        public static bool IsRootNodeIsAmpNode() {
            Microsoft.Office.Interop.Word.XMLNode tmpNode = WordApp.ActiveWindow.Selection.XMLParentNode;
            if (tmpNode == null) {
                return false;
            }
            while (tmpNode.ParentNode != null) {
                tmpNode = tmpNode.ParentNode;
            }
            return (tmpNode.BaseName == WordTools.ELEM_AMP);
        }

        /**
         * Returns the range for the story that the cursor is currently in
         **/
        public static Microsoft.Office.Interop.Word.Range GetStoryRange() {
            // Each header and footer case returns the range from section 1 only. The main text
            // story and any other story type fall through to null, which GetStoryXml treats as a
            // request for the whole document's nodes.
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdEvenPagesFooterStory) {
                return WordApp.ActiveDocument.Sections.get_Item(1).Footers.get_Item(WdHeaderFooterIndex.wdHeaderFooterEvenPages).Range;
            }
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdFirstPageFooterStory) {
                return WordApp.ActiveDocument.Sections.get_Item(1).Footers.get_Item(WdHeaderFooterIndex.wdHeaderFooterFirstPage).Range;
            }
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdPrimaryFooterStory) {
                return WordApp.ActiveDocument.Sections.get_Item(1).Footers.get_Item(WdHeaderFooterIndex.wdHeaderFooterPrimary).Range;
            }
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdEvenPagesHeaderStory) {
                return WordApp.ActiveDocument.Sections.get_Item(1).Headers.get_Item(WdHeaderFooterIndex.wdHeaderFooterEvenPages).Range;
            }
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdFirstPageHeaderStory) {
                return WordApp.ActiveDocument.Sections.get_Item(1).Headers.get_Item(WdHeaderFooterIndex.wdHeaderFooterFirstPage).Range;
            }
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdPrimaryHeaderStory) {
                return WordApp.ActiveDocument.Sections.get_Item(1).Headers.get_Item(WdHeaderFooterIndex.wdHeaderFooterPrimary).Range;
            }
            return null;
        }

        /**
         * Returns a XMLNodes that consists of that are in the story that you are currently in, if the story is the main story, then return all
         * XML nodes in the document, otherwise only return the nodes then ones within range of the story that you are in.
         */
        public static Microsoft.Office.Interop.Word.XMLNodes GetStoryXml() {
            // Any COM failure is reported silently and gives null, so callers must allow a null
            // collection.
            try {
                 Microsoft.Office.Interop.Word.Range range = GetStoryRange();
                 Microsoft.Office.Interop.Word.XMLNodes nodeList = null;
                 if (range == null) {
                     nodeList = WordApp.ActiveDocument.XMLNodes;
                 } else {
                     nodeList = range.XMLNodes;
                 }
                 return nodeList;
            } catch (Exception e) {
                ErrorUtil.ReportSilentException(e);
                return null;
            }
        }


        /// <summary>
        /// Returns Word's collection of nodes that break the attached schema in the active
        /// document.
        /// </summary>
        public static Microsoft.Office.Interop.Word.XMLNodes GetSchemaValidationErrors() {
            return WordApp.ActiveDocument.XMLSchemaViolations;
        }

        /// <summary>
        /// Attaches the AMP schema to the active document, then wraps the whole story holding the
        /// cursor in a new AMP element. Only in the main text story does it also stamp version
        /// attributes, the user's section ordering and the default spacing values; header and
        /// footer AMP elements get none of these.
        /// </summary>
        public static void AddAmpNode() {
            AddSchema();
            // A duplicate is expanded so the user's selection itself is not changed by WholeStory.
            Microsoft.Office.Interop.Word.Range range = GetActiveWindow().Selection.Range.Duplicate;
            range.WholeStory();
            object loc = range;
            Microsoft.Office.Interop.Word.XMLNode amp = range.XMLNodes.Add("AMP", WordTools.AMP_NAMESPACE, ref loc);
            if (WordApp.ActiveWindow.Selection.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdMainTextStory) {
                SetAttribute(amp, WordTools.ATTR_VERSION, WordTools.AmpXsdVersion);
                SetAttribute(amp, WordTools.ATTR_PLUGIN_VERSION, Assembly.GetExecutingAssembly().GetName().Version.ToString(4));
                SetAttribute(amp, WordTools.ATTR_SECTION_ORDERING, ReadFromUserConfig(REGISTRY_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_CDA));
                SetAttribute(amp, WordTools.ATTR_PARA_AS_LINEBREAK, "true");
                SetAttribute(amp, WordTools.ATTR_PARA_PARA_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_PARA_LIST_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_PARA_TABLE_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_LIST_PARA_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_LIST_LIST_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_LIST_TABLE_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_TABLE_PARA_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_TABLE_LIST_SPACING, "2");
                SetAttribute(amp, WordTools.ATTR_TABLE_TABLE_SPACING, "2");
            }

            // Turns on XML tag display so the new element is visible.
            WordApp.ActiveWindow.View.ShowXMLMarkup = 1;
            WordApp.ActiveWindow.SetFocus();
        }

        /// <summary>
        /// Inserts an AMP XML fragment at the cursor. When moveRight is true, it then moves the
        /// cursor to the start of the first inserted element that is not AMP, or one character on
        /// when the first element is AMP. Focus returns to the document window in every case.
        /// </summary>
        public static void InsertXML(String xml, bool moveRight) {
            // Plain text replacement of the legacy paraSpacing name with
            // paragraphParagraphSpacing, so fragments written with the old name land on the
            // current attribute; any occurrence in the text is rewritten, not only attribute
            // names.
            xml = xml.Replace(WordTools.ATTR_PARA_SPACING, WordTools.ATTR_PARA_PARA_SPACING);
            // When the selection touches a table, a space is appended after it first, so the
            // insert point includes text outside the table.
            if (WordApp.ActiveWindow.Selection.Tables.Count > 0) {
                WordApp.ActiveWindow.Selection.InsertAfter(" ");
            }
            Microsoft.Office.Interop.Word.Range r = WordApp.ActiveWindow.Selection.Range;
            try {
                // Inside a ConditionBlock, the insert point is set between line breaks so the
                // fragment sits on its own line; any error here is ignored and the unwrapped range
                // is used.
                if (ThisAddIn.rootParentOfSelectedNode_ != null && ThisAddIn.rootParentOfSelectedNode_.BaseName == ELEM_CONDITIOBLOCK) {
                    r = wrapInLineBreaks(r);
                }
            } catch (Exception) {

            }
            
            r.InsertXML(xml, ref missing_);

            if (moveRight) {
                Microsoft.Office.Interop.Word.Range r2 = WordApp.ActiveWindow.Selection.Range;
                object wdUnit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
                object num = 1;
                // Extends the range one character at a time until it covers at least one XML node;
                // if MoveEnd moves nothing, the end of the story has been reached, and the cursor
                // is left where it was.
                while (r2.XMLNodes == null || r2.XMLNodes.Count == 0) {
                    if (r2.MoveEnd(ref wdUnit, ref num) == 0) {
                        WordApp.ActiveWindow.SetFocus();
                        return;
                    }
                }
                if (r2.XMLNodes.get_Item(1).BaseName != WordTools.ELEM_AMP) {
                    r2 = r2.XMLNodes.get_Item(1).Range;
                    // Collapsing to the start puts the cursor at the beginning of the inserted
                    // element rather than selecting it.
                    r2.End = r2.Start;
                    r2.Select();
                } else {
                    r2 = WordApp.ActiveWindow.Selection.Range;
                    r2.MoveEnd(ref wdUnit, ref num);
                    r2.Start = r2.End;
                    r2.Select();
                }
            }
            WordApp.ActiveWindow.SetFocus();
        }

        /// <summary>
        /// Writes the embedded AMP schema to AMP.xsd in the shared application data folder,
        /// overwriting any earlier copy, and opens it to all users. It registers the file with
        /// Word's schema library only when GetNamespace finds nothing for the AMP namespace, so an
        /// existing registration is left in place.
        /// </summary>
        public static void InstallAmpSchema() {
            System.Object targetNamespace = WordTools.AMP_NAMESPACE;
            System.Object alias = "AMP";
            string path = GetAmpDataDir();
            path += "\\AMP.xsd";

            StreamWriter sw = new StreamWriter(path, false);
            sw.WriteLine(AMP.Properties.Resources.AMP);
            sw.Close();
            allowEveryoneToChange(path); // all users to save to this file after getting write perms
            if (GetNamespace((string)targetNamespace) == null) {
                WordApp.XMLNamespaces.Add(path, ref targetNamespace, ref alias, false);
            }
        }

        /// <summary>
        /// Grants the Everyone group read and write rights on the file; if this fails, the file
        /// keeps its existing permissions and no error surfaces.
        /// </summary>
        public static void allowEveryoneToChange(String backupFile) {
            try {
                FileSecurity fileSecurity = System.IO.File.GetAccessControl(backupFile);
                fileSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Read, AccessControlType.Allow));
                fileSecurity.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.Write, AccessControlType.Allow));
                System.IO.File.SetAccessControl(backupFile, fileSecurity);
            } catch (Exception)  {
            }
        }
        /// <summary>
        /// Attaches the registered AMP namespace to the active document; if GetNamespace finds no
        /// registration, nothing happens and later AMP inserts lack the schema.
        /// </summary>
        public static void AddSchema() {

            Microsoft.Office.Interop.Word.XMLNamespace amp = WordTools.GetNamespace(WordTools.AMP_NAMESPACE);
            Object doc = WordApp.ActiveDocument;
            if (amp != null) {
                amp.AttachToDocument(ref doc);
            }
        }

        /**
         * Returns the active document if it exists  
         */
        public static Microsoft.Office.Interop.Word.Document GetActiveDocument() {
            // Returns null when no document is open; WordApp.ActiveDocument would throw in that
            // case.
            if (WordApp.Documents.Count > 0) {
                return WordApp.ActiveDocument;
            }
            return null;
        }

        /**
         * Returns the active window if one exists
         */
        public static Microsoft.Office.Interop.Word.Window GetActiveWindow() {
            return WordApp.ActiveWindow;
        }

        /// <summary>
        /// Adds the attribute, or overwrites its value, with no namespace. The .NET spellings True
        /// and False are lowered to the XML boolean forms true and false first, so values from
        /// bool.ToString() are stored in schema form. Failures are shown in a message box instead
        /// of being thrown.
        /// </summary>
        public static void SetAttribute(XMLNode node, String basename, String textValue) {
            try {
                if (textValue == "True") {
                    textValue = "true";
                }
                if (textValue == "False") {
                    textValue = "false";
                }
                System.Object namespaceURI = System.Type.Missing;
                Microsoft.Office.Interop.Word.XMLNode attr = node.Attributes.Add(basename, "", ref namespaceURI);
                attr.NodeValue = textValue;
            } catch (Exception e) {
                MessageBox.Show("Failed to set attribute " + basename + " to " + textValue + "\n" + e.Message);
            }
        }

        /// <summary>
        /// Stores the value DELETED in the attribute, so a later GetAttribute call returns DELETED
        /// instead of its default; always returns true.
        /// </summary>
        public static bool RemoveAttribute(XMLNode node, String basename) {
            SetAttribute(node, basename, "DELETED");
            return true;
        }

        /// <summary>
        /// Returns the text of the first attribute named basename, or defaultValue when none
        /// exists. Both paths raise XML true/false to True/False. For example, a stored value true
        /// comes back as True, and a default of false comes back as False.
        /// </summary>
        public static String GetAttribute(XMLNode node, String basename, String defaultValue) {
            foreach (Microsoft.Office.Interop.Word.XMLNode n in node.Attributes) {
                if (n.BaseName == basename) {
                    return ConvertXSBoolToNetBool(n.Text);
                }
            }
            return ConvertXSBoolToNetBool(defaultValue);
        }

        /// <summary>
        /// The ampersand is escaped first so the ampersands added by the later replacements are not
        /// escaped a second time; for example, &lt; becomes &amp;lt;, not &amp;amp;lt;.
        /// </summary>
        public static string string2XmlString(string str) {
            return str.Replace("&", "&amp;").Replace(">", "&gt;").Replace("<", "&lt;").Replace("'", "&apos;").Replace("\"", "&quot;");
        }

        public static string xmlString2String(string str) {
            return str.Replace("&amp;", "&").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&apos;", "'").Replace("&quot;", "\"");
        }

        /// <summary>
        /// Splits the filter attribute on FILTER_DELIMITER. For codes, an empty attribute gives a
        /// one-element array holding an empty string. Otherwise, each entry keeps its first
        /// whitespace-separated word, which is mapped to its default code through WrittenFormCache
        /// in the LOCAL context. For non-code filters, the raw pieces are returned unchanged, which
        /// also gives one empty string when the attribute is empty.
        /// </summary>
        public static string[] GetFilter(XMLNode node, Boolean isCode) {
            if (isCode) {
                String filter = GetAttribute(node, ATTR_FILTER, "");
                string[] filterarr = filter.Split(new char[] { FILTER_DELIMITER });
                if (filterarr.Length == 0 || (filterarr.Length == 1 && filterarr[0] == "")) {
                    return new string[]{""};
                } else {
                    for (int i = 0; i < filterarr.Length; i++) {
                        filterarr[i] = WrittenFormCache.getDefaultCodeForCode("LOCAL", filterarr[i].Split()[0]);
                    }
                    return filterarr;
                }
            } else {
                String filter = GetAttribute(node, ATTR_FILTER, "");
                string[] filterarr = filter.Split(new char[] { FILTER_DELIMITER });
                return filterarr;
            }
        }

        /// <summary>
        /// Joins newValue with FILTER_DELIMITER, with no delimiter before the first entry, and
        /// stores the result in the filter attribute. For codes, each entry is replaced in the
        /// caller's own array by its default code and then by the code text WrittenFormCache gives
        /// back for that default.
        /// </summary>
        public static void SetFilter(XMLNode node, Boolean isCode, string[] newValue) {
            string filter = "";
            if (isCode) {
                for (int i = 0; i < newValue.Length; i++) {
                    if (i > 0) {
                        filter = filter + FILTER_DELIMITER;
                    }

                    newValue[i] = WrittenFormCache.getDefaultCodeForCode("LOCAL", newValue[i]);
                    newValue[i] = WrittenFormCache.getCodesForDefaultCode("LOCAL", newValue[i]);
                    filter = filter + newValue[i];
                }
            } else {
                for (int i = 0; i < newValue.Length; i++) {
                    if (i > 0) {
                        filter = filter + FILTER_DELIMITER;
                    }
                    filter = filter + newValue[i];
                }
            }
            SetAttribute(node, ATTR_FILTER, filter);
        }


        /// <summary>
        /// Reverses the lowering done in SetAttribute; any other text passes through unchanged.
        /// </summary>
        private static String ConvertXSBoolToNetBool(String textValue) {
            if (textValue == "true") {
                return "True";
            } else if (textValue == "false") {
                return "False";
            }
            return textValue;
        }

        /// <summary>
        /// First direct child with a matching name, or null when node, its children or a match is
        /// missing.
        /// </summary>
        public static XMLNode GetChild(XMLNode node, String basename) {
            if (node == null) {
                return null;
            }
            if (node.ChildNodes == null) {
                return null;
            }
            foreach (Microsoft.Office.Interop.Word.XMLNode n in node.ChildNodes) {
                if (n.BaseName == basename) {
                    return n;
                }
            }
            return null;
        }

        /// <summary>
        /// Last direct child with a matching name, or null when there is none; unlike GetChild, a
        /// null node is not checked.
        /// </summary>
        public static XMLNode GetLastChild(XMLNode node, String basename) {
            XMLNode lastC = null;
            foreach (Microsoft.Office.Interop.Word.XMLNode n in node.ChildNodes) {
                if (n.BaseName == basename) {
                    lastC = n;
                }
            }
            return lastC;
        }

        /**
         * Instantiates the namespace manager for the Hl7 CDA node schema
         */

        public static XmlNamespaceManager NewCdsXmlNamespaceManager(XmlDocument doc) {

            // Binds the hl7 and mm prefixes so XPath queries against CDA documents can name
            // elements in those namespaces.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("hl7", HL7_NAMESPACE);
            nsmgr.AddNamespace("mm", MM_NAMESPACE);
            return nsmgr;
        }

        /**
         * Instantiates the namespace manager for the XML schema (XSD)
         */
        public static XmlNamespaceManager NewXsdXmlNamespaceManager(XmlDocument doc) {

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("xs", XS_NAMESPACE);
            nsmgr.AddNamespace("mstns", MSTNS_NAMESPACE);
            nsmgr.AddNamespace("ns1", NS1_NAMESPACE);
            return nsmgr;
        }

        /// <summary>
        /// Looks up a template entry by library, group and entry key; each lookup's result is used
        /// directly in the next step.
        /// </summary>
        public static TemplateLibraryGroupEntry GetTemplate(String lib, String group, String entry) {

            TemplateLibrary templateLib = ThisAddIn.TemplateLibraryCollection.getLibCollection()[lib] as TemplateLibrary;
            TemplateLibraryGroup groups = templateLib.LibEntries[group] as TemplateLibraryGroup;
            return groups.GroupEntries[entry] as TemplateLibraryGroupEntry;
        }

        /*
         * Returns the directory for user data ex: User AMP data, not part of any template library
         * and will not get overwritten when updating templates
         */
        public static String GetUserLibDir() {
            // Roaming per-user folder, created if absent, so both callers and new installs can
            // rely on it existing.
            String path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\AMP";
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static String GetLocalUserDir() {
            // Per-user folder on this machine only, created if absent; the preview cache lives
            // under it.
            String path = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\AMP";
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /*
         * Gets the preview cache directory on local machine
         */
        public static string GetPreviewDir() {
            String path = GetLocalUserDir() + "\\PreviewCache";
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public static String GetAmpDataDir() {
            // Folder shared by all users of the machine, created if absent; InstallAmpSchema
            // writes the schema file here.
            String path = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\AMP";
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            return path;
        }


        /// <summary>
        /// On the first call, it loads the embedded schema, takes every enumeration value under the
        /// dateFormatType simple type in document order, and caches them. Later calls return the
        /// same array, so changes a caller makes to it are seen by everyone.
        /// </summary>
        public static string[] GetDateFormatStrings() {
            if (dateFormats_ == null) {
                if (ampSchema_ == null) {
                    ampSchema_ = new XmlDocument();
                    ampSchema_.LoadXml(AMP.Properties.Resources.AMP);
                }
                XmlNamespaceManager nsmgr = NewXsdXmlNamespaceManager(ampSchema_);
                XmlNode dateFormatType = ampSchema_.SelectSingleNode("/xs:schema/xs:simpleType[@name='dateFormatType']", nsmgr);
                XmlNodeList dateFormats = dateFormatType.SelectNodes("xs:restriction/xs:enumeration", nsmgr);
                dateFormats_ = new string[dateFormats.Count];
                for (int i = 0; i < dateFormats.Count; i++) {
                    dateFormats_[i] = dateFormats[i].Attributes["value"].Value;
                }
            }
            return dateFormats_;
        }

        /*
         * Gets value from user configuration
         * if the value does not exist returns the defaultvalue
         */
        public static string ReadFromUserConfig(String key, String defaultValue) {
            if (userSettings == null) {
                userSettings = new UserSettings();
            }
            return userSettings.getValue(key, defaultValue);
        }

        /*
         * Writes a value to the user configuration.  Does not need to currently exist
         */
        public static void WriteUserConfig(String key, String value) {
            if (userSettings == null) {
                userSettings = new UserSettings();
            }
            userSettings.setValue(key, value);
        }

        public static bool IsConnected() {
            return WordTools.connected;
        }

        /// <summary>
        /// If not connected, it shows the server access dialog. On OK, it marks the session
        /// connected and starts a background thread that downloads the section vocabulary for the
        /// chosen customer. On cancel, it shows a warning only when showWarning is true. Returns
        /// the connection state either way, so a second call after success does not show the dialog
        /// again.
        /// </summary>
        public static bool DoConnect(bool showWarning) {
            if (!WordTools.IsConnected()) {
                if (ServerAccessConfigDialog.getSingleton().ShowDialog() == DialogResult.OK) {
                    WordTools.connected = true;
                    ObjectId oid = ObjectIdTools.construct(ServerAccessConfigDialog.getSingleton().Customer);
                    Thread t = new Thread(new ParameterizedThreadStart(WordTools.getWebSectionVocab));
                    t.Start(oid);
                } else if (showWarning) {
                    MessageBox.Show("You did not authenticate; support for coded sections will be limited.\n\nIf you already downloaded a section vocabulary during a previously AMP session, that one will be used (but might be outdated). If no previous downloaded section vocabulary is found, you will have no support for coded sections"); 
                }
            }
            return WordTools.connected;
        }

	    // parameterized thread start for GetWebSectionVocab
        public static void getWebSectionVocab(Object oidObj) {
            AMP.DocumentModel.WrittenFormCache.GetWebSectionVocab(oidObj);
        }

        /// <summary>
        /// Reuses the tree control unless it is missing or its tree view is empty. In that case, it
        /// builds a new control filled to its container and initialises it for the configured
        /// customer; initialisation errors are shown in a message box, and the empty control is
        /// still returned.
        /// </summary>
        public static FastServiceCatalogTree GetServiceTreeControl() {
            if (treeBrowser_ == null || treeBrowser_.treeView1.Nodes.Count == 0) {
                treeBrowser_ = new FastServiceCatalogTree();
                treeBrowser_.Dock = System.Windows.Forms.DockStyle.Fill;
                try {
                    ObjectId customer = ObjectIdTools.construct(ServerAccessConfigDialog.getSingleton().Customer);
                    
                    string name = ServerAccessConfigDialog.getSingleton().CustomerDisplayName;
                    treeBrowser_.IniTree(name, customer, null, null, false, false);
                } catch (Exception e) {
                    MessageBox.Show(e.Message);
                }
            }
            return treeBrowser_;
        }

        /// <summary>
        /// Level of section that AddSection inserts.
        /// </summary>
        public enum SECTIONTYPES {SECTION, SUBSECTION, SUBSUBSECTION};
        #endregion Util

        #region UpdateSchema
        /// <summary>
        /// Upgrade step for documents from before schema 1.3. Every Section, SubSection and
        /// SubSubSection in the document has its paraSpacing value clamped to 0 through 9 and
        /// copied to paragraphParagraphSpacing; for example, 12 becomes 9, and -1 becomes 0. The
        /// old attribute is then marked through RemoveAttribute, and the nine AMP-level spacing
        /// attributes are set to 2.
        /// </summary>
        private static void updatePre1_3Spacing() {
            ArrayList sectionsToUpdate = new ArrayList();
            XMLNode current;
            decimal val;
            foreach (XMLNode node in WordTools.GetActiveDocument().XMLNodes) {
                //clamp paragraph spacing of sections to 0-9
                current = node;
                if (current.BaseName == WordTools.ELEM_SECTION || current.BaseName == WordTools.ELEM_SUBSECTION
                    || current.BaseName == WordTools.ELEM_SUBSUBSECTION) {
                    // A missing attribute reads as 2, so only an explicitly empty value is
                    // skipped; non-numeric text makes Convert.ToDecimal throw.
                    String spacing = WordTools.GetAttribute(current, WordTools.ATTR_PARA_SPACING, "2");
                    if (spacing != "") {
                        val = Convert.ToDecimal(spacing);
                        if (val < 0) {
                            val = 0;
                        }
                        if (val > 9) {
                            val = 9;
                        }
                        sectionsToUpdate.Add(current);
                        WordTools.SetAttribute(current, WordTools.ATTR_PARA_PARA_SPACING, Convert.ToString(val));
                    }
                }
            }

            //remove the old spacing attribute from updated sections
            while (sectionsToUpdate.Count > 0) {
                XMLNode sect = (XMLNode) sectionsToUpdate[0];
                sectionsToUpdate.RemoveAt(0);
                WordTools.RemoveAttribute(sect, WordTools.ATTR_PARA_SPACING);
            }

            //set AMP Attributes
            XMLNode amp = WordTools.getAMPNode();
            WordTools.SetAttribute(amp, WordTools.ATTR_PARA_PARA_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_PARA_LIST_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_PARA_TABLE_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_LIST_PARA_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_LIST_LIST_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_LIST_TABLE_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_TABLE_PARA_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_TABLE_LIST_SPACING, "2");
            WordTools.SetAttribute(amp, WordTools.ATTR_TABLE_TABLE_SPACING, "2");
        }

        /// <summary>
        /// Runs the spacing upgrade when the stored version is missing or is 1.0, 1.1 or 1.2, then
        /// stamps the current schema and plugin versions. The AMP element is looked up in the story
        /// that holds the cursor.
        /// </summary>
        public static void updateAMPVersion() {
            String ver = WordTools.GetAttribute(WordTools.getAMPNode(), WordTools.ATTR_VERSION, "");
            if (ver == "" || ver == "1.0" || ver == "1.1" || ver == "1.2") {
                updatePre1_3Spacing();
            }
            WordTools.SetAttribute(WordTools.getAMPNode(), WordTools.ATTR_VERSION, WordTools.AmpXsdVersion);
            WordTools.SetAttribute(WordTools.getAMPNode(), WordTools.ATTR_PLUGIN_VERSION, Assembly.GetExecutingAssembly().GetName().Version.ToString(4));
        }


        #endregion

        #region CodeList Helper
        /*
         * Grabs the sectioncodes that are in the current AMP document as a list
         */
        public static System.Collections.ArrayList getSectionCodes() {
            // Returns one string array per Section whose filter is non-empty and flagged as code;
            // each array holds that section's filter entries mapped to default codes.
            System.Collections.ArrayList codes = new ArrayList();

            foreach (XMLNode node in WordTools.GetActiveDocument().XMLNodes) {
                if (node.BaseName == WordTools.ELEM_SECTION) {
                    String filter = WordTools.GetAttribute(node, WordTools.ATTR_FILTER, "");
                    if (filter != "") {
                        bool isCode = Convert.ToBoolean(WordTools.GetAttribute(node, WordTools.ATTR_FILTER_IS_CODE, "False"));
                        if (isCode) {
                            codes.Add(WordTools.GetFilter(node, true));
                        }
                    }
                }
            }
            return codes;
        }

        /*
         * Returns subsection filter as an array
         */
        public static ArrayList getSubSectionCodes(String parentCode) {
            // Finds the Section whose code filter contains parentCode and collects code filters
            // from its direct SubSection children. A SubSection's whole filter array is added once
            // for each non-empty entry, so a subsection with two codes adds the same array twice.
            // An unmatched parentCode gives an empty list.
            ArrayList subCodes = new ArrayList();
            XMLNode tmpNode = WordTools.getSectionWithCode(parentCode);
            if (tmpNode == null) {
                return subCodes;
            } else {
                foreach (XMLNode n in tmpNode.ChildNodes) {
                    if (n.BaseName == AMP.WordTools.ELEM_SUBSECTION) {
                        string[] codes = AMP.WordTools.GetFilter(n, true);
                        if (codes != null) {
                            foreach (String code in codes) {
                                if (code != "") {
                                    bool codeType = Convert.ToBoolean(AMP.WordTools.GetAttribute(n, WordTools.ATTR_FILTER_IS_CODE, "False"));
                                    if (codeType) {
                                        subCodes.Add(AMP.WordTools.GetFilter(n, true));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return subCodes;
        }


        /*
         * Get paragraph node that has a section filter equal to the code parameter
         * Returns null otherwise
         */
        public static XMLNode getSectionWithCode(String code) {
            // Returns the first Section in the active document whose code-flagged filter has an
            // entry equal to code. The comparison uses entries after GetFilter maps them to
            // default codes, so code must be given in that form. Null when no document is open or
            // no section matches.
            if (GetActiveDocument() == null) {
                return null;
            }
            if (GetActiveDocument().XMLNodes == null) {
                return null;
            }
            foreach (XMLNode n in GetActiveDocument().XMLNodes) {
                if (n.BaseName == WordTools.ELEM_SECTION) {
                    string[] codes = WordTools.GetFilter(n, true);
                    if (codes.Length != 0) {
                        foreach (String fcode in codes) {
                            if (fcode != "") {
                                bool codeType = Convert.ToBoolean(WordTools.GetAttribute(n, WordTools.ATTR_FILTER_IS_CODE, "False"));
                                if (codeType && fcode == code) {
                                    return n;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region security
        #endregion security

        /// <summary>
        /// Triple DES with a key derived from a fixed string; decrypt uses the same derivation, so
        /// it reverses encrypt.
        /// </summary>
        internal static byte[] encrypt(byte[] text) {
            return CryptoTools.encrypt3des(text, CryptoTools.generateKey("<ENCRYPTION_KEY>"));
        }

        internal static byte[] decrypt(byte[] text) {
            return CryptoTools.decrypt3des(text, CryptoTools.generateKey("<ENCRYPTION_KEY>"));
        }
        /// <summary>
        /// Sets the control's height to the sum of its direct children's heights, ignoring their
        /// positions and margins; children of 20 and 30 pixels give 50. With no children, the
        /// height becomes 0.
        /// </summary>
        public static void resizeHeightForContent(Control ctrl) {
            int totalHeight = 0;
            foreach (Control c in ctrl.Controls) {
                totalHeight += c.Height;
            }
            ctrl.Height = totalHeight;
        }

        /// <summary>
        /// Blank or null xml does nothing. A top-level section goes in at the cursor through
        /// InsertXML. Lower levels are inserted at the end of selectedNode's range, and the last
        /// child of the matching level is then selected; this relies on the insert landing inside
        /// selectedNode as its last child of that level.
        /// </summary>
        public static void AddSection(SECTIONTYPES SectionType, XMLNode selectedNode, string xml) {
            if (xml == null || xml.Trim().Length == 0) { return; }

            if (SectionType == SECTIONTYPES.SECTION) { //add a section at top
                InsertXML(xml, true);       //add XML
                return;                     //done
            }

            object NothingArg = System.Type.Missing;
            Microsoft.Office.Interop.Word.Range NodeRange = selectedNode.Range;
            // Collapses the range to the end of the node so the insert adds to it instead of
            // replacing its content.
            NodeRange.Start = NodeRange.End;                //clear range

            //if there's a table in the range, add a line break after the table
            if (NodeRange.Tables.Count > 0) {
                NodeRange.InsertBefore("\n");
            }

            NodeRange.InsertXML(xml, ref NothingArg);

            if (SectionType == SECTIONTYPES.SECTION) {
                NodeRange = GetLastChild(selectedNode, ELEM_SECTION).Range;
            } else if (SectionType == SECTIONTYPES.SUBSECTION) {
                NodeRange = GetLastChild(selectedNode, ELEM_SUBSECTION).Range;
            } else {
                NodeRange = GetLastChild(selectedNode, ELEM_SUBSUBSECTION).Range;
            }

            NodeRange.Select();

            WordApp.ActiveWindow.SetFocus();
        }

        public static DateTools getDateTools() {
            return dateTools;
        }

        /// <summary>
        /// Duplicates and collapses the range to its start, then extends one character backwards,
        /// so the text examined is the single character before the range. Returns true when that
        /// character is a carriage return or line feed; Word's paragraph mark is the carriage
        /// return. Null text gives false.
        /// </summary>
        public static bool hasLineBreakBefore(Microsoft.Office.Interop.Word.Range r) {
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
            object lb = -1;

            object cd = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseStart;

            Microsoft.Office.Interop.Word.Range rt = r.Duplicate;
            rt.Collapse(ref cd);

            rt.MoveStart(ref unit, ref lb);

            if (rt.Text == null) {
                return false;
            }
            if (rt.Text[0] == '\r' || rt.Text[0] == '\n') {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of hasLineBreakBefore: collapses to the end and extends one character forward to
        /// test the character right after the range.
        /// </summary>
        public static bool hasLineBreakAfter(Microsoft.Office.Interop.Word.Range r) {
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
             object lb = 1;

             object cd = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseEnd;

             Microsoft.Office.Interop.Word.Range rt = r.Duplicate;
             rt.Collapse(ref cd);

             rt.MoveEnd(ref unit, ref lb);

             if (rt.Text == null) {
                 return false;
             }
             if (rt.Text[0] == '\r' || rt.Text[0] == '\n') {
                 return true;
             }
             return false;
        }
        /// <summary>
        /// Makes sure the range has a line break on each side, inserting one where missing, and
        /// returns the range trimmed back to lie between the breaks. InsertXML uses it inside a
        /// ConditionBlock so inserted XML sits on its own line.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Range wrapInLineBreaks(Microsoft.Office.Interop.Word.Range r) {
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
            object count;

            if (!hasLineBreakBefore(r)) {
                // InsertBefore grows the range to cover the new break, so the start is moved
                // forward one character to leave the break outside.
                r.InsertBefore("\n");

                count = 1;

                r.MoveStart(ref unit, ref count);
            }

            if (!hasLineBreakAfter(r)) {
                // InsertAfter also grows the range, so the end is pulled back one character to
                // exclude the new break.
                r.InsertAfter("\n");
                
                count = -1;
                r.MoveEnd(ref unit, ref count);
            }           
            return r;
        }
    }
}
