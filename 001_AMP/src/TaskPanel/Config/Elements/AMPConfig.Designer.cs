namespace AMP.TaskPanel.Config.Elements
{
    partial class AMPConfig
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
            this.showCDABookmarkBox = new System.Windows.Forms.CheckBox();
            this.hideSectionsWithEmptyBody = new System.Windows.Forms.CheckBox();
            this.hideSectionsWithEmptyTitle = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupingRadio = new System.Windows.Forms.RadioButton();
            this.cdaRadio = new System.Windows.Forms.RadioButton();
            this.wordTemplateRadio = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.paraLinebreakRadio = new System.Windows.Forms.RadioButton();
            this.linebreakRadio = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // showCDABookmarkBox
            // 
            this.showCDABookmarkBox.Location = new System.Drawing.Point(3, 249);
            this.showCDABookmarkBox.Name = "showCDABookmarkBox";
            this.showCDABookmarkBox.Padding = new System.Windows.Forms.Padding(3);
            this.showCDABookmarkBox.Size = new System.Drawing.Size(191, 45);
            this.showCDABookmarkBox.TabIndex = 13;
            this.showCDABookmarkBox.Text = "Insert CDA bookmarks in word";
            this.showCDABookmarkBox.UseVisualStyleBackColor = true;
            this.showCDABookmarkBox.Visible = false;
            this.showCDABookmarkBox.CheckedChanged += new System.EventHandler(this.showCDABookmarkBox_CheckedChanged);
            // 
            // hideSectionsWithEmptyBody
            // 
            this.hideSectionsWithEmptyBody.Dock = System.Windows.Forms.DockStyle.Top;
            this.hideSectionsWithEmptyBody.Location = new System.Drawing.Point(3, 38);
            this.hideSectionsWithEmptyBody.Name = "hideSectionsWithEmptyBody";
            this.hideSectionsWithEmptyBody.Padding = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.hideSectionsWithEmptyBody.Size = new System.Drawing.Size(188, 29);
            this.hideSectionsWithEmptyBody.TabIndex = 9;
            this.hideSectionsWithEmptyBody.Text = "with empty body";
            this.hideSectionsWithEmptyBody.UseVisualStyleBackColor = true;
            this.hideSectionsWithEmptyBody.CheckedChanged += new System.EventHandler(this.hideSectionsWithEmptyBody_CheckedChanged);
            // 
            // hideSectionsWithEmptyTitle
            // 
            this.hideSectionsWithEmptyTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.hideSectionsWithEmptyTitle.Location = new System.Drawing.Point(3, 16);
            this.hideSectionsWithEmptyTitle.Name = "hideSectionsWithEmptyTitle";
            this.hideSectionsWithEmptyTitle.Padding = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.hideSectionsWithEmptyTitle.Size = new System.Drawing.Size(188, 22);
            this.hideSectionsWithEmptyTitle.TabIndex = 8;
            this.hideSectionsWithEmptyTitle.Text = "with empty title";
            this.hideSectionsWithEmptyTitle.UseVisualStyleBackColor = true;
            this.hideSectionsWithEmptyTitle.CheckedChanged += new System.EventHandler(this.hideSectionsWithEmptyTitle_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Controls.Add(this.groupBox2);
            this.flowLayoutPanel1.Controls.Add(this.groupBox4);
            this.flowLayoutPanel1.Controls.Add(this.showCDABookmarkBox);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(200, 370);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupingRadio);
            this.groupBox1.Controls.Add(this.cdaRadio);
            this.groupBox1.Controls.Add(this.wordTemplateRadio);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(8);
            this.groupBox1.Size = new System.Drawing.Size(194, 90);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Section ordering";
            // 
            // groupingRadio
            // 
            this.groupingRadio.AutoSize = true;
            this.groupingRadio.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupingRadio.Location = new System.Drawing.Point(8, 55);
            this.groupingRadio.Name = "groupingRadio";
            this.groupingRadio.Size = new System.Drawing.Size(178, 17);
            this.groupingRadio.TabIndex = 2;
            this.groupingRadio.Text = "Sequence grouping";
            this.groupingRadio.UseVisualStyleBackColor = true;
            this.groupingRadio.CheckedChanged += new System.EventHandler(this.sectionOrdering_CheckedChanged);
            // 
            // cdaRadio
            // 
            this.cdaRadio.AutoSize = true;
            this.cdaRadio.Dock = System.Windows.Forms.DockStyle.Top;
            this.cdaRadio.Location = new System.Drawing.Point(8, 38);
            this.cdaRadio.Name = "cdaRadio";
            this.cdaRadio.Size = new System.Drawing.Size(178, 17);
            this.cdaRadio.TabIndex = 1;
            this.cdaRadio.Text = "CDA document ordering";
            this.cdaRadio.UseVisualStyleBackColor = true;
            this.cdaRadio.CheckedChanged += new System.EventHandler(this.sectionOrdering_CheckedChanged);
            // 
            // wordTemplateRadio
            // 
            this.wordTemplateRadio.AutoSize = true;
            this.wordTemplateRadio.Checked = true;
            this.wordTemplateRadio.Dock = System.Windows.Forms.DockStyle.Top;
            this.wordTemplateRadio.Location = new System.Drawing.Point(8, 21);
            this.wordTemplateRadio.Name = "wordTemplateRadio";
            this.wordTemplateRadio.Size = new System.Drawing.Size(178, 17);
            this.wordTemplateRadio.TabIndex = 0;
            this.wordTemplateRadio.TabStop = true;
            this.wordTemplateRadio.Text = "AMP template ordering";
            this.wordTemplateRadio.UseVisualStyleBackColor = true;
            this.wordTemplateRadio.CheckedChanged += new System.EventHandler(this.sectionOrdering_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.hideSectionsWithEmptyBody);
            this.groupBox2.Controls.Add(this.hideSectionsWithEmptyTitle);
            this.groupBox2.Location = new System.Drawing.Point(3, 99);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(194, 72);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Hide sections";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.paraLinebreakRadio);
            this.groupBox4.Controls.Add(this.linebreakRadio);
            this.groupBox4.Location = new System.Drawing.Point(3, 177);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(8);
            this.groupBox4.Size = new System.Drawing.Size(194, 66);
            this.groupBox4.TabIndex = 18;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Insert additional linebreaks as";
            // 
            // paraLinebreakRadio
            // 
            this.paraLinebreakRadio.AutoSize = true;
            this.paraLinebreakRadio.Dock = System.Windows.Forms.DockStyle.Top;
            this.paraLinebreakRadio.Location = new System.Drawing.Point(8, 38);
            this.paraLinebreakRadio.Name = "paraLinebreakRadio";
            this.paraLinebreakRadio.Size = new System.Drawing.Size(178, 17);
            this.paraLinebreakRadio.TabIndex = 2;
            this.paraLinebreakRadio.Text = "paragraph";
            this.paraLinebreakRadio.UseVisualStyleBackColor = true;
            this.paraLinebreakRadio.CheckedChanged += new System.EventHandler(this.linebreakRadio_CheckedChanged);
            // 
            // linebreakRadio
            // 
            this.linebreakRadio.AutoSize = true;
            this.linebreakRadio.Checked = true;
            this.linebreakRadio.Dock = System.Windows.Forms.DockStyle.Top;
            this.linebreakRadio.Location = new System.Drawing.Point(8, 21);
            this.linebreakRadio.Name = "linebreakRadio";
            this.linebreakRadio.Size = new System.Drawing.Size(178, 17);
            this.linebreakRadio.TabIndex = 1;
            this.linebreakRadio.TabStop = true;
            this.linebreakRadio.Text = "linebreak";
            this.linebreakRadio.UseVisualStyleBackColor = true;
            this.linebreakRadio.CheckedChanged += new System.EventHandler(this.linebreakRadio_CheckedChanged);
            // 
            // AMPConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "AMPConfig";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(200, 370);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.CheckBox showCDABookmarkBox;
        private System.Windows.Forms.CheckBox hideSectionsWithEmptyBody;
        private System.Windows.Forms.CheckBox hideSectionsWithEmptyTitle;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton groupingRadio;
        private System.Windows.Forms.RadioButton cdaRadio;
        private System.Windows.Forms.RadioButton wordTemplateRadio;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton paraLinebreakRadio;
        private System.Windows.Forms.RadioButton linebreakRadio;
    }
}
