namespace AMP.TaskPanel.Config
{
    partial class Configuration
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Configuration));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "Cabinet 2.gif");
            this.imageList1.Images.SetKeyName(12, "User-2.gif");
            this.imageList1.Images.SetKeyName(13, "Cabinet 2 Check.gif");
            // 
            // Configuration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.DoubleBuffered = true;
            this.Name = "Configuration";
            this.Size = new System.Drawing.Size(206, 600);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ImageList imageList1;
        private Elements.FormatNodeConfig formatNodeConfig = new Elements.FormatNodeConfig();
        private Elements.DateNodeConfig dateNodeConfig = new Elements.DateNodeConfig();
        private Elements.AddressConfig addressConfig = new Elements.AddressConfig();
        private Elements.ProviderConfig providerConfig = new Elements.ProviderConfig();
        private Elements.ADTConfig adtConfig = new Elements.ADTConfig();
        private Elements.XPathConfig xpathConfig = new Elements.XPathConfig();
        private Elements.SectionConfig sectionConfig = new Elements.SectionConfig();
        private Elements.ConditionalConfig conditionalConfig = new Elements.ConditionalConfig();
        private Elements.ConditionBlockConfig conditionBlockConfig = new Elements.ConditionBlockConfig();
        private Elements.AMPConfig ampConfig = new Elements.AMPConfig();
        private Elements.MTConfig mtConfig = new Elements.MTConfig();
        private Elements.NoAMP noAMP = new Elements.NoAMP();
    }
}
