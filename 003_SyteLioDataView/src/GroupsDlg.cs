/*
 * Dialog that lists the user groups returned for one service object id and lets the user add or
 * delete groups. showGroups must run first, because it stores the id that both button handlers
 * reuse. It also rebuilds the list and a map from each item's display text to the group's object
 * id. Add opens CreateGroupDlg for that id and reloads the list once the dialog closes. Delete
 * maps each selected item's text back to a group id, deletes that group through the user manager
 * service and then reloads the list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

namespace SyteLio.DataView
{
	/// <summary>
	/// Summary description for GroupsDlg.
	/// </summary>
	public class GroupsDlg : System.Windows.Forms.Form
	{
		private Janus.Windows.UI.Tab.UITab uiTab1;
		private Janus.Windows.UI.Tab.UITabPage uiTabPage1;
		private System.Windows.Forms.Panel panel1;
		private Janus.Windows.EditControls.UIButton addButton;
		private Janus.Windows.EditControls.UIButton deleteButton;
		private ObjectId oid_;
		private System.Windows.Forms.ListView listView1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Keys are the displayed item text, such as "admins [Administrators]", and values are
		/// group object ids; Hashtable.Add throws if two groups produce the same text.
		/// </summary>
		private Hashtable userGroups = new Hashtable();
		public GroupsDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// A width of -2 sizes each column to its header text.
			listView1.Columns.Add("Name", -2, HorizontalAlignment.Left);
			listView1.Columns.Add("Desc", -2, HorizontalAlignment.Left);

			listView1.View = View.List;
			listView1.LabelEdit = false;
			listView1.AllowColumnReorder = false;
			listView1.CheckBoxes = false;
			listView1.FullRowSelect = true;
			listView1.GridLines = true;
			// Ascending sorting reorders items away from the order of the groups array, which is
			// why deletion finds ids by item text rather than by index.
			listView1.Sorting = System.Windows.Forms.SortOrder.Ascending; // Sort the items in the list in ascending order.
		}

		public void showGroups(ObjectId oid)
		{
			oid_ = oid;
			listView1.Clear();
			// Cleared together with the list so the text-to-id map only holds what is on screen.
			userGroups.Clear();

			SyteLio.ServerAccess.UserManagerServiceCache userMan=SyteLio.ServerAccess.ServerAccessConfigDialog.getSingleton().getServerAccess().getUserManagerImplService();
			ContentDescriptor[] groups = userMan.listGroups(oid_);
			// A null result leaves both the list and the map empty.
			if (groups != null)
			{
				ListViewItem[] items = new ListViewItem[groups.Length];
				for (int ii=0;ii<groups.Length;ii++)
				{
					// For example, externalId "admins" with description "Administrators" shows as
					// "admins [Administrators]".
					items[ii] = new ListViewItem(groups[ii].externalId + " [" + groups[ii].description + "]");
					userGroups.Add(items[ii].Text, groups[ii].objectId);
				}
				listView1.Items.AddRange(items);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(GroupsDlg));
			this.uiTab1 = new Janus.Windows.UI.Tab.UITab();
			this.uiTabPage1 = new Janus.Windows.UI.Tab.UITabPage();
			this.listView1 = new System.Windows.Forms.ListView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.deleteButton = new Janus.Windows.EditControls.UIButton();
			this.addButton = new Janus.Windows.EditControls.UIButton();
			((System.ComponentModel.ISupportInitialize)(this.uiTab1)).BeginInit();
			this.uiTab1.SuspendLayout();
			this.uiTabPage1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// uiTab1
			// 
			this.uiTab1.Controls.Add(this.uiTabPage1);
			this.uiTab1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.uiTab1.Location = new System.Drawing.Point(0, 0);
			this.uiTab1.Name = "uiTab1";
			this.uiTab1.ShowTabs = false;
			this.uiTab1.Size = new System.Drawing.Size(292, 273);
			this.uiTab1.TabIndex = 0;
			this.uiTab1.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
																				   this.uiTabPage1});
			this.uiTab1.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Office2003;
			// 
			// uiTabPage1
			// 
			this.uiTabPage1.Controls.Add(this.listView1);
			this.uiTabPage1.Controls.Add(this.panel1);
			this.uiTabPage1.Location = new System.Drawing.Point(1, 1);
			this.uiTabPage1.Name = "uiTabPage1";
			this.uiTabPage1.Size = new System.Drawing.Size(290, 271);
			this.uiTabPage1.TabIndex = 0;
			this.uiTabPage1.Text = "New Tab";
			// 
			// listView1
			// 
			this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(210, 271);
			this.listView1.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Controls.Add(this.deleteButton);
			this.panel1.Controls.Add(this.addButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(210, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(80, 271);
			this.panel1.TabIndex = 1;
			// 
			// deleteButton
			// 
			this.deleteButton.Location = new System.Drawing.Point(8, 40);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(64, 24);
			this.deleteButton.TabIndex = 1;
			this.deleteButton.Text = "Delete";
			this.deleteButton.ToolTipText = "Delete group";
			this.deleteButton.VisualStyle = Janus.Windows.UI.VisualStyle.VS2005;
			this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
			// 
			// addButton
			// 
			this.addButton.Location = new System.Drawing.Point(8, 8);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(64, 24);
			this.addButton.TabIndex = 0;
			this.addButton.Text = "Add";
			this.addButton.ToolTipText = "Add a new group";
			this.addButton.VisualStyle = Janus.Windows.UI.VisualStyle.VS2005;
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// GroupsDlg
			// 
			this.AcceptButton = this.addButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.Add(this.uiTab1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "GroupsDlg";
			this.Text = "Groups";
			((System.ComponentModel.ISupportInitialize)(this.uiTab1)).EndInit();
			this.uiTab1.ResumeLayout(false);
			this.uiTabPage1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void addButton_Click(object sender, System.EventArgs e)
		{
			CreateGroupDlg gDlg = new CreateGroupDlg();
			// The new group is created under the same service id this dialog is showing.
			gDlg.ServiceOID = oid_;
			gDlg.ShowDialog(this);
			// ShowDialog blocks until the child closes, so the reload runs afterwards whatever the
			// user did there.
			showGroups(oid_);
		}

		private void deleteButton_Click(object sender, System.EventArgs e)
		{
			SyteLio.ServerAccess.UserManagerServiceCache userMan=SyteLio.ServerAccess.ServerAccessConfigDialog.getSingleton().getServerAccess().getUserManagerImplService();
			for(int ii=0;ii<listView1.SelectedItems.Count;ii++)
			{
				// Each selected item's text is looked up in userGroups to get the group id to
				// delete.
				ObjectId oid = (ObjectId)userGroups[listView1.SelectedItems[ii].Text];
				userMan.deleteUserGroup(oid);
			}
			// Reloads from the server so the list reflects the deletions.
			showGroups(oid_);
		}
	}
}
