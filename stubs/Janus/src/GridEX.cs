// Stand-in for Janus.Windows.GridEX (the Janus data grid) over the WinForms DataGridView, with the
// members the DataView table views use: binding to a DataTable, RetrieveStructure, columns, format
// conditions, selection, rows and cells, layout save/load, RowDoubleClick and SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Janus.Windows.GridEX
{
    public enum InheritableBoolean { Default, True, False }
    public enum TriState { Default, True, False }
    public enum ConditionOperator { Equal, NotEqual, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo }
    public enum SelectionMode { SingleSelection, MultipleSelection }
    public enum HideSelection { Highlight, HighlightInactive, None }
    public enum CellToolTip { NoToolTip, Header, Show, TruncatedText }
    public enum VisualStyle { Standard, Office2003, VS2005, Office2007 }
    public enum ButtonAppearance { Regular, Flat, Popup }

    /// <summary>Look settings of cells; the stand-in draws ForeColor, BackColor, FontBold and FontItalic.</summary>
    public class GridEXFormatStyle
    {
        public Color BackColor = Color.Empty;
        public Color ForeColor = Color.Empty;
        public TriState FontBold = TriState.Default;
        public TriState FontItalic = TriState.Default;
        /// <summary>How much the style's colours are blended into the row's own (0..1).</summary>
        public float Blend = 1f;
    }

    public class EditorsControlStyle
    {
        public ButtonAppearance ButtonAppearance = ButtonAppearance.Regular;
    }

    /// <summary>A grid column; Key is the bound data column's name.</summary>
    public class GridEXColumn
    {
        private readonly DataGridViewColumn column_;
        private int maxLines_ = 1;

        internal GridEXColumn(DataGridViewColumn column)
        {
            column_ = column;
        }

        internal DataGridViewColumn Column { get { return column_; } }

        public string Key { get { return column_.DataPropertyName; } }
        public string Caption { get { return column_.HeaderText; } set { column_.HeaderText = value; } }
        public bool Visible { get { return column_.Visible; } set { column_.Visible = value; } }
        public int Width { get { return column_.Width; } set { column_.Width = value; } }
        public bool AllowSize
        {
            get { return column_.Resizable != DataGridViewTriState.False; }
            set { column_.Resizable = value ? DataGridViewTriState.True : DataGridViewTriState.False; }
        }
        public bool WordWrap
        {
            get { return column_.DefaultCellStyle.WrapMode == DataGridViewTriState.True; }
            set { column_.DefaultCellStyle.WrapMode = value ? DataGridViewTriState.True : DataGridViewTriState.False; }
        }
        public int MaxLines { get { return maxLines_; } set { maxLines_ = value; } }

        /// <summary>Sizes the column to its content once.</summary>
        public void AutoSize()
        {
            if (column_.DataGridView != null)
                column_.DataGridView.AutoResizeColumn(column_.Index, DataGridViewAutoSizeColumnMode.AllCells);
        }
    }

    public class GridEXColumnCollection : IEnumerable
    {
        private readonly List<GridEXColumn> columns_ = new List<GridEXColumn>();

        internal void Add(GridEXColumn c) { columns_.Add(c); }
        internal void Clear() { columns_.Clear(); }

        public int Count { get { return columns_.Count; } }
        public GridEXColumn this[int index] { get { return columns_[index]; } }

        /// <summary>The column with that key, or null.</summary>
        public GridEXColumn this[string key]
        {
            get
            {
                foreach (GridEXColumn c in columns_)
                    if (c.Key == key)
                        return c;
                return null;
            }
        }

        public IEnumerator GetEnumerator() { return columns_.GetEnumerator(); }
    }

    /// <summary>Formats a row whose value in Column compares to Value1 by the operator.</summary>
    public class GridEXFormatCondition
    {
        private readonly GridEXFormatStyle style_ = new GridEXFormatStyle();

        public GridEXFormatCondition(GridEXColumn column, ConditionOperator conditionOperator, object value1)
        {
            Column = column;
            ConditionOperator = conditionOperator;
            Value1 = value1;
        }

        public GridEXColumn Column;
        public ConditionOperator ConditionOperator;
        public object Value1;
        public GridEXFormatStyle FormatStyle { get { return style_; } }

        internal bool Matches(object value)
        {
            bool isNull = value == null || value == DBNull.Value;
            if (isNull || Value1 == null)
            {
                bool both = isNull && Value1 == null;
                if (ConditionOperator == ConditionOperator.Equal)
                    return both;
                return ConditionOperator == ConditionOperator.NotEqual && !both;
            }
            int cmp;
            if (value.Equals(Value1))
                cmp = 0;
            else if (value is IComparable && value.GetType() == Value1.GetType())
                cmp = ((IComparable)value).CompareTo(Value1);
            else if (ConditionOperator == ConditionOperator.Equal || ConditionOperator == ConditionOperator.NotEqual)
                cmp = 1;
            else
                return false;
            switch (ConditionOperator)
            {
                case ConditionOperator.Equal: return cmp == 0;
                case ConditionOperator.NotEqual: return cmp != 0;
                case ConditionOperator.GreaterThan: return cmp > 0;
                case ConditionOperator.GreaterThanOrEqualTo: return cmp >= 0;
                case ConditionOperator.LessThan: return cmp < 0;
                default: return cmp <= 0;
            }
        }
    }

    public class GridEXFormatConditionCollection : IEnumerable
    {
        private readonly List<GridEXFormatCondition> list_ = new List<GridEXFormatCondition>();
        private readonly GridEX owner_;

        internal GridEXFormatConditionCollection(GridEX owner) { owner_ = owner; }

        public int Count { get { return list_.Count; } }
        public GridEXFormatCondition this[int index] { get { return list_[index]; } }

        public void Add(GridEXFormatCondition condition)
        {
            list_.Add(condition);
            owner_.Repaint();
        }

        public void Clear() { list_.Clear(); owner_.Repaint(); }

        public IEnumerator GetEnumerator() { return list_.GetEnumerator(); }
    }

    /// <summary>The grid's table: its columns and format conditions.</summary>
    public class GridEXTable
    {
        private readonly GridEXColumnCollection columns_ = new GridEXColumnCollection();
        private readonly GridEXFormatConditionCollection conditions_;

        internal GridEXTable(GridEX owner)
        {
            conditions_ = new GridEXFormatConditionCollection(owner);
        }

        public GridEXColumnCollection Columns { get { return columns_; } }
        public GridEXFormatConditionCollection FormatConditions { get { return conditions_; } }
    }

    public class GridEXCell
    {
        private readonly GridEXRow row_;
        private readonly GridEXColumn column_;

        internal GridEXCell(GridEXRow row, GridEXColumn column)
        {
            row_ = row;
            column_ = column;
        }

        public GridEXColumn Column { get { return column_; } }
        public object Value { get { return row_.GridRow.Cells[column_.Column.Index].Value; } }

        /// <summary>The value as shown ("" for none).</summary>
        public string Text
        {
            get
            {
                object v = Value;
                return v == null || v == DBNull.Value ? "" : Convert.ToString(v);
            }
        }
    }

    public class GridEXCellCollection
    {
        private readonly GridEXRow row_;
        private readonly GridEXColumnCollection columns_;

        internal GridEXCellCollection(GridEXRow row, GridEXColumnCollection columns)
        {
            row_ = row;
            columns_ = columns;
        }

        public int Count { get { return columns_.Count; } }
        public GridEXCell this[int index] { get { return new GridEXCell(row_, columns_[index]); } }

        public GridEXCell this[string key]
        {
            get
            {
                GridEXColumn c = columns_[key];
                if (c == null)
                    throw new ArgumentException("No column '" + key + "'.");
                return new GridEXCell(row_, c);
            }
        }
    }

    /// <summary>
    /// A grid row. Position is its place in the grid (what SelectedItems.Add takes); RowIndex is the
    /// index of its record in the bound list (DataTable.Rows).
    /// </summary>
    public class GridEXRow
    {
        private readonly GridEX owner_;
        private readonly DataGridViewRow row_;

        internal GridEXRow(GridEX owner, DataGridViewRow row)
        {
            owner_ = owner;
            row_ = row;
        }

        internal DataGridViewRow GridRow { get { return row_; } }

        public int Position { get { return row_.Index; } }

        public int RowIndex
        {
            get
            {
                DataRowView view = row_.DataBoundItem as DataRowView;
                if (view != null)
                    return view.Row.Table.Rows.IndexOf(view.Row);
                return row_.Index;
            }
        }

        public object DataRow { get { return row_.DataBoundItem; } }
        public GridEXCellCollection Cells { get { return new GridEXCellCollection(this, owner_.RootTable.Columns); } }
    }

    public class GridEXSelectedItem
    {
        private readonly GridEXRow row_;

        internal GridEXSelectedItem(GridEXRow row) { row_ = row; }

        public int Position { get { return row_.Position; } }
        public GridEXRow GetRow() { return row_; }
    }

    /// <summary>The selected rows, in grid order.</summary>
    public class GridEXSelectedItemCollection : IEnumerable
    {
        private readonly GridEX owner_;

        internal GridEXSelectedItemCollection(GridEX owner) { owner_ = owner; }

        private List<GridEXSelectedItem> items()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow r in owner_.Grid.SelectedRows)
                rows.Add(r);
            rows.Sort(delegate(DataGridViewRow a, DataGridViewRow b) { return a.Index.CompareTo(b.Index); });
            List<GridEXSelectedItem> list = new List<GridEXSelectedItem>();
            foreach (DataGridViewRow r in rows)
                list.Add(new GridEXSelectedItem(new GridEXRow(owner_, r)));
            return list;
        }

        public int Count { get { return owner_.Grid.SelectedRows.Count; } }
        public GridEXSelectedItem this[int index] { get { return items()[index]; } }

        public void Clear() { owner_.Grid.ClearSelection(); }

        /// <summary>Selects the row at that grid position (throws when there is none).</summary>
        public void Add(int position)
        {
            DataGridView grid = owner_.Grid;
            if (position < 0 || position >= grid.Rows.Count)
                throw new ArgumentOutOfRangeException("position");
            if (grid.MultiSelect == false)
                grid.ClearSelection();
            grid.Rows[position].Selected = true;
        }

        public IEnumerator GetEnumerator() { return items().GetEnumerator(); }
    }

    public class RowActionEventArgs : EventArgs
    {
        private readonly GridEXRow row_;

        public RowActionEventArgs(GridEXRow row) { row_ = row; }

        public GridEXRow Row { get { return row_; } }
    }

    public delegate void RowActionEventHandler(object sender, RowActionEventArgs e);

    /// <summary>The grid: a control hosting a read-only, full-row-select DataGridView.</summary>
    public class GridEX : UserControl, ISupportInitialize
    {
        private readonly DataGridView grid_;
        private readonly GridEXTable rootTable_;
        private readonly GridEXSelectedItemCollection selected_;
        private readonly GridEXFormatStyle focusCellFormatStyle_ = new GridEXFormatStyle();
        private readonly EditorsControlStyle editorsControlStyle_ = new EditorsControlStyle();
        private object dataSource_;
        private InheritableBoolean allowEdit_ = InheritableBoolean.Default;
        private bool alternatingColors_;
        private CellToolTip cellToolTip_ = CellToolTip.TruncatedText;
        private bool columnAutoResize_;
        private bool groupByBoxVisible_ = true;
        private InheritableBoolean hideColumnsWhenGrouped_ = InheritableBoolean.Default;
        private HideSelection hideSelection_ = HideSelection.Highlight;
        private SelectionMode selectionMode_ = SelectionMode.SingleSelection;
        private VisualStyle visualStyle_ = VisualStyle.Standard;
        // Set while RetrieveStructure rebuilds the columns; SelectionChanged is not raised meanwhile.
        private bool retrieving_;

        public event RowActionEventHandler RowDoubleClick;
        public event EventHandler SelectionChanged;

        public GridEX()
        {
            grid_ = new DataGridView();
            grid_.Dock = DockStyle.Fill;
            grid_.AutoGenerateColumns = false;
            grid_.AllowUserToAddRows = false;
            grid_.AllowUserToDeleteRows = false;
            grid_.ReadOnly = true;
            grid_.RowHeadersVisible = false;
            grid_.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid_.MultiSelect = false;
            // The grid binds even before the control is placed on a form.
            grid_.BindingContext = new BindingContext();
            grid_.SelectionChanged += delegate(object s, EventArgs e) { if (SelectionChanged != null && !retrieving_) SelectionChanged(this, e); };
            grid_.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && RowDoubleClick != null)
                    RowDoubleClick(this, new RowActionEventArgs(new GridEXRow(this, grid_.Rows[e.RowIndex])));
            };
            grid_.CellFormatting += new DataGridViewCellFormattingEventHandler(grid_CellFormatting);
            rootTable_ = new GridEXTable(this);
            selected_ = new GridEXSelectedItemCollection(this);
            Controls.Add(grid_);
        }

        internal DataGridView Grid { get { return grid_; } }

        internal void Repaint() { grid_.Invalidate(); }

        public object DataSource
        {
            get { return dataSource_; }
            set
            {
                dataSource_ = value;
                grid_.DataSource = value;
            }
        }

        /// <summary>Makes one column per data column of the bound table, keyed by the column name.</summary>
        public void RetrieveStructure()
        {
            retrieving_ = true;
            try
            {
                grid_.Columns.Clear();
                rootTable_.Columns.Clear();
                rootTable_.FormatConditions.Clear();
                DataTable table = dataSource_ as DataTable;
                if (table == null && dataSource_ is DataView)
                    table = ((DataView)dataSource_).Table;
                if (table == null)
                    return;
                foreach (DataColumn dc in table.Columns)
                {
                    DataGridViewColumn c = dc.DataType == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    c.DataPropertyName = dc.ColumnName;
                    c.Name = dc.ColumnName;
                    c.HeaderText = dc.Caption;
                    c.SortMode = DataGridViewColumnSortMode.NotSortable;
                    grid_.Columns.Add(c);
                    rootTable_.Columns.Add(new GridEXColumn(c));
                }
            }
            finally
            {
                retrieving_ = false;
            }
            applyColumnAutoResize();
        }

        public GridEXTable RootTable { get { return rootTable_; } }
        public GridEXSelectedItemCollection SelectedItems { get { return selected_; } }

        public GridEXRow[] GetRows()
        {
            GridEXRow[] rows = new GridEXRow[grid_.Rows.Count];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = new GridEXRow(this, grid_.Rows[i]);
            return rows;
        }

        public InheritableBoolean AllowEdit
        {
            get { return allowEdit_; }
            set { allowEdit_ = value; grid_.ReadOnly = value != InheritableBoolean.True; }
        }

        public bool AlternatingColors
        {
            get { return alternatingColors_; }
            set
            {
                alternatingColors_ = value;
                grid_.AlternatingRowsDefaultCellStyle.BackColor = value ? Color.FromArgb(240, 240, 240) : Color.Empty;
            }
        }

        public CellToolTip CellToolTip
        {
            get { return cellToolTip_; }
            // Header, Show and TruncatedText all just turn on ShowCellToolTips here. With no
            // ToolTipText set on a cell, the DataGridView shows a cell's value only when it is
            // truncated, so all three act like TruncatedText. In the Janus grid, each value picks
            // its own kind of tool tip.
            set { cellToolTip_ = value; grid_.ShowCellToolTips = value != CellToolTip.NoToolTip; }
        }

        public bool ColumnAutoResize
        {
            get { return columnAutoResize_; }
            set { columnAutoResize_ = value; applyColumnAutoResize(); }
        }

        private void applyColumnAutoResize()
        {
            grid_.AutoSizeColumnsMode = columnAutoResize_ ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }

        public GridEXFormatStyle FocusCellFormatStyle { get { return focusCellFormatStyle_; } }
        public EditorsControlStyle EditorsControlStyle { get { return editorsControlStyle_; } }
        /// <summary>
        /// These four settings are only stored and never reach the DataGridView, so no group-by box
        /// appears whatever GroupByBoxVisible says, unlike the Janus grid, which shows its group-by
        /// box when GroupByBoxVisible is true.
        /// </summary>
        public bool GroupByBoxVisible { get { return groupByBoxVisible_; } set { groupByBoxVisible_ = value; } }
        public InheritableBoolean HideColumnsWhenGrouped { get { return hideColumnsWhenGrouped_; } set { hideColumnsWhenGrouped_ = value; } }
        public HideSelection HideSelection { get { return hideSelection_; } set { hideSelection_ = value; } }
        public VisualStyle VisualStyle { get { return visualStyle_; } set { visualStyle_ = value; } }

        public SelectionMode SelectionMode
        {
            get { return selectionMode_; }
            set { selectionMode_ = value; grid_.MultiSelect = value == SelectionMode.MultipleSelection; }
        }

        /// <summary>Applies the format conditions a row matches (several can apply to one row).</summary>
        private void grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || rootTable_.FormatConditions.Count == 0)
                return;
            DataGridViewRow row = grid_.Rows[e.RowIndex];
            FontStyle style = FontStyle.Regular;
            bool styled = false;
            foreach (GridEXFormatCondition fc in rootTable_.FormatConditions)
            {
                if (fc.Column == null || fc.Column.Column.DataGridView != grid_)
                    continue;
                if (!fc.Matches(row.Cells[fc.Column.Column.Index].Value))
                    continue;
                GridEXFormatStyle fs = fc.FormatStyle;
                if (fs.FontBold == TriState.True) { style |= FontStyle.Bold; styled = true; }
                if (fs.FontItalic == TriState.True) { style |= FontStyle.Italic; styled = true; }
                if (!fs.ForeColor.IsEmpty)
                    e.CellStyle.ForeColor = fs.ForeColor;
                if (!fs.BackColor.IsEmpty)
                    e.CellStyle.BackColor = fs.BackColor;
            }
            if (styled)
                e.CellStyle.Font = new Font(e.CellStyle.Font ?? grid_.Font, style);
        }

        /// <summary>Writes the column layout (key, visibility, width, order) as XML.</summary>
        public void SaveLayoutFile(Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.CloseOutput = false;
            using (XmlWriter w = XmlWriter.Create(stream, settings))
            {
                w.WriteStartElement("GridEXLayout");
                foreach (GridEXColumn c in rootTable_.Columns)
                {
                    w.WriteStartElement("Column");
                    w.WriteAttributeString("Key", c.Key);
                    w.WriteAttributeString("Visible", c.Visible ? "true" : "false");
                    w.WriteAttributeString("Width", c.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteAttributeString("Position", c.Column.DisplayIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        /// <summary>Applies a layout written by SaveLayoutFile to the columns of the same keys.</summary>
        public void LoadLayoutFile(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlElement e in doc.SelectNodes("/GridEXLayout/Column"))
            {
                GridEXColumn c = rootTable_.Columns[e.GetAttribute("Key")];
                if (c == null)
                    continue;
                c.Visible = e.GetAttribute("Visible") != "false";
                int n;
                if (int.TryParse(e.GetAttribute("Width"), out n) && n > 0)
                    c.Width = n;
                if (int.TryParse(e.GetAttribute("Position"), out n) && n >= 0 && n < grid_.Columns.Count)
                    c.Column.DisplayIndex = n;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
