/*
 * Event data for a transcriber-set tree action: one object id and whether it came from a double
 * click, both fixed at construction and exposed read-only.
 */
using System;

namespace SyteLio.DataView
{
	/// <summary>
	/// Summary description for TranscriberSetTreeEventArgs.
	/// </summary>
	public class TranscriberSetTreeEventArgs : EventArgs
	{
		private ObjectId oid_;
		private bool doubleClick_;

		public TranscriberSetTreeEventArgs(ObjectId oid, bool doubleClick)
		{
			oid_ = oid;
			doubleClick_ = doubleClick;
		}

		public ObjectId oid
		{
			get
			{
				return oid_;
			}
		}

		public bool DoubleClick
		{
			get
			{
				return doubleClick_;
			}
		}
	}
}
