namespace AMP.Ribbons
{
    partial class AMPRibbon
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
            this.ampTab = new Microsoft.Office.Tools.Ribbon.RibbonTab();
            this.templateGroup = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.tagButton = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.upgradeButton = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.publishGroup = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.compileButton = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.previewButton = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.previewOtherButton = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.serverGroup = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.loginButton = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.libraryGroup = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.libraryDropDown = new Microsoft.Office.Tools.Ribbon.RibbonDropDown();
            this.groupDropDown = new Microsoft.Office.Tools.Ribbon.RibbonDropDown();
            this.panesGroup = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.configurationPaneButton = new Microsoft.Office.Tools.Ribbon.RibbonToggleButton();
            this.libraryPaneButton = new Microsoft.Office.Tools.Ribbon.RibbonToggleButton();
            this.errorPaneButton = new Microsoft.Office.Tools.Ribbon.RibbonToggleButton();
            this.ampTab.SuspendLayout();
            this.templateGroup.SuspendLayout();
            this.publishGroup.SuspendLayout();
            this.serverGroup.SuspendLayout();
            this.libraryGroup.SuspendLayout();
            this.panesGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // ampTab
            // 
            this.ampTab.Groups.Add(this.templateGroup);
            this.ampTab.Groups.Add(this.publishGroup);
            this.ampTab.Groups.Add(this.serverGroup);
            this.ampTab.Groups.Add(this.libraryGroup);
            this.ampTab.Groups.Add(this.panesGroup);
            this.ampTab.Label = "AMP";
            this.ampTab.Name = "ampTab";
            // 
            // templateGroup
            // 
            this.templateGroup.Items.Add(this.tagButton);
            this.templateGroup.Items.Add(this.upgradeButton);
            this.templateGroup.Label = "Template";
            this.templateGroup.Name = "templateGroup";
            // 
            // tagButton
            // 
            this.tagButton.Image = global::AMP.Properties.Resources.XML_Data_11;
            this.tagButton.Label = "Tag as AMP";
            this.tagButton.Name = "tagButton";
            this.tagButton.ScreenTip = "Makes the document an AMP template: wraps its text in the AMP element";
            this.tagButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.tagButton_Click);
            // 
            // upgradeButton
            // 
            this.upgradeButton.Image = global::AMP.Properties.Resources.Document_2_Check;
            this.upgradeButton.Label = "Upgrade AMP1";
            this.upgradeButton.Name = "upgradeButton";
            this.upgradeButton.ScreenTip = "Upgrades an AMP1 template to AMP2";
            this.upgradeButton.Visible = false;
            // 
            // publishGroup
            // 
            this.publishGroup.Items.Add(this.compileButton);
            this.publishGroup.Items.Add(this.previewButton);
            this.publishGroup.Items.Add(this.previewOtherButton);
            this.publishGroup.Label = "Publish";
            this.publishGroup.Name = "publishGroup";
            // 
            // compileButton
            // 
            this.compileButton.Image = global::AMP.Properties.Resources.Floppy_Drive;
            this.compileButton.Label = "Compile";
            this.compileButton.Name = "compileButton";
            this.compileButton.ScreenTip = "Saves the document and compiles it into an .AmpTemplate beside it";
            this.compileButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.compileButton_Click);
            // 
            // previewButton
            // 
            this.previewButton.Image = global::AMP.Properties.Resources.Transcript_3D;
            this.previewButton.Label = "Preview";
            this.previewButton.Name = "previewButton";
            this.previewButton.ScreenTip = "Renders the last CDA document with this template";
            this.previewButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.previewButton_Click);
            // 
            // previewOtherButton
            // 
            this.previewOtherButton.Image = global::AMP.Properties.Resources.Transcripts_Flat;
            this.previewOtherButton.Label = "Preview with ...";
            this.previewOtherButton.Name = "previewOtherButton";
            this.previewOtherButton.ScreenTip = "Picks a CDA document and renders it with this template";
            this.previewOtherButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.previewOtherButton_Click);
            // 
            // serverGroup
            // 
            this.serverGroup.Items.Add(this.loginButton);
            this.serverGroup.Label = "Server";
            this.serverGroup.Name = "serverGroup";
            // 
            // loginButton
            // 
            this.loginButton.Image = global::AMP.Properties.Resources.Login_View;
            this.loginButton.Label = "Log in";
            this.loginButton.Name = "loginButton";
            this.loginButton.ScreenTip = "Logs in to the server and downloads the section vocabulary";
            this.loginButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.loginButton_Click);
            // 
            // libraryGroup
            // 
            this.libraryGroup.Items.Add(this.libraryDropDown);
            this.libraryGroup.Items.Add(this.groupDropDown);
            this.libraryGroup.Label = "Library";
            this.libraryGroup.Name = "libraryGroup";
            // 
            // libraryDropDown
            // 
            this.libraryDropDown.Label = "Library";
            this.libraryDropDown.ShowLabel = false;
            this.libraryDropDown.Name = "libraryDropDown";
            this.libraryDropDown.SelectionChanged += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.libraryDropDown_SelectionChanged);
            // 
            // groupDropDown
            // 
            this.groupDropDown.Label = "Group";
            this.groupDropDown.ShowLabel = false;
            this.groupDropDown.Name = "groupDropDown";
            this.groupDropDown.SelectionChanged += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.groupDropDown_SelectionChanged);
            // 
            // panesGroup
            // 
            this.panesGroup.Items.Add(this.configurationPaneButton);
            this.panesGroup.Items.Add(this.libraryPaneButton);
            this.panesGroup.Items.Add(this.errorPaneButton);
            this.panesGroup.Label = "Show";
            this.panesGroup.Name = "panesGroup";
            // 
            // configurationPaneButton
            // 
            this.configurationPaneButton.Image = global::AMP.Properties.Resources.Document_2_Configuration;
            this.configurationPaneButton.Label = "Configuration";
            this.configurationPaneButton.Name = "configurationPaneButton";
            this.configurationPaneButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.configurationPaneButton_Click);
            // 
            // libraryPaneButton
            // 
            this.libraryPaneButton.Image = global::AMP.Properties.Resources.Favorites1;
            this.libraryPaneButton.Label = "Library";
            this.libraryPaneButton.Name = "libraryPaneButton";
            this.libraryPaneButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.libraryPaneButton_Click);
            // 
            // errorPaneButton
            // 
            this.errorPaneButton.Image = global::AMP.Properties.Resources.Symbol_Error_3;
            this.errorPaneButton.Label = "Errors";
            this.errorPaneButton.Name = "errorPaneButton";
            this.errorPaneButton.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.errorPaneButton_Click);
            // 
            // AMPRibbon
            // 
            this.Name = "AMPRibbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.ampTab);
            this.Load += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs>(this.AMPRibbon_Load);
            this.ampTab.ResumeLayout(false);
            this.ampTab.PerformLayout();
            this.templateGroup.ResumeLayout(false);
            this.templateGroup.PerformLayout();
            this.publishGroup.ResumeLayout(false);
            this.publishGroup.PerformLayout();
            this.serverGroup.ResumeLayout(false);
            this.serverGroup.PerformLayout();
            this.libraryGroup.ResumeLayout(false);
            this.libraryGroup.PerformLayout();
            this.panesGroup.ResumeLayout(false);
            this.panesGroup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab ampTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup templateGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton tagButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton upgradeButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup publishGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton compileButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton previewButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton previewOtherButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup serverGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton loginButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup libraryGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown libraryDropDown;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown groupDropDown;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup panesGroup;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton configurationPaneButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton libraryPaneButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton errorPaneButton;
    }
}
