using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using AMP.TaskPanel;

namespace AMP.TaskPanel.Templates
{
    public partial class Library : UserControl
    {
        public Library()
        {
            InitializeComponent();

            // attach event for changing the selection of a lib in the LibrarySelector component
            librarySelector1.GroupSelectionChanged +=
                new LibrarySelector.GroupSelectionChangedEventHandler(librarySelector1_GroupSelectionChanged);

            // call to update the Library Selector (this has to be done the first time manually because the selection
            // change method is not yet bound to a event)
            librarySelector1.UpdateLibNames();
        }

        #region Event declarations

        /// <summary>
        /// Event declaration for changing the selection of the libs to update the groups combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void librarySelector1_GroupSelectionChanged(object sender, EventArgs e)
        {
            // A group change re-enables the list first, but updateUI at the end of
            // updateGroupEntries sets it again from HasAmpNode.
            libListBox.Enabled = true;
            updateGroupEntries();
        }

        #endregion


        /// <summary>
        /// Gets the TemplateLibraryGroupEntry which is currently selected
        /// </summary>
        /// <returns></returns>
        public TemplateLibraryGroupEntry getCurrentTemplateLibraryGroupEntry()
        {
            // Returns null when no group is chosen or no list item is selected.
            TemplateLibraryGroup group = librarySelector1.getCurrentTemplateLibraryGroup();
            if (group != null && libListBox.SelectedIndex >= 0)
            {
                // Entries are looked up by the text shown in the list, so list items must match
                // the group's entry keys exactly.
                return ((TemplateLibraryGroupEntry)group.GroupEntries[libListBox.SelectedItem.ToString()]);
            }

            return null;
        }

        /// <summary>
        /// Dedicated delegate definition for this control because it has a different signature (with two args)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void UIUpdateRequestEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Event for bubbling the onChange to the top bubbles, so the task panel foundation can harmonize his UI
        /// according all registered UIs in the plugin
        /// </summary>
        public event UIUpdateRequestEventHandler UIUpdateRequest;

        /// <summary>
        /// Protected event triggering method for bubbling events like 'change' to the task panel foundation module,
        /// so all UIs is the plugin can be switched together
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnUIUpdateRequest(EventArgs e)
        {
            if (UIUpdateRequest != null)
            {
                UIUpdateRequest(this, e);
            }
        }
        /// <summary>
        /// Raised after an entry is added or deleted, so the ribbon can reload its library lists.
        /// </summary>
        public delegate void RibbonLibUpdateRequestEventHandler(object sender, EventArgs e);

        public event RibbonLibUpdateRequestEventHandler RibbonLibUpdateRequest;
        protected virtual void OnRibbonLibUpdateRequest(EventArgs e)
        {
            if (RibbonLibUpdateRequest != null)
            {
                RibbonLibUpdateRequest(this, e);
            }
        }

        /// <summary>
        /// updates the list of the group entries according the selected lib
        /// </summary>
        private void updateGroupEntries()
        {
            // Cleared first so entries of the previously selected group never remain in the list.
            libListBox.Items.Clear();

            TemplateLibraryGroup group = librarySelector1.getCurrentTemplateLibraryGroup();
            if (group != null)
            {
                foreach (string key in group.GroupEntries.Keys)
                {
                    libListBox.Items.Add(key);
                }
            }

            // Button states depend on the list's item count and selection, so they are recomputed
            // after the list is rebuilt.
            updateUI();
        }

        #region event handling

        public void DocumentChanged()
        {
            updateUI();
        }


        public void SelectionChanged()
        {
            updateUI();
        }

        #endregion

        #region auto update of the GUI components

        public void updateUI()
        {
            // Raised on every refresh, including list selection changes, so the other UIs of the
            // plugin follow this pane.
            OnUIUpdateRequest(EventArgs.Empty);

            bool has = WordTools.HasAmpNode();

            insertButton.Enabled = CanInsert();
            addButton.Enabled = CanAdd();

            librarySelector1.Enabled = has;
            libListBox.Enabled = has;

            deleteButton.Enabled = CanDelete();

            // these buttons are always enabled, no matter whether is selected or not, or even if you are in the empty doc
            importButton.Enabled = true;
            exportButton.Enabled = true;
        }

