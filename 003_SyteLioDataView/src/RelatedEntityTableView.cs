/*
 * User control that shows a RelatedEntityTable in a GridEX grid and turns grid activity into
 * RelatedEntitySelected and RelatedEntityDoubleClicked events. Assigning DataSource first saves
 * the current selection position into the outgoing table. It then rebinds the grid, formats the
 * modified, new and deleted flag columns, applies per-column visibility, restores the saved
 * selection and raises the selection event. Grid selection changes pass through fireSelected,
 * which builds object ids from the OID column. It skips the event when the first selected row and
 * the selection count match the last ones it reported, which it tracks in lastSelection_ and
 * lastSelectionCount_. The value helpers map each selected grid item to its data row through
 * RowIndex.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using SyteLio.ErrorReporting;

namespace SyteLio.DataView
{
	/// <summary>
	/// Summary description for RelatedEntityTableView.
	/// </summary>
	public class RelatedEntityTableView : System.Windows.Forms.UserControl
	{
		public event RelatedEntitySelectedEventHandler RelatedEntitySelected;
		/// <summary>
		/// Raises RelatedEntitySelected only when at least one handler is attached.
		/// </summary>
		protected virtual void OnRelatedEntitySelected(RelatedEntityTableViewEventArgs e)
		{
			if (RelatedEntitySelected != null)
				RelatedEntitySelected(this, e);
		}
		/// <summary>
		/// Row index of the first selected item at the last raised selection event; -1 means none,
		/// which forces the next call to fireSelected to raise.
		/// </summary>
		private int lastSelection_ = -1;
		public event RelatedEntityDoubleClickedEventHandler RelatedEntityDoubleClicked;
		protected virtual void OnRelatedEntityDoubleClicked(RelatedEntityTableViewEventArgs e)
		{
			if (RelatedEntityDoubleClicked != null)
				RelatedEntityDoubleClicked(this, e);
		}
		/// <summary>
		/// Number of selected items at the last raised selection event, compared together with
		/// lastSelection_.
		/// </summary>
		private int lastSelectionCount_;
		private Janus.Windows.GridEX.GridEX gridEX1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public RelatedEntityTableView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Binding a table in the constructor runs the full DataSource setup, so the grid has
			// its columns and formatting from the start.
			DataSource = new RelatedEntityTable();
		}
	
		public Janus.Windows.GridEX.GridEX GridEX
		{
			get
			{
				return this.gridEX1;
			}
		}

		/// <summary>
		/// Layout is serialized by the grid into memory and returned as text; the setter encodes
		/// the string with the system default encoding and loads it back into the grid.
		/// </summary>
		public string TableLayout
		{
			get
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream();
				this.gridEX1.SaveLayoutFile(ms);
				ms.Flush();
				// SaveLayoutFile leaves the stream at its end, so without rewinding ReadToEnd
				// would return an empty string.
				ms.Position = 0;
				System.IO.StreamReader sr = new System.IO.StreamReader(ms);
				return sr.ReadToEnd();
			}
			set
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.Default.GetBytes(value));
				this.gridEX1.LoadLayoutFile(ms);
				ms.Close();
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

		public RelatedEntityTable DataSource
		{
			get
			{
				return (RelatedEntityTable)this.gridEX1.DataSource;
			}
			set
			{
				try
				{
					// Clearing the remembered selection makes the fireSelected call at the end of
					// this setter always raise the event.
					lastSelection_ = -1;
					lastSelectionCount_ = 0;
					// The outgoing table keeps its selected position (0 when nothing is selected)
					// so that it can be restored if the table is bound again later.
					if (this.gridEX1.DataSource != null &&
						gridEX1.DataSource is RelatedEntityTable)
					{
						if (this.gridEX1.SelectedItems.Count == 0)
							((RelatedEntityTable)gridEX1.DataSource).selectedRow = 0;
						else
						{
							try
							{
								((RelatedEntityTable)gridEX1.DataSource).selectedRow = this.gridEX1.SelectedItems[0].GetRow().Position;
							}
							catch (Exception)
							{
								// If user deleting a row that was selected (this can happen via directory services)
								// this will bomb out
							}
						}
					}
					this.gridEX1.DataSource = value;
					// Rebuilds the grid columns from the new table's schema; the column settings
					// below must come after this call.
					this.gridEX1.RetrieveStructure();
					// The modified, new and deleted flag columns are fixed to their auto-sized
					// width.
					gridEX1.RootTable.Columns[RelatedEntityTable.MODIFIED].AllowSize = false;
					gridEX1.RootTable.Columns[RelatedEntityTable.MODIFIED].AutoSize();
					gridEX1.RootTable.Columns[RelatedEntityTable.NEW].AllowSize = false;
					gridEX1.RootTable.Columns[RelatedEntityTable.NEW].AutoSize();
					gridEX1.RootTable.Columns[RelatedEntityTable.DELETED].AllowSize = false;
					gridEX1.RootTable.Columns[RelatedEntityTable.DELETED].AutoSize();

					// Rows flagged modified are drawn bold, new rows italic and deleted rows red,
					// each blended at half strength.
					GridEXFormatCondition cc0 = new GridEXFormatCondition(gridEX1.RootTable.Columns[RelatedEntityTable.MODIFIED], ConditionOperator.Equal, true);
					cc0.FormatStyle.Blend = 0.5f;
					cc0.FormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
					gridEX1.RootTable.FormatConditions.Add(cc0);

					GridEXFormatCondition newf = new GridEXFormatCondition(gridEX1.RootTable.Columns[RelatedEntityTable.NEW], ConditionOperator.Equal, true);
					newf.FormatStyle.Blend = 0.5f;
					newf.FormatStyle.FontItalic = Janus.Windows.GridEX.TriState.True;
					gridEX1.RootTable.FormatConditions.Add(newf);

					GridEXFormatCondition deletef = new GridEXFormatCondition(gridEX1.RootTable.Columns[RelatedEntityTable.DELETED], ConditionOperator.Equal, true);
					deletef.FormatStyle.Blend = 0.5f;
					deletef.FormatStyle.ForeColor = Color.Red;
					gridEX1.RootTable.FormatConditions.Add(deletef);

					// Word wrap plus a large MaxLines lets every cell show all its lines in tall
					// rows.
					for (int ii=0;ii<gridEX1.RootTable.Columns.Count;ii++)
					{
						gridEX1.RootTable.Columns[ii].WordWrap = true;
						// Have to set max lines or in 3-line rows the middle don't show - sheesh
						gridEX1.RootTable.Columns[ii].MaxLines = 99;
					}

					RelatedEntityTable table = (RelatedEntityTable)gridEX1.DataSource;
					updateVisibleColumns();

					try
					{
						// Reselects the row position stored in the incoming table; failures here
						// are ignored so the rest of the setup still completes.
						this.gridEX1.SelectedItems.Clear();
						if (table.Rows.Count>0)
							this.gridEX1.SelectedItems.Add(table.selectedRow);
					}
					catch (Exception )
					{
						// This wont always work since the columns may have changed. Since the RelatedEntityTable
						// class only stores the selected column number we may not always select the correct
						// one.
					}
					fireSelected();
				}
				catch (Exception e)
				{
					// Any failure during rebinding is reported through ErrorUtil instead of
					// reaching the caller.
					ErrorUtil.ReportException(e);
				}

			}
		}
	
		public int SelectionCount
		{
			get
			{
				return this.gridEX1.SelectedItems.Count;
			}
		}

		/// <summary>
		/// Returns the column's value for every row of the bound table in table order, regardless
		/// of selection or sorting.
		/// </summary>
		public System.Collections.ArrayList GetColumnValues(string columnName)
		{
			ArrayList v = new ArrayList();
			for (int ii=0;ii<DataSource.Rows.Count;ii++)
			{
				v.Add(DataSource.Rows[ii][columnName]);
			}
			return v;
		}
		public object[] GetSelectedValues(string columnName)
		{
			try
			{
				// Values follow SelectedItems order, mapped to data rows by RowIndex; selecting
				// row 5 and then row 2 gives o[0] from row 5 and o[1] from row 2. Any failure is
				// reported silently and null is returned.
				object[] o = new object[SelectionCount];

				// GridEXSelectedItem of index is not the same as the index of row
				// This function returns the values of the selected row order.
				for (int ii=0;ii<SelectionCount;ii++)
				{
					int row = this.gridEX1.SelectedItems[ii].GetRow().RowIndex;
					o[ii] = DataSource.Rows[row][columnName];
				}
				return o;
			}
			catch (Exception e)
			{
				ErrorUtil.ReportSilentException(e);
				return null;
			}
		}
		public void SetSelectedValues(string columnName, object[] vals)
		{
			try
			{
				// A count mismatch throws here and is caught below, so no value is written at all.
				if (vals.Length != SelectionCount)
					throw new IndexOutOfRangeException("number of values does not match number of selected items");

				for (int ii=0;ii<SelectionCount;ii++)
				{
					int row = gridEX1.SelectedItems[ii].GetRow().RowIndex;
					DataSource.Rows[row][columnName] = vals[ii];
				}
			}
			catch (Exception e)
			{
				ErrorUtil.ReportSilentException(e);
			}

		}
		/// <summary>
		/// Same as the object overload, with each double boxed into the data row.
		/// </summary>
		public void SetSelectedValues(string columnName, double[] vals)
		{
			try
			{
				if (vals.Length != SelectionCount)
					throw new IndexOutOfRangeException("number of values does not match number of selected items");

				for (int ii=0;ii<SelectionCount;ii++)
				{
					int row = this.gridEX1.SelectedItems[ii].GetRow().RowIndex;
					DataSource.Rows[row][columnName] = vals[ii];
				}
			}
			catch (Exception e)
			{
				ErrorUtil.ReportSilentException(e);
			}
		}

		private void updateVisibleColumns()
		{
			try
			{
				// Visibility comes from the bound table for each name in
				// RelatedEntityTable.columnNames; if one name fails, the error is reported and the
				// remaining columns are left as they were.
				for (int ii=0;ii<RelatedEntityTable.columnNames.Length;ii++)
				{
					string cname = RelatedEntityTable.columnNames[ii];
					gridEX1.RootTable.Columns[cname].Visible = 
						((RelatedEntityTable)gridEX1.DataSource).GetColumnVisible(cname);
				}
			}
			catch (Exception e)
			{
				ErrorUtil.ReportException(e);
			}
		}

		private void fireDoubleClicked()
		{
			// Shows a wait cursor while handlers run; the event carries no ids and is only raised
			// when something is selected. On an exception it is raised anyway and the remembered
			// selection is cleared.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				if (this.gridEX1.SelectedItems.Count > 0)
					OnRelatedEntityDoubleClicked(
						new RelatedEntityTableViewEventArgs());
			}
			catch (Exception )
			{
				OnRelatedEntityDoubleClicked(new RelatedEntityTableViewEventArgs());
				this.lastSelection_ = -1;
				// some error will be thrown see
				// bug #72
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}
		private void fireSelected()
		{
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				// An empty selection raises the event with parameterless args and clears
				// lastSelection_, so choosing the same row again is reported.
				if (this.gridEX1.SelectedItems.Count == 0)
				{
					OnRelatedEntitySelected(new RelatedEntityTableViewEventArgs());
					lastSelection_ = -1;
				}
				else
				{
					// Only the first selected row and the count are compared: if rows 3 and 4 stay
					// selected the event is skipped, but adding row 7 makes the count 3 and the
					// event is raised.
					int row = this.gridEX1.SelectedItems[0].GetRow().RowIndex;
					if (lastSelection_ == row &&
						lastSelectionCount_ == gridEX1.SelectedItems.Count)
					{
						// The cursor is reset here because this early return skips the reset at
						// the end of the method.
						this.Cursor = System.Windows.Forms.Cursors.Default;
						return; // nothing changed
					}
					else
					{
						lastSelection_ = row;
						lastSelectionCount_ = gridEX1.SelectedItems.Count;
						// Each selected row's OID column text is parsed back into an ObjectId, in
						// selection order.
						ObjectId[] oids = new ObjectId[gridEX1.SelectedItems.Count];
						for (int ii=0;ii<gridEX1.SelectedItems.Count;ii++)
						{
							row = gridEX1.SelectedItems[ii].GetRow().RowIndex;
							oids[ii] = ObjectIdTools.construct(DataSource.Rows[row][RelatedEntityTable.OID].ToString());
						}
						OnRelatedEntitySelected(new RelatedEntityTableViewEventArgs(oids));
					}
				}
			}
			catch (Exception )
			{
				// On any failure, handlers still get an event with no ids, and the remembered
				// selection is cleared so the next change is reported.
				OnRelatedEntitySelected(new RelatedEntityTableViewEventArgs());
				this.lastSelection_ = -1;
				// some error will be thrown see
				// bug #72
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gridEX1 = new Janus.Windows.GridEX.GridEX();
			((System.ComponentModel.ISupportInitialize)(this.gridEX1)).BeginInit();
			this.SuspendLayout();
			// 
			// gridEX1
			// 
			this.gridEX1.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
			this.gridEX1.AlternatingColors = true;
			this.gridEX1.CellToolTip = Janus.Windows.GridEX.CellToolTip.Show;
			this.gridEX1.ColumnAutoResize = true;
			this.gridEX1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridEX1.EditorsControlStyle.ButtonAppearance = Janus.Windows.GridEX.ButtonAppearance.Regular;
			this.gridEX1.FocusCellFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
			this.gridEX1.FocusCellFormatStyle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.gridEX1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.gridEX1.GroupByBoxVisible = false;
			this.gridEX1.HideColumnsWhenGrouped = Janus.Windows.GridEX.InheritableBoolean.True;
			this.gridEX1.HideSelection = Janus.Windows.GridEX.HideSelection.Highlight;
			this.gridEX1.Location = new System.Drawing.Point(0, 0);
			this.gridEX1.Name = "gridEX1";
			this.gridEX1.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
			this.gridEX1.Size = new System.Drawing.Size(408, 320);
			this.gridEX1.TabIndex = 0;
			this.gridEX1.VisualStyle = Janus.Windows.GridEX.VisualStyle.VS2005;
			this.gridEX1.RowDoubleClick += new Janus.Windows.GridEX.RowActionEventHandler(this.gridEX1_RowDoubleClick);
			this.gridEX1.SelectionChanged += new System.EventHandler(this.gridEX1_SelectionChanged);
			// 
			// RelatedEntityTableView
			// 
			this.Controls.Add(this.gridEX1);
			this.Name = "RelatedEntityTableView";
			this.Size = new System.Drawing.Size(408, 320);
			((System.ComponentModel.ISupportInitialize)(this.gridEX1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void gridEX1_SelectionChanged(object sender, System.EventArgs e)
		{
			// Every grid selection change goes through the duplicate check in fireSelected.
			fireSelected();
		}
	
		private void gridEX1_RowDoubleClick(object sender, RowActionEventArgs e)
		{
			fireDoubleClicked();
		}

		/// <summary>
		/// Both delegates are nested in this class and take the same event-args type.
		/// </summary>
		public delegate void RelatedEntityDoubleClickedEventHandler(object sender, RelatedEntityTableViewEventArgs e);
		public delegate void RelatedEntitySelectedEventHandler(object sender, RelatedEntityTableViewEventArgs e);
	}
}
