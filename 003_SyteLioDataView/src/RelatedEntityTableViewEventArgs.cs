using System;

namespace SyteLio.DataView
{
	/// <summary>
	/// Carries the ids of the related entities selected in a RelatedEntityTableView.
	/// </summary>
	public class RelatedEntityTableViewEventArgs : EventArgs
	{
		private ObjectId[] oids_;
		/// <summary>
		/// Leaves OIDs null; handlers must test for null before reading the ids.
		/// </summary>
		public RelatedEntityTableViewEventArgs()
		{
		}
		public RelatedEntityTableViewEventArgs(ObjectId[] oids)
		{
			oids_ = oids;
		}
		public ObjectId[] OIDs
		{
			get
			{
				return oids_;
			}
		}
	}
}
