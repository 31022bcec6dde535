/*
 * Edits the XPath attribute of a Word XML node, keeps the text of a format child in step with it,
 * and checks the expression once typing pauses. Each text change restarts a 500 ms timer. When the
 * timer fires, a path containing a double quote is rejected; any other path is run through
 * SaxonXpath against a one-element test document, and any exception message is shown in the error
 * panel. updateFromNode loads the node with loading_ set, so the loaded value is not written back,
 * and then checks the path at once. The browse button opens a CDA selector dialog, and the XPath
 * chosen there goes into the text box and follows the same path.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;


namespace AMP.TaskPanel.Config.Elements
{
    public class XPathConfig : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox pathBox;
        private TypeSelector typeSelector1;
        private System.Windows.Forms.Panel browsePanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel errorPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox errorLabel;

        Word.XMLNode node_;
        /// <summary>
        /// Set while updateFromNode fills the controls, so pathBox_TextChanged skips writing the
        /// loaded value back to the node.
        /// </summary>
        bool loading_;
        /// <summary>
        /// Debounce timer: the check runs once, 500 ms after the last edit, instead of on every
        /// keystroke.
        /// </summary>
        System.Windows.Forms.Timer errorTimer;
        /// <summary>
        /// Created on the first browse and reused afterwards; later opens refresh its combo instead
        /// of building a new dialog.
        /// </summary>
        AMP.CDA.CDASelectorDlg dlg;


        public XPathConfig()
        {
            InitializeComponent();
            errorTimer = new System.Windows.Forms.Timer();
            errorTimer.Interval = 500;
            errorTimer.Enabled = false;
            errorTimer.Tick += new System.EventHandler(errorTimer_Tick);
        }

        private void errorTimer_Tick(object sender, EventArgs e)
        {
            // turn off the timer
            errorTimer.Stop();

            // try to check xpath
            if (pathBox.Text.Contains("\""))
            {
                // A double quote anywhere in the text rejects the path before any evaluation is
                // tried.
                errorLabel.Text = "the \" is not supported for XPath";
                errorPanel.Visible = true;
            }
            else
            {
                try
                {
                    // Evaluating against a minimal document that holds only a test root shows
                    // whether the expression runs without throwing; the result is discarded.
                    string testXml = "<?xml version='1.0'?>\n<test/>";
                    EvnoRexPublish.EvnoRexPublish.SaxonXpath(testXml, pathBox.Text);
                    errorPanel.Visible = false;
                    errorLabel.Text = "";
                }
                catch (Exception ex)
                {
                    // The evaluator's exception message is shown unchanged in the read-only rich
                    // text box.
                    errorLabel.Text = ex.Message;
                    errorPanel.Visible = true;
                }
            }
        }

        public void updateFromNode(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            loading_ = true;
            node_ = node;

            typeSelector1.updateFromNode(node);

            pathBox.Text = WordTools.GetAttribute(node_, WordTools.ATTR_XPATH, "");
            // The type selector is highlighted only when the node the user selected is a format
            // element.
            typeSelector1.setHightlight(selectedNode.BaseName==WordTools.ELEM_FORMAT);

            loading_ = false;

            // Calling the tick handler directly also stops the timer that the load's text change
            // started, so the check runs once, right away, and the error panel matches the loaded
            // path.
            errorTimer_Tick(errorTimer, EventArgs.Empty);
        }

        void checkError()
        {
            // Stopping and then starting the timer resets the interval, so the check waits 500 ms
            // from the latest change.
            errorTimer.Stop();
            errorTimer.Start();
        }

        private void pathBox_TextChanged(object sender, EventArgs e)
        {
            // The check is scheduled even during loading; only the write-back is skipped.
            checkError();

            if (loading_)
                return;

            if (node_ != null)
            {
                // Both the attribute and any format child receive the same trimmed text, and then
                // runErrorChecker is called on the add-in.
                WordTools.SetAttribute(node_, WordTools.ATTR_XPATH, pathBox.Text.Trim());

                // also update format child if present
                Word.XMLNode format = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
                if (format != null)
                    format.Text = pathBox.Text.Trim();

                Globals.ThisAddIn.runErrorChecker();
            }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (dlg == null)
                dlg = new AMP.CDA.CDASelectorDlg();
            else
                dlg.UpdateCombo(null);

            dlg.SelectionMode = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Setting the text fires pathBox_TextChanged, which stores and checks the chosen
                // path.
                pathBox.Text = dlg.GetXPath();
            }
        }

        private void typeSelector1_SizeChanged(object sender, EventArgs e)
        {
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
            this.pathBox = new System.Windows.Forms.TextBox();
            this.browsePanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.errorPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.errorLabel = new System.Windows.Forms.RichTextBox();
            this.typeSelector1 = new TypeSelector();
            this.browsePanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.errorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pathBox
            // 
            this.pathBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pathBox.Location = new System.Drawing.Point(0, 20);
            this.pathBox.Multiline = true;
            this.pathBox.Name = "pathBox";
            this.pathBox.Size = new System.Drawing.Size(190, 153);
            this.pathBox.TabIndex = 1;
            this.pathBox.TextChanged += new System.EventHandler(this.pathBox_TextChanged);
            // 
            // browsePanel
            // 
            this.browsePanel.Controls.Add(this.label2);
            this.browsePanel.Controls.Add(this.browseButton);
            this.browsePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.browsePanel.Location = new System.Drawing.Point(0, 0);
            this.browsePanel.Name = "browsePanel";
            this.browsePanel.Size = new System.Drawing.Size(190, 20);
            this.browsePanel.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = "XPath:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // browseButton
            // 
            this.browseButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.browseButton.Location = new System.Drawing.Point(161, 0);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(29, 20);
            this.browseButton.TabIndex = 0;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.errorPanel);
            this.flowLayoutPanel1.Controls.Add(this.typeSelector1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(197, 503);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pathBox);
            this.panel1.Controls.Add(this.browsePanel);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(190, 173);
            this.panel1.TabIndex = 0;
            // 
            // errorPanel
            // 
            this.errorPanel.Controls.Add(this.errorLabel);
            this.errorPanel.Controls.Add(this.label1);
            this.errorPanel.Location = new System.Drawing.Point(3, 182);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.Size = new System.Drawing.Size(190, 59);
            this.errorPanel.TabIndex = 8;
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
            // typeSelector1
            // 
            this.typeSelector1.BackColor = System.Drawing.Color.Transparent;
            this.typeSelector1.Location = new System.Drawing.Point(3, 247);
            this.typeSelector1.Name = "typeSelector1";
            this.typeSelector1.Padding = new System.Windows.Forms.Padding(3);
            this.typeSelector1.Size = new System.Drawing.Size(190, 186);
            this.typeSelector1.TabIndex = 3;
            this.typeSelector1.SizeChanged += new System.EventHandler(this.typeSelector1_SizeChanged);
            // 
            // XPathConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "XPathConfig";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(203, 509);
            this.browsePanel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.errorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