        /// <summary>
        /// Insert needs HasAmpNode and IsRootNodeIsAmpNode to be true and a list entry to be
        /// selected.
        /// </summary>
        public bool CanInsert()
        {
            bool has = WordTools.HasAmpNode();
            bool isAmp = WordTools.IsRootNodeIsAmpNode();
            return (has && isAmp && libListBox.Items.Count > 0 && libListBox.SelectedIndex >= 0);

        }

        /// <summary>
        /// Adding is refused for the WELREVAN_LIB library and for non-local libraries, which keeps
        /// them unchanged from this pane.
        /// </summary>
        public bool CanAdd()
        {
            if (librarySelector1.getCurrentTemplateLibrary() == null
                || librarySelector1.getCurrentTemplateLibraryGroup() == null
                || librarySelector1.getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB
                || !librarySelector1.getCurrentTemplateLibrary().IsLocal)
            {
                return false;
            }

            bool has = WordTools.HasAmpNode();
            bool isAmp = WordTools.IsRootNodeIsAmpNode();
            return (has && isAmp);
        }

        /// <summary>
        /// Same library rules as CanAdd, plus a selected list entry, because deleteTemplate removes
        /// the selected entry.
        /// </summary>
        public bool CanDelete()
        {
            if (librarySelector1.getCurrentTemplateLibrary() == null
                || librarySelector1.getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB
                || !librarySelector1.getCurrentTemplateLibrary().IsLocal)
            {
                return false;
            }

            bool has = WordTools.HasAmpNode();
            bool isAmp = WordTools.IsRootNodeIsAmpNode();
            return (has && isAmp && libListBox.Items.Count > 0 && libListBox.SelectedIndex >= 0);
        }

        public bool CanImport()
        {
            return true;
        }

        public bool CanExport()
        {
            return true;
        }

        #endregion

        #region event handling from the GUI components

        // button clicks

        private void addButton_Click(object sender, EventArgs e)
        {
            addTemplate();
        }

        private void insertButton_Click(object sender, EventArgs e)
        {
            insertTemplate();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            deleteTemplate();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                DialogResult question_dialog = MessageBox.Show(
                            "You can copy the library to you local user profile or use it from the selected location as shared library.\n\nDo you want to use it as shared library?",
                            "Import",
                            MessageBoxButtons.YesNoCancel);
                // Cancel ends the import before the file is read.
                if (question_dialog == DialogResult.Cancel)
                {
                    return;
                }
                bool copyLocal = question_dialog == DialogResult.No;

                TemplateLibrary new_lib = TemplateLibrary.ImportFromFile(openFileDialog1.FileName, copyLocal);

                // check whether the new lib has already an entry in the collection then ask whether to replace it or not
                if (ThisAddIn.TemplateLibraryCollection.getLibCollection().ContainsKey(new_lib.LibName))
                {
                    // An existing WELREVAN_LIB library is never replaced; the imported copy is
                    // dropped.
                    if (new_lib.LibName == WordTools.WELREVAN_LIB)
                    {
                        MessageBox.Show("You can't replace the WelreVan library");
                    }
                    else
                    {
                        if (MessageBox.Show(
                            "You already have a library with the name '" + new_lib.LibName + "'.\nDo you want to replace it?",
                            "Duplicate library (Import)",
                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // The library under that name is removed before the imported one is
                            // added, and the collection is saved at once.
                            ThisAddIn.TemplateLibraryCollection.getLibCollection().Remove(new_lib.LibName);
                            ThisAddIn.TemplateLibraryCollection.addLib(new_lib);
                            ThisAddIn.TemplateLibraryCollection.saveToFile();

                            MessageBox.Show("Replaced library " + new_lib.LibName);
                        }
                    }

                }
                else
                {
                    ThisAddIn.TemplateLibraryCollection.addLib(new_lib);
                    ThisAddIn.TemplateLibraryCollection.saveToFile();

                    MessageBox.Show("Imported library " + new_lib.LibName);
                }
            }

            // The names are reloaded even when a dialog was cancelled or the replacement declined.
            librarySelector1.UpdateLibNames();
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                TemplateLibrary current_lib = librarySelector1.getCurrentTemplateLibrary();
                current_lib.ExportToFile(saveFileDialog1.FileName);
            }
        }

        // misc GUI events
        
