using System;
using System.IO;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace WordHost
{
    /// <summary>
    /// Does what Word does for the add-in: starts Word (the stand-in) with a blank document, loads
    /// the AMP add-in into it, opens the document named on the command line and runs Word's
    /// window until it is closed.
    /// Usage: WordHost.exe [document.xml|document.docx]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();

            // Word starts with a blank document and then loads its add-ins; a document named on
            // the command line takes the untouched blank document's place.
            Word.Application word = new Word.Application();
            object missing = Type.Missing;
            Word.Document blank = word.Documents.Add(ref missing, ref missing, ref missing, ref missing);

            AMP.ThisAddIn addIn = new AMP.ThisAddIn();
            addIn.Start(word);

            if (args.Length > 0)
            {
                if (!File.Exists(args[0]))
                {
                    Console.Error.WriteLine("No such document: " + args[0]);
                    return 1;
                }
                object fileName = Path.GetFullPath(args[0]);
                object confirmConversions = false;
                object readOnly = false;
                object addToRecentFiles = false;
                word.Documents.Open(ref fileName, ref confirmConversions, ref readOnly, ref addToRecentFiles,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing);
                object doNotSave = false;
                blank.Close(ref doNotSave, ref missing, ref missing);
            }

            word.Visible = true;
            System.Windows.Forms.Application.Run(word.StandInWindow);

            addIn.Stop();
            return 0;
        }
    }
}
