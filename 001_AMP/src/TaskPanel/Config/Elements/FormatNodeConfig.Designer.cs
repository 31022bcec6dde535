namespace AMP.TaskPanel.Config.Elements
{
    partial class FormatNodeConfig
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
            this.label1 = new System.Windows.Forms.Label();
            this.defaultTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.preConditionalBox = new System.Windows.Forms.CheckBox();
            this.postConditionalBox = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Default:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // defaultTextBox
            // 
            this.defaultTextBox.Location = new System.Drawing.Point(51, 3);
            this.defaultTextBox.Name = "defaultTextBox";
            this.defaultTextBox.Size = new System.Drawing.Size(142, 20);
            this.defaultTextBox.TabIndex = 1;
            this.toolTip1.SetToolTip(this.defaultTextBox, "Text written when the CDA document gives no value");
            this.defaultTextBox.TextChanged += new System.EventHandler(this.defaultTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label2.Location = new System.Drawing.Point(3, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 18);
            this.label2.TabIndex = 4;
            this.label2.Text = "Conditional:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label2, "The element\'s text before or after the value is written only when there is a value");
            // 
            // preConditionalBox
            // 
            this.preConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.preConditionalBox.Location = new System.Drawing.Point(75, 23);
            this.preConditionalBox.Name = "preConditionalBox";
            this.preConditionalBox.Size = new System.Drawing.Size(55, 18);
            this.preConditionalBox.TabIndex = 2;
            this.preConditionalBox.Text = "pre";
            this.toolTip1.SetToolTip(this.preConditionalBox, "Pre-Element Text is conditional");
            this.preConditionalBox.UseVisualStyleBackColor = true;
            this.preConditionalBox.CheckedChanged += new System.EventHandler(this.preConditionalBox_CheckedChanged);
            // 
            // postConditionalBox
            // 
            this.postConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postConditionalBox.Location = new System.Drawing.Point(132, 23);
            this.postConditionalBox.Name = "postConditionalBox";
            this.postConditionalBox.Size = new System.Drawing.Size(60, 18);
            this.postConditionalBox.TabIndex = 3;
            this.postConditionalBox.Text = "post";
            this.toolTip1.SetToolTip(this.postConditionalBox, "Post-Element Text is conditional");
            this.postConditionalBox.UseVisualStyleBackColor = true;
            this.postConditionalBox.CheckedChanged += new System.EventHandler(this.postConditionalBox_CheckedChanged);
            // 
            // FormatNodeConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.postConditionalBox);
            this.Controls.Add(this.preConditionalBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.defaultTextBox);
            this.Controls.Add(this.label1);
            this.Name = "FormatNodeConfig";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(199, 43);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox defaultTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox preConditionalBox;
        private System.Windows.Forms.CheckBox postConditionalBox;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
