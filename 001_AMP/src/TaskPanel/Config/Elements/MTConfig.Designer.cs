namespace AMP.TaskPanel.Config.Elements
{
    partial class MTConfig
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.formatNodeConfig1 = new AMP.TaskPanel.Config.Elements.FormatNodeConfig();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(193, 42);
            this.label1.TabIndex = 0;
            this.label1.Text = "MT: the MT of the entries in the CDA document\'s log.";
            // 
            // formatNodeConfig1
            // 
            this.formatNodeConfig1.Location = new System.Drawing.Point(0, 48);
            this.formatNodeConfig1.Name = "formatNodeConfig1";
            this.formatNodeConfig1.Padding = new System.Windows.Forms.Padding(3);
            this.formatNodeConfig1.Size = new System.Drawing.Size(199, 43);
            this.formatNodeConfig1.TabIndex = 1;
            // 
            // MTConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.formatNodeConfig1);
            this.Controls.Add(this.label1);
            this.Name = "MTConfig";
            this.Size = new System.Drawing.Size(203, 100);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private FormatNodeConfig formatNodeConfig1;
    }
}
