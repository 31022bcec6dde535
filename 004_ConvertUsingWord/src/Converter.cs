/*
 * Converts a document between formats by driving Word through COM interop. The constructor starts
 * a Word instance, and ConvertWithWord opens the input hidden, maps the requested WordFormat to
 * Word's save format, saves under the output name and closes the document. Unless KeepAlive is
 * set, each conversion quits Word, and the next call starts a fresh instance because the field is
 * then null.
 */
using System;
//word out lib
using Microsoft.Office.Interop;
using Microsoft.Office.Interop.Word;

namespace ConvertUsingWord
{
    public class Converter
    {
        /// <summary>
        /// Shared Word instance; it is null after Dispose and is recreated on the next conversion.
        /// </summary>
        private Microsoft.Office.Interop.Word.ApplicationClass wordApp;
        private bool keepAlive_ = false;
        /// <summary>
        /// When true, Word keeps running between conversions to avoid restarting it, and the caller
        /// must call Dispose itself.
        /// </summary>
        public bool KeepAlive
        {
            get { return keepAlive_; }
            set { keepAlive_ = value; }
        }
        /// <summary>
        /// Passed by ref for each optional COM parameter so Word applies its defaults; it is a
        /// field because ref needs a variable.
        /// </summary>
        private object paramMissing = Type.Missing;

        /// <summary>
        /// doc and doc97 map to the same Word format.
        /// </summary>
        public enum WordFormat
        {
            docx, //*.docx
            xml,//*.xml
            doc,//*.doc
            doc97,//*.doc
            rtf,//*.rtf
            html,//*.html
            text,//*.txt
            textLineBreaks,
            dosText,
            dosTextLineBreaks,
            unicodeText,
        }

        public Converter()
        {
            wordApp = new ApplicationClass();
        }

        /// <summary>
        /// The default branch is reached only by values outside the enum, such as a cast integer.
        /// </summary>
        private WdSaveFormat getFormat(WordFormat format)
        {
            switch (format)
            {
                case WordFormat.doc:
                    return WdSaveFormat.wdFormatDocument;
                case WordFormat.doc97:
                    return WdSaveFormat.wdFormatDocument;
                case WordFormat.dosText:
                    return WdSaveFormat.wdFormatDOSText;
                case WordFormat.dosTextLineBreaks:
                    return WdSaveFormat.wdFormatDOSTextLineBreaks;
                case WordFormat.html:
                    return WdSaveFormat.wdFormatHTML;
                case WordFormat.rtf:
                    return WdSaveFormat.wdFormatRTF;
                case WordFormat.text:
                    return WdSaveFormat.wdFormatText;
                case WordFormat.textLineBreaks:
                    return WdSaveFormat.wdFormatTextLineBreaks;
                case WordFormat.unicodeText:
                    return WdSaveFormat.wdFormatUnicodeText;
                case WordFormat.docx:
                    return WdSaveFormat.wdFormatDocumentDefault;
                case WordFormat.xml:
                    return WdSaveFormat.wdFormatXMLDocument;
                default:
                    throw (new Exception("Format not supported"));
            }
        }

        public void ConvertWithWord(string inFile, string outFile, WordFormat format)
        {
            if (wordApp == null)
                wordApp = new ApplicationClass();

            Document doc = null;
            wordApp.Visible = false;
            wordApp.Application.Visible = false;
		
            // Interop takes every argument by ref, so the strings and flag are boxed into object
            // locals.
            object missing1 = inFile;
            object missingSaveAs = outFile;
            object missing2 = false;
            
            try {
                // The twelfth argument, false, is Open's Visible parameter, so the document opens
                // hidden.
                doc = wordApp.Documents.Open(
                    ref missing1, 
                    ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, 
                    ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, 
                    ref paramMissing, ref paramMissing, ref missing2, ref paramMissing, ref paramMissing, 
                    ref paramMissing, ref paramMissing);

                if (doc != null)
                {
                    object fileformat = getFormat(format);

                    // The second argument is SaveAs's FileFormat and picks the output format.
                    doc.SaveAs(ref missingSaveAs,
                        ref fileformat, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing, ref paramMissing);

                }
            }
            finally
            { 
                // Runs even if Open or SaveAs throws, so the document is closed and Word quit
                // before the exception propagates.
                if (doc != null)
                { 
                    doc.Close(ref paramMissing, ref paramMissing, ref paramMissing);
                    doc = null;
                }
                if (!keepAlive_)
                    Dispose(); 
            }
            // Two collect-and-finalize rounds release unreachable runtime wrappers still holding
            // Word objects.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();     
		}
        public void Dispose()
        {
            // The null check makes a second Dispose call do nothing.
            if (wordApp != null)
            {
                wordApp.Quit(ref paramMissing, ref paramMissing, ref paramMissing);
                wordApp = null;
            }
        }
	}
}
