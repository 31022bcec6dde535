// Stand-in for the enumerations of Word's object model (Microsoft.Office.Interop.Word) that the
// project's files use. Values are those of Word's type library.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word's own enumeration goes on past 19 with further flat-XML, template and OpenDocument
    /// formats, which this stub leaves out.
    /// </summary>
    public enum WdSaveFormat
    {
        wdFormatDocument = 0,
        wdFormatTemplate = 1,
        wdFormatText = 2,
        wdFormatTextLineBreaks = 3,
        wdFormatDOSText = 4,
        wdFormatDOSTextLineBreaks = 5,
        wdFormatRTF = 6,
        wdFormatUnicodeText = 7,
        wdFormatHTML = 8,
        wdFormatWebArchive = 9,
        wdFormatFilteredHTML = 10,
        wdFormatXML = 11,
        wdFormatXMLDocument = 12,
        wdFormatXMLDocumentMacroEnabled = 13,
        wdFormatXMLTemplate = 14,
        wdFormatXMLTemplateMacroEnabled = 15,
        wdFormatDocumentDefault = 16,
        wdFormatPDF = 17,
        wdFormatXPS = 18,
        wdFormatFlatXML = 19,
    }

    public enum WdStoryType
    {
        wdMainTextStory = 1,
        wdFootnotesStory = 2,
        wdEndnotesStory = 3,
        wdCommentsStory = 4,
        wdTextFrameStory = 5,
        wdEvenPagesHeaderStory = 6,
        wdPrimaryHeaderStory = 7,
        wdEvenPagesFooterStory = 8,
        wdPrimaryFooterStory = 9,
        wdFirstPageHeaderStory = 10,
        wdFirstPageFooterStory = 11,
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1,
        wdHeaderFooterFirstPage = 2,
        wdHeaderFooterEvenPages = 3,
    }

    /// <summary>
    /// Word also has units such as wdSection, wdCell, wdRow and wdTable, which are not defined in
    /// this stub.
    /// </summary>
    public enum WdUnits
    {
        wdCharacter = 1,
        wdWord = 2,
        wdSentence = 3,
        wdParagraph = 4,
        wdLine = 5,
        wdStory = 6,
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1,
    }

    public enum WdXMLNodeType
    {
        wdXMLNodeElement = 1,
        wdXMLNodeAttribute = 2,
    }

    public enum WdXMLValidationStatus
    {
        wdXMLValidationStatusOK = 0,
        wdXMLValidationStatusCustom = -1072898048,
    }
}
