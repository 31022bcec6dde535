namespace AMP.TaskPanel.Config.Elements
{
    partial class DateNodeConfig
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
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.formatNodeConfig1 = new AMP.TaskPanel.Config.Elements.FormatNodeConfig();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dateFormatSelector1 = new AMP.TaskPanel.Config.Elements.DateFormatSelector();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.formatNodeConfig1);
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(209, 162);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // formatNodeConfig1
            // 
            this.formatNodeConfig1.Location = new System.Drawing.Point(3, 3);
            this.formatNodeConfig1.Name = "formatNodeConfig1";
            this.formatNodeConfig1.Padding = new System.Windows.Forms.Padding(3);
            this.formatNodeConfig1.Size = new System.Drawing.Size(199, 43);
            this.formatNodeConfig1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dateFormatSelector1);
            this.groupBox1.Location = new System.Drawing.Point(3, 52);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(199, 98);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Date Format";
            this.groupBox1.SizeChanged += new System.EventHandler(this.groupBox1_SizeChanged);
            // 
            // dateFormatSelector1
            // 
            this.dateFormatSelector1.Dock = System.Windows.Forms.DockStyle.Top;
            this.dateFormatSelector1.Location = new System.Drawing.Point(3, 16);
            this.dateFormatSelector1.Name = "dateFormatSelector1";
            this.dateFormatSelector1.Size = new System.Drawing.Size(193, 75);
            this.dateFormatSelector1.TabIndex = 0;
            // 
            // DateNodeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "DateNodeConfig";
            this.Size = new System.Drawing.Size(209, 162);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private FormatNodeConfig formatNodeConfig1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.GroupBox groupBox1;
        private DateFormatSelector dateFormatSelector1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

    }
}
