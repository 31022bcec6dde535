/*
 * Lets the user pick whether a Word XML node holds a string, a date or a number, and how numbers
 * are formatted, writing each choice straight back to the node as an attribute. updateFromNode
 * binds a node and fills the controls from its attributes. The radio buttons drive a tab control
 * with hidden tabs, which shows the page for the chosen type. The number page previews a sample
 * value formatted with the typed .NET numeric format string. A loading flag stops the change
 * handlers from writing back while the controls are filled from the node.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
	public class TypeSelector : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The node whose attributes are read and written; until updateFromNode sets it, the
		/// handlers change only the display.
		/// </summary>
		private Microsoft.Office.Interop.Word.XMLNode node_;
		private bool loading_;
		/// <summary>
		/// The single open help window, set back to null once it is disposed.
		/// </summary>
		private DateFormatHelp helpDlg;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton stringButton;
		private System.Windows.Forms.RadioButton numberButton;
		private System.Windows.Forms.RadioButton dateButton;
		private AMP.Controls.ExpandableGroupBox groupBox1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.TextBox numberFormatBox;
		private Janus.Windows.UI.Tab.UITab uiTab1;
		private Janus.Windows.UI.Tab.UITabPage uiTabPage1;
		private Janus.Windows.UI.Tab.UITabPage uiTabPage2;
		private Janus.Windows.UI.Tab.UITabPage uiTabPage3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox sampleNumberBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox sampleOutputBox;
		private DateFormatSelector dateFormatSelector1;
		private System.Windows.Forms.Button helpButton;

		public TypeSelector()
		{
			InitializeComponent();
			// Shows the tab page that matches whichever radio button is checked, now that all
			// controls exist.
			updateUI();
		}

		public void setHightlight(bool flag)
		{
			this.groupBox1.setHighlight(flag);
			// Copies the group box colour so the control's padding matches the highlight.
			this.BackColor = this.groupBox1.BackColor;
		}

		public void updateFromNode(Microsoft.Office.Interop.Word.XMLNode node)
		{
			loading_ = true;

			node_ = node;
			this.dateFormatSelector1.updateFromNode(node);
			this.numberFormatBox.Text = WordTools.GetAttribute(node_, WordTools.ATTR_NUMBERFORMAT, "");
			// A node with no type attribute is treated as a string; an unrecognised value leaves
			// the buttons as they were.
			string type = WordTools.GetAttribute(node_, WordTools.ATTR_TYPE, WordTools.VAL_STRING);
			if( type == WordTools.VAL_STRING)
				stringButton.Checked = true;
			else if( type == WordTools.VAL_NUMERIC )
				numberButton.Checked = true;
			else if( type == WordTools.VAL_DATE )
				dateButton.Checked = true;

			// Called directly because no CheckedChanged event fires when the node's type matches
			// the button already checked.
			updateUI();

			loading_ = false;
		}

		private void stringButton_CheckedChanged(object sender, System.EventArgs e)
		{
			updateUI();

			if( loading_ ) return;

			// save
			if( node_ != null )
				WordTools.SetAttribute(node_, WordTools.ATTR_TYPE, WordTools.VAL_STRING);
		}

		private void numberButton_CheckedChanged(object sender, System.EventArgs e)
		{
			updateUI();
			
			if( loading_ ) return;

			// save
			if( node_ != null )
				WordTools.SetAttribute(node_, WordTools.ATTR_TYPE, WordTools.VAL_NUMERIC);
		}

		private void dateButton_CheckedChanged(object sender, System.EventArgs e)
		{
			updateUI();

			if( loading_ ) return;

			// save
			if( node_ != null )
				WordTools.SetAttribute(node_, WordTools.ATTR_TYPE, WordTools.VAL_DATE);
		}

		private void updateUI()
		{
			// Tab pages are ordered String, Date, Number, and these indexes follow that order.
			if( stringButton.Checked )
				this.uiTab1.SelectedIndex = 0;
			else if( dateButton.Checked )
				this.uiTab1.SelectedIndex = 1;
			else if( numberButton.Checked )
				this.uiTab1.SelectedIndex = 2;
		}

		/// <summary>
		/// Also wired to the sample box's TextChanged, so editing the sample refreshes the preview
		/// and, outside loading, writes the format attribute as well.
		/// </summary>
		private void numberFormatBox_TextChanged(object sender, System.EventArgs e)
		{
			if( this.numberFormatBox.Text.Trim().Length == 0 )
				this.sampleOutputBox.Text = this.sampleNumberBox.Text;
			else
			{
				try
				{
					double sample = Convert.ToDouble(this.sampleNumberBox.Text);
					// For example, sample 123.45 with format "#,##0.00" shows "123.45"; an empty
					// format echoes the sample, and a sample that fails to parse or format shows
					// "Error".
					this.sampleOutputBox.Text = sample.ToString(this.numberFormatBox.Text.Trim());
				}
				catch(Exception)
				{
					this.sampleOutputBox.Text = "Error";
				}
			}

			if( loading_ ) return;

			// save
			if( node_ != null )
				WordTools.SetAttribute(node_, WordTools.ATTR_NUMBERFORMAT, this.numberFormatBox.Text);
		}

		private void uiTab1_SelectedTabChanged(object sender, Janus.Windows.UI.Tab.TabEventArgs e)
		{
		
		}

		private void sampleNumberBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Lets through digits, control keys such as backspace, and at most one decimal point;
			// other typed characters are dropped.
			if( e.KeyChar != '.' && !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar) )
				e.Handled = true;
			if( e.KeyChar == '.' && this.sampleNumberBox.Text.IndexOf('.') >= 0 )
				e.Handled = true;
		}

		private void numberFormatBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Quote characters are blocked; in .NET custom format strings they enclose literal
			// text.
			if( e.KeyChar == '\'' || e.KeyChar == '"')
				e.Handled = true;
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			// Only one help window exists at a time; a later click restores and raises the
			// existing window instead of opening another.
			if( helpDlg == null )
			{
				helpDlg = new DateFormatHelp();
				helpDlg.Rtf = AMP.Properties.Resources.CustomNumeric;
				// Clearing the reference on dispose lets the next click open a fresh window after
				// this one is closed.
				helpDlg.Disposed += new EventHandler(this.helpDlg_Disposed);
				helpDlg.Show();
			} 
			else
			{
				helpDlg.WindowState = FormWindowState.Normal;
				helpDlg.BringToFront();
			}
		}

		private void helpDlg_Disposed(object sender, EventArgs e)
		{   helpDlg = null; }

		/// <summary>
		/// Keeps the control 10 pixels taller than its group box whenever the box changes size.
		/// </summary>
		private void groupBox1_SizeChanged(object sender, System.EventArgs e)
		{   this.Height = this.groupBox1.Height + 10; }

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.groupBox1 = new AMP.Controls.ExpandableGroupBox();
			this.uiTab1 = new Janus.Windows.UI.Tab.UITab();
			this.uiTabPage1 = new Janus.Windows.UI.Tab.UITabPage();
			this.uiTabPage2 = new Janus.Windows.UI.Tab.UITabPage();
			this.dateFormatSelector1 = new AMP.TaskPanel.Config.Elements.DateFormatSelector();
			this.uiTabPage3 = new Janus.Windows.UI.Tab.UITabPage();
			this.helpButton = new System.Windows.Forms.Button();
			this.sampleOutputBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.sampleNumberBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.numberFormatBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.stringButton = new System.Windows.Forms.RadioButton();
			this.dateButton = new System.Windows.Forms.RadioButton();
			this.numberButton = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.uiTab1)).BeginInit();
			this.uiTab1.SuspendLayout();
			this.uiTabPage2.SuspendLayout();
			this.uiTabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.BorderColor = System.Drawing.Color.Black;
			this.groupBox1.Controls.Add(this.uiTab1);
			this.groupBox1.Controls.Add(this.stringButton);
			this.groupBox1.Controls.Add(this.dateButton);
			this.groupBox1.Controls.Add(this.numberButton);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.ShowAddRemove = false;
			this.groupBox1.Size = new System.Drawing.Size(188, 176);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "   Format";
			this.groupBox1.SizeChanged += new System.EventHandler(this.groupBox1_SizeChanged);
			// 
			// uiTab1
			// 
			this.uiTab1.Controls.Add(this.uiTabPage1);
			this.uiTab1.Controls.Add(this.uiTabPage2);
			this.uiTab1.Controls.Add(this.uiTabPage3);
			this.uiTab1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.uiTab1.Location = new System.Drawing.Point(3, 46);
			this.uiTab1.Name = "uiTab1";
			this.uiTab1.ShowTabs = false;
			this.uiTab1.Size = new System.Drawing.Size(182, 127);
			this.uiTab1.TabIndex = 7;
			this.uiTab1.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
        this.uiTabPage1,
        this.uiTabPage2,
        this.uiTabPage3});
			this.uiTab1.SelectedTabChanged += new Janus.Windows.UI.Tab.TabEventHandler(this.uiTab1_SelectedTabChanged);
			// 
			// uiTabPage1
			// 
			this.uiTabPage1.Location = new System.Drawing.Point(1, 21);
			this.uiTabPage1.Name = "uiTabPage1";
			this.uiTabPage1.Size = new System.Drawing.Size(178, 103);
			this.uiTabPage1.TabIndex = 0;
			this.uiTabPage1.Text = "String";
			// 
			// uiTabPage2
			// 
			this.uiTabPage2.Controls.Add(this.dateFormatSelector1);
			this.uiTabPage2.Location = new System.Drawing.Point(1, 21);
			this.uiTabPage2.Name = "uiTabPage2";
			this.uiTabPage2.Size = new System.Drawing.Size(184, 103);
			this.uiTabPage2.TabIndex = 1;
			this.uiTabPage2.Text = "Date";
			// 
			// dateFormatSelector1
			// 
			this.dateFormatSelector1.BackColor = System.Drawing.Color.Transparent;
			this.dateFormatSelector1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dateFormatSelector1.Location = new System.Drawing.Point(0, 0);
			this.dateFormatSelector1.Name = "dateFormatSelector1";
			this.dateFormatSelector1.Size = new System.Drawing.Size(184, 103);
			this.dateFormatSelector1.TabIndex = 0;
			// 
			// uiTabPage3
			// 
			this.uiTabPage3.Controls.Add(this.helpButton);
			this.uiTabPage3.Controls.Add(this.sampleOutputBox);
			this.uiTabPage3.Controls.Add(this.label4);
			this.uiTabPage3.Controls.Add(this.sampleNumberBox);
			this.uiTabPage3.Controls.Add(this.label3);
			this.uiTabPage3.Controls.Add(this.numberFormatBox);
			this.uiTabPage3.Controls.Add(this.label1);
			this.uiTabPage3.Location = new System.Drawing.Point(1, 1);
			this.uiTabPage3.Name = "uiTabPage3";
			this.uiTabPage3.Size = new System.Drawing.Size(178, 123);
			this.uiTabPage3.TabIndex = 2;
			this.uiTabPage3.Text = "Number";
			// 
			// helpButton
			// 
			this.helpButton.BackColor = System.Drawing.Color.Transparent;
			this.helpButton.FlatAppearance.BorderSize = 0;
			this.helpButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.helpButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.helpButton.Image = ((System.Drawing.Image)(AMP.Properties.Resources.help2));
			this.helpButton.Location = new System.Drawing.Point(44, 0);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(24, 22);
			this.helpButton.TabIndex = 14;
			this.helpButton.UseVisualStyleBackColor = false;
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// sampleOutputBox
			// 
			this.sampleOutputBox.Location = new System.Drawing.Point(6, 83);
			this.sampleOutputBox.Name = "sampleOutputBox";
			this.sampleOutputBox.ReadOnly = true;
			this.sampleOutputBox.Size = new System.Drawing.Size(163, 20);
			this.sampleOutputBox.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Location = new System.Drawing.Point(5, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 20);
			this.label4.TabIndex = 4;
			this.label4.Text = "Output:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sampleNumberBox
			// 
			this.sampleNumberBox.Location = new System.Drawing.Point(96, 45);
			this.sampleNumberBox.Name = "sampleNumberBox";
			this.sampleNumberBox.Size = new System.Drawing.Size(72, 20);
			this.sampleNumberBox.TabIndex = 3;
			this.sampleNumberBox.Text = "123.45";
			this.sampleNumberBox.TextChanged += new System.EventHandler(this.numberFormatBox_TextChanged);
			this.sampleNumberBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sampleNumberBox_KeyPress);
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Location = new System.Drawing.Point(3, 45);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(89, 21);
			this.label3.TabIndex = 2;
			this.label3.Text = "Sample Number:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numberFormatBox
			// 
			this.numberFormatBox.Location = new System.Drawing.Point(6, 22);
			this.numberFormatBox.Name = "numberFormatBox";
			this.numberFormatBox.Size = new System.Drawing.Size(162, 20);
			this.numberFormatBox.TabIndex = 1;
			this.numberFormatBox.TextChanged += new System.EventHandler(this.numberFormatBox_TextChanged);
			this.numberFormatBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numberFormatBox_KeyPress);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(5, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(50, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Format:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// stringButton
			// 
			this.stringButton.AutoSize = true;
			this.stringButton.Checked = true;
			this.stringButton.Location = new System.Drawing.Point(6, 17);
			this.stringButton.Name = "stringButton";
			this.stringButton.Size = new System.Drawing.Size(52, 17);
			this.stringButton.TabIndex = 2;
			this.stringButton.TabStop = true;
			this.stringButton.Text = "String";
			this.stringButton.UseVisualStyleBackColor = true;
			this.stringButton.CheckedChanged += new System.EventHandler(this.stringButton_CheckedChanged);
			// 
			// dateButton
			// 
			this.dateButton.AutoSize = true;
			this.dateButton.Location = new System.Drawing.Point(64, 17);
			this.dateButton.Name = "dateButton";
			this.dateButton.Size = new System.Drawing.Size(48, 17);
			this.dateButton.TabIndex = 4;
			this.dateButton.Text = "Date";
			this.dateButton.UseVisualStyleBackColor = true;
			this.dateButton.CheckedChanged += new System.EventHandler(this.dateButton_CheckedChanged);
			// 
			// numberButton
			// 
			this.numberButton.AutoSize = true;
			this.numberButton.Location = new System.Drawing.Point(118, 17);
			this.numberButton.Name = "numberButton";
			this.numberButton.Size = new System.Drawing.Size(62, 17);
			this.numberButton.TabIndex = 3;
			this.numberButton.Text = "Number";
			this.numberButton.UseVisualStyleBackColor = true;
			this.numberButton.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
			// 
			// TypeSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.groupBox1);
			this.Name = "TypeSelector";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new System.Drawing.Size(194, 189);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.uiTab1)).EndInit();
			this.uiTab1.ResumeLayout(false);
			this.uiTabPage2.ResumeLayout(false);
			this.uiTabPage3.ResumeLayout(false);
			this.uiTabPage3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
