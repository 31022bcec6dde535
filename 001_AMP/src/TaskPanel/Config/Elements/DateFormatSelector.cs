/*
 * Lets the user pick a date format for a Word XML element from a shared list held by
 * WordTools.getDateTools(), and writes the chosen format string into the element's date-format
 * attribute. updateFromNode binds an element and selects its format, adding that format to the
 * shared list first if it is missing; the loading_ flag stops this selection from being written
 * back to the element. The add, remove and restore buttons change the shared list and then rebuild
 * the combo from it with loadFormats. Indexes returned by getIndexForFormatString are used
 * directly as combo indexes, which works because the combo holds the list's display strings in the
 * same order.
 */
using System;
using System.Data.SqlTypes;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Office.Interop.Word;
using AMP.Controls;

namespace AMP.TaskPanel.Config.Elements
{
    public class DateFormatSelector : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Element bound by updateFromNode. While it is null, a change of selection writes nothing.
        /// </summary>
        private XMLNode node_ = null;
        /// <summary>
        /// True only while updateFromNode sets the selection, so displayCombo_SelectedIndexChanged
        /// returns early instead of writing the value back to the element it was read from.
        /// </summary>
        private bool loading_ = false;                
        /// <summary>
        /// Holds the single open help window, and is reset to null when that window is disposed so
        /// the next click creates a new one.
        /// </summary>
        private DateFormatHelp helpDlg = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox sampleDateBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.ComboBox displayCombo;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Label label2;
        
        public DateFormatSelector()
        {
            InitializeComponent();
            loadFormats();
        }

        /// <summary>
        /// Rebuilds the combo from the shared display strings and expects at least one entry,
        /// because index 0 is selected afterwards. Remove stays enabled only while more than one
        /// entry exists, so that button cannot empty the list.
        /// </summary>
        private void loadFormats()
        {
            ArrayList dateStrings = WordTools.getDateTools().DisplayStrings;

            displayCombo.Items.Clear();
            foreach (String date in dateStrings)
            {
                displayCombo.Items.Add(date);
            }
            // Clear resets the selection to -1, so this assignment raises SelectedIndexChanged.
            // Outside updateFromNode, that handler writes the first format to any bound element,
            // as happens after restoring the defaults.
            displayCombo.SelectedIndex = 0;
            this.removeButton.Enabled = displayCombo.Items.Count > 1;
        }

        public void updateFromNode(XMLNode node)
        {
            // Set before loadFormats and the final selection, because both change SelectedIndex
            // and would otherwise overwrite the element's attribute while it is being read.
            loading_ = true;

            this.node_ = node;
            String format = WordTools.GetAttribute(node_, WordTools.ATTR_DATEFORMAT, "");

            // A format missing from the shared list is added first so it can be shown. The list
            // is reloaded in any case (it may have changed through another selector), and the
            // index is looked up again. An element without a format adds nothing and shows no entry.
            int index = WordTools.getDateTools().getIndexForFormatString(format);
            if (index == -1 && format != "")
            {
                WordTools.getDateTools().addDate(format);
            }
            loadFormats();

            index = WordTools.getDateTools().getIndexForFormatString(format);
            displayCombo.SelectedIndex = index;
            
            loading_ = false;            
        }

        /// <summary>
        /// Maps the selected display string back to its format string and stores it on the bound
        /// element, so every user selection, and every programmatic one made outside loading,
        /// updates the element at once.
        /// </summary>
        private void displayCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (loading_)
            {
                return;
            }

            String display = displayCombo.SelectedItem.ToString();
            String selectedFormat = WordTools.getDateTools().getFormat(display);
            
