/*
 * Event data for transcriber table selections: an array of object ids, which stays null when the
 * parameterless constructor is used.
 */
using System;

namespace SyteLio.DataView
{
	/// <summary>
	/// Summary description for TranscriberTableViewEventArgs.
	/// </summary>
	public class TranscriberTableViewEventArgs : EventArgs
	{
		private ObjectId[] oids_;

		public TranscriberTableViewEventArgs()
		{
		}

		public TranscriberTableViewEventArgs(ObjectId[] oids)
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
