/*
 * Event data for author table selections: it carries an array of object ids, and the parameterless
 * constructor leaves OIDs null.
 */
using System;

namespace SyteLio.DataView
{
	/// <summary>
	/// Summary description for AuthorTableViewEventArgs.
	/// </summary>
	public class AuthorTableViewEventArgs : EventArgs
	{
		private ObjectId[] oids_;
		public AuthorTableViewEventArgs()
		{
		}
		public AuthorTableViewEventArgs(ObjectId[] oids)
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
