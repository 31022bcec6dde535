using System;
using System.Collections;
using System.Data;

namespace SyteLio.DataView
{
	/// <summary>
	/// AuthorTable's twin for related entities: a DataTable with the flag columns New, Modified and
	/// Deleted, Name, ID and the entity's Object ID (in ObjectIdTools.toString form), the
	/// per-column visibility, and the row a RelatedEntityTableView last had selected.
	/// </summary>
	public class RelatedEntityTable : DataTable
	{
		public static string MODIFIED = "Modified";
		public static string NEW = "New";
		public static string DELETED = "Deleted";
		public static string NAME = "Name";
		public static string ID = "ID";
		public static string OID = "Object ID";

		public static string[] columnNames = new string[] { NEW, DELETED, MODIFIED, NAME, ID, OID };

		private int selected_;
		private Hashtable columnVisiblilty_ = new Hashtable();

		public RelatedEntityTable() : base()
		{
			Columns.Add(NEW, typeof(bool));
			Columns.Add(MODIFIED, typeof(bool));
			Columns.Add(DELETED, typeof(bool));
			Columns.Add(ID, typeof(string));
			Columns.Add(NAME, typeof(string));
			Columns.Add(OID, typeof(string));
			PrimaryKey = new DataColumn[1] { Columns[OID] };
			columnVisiblilty_.Add(NEW, true);
			columnVisiblilty_.Add(MODIFIED, true);
			columnVisiblilty_.Add(DELETED, true);
			columnVisiblilty_.Add(NAME, true);
			columnVisiblilty_.Add(ID, true);
			columnVisiblilty_.Add(OID, false);
		}

		/// <summary>
		/// The row last selected in a view of this table.
		/// </summary>
		public int selectedRow
		{
			get { return selected_; }
			set { selected_ = value; }
		}

		public bool GetColumnVisible(string columnName)
		{
			return (bool)columnVisiblilty_[columnName];
		}

		public void SetColumnVisible(string columnName, bool visible)
		{
			columnVisiblilty_[columnName] = visible;
		}
	}
}
