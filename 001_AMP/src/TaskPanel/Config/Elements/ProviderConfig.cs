/*
 * Edits the provider attribute of a Word XML node through an editable combo box, while an embedded
 * AddressConfig edits the address part of the same node. updateFromNode first passes the node to
 * the address editor. It then fills the combo from the node's ATTR_PROVIDER attribute with
 * loading_ raised, so the text-changed handler does not write that value straight back. Once
 * loading is done, every edit of the combo text is trimmed and stored as the attribute. When the
 * address editor changes size, this control recomputes its own height.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;


namespace AMP.TaskPanel.Config.Elements
{
    public class ProviderConfig : UserControl
    {
        /// <summary>
        /// The node whose provider attribute this control reads and writes; it is null until
        /// updateFromNode runs.
        /// </summary>
        Word.XMLNode node_;
        private System.ComponentModel.IContainer components = null;
        private AddressConfig addressConfig1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox providerBox;
        /// <summary>
        /// Starts as true, so text changes made while the control is built and the combo is filled
        /// are never written to a node that has not been set yet.
        /// </summary>
        bool loading_ = true;

        public ProviderConfig()
        {
            InitializeComponent();

            // These entries are only suggestions: the combo keeps its default editable style, so
            // any typed text is stored as well.
            this.providerBox.Items.Add("ATT");
            this.providerBox.Items.Add("ATND");
            this.providerBox.Items.Add("ATTPHYS");
            this.providerBox.Items.Add("CP");
            this.providerBox.Items.Add("CON");
            this.providerBox.Items.Add("ADM");
            this.providerBox.Items.Add("ADM");
            this.providerBox.Items.Add("ADMPHYS");
            this.providerBox.Items.Add("PA");
            this.providerBox.Items.Add("SPRF");
            this.providerBox.Items.Add("AN");
            this.providerBox.Items.Add("PRF");
            this.providerBox.Items.Add("ANEST");
            this.providerBox.Items.Add("REF");
            this.providerBox.Items.Add("REF");
            this.providerBox.Items.Add("PCP");
            this.providerBox.Items.Add("PRCP");
            this.providerBox.Items.Add("PCP");
            this.providerBox.Items.Add("CC");
            this.providerBox.Items.Add("IRCP");
            
        }

        public void updateFromNode(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            loading_ = true;
            node_ = node;

            addressConfig1.updateFromNode(node, selectedNode);

            // When the attribute is missing, the default "" leaves the combo text empty.
            this.providerBox.Text = WordTools.GetAttribute(node_, WordTools.ATTR_PROVIDER, "");

            loading_ = false;
        }

        private void providerTypeBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;

            // Trimming means leading and trailing spaces are never stored; for example, " CP " is
            // saved as "CP".
            WordTools.SetAttribute(node_, WordTools.ATTR_PROVIDER, this.providerBox.Text.Trim());
        }

        private void addressConfig1_SizeChanged(object sender, EventArgs e)
        {
            // The address editor fills the space below the top panel, so when it grows, the height
            // this control needs changes too.
            WordTools.resizeHeightForContent(this);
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.addressConfig1 = new AddressConfig();
            this.providerBox = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.providerBox);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3);
            this.panel1.Size = new System.Drawing.Size(199, 45);
            this.panel1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Provider Type:";
            // 
            // addressConfig1
            // 
            this.addressConfig1.AutoScroll = true;
            this.addressConfig1.BackColor = System.Drawing.Color.Transparent;
            this.addressConfig1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.addressConfig1.Location = new System.Drawing.Point(0, 45);
            this.addressConfig1.Name = "addressConfig1";
            this.addressConfig1.Size = new System.Drawing.Size(199, 475);
            this.addressConfig1.TabIndex = 0;
            this.addressConfig1.SizeChanged += new System.EventHandler(this.addressConfig1_SizeChanged);
            // 
            // providerBox
            // 
            this.providerBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.providerBox.FormattingEnabled = true;
            this.providerBox.Location = new System.Drawing.Point(3, 16);
            this.providerBox.Name = "providerBox";
            this.providerBox.Size = new System.Drawing.Size(193, 21);
            this.providerBox.TabIndex = 4;
            this.providerBox.TextChanged += new System.EventHandler(this.providerTypeBox_TextChanged);
            // 
            // ProviderConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.addressConfig1);
            this.Controls.Add(this.panel1);
            this.Name = "ProviderConfig";
            this.Size = new System.Drawing.Size(199, 520);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
