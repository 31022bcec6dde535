namespace AMP.TaskPanel.Config.Elements
{
    partial class ADTConfig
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
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.groupNameBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.propertyBox = new System.Windows.Forms.TextBox();
            this.formatNodeConfig1 = new AMP.TaskPanel.Config.Elements.FormatNodeConfig();
            this.typeSelector1 = new AMP.TaskPanel.Config.Elements.TypeSelector();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.formatNodeConfig1);
            this.flowLayoutPanel1.Controls.Add(this.typeSelector1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(197, 320);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.propertyBox);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.groupNameBox);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(190, 50);
            this.panel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Group:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupNameBox
            // 
            this.groupNameBox.Location = new System.Drawing.Point(58, 3);
            this.groupNameBox.Name = "groupNameBox";
            this.groupNameBox.Size = new System.Drawing.Size(129, 20);
            this.groupNameBox.TabIndex = 1;
            this.groupNameBox.TextChanged += new System.EventHandler(this.groupNameBox_TextChanged);
            this.groupNameBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.keyBox_KeyPress);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Property:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propertyBox
            // 
            this.propertyBox.Location = new System.Drawing.Point(58, 27);
            this.propertyBox.Name = "propertyBox";
            this.propertyBox.Size = new System.Drawing.Size(129, 20);
            this.propertyBox.TabIndex = 3;
            this.propertyBox.TextChanged += new System.EventHandler(this.propertyBox_TextChanged);
            this.propertyBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.keyBox_KeyPress);
            // 
            // formatNodeConfig1
            // 
            this.formatNodeConfig1.Location = new System.Drawing.Point(3, 59);
            this.formatNodeConfig1.Name = "formatNodeConfig1";
            this.formatNodeConfig1.Padding = new System.Windows.Forms.Padding(3);
            this.formatNodeConfig1.Size = new System.Drawing.Size(199, 43);
            this.formatNodeConfig1.TabIndex = 1;
            // 
            // typeSelector1
            // 
            this.typeSelector1.BackColor = System.Drawing.Color.Transparent;
            this.typeSelector1.Location = new System.Drawing.Point(3, 108);
            this.typeSelector1.Name = "typeSelector1";
            this.typeSelector1.Padding = new System.Windows.Forms.Padding(3);
            this.typeSelector1.Size = new System.Drawing.Size(190, 186);
            this.typeSelector1.TabIndex = 2;
            this.typeSelector1.SizeChanged += new System.EventHandler(this.typeSelector1_SizeChanged);
            // 
            // ADTConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ADTConfig";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(203, 326);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox groupNameBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox propertyBox;
        private FormatNodeConfig formatNodeConfig1;
        private TypeSelector typeSelector1;
    }
}
