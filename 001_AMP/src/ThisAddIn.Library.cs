using System;
using Microsoft.Office.Tools;
using AMP.TaskPanel.Templates;

namespace AMP
{
    // The template library pane of the add-in.
    public sealed partial class ThisAddIn
    {
        private Library library_;
        private CustomTaskPane libraryPane_;

        public CustomTaskPane LibraryPane
        {
            get { return libraryPane_; }
        }

        /// <summary>
        /// The template library pane's control.
        /// </summary>
        public Library getLibraryPanel()
        {
            return library_;
        }

        partial void createLibraryPane()
        {
            library_ = new Library();
            libraryPane_ = this.CustomTaskPanes.Add(library_, "AMP Template Library");
            libraryPane_.Width = 250;
            libraryPane_.VisibleChanged += new EventHandler(pane_VisibleChanged);
            // Entries added or deleted in the pane change the ribbon's lists.
            library_.RibbonLibUpdateRequest += new Library.RibbonLibUpdateRequestEventHandler(library_RibbonLibUpdateRequest);
            // The ribbon's lists follow the library and group chosen in the pane.
            library_.UIUpdateRequest += new Library.UIUpdateRequestEventHandler(library_UIUpdateRequest);
        }

        private bool ribbonSyncPending_ = false;

        /// <summary>
        /// Only while the pane is shown, as the ribbon hands its choice to the pane only then.
        /// Put off until the pane's own update is over, so that a selection the pane is taking
        /// over from the ribbon (UpdateFromRibbon) is not pushed back half-way.
        /// </summary>
        private void library_UIUpdateRequest(object sender, EventArgs e)
        {
            if (ribbonSyncPending_ || library_ == null || !library_.IsHandleCreated || !library_.Visible)
            {
                return;
            }
            ribbonSyncPending_ = true;
            library_.BeginInvoke(new System.Windows.Forms.MethodInvoker(syncRibbonWithLibrary));
        }

        private void syncRibbonWithLibrary()
        {
            ribbonSyncPending_ = false;
            if (library_ == null || WordTools.Ribbon == null)
            {
                return;
            }
            WordTools.Ribbon.UpdateLibraryLists();
            library_.UpdateRibbonFromSelection();
        }

        partial void releaseLibraryPane()
        {
            library_ = null;
            libraryPane_ = null;
        }

        private void library_RibbonLibUpdateRequest(object sender, EventArgs e)
        {
            WordTools.Ribbon.UpdateLibraryLists();
        }

        partial void libraryDocumentChanged()
        {
            library_.DocumentChanged();
        }

        partial void librarySelectionChanged()
        {
            library_.SelectionChanged();
        }
    }
}
