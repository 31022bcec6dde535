namespace AMP.TaskPanel.Templates
{
    partial class Library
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Library));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.libSelectPanel = new System.Windows.Forms.Panel();
            this.librarySelector1 = new LibrarySelector();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.exportButton = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.importButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.insertButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.libListBox = new System.Windows.Forms.ListBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.flowLayoutPanel1.SuspendLayout();
            this.libSelectPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.libSelectPanel);
            this.flowLayoutPanel1.Controls.Add(this.buttonPanel);
            this.flowLayoutPanel1.Controls.Add(this.libListBox);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(206, 556);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.SizeChanged += new System.EventHandler(this.flowLayoutPanel1_SizeChanged);
            // 
            // libSelectPanel
            // 
            this.libSelectPanel.Controls.Add(this.librarySelector1);
            this.libSelectPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.libSelectPanel.Location = new System.Drawing.Point(3, 3);
            this.libSelectPanel.Name = "libSelectPanel";
            this.libSelectPanel.Size = new System.Drawing.Size(190, 92);
            this.libSelectPanel.TabIndex = 4;
            // 
            // librarySelector1
            // 
            this.librarySelector1.Dock = System.Windows.Forms.DockStyle.Top;
            this.librarySelector1.Location = new System.Drawing.Point(0, 0);
            this.librarySelector1.Name = "librarySelector1";
            this.librarySelector1.Size = new System.Drawing.Size(190, 94);
            this.librarySelector1.TabIndex = 0;
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.exportButton);
            this.buttonPanel.Controls.Add(this.importButton);
            this.buttonPanel.Controls.Add(this.addButton);
            this.buttonPanel.Controls.Add(this.insertButton);
            this.buttonPanel.Controls.Add(this.deleteButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonPanel.Location = new System.Drawing.Point(3, 101);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(190, 31);
            this.buttonPanel.TabIndex = 3;
            // 
            // exportButton
            // 
            this.exportButton.FlatAppearance.BorderSize = 0;
            this.exportButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.exportButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.exportButton.ImageIndex = 12;
            this.exportButton.ImageList = this.imageList1;
            this.exportButton.Location = new System.Drawing.Point(116, 3);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(23, 23);
            this.exportButton.TabIndex = 5;
            this.toolTip1.SetToolTip(this.exportButton, "Export the library");
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Favorites.gif");
            this.imageList1.Images.SetKeyName(1, "Favorite-History.gif");
            this.imageList1.Images.SetKeyName(2, "Favorites-Add.gif");
            this.imageList1.Images.SetKeyName(3, "Favorites-Check.gif");
            this.imageList1.Images.SetKeyName(4, "Favorites-Delete.gif");
            this.imageList1.Images.SetKeyName(5, "Favorites-Edit.gif");
            this.imageList1.Images.SetKeyName(6, "Favorites-Information.gif");
            this.imageList1.Images.SetKeyName(7, "Favorites-New.gif");
            this.imageList1.Images.SetKeyName(8, "Favorites Search.jpg");
            this.imageList1.Images.SetKeyName(9, "Symbol Delete 2.jpg");
            this.imageList1.Images.SetKeyName(10, "Symbol Add.jpg");
            this.imageList1.Images.SetKeyName(11, "Folder.gif");
            this.imageList1.Images.SetKeyName(12, "Save-Add.gif");
            // 
            // importButton
            // 
            this.importButton.FlatAppearance.BorderSize = 0;
            this.importButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.importButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.importButton.ImageIndex = 11;
            this.importButton.ImageList = this.imageList1;
            this.importButton.Location = new System.Drawing.Point(87, 3);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(23, 23);
            this.importButton.TabIndex = 4;
            this.toolTip1.SetToolTip(this.importButton, "Import the library");
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // addButton
            // 
            this.addButton.FlatAppearance.BorderSize = 0;
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.addButton.ImageIndex = 2;
            this.addButton.ImageList = this.imageList1;
            this.addButton.Location = new System.Drawing.Point(0, 3);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(23, 23);
            this.addButton.TabIndex = 0;
            this.toolTip1.SetToolTip(this.addButton, "Add selection to the library");
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // insertButton
            // 
            this.insertButton.FlatAppearance.BorderSize = 0;
            this.insertButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.insertButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.insertButton.ImageIndex = 3;
            this.insertButton.ImageList = this.imageList1;
            this.insertButton.Location = new System.Drawing.Point(58, 3);
            this.insertButton.Name = "insertButton";
            this.insertButton.Size = new System.Drawing.Size(23, 23);
            this.insertButton.TabIndex = 1;
            this.toolTip1.SetToolTip(this.insertButton, "Insert selected item from library");
            this.insertButton.UseVisualStyleBackColor = true;
            this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.FlatAppearance.BorderSize = 0;
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.deleteButton.ImageIndex = 4;
            this.deleteButton.ImageList = this.imageList1;
            this.deleteButton.Location = new System.Drawing.Point(29, 3);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(23, 23);
            this.deleteButton.TabIndex = 2;
            this.toolTip1.SetToolTip(this.deleteButton, "Delete selected template from library");
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // libListBox
            // 
            this.libListBox.FormattingEnabled = true;
            this.libListBox.Location = new System.Drawing.Point(3, 138);
            this.libListBox.MultiColumn = true;
            this.libListBox.Name = "libListBox";
            this.libListBox.Size = new System.Drawing.Size(190, 82);
            this.libListBox.Sorted = true;
            this.libListBox.TabIndex = 5;
            this.libListBox.SelectedIndexChanged += new System.EventHandler(this.libListBox_SelectedIndexChanged);
            this.libListBox.DoubleClick += new System.EventHandler(this.libListBox_DoubleClick);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xml";
            this.saveFileDialog1.Filter = "xml files|*xml|All files|*.*";
            this.saveFileDialog1.Title = "Export Library ...";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "";
            this.openFileDialog1.Filter = "xml files|*xml|All files|*.*";
            // 
            // Library
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "Library";
            this.Size = new System.Drawing.Size(206, 556);
            this.VisibleChanged += new System.EventHandler(this.Library_VisibleChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.libSelectPanel.ResumeLayout(false);
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button insertButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Panel libSelectPanel;
        private System.Windows.Forms.ListBox libListBox;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button importButton;
        private AMP.TaskPanel.Templates.LibrarySelector librarySelector1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;

    }
}
