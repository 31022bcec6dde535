using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Tools;
using Word = Microsoft.Office.Interop.Word;
using AMP.TaskPanel.Config;
using AMP.TaskPanel.Templates;
using SyteLio.ErrorReporting;

namespace AMP
{
    /// <summary>
    /// The add-in. When Word loads it, it installs the AMP schema, loads the template libraries,
    /// creates the task panes and hands Word's selection and document changes to them. Beside
    /// VSTO's generated part (ThisAddIn.Designer.cs), the other parts of this class add the Library
    /// pane (ThisAddIn.Library.cs) and the Errors pane with its error checker (ThisAddIn.Errors.cs)
    /// through the partial methods below.
    /// </summary>
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// The root AMP element (WordTools.FindRootParent) of the element under the cursor; null
        /// outside any element.
        /// </summary>
        public static Word.XMLNode rootParentOfSelectedNode_ = null;

        /// <summary>
        /// The template libraries: the user's (AMPlib.Index.xml in the user library folder) and
        /// the built-in WelreVan library.
        /// </summary>
        public static TemplateLibraryCollection TemplateLibraryCollection = null;

        private Configuration configuration_;
        private CustomTaskPane configurationPane_;

        public CustomTaskPane ConfigurationPane
        {
            get { return configurationPane_; }
        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            WordTools.WordApp = this.Application;
            WordTools.Ribbon = Globals.Ribbons.PublishRibbon;

            try
            {
                WordTools.InstallAmpSchema();
            }
            catch (Exception ex)
            {
                // Without the schema in Word's library, tagging still works but the document gets
                // no schema attached.
                ErrorUtil.ReportSilentException(ex);
            }

            loadTemplateLibraries();

            this.Application.WindowSelectionChange += new Word.ApplicationEvents4_WindowSelectionChangeEventHandler(Application_WindowSelectionChange);
            this.Application.DocumentChange += new Word.ApplicationEvents4_DocumentChangeEventHandler(Application_DocumentChange);

            WordTools.Ribbon.UpdateLibraryLists();
            documentChanged();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            this.Application.WindowSelectionChange -= new Word.ApplicationEvents4_WindowSelectionChangeEventHandler(Application_WindowSelectionChange);
            this.Application.DocumentChange -= new Word.ApplicationEvents4_DocumentChangeEventHandler(Application_DocumentChange);

            // Word takes the panes away; a later start builds them anew.
            configuration_ = null;
            configurationPane_ = null;
            releaseLibraryPane();
            releaseErrorPane();
        }

        /// <summary>
        /// Loads the user's libraries through the index (written from the built-in empty index
        /// the first time) and adds the built-in WelreVan library, which is never saved.
        /// </summary>
        private void loadTemplateLibraries()
        {
            TemplateLibraryCollection = new TemplateLibraryCollection();

            string index = WordTools.GetUserLibDir() + "\\AMPlib.Index.xml";
            if (!File.Exists(index))
            {
                StreamWriter sw = new StreamWriter(index, false);
                sw.Write(AMP.Properties.Resources.AMPlib_Index);
                sw.Close();
            }
            TemplateLibraryCollection.loadFromFile();

            XmlDocument welreVan = new XmlDocument();
            welreVan.LoadXml(AMP.Properties.Resources.AMPlib_WelreVan);
            TemplateLibraryCollection.addLib(new TemplateLibrary((XmlElement)welreVan.SelectSingleNode("/lib"), null));
        }

        /// <summary>
        /// Creates the task panes the first time a document is active (the panes read the active
        /// document's window as they are built); the Configuration pane is shown.
        /// </summary>
        private void createTaskPanes()
        {
            if (configuration_ != null)
            {
                return;
            }
            configuration_ = new Configuration();
            configurationPane_ = this.CustomTaskPanes.Add(configuration_, "AMP Configuration");
            configurationPane_.Width = 300;
            configurationPane_.VisibleChanged += new EventHandler(pane_VisibleChanged);

            createLibraryPane();
            createErrorPane();

            configurationPane_.Visible = true;
        }

        partial void createLibraryPane();
        partial void createErrorPane();
        partial void releaseLibraryPane();
        partial void releaseErrorPane();
        partial void libraryDocumentChanged();
        partial void librarySelectionChanged();
        partial void errorCheckerRequested();

        private void pane_VisibleChanged(object sender, EventArgs e)
        {
            if (WordTools.Ribbon != null)
            {
                WordTools.Ribbon.UpdatePaneButtons();
            }
        }

        private void Application_DocumentChange()
        {
            documentChanged();
        }

        private void Application_WindowSelectionChange(Word.Selection Sel)
        {
            selectionChanged(Sel);
        }

        /// <summary>
        /// The active document changed (opened, closed or switched): the panes and the ribbon
        /// follow it, and the new document is checked for errors.
        /// </summary>
        private void documentChanged()
        {
            if (WordTools.GetActiveDocument() != null)
            {
                createTaskPanes();
                configuration_.DocumentChanged();
                libraryDocumentChanged();
                selectionChanged(this.Application.ActiveWindow.Selection);
                runErrorChecker();
            }
            else
            {
                // With no document open the panes keep what they show; they read the active
                // document when they update.
                rootParentOfSelectedNode_ = null;
                WordTools.Ribbon.UpdateButtons();
            }
        }

        /// <summary>
        /// The cursor moved: the Configuration pane shows the settings of the AMP element under
        /// it (newNodeSelected gets the element's root and the element itself).
        /// </summary>
        private void selectionChanged(Word.Selection selection)
        {
            Word.XMLNode selected = selection == null ? null : selection.XMLParentNode;
            rootParentOfSelectedNode_ = WordTools.FindRootParent(selected);
            configuration_.newNodeSelected(rootParentOfSelectedNode_, selected);
            configuration_.SelectionChanged();
            librarySelectionChanged();
            WordTools.Ribbon.UpdateButtons();
        }

        /// <summary>
        /// Brings the panes and the ribbon up to date with the active document after a job
        /// changed its AMP elements (the ribbon's tag job).
        /// </summary>
        public void RefreshPanes()
        {
            documentChanged();
        }

        /// <summary>
        /// Asks for an error check of the active document; a burst of calls gives one check a
        /// second after the last (ErrorThread.runErrorChecker).
        /// </summary>
        public void runErrorChecker()
        {
            errorCheckerRequested();
        }
    }
}
