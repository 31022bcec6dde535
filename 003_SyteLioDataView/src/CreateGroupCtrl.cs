/*
 * Collects a name and description for a new user group and, when CreateGroup is called, saves it
 * through the user manager service reached via the ServerAccessConfigDialog singleton. ServiceOID
 * supplies the service identifier and needs to be set before CreateGroup runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace SyteLio.DataView
{
	public class CreateGroupCtrl : System.Windows.Forms.UserControl
	{
        private ObjectId serviceOID_;
        /// <summary>
        /// Write-only; the value is passed unchanged to saveUserGroup.
        /// </summary>
        public ObjectId ServiceOID
        {
            set
            {
                this.serviceOID_ = value;
            }
        }
        private System.Windows.Forms.TextBox descBox;
        private System.Windows.Forms.TextBox nameBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private Janus.Windows.UI.Tab.UITab uiTab1;
        private Janus.Windows.UI.Tab.UITabPage uiTabPage1;
        private System.Windows.Forms.ToolTip toolTip1;
        public CreateGroupCtrl() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.descBox = new System.Windows.Forms.TextBox();
            this.nameBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.uiTab1 = new Janus.Windows.UI.Tab.UITab();
            this.uiTabPage1 = new Janus.Windows.UI.Tab.UITabPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).BeginInit();
            this.uiTab1.SuspendLayout();
            this.uiTabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // descBox
            // 
            this.descBox.Location = new System.Drawing.Point(88, 32);
            this.descBox.Name = "descBox";
            this.descBox.Size = new System.Drawing.Size(224, 20);
            this.descBox.TabIndex = 26;
            this.descBox.Text = "";
            this.toolTip1.SetToolTip(this.descBox, "Group description");
            // 
            // nameBox
            // 
            this.nameBox.Location = new System.Drawing.Point(88, 8);
            this.nameBox.Name = "nameBox";
            this.nameBox.Size = new System.Drawing.Size(224, 20);
            this.nameBox.TabIndex = 25;
            this.nameBox.Text = "";
            this.toolTip1.SetToolTip(this.nameBox, "Group name");
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(8, 36);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 32);
            this.label4.TabIndex = 24;
            this.label4.Text = "Description";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(8, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 16);
            this.label3.TabIndex = 23;
            this.label3.Text = "Name";
            // 
            // uiTab1
            // 
            this.uiTab1.Controls.Add(this.uiTabPage1);
            this.uiTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTab1.Location = new System.Drawing.Point(0, 0);
            this.uiTab1.Name = "uiTab1";
            this.uiTab1.ShowTabs = false;
            this.uiTab1.Size = new System.Drawing.Size(328, 64);
            this.uiTab1.TabIndex = 27;
            this.uiTab1.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
                                                                                    this.uiTabPage1});
            this.uiTab1.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Office2003;
            // 
            // uiTabPage1
            // 
            this.uiTabPage1.Controls.Add(this.label4);
            this.uiTabPage1.Controls.Add(this.nameBox);
            this.uiTabPage1.Controls.Add(this.descBox);
            this.uiTabPage1.Controls.Add(this.label3);
            this.uiTabPage1.Location = new System.Drawing.Point(1, 1);
            this.uiTabPage1.Name = "uiTabPage1";
            this.uiTabPage1.Size = new System.Drawing.Size(326, 62);
            this.uiTabPage1.TabIndex = 0;
            this.uiTabPage1.Text = "New Tab";
            // 
            // CreateGroupCtrl
            // 
            this.Controls.Add(this.uiTab1);
            this.Name = "CreateGroupCtrl";
            this.Size = new System.Drawing.Size(328, 64);
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).EndInit();
            this.uiTab1.ResumeLayout(false);
            this.uiTabPage1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// Copies the text boxes into a new UserGroup without checking them, so empty fields are
        /// passed as empty strings; any exception from the service lookup or save reaches the
        /// caller.
        /// </summary>
        public void
        CreateGroup() {
            ServerAccess.UserManagerServiceCache userManager = ServerAccess.ServerAccessConfigDialog.getSingleton().getServerAccess().getUserManagerImplService();
            UserGroup newGroup = new UserGroup();
            newGroup.description = descBox.Text;
            newGroup.name = nameBox.Text;
            userManager.saveUserGroup(serviceOID_, newGroup);
        }
    }
}
