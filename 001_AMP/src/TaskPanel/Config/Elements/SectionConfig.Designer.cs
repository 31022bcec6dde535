namespace AMP.TaskPanel.Config.Elements
{
    partial class SectionConfig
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectionConfig));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.titleGroup = new AMP.Controls.ExpandableGroupBox();
            this.postTitleConditionaBox = new System.Windows.Forms.CheckBox();
            this.defaultSectionBox = new System.Windows.Forms.TextBox();
            this.preTitleConditionaBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.bodyGroup = new AMP.Controls.ExpandableGroupBox();
            this.postBodyConditionaBox = new System.Windows.Forms.CheckBox();
            this.preBodyConditionaBox = new System.Windows.Forms.CheckBox();
            this.continualNumberBox = new System.Windows.Forms.CheckBox();
            this.defaultBodyBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.filter1 = new MultiFilter();
            this.tableConfig1 = new TableConfig();
            this.extraElementGroup = new AMP.Controls.ExpandableGroupBox();
            this.plainTextButton = new System.Windows.Forms.Button();
            this.groupFormating = new System.Windows.Forms.CheckBox();
            this.normalizeParaIndentBox = new System.Windows.Forms.CheckBox();
            this.enumerationBox = new System.Windows.Forms.CheckBox();
            this.subSameLineBox = new System.Windows.Forms.CheckBox();
            this.subSectionAsParagraphBox = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.titleGroup.SuspendLayout();
            this.bodyGroup.SuspendLayout();
            this.extraElementGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Symbol-Add-2.gif");
            this.imageList1.Images.SetKeyName(1, "Symbol-Delete-2.gif");
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.titleGroup);
            this.flowLayoutPanel1.Controls.Add(this.bodyGroup);
            this.flowLayoutPanel1.Controls.Add(this.filter1);
            this.flowLayoutPanel1.Controls.Add(this.tableConfig1);
            this.flowLayoutPanel1.Controls.Add(this.extraElementGroup);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(205, 900);
            this.flowLayoutPanel1.TabIndex = 37;
            // 
            // titleGroup
            // 
            this.titleGroup.BorderColor = System.Drawing.Color.Black;
            this.titleGroup.Controls.Add(this.postTitleConditionaBox);
            this.titleGroup.Controls.Add(this.defaultSectionBox);
            this.titleGroup.Controls.Add(this.preTitleConditionaBox);
            this.titleGroup.Controls.Add(this.label3);
            this.titleGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleGroup.Location = new System.Drawing.Point(3, 3);
            this.titleGroup.Name = "titleGroup";
            this.titleGroup.ShowAddRemove = true;
            this.titleGroup.Size = new System.Drawing.Size(190, 82);
            this.titleGroup.TabIndex = 33;
            this.titleGroup.TabStop = false;
            this.titleGroup.Text = "   Title";
            this.titleGroup.SizeChanged += new System.EventHandler(this.groupBox_SizeChanged);
            // 
            // postTitleConditionaBox
            // 
            this.postTitleConditionaBox.AutoSize = true;
            this.postTitleConditionaBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postTitleConditionaBox.Location = new System.Drawing.Point(9, 59);
            this.postTitleConditionaBox.Name = "postTitleConditionaBox";
            this.postTitleConditionaBox.Size = new System.Drawing.Size(149, 17);
            this.postTitleConditionaBox.TabIndex = 13;
            this.postTitleConditionaBox.Text = "Post-title text is conditional";
            this.postTitleConditionaBox.UseVisualStyleBackColor = true;
            this.postTitleConditionaBox.CheckedChanged += new System.EventHandler(this.postTitleConditionaBox_CheckedChanged);
            // 
            // defaultSectionBox
            // 
            this.defaultSectionBox.Location = new System.Drawing.Point(60, 23);
            this.defaultSectionBox.Name = "defaultSectionBox";
            this.defaultSectionBox.Size = new System.Drawing.Size(111, 20);
            this.defaultSectionBox.TabIndex = 11;
            this.defaultSectionBox.TextChanged += new System.EventHandler(this.defaultSectionBox_TextChanged);
            // 
            // preTitleConditionaBox
            // 
            this.preTitleConditionaBox.AutoSize = true;
            this.preTitleConditionaBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.preTitleConditionaBox.Location = new System.Drawing.Point(9, 42);
            this.preTitleConditionaBox.Name = "preTitleConditionaBox";
            this.preTitleConditionaBox.Size = new System.Drawing.Size(144, 17);
            this.preTitleConditionaBox.TabIndex = 12;
            this.preTitleConditionaBox.Text = "Pre-title text is conditional";
            this.preTitleConditionaBox.UseVisualStyleBackColor = true;
            this.preTitleConditionaBox.CheckedChanged += new System.EventHandler(this.preTitleConditionaBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label3.Location = new System.Drawing.Point(9, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(44, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Default:";
            // 
            // bodyGroup
            // 
            this.bodyGroup.BorderColor = System.Drawing.Color.Black;
            this.bodyGroup.Controls.Add(this.postBodyConditionaBox);
            this.bodyGroup.Controls.Add(this.preBodyConditionaBox);
            this.bodyGroup.Controls.Add(this.continualNumberBox);
            this.bodyGroup.Controls.Add(this.defaultBodyBox);
            this.bodyGroup.Controls.Add(this.label4);
            this.bodyGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.bodyGroup.Location = new System.Drawing.Point(3, 91);
            this.bodyGroup.Name = "bodyGroup";
            this.bodyGroup.ShowAddRemove = true;
            this.bodyGroup.Size = new System.Drawing.Size(190, 107);
            this.bodyGroup.TabIndex = 34;
            this.bodyGroup.TabStop = false;
            this.bodyGroup.Text = "   Body";
            this.bodyGroup.SizeChanged += new System.EventHandler(this.groupBox_SizeChanged);
            // 
            // postBodyConditionaBox
            // 
            this.postBodyConditionaBox.AutoSize = true;
            this.postBodyConditionaBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postBodyConditionaBox.Location = new System.Drawing.Point(9, 64);
            this.postBodyConditionaBox.Name = "postBodyConditionaBox";
            this.postBodyConditionaBox.Size = new System.Drawing.Size(156, 17);
            this.postBodyConditionaBox.TabIndex = 15;
            this.postBodyConditionaBox.Text = "Post-body text is conditional";
            this.postBodyConditionaBox.UseVisualStyleBackColor = true;
            this.postBodyConditionaBox.CheckedChanged += new System.EventHandler(this.postBodyConditionaBox_CheckedChanged);
            // 
            // preBodyConditionaBox
            // 
            this.preBodyConditionaBox.AutoSize = true;
            this.preBodyConditionaBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.preBodyConditionaBox.Location = new System.Drawing.Point(9, 47);
            this.preBodyConditionaBox.Name = "preBodyConditionaBox";
            this.preBodyConditionaBox.Size = new System.Drawing.Size(151, 17);
            this.preBodyConditionaBox.TabIndex = 26;
            this.preBodyConditionaBox.Text = "Pre-body text is conditional";
            this.preBodyConditionaBox.UseVisualStyleBackColor = true;
            this.preBodyConditionaBox.CheckedChanged += new System.EventHandler(this.preBodyConditionaBox_CheckedChanged);
            // 
            // continualNumberBox
            // 
            this.continualNumberBox.AutoSize = true;
            this.continualNumberBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.continualNumberBox.Location = new System.Drawing.Point(9, 82);
            this.continualNumberBox.Name = "continualNumberBox";
            this.continualNumberBox.Size = new System.Drawing.Size(122, 17);
            this.continualNumberBox.TabIndex = 27;
            this.continualNumberBox.Text = "Continual numbering";
            this.continualNumberBox.UseVisualStyleBackColor = true;
            this.continualNumberBox.CheckedChanged += new System.EventHandler(this.continualNumberBox_CheckedChanged);
            // 
            // defaultBodyBox
            // 
            this.defaultBodyBox.Location = new System.Drawing.Point(58, 25);
            this.defaultBodyBox.Name = "defaultBodyBox";
            this.defaultBodyBox.Size = new System.Drawing.Size(111, 20);
            this.defaultBodyBox.TabIndex = 13;
            this.defaultBodyBox.TextChanged += new System.EventHandler(this.defaultBodyBox_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label4.Location = new System.Drawing.Point(8, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Default:";
            // 
            // filter1
            // 
            this.filter1.BackColor = System.Drawing.Color.Transparent;
            this.filter1.Location = new System.Drawing.Point(3, 204);
            this.filter1.Name = "filter1";
            this.filter1.Size = new System.Drawing.Size(190, 119);
            this.filter1.TabIndex = 37;
            this.filter1.Load += new System.EventHandler(this.filter1_Load);
            this.filter1.SizeChanged += new System.EventHandler(this.groupBox_SizeChanged);
            // 
            // tableConfig1
            // 
            this.tableConfig1.BackColor = System.Drawing.Color.Transparent;
            this.tableConfig1.Location = new System.Drawing.Point(3, 329);
            this.tableConfig1.Name = "tableConfig1";
            this.tableConfig1.Size = new System.Drawing.Size(188, 29);
            this.tableConfig1.TabIndex = 39;
            // 
            // extraElementGroup
            // 
            this.extraElementGroup.BorderColor = System.Drawing.Color.Black;
            this.extraElementGroup.Controls.Add(this.plainTextButton);
            this.extraElementGroup.Controls.Add(this.groupFormating);
            this.extraElementGroup.Controls.Add(this.normalizeParaIndentBox);
            this.extraElementGroup.Controls.Add(this.enumerationBox);
            this.extraElementGroup.Controls.Add(this.subSameLineBox);
            this.extraElementGroup.Controls.Add(this.subSectionAsParagraphBox);
            this.extraElementGroup.Location = new System.Drawing.Point(3, 364);
            this.extraElementGroup.Name = "extraElementGroup";
            this.extraElementGroup.ShowAddRemove = false;
            this.extraElementGroup.Size = new System.Drawing.Size(190, 160);
            this.extraElementGroup.TabIndex = 38;
            this.extraElementGroup.TabStop = false;
            this.extraElementGroup.Text = "   Additional Configuration";
            this.extraElementGroup.Enter += new System.EventHandler(this.expandableGroupBox1_Enter);
            this.extraElementGroup.SizeChanged += new System.EventHandler(this.groupBox_SizeChanged);
            // 
            // plainTextButton
            // 
            this.plainTextButton.Location = new System.Drawing.Point(27, 131);
            this.plainTextButton.Name = "plainTextButton";
            this.plainTextButton.Size = new System.Drawing.Size(136, 23);
            this.plainTextButton.TabIndex = 12;
            this.plainTextButton.Text = "Advanced settings";
            this.plainTextButton.UseVisualStyleBackColor = true;
            this.plainTextButton.Click += new System.EventHandler(this.plainTextButton_Click);
            // 
            // groupFormating
            // 
            this.groupFormating.AutoSize = true;
            this.groupFormating.Enabled = false;
            this.groupFormating.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.groupFormating.Location = new System.Drawing.Point(6, 38);
            this.groupFormating.Name = "groupFormating";
            this.groupFormating.Size = new System.Drawing.Size(123, 17);
            this.groupFormating.TabIndex = 8;
            this.groupFormating.Text = "Use group formatting";
            this.groupFormating.UseVisualStyleBackColor = true;
            this.groupFormating.CheckedChanged += new System.EventHandler(this.groupFormating_CheckedChanged);
            // 
            // normalizeParaIndentBox
            // 
            this.normalizeParaIndentBox.AutoSize = true;
            this.normalizeParaIndentBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.normalizeParaIndentBox.Location = new System.Drawing.Point(6, 57);
            this.normalizeParaIndentBox.Name = "normalizeParaIndentBox";
            this.normalizeParaIndentBox.Size = new System.Drawing.Size(177, 17);
            this.normalizeParaIndentBox.TabIndex = 11;
            this.normalizeParaIndentBox.Text = "Normalize paragraph indentation";
            this.normalizeParaIndentBox.UseVisualStyleBackColor = true;
            this.normalizeParaIndentBox.CheckedChanged += new System.EventHandler(this.normalizeParaIndentBox_CheckedChanged);
            // 
            // enumerationBox
            // 
            this.enumerationBox.AutoSize = true;
            this.enumerationBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.enumerationBox.Location = new System.Drawing.Point(6, 19);
            this.enumerationBox.Name = "enumerationBox";
            this.enumerationBox.Size = new System.Drawing.Size(124, 17);
            this.enumerationBox.TabIndex = 2;
            this.enumerationBox.Text = "Define format for lists";
            this.enumerationBox.UseVisualStyleBackColor = true;
            this.enumerationBox.CheckedChanged += new System.EventHandler(this.enumerationBox_CheckedChanged);
            // 
            // subSameLineBox
            // 
            this.subSameLineBox.Enabled = false;
            this.subSameLineBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.subSameLineBox.Location = new System.Drawing.Point(6, 92);
            this.subSameLineBox.Name = "subSameLineBox";
            this.subSameLineBox.Size = new System.Drawing.Size(178, 35);
            this.subSameLineBox.TabIndex = 10;
            this.subSameLineBox.Text = "Start subsections on same line as section title";
            this.subSameLineBox.UseVisualStyleBackColor = true;
            this.subSameLineBox.CheckedChanged += new System.EventHandler(this.subSameLineBox_CheckedChanged);
            // 
            // subSectionAsParagraphBox
            // 
            this.subSectionAsParagraphBox.AutoSize = true;
            this.subSectionAsParagraphBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.subSectionAsParagraphBox.Location = new System.Drawing.Point(6, 76);
            this.subSectionAsParagraphBox.Name = "subSectionAsParagraphBox";
            this.subSectionAsParagraphBox.Size = new System.Drawing.Size(153, 17);
            this.subSectionAsParagraphBox.TabIndex = 9;
            this.subSectionAsParagraphBox.Text = "Sub-Sections as paragraph";
            this.subSectionAsParagraphBox.UseVisualStyleBackColor = true;
            this.subSectionAsParagraphBox.CheckedChanged += new System.EventHandler(this.subSectionAsParagraphBox_CheckedChanged);
            // 
            // SectionConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximumSize = new System.Drawing.Size(900, 900);
            this.Name = "SectionConfig";
            this.Size = new System.Drawing.Size(205, 900);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.titleGroup.ResumeLayout(false);
            this.titleGroup.PerformLayout();
            this.bodyGroup.ResumeLayout(false);
            this.bodyGroup.PerformLayout();
            this.extraElementGroup.ResumeLayout(false);
            this.extraElementGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private AMP.Controls.ExpandableGroupBox bodyGroup;
        private System.Windows.Forms.CheckBox postBodyConditionaBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox defaultBodyBox;
        private AMP.Controls.ExpandableGroupBox titleGroup;
        private System.Windows.Forms.CheckBox postTitleConditionaBox;
        private System.Windows.Forms.CheckBox preTitleConditionaBox;
        private System.Windows.Forms.TextBox defaultSectionBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox enumerationBox;
        private System.Windows.Forms.CheckBox preBodyConditionaBox;
        private MultiFilter filter1;
        private AMP.Controls.ExpandableGroupBox extraElementGroup;
        private System.Windows.Forms.CheckBox groupFormating;
        private System.Windows.Forms.CheckBox continualNumberBox;
        private TableConfig tableConfig1;
        private System.Windows.Forms.CheckBox subSectionAsParagraphBox;
        private System.Windows.Forms.CheckBox normalizeParaIndentBox;
        private System.Windows.Forms.CheckBox subSameLineBox;
        private System.Windows.Forms.Button plainTextButton;
    }
}
