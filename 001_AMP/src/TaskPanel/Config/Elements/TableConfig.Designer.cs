namespace AMP.TaskPanel.Config.Elements
{
    partial class TableConfig
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataGridViewCellStyle widthCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle paddingCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.expandableGroupBox1 = new AMP.Controls.ExpandableGroupBox();
            this.removeButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Width = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Align = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Padding = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.formatCombo = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.expandableGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // expandableGroupBox1
            // 
            this.expandableGroupBox1.BorderColor = System.Drawing.Color.Black;
            this.expandableGroupBox1.Controls.Add(this.formatCombo);
            this.expandableGroupBox1.Controls.Add(this.groupBox1);
            this.expandableGroupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandableGroupBox1.Location = new System.Drawing.Point(0, 0);
            this.expandableGroupBox1.Name = "expandableGroupBox1";
            this.expandableGroupBox1.ShowAddRemove = true;
            this.expandableGroupBox1.Size = new System.Drawing.Size(188, 227);
            this.expandableGroupBox1.TabIndex = 0;
            this.expandableGroupBox1.TabStop = false;
            this.expandableGroupBox1.Text = "   Table Layout";
            this.expandableGroupBox1.SizeChanged += new System.EventHandler(this.expandableGroupBox1_SizeChanged);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(127, 12);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(20, 20);
            this.removeButton.TabIndex = 24;
            this.removeButton.Text = "-";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(147, 12);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(20, 20);
            this.addButton.TabIndex = 23;
            this.addButton.Text = "+";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Number,
            this.Width,
            this.Align,
            this.Padding});
            this.dataGridView1.Location = new System.Drawing.Point(6, 36);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(163, 105);
            this.dataGridView1.TabIndex = 25;
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.MouseLeave += new System.EventHandler(this.dataGridView1_MouseLeave);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // Number
            // 
            this.Number.HeaderText = "#";
            this.Number.Name = "Number";
            this.Number.ReadOnly = true;
            this.Number.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Number.Width = 30;
            // 
            // Width
            // 
            widthCellStyle.Format = "N0";
            this.Width.DefaultCellStyle = widthCellStyle;
            this.Width.HeaderText = "Width";
            this.Width.Name = "Width";
            this.Width.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Width.Width = 50;
            // 
            // Align
            // 
            this.Align.HeaderText = "Align";
            this.Align.Items.AddRange(new object[] {
            "L",
            "C",
            "R"});
            this.Align.Name = "Align";
            this.Align.ToolTipText = "Text Alignment";
            this.Align.Width = 40;
            // 
            // Padding
            // 
            paddingCellStyle.Format = "N0";
            this.Padding.DefaultCellStyle = paddingCellStyle;
            this.Padding.HeaderText = "Pad.";
            this.Padding.Name = "Padding";
            this.Padding.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Padding.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Padding.ToolTipText = "Padding";
            this.Padding.Width = 50;
            // 
            // formatCombo
            // 
            this.formatCombo.FormattingEnabled = true;
            this.formatCombo.Location = new System.Drawing.Point(7, 37);
            this.formatCombo.Name = "formatCombo";
            this.formatCombo.Size = new System.Drawing.Size(175, 21);
            this.formatCombo.TabIndex = 2;
            this.formatCombo.SelectedIndexChanged += new System.EventHandler(this.formatCombo_SelectedIndexChanged);
            this.formatCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.formatCombo_KeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dataGridView1);
            this.groupBox1.Controls.Add(this.removeButton);
            this.groupBox1.Controls.Add(this.addButton);
            this.groupBox1.Location = new System.Drawing.Point(7, 74);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(175, 147);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Define plain text table columns";
            // 
            // TableConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.expandableGroupBox1);
            this.Name = "TableConfig";
            this.Size = new System.Drawing.Size(188, 230);
            this.expandableGroupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private AMP.Controls.ExpandableGroupBox expandableGroupBox1;
        private System.Windows.Forms.ComboBox formatCombo;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Number;
        private new System.Windows.Forms.DataGridViewTextBoxColumn Width;
        private System.Windows.Forms.DataGridViewComboBoxColumn Align;
        private new System.Windows.Forms.DataGridViewTextBoxColumn Padding;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
