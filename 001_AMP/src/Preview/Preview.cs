using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SyteLio.ErrorReporting;
using EvnoRexPublish;
using SyteLio.ServerAccess;

namespace AMP.Preview
{
    /// <summary>
    /// Compiles the active Word document into an .AmpTemplate file beside it, and renders previews
    /// of it against a clinical document picked by the user. One engine instance is reused, so
    /// credentials are copied onto it before every server call.
    /// </summary>
    public class Preview
    {
        private EvnoRexPublish.EvnoRexPublish ampEngine = new EvnoRexPublish.EvnoRexPublish();

        private AMP.CDA.CDASelectorDlg cdaSelector;

        /// <summary>
        /// True, if the user has already decided to discard his xslt
        /// settings and doesn't want to be asked again.
        /// </summary>
        bool dontAskForXsltSave;

        public string getStyleSheetFilename()
        {
            // The template always sits next to the saved document, e.g. "C:\docs\Report.docx"
            // gives "C:\docs\Report.docx.AmpTemplate". An unsaved document has no directory in
            // FullName.
            return WordTools.GetActiveDocument().FullName + ".AmpTemplate";
        }

        // Public for unit test
        public bool DontAskForXsltSave()
        {
            return dontAskForXsltSave;
        }

        // Convert an ordinary AMP-enabled Word document into an AMP xslt
        // template. The output is an .amptemplate file and contains
        // a WordML version of the original document. The resulting file
        // can be used to produce documents in other formats (e.g. HTML).
        public void saveXslt()
        {
            try
            {
                // The user has choosen to save the file. So no need to 
                // ask for a missing style sheet any more. Anyway, we 
                // have now a style sheet.
                dontAskForXsltSave = true;

                // Save the document
                try
                {
                    // The info variable is written before saving, so the saved file carries the
                    // current environment details.
                    setInfoString();
                    WordTools.GetActiveDocument().Save();
                }
                catch (Exception)
                {
                    // The flag is reset on both paths, so it is true only while Save runs; a
                    // failed save ends here without compiling.
                    dontAskForXsltSave = false;
                    return;
                }

                dontAskForXsltSave = false;

                // Generate the xslt stylesheet if the document file exists.
                if (File.Exists(WordTools.GetActiveDocument().FullName))
                {
                    // A failed login only shows a message; no template file is written and the
                    // existing one is left unchanged.
                    if (!WordTools.DoConnect(false))
                    {
                        MessageBox.Show("You have to authenticate to compile the template.", "Login required");
                    }
                    else
                    {
                        // Set the credentials for the actual user
                        ampEngine.UserName = ServerAccessConfigDialog.getSingleton().Login;
                        // Taken from the settings dialog each time, so a changed login applies to
                        // the next compile.
                        ampEngine.Password = ServerAccessConfigDialog.getSingleton().Password;
                        ampEngine.CdsServer = ServerAccessConfigDialog.getSingleton().Server;
                        ampEngine.Domain = ServerAccessConfigDialog.getSingleton().Domain;

                        // WordOpenXML reflects the document as it is in memory, read after the
                        // save above.
                        string wordMLString = WordTools.GetActiveDocument().WordOpenXML;

                        // No bug report file is passed here, unlike in the preview.
                        byte[] xsltTemplateBytes = ampEngine.CompileAMPTemplate(
                            wordMLString, 
                            null,
                            Assembly.GetExecutingAssembly().GetName().Version.ToString(4));
                        System.IO.File.WriteAllBytes(getStyleSheetFilename(), xsltTemplateBytes);
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including a failed write of the template file, is reported
                // silently and then shown to the user.
                ErrorUtil.ReportSilentException(e);
                MessageBox.Show(
                    "Failed to write xslt document:\n" + e.Message);
            }
        }

        /// <summary>
        /// With selectNewFile false, the last chosen clinical document is reused as long as it
        /// still exists.
        /// </summary>
        public void previewActiveDocument(bool selectNewFile)
        {
            // Starts empty so the catch block can test it even if an exception comes before a name
            // is assigned.
            string xslFile = "";

            // Check/Request the creadentials and exit the preview on error.
            if (!WordTools.DoConnect(false))
            {
                MessageBox.Show("You have to authenticate to use the preview feature.", "Login required");
                return;
            }

            // Set the info string
            setInfoString();


            // Get the actual wordml document.
            String wordML = WordTools.GetActiveDocument().WordOpenXML;

            // Get the new base filename, i.e. for preview_n.xml.
            string baseFilename = getPreviewBaseFilename();

            // The new preview file name
            xslFile = baseFilename + ".xml";

            // The bug report file
            string bugReportFilename = baseFilename + ".AmpBugReport";

            // Any failure from here on, including reading the clinical document, compiling,
            // rendering or opening, ends in the catch below.
            try
            {
               
                // Check if there is a valid document, if not, open a dialog to ask for one
                if (cdaSelector == null)
                {
                    // Created once and kept, so the dialog keeps its state between previews.
                    cdaSelector = new AMP.CDA.CDASelectorDlg();
                    cdaSelector.SelectionMode = false;
                }

                // Query the last cda document to render with.
                string lastCdaDocument = AMP.CDA.CDASelectorDlg.GetLastCdaDocument();

                // If there is no cda document, query one.
                if ( lastCdaDocument == null
                    || selectNewFile
                    || !File.Exists(lastCdaDocument))
                {
                    // Do the actual query.
                    if (DialogResult.OK != cdaSelector.ShowDialog())
                        return;
                }

                // Now query the cda document filename again, to get
                // the new if the user has chosen one.
                lastCdaDocument = AMP.CDA.CDASelectorDlg.GetLastCdaDocument();

                // Save the filename of the clinical document
                string clinicalDocFile = lastCdaDocument;

                // Get an array of bytes from the file
                byte[] cdaBytes = File.ReadAllBytes(clinicalDocFile);

                // Set the credentials for the actual user
                ampEngine.UserName = ServerAccessConfigDialog.getSingleton().Login;
                ampEngine.Password = ServerAccessConfigDialog.getSingleton().Password;
                ampEngine.CdsServer = ServerAccessConfigDialog.getSingleton().Server;
                ampEngine.Domain = ServerAccessConfigDialog.getSingleton().Domain;

                // Compile the document
                byte[] xslBytes = (ampEngine.CompileAMPTemplate(wordML, bugReportFilename, Assembly.GetExecutingAssembly().GetName().Version.ToString(4)));

                // Render the cda xml and the template
                byte[] resultXmlBytes = ampEngine.Render(cdaBytes, xslBytes, bugReportFilename);

                // Write the result back to disk
                File.WriteAllBytes(xslFile, resultXmlBytes);

                // Open the xml in Word
                object fileName = xslFile;
                // Opened read-only because this is a generated file; a new file name is used for
                // every preview.
                object readOnly = true;
                object noFlag = false;
                WordTools.WordApp.Documents.Open(
                    ref fileName,
                    ref noFlag,
                    ref readOnly,
                    ref noFlag,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_,
                    ref WordTools.missing_);
            }
            catch (Exception e)
            {
                // When no result was written, an empty file is created under the preview name.
                // getPreviewBaseFilename then skips that number, so failed runs still use up a
                // preview index.
                if (!File.Exists(xslFile))
                {
                    TextWriter tw = new StreamWriter(xslFile, false, Encoding.UTF8);
                    // write a line of text to the file
                    tw.Write("");
                    // close the stream
                    tw.Close();
                }
                // The whole WordML is sent with the report, which can make it large.
                ErrorUtil.ReportSilentMsg("Exception when processing wordML:\n" + wordML);
                ErrorUtil.ReportSilentException(e);
                if (System.Diagnostics.Debugger.IsAttached)
                    MessageBox.Show("Error during rendering: " + e.ToString()
                        + "\n\nIf you want to file a bug report, please attach the file "
                        + bugReportFilename + " to the report."
                        );
                else
                    MessageBox.Show("Error during rendering: " + e.Message
                        + "\n\nIf you want to file a bug report, please attach the file "
                        + bugReportFilename + " to the report."
                        );
            }

        }

        /// <summary>
        /// Stores environment and server details in a document variable. Any failure while
        /// gathering them stops collection early, but the part already gathered is still stored.
        /// </summary>
        private void setInfoString()
        {
            Assembly excAsm = Assembly.GetAssembly(GetType());

            String info = "";
            try
            {
                info += "Word Version    = " + Globals.ThisAddIn.Application.Version + "\n";
                info += "Windows User    =" + Globals.ThisAddIn.Application.UserName + "\n";
                // GetCallingAssembly gives whichever assembly called this method, which depends on
                // where it is called from.
                info += "Calling assembly=" + Assembly.GetCallingAssembly().FullName + "\n";
                info += "AMP assembly    =" + excAsm.FullName + "\n";
                info += "AMP location    =" + excAsm.Location + "\n";

                info += "CDS Login       = " + ServerAccessConfigDialog.getSingleton().Login + "\n";
                info += "CDS Server      = " + ServerAccessConfigDialog.getSingleton().Server + "\n";
                info += "CDS Domain      = " + ServerAccessConfigDialog.getSingleton().Domain + "\n";
            }
            catch (Exception)
            {
                // Nothing to do with this instance
            }

            WordTools.SetVariable(WordTools.WORDVAR_INFO, info);
        }


        // GetPreviewBaseFilename
        // Returns a full file name for a preview file without an extension.
        // If certain files are already present, the produced filename will 
        // end in a number (starting with zero), incremeted by one for each conflicting file.
        // The extension ".xml" is used as the conflicting criterion.
        public string getPreviewBaseFilename()
        {
            // The unique number to attach to the preview file name.
            int num = 0;

            // The base directory to write the preview files in.
            string basedir = WordTools.GetPreviewDir();

            // Create a name of the form [originalName]_preview(?)
            string retval = basedir + "\\" + 
                WordTools.GetActiveDocument().Name + "_preview";

            // The first candidate always ends in 0, e.g. "Report.docx_preview0".
            string basename = retval + num++;

            // While the xml file is present, increment the number, until no xml is found.
            while (File.Exists(basename + ".xml"))
            {
                // Only the ".xml" file is checked. If preview0.xml and preview1.xml exist, the
                // result is "..._preview2", even when other files with that base name exist.
                basename = retval + num++;
            }

            return basename;
        }

        
    }

}
