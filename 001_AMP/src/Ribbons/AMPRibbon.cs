using System;
using System.Collections;
using Microsoft.Office.Tools.Ribbon;
using AMP.TaskPanel.Templates;
using SyteLio.ErrorReporting;

namespace AMP.Ribbons
{
    /// <summary>
    /// The AMP tab: the buttons that start the jobs nothing else starts (tag the document,
    /// compile, preview, log in, upgrade an AMP1 document), one toggle per task pane, and the
    /// template library and group lists the library pane follows. The lists keep the order of
    /// the library collection's keys and of each library's group keys (without the hidden
    /// Snippets and Numbering groups), as LibrarySelector passes positions.
    /// </summary>
    public partial class AMPRibbon : OfficeRibbon
    {
        private bool updatingLists_ = false;

        public AMPRibbon()
        {
            InitializeComponent();
            joinUpgrade();
        }

        // The AMP1 upgrade's button is shown once its code is part of the add-in
        // (AMPRibbon.Upgrade.cs).
        partial void joinUpgrade();

        private void AMPRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            UpdateButtons();
            UpdatePaneButtons();
        }

        #region Jobs

        /// <summary>
        /// Tags the story under the cursor as AMP. A story that already has its AMP element is
        /// left as it is.
        /// </summary>
        private void tagButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                if (WordTools.GetActiveDocument() == null || WordTools.HasAmpNode())
                {
                    return;
                }
                WordTools.AddAmpNode();
                Globals.ThisAddIn.RefreshPanes();
            }
            catch (Exception ex)
            {
                ErrorUtil.ReportException(ex);
            }
        }

        private void compileButton_Click(object sender, RibbonControlEventArgs e)
        {
            WordTools.GetPreviewControl().saveXslt();
        }

        private void previewButton_Click(object sender, RibbonControlEventArgs e)
        {
            WordTools.GetPreviewControl().previewActiveDocument(false);
        }

        private void previewOtherButton_Click(object sender, RibbonControlEventArgs e)
        {
            WordTools.GetPreviewControl().previewActiveDocument(true);
        }

        private void loginButton_Click(object sender, RibbonControlEventArgs e)
        {
            WordTools.DoConnect(true);
            UpdateButtons();
        }

        #endregion

        #region Panes

        private void configurationPaneButton_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.ConfigurationPane != null)
            {
                Globals.ThisAddIn.ConfigurationPane.Visible = configurationPaneButton.Checked;
            }
            UpdatePaneButtons();
        }

        private void libraryPaneButton_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.LibraryPane != null)
            {
                Globals.ThisAddIn.LibraryPane.Visible = libraryPaneButton.Checked;
            }
            UpdatePaneButtons();
        }

        private void errorPaneButton_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.ErrorPane != null)
            {
                Globals.ThisAddIn.ErrorPane.Visible = errorPaneButton.Checked;
            }
            UpdatePaneButtons();
        }

        /// <summary>
        /// Sets each pane's toggle from the pane's visibility (the user may close a pane).
        /// </summary>
        public void UpdatePaneButtons()
        {
            if (Globals.ThisAddIn == null)
            {
                return;
            }
            configurationPaneButton.Checked = Globals.ThisAddIn.ConfigurationPane != null && Globals.ThisAddIn.ConfigurationPane.Visible;
            libraryPaneButton.Checked = Globals.ThisAddIn.LibraryPane != null && Globals.ThisAddIn.LibraryPane.Visible;
            errorPaneButton.Checked = Globals.ThisAddIn.ErrorPane != null && Globals.ThisAddIn.ErrorPane.Visible;
        }

        /// <summary>
        /// Enables the jobs the active document allows: tagging a story that has no AMP element,
        /// compiling and previewing a tagged one.
        /// </summary>
        public void UpdateButtons()
        {
            bool hasDocument = false;
            bool hasAmp = false;
            try
            {
                hasDocument = WordTools.WordApp != null && WordTools.GetActiveDocument() != null;
                hasAmp = hasDocument && WordTools.HasAmpNode();
            }
            catch (Exception ex)
            {
                ErrorUtil.ReportSilentException(ex);
            }
            tagButton.Enabled = hasDocument && !hasAmp;
            upgradeButton.Enabled = hasDocument;
            compileButton.Enabled = hasAmp;
            previewButton.Enabled = hasAmp;
            previewOtherButton.Enabled = hasAmp;
            loginButton.Label = WordTools.IsConnected() ? "Logged in" : "Log in";
        }

        #endregion

        #region Library lists

        /// <summary>
        /// Refills the library list from the template library collection, keeping the selected
        /// library and group where they still exist.
        /// </summary>
        public void UpdateLibraryLists()
        {
            string lib = selectedLibName();
            string group = selectedGroupName();

            updatingLists_ = true;
            try
            {
                libraryDropDown.Items.Clear();
                if (ThisAddIn.TemplateLibraryCollection != null)
                {
                    foreach (string key in ThisAddIn.TemplateLibraryCollection.getLibCollection().Keys)
                    {
                        libraryDropDown.Items.Add(newItem(key));
                    }
                }
                int libIndex = indexOf(libraryDropDown, lib);
                if (libIndex >= 0)
                {
                    libraryDropDown.SelectedItemIndex = libIndex;
                }
                fillGroups();
                int groupIndex = indexOf(groupDropDown, group);
                if (groupIndex >= 0)
                {
                    groupDropDown.SelectedItemIndex = groupIndex;
                }
            }
            finally
            {
                updatingLists_ = false;
            }
        }

        /// <summary>
        /// Selects the library and group at these positions of the lists; with updatePanel the
        /// library pane takes the selection over.
        /// </summary>
        public void SelectLibrary(int libIndex, int groupIndex, bool updatePanel)
        {
            updatingLists_ = true;
            try
            {
                if (libIndex >= 0 && libIndex < libraryDropDown.Items.Count)
                {
                    libraryDropDown.SelectedItemIndex = libIndex;
                }
                fillGroups();
                if (groupIndex >= 0 && groupIndex < groupDropDown.Items.Count)
                {
                    groupDropDown.SelectedItemIndex = groupIndex;
                }
            }
            finally
            {
                updatingLists_ = false;
            }
            if (updatePanel)
            {
                updateLibraryPanel();
            }
        }

        /// <summary>
        /// The name of the library selected in the list, or null when the list is empty.
        /// </summary>
        public string selectedLibName()
        {
            RibbonDropDownItem item = libraryDropDown.SelectedItem;
            return item == null ? null : item.Label;
        }

        /// <summary>
        /// The name of the group selected in the list, or null when the list is empty.
        /// </summary>
        public string selectedGroupName()
        {
            RibbonDropDownItem item = groupDropDown.SelectedItem;
            return item == null ? null : item.Label;
        }

        private void libraryDropDown_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (updatingLists_)
            {
                return;
            }
            SelectLibrary(libraryDropDown.SelectedItemIndex, 0, true);
        }

        private void groupDropDown_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            if (updatingLists_)
            {
                return;
            }
            updateLibraryPanel();
        }

        /// <summary>
        /// Fills the group list with the selected library's groups; the Snippets and Numbering
        /// groups of the built-in library stay hidden, as in the library pane.
        /// </summary>
        private void fillGroups()
        {
            groupDropDown.Items.Clear();
            string lib = selectedLibName();
            if (lib == null || ThisAddIn.TemplateLibraryCollection == null)
            {
                return;
            }
            TemplateLibrary library = ThisAddIn.TemplateLibraryCollection.getLibCollection()[lib] as TemplateLibrary;
            if (library == null)
            {
                return;
            }
            foreach (string key in library.ShownGroupNames())
            {
                groupDropDown.Items.Add(newItem(key));
            }
        }

        private void updateLibraryPanel()
        {
            Library panel = Globals.ThisAddIn.getLibraryPanel();
            if (panel != null && panel.Visible)
            {
                panel.UpdateFromRibbon();
            }
        }

        private static RibbonDropDownItem newItem(string label)
        {
            RibbonDropDownItem item = new RibbonDropDownItem();
            item.Label = label;
            return item;
        }

        private static int indexOf(RibbonDropDown dropDown, string label)
        {
            for (int i = 0; i < dropDown.Items.Count; i++)
            {
                if (dropDown.Items[i].Label == label)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion
    }
}
