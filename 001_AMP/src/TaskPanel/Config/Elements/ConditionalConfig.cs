/*
 * A user control for editing the XPath condition stored as an attribute on a Word XML node.
 * updateFromNode loads the attribute into the text box with loading_ set, so the change handler
 * does not write the value straight back, then validates it at once. Each edit restarts a 500 ms
 * timer, and when it fires the path is checked by running it against a tiny sample document, with
 * any error shown in the error panel. The browse button opens a reused selector dialog whose
 * chosen XPath replaces the text and then goes through the same change handler.
 */
namespace AMP.TaskPanel.Config.Elements {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Office.Interop.Word;
    using AMP.CDA;

    public class ConditionalConfig : System.Windows.Forms.UserControl {
        /// <summary>
        /// Null until updateFromNode is called, and edits are not saved while it is null.
        /// </summary>
        private XMLNode node_;
        /// <summary>
        /// True only while updateFromNode fills the box, so TextChanged still validates but skips
        /// saving.
        /// </summary>
        private bool loading_;
        private Timer errorTimer;
        private CDASelectorDlg dlg;
        private System.Windows.Forms.TextBox pathBox;
        private System.Windows.Forms.Panel browsePanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Panel errorPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox errorLabel;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ConditionalConfig() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Check for errors in the filter
            errorTimer = new Timer();
            errorTimer.Interval = 500;
            errorTimer.Enabled = false;
            errorTimer.Tick += new EventHandler(errorTimer_Tick);
        }

        private void errorTimer_Tick(object sender, EventArgs e) {
            // Stopping first makes each pause in typing validate only once.
            errorTimer.Stop();
            // A double quote is rejected before any evaluation is attempted.
            if (pathBox.Text.Contains("\""))
            {
                this.errorLabel.Text = "the \" is not supported for XPath";
                this.errorPanel.Visible = true;
            }
            else
            {

                try
                {
                    // Running against a minimal document only shows that the expression parses and
                    // evaluates; a valid path that matches nothing still passes.
                    string sampleXml = "<?xml version='1.0'?>\n<test/>";
                    EvnoRexPublish.EvnoRexPublish.SaxonXpath(sampleXml, this.pathBox.Text);
                    this.errorLabel.Text = "";
                    this.errorPanel.Visible = false;
                }
                catch (Exception ex)
                {
                    this.errorLabel.Text = ex.Message;
                    this.errorPanel.Visible = true;
                }
            }
        }

        public void updateFromNode(XMLNode node) {
            loading_ = true;
            node_ = node;

            pathBox.Text = WordTools.GetAttribute(node_, WordTools.ATTR_XPATH, "");

            loading_ = false;
            // Setting the text already started the timer through TextChanged; this direct call
            // stops it and shows the result without the 500 ms wait.
            errorTimer_Tick(errorTimer, EventArgs.Empty);
        }

        private void checkError() {
            // Restarting the countdown on each call means validation runs 500 ms after the last
            // keystroke.
            errorTimer.Stop();
            errorTimer.Start();
        }

        private void pathBox_TextChanged(object sender, System.EventArgs e) {
            checkError();
            if (loading_) {
                return;
            }
            if (node_ != null)  {
                // The trimmed text is saved, while validation uses the untrimmed box text.
                WordTools.SetAttribute(node_, WordTools.ATTR_XPATH, pathBox.Text.Trim());
            }
        }

        private void browseButton_Click(object sender, System.EventArgs e) {
            // The dialog is created once and kept; later opens refresh its combo instead.
            if (dlg == null) {
                dlg = new CDASelectorDlg();
            } else {
                dlg.UpdateCombo(null);
            }
            dlg.SelectionMode = true;
            if (dlg.ShowDialog() == DialogResult.OK) {
                // Assigning Text fires pathBox_TextChanged, which saves and validates the chosen
                // path.
                pathBox.Text = dlg.GetXPath();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.pathBox = new System.Windows.Forms.TextBox();
            this.browsePanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.errorPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.errorLabel = new System.Windows.Forms.RichTextBox();
            this.browsePanel.SuspendLayout();
            this.errorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pathBox
            // 
            this.pathBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.pathBox.Location = new System.Drawing.Point(0, 20);
            this.pathBox.Multiline = true;
            this.pathBox.Name = "pathBox";
            this.pathBox.Size = new System.Drawing.Size(199, 192);
            this.pathBox.TabIndex = 6;
            this.pathBox.TextChanged += new System.EventHandler(this.pathBox_TextChanged);
            // 
            // browsePanel
            // 
            this.browsePanel.Controls.Add(this.label2);
            this.browsePanel.Controls.Add(this.browseButton);
            this.browsePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.browsePanel.Location = new System.Drawing.Point(0, 0);
            this.browsePanel.Name = "browsePanel";
            this.browsePanel.Size = new System.Drawing.Size(199, 20);
            this.browsePanel.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "Condition XPath:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // browseButton
            // 
            this.browseButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.browseButton.Location = new System.Drawing.Point(170, 0);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(29, 20);
            this.browseButton.TabIndex = 0;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // errorPanel
            // 
            this.errorPanel.Controls.Add(this.errorLabel);
            this.errorPanel.Controls.Add(this.label1);
            this.errorPanel.Location = new System.Drawing.Point(4, 218);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.Size = new System.Drawing.Size(190, 59);
            this.errorPanel.TabIndex = 9;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Image = global::AMP.Properties.Resources.Symbol_Error_3;
            this.label1.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(22, 59);
            this.label1.TabIndex = 8;
            // 
            // errorLabel
            // 
            this.errorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorLabel.Location = new System.Drawing.Point(22, 0);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.ReadOnly = true;
            this.errorLabel.Size = new System.Drawing.Size(168, 59);
            this.errorLabel.TabIndex = 9;
            this.errorLabel.Text = "";
            // 
            // ConditionalConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.errorPanel);
            this.Controls.Add(this.pathBox);
            this.Controls.Add(this.browsePanel);
            this.Name = "ConditionalConfig";
            this.Size = new System.Drawing.Size(199, 494);
            this.browsePanel.ResumeLayout(false);
            this.errorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
