/*
 * Pairs a LibrarySelector with a name box and keeps the OK button in step with both, as a group
 * change or an edit of the name runs the same check. A caller may preselect a library and group
 * with SelectItems, and after OK reads the chosen group and getNewEntryName. The name is cleaned
 * and numbered only when asked for, against the group selected at that moment.
 */
using System;
using System.Windows.Forms;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// Asks for the name of a new library entry and the library group it goes into. The group
    /// may differ from the one preselected by SelectItems. Only local libraries other than the
    /// built-in one take new entries, as in the Library pane.
    /// </summary>
    public class AddToLibDlg : Form
    {
        private System.ComponentModel.IContainer components = null;
        private LibrarySelector librarySelector1;
        private Label nameLabel;
        private TextBox nameTextBox;
        private Button okButton;
        private Button cancelButton;

        public AddToLibDlg()
        {
            InitializeComponent();

            librarySelector1.GroupSelectionChanged +=
                new LibrarySelector.GroupSelectionChangedEventHandler(librarySelector1_GroupSelectionChanged);
            librarySelector1.UpdateLibNames();
            // Called directly so the button's state is right before any event fires.
            updateOkButton();
        }

        public void SelectItems(string lib, string group)
        {
            // The chosen library may change here, so OK is checked again.
            librarySelector1.SelectItems(lib, group);
            updateOkButton();
        }

        public TemplateLibraryGroup getCurrentTemplateLibraryGroup()
        {
            return librarySelector1.getCurrentTemplateLibraryGroup();
        }

        /// <summary>
        /// The typed name without XML's special characters, made unique within the chosen group
        /// by a trailing number.
        /// </summary>
        public string getNewEntryName()
        {
            string name = nameTextBox.Text;
            // For example, "A<b>" becomes "Ab".
            foreach (char c in new char[] { '<', '>', '&', '\'', '"' })
            {
                name = name.Replace(c.ToString(), "");
            }
            name = name.Trim();
            // OK needs only non-blank raw text, so a name such as "<>" passes that check yet is
            // empty here.
            if (name.Length == 0)
            {
                name = "Entry";
            }

            TemplateLibraryGroup group = getCurrentTemplateLibraryGroup();
            if (group != null && group.GroupEntries.ContainsKey(name))
            {
                // Numbers start at 2: with "Notes" and "Notes 2" taken, "Notes 2" fails the test
                // and "Notes 3" is returned.
                int number = 2;
                while (group.GroupEntries.ContainsKey(name + " " + number))
                {
                    number++;
                }
                name = name + " " + number;
            }
            return name;
        }

        private void librarySelector1_GroupSelectionChanged(object sender, EventArgs e)
        {
            updateOkButton();
        }

        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            updateOkButton();
        }

        private void updateOkButton()
        {
            TemplateLibrary lib = librarySelector1.getCurrentTemplateLibrary();
            // The built-in library and non-local libraries take no entries, and a group and a
            // non-blank name are both required.
            okButton.Enabled = lib != null
                && lib.LibName != WordTools.WELREVAN_LIB
                && lib.IsLocal
                && getCurrentTemplateLibraryGroup() != null
                && nameTextBox.Text.Trim().Length > 0;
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
            this.librarySelector1 = new LibrarySelector();
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // librarySelector1
            // 
            this.librarySelector1.Location = new System.Drawing.Point(12, 12);
            this.librarySelector1.Name = "librarySelector1";
            this.librarySelector1.Size = new System.Drawing.Size(230, 94);
            this.librarySelector1.TabIndex = 0;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new System.Drawing.Point(12, 112);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(38, 13);
            this.nameLabel.TabIndex = 1;
            this.nameLabel.Text = "Name:";
            // 
            // nameTextBox
            // 
            this.nameTextBox.Location = new System.Drawing.Point(12, 128);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(230, 20);
            this.nameTextBox.TabIndex = 2;
            this.nameTextBox.TextChanged += new System.EventHandler(this.nameTextBox_TextChanged);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(86, 160);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(167, 160);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // AddToLibDlg
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 195);
            this.Controls.Add(this.librarySelector1);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddToLibDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add to library";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
