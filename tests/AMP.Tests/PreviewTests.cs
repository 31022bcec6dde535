/*
 * Exercises the ribbon's compile and preview buttons on the AMP sample document. Each test makes
 * its own AddInHost inside a using block, and most also scope a LoginState. Start starts the
 * add-in, sets the server-access dialog to answer OK, points it at the test store and opens the
 * sample. CdaLibraryHolds leaves the CDA library with exactly one entry. AnswerDialogs runs a
 * button click while a timer answers the modal windows it opens, and returns their names. The
 * tests check three kinds of output: the ".AmpTemplate" file beside the document, the numbered
 * "_preview" files in the preview folder and, on failure, the ".AmpBugReport".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using AMP.CDA;
using SyteLio.ServerAccess;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The ribbon's compile and preview buttons (Preview.cs) on the AMP sample, with the engine.
    /// </summary>
    [Collection("AddIn")]
    public class PreviewTests
    {
        /// <summary>
        /// Starts the add-in, logs in (a store older than 2420, so nothing is downloaded) and
        /// opens the AMP sample, saved as a file.
        /// </summary>
        private static Word.Document Start(AddInHost host)
        {
            host.AddIn.Start(host.Word);
            // Set before any login is asked for, so that no dialog is shown.
            ServerAccessConfigDialog.AnswerOkWithoutShowing = true;
            ServerAccessConfigDialog.getSingleton().Server = AddInHost.Data("config-store.xml");
            return host.Open(File.ReadAllText(AddInHost.Data("amp-sample.wordml.xml")));
        }

        /// <summary>
        /// The CDA library (AMPCdaList.xml in the user's AMP folder) with one entry.
        /// </summary>
        private static void CdaLibraryHolds(string friendlyName, string file)
        {
            // Clearing first means the file holds only the entry added here, whatever an earlier
            // test saved.
            CdaLibrary library = new CdaLibrary();
            library.clear();
            library.addCda(file, friendlyName);
            library.SaveToFile();
        }

        /// <summary>
        /// Runs action while a timer answers the modal windows it opens: OK in the CDA selector
        /// (once no other window is over it), Cancel in any other (message boxes); a window
        /// still open two seconds later is cancelled. Returns the windows answered, in order.
        /// </summary>
        private static List<string> AnswerDialogs(Action action)
        {
            // answered records each window once, in the order it first appeared. open counts the
            // ticks on which each window has been seen.
            List<string> answered = new List<string>();
            Dictionary<Form, int> open = new Dictionary<Form, int>();
            Timer timer = new Timer();
            // Ticks are 100 ms apart. A window first seen goes from 0 to 1 on that same tick; on
            // the 21st tick that sees it, the count is 21, which is more than 20, so it is
            // cancelled after about two seconds.
            timer.Interval = 100;
            timer.Tick += delegate
            {
                List<Form> forms = new List<Form>();
                // Only visible modal windows are answered; the host's own forms are ignored.
                foreach (Form f in Application.OpenForms)
                    if (f.Visible && f.Modal)
                        forms.Add(f);
                // The keys are copied so that closed windows can be dropped while enumerating. A
                // dropped window that shows again is recorded again.
                foreach (Form f in new List<Form>(open.Keys))
                    if (!forms.Contains(f))
                        open.Remove(f);
                foreach (Form f in forms)
                {
                    if (!open.ContainsKey(f))
                    {
                        open[f] = 0;
                        // The selector is recorded under a fixed name; every other window is
                        // recorded by its caption, which may be "".
                        answered.Add(f is CDASelectorDlg ? "CDA selector" : f.Text);
                    }
                    // The timeout is checked first. Any window other than the selector is
                    // cancelled on the tick that first sees it. The selector is accepted only
                    // while it is the sole modal window, so a message box over it is dealt with
                    // first.
                    if (++open[f] > 20)
                        f.DialogResult = DialogResult.Cancel;
                    else if (!(f is CDASelectorDlg))
                        f.DialogResult = DialogResult.Cancel;
                    else if (forms.Count == 1)
                        f.AcceptButton.PerformClick();
                }
            };
            timer.Start();
            try
            {
                // The action runs on this thread, and the timer ticks only while a modal loop
                // inside it pumps messages.
                action();
            }
            finally
            {
                // Stopping in finally keeps the timer from answering dialogs after the action has
                // ended, even if it threw.
                timer.Stop();
                timer.Dispose();
            }
            return answered;
        }

        [Fact]
        public void CompileWritesTheTemplateBesideTheDocumentAndItRendersTheCda()
        {
            using (new LoginState())
            using (AddInHost host = new AddInHost())
            {
                Word.Document doc = Start(host);

                // Compiling never asks for a CDA.
                Assert.DoesNotContain("CDA selector", AnswerDialogs(delegate { host.Ribbon.compileButton.PerformClick(); }));

                Assert.Contains("Word Version    = 12.0", WordTools.GetVariable(WordTools.WORDVAR_INFO, ""));
                // The template written beside the document (its FullName plus ".AmpTemplate")
                // renders the sample CDA. The output is decoded as UTF-8 and searched for the text
                // nodes it should contain.
                byte[] rendered = new EvnoRexPublish.EvnoRexPublish().Render(
                    File.ReadAllBytes(AddInHost.Data("cda-sample.xml")), File.ReadAllBytes(doc.FullName + ".AmpTemplate"), null);
                string wordML = Encoding.UTF8.GetString(rendered);
                Assert.Contains(">Consultation Note<", wordML);
                Assert.Contains(">John<", wordML);
                Assert.Contains(">Doe<", wordML);
                Assert.Contains(">Patient reports a mild cough for three days.<", wordML);
            }
        }

        [Fact]
        public void CompileOfANeverSavedDocumentStopsWhenSaveAsIsCancelled()
        {
            using (new LoginState())
            using (AddInHost host = new AddInHost())
            {
                Start(host);
                object template = AddInHost.Data("amp-sample.wordml.xml"), missing = Type.Missing;
                // A document added from the sample has never been saved, so it has no path, and
                // compiling must first ask where to save it.
                Word.Document doc = host.Word.Documents.Add(ref template, ref missing, ref missing, ref missing);

                // Word's Save As, cancelled. (Mono's file dialog, cancelled while it lists its
                // folder, may add a box of its own.)
                Assert.Contains("Save As", AnswerDialogs(delegate { host.Ribbon.compileButton.PerformClick(); }));

                // With Save As cancelled, the document stays unsaved and no template is written.
                Assert.Equal("", doc.Path);
                Assert.False(File.Exists(doc.FullName + ".AmpTemplate"));
            }
        }

        [Fact]
        public void PreviewAsksForTheCdaOnlyWhenToldAndNumbersItsFiles()
        {
            using (new LoginState())
            using (AddInHost host = new AddInHost())
            {
                Word.Document doc = Start(host);
                string cda = Path.Combine(host.Dir, "consult.xml");
                File.Copy(AddInHost.Data("cda-sample.xml"), cda);
                CdaLibraryHolds("Consultation", cda);
                // The preview files share this stem and are numbered from 0 on each run: "0.xml"
                // then "1.xml".
                string preview = Path.Combine(WordTools.GetPreviewDir(), doc.Name + "_preview");

                // This button asks for the CDA, writes preview 0 and leaves the preview as the
                // active document.
                List<string> asked = AnswerDialogs(delegate { host.Ribbon.previewOtherButton.PerformClick(); });
                // The preview is active and has no AMP element; the template, active again, compiles and previews.
                Assert.False(host.Ribbon.compileButton.Enabled);
                doc.Activate();
                Assert.True(host.Ribbon.compileButton.Enabled && host.Ribbon.previewButton.Enabled);
                // The plain preview button reuses the CDA picked last and writes preview 1 without
                // asking.
                List<string> reused = AnswerDialogs(delegate { host.Ribbon.previewButton.PerformClick(); });

                // (A message box here would be the error checker's, which runs on the opened preview.)
                Assert.True(asked.FindAll(d => d == "CDA selector").Count == 1, string.Join(", ", asked));
                Assert.True(!reused.Contains("CDA selector"), string.Join(", ", reused));
                Assert.Equal(cda, CDASelectorDlg.GetLastCdaDocument());
                Assert.Contains(">John<", File.ReadAllText(preview + "0.xml"));
                Assert.Contains(">John<", File.ReadAllText(preview + "1.xml"));
                Word.Document opened = host.Word.ActiveDocument;
                // The active document is the second preview file, opened read-only.
                Assert.Equal(Path.GetFullPath(preview + "1.xml"), Path.GetFullPath(opened.FullName));
                Assert.True(opened.ReadOnly);
            }
        }

        [Fact]
        public void FailedRenderLeavesAnEmptyPreviewAndABugReport()
        {
            using (new LoginState())
            using (AddInHost host = new AddInHost())
            {
                Word.Document doc = Start(host);
                string cda = Path.Combine(host.Dir, "broken.xml");
                // The file is not XML at all, so rendering fails.
                File.WriteAllText(cda, "this is not a clinical document");
                CdaLibraryHolds("Broken", cda);
                string preview = Path.Combine(WordTools.GetPreviewDir(), doc.Name + "_preview0");

                List<string> dialogs = AnswerDialogs(delegate { host.Ribbon.previewOtherButton.PerformClick(); });

                // The rendering error's message box has no title.
                Assert.Equal(new string[] { "CDA selector", "" }, dialogs.GetRange(0, 2).ToArray());
                // The preview file exists but is empty, the bug report includes the CDA's text,
                // and the template remains the active document.
                Assert.Equal("", File.ReadAllText(preview + ".xml"));
                Assert.Contains("this is not a clinical document", File.ReadAllText(preview + ".AmpBugReport"));
                Assert.Same(doc, host.Word.ActiveDocument);
            }
        }

        private static TreeNode Child(TreeNode parent, string text, int n)
        {
            // Returns the n-th child, counting from 1, whose text matches. "--n == 0" is true on
            // the n-th match; fewer matches throw with the text.
            foreach (TreeNode child in parent.Nodes)
                if (child.Text == text && --n == 0)
                    return child;
            throw new ArgumentException(text);
        }

        [Fact]
        public void CdaSelectorGivesThePathOfThePickedNode()
        {
            using (AddInHost host = new AddInHost())
            {
                string cda = Path.Combine(host.Dir, "consult.xml");
                File.Copy(AddInHost.Data("cda-sample.xml"), cda);
                CdaLibraryHolds("Consultation", cda);
                using (CDASelectorDlg dlg = new CDASelectorDlg())
                {
                    // In selection mode, the dialog turns the picked tree node into an XPath
                    // through GetXPath.
                    dlg.SelectionMode = true;
                    TreeView tree = (TreeView)dlg.Controls.Find("xmlTree", true)[0];
                    TreeNode patient = Child(Child(Child(tree.Nodes[0], "recordTarget", 1), "patientRole", 1), "patient", 1);

                    // The second "given" under name becomes "given[2]", with each step prefixed by
                    // "cda:".
                    tree.SelectedNode = Child(Child(patient, "name", 1), "given", 2);
                    Assert.Equal("/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:given[2]", dlg.GetXPath());
                    // An attribute node's text shows its name and value, but its path step is just
                    // "@value".
                    tree.SelectedNode = Child(Child(patient, "birthTime", 1), "@value = 19700102", 1);
                    Assert.Equal("/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:birthTime/@value", dlg.GetXPath());
                }
            }
        }
    }
}
