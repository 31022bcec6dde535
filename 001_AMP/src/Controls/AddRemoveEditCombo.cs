/*
 * Lays out a title label above a combo box that stretches with the control's width, with add,
 * remove and rename buttons kept at its right edge. The owner reaches the parts through the
 * read-only properties and wires its own handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AMP.Controls
{
    /// <summary>
    /// A titled combo box with add, remove and rename buttons beside it. The owner attaches its
    /// own handlers to the combo and the buttons; this control only lays them out.
    /// </summary>
    public class AddRemoveEditCombo : UserControl
    {
        /// <summary>
        /// Holds the tooltip component, so Dispose releases it along with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label titleLabel;
        private ComboBox comboBox;
        private Button addButton;
        private Button removeButton;
        private Button renameButton;
        private ToolTip toolTip1;

        public AddRemoveEditCombo()
        {
            InitializeComponent();
        }

        public ComboBox ComboBox
        {
            get { return comboBox; }
        }

        public Button AddButton
        {
            get { return addButton; }
        }

        public Button RemoveButton
        {
            get { return removeButton; }
        }

        public Button RenameButton
        {
            get { return renameButton; }
        }

        /// <summary>
        /// The label gets no text in InitializeComponent, so it stays blank until the owner sets
        /// Title.
        /// </summary>
        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The rename button starts disabled; enabling it is left to the owner.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.titleLabel = new System.Windows.Forms.Label();
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.renameButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(0, 2);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(40, 13);
            this.titleLabel.TabIndex = 0;
            // 
            // comboBox
            // 
            this.comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox.FormattingEnabled = true;
            this.comboBox.Location = new System.Drawing.Point(0, 18);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(146, 21);
            this.comboBox.TabIndex = 1;
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addButton.Location = new System.Drawing.Point(150, 17);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(23, 23);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "+";
            this.toolTip1.SetToolTip(this.addButton, "Add");
            this.addButton.UseVisualStyleBackColor = true;
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeButton.Location = new System.Drawing.Point(176, 17);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(23, 23);
            this.removeButton.TabIndex = 3;
            this.removeButton.Text = "-";
            this.toolTip1.SetToolTip(this.removeButton, "Remove");
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // renameButton
            // 
            this.renameButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.renameButton.Enabled = false;
            this.renameButton.Location = new System.Drawing.Point(202, 17);
            this.renameButton.Name = "renameButton";
            this.renameButton.Size = new System.Drawing.Size(23, 23);
            this.renameButton.TabIndex = 4;
            this.renameButton.Text = "R";
            this.toolTip1.SetToolTip(this.renameButton, "Rename to the typed name");
            this.renameButton.UseVisualStyleBackColor = true;
            // 
            // AddRemoveEditCombo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.comboBox);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.renameButton);
            this.Name = "AddRemoveEditCombo";
            this.Size = new System.Drawing.Size(230, 45);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
