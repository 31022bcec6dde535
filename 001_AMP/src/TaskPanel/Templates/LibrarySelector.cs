/*
 * Lets the user pick, add, remove and rename template libraries and their groups through two
 * AddRemoveEditCombo controls, backed by ThisAddIn.TemplateLibraryCollection. selectedLib_ and
 * selectedGroup_ hold the names last picked in the combos, and getCurrentTemplateLibrary and
 * getCurrentTemplateLibraryGroup look those names up in the collection. UpdateLibNames and
 * UpdateGroupNames rebuild the lists and select the first entry; this cascades through the
 * selection handlers, raises GroupSelectionChanged and refreshes which buttons are enabled. The
 * add and remove handlers change the collection and save it, and most edit handlers then rebuild
 * the lists and reselect by name through SelectItems. Key handlers limit which characters can be
 * typed and let Enter commit a rename.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

using AMP.Properties;

namespace AMP.TaskPanel.Templates
{
    public class LibrarySelector : UserControl
    {
        /// <summary>
        /// Name of the library chosen in the library combo, used as the key to look that library up
        /// in the collection; it is null until a library is selected.
        /// </summary>
        String selectedLib_;
        public event GroupSelectionChangedEventHandler GroupSelectionChanged;
        /// <summary>
        /// Name of the chosen group; it is the text Escape puts back in the group combo and the
        /// value GroupComboBox_KeyUp compares against.
        /// </summary>
        string selectedGroup_;

        private System.ComponentModel.IContainer components = null;
        private AMP.Controls.AddRemoveEditCombo libraryCombo;
        private AMP.Controls.AddRemoveEditCombo groupCombo;


        public delegate void GroupSelectionChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with this control as sender whenever the group list is rebuilt or another group
        /// is selected; nothing happens when no handler is attached.
        /// </summary>
        protected virtual void OnGroupSelectionChanged(EventArgs e)
        {
            if (GroupSelectionChanged != null)
                GroupSelectionChanged(this, e);
        }

        public LibrarySelector()
        {
            InitializeComponent();

            // Handlers are attached to the inner combo box and buttons of each AddRemoveEditCombo,
            // not to the composite controls themselves.
            libraryCombo.ComboBox.SelectedIndexChanged += new EventHandler(LibraryComboBox_SelectedIndexChanged);
            libraryCombo.ComboBox.KeyUp += new KeyEventHandler(LibraryComboBox_KeyUp);
            libraryCombo.ComboBox.KeyPress += new KeyPressEventHandler(LibraryComboBox_KeyPress);
            libraryCombo.AddButton.Click += new EventHandler(LibraryAddButton_Click);
            libraryCombo.RemoveButton.Click += new EventHandler(LibraryRemoveButton_Click);
            libraryCombo.RenameButton.Click += new EventHandler(LibraryRenameButton_Click);
            groupCombo.ComboBox.SelectedIndexChanged += new EventHandler(GroupComboBox_SelectedIndexChanged);
            groupCombo.ComboBox.KeyUp += new KeyEventHandler(GroupComboBox_KeyUp);
            groupCombo.ComboBox.KeyPress += new KeyPressEventHandler(GroupComboBox_KeyPress);
            groupCombo.AddButton.Click += new EventHandler(GroupAddButton_Click);
            groupCombo.RemoveButton.Click += new EventHandler(GroupRemoveButton_Click);
            groupCombo.RenameButton.Click += new EventHandler(GroupRenameButton_Click);
        }

        private void LibraryRenameButton_Click(object sender, EventArgs e)
        {
            // selectedLib_ still holds the name picked from the list, while the combo text holds
            // what the user typed, so together they give the old and the new name.
            String oldName = selectedLib_;
            String newName = libraryCombo.ComboBox.Text;
            ThisAddIn.TemplateLibraryCollection.renameLib(oldName, newName);
            // Rebuilding the list selects the first library, so SelectItems is needed afterwards
            // to return to the renamed one.
            UpdateLibNames();
            SelectItems(newName, null);
        }

        private void GroupRenameButton_Click(object sender, EventArgs e)
        {
            String libName = selectedLib_;
            String oldName = selectedGroup_;
            String newName = groupCombo.ComboBox.Text;            
            // Groups are renamed inside the currently selected library; the call receives the
            // library name, the old group name and the typed text.
            ThisAddIn.TemplateLibraryCollection.renameLibGroup(libName, oldName, newName);
            // UpdateLibNames reselects the first library and its first group, so SelectItems
            // restores both the library and the renamed group.
            UpdateLibNames();
            SelectItems(libName, newName);
        }

        private void GroupRemoveButton_Click(object sender, EventArgs e)
        {
            String libName = getCurrentTemplateLibrary().LibName;
            String groupName = getCurrentTemplateLibraryGroup().GroupName;
            DialogResult result = MessageBox.Show("Do you really want to delete the group " + groupName + " and its content from the library " + libName + "?", "Delete Group", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                // The group is removed from the library's LibEntries by its name, and then the
                // whole collection is saved.
                getCurrentTemplateLibrary().LibEntries.Remove(getCurrentTemplateLibraryGroup().GroupName);
                ThisAddIn.TemplateLibraryCollection.saveToFile();
                UpdateLibNames();
                // Passing null for the group keeps the first group that the rebuild selected.
                SelectItems(libName, null);
            }
        }

        private void GroupAddButton_Click(object sender, EventArgs e)
        {
            TemplateLibrary curLib = getCurrentTemplateLibrary();
            // Picks the first unused name in the series Group1, Group2, and so on; if Group1 and
            // Group2 already exist, the loop stops at Group3.
            int number = 1;
            String name = "Group" + number;

            while (curLib.LibEntries.ContainsKey(name))
            {
                name = "Group" + (++number);
            }
            curLib.AddGroup(new TemplateLibraryGroup(name));
            ThisAddIn.TemplateLibraryCollection.saveToFile();
            // Only the group list is rebuilt, because the selected library does not change.
            UpdateGroupNames();
            SelectItems(curLib.LibName, name);
        }

        private void LibraryRemoveButton_Click(object sender, EventArgs e)
        {
            TemplateLibrary curLib = getCurrentTemplateLibrary();
            DialogResult result = MessageBox.Show("Do you really want to delete the library " + curLib.LibName + " and its content?", "Delete Group", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                // The library's DeleteFile is called before its entry is removed from the
                // collection and the collection is saved.
                curLib.DeleteFile();
                ThisAddIn.TemplateLibraryCollection.getLibCollection().Remove(curLib.LibName);
                ThisAddIn.TemplateLibraryCollection.saveToFile();
                // No reselection follows, so the rebuild leaves the first remaining library
                // selected.
                UpdateLibNames();
            }
        }

        private void LibraryAddButton_Click(object sender, EventArgs e)
        {
            // Uses the same naming scheme as groups: Lib1, Lib2 and so on, up to the first name
            // that is not already a key in the collection.
            int number = 1;
            String name = "Lib" + number;

            while (ThisAddIn.TemplateLibraryCollection.getLibCollection().ContainsKey(name))
            {
                name = "Lib" + (++number);
            }

            // A new library starts with one group named Group, so the group combo has an entry to
            // select.
            TemplateLibrary curLib = new TemplateLibrary(name, null);
            curLib.AddGroup(new TemplateLibraryGroup("Group"));

            ThisAddIn.TemplateLibraryCollection.addLib(curLib);
            ThisAddIn.TemplateLibraryCollection.saveToFile();
            UpdateLibNames();

            SelectItems(name, null);
        }

        /// <summary>
        /// The WELREVAN_LIB library and shared libraries cannot be renamed, so all typing is
        /// swallowed for them. Control combinations are blocked. Enter commits a rename. Only
        /// letters, digits, space and control characters such as Backspace get through.
        /// </summary>
        private void LibraryComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // getCurrentTemplateLibrary returns null before any library is picked, so the check is
            // guarded here.
            if (getCurrentTemplateLibrary() != null)
            {
                if (getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB || !getCurrentTemplateLibrary().IsLocal)
                {
                    e.Handled = true;
                    return;
                }
            }

            // While Control alone is held, every key character is swallowed, including control
            // characters that would otherwise pass the filter below.
            if ((ModifierKeys == Keys.ControlKey) || (ModifierKeys == Keys.Control))
            {
                e.Handled = true;
                return;
            }

            // Enter commits the typed text as the new name of the selected library.
            if ((e.KeyChar == '\r') || (e.KeyChar == '\r'))
            {
                LibraryRenameButton_Click(this, EventArgs.Empty);
                e.Handled = true;
            }

            // For example, '-', '_' and '.' are dropped, and so are letters outside A–Z, such as
            // accented ones.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') ||
                (e.KeyChar >= 'a' && e.KeyChar <= 'z') ||
                (e.KeyChar >= 'A' && e.KeyChar <= 'Z') || 
                (e.KeyChar == ' ') || (e.KeyChar < ' '))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        private void GroupComboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
           
            // A library must be selected here. For WELREVAN_LIB and for shared libraries, every
            // key is swallowed, so their group names cannot be edited.
            if (getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB || !getCurrentTemplateLibrary().IsLocal)
            {
                e.Handled = true;
                return;
            }

            if ((ModifierKeys == Keys.ControlKey) || (ModifierKeys == Keys.Control))
            {
                e.Handled = true;
                return;
            }

            // Key char 27 (Escape in ASCII) discards the edit by putting back the selected group's
            // name.
            if (e.KeyChar == (char)27)

            {
                groupCombo.ComboBox.Text = selectedGroup_;
                e.Handled = true;
            }
            // Enter renames the selected group to the typed text.
            if ((e.KeyChar == '\r') || (e.KeyChar == '\r'))
            {
                GroupRenameButton_Click(this, EventArgs.Empty);
                e.Handled = true;
            }


            // Group names go through the same character filter as library names.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') ||
                (e.KeyChar >= 'a' && e.KeyChar <= 'z') ||
                (e.KeyChar >= 'A' && e.KeyChar <= 'Z') ||
                (e.KeyChar == ' ') || (e.KeyChar < ' '))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
            
        }


        private void LibraryComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Rename is offered only while the typed text differs from the selected name; typing
            // the original name back disables it again.
            if (libraryCombo.ComboBox.Text != selectedLib_)
                this.libraryCombo.RenameButton.Enabled = true;
            else
                libraryCombo.RenameButton.Enabled = false;
         }

        private void GroupComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Rename is enabled only while the typed text differs from the selected group name.
            if (groupCombo.ComboBox.Text != selectedGroup_)
                 groupCombo.RenameButton.Enabled = true;
            else
                 groupCombo.RenameButton.Enabled = false;
        }        

        private void LibraryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each library change rebuilds the group list, which selects the first group and
            // raises GroupSelectionChanged.
            selectedLib_ = libraryCombo.ComboBox.SelectedItem.ToString(); ;
            UpdateGroupNames();
            groupCombo.ComboBox.Enabled = true;
            libraryCombo.RenameButton.Enabled = false;
            // The combo title shows whether the selected library is local or shared.
            if (getCurrentTemplateLibrary().IsLocal)
            {
                libraryCombo.Title = "Library: (local)";
            }
            else
            {
                libraryCombo.Title = "Library (shared)";
            }
        }

        private void GroupComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            selectedGroup_ = groupCombo.ComboBox.SelectedItem.ToString();
            OnGroupSelectionChanged(EventArgs.Empty);
            libraryCombo.ComboBox.Enabled = true;
            groupCombo.RenameButton.Enabled = false;
        }

        /// <summary>
        /// Write-only switch. True re-enables both combos and restores button states through
        /// updateButtons; false disables both combos and every add and remove button. Rename
        /// buttons are left unchanged.
        /// </summary>
        public bool EnableCombos
        {
            set
            {
                groupCombo.ComboBox.Enabled = value;
                libraryCombo.ComboBox.Enabled = value;
                if (value)
                {
                    this.updateButtons();
                }
                else
                {
                    groupCombo.AddButton.Enabled = false;
                    groupCombo.RemoveButton.Enabled = false;
                    libraryCombo.AddButton.Enabled = false;
                    libraryCombo.RemoveButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// For WELREVAN_LIB or a shared library, groups cannot be added or removed, and only shared
        /// libraries can be removed. For other local libraries, remove stays enabled only while
        /// more than one item remains, so the last library or group cannot be deleted.
        /// </summary>
        private void updateButtons()
        {
            // With no library selected, the only possible action is adding a library.
            if (getCurrentTemplateLibrary() == null)
            {
                libraryCombo.AddButton.Enabled = true;
                libraryCombo.RemoveButton.Enabled = false;
                groupCombo.AddButton.Enabled = false;
                groupCombo.RemoveButton.Enabled = false;
                return;
            }
            if ((getCurrentTemplateLibrary().LibName == WordTools.WELREVAN_LIB) || !getCurrentTemplateLibrary().IsLocal)
            {
                libraryCombo.AddButton.Enabled = true;
                libraryCombo.RemoveButton.Enabled = !getCurrentTemplateLibrary().IsLocal;
                
                groupCombo.AddButton.Enabled = false;
                groupCombo.RemoveButton.Enabled = false;
            }
            else
            {
                libraryCombo.AddButton.Enabled = true;
                // Example: with two local libraries listed, remove is enabled; after one is
                // deleted and the list is rebuilt, the count is 1 and remove is disabled.
                libraryCombo.RemoveButton.Enabled = libraryCombo.ComboBox.Items.Count > 1;
                
                groupCombo.AddButton.Enabled = true;
                groupCombo.RemoveButton.Enabled = groupCombo.ComboBox.Items.Count > 1;
            }
        }

        public TemplateLibrary getCurrentTemplateLibrary()
        {
            if (selectedLib_ != null)
            {
                // Looks the library up in the collection by its stored name and casts the result
                // to TemplateLibrary.
                return (TemplateLibrary)ThisAddIn.TemplateLibraryCollection.getLibCollection()[selectedLib_];
            }
            else
            {
                return null;
            }
        }

        public TemplateLibraryGroup getCurrentTemplateLibraryGroup()
        {
            TemplateLibrary tl = getCurrentTemplateLibrary();
            if (tl!=null && selectedGroup_!=null)
            {
                // Needs both a selected library and a selected group name; otherwise null is
                // returned.
                return (TemplateLibraryGroup)tl.LibEntries[selectedGroup_];
            }
            else return null;
        }

        public void UpdateLibNames()
        {
            // The combo is refilled in the collection's key order. Selecting index 0 fires
            // LibraryComboBox_SelectedIndexChanged, which sets selectedLib_ before the group list
            // is rebuilt.
            libraryCombo.ComboBox.Items.Clear();
            foreach (String key in ThisAddIn.TemplateLibraryCollection.getLibCollection().Keys)
                libraryCombo.ComboBox.Items.Add(key);
            if (libraryCombo.ComboBox.Items.Count > 0)
                libraryCombo.ComboBox.SelectedIndex = 0;
            // The group list and the buttons are refreshed here even when the collection is empty
            // and no selection event fires.
            UpdateGroupNames();
        }

        public void UpdateGroupNames()
        {
            groupCombo.ComboBox.Items.Clear();
            TemplateLibrary curLib = getCurrentTemplateLibrary();
            if (curLib != null)
            {
                // Group names come from ShownGroupNames, not from LibEntries directly.
                groupCombo.ComboBox.Items.AddRange(curLib.ShownGroupNames().ToArray());
                if (groupCombo.ComboBox.Items.Count > 0)
                    groupCombo.ComboBox.SelectedIndex = 0;
            }
            // GroupSelectionChanged is raised after every rebuild, even when the list is empty,
            // and the button states are then updated to match the new counts.
            OnGroupSelectionChanged(EventArgs.Empty);
            updateButtons();
        }

        public void UpdateRibbonFromSelection()
        {
            // The ribbon receives the selected positions rather than names; a combo with no
            // selection passes -1.
            WordTools.Ribbon.SelectLibrary(libraryCombo.ComboBox.SelectedIndex, groupCombo.ComboBox.SelectedIndex, false);
        }

        public void SelectItems(string lib, string group)
        {
            // Setting the library fires its selection handler, which rebuilds the groups and
            // selects the first one; the group is set only after that, so the requested group
            // takes effect.
            libraryCombo.ComboBox.SelectedItem = lib;
            if (group != null)
                groupCombo.ComboBox.SelectedItem = group;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.libraryCombo = new AMP.Controls.AddRemoveEditCombo();
            this.groupCombo = new AMP.Controls.AddRemoveEditCombo();
            this.SuspendLayout();
            // 
            // libraryCombo
            // 
            this.libraryCombo.Dock = System.Windows.Forms.DockStyle.Top;
            this.libraryCombo.Location = new System.Drawing.Point(0, 0);
            this.libraryCombo.Name = "libraryCombo";
            this.libraryCombo.Size = new System.Drawing.Size(230, 45);
            this.libraryCombo.TabIndex = 0;
            this.libraryCombo.Title = "Library:";
            // 
            // groupCombo
            // 
            this.groupCombo.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupCombo.Location = new System.Drawing.Point(0, 45);
            this.groupCombo.Name = "groupCombo";
            this.groupCombo.Size = new System.Drawing.Size(230, 45);
            this.groupCombo.TabIndex = 1;
            this.groupCombo.Title = "Group:";
            // 
            // LibrarySelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupCombo);
            this.Controls.Add(this.libraryCombo);
            this.Name = "LibrarySelector";
            this.Size = new System.Drawing.Size(230, 94);
            this.ResumeLayout(false);
        }

    }
}
