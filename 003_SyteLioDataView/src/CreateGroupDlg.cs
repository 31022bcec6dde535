/*
 * Builds the dialog's layout in code: the CreateGroupCtrl at the top, with OK and Cancel beneath
 * it; Enter triggers OK and Escape triggers Cancel. ServiceOID only passes its value on to the
 * control, so it has to be set before OK is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SyteLio.ErrorReporting;

namespace SyteLio.DataView
{
	/// <summary>
	/// Dialog hosting a CreateGroupCtrl: OK creates the group under ServiceOID and closes; a
	/// failed save is reported and the dialog stays open.
	/// </summary>
	public class CreateGroupDlg : System.Windows.Forms.Form
	{
		private CreateGroupCtrl createGroupCtrl1;
		private Janus.Windows.EditControls.UIButton okButton;
		private Janus.Windows.EditControls.UIButton cancelButton;

		public CreateGroupDlg()
		{
			createGroupCtrl1 = new CreateGroupCtrl();
			createGroupCtrl1.Location = new Point(0, 0);
			okButton = new Janus.Windows.EditControls.UIButton();
			okButton.Text = "OK";
			okButton.Location = new Point(176, 72);
			okButton.Size = new Size(64, 24);
			okButton.Click += new EventHandler(okButton_Click);
			cancelButton = new Janus.Windows.EditControls.UIButton();
			cancelButton.Text = "Cancel";
			cancelButton.Location = new Point(256, 72);
			cancelButton.Size = new Size(64, 24);
			// Only Cancel closes through its DialogResult. OK has none and closes from its
			// handler, so it can stay open when saving fails.
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.Add(createGroupCtrl1);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(328, 104);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "New Group";
		}

		public ObjectId ServiceOID
		{
			set
			{
				createGroupCtrl1.ServiceOID = value;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			try
			{
				createGroupCtrl1.CreateGroup();
				// This runs only after CreateGroup returns; an exception skips it and leaves the
				// dialog open.
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				ErrorUtil.ReportException(ex);
			}
		}
	}
}