            if (this.node_ != null)
            {                
                WordTools.SetAttribute(node_, WordTools.ATTR_DATEFORMAT, selectedFormat);
                XMLNode formatNode = WordTools.GetChild(this.node_, WordTools.ELEM_FORMAT);
            }
        }

        /// <summary>
        /// Marks single and double quote keystrokes as handled, so neither character reaches the
        /// text.
        /// </summary>
        private void dateFormatBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\'' || e.KeyChar == '"')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the help text as a modeless window only once. A later click restores that window
        /// from minimised and brings it to the front instead of opening another.
        /// </summary>
        private void helpButton_Click(object sender, EventArgs e)
        {
            if (helpDlg == null)
            {
                helpDlg = new DateFormatHelp();
                helpDlg.Rtf = Properties.Resources.CustomDate;
                helpDlg.Disposed += new EventHandler(helpDlg_Disposed);
                helpDlg.Show();
            }
            else
            {                
                helpDlg.WindowState = FormWindowState.Normal;
                helpDlg.BringToFront();
            }
        }

        void helpDlg_Disposed(object sender, EventArgs e)
        {
            helpDlg = null;
        }

        /// <summary>
        /// Opens the builder preloaded with the current format. On OK, a format not yet in the
        /// shared list is added and the combo is reloaded, then the new format is selected, which
        /// writes it to the bound element.
        /// </summary>
        private void selectButton_Click(object sender, EventArgs e)
        {
            DateBuilder db = new DateBuilder();
            String display = displayCombo.SelectedItem.ToString();
            db.FormatString = WordTools.getDateTools().getFormat(display);

            if (db.ShowDialog() == DialogResult.OK)
            {
                String newFormat = db.FormatString;
                int index = WordTools.getDateTools().getIndexForFormatString(newFormat);
                if (index == -1)
                {
                    WordTools.getDateTools().addDate(newFormat);
                    loadFormats();
                }

                // Looked up again because loadFormats reset the selection to the first entry, and
                // the new format's position in the list is only known after it has been added.
                index = WordTools.getDateTools().getIndexForFormatString(newFormat);
                displayCombo.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Swallows every keystroke so only existing list entries can be chosen and no free text is
        /// typed.
        /// </summary>
        private void displayCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Removes the entry by the format behind its display string, then selects the first
        /// remaining entry, which writes that format to the bound element.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            String display = displayCombo.SelectedItem.ToString();
            String format = WordTools.getDateTools().getFormat(display);
            if (System.Windows.Forms.MessageBox.Show("Do you really delete the entry '" + display + "' from the selection combo?", 
                "Delete Entry", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                WordTools.getDateTools().removeDate(format);
                loadFormats();
                if (displayCombo.Items.Count > 0)
                {
                    displayCombo.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Replaces the shared list with its defaults after confirmation. The reload then selects
        /// the first default entry.
        /// </summary>
        private void refreshButton_Click(object sender, EventArgs e)
        {
           if (DialogResult.Yes == System.Windows.Forms.MessageBox.Show("Are you sure you want to restore the original settings?",
               "Restore", System.Windows.Forms.MessageBoxButtons.YesNo))
           {
               WordTools.getDateTools().restoreDefaults();
               loadFormats();
           }
        }

        private void DateFormatSelector_Load(object sender, EventArgs e)
        {
        }

        private void label3_Click(object sender, EventArgs e)
        {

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
            this.sampleDateBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.addButton = new System.Windows.Forms.Button();
            this.displayCombo = new System.Windows.Forms.ComboBox();
            this.removeButton = new System.Windows.Forms.Button();
            this.refreshButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // sampleDateBox
            // 
            this.sampleDateBox.Location = new System.Drawing.Point(76, 41);
            this.sampleDateBox.Name = "sampleDateBox";
            this.sampleDateBox.ReadOnly = true;
            this.sampleDateBox.Size = new System.Drawing.Size(93, 20);
            this.sampleDateBox.TabIndex = 9;
            this.sampleDateBox.Text = "08/09/08 3:05pm";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(5, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 21);
            this.label3.TabIndex = 8;
            this.label3.Text = "Sample Date:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.TabIndex = 6;
            this.label1.Text = "Format:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // addButton
            // 
            this.addButton.FlatAppearance.BorderSize = 0;
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Image = Properties.Resources.Symbol_Add;
            this.addButton.Location = new System.Drawing.Point(146, -2);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(25, 22);
            this.addButton.TabIndex = 12;
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.selectButton_Click);
            // 
            // displayCombo
            // 
            this.displayCombo.FormattingEnabled = true;
            this.displayCombo.Location = new System.Drawing.Point(8, 21);
            this.displayCombo.Name = "displayCombo";
            this.displayCombo.Size = new System.Drawing.Size(161, 21);
            this.displayCombo.TabIndex = 13;
            this.displayCombo.SelectedIndexChanged += new System.EventHandler(this.displayCombo_SelectedIndexChanged);
            this.displayCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.displayCombo_KeyPress);
            // 
            // removeButton
            // 
            this.removeButton.FlatAppearance.BorderSize = 0;
            this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeButton.Image = Properties.Resources.Symbol_Delete;
            this.removeButton.Location = new System.Drawing.Point(123, -2);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(23, 23);
            this.removeButton.TabIndex = 14;
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // refreshButton
            // 
            this.refreshButton.FlatAppearance.BorderSize = 0;
            this.refreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.refreshButton.Image = Properties.Resources.Refresh1;
            this.refreshButton.Location = new System.Drawing.Point(103, -1);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(20, 21);
            this.refreshButton.TabIndex = 15;
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(157, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "(Date must be CDA date format)";
            // 
            // DateFormatSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.displayCombo);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.sampleDateBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Name = "DateFormatSelector";
            this.Size = new System.Drawing.Size(190, 82);
            this.Load += new System.EventHandler(this.DateFormatSelector_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
