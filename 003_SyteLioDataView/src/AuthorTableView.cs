/*
 * Shows an AuthorTable in a Janus GridEX grid and turns the grid's selection into AuthorSelected
 * and AuthorDoubleClicked events carrying ObjectIds. Assigning DataSource is the central path: it
 * stores the outgoing table's selected row, rebuilds the grid columns and row formatting for the
 * new table, restores the incoming table's own selected row, and calls fireSelected. The grid's
 * SelectionChanged and RowDoubleClick events feed fireSelected and fireDoubleClicked, which share
 * lastSelection_ and lastSelectionCount_ to skip repeated selection events. Callers read and write
 * cell values of the selected rows by column name, and TableLayout saves or loads the grid layout
 * as a string.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SyteLio.ErrorReporting;
using System.Data;
using System.Text;
using System.IO;


namespace SyteLio.DataView {
	public class AuthorTableView : System.Windows.Forms.UserControl	{
		private System.ComponentModel.Container components = null;
        private Janus.Windows.GridEX.GridEX gridEX1;

        public delegate void AuthorSelectedEventHandler(object sender, AuthorTableViewEventArgs e);
        public event AuthorSelectedEventHandler AuthorSelected;
        /// <summary>
        /// Raises AuthorSelected only when at least one handler is attached; subclasses can
        /// override it to intercept the event.
        /// </summary>
        protected virtual void OnAuthorSelected(AuthorTableViewEventArgs e)
        {
            if (AuthorSelected != null)
                this.AuthorSelected(this, e);
        }
        public delegate void AuthorDoubleClickedEventHandler(object sender, AuthorTableViewEventArgs e);
        public event AuthorDoubleClickedEventHandler AuthorDoubleClicked;
        protected virtual void OnAuthorDoubleClicked(AuthorTableViewEventArgs e)
        {
            if (AuthorDoubleClicked != null)
                this.AuthorDoubleClicked(this, e);
        }

        /// <summary>
        /// Row index of the first selected item when AuthorSelected last fired with objects, or -1
        /// when the next selection must be reported whatever it is.
        /// </summary>
        private int lastSelection_ = -1;
        /// <summary>
        /// Selected item count paired with lastSelection_; together they decide whether
        /// fireSelected treats a selection as unchanged.
        /// </summary>
        private int lastSelectionCount_ = 0;

		public AuthorTableView() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Assigns through the property rather than the grid, so even the initial table gets
            // its columns, formatting and first selection event.
            DataSource = new AuthorTable();
		}

        /// <summary>
        /// Exposes the inner grid so hosts can adjust it beyond what this control wraps.
        /// </summary>
        public Janus.Windows.GridEX.GridEX GridEX
        {
            get
            {
                return gridEX1;
            }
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

		/// <summary>
		/// The getter casts the grid's source, so it returns the AuthorTable last assigned here;
		/// the setter's later steps depend on the columns that RetrieveStructure creates for the
		/// new table.
		/// </summary>
		public AuthorTable DataSource {
			get
			{
                return (AuthorTable)gridEX1.DataSource;
			}
			set
			{
                try
                {
                    // Clearing the stored selection state forces the fireSelected at the end to
                    // raise AuthorSelected even when the new table selects the same row index as
                    // the old one.
                    lastSelection_ = -1;
                    lastSelectionCount_ = 0;
                    
                    if (gridEX1.DataSource != null &&
                        gridEX1.DataSource is AuthorTable)
                    {
                        // Saves the outgoing table's selection on that table object, so assigning
                        // it again later reselects the same row; with nothing selected, row 0 is
                        // stored.
                        if (gridEX1.SelectedItems.Count == 0)
                        {
                            ((AuthorTable)gridEX1.DataSource).selectedRow = 0;
                        }
                        else
                        {
                            try
                            {
                                ((AuthorTable)gridEX1.DataSource).selectedRow
                                    = gridEX1.SelectedItems[0].GetRow().Position;
                            }
                            catch (Exception) {
                                // nothing to do here, this error is expected when
                                // the panel is reloaded
                            }

                        }
                    }
                    

                    gridEX1.DataSource = value;
                    // Rebuilds the grid columns from the new source; the lookups below by
                    // AuthorTable column names need it.
                    gridEX1.RetrieveStructure();
                    
                    // The three flag columns get fixed, content-fitted widths that the user cannot
                    // drag.
                    gridEX1.RootTable.Columns[AuthorTable.MODIFIED].AllowSize = false;
                    gridEX1.RootTable.Columns[AuthorTable.MODIFIED].AutoSize();		
                    gridEX1.RootTable.Columns[AuthorTable.NEW].AllowSize = false;
                    gridEX1.RootTable.Columns[AuthorTable.NEW].AutoSize();		
                    gridEX1.RootTable.Columns[AuthorTable.DELETED].AllowSize = false;
                    gridEX1.RootTable.Columns[AuthorTable.DELETED].AutoSize();		

                    // Rows flagged as modified show bold, new rows italic and deleted rows red,
                    // each style blended at half strength.
                    Janus.Windows.GridEX.GridEXFormatCondition mc = new Janus.Windows.GridEX.GridEXFormatCondition(gridEX1.RootTable.Columns[AuthorTable.MODIFIED], Janus.Windows.GridEX.ConditionOperator.Equal, true);
                    mc.FormatStyle.Blend = 0.5f;
                    mc.FormatStyle.FontBold = Janus.Windows.GridEX.TriState.True;
                    gridEX1.RootTable.FormatConditions.Add(mc);
                    Janus.Windows.GridEX.GridEXFormatCondition nc = new Janus.Windows.GridEX.GridEXFormatCondition(gridEX1.RootTable.Columns[AuthorTable.NEW], Janus.Windows.GridEX.ConditionOperator.Equal, true);
                    nc.FormatStyle.Blend = 0.5f;
                    nc.FormatStyle.FontItalic = Janus.Windows.GridEX.TriState.True;
                    gridEX1.RootTable.FormatConditions.Add(nc);
                    Janus.Windows.GridEX.GridEXFormatCondition dc = new Janus.Windows.GridEX.GridEXFormatCondition(gridEX1.RootTable.Columns[AuthorTable.DELETED], Janus.Windows.GridEX.ConditionOperator.Equal, true);
                    dc.FormatStyle.Blend = 0.5f;
                    dc.FormatStyle.ForeColor = Color.Red;
                    gridEX1.RootTable.FormatConditions.Add(dc);

                    // Every column wraps its text, up to 99 lines per cell.
                    for (int i = 0; i < gridEX1.RootTable.Columns.Count; i++) {
                        gridEX1.RootTable.Columns[i].WordWrap = true;
                        gridEX1.RootTable.Columns[i].MaxLines = 99;

                    }
                    AuthorTable at = (AuthorTable)gridEX1.DataSource;
                    
                    updateVisibleColumns();
                    
                    try
                    {
                        // Restores the selection the incoming table remembered; if Add throws, the
                        // exception is swallowed and the selection stays cleared.
                        gridEX1.SelectedItems.Clear();
                        if (at != null &&
                            at.Rows.Count > 0)
                        {
                            gridEX1.SelectedItems.Add(at.selectedRow);
                        }
                    }
                    catch (Exception e) {

                    }
                    // Raised even when restoring the selection failed, in which case handlers get
                    // empty args.
                    fireSelected();
                }
                catch (Exception e) {
					SyteLio.ErrorReporting.ErrorUtil.ReportException(e);
				}
			}
		}
		public int SelectionCount {
			get
			{
				return this.gridEX1.SelectedItems.Count;
			}
		}
		/// <summary>
		/// Reads the named column from every row of the table in row order, regardless of
		/// selection.
		/// </summary>
		public ArrayList GetColumnValues(String columnName) {
			ArrayList values = new ArrayList();
			for (int i=0; i<this.DataSource.Rows.Count; i++) {
				values.Add(this.DataSource.Rows[i][columnName]);
			}
			return values;
		}
		/// <summary>
		/// Maps each selected grid item to its table row through RowIndex, so the results follow
		/// selection order; any failure is reported silently and null is returned instead of a
		/// partial array.
		/// </summary>
		public Object[] GetSelectedValues(String columnName) {
            try
            {
                Object[] values = new Object[this.SelectionCount];
                for (int i = 0; i < this.SelectionCount; i++)
                {
                    int rowInt = this.gridEX1.SelectedItems[i].GetRow().RowIndex;
                    values[i] = this.DataSource.Rows[rowInt][columnName];
                }
                return values;
            }
            catch (Exception e)
            {
                ErrorUtil.ReportSilentException(e);
                return null;
            }
		}
		public void SetSelectedValues(String columnName, Object[] vals) {
			try {
                // The mismatch is thrown only to reach the catch below, before any row is written:
                // with three rows selected and two values, nothing changes and the error is
                // reported silently.
                if (vals.Length != this.SelectionCount)
                {
					throw new IndexOutOfRangeException("number of values does not match number of selected items");
                }
				for (int i=0; i<this.SelectionCount; i++) {
					int rowInt = gridEX1.SelectedItems[i].GetRow().RowIndex;
					this.DataSource.Rows[rowInt][columnName]= vals[i];
				}
			}
				catch (Exception ex) {
					SyteLio.ErrorReporting.ErrorUtil.ReportSilentException(ex);
				}
		}
		/// <summary>
		/// Follows the same count rule and silent reporting as the object overload, for numeric
		/// values.
		/// </summary>
		public void SetSelectedValues(String columnName, double[] vals) {
			try
			{
				if (vals.Length!=this.SelectionCount)
					throw new IndexOutOfRangeException("number of values does not match number of selected items");
				for (int i=0; i<this.SelectionCount; i++) {
					int rowInt = gridEX1.SelectedItems[i].GetRow().RowIndex;
					this.DataSource.Rows[rowInt][columnName]=vals[i];
				}
			}
				catch (Exception e) {
					SyteLio.ErrorReporting.ErrorUtil.ReportSilentException(e);
				}
		}
        /// <summary>
        /// Selects only the first grid row whose Object ID cell text equals the ObjectId's string
        /// form, by its grid position; with no rows or no match the current selection is kept.
        /// Unlike the int overload, it does not record the row in the table's selectedRow.
        /// </summary>
        public void setSelectedRow(ObjectId oid)
        {
            Janus.Windows.GridEX.GridEXRow[] rows = gridEX1.GetRows();
            if (rows.Length == 0)
            {
                return;
            }
            for (int x = 0; x < rows[0].Cells.Count; x++)
            {
                System.Console.WriteLine(rows[0].Cells[x].Column.Key);
            }
            for (int i = 0; i < rows.Length; i++)
            {
                String tmp = rows[i].Cells["Object ID"].Text;
                if (tmp.Equals(ObjectIdTools.toString(oid)))
                {
                    gridEX1.SelectedItems.Clear();
                    gridEX1.SelectedItems.Add(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Selects a single row and records it in the table's selectedRow, so a later DataSource
        /// assignment of this table restores it.
        /// </summary>
        public void setSelectedRow(int row)
        {
            gridEX1.SelectedItems.Clear();
            gridEX1.SelectedItems.Add(row);
            ((AuthorTable)gridEX1.DataSource).selectedRow = row;
        }
        /// <summary>
        /// Applies the table's per-column visibility to each name in AuthorTable.columnNames;
        /// because the try wraps the whole loop, the first failing column is reported and the
        /// columns after it are left as they were.
        /// </summary>
        public void updateVisibleColumns()
        {
            try
            {
                for (int i = 0; i < AuthorTable.columnNames.Length; i++)
                {
                    String name = AuthorTable.columnNames[i];
                    gridEX1.RootTable.Columns[name].Visible = ((AuthorTable)gridEX1.DataSource).GetColumnVisible(name);
                }
            }
            catch (Exception e)
            {
                ErrorUtil.ReportException(e);
            }
        }
        private void fireDoubleClicked()
        {
            try
            {
                // The double-click event fires with empty args, and only when some row is
                // selected.
                if (gridEX1.SelectedItems.Count > 0)
                {
                    
                     OnAuthorDoubleClicked(new AuthorTableViewEventArgs());
                }
            }
            catch (Exception e)
            {
                // On failure the event still fires and lastSelection_ is cleared so the next
                // selection is reported.
                OnAuthorDoubleClicked(new AuthorTableViewEventArgs());
                this.lastSelection_ = -1;
            }

        }

        private void fireSelected()
        {
            try
            {
                // An empty selection raises empty args every time and clears lastSelection_, so
                // choosing the same row again is reported.
                if (gridEX1.SelectedItems.Count == 0)
                {
                    OnAuthorSelected(new AuthorTableViewEventArgs());
                    this.lastSelection_ = -1;
                }
                else
                {
                    // The first selected item's row index plus the selection count identify a
                    // selection: going from row 4 alone to rows 4 and 7 fires again, while going
                    // from rows 4 and 7 to rows 4 and 9 counts as unchanged and returns early with
                    // the cursor reset.
                    int firstOID = gridEX1.SelectedItems[0].GetRow().RowIndex;
                    if (this.lastSelection_ == firstOID && this.lastSelectionCount_ == gridEX1.SelectedItems.Count)
                    {
                        Cursor = Cursors.Default;
                        return;
                    }
                    this.lastSelection_ = firstOID;
                    this.lastSelectionCount_ = gridEX1.SelectedItems.Count;
                    
                    ObjectId[] oids = new ObjectId[gridEX1.SelectedItems.Count];
                    for (int i = 0; i < gridEX1.SelectedItems.Count; i++) {
                        firstOID = gridEX1.SelectedItems[i].GetRow().RowIndex;

                        // Each ObjectId is rebuilt from the text of the row's OID column.
                        oids[i] = ObjectIdTools.construct(DataSource.Rows[firstOID][AuthorTable.OID].ToString());
                    }
                    OnAuthorSelected(new AuthorTableViewEventArgs(oids));
                    // Column visibility is applied again after the handlers have run.
                    updateVisibleColumns();
                }
            }
            catch (Exception e)
            {
                // Any failure reports an empty selection to handlers and clears lastSelection_.
                OnAuthorSelected(new AuthorTableViewEventArgs());
                this.lastSelection_ = -1;

            }

        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.gridEX1 = new Janus.Windows.GridEX.GridEX();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridEX1
            // 
            this.gridEX1.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
            this.gridEX1.AlternatingColors = true;
            this.gridEX1.CellToolTip = Janus.Windows.GridEX.CellToolTip.Header;
            this.gridEX1.ColumnAutoResize = true;
            this.gridEX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX1.FocusCellFormatStyle.BackColor = System.Drawing.SystemColors.Highlight;
            this.gridEX1.FocusCellFormatStyle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.gridEX1.GroupByBoxVisible = false;
            this.gridEX1.HideColumnsWhenGrouped = Janus.Windows.GridEX.InheritableBoolean.True;
            this.gridEX1.HideSelection = Janus.Windows.GridEX.HideSelection.Highlight;
            this.gridEX1.Location = new System.Drawing.Point(0, 0);
            this.gridEX1.Name = "gridEX1";
            this.gridEX1.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEX1.Size = new System.Drawing.Size(408, 320);
            this.gridEX1.TabIndex = 0;
            this.gridEX1.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            this.gridEX1.RowDoubleClick += new Janus.Windows.GridEX.RowActionEventHandler(this.gridEX1_RowDoubleClick);
            this.gridEX1.SelectionChanged += new System.EventHandler(this.gridEX1_SelectionChanged);
            // 
            // AuthorTableView
            // 
            this.Controls.Add(this.gridEX1);
            this.Name = "AuthorTableView";
            this.Size = new System.Drawing.Size(408, 320);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        public String TableLayout
        {
            get
            {
                // Serializes the grid layout into memory and rewinds before reading it back as
                // text; the setter accepts such a string by encoding it with Encoding.Default
                // before loading it.
                MemoryStream ms = new MemoryStream();
                gridEX1.SaveLayoutFile(ms);
                ms.Flush();
                ms.Position = 0L;
                return new StreamReader(ms).ReadToEnd();
            }
            set
            {
                MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(value));
                gridEX1.LoadLayoutFile(ms);
                ms.Close();
            }
        }


        /// <summary>
        /// Every grid selection change goes through fireSelected, which may drop it as unchanged.
        /// </summary>
        private void gridEX1_SelectionChanged(object sender, EventArgs e)
        {
            fireSelected();
        }

        private void gridEX1_RowDoubleClick(object sender, Janus.Windows.GridEX.RowActionEventArgs e)
        {
            fireDoubleClicked();
        }

    }
}
