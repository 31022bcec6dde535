/*
 * Event data holding an optional array of object ids. The parameterless constructor leaves OIDs
 * null, and the array reference is stored as passed.
 */
using System;
using System.Data;
using SyteLio.ErrorReporting;
using SyteLio.ServerAccess;

namespace SyteLio.DataView
{
	public class AccountTableViewEventArgs : EventArgs {
		private ObjectId[] oids_ = null;
		public AccountTableViewEventArgs() {
		}
		
		public AccountTableViewEventArgs(ObjectId[] oids)  {
			this.oids_ = oids;
		}
		
		public ObjectId[] OIDs {
			get {
				return this.oids_;
			}
		}
	}
}
