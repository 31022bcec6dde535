namespace AMP.Controls
{
    partial class AddRemoveElementConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private AMP.Controls.ExpandableGroupBox groupBox3;
        private System.Windows.Forms.CheckBox conditionalCheck;
        private System.Windows.Forms.TextBox defaultText;
        private System.Windows.Forms.Button insertTitleButton;
        private System.Windows.Forms.Panel defaultPanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel topPanel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRemoveElementConfig));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox3 = new AMP.Controls.ExpandableGroupBox();
            this.insertTitleButton = new System.Windows.Forms.Button();
            this.defaultPanel = new System.Windows.Forms.Panel();
            this.defaultText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.topPanel = new System.Windows.Forms.Panel();
            this.conditionalCheck = new System.Windows.Forms.CheckBox();
            this.groupBox3.SuspendLayout();
            this.defaultPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Symbol-Delete-2.gif");
            this.imageList1.Images.SetKeyName(1, "Symbol-Add.gif");
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Controls.Add(this.insertTitleButton);
            this.groupBox3.Controls.Add(this.defaultPanel);
            this.groupBox3.Controls.Add(this.topPanel);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox3.ShowAddRemove = true;
            this.groupBox3.Size = new System.Drawing.Size(194, 71);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "   Title";
            this.groupBox3.SizeChanged += new System.EventHandler(this.groupBox3_SizeChanged);
            // 
            // insertTitleButton
            // 
            this.insertTitleButton.FlatAppearance.BorderSize = 0;
            this.insertTitleButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.insertTitleButton.ForeColor = System.Drawing.Color.Transparent;
            this.insertTitleButton.ImageIndex = 0;
            this.insertTitleButton.Location = new System.Drawing.Point(239, 9);
            this.insertTitleButton.Name = "insertTitleButton";
            this.insertTitleButton.Size = new System.Drawing.Size(26, 26);
            this.insertTitleButton.TabIndex = 3;
            this.insertTitleButton.UseVisualStyleBackColor = true;
            // 
            // defaultPanel
            // 
            this.defaultPanel.Controls.Add(this.defaultText);
            this.defaultPanel.Controls.Add(this.label3);
            this.defaultPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.defaultPanel.Location = new System.Drawing.Point(2, 38);
            this.defaultPanel.Name = "defaultPanel";
            this.defaultPanel.Padding = new System.Windows.Forms.Padding(3);
            this.defaultPanel.Size = new System.Drawing.Size(190, 27);
            this.defaultPanel.TabIndex = 0;
            // 
            // defaultText
            // 
            this.defaultText.Location = new System.Drawing.Point(51, 3);
            this.defaultText.Name = "defaultText";
            this.defaultText.Size = new System.Drawing.Size(115, 20);
            this.defaultText.TabIndex = 0;
            this.defaultText.TextChanged += new System.EventHandler(this.defaultText_TextChanged);
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Left;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label3.Location = new System.Drawing.Point(3, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 21);
            this.label3.TabIndex = 1;
            this.label3.Text = "Default:";
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.conditionalCheck);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(2, 15);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(190, 23);
            this.topPanel.TabIndex = 15;
            // 
            // conditionalCheck
            // 
            this.conditionalCheck.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.conditionalCheck.Location = new System.Drawing.Point(0, 0);
            this.conditionalCheck.Name = "conditionalCheck";
            this.conditionalCheck.Padding = new System.Windows.Forms.Padding(3);
            this.conditionalCheck.Size = new System.Drawing.Size(175, 23);
            this.conditionalCheck.TabIndex = 0;
            this.conditionalCheck.Text = "Pre-Element Text is conditional";
            this.conditionalCheck.UseVisualStyleBackColor = true;
            this.conditionalCheck.CheckedChanged += new System.EventHandler(this.conditionalCheck_CheckedChanged);
            // 
            // AddRemoveElementConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Name = "AddRemoveElementConfig";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(200, 93);
            this.groupBox3.ResumeLayout(false);
            this.defaultPanel.ResumeLayout(false);
            this.defaultPanel.PerformLayout();
            this.topPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
