namespace AMP.TaskPanel.Config.Elements
{
    partial class SingleFilter
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label dmLabel;
        private System.Windows.Forms.Label codeDefaultLabel;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox sectionFilterBox;
        private System.Windows.Forms.CheckBox filterTypeCheckbox;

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
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.dmLabel = new System.Windows.Forms.Label();
            this.codeDefaultLabel = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.sectionFilterBox = new System.Windows.Forms.TextBox();
            this.filterTypeCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.dmLabel);
            this.groupBox2.Controls.Add(this.codeDefaultLabel);
            this.groupBox2.Controls.Add(this.browseButton);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.sectionFilterBox);
            this.groupBox2.Controls.Add(this.filterTypeCheckbox);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(188, 128);
            this.groupBox2.TabIndex = 36;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Filter";
            // 
            // dmLabel
            // 
            this.dmLabel.Location = new System.Drawing.Point(6, 102);
            this.dmLabel.Name = "dmLabel";
            this.dmLabel.Size = new System.Drawing.Size(175, 23);
            this.dmLabel.TabIndex = 19;
            this.dmLabel.Text = "No DocumentModel selected";
            // 
            // codeDefaultLabel
            // 
            this.codeDefaultLabel.Location = new System.Drawing.Point(25, 59);
            this.codeDefaultLabel.Name = "codeDefaultLabel";
            this.codeDefaultLabel.Size = new System.Drawing.Size(159, 30);
            this.codeDefaultLabel.TabIndex = 18;
            this.codeDefaultLabel.Text = "?";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(159, 11);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(25, 23);
            this.browseButton.TabIndex = 17;
            this.browseButton.Text = "...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Section filter:";
            // 
            // sectionFilterBox
            // 
            this.sectionFilterBox.Location = new System.Drawing.Point(78, 13);
            this.sectionFilterBox.Name = "sectionFilterBox";
            this.sectionFilterBox.Size = new System.Drawing.Size(82, 20);
            this.sectionFilterBox.TabIndex = 16;
            this.sectionFilterBox.TextChanged += new System.EventHandler(this.sectionFilterBox_TextChanged);
            // 
            // filterTypeCheckbox
            // 
            this.filterTypeCheckbox.AutoSize = true;
            this.filterTypeCheckbox.Location = new System.Drawing.Point(9, 39);
            this.filterTypeCheckbox.Name = "filterTypeCheckbox";
            this.filterTypeCheckbox.Size = new System.Drawing.Size(140, 17);
            this.filterTypeCheckbox.TabIndex = 6;
            this.filterTypeCheckbox.Text = "Filter is section code for:";
            this.filterTypeCheckbox.UseVisualStyleBackColor = true;
            this.filterTypeCheckbox.CheckedChanged += new System.EventHandler(this.filterTypeCheckbox_CheckedChanged);
            // 
            // SingleFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "SingleFilter";
            this.Size = new System.Drawing.Size(188, 135);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
