using System;
using System.Drawing;
using System.Windows.Forms;

namespace AMP.DocumentModel
{
	/// <summary>
	/// Dialog around a section code picker. The SectionSelector is given by the caller, which
	/// reads the picked codes from it (getSelectedCodes) after ShowDialog returns.
	/// </summary>
	public class SectionSelectorDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;

		// ID of the form set the selector shows
		private string ID_;
		private SectionSelector sectionSelector_;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SectionSelectorDlg(string ID, SectionSelector sectionSelector)
		{
			InitializeComponent();
			ID_ = ID;
			sectionSelector_ = sectionSelector;
			sectionSelector_.Dock = DockStyle.Fill;
			Controls.Add(sectionSelector_);
			sectionSelector_.BringToFront();
		}

		public string ID
		{
			get
			{
				return ID_;
			}
		}

		/// <summary>
		/// Prepares the picker for a section of the given type under parentCode, with selectCode
		/// (codes separated by spaces) checked.
		/// </summary>
		public void reset(WordTools.SECTIONTYPES sectionType, string parentCode, string selectCode)
		{
			sectionSelector_.reset(sectionType, parentCode, selectCode);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The selector is shared through WrittenFormCache, so it is taken out, not disposed.
				Controls.Remove(sectionSelector_);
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
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 363);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(766, 38);
			this.bottomPanel.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(598, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(78, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(682, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(78, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			// 
			// SectionSelectorDlg
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(766, 401);
			this.Controls.Add(this.bottomPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SectionSelectorDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Section Codes";
			this.bottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