        private void libListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateUI();
        }

        private void libListBox_DoubleClick(object sender, EventArgs e)
        {
            // Double click inserts only under the same conditions that enable the insert button.
            if (CanInsert())
            {
                insertTemplate();
            }
        }

        #endregion

        #region all the methods for doing the templates operations

        public void addTemplate()
        {
            AddToLibDlg dlg = new AddToLibDlg();
            // The current library and group are kept so they can be selected again after the names
            // are reloaded.
            String selLibName = librarySelector1.getCurrentTemplateLibrary().LibName;
            String selGroupName = librarySelector1.getCurrentTemplateLibraryGroup().GroupName;
            dlg.SelectItems(selLibName, selGroupName);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Create the wordml to be stored in a formated way
                string wordml = WordTools.GetActiveWindow().Selection.get_XML(false);
                // we have to remove the xml declaration because otherwise it would be added twice
                wordml = wordml.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>","");

                // Get the new name of the entry and the group where it should to be stored
                string name = dlg.getNewEntryName();
                // The target group comes from the dialog and may differ from the one preselected
                // in this pane.
                TemplateLibraryGroup group = dlg.getCurrentTemplateLibraryGroup();

                // Store the item to the selected group of the selected template library
                TemplateLibraryGroupEntry new_entry = new TemplateLibraryGroupEntry(name, wordml);
                group.AddEntry(new_entry);

                // save the add-in template library collection
                ThisAddIn.TemplateLibraryCollection.saveToFile();
            }

            // Reload the names, reselect the library and group that were current when the dialog
            // opened, then let the ribbon refresh.
            librarySelector1.UpdateLibNames();
            librarySelector1.SelectItems(selLibName, selGroupName);
            OnRibbonLibUpdateRequest(EventArgs.Empty);
        }

        public void deleteTemplate()
        {
            // get selected entry and delete it
            TemplateLibraryGroupEntry current_entry = getCurrentTemplateLibraryGroupEntry();
            TemplateLibraryGroup current_group = librarySelector1.getCurrentTemplateLibraryGroup();
            // Entries are removed by name, the same key the list shows.
            current_group.GroupEntries.Remove(current_entry.EntryName);

            // The list is rebuilt before saving; the ribbon is told afterwards that the library
            // contents changed.
            updateGroupEntries();
            ThisAddIn.TemplateLibraryCollection.saveToFile();
            OnRibbonLibUpdateRequest(EventArgs.Empty);
        }

        public void insertTemplate()
        {
            TemplateLibraryGroupEntry current_entry = getCurrentTemplateLibraryGroupEntry();
            if (current_entry != null)
            {
                WordTools.InsertXML(current_entry.WordML, true);
            }
        } 
    
        #endregion

        private void flowLayoutPanel1_SizeChanged(object sender, EventArgs e)
        {
            // height for libSelectPanel + button Panel + space between + space to the border of the flow layout pannel
            int libSelectPanelHeight = 0;
            int buttonPanelHeight = 0;

            // fetch the positions to check whether it's a horizontal or vertical task pane
            if (flowLayoutPanel1.Width > flowLayoutPanel1.Height)
            {
                // In a pane wider than tall, 630 pixels come off the list width instead of its
                // height.
                libSelectPanelHeight = 630;
            }
            else
            {
                // In a tall pane, 150 pixels come off the list height, leaving room for the
                // selector and button panels.
                buttonPanelHeight = 150;
            }

            // Example: a wide pane of 1000 x 200 gives a list of 360 x 190; the default 206 x 556
            // pane gives 196 x 396.
            int w = flowLayoutPanel1.Width - libSelectPanelHeight - 10;
            int h = flowLayoutPanel1.Height - buttonPanelHeight - 10;

            libListBox.Width = w;
            libListBox.Height = h;
        }

        private void Library_VisibleChanged(object sender, EventArgs e)
        {
            // Each time the pane becomes visible, it takes over the library and group chosen on
            // the ribbon.
            if (Visible)
            {
                UpdateFromRibbon();
            }
        }

        public void UpdateFromRibbon()
        {
            // Names are reloaded before selecting, so a library added since the last refresh can
            // be found.
            librarySelector1.UpdateLibNames();
            librarySelector1.SelectItems(
                WordTools.Ribbon.selectedLibName(),
                WordTools.Ribbon.selectedGroupName());
        }

        /// <summary>
        /// The ribbon's lists take over the library and group chosen in this pane.
        /// </summary>
        public void UpdateRibbonFromSelection()
        {
            librarySelector1.UpdateRibbonFromSelection();
        }
    }
}
