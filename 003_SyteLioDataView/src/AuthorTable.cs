using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EvnoRex.Controls;
using SyteLio.ErrorReporting;
using SyteLio.ServerAccess;

namespace SyteLio.DataView
{
	/// <summary>
	/// Maintains a list of client-selected authors along with the cache of local
	/// changes for commit to server.
	/// </summary>
	public class AuthorTable : DataTable
	{

		//#region delegates
		/// <summary>
		/// Delegate for AuthorCreated event handler.
		/// </summary>
		[Serializable()]
		public delegate void AuthorCreatedEventHandler(object sender,AuthorTableEventArgs e);
		/// <summary>
		/// Delegate for AuthorDeleted event handler.
		/// </summary>
		[Serializable()]
		public delegate void AuthorDeletedEventHandler(object sender,AuthorTableEventArgs e);
		/// <summary>
		/// Delegate for AuthorModified event handler.
		/// </summary>
		[Serializable()]
		public delegate void AuthorModifiedEventHandler(object sender,AuthorTableEventArgs e);
		//#endregion

		//#region event handling

		/// <summary>
        /// Event that is fired when a new author is created.
        /// </summary>
		/// <remarks>
		/// NOTE: since this event may be handled on a different thread than is
        /// currently executing, the normal pattern of testing for a non-null 
        /// reference on the event prior to invoking is not reliable.  If this
        /// class is made multithread safe, this pattern will need to be 
        /// abandoned.
		/// </remarks>
		public event AuthorCreatedEventHandler AuthorCreated;
		protected virtual void OnAuthorCreated(AuthorTableEventArgs e)
		{
			if (AuthorCreated != null)
				AuthorCreated(this,e);
		}

		/// <summary>
        /// Event that is fired when an author is deleted.
        /// </summary>
        /// <remarks>
        /// NOTE: since this event may be handled on a different thread than is
        /// currently executing, the normal pattern of testing for a non-null 
        /// reference on the event prior to invoking is not reliable.  If this
        /// class is made multithread safe, this pattern will need to be 
        /// abandoned.
        /// </remarks>
        public event AuthorDeletedEventHandler AuthorDeleted;
		protected virtual void OnAuthorDeleted(AuthorTableEventArgs e)
		{
			if (AuthorDeleted != null)
				AuthorDeleted(this,e);
		}

		/// <summary>
        /// Event that is fired when an author is modified.
        /// </summary>
        /// <remarks>
        /// NOTE: since this event may be handled on a different thread than is
        /// currently executing, the normal pattern of testing for a non-null 
        /// reference on the event prior to invoking is not reliable.  If this
        /// class is made multithread safe, this pattern will need to be 
        /// abandoned.
        /// </remarks>
        public event AuthorModifiedEventHandler AuthorModified;
		protected virtual void OnAuthorModified(AuthorTableEventArgs e)
		{
			if (AuthorModified != null)
				AuthorModified(this,e);
		}
		//#endregion

		//#region properties
		public static string MODIFIED = "Modified";
		public static string NEW = "New";
		public static string DELETED = "Deleted";
		public static string NAME = "Name";
		public static string ID = "ID";
		public static string QSCORE = "Q Score";
		public static string STATUS = "Status";
		public static string OID = "Object ID";

		public static string[] columnNames = new string[] { NEW, DELETED, MODIFIED, NAME, ID, QSCORE, STATUS, OID };

		private int selected_;
		private bool committing;
		private ObjectId serviceOId_;

		// Maintain column visibilities across multiple build events
		private System.Collections.Hashtable columnVisiblilty_ = new System.Collections.Hashtable();
		private Hashtable backupTableContent_ = new Hashtable();
		private Hashtable statusCache = new Hashtable();
		private Hashtable eidCache = new Hashtable();
		private Hashtable modifiedCache = new Hashtable();
		private Hashtable newCache = new Hashtable();
		private Hashtable deleteCache = new Hashtable();

		/// <summary>
		/// Get the status cache for purposes of looking up if the entry has been changed.
		/// </summary>
		public Hashtable StatusCache { get { return statusCache; } }

		/// <summary>
		/// Get the external id cache for purposes of looking up if the entry has been changed.
		/// </summary>
		public Hashtable ExternalIdCache { get { return eidCache; } }

		/// <summary>
		/// Get the cache of new author information for purposes of looking up any changes.
		/// </summary>
		public Hashtable NewCache { get { return newCache; } }

		/// <summary>
		/// Get the cache of modified author information for purposes of looking up any changes.
		/// </summary>
		public Hashtable ModifiedCache { get { return modifiedCache; } }

		/// <summary>
		/// Get the cache of author's to be deleted for purposes of looking up any changes.
		/// </summary>
		public Hashtable DeleteCache { get { return deleteCache; } }

		/// <summary>
		/// Get/set the ObjectId for the current Author Service.
		/// </summary>
		public ObjectId ServiceOId
		{
			get { return serviceOId_; }
			// Setting the service rebuilds the table, and does nothing at all while a commit is
			// running.
			set { BuildTable(value); }
		}
		/// <summary>
		/// Get/set the currently selected row
		/// </summary>
		public int selectedRow
		{
			get { return selected_; }
			set { selected_ = value; }
		}
		//#endregion

		//#region constructors
		/// <summary>
        /// Constructor.  This table is linked to the Author Service oid specified 
        /// and will maintain its contents accordingly.
        /// </summary>
        /// <param name="serviceId">An initial ObjectId for the Author Service to maintain in
        /// the table</param>
		public AuthorTable(ObjectId serviceId):base()
		{
			serviceOId_ = serviceId;
			initTableStructure();
			// The first build is a full one, which also clears every cache.
			BuildTable(false);
		}
		/// <summary>
		/// Constructor.  This table is linked to no Author Service oid.
        /// <p>
        /// Set the AuthorServiceCache after initializing the constructor to add services.
        /// </p>
		/// </summary>
		public AuthorTable():base()
		{
			serviceOId_ = null;
			initTableStructure();
		}
		//#endregion

		/// <summary>
		/// Clear entire AuthorTable.
		/// Modifies base DataTable Clear method.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
			if (currentTableContent_ != null)
			{
				currentTableContent_.Clear();
			}
		} // end Clear method.
		/// <summary>
		/// Gets the visibility flag for a specified columnName.
		/// </summary>
		/// <param name="columnName">The name of the column to look up.</param>
		/// <returns>true if visible</returns>
		public bool GetColumnVisible(string columnName)
		{
			// Throws for a name that was never registered, since unboxing a null entry fails.
			return (bool)columnVisiblilty_[columnName];
		}

		/// <summary> Sets the visibility flag for a specified columnName. </summary>
		/// <param name="columnName">The name of the column.</param>
		/// <param name="visible">The new visibility for the column.</param>
		public void SetColumnVisible(string columnName,bool visible)
		{
			if (visible !=(bool)columnVisiblilty_[columnName])
				columnVisiblilty_[columnName] = visible;
		}

		/// <summary>
		/// Initialize the table structure to accept author data.
		/// </summary>
		private void initTableStructure()
		{
			Columns.Add(NEW, Type.GetType("System.Boolean"));
			Columns.Add(MODIFIED, Type.GetType("System.Boolean"));
			Columns.Add(DELETED, Type.GetType("System.Boolean"));
			Columns.Add(ID, Type.GetType("System.String"));
			Columns.Add(QSCORE, Type.GetType("System.String"));
			Columns.Add(STATUS, Type.GetType("System.String"));
			Columns.Add(NAME, Type.GetType("System.String"));
			Columns.Add(OID, Type.GetType("System.String"));
			PrimaryKey = new DataColumn[1] { Columns[OID] };
			columnVisiblilty_.Add(NEW,true);
			columnVisiblilty_.Add(MODIFIED,true);
			columnVisiblilty_.Add(DELETED,true);
			columnVisiblilty_.Add(NAME,true);
			columnVisiblilty_.Add(ID,true);
			columnVisiblilty_.Add(QSCORE,true);
			columnVisiblilty_.Add(STATUS,true);
			columnVisiblilty_.Add(OID,false);
		}
		/// <summary>
		/// Clear the local caches for status, new authors, deleted authors,
		/// authors modifications and external id changes.
		/// </summary>
		private void clearCache()
		{
			modifiedCache.Clear();
			statusCache.Clear();
			newCache.Clear();
			deleteCache.Clear();
			eidCache.Clear();
		}

		/// <summary>
		/// Look in the local cache of authors to find one with a matching external
		/// id.
		/// </summary>
		/// <param name="id">The external id of the author to find.</param>
		/// <returns>A reference to the AuthorProfile</returns>
		public AuthorProfile getAuthorFromCache(string id)
		{
			// Keys in every cache are the author's original external id; eidCache maps that
			// original id to the pending new one.
			if (modifiedCache.Contains(id))
			{
				AuthorProfile ap = (AuthorProfile)modifiedCache[id];
				if (eidCache.ContainsKey(ap.externalId))
					ap = withPendingId(ap, (string)eidCache[ap.externalId]);
				return ap;
			}
			if (newCache.Contains(id))
				return (AuthorProfile)newCache[id];
			if (deleteCache.Contains(id))
				return (AuthorProfile)deleteCache[id];
			return null;
		}
		/// <summary>
		/// A copy of a staged profile that carries the pending new external id, so that the cached
		/// profile keeps the original id its entries are keyed by.
		/// </summary>
		private AuthorProfile withPendingId(AuthorProfile ap, string newId)
		{
			AuthorProfile shown = new AuthorProfile();
			shown.objectId = ap.objectId;
			shown.name = ap.name;
			shown.externalId = newId;
			return shown;
		}
		/// <summary>
		/// Adds an author's new status setting to the status cache which authors have
		/// been modified.
		/// </summary>
		/// <param name="externalId">The external id of the author to modify the
		/// cache for.</param>
		/// <param name="newStatus">The new status to reflect in the cache.</param>
		public void addToStatusCache(string externalId,int newStatus)
		{
			if (statusCache.Contains(externalId))
				statusCache.Remove(externalId);
			statusCache.Add(externalId,newStatus);
			// A status or profile change clears any pending delete, so staging an edit cancels a
			// delete of the same author.
			if (deleteCache.Contains(externalId))
				deleteCache.Remove(externalId);
		}
		/// <summary>
		/// Adds an author's new external id setting to the cache of authors which
		/// authors have been modified.
		/// </summary>
		/// <param name="oldEid">The author's old external id (to find the
		/// author).</param>
		/// <param name="newEid">The author's new external id (the change).</param>
		public void addToEidCache(string oldEid,string newEid)
		{
			if (eidCache.ContainsKey(oldEid))
			{
				eidCache[oldEid] = newEid;
				return;
			}
			eidCache.Add(oldEid,newEid);
		}
		/// <summary>
		/// Remove an author's new external id setting in the cache of authors which
		/// authors have been modified.
		/// </summary>
		/// <param name="oldEid">The author's old external id (to find the
		/// author).</param>
		private void RemoveFromEidCache(string oldEid)
		{
			if (eidCache.Contains(oldEid))
				eidCache.Remove(oldEid);
		}

		/// <summary>
		/// Removes an author's new status setting in the cache of authors which authors
		/// have been modified.
		/// </summary>
		/// <param name="externalId">The author's external id (to find the status
		/// setting for the author).</param>
		private void RemoveFromStatusCache(string externalId)
		{
			if (statusCache.Contains(externalId))
				statusCache.Remove(externalId);
		}
		/// <summary>
		/// Adds an author information change to the cache of authors which
		/// authors have been modified.
		/// </summary>
		/// <param name="ap">The author's new profile information.</param>
		private void addToModifiedCache(AuthorProfile ap)
		{
			if (modifiedCache.Contains(ap.externalId))
				modifiedCache.Remove(ap.externalId);
			modifiedCache.Add(ap.externalId,ap);
			if (deleteCache.Contains(ap.externalId))
				deleteCache.Remove(ap.externalId);
		}

		/// <summary>
		/// Removes an author information change in the cache of authors which authors
		/// have been modified.
		/// </summary>
		/// <param name="ap">The author's new profile information (to match since it
		/// uses the external id).</param>
		private void RemoveFromModifiedCache(AuthorProfile ap)
		{
			if (modifiedCache.Contains(ap.externalId))
				modifiedCache.Remove(ap.externalId);
			// Dropping the modified entry also drops a pending id change for the same author.
			RemoveFromEidCache(ap.externalId);
		}

		/// <summary>
		/// Adds a new author profile to the cache.
		/// </summary>
		/// <param name="ap">The new author's profile information.</param>
		private void addToNewCache(AuthorProfile ap)
		{
			if (newCache.Contains(ap.externalId))
				newCache.Remove(ap.externalId);
			newCache.Add(ap.externalId,ap);
		}
		/// <summary>
		/// Adds a profile to the cache of authors to be deleted.
		/// </summary>
		/// <param name="ap">The author's profile information.</param>
		private void addToDeleteCache(AuthorProfile ap)
		{
			if (deleteCache.Contains(ap.externalId))
				deleteCache.Remove(ap.externalId);
			deleteCache.Add(ap.externalId,ap);
		}
		/// <summary>
		/// Removes an author to the cache of authors to be deleted.
		/// </summary>
		/// <param name="ap">The author profile information (primarily to use the
		/// external id).</param>
		private void RemoveFromDeleteCache(AuthorProfile ap)
		{
			if (deleteCache.Contains(ap.externalId))
				deleteCache.Remove(ap.externalId);
		}
		/// <summary>
		/// Returns whether or not the local change cache is updated.
		/// </summary>
		/// <returns>True if there are updates to commit in the local cache.</returns>
		public Boolean hasUpdates()
		{
			// Reporting no updates during a commit keeps callers from treating the half-emptied
			// caches as work still to do.
			if (committing)
				return false;

			if (newCache.Count > 0)
				return true;
			if (modifiedCache.Count > 0)
				return true;
			if (deleteCache.Count > 0)
				return true;
			if (statusCache.Count > 0)
				return true;
			if (eidCache.Count > 0)
				return true;

			return false;
		}
		/// <summary>
		/// Determines if a profile is in the local cache marked as deleted.
		/// </summary>
		/// <param name="ap">An author profile.</param>
		/// <returns>True if the author is in the delete cache.</returns>
		public Boolean isDeleted(AuthorProfile ap)
		{
			if (deleteCache.Contains(ap.externalId))
				return true;
			return false;
		}
		/// <summary>
		/// Determines if a profile is in the local cache marked as new.
		/// </summary>
		/// <param name="ap">An author profile.</param>
		/// <returns>True if the author is in the new cache.</returns>
		public Boolean isNew(AuthorProfile ap)
		{
			if (newCache.Contains(ap.externalId))
				return true;
			return false;
		}
		/// <summary>
		/// Determines if a profile is in the local cache marked as new.
		/// </summary>
		/// <param name="id">The id of an author profile to lookup.</param>
		/// <returns>True if there is an a new author with that id.</returns>
		public Boolean isNew(string id)
		{
			if (newCache.Contains(id))
				return true;
			return false;
		}
		/// <summary>
		/// Determines if a profile is in the local cache marked as modified (or
		/// just has a change in the status setting or the eid cache is changed).
		/// </summary>
		/// <param name="ap">An author profile.</param>
		/// <returns>True if the author is in the modified or status cache.</returns>
		public Boolean isModified(AuthorProfile ap)
		{
			if (modifiedCache.Contains(ap.externalId))
				return true;
			if (statusCache.Contains(ap.externalId))
				return true;
			if (eidCache.Contains(ap.externalId))
				return true;
			return false;
		}
		/// <summary>
		/// Stage a change to an author's status in the local caches.
		/// </summary>
		/// <param name="externalId">The external id of an author profile.</param>
		/// <param name="status">The new status to stage.</param>
		public void cacheStatusChange(string externalId,int status)
		{
			// containsID returns -1 for an id that is not in the table; nothing is staged then.
			int row = containsID(externalId);
			// A row built from the older listing has an empty status, so the current status is
			// fetched from the server first; if that fails the row stays empty and the comparison
			// below treats any new status as a change.
			if (row != -1 && (Rows[row][AuthorTable.STATUS] == null || (string)Rows[row][AuthorTable.STATUS] == ""))
			{
				try
				{
					AuthorServiceCache authorService = ServerAccessConfigDialog.getSingleton().getServerAccess().getAuthorService();
					int authorStatus = authorService.getAuthorControl().getAuthorStatus(ObjectIdTools.construct((string)Rows[row][AuthorTable.OID]));
					Rows[row][AuthorTable.STATUS] = getStatusName(authorStatus);
				}
				catch (Exception)
				{}
			}
			// Only make changes if the new status is different.
			if (row != -1 && (string)Rows[row][AuthorTable.STATUS] != getStatusName(status))
			{
				Rows[row][AuthorTable.STATUS] = getStatusName(status);
				// only set the modified changed flag when changing the status on a pre-existing author
				if (!(bool)Rows[row][AuthorTable.NEW])
					Rows[row][AuthorTable.MODIFIED] = true;
				addToStatusCache(externalId,status);
			}
		}

		/// <summary>
		/// Removes a staged change to delete an existing author.
		/// </summary>
		/// <param name="ap">The author profile of an existing author.</param>
		public void cacheUndelete(AuthorProfile ap)
		{
			if (!deleteCache.Contains(ap.externalId))
				return;
			int row = containsID(ap.externalId);
			if (row != -1)
			{
				Rows[row][DELETED] = false;
				RemoveFromDeleteCache(ap);
			}
		}
		/// <summary>
		/// Stages a change to delete an existing author.
		/// </summary>
		/// <param name="ap">The author profile of an existing author.</param>
		public void cacheDelete(AuthorProfile ap)
		{
			if (deleteCache.Contains(ap.externalId))
				return;
			int row = containsID(ap.externalId);
			if (row != -1)
			{
				Rows[row][DELETED] = true;
				if (newCache.Contains(ap.externalId))
				{
					newCache.Remove(ap.externalId);
					// An author that exists only locally is dropped outright, since there is
					// nothing on the server to delete.
					statusCache.Remove(ap.externalId);
					Rows.RemoveAt(row);
				}
				else
					addToDeleteCache(ap);
			}
		}
		/// <summary>
		/// Stages a change to an existing author's profile (or adds a new author).
		/// </summary>
		/// <param name="ap">The author profile of an existing author.</param>
		public void cacheEdit(AuthorProfile ap)
		{
			int row = containsID(ap.externalId);

			// Three cases follow: an existing server author is staged as modified, a pending new
			// author has its row refreshed, and an unknown id gets a new row.
			if (row != -1 && !newCache.Contains(ap.externalId))
			{
				addToModifiedCache(ap);
				Rows[row][MODIFIED] = true;
				Rows[row][DELETED] = false;
				Rows[row][NAME] = getName(ap);
				if (eidCache.ContainsKey(ap.externalId))
					Rows[row][ID] = (string)eidCache[ap.externalId];
				else
					Rows[row][ID] = ap.externalId;
				return;
			} else
				if (newCache.Contains(ap.externalId))
			{
				Rows[row][NAME] = getName(ap);
				if (eidCache.ContainsKey(ap.externalId))
					Rows[row][ID] = (string)eidCache[ap.externalId];
				else
					Rows[row][ID] = ap.externalId;
			}
			else
			{
				DataRow dr = NewRow();
				dr[MODIFIED] = false;
				dr[NEW] = true;
				dr[DELETED] = false;
				dr[NAME] = getName(ap);
				if (eidCache.ContainsKey(ap.externalId))
					dr[ID] = (string)eidCache[ap.externalId];
				else
					dr[ID] = ap.externalId;
				dr[OID] = ObjectIdTools.toString(ap.objectId);
				dr[STATUS] = "Training Enabled";
				// A new author has no score yet, so it starts at "0.000".
				dr[QSCORE] = "0.000";
				Rows.Add(dr);
			}
			// Reached for the pending-new and brand-new cases; the existing-author branch returns
			// before this.
			addToNewCache(ap);
		}

		/// <summary>
		/// Discard all changes that are in the caches.
		/// </summary>
		/// <param name="ap">The author profile whose changes are to be discarded.</param>
		public void discardChanges(AuthorProfile ap)
		{
			int row = containsID(ap.externalId);
			// Pending new authors are skipped; they are removed through cacheDelete instead.
			if (row != -1 && !isNew(ap))
			{
				if (deleteCache.Contains(ap.externalId))
				{
					Rows[row][DELETED] = false;
					RemoveFromDeleteCache(ap);
				}
				if (modifiedCache.Contains(ap.externalId))
				{
					Rows[row][MODIFIED] = false;
					Rows[row][NAME] = getAuthorNameFromBackup(ap);
					RemoveFromModifiedCache(ap);
				}
				if (statusCache.Contains(ap.externalId))
				{
					Rows[row][MODIFIED] = false;
					Rows[row][STATUS] = getAuthorStatusFromBackup(ap);
					RemoveFromStatusCache(ap.externalId);
				}
				if (eidCache.Contains(ap.externalId))
				{
					Rows[row][MODIFIED] = false;
					// The displayed id goes back to the original id, which is the key every cache
					// uses.
					Rows[row][ID] = ap.externalId;
					RemoveFromEidCache(ap.externalId);
				}
			}
		}

		/// <summary>
		/// Returns the name to an author to restore from the backup author's table.
		/// </summary>
		/// <param name="ap">The author profile whose name is to be retrieved.</param>
		/// <returns>The author's name, null if not in the backup table.</returns>
		private string getAuthorNameFromBackup(AuthorProfile ap)
		{
			string key = ObjectIdTools.toString(ap.objectId);
			if (backupTableContent_.Contains(key))
			{
				return (string)((DataRow)backupTableContent_[key])[NAME];
			}
			return null;
		}
		/// <summary>
		/// Returns the status to an author to restore from the backup author's table.
		/// </summary>
		/// <param name="ap">The author profile whose status is to be retrieved.</param>
		/// <returns>The author's status (trained/not trained), null if not in the
		/// backup table.</returns>
		private string getAuthorStatusFromBackup(AuthorProfile ap)
		{
			string key = ObjectIdTools.toString(ap.objectId);
			if (backupTableContent_.Contains(key))
			{
				return (string)((DataRow)backupTableContent_[key])[STATUS];
			}
			return null;
		}
		/// <summary>
		/// Make a deep copy of a hashtable of profiles
		/// </summary>
		/// <param name="table1">The table of rows to copy.</param>
		/// <returns>A table holding copies of the rows.</returns>
		private Hashtable HashtableDeepCopy(Hashtable table1)
		{
			Hashtable copy = new Hashtable();
			foreach (DictionaryEntry de in table1)
			{
				object key = de.Key;
				// Copies are built with NewRow but never added to Rows, so they keep the server
				// values while the live rows change.
				DataRow dr = NewRow();
				foreach (string column in columnNames)
					dr[column] = ((DataRow)de.Value)[column];
				copy.Add(key, dr);
			}
			return copy;
		}
		/// <summary>
		/// Commit all local cached changes to the server.
		/// </summary>
		public void commitChanges()
		{
			// The service is got first, so a failed server access leaves neither the flag below set
			// nor a progress form open.
			AuthorServiceCache authServ = ServerAccessConfigDialog.getSingleton().getServerAccess().getAuthorService();
			// While this flag is set, hasUpdates reports nothing and BuildTable(ObjectId) returns
			// at once, which keeps event handlers from rebuilding the table in the middle of a
			// commit.
			committing = true;
			// The progress maximum counts only new, modified and deleted entries, yet status and
			// id changes also advance the bar, so it can step past its maximum.
			int count = newCache.Count + modifiedCache.Count
			    + deleteCache.Count;
			ProgressForm prog = new ProgressForm("Committing changes ...",
			    0, count);
			prog.Show();

			int bad = 0;
			int succ = 0;
			List<string> toRemove = new List<string>();
			try
			{
				// Deletes run first so later passes do not save or update authors that are about
				// to be removed.
				foreach (AuthorProfile ap in deleteCache.Values)
				{
					prog.incProgress();
					prog.Message = "Deleting Author for ID " + ap.externalId;
					if (ap.objectId != null)
					{
						try
						{
							authServ.deleteAuthorProfile(ap.objectId);
							OnAuthorDeleted(new AuthorTableEventArgs(ap));
							toRemove.Add(ap.externalId);
							if (modifiedCache.Contains(ap.externalId))
								modifiedCache.Remove(ap.externalId);
							if (statusCache.Contains(ap.externalId))
								statusCache.Remove(ap.externalId);
							RemoveFromEidCache(ap.externalId);
							int row = containsID(ap.externalId);
							// containsID must be called before the eid entry is gone for an
							// id-changed author; it is removed in the line above, so such a row is
							// only found by its original id. The row leaves the build's content too,
							// so the next BuildTable does not remove it again.
							currentTableContent_.Remove((string)Rows[row][OID]);
							Rows.RemoveAt(row);
							succ++;
						}
						catch (Exception e) {
							ErrorUtil.ReportException(e);
							bad++;
						}
					}
				}
			}
			catch (InvalidOperationException)
			{
				// Oddity that arises due to 'OnAuthorDeleted' doing childish things to the underlying collection
			}
			finally {
				// Keys are removed after the loop, since changing a Hashtable while enumerating it
				// throws InvalidOperationException; entries that failed stay cached so the next
				// commit retries them.
				foreach (string key in toRemove)
					deleteCache.Remove(key);
			}
			toRemove = new List<string>();
			try
			{
				foreach (AuthorProfile ap in newCache.Values)
				{
				    prog.incProgress();
				    prog.Message = "Creating Author for ID " + ap.externalId;

					try {
						// The server assigns the object id on save, and it is copied into the OID
						// column so the primary key matches the server from now on.
						ap.objectId = authServ.saveAuthorProfile(serviceOId_, ap);
						OnAuthorCreated(new AuthorTableEventArgs(ap));
						if (newCache.Contains(ap.externalId))
						{
							toRemove.Add(ap.externalId);
							int row = containsID(ap.externalId);
							Rows[row][NEW] = false;
							Rows[row][OID] = ObjectIdTools.toString(ap.objectId);
							// The row joins the build's content, so the next BuildTable updates it
							// instead of keeping a copy that is not in the table.
							currentTableContent_[(string)Rows[row][OID]] = Rows[row];
						}
						succ++;
					}
					catch (Exception e) {
						ErrorUtil.ReportException(e);
						bad++;
					}
				}
			}
			catch (InvalidOperationException)
			{
				// Oddity that arises due to 'OnAuthorCreated' doing childish things to the underlying collection
			}
			finally {
				foreach (string key in toRemove)
					newCache.Remove(key);
			}
			toRemove = new List<string>();
			try
			{
				foreach (AuthorProfile ap in modifiedCache.Values)
				{
				    prog.incProgress();
				    prog.Message = "Updating Author Information for ID "
				            + ap.externalId;
					try {
						ap.objectId = authServ.saveAuthorProfile(serviceOId_, ap);
						OnAuthorModified(new AuthorTableEventArgs(ap));
						if (modifiedCache.Contains(ap.externalId))
						{
							toRemove.Add(ap.externalId);
							int row = containsID(ap.externalId);
							Rows[row][MODIFIED] = false;
						}
						succ++;
					}
					catch (Exception e) {
						ErrorUtil.ReportException(e);
						bad++;
					}
				}
			}
			catch (InvalidOperationException)
			{
				// Oddity that arises due to 'OnAuthorModified' doing childish things to the underlying collection
			}
			finally {
				foreach (string key in toRemove)
					modifiedCache.Remove(key);
			}
			toRemove = new List<string>();
			try
			{
				foreach (string key in statusCache.Keys)
				{
				    prog.incProgress();
				    prog.Message = "Updating Author Status for ID " + key;
					try {
						AuthorProfile ap = authServ.getAuthorProfileForExternalId(serviceOId_,key);
						// The status is read back by ap.externalId, so this only finds the cached
						// value when the server returns the same external id as the cache key.
						authServ.setAuthorStatus(serviceOId_,ap.objectId,Convert.ToInt32(statusCache[ap.externalId]));
						if (statusCache.Contains(ap.externalId))
						{
							toRemove.Add(ap.externalId);
							int row = containsID(ap.externalId);
							Rows[row][MODIFIED] = false;
						}
						succ++;
					}
					catch (Exception e) {
						ErrorUtil.ReportException(e);
						bad++;
					}
				}
			}
			catch (InvalidOperationException)
			{
			}
			finally {
				foreach (string key in toRemove)
					statusCache.Remove(key);
			}
			toRemove = new List<string>();
			try
			{
				// Id changes run last, after every other pass has used the old ids as keys.
				foreach (string key in eidCache.Keys)
				{
				    prog.incProgress();
				    prog.Message = "Updating Author Status for ID " + key;
					try {
						authServ.updateExternalId(serviceOId_,key,(string)eidCache[key]);
						toRemove.Add(key);
						int row = containsID(key);
						Rows[row][MODIFIED] = false;
						succ++;
					}
					catch (Exception e) {
						ErrorUtil.ReportException(e);
						bad++;
					}
				}
			}
			catch (InvalidOperationException)
			{
			}
			finally {
				foreach (string key in toRemove)
					eidCache.Remove(key);
			}
			// The all-errors message is only for a commit whose every entry failed.
			if (succ == 0 && bad > 0)
			{
				MessageBox.Show("All entries encountered errors.  Please check your connection and try submitting again.");
			}
			else if (bad > 0)
			{
				MessageBox.Show(Convert.ToString(bad) + " entries encountered errors; however, the other entries were successful. Try committing again to resubmit the errored entries");
			}
			try
			{
				prog.Dispose();
			}
			catch (Exception)
			{
			}
			// The flag is cleared only on this path; an exception escaping above leaves it set and
			// blocks later builds and update checks.
			committing = false;
		}
		/// <summary>
		/// Discard all cached changes entries.
		/// </summary>
		public void discardChanges()
		{
			statusCache.Clear();
			modifiedCache.Clear();
			eidCache.Clear();
			newCache.Clear();
			deleteCache.Clear();
			// A full build, so the rows lose their New, Modified and Deleted marks.
			BuildTable(false);
		}
		/// <summary>
		/// Return a string containing the name of an author.  Concatenates the various
		/// name parts together.
		/// </summary>
		/// <param name="ap">The profile of the author.</param>
		/// <returns>A string with the name parts concatenated.</returns>
		private string getName(AuthorProfile ap)
		{
			string tname = "";
			if (ap.name != null)
			{
				tname = tname + EntityNameTools.getPrefix(ap.name) + " ";
				tname = tname + EntityNameTools.getFirstName(ap.name) + " ";
				tname = tname + EntityNameTools.getMiddleName(ap.name) + " ";
				tname = tname + EntityNameTools.getLastName(ap.name) + " ";
				tname = tname + EntityNameTools.getSuffix(ap.name) + " ";
			}
			// Empty name parts leave double spaces, which are collapsed once; three or more empty
			// parts in a row can still leave a double space.
			return tname.Trim().Replace("  "," ");
		}

		/// <summary>
		/// Returns the row index to a table entry with a matching external id (or the
		/// corresponding mapped external id).
		/// </summary>
		/// <param name="id">The external id of an author.</param>
		/// <returns>The row index for the author, -1 if not found.</returns>
		private int containsID(string id)
		{
			// The search runs from the last row, so when two rows share an id the most recently
			// added one is returned.
			for (int idx = Rows.Count - 1; idx >= 0; --idx)
			{
				string extid = (string)Rows[idx][ID];
				// A row is also matched by the pending new id, so after an id change the author is
				// still found by the old id under which every cache keeps its entry.
				if (extid == id || extid == (string)eidCache[id])
				{
					return idx;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns the row index to a table entry with a matching oid.
		/// </summary>
		/// <param name="oid">The object id of an author.</param>
		/// <returns>The row index for the author, -1 if not found.</returns>
		private int containsOID(string oid)
		{
			for (int idx = Rows.Count - 1; idx >= 0; --idx)
			{
				string extid = (string)Rows[idx][OID];
				if (extid == oid)
				{
					return idx;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns the profile of the author associated with the selected table row.
		/// </summary>
		/// <returns>The profile of the currently selected author (uses cache entries
		/// if they are modified).</returns>
		public AuthorProfile getSelectedProfile()
		{
			// empty table
			if (Rows.Count < 1)
				return null;
			// selected_ is not checked against the row count, so a stale index after rows are
			// removed throws.
			string id = (string)Rows[selected_][ID];
			// The caches are keyed by the original id; a row with a pending id change shows the new
			// one.
			string key = id;
			foreach (DictionaryEntry de in eidCache)
				if ((string)de.Value == id)
					key = (string)de.Key;
			if (id != null)
			{
				if (modifiedCache.Contains(key))
				{
					AuthorProfile ap = (AuthorProfile)modifiedCache[key];
					if (eidCache.ContainsKey(id))
						ap = withPendingId(ap, (string)eidCache[id]);
					return ap;
				}
				else if (newCache.Contains(key))
					return (AuthorProfile)newCache[key];
				else
				{
					try
					{
						AuthorServiceCache authServ = ServerAccessConfigDialog.getSingleton().getServerAccess().getAuthorService();
						ObjectId oid = ObjectIdTools.construct((string)Rows[selected_][OID]);
						return authServ.getAuthorProfile(oid);
					}
					catch (Exception e)
					{
						ErrorUtil.ReportException(e);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the status of an author associated with the selected table row.
		/// </summary>
		/// <returns>The status of the currently selected author (uses cached changes
		/// as available).</returns>
		public int getSelectedStatus()
		{
			// empty table
			if (Rows.Count < 1)
				return -1;
			string id = (string)Rows[selected_][ID];
			string stat = (string)Rows[selected_][STATUS];
			if (id != null)
			{
				if (statusCache.Contains(id))
					return (int)statusCache[id];
				return getStatusNum(stat);
			}
			return -1;
		}
		/// <summary>
		/// Returns the quality status of the currently selected row of the table.
		/// </summary>
		/// <returns>Quality score.</returns>
		public double getSelectedQScore()
		{
			// empty table
			if (Rows.Count < 1)
				return Convert.ToDouble(-1);
			// Bad Q Score
			try
			{
				string score = (string)Rows[selected_][QSCORE];
				return Convert.ToDouble(score);
			}
			catch (Exception)
			{
				// An empty or unparsable score, as written by the older listing, yields -1.
				return Convert.ToDouble(-1);
			}
		}

		/// <summary>
		/// Sets the information for the currently selected row.
		/// </summary>
		/// <param name="profile"></param>
		/// <param name="status"></param>
		public void updateSelectedRow(AuthorProfile profile,int status)
		{}

		private Hashtable currentTableContent_;

		/// <summary>
        /// Populate the table of Authors for the specified service.
        /// </summary>
        /// <param name="serviceOId">Service id to populate with</param>
		public void BuildTable(ObjectId serviceOId)
		{
			if (committing)
				return;
			serviceOId_ = serviceOId;
			BuildTable(false);
		}

		/// <summary>
		/// Populate the table of entities based on the Author Service.
		/// </summary>
		/// <param name="update">Determines whether to replace the current content with
		/// new content, or update it.</param>
		public void BuildTable(bool update)
		{
			// A null service leaves the table empty with every cache cleared.
			if (serviceOId_ == null)
			{
				// Treat a null service as empty table.
				currentTableContent_ = new Hashtable();
				Rows.Clear();
				clearCache();
				return;
			} // end if
			try
			{
				// Without update, or on the first build, all rows and caches are cleared, so
				// staged changes are lost.
				if (!update || currentTableContent_ == null)
				{
					Rows.Clear();
					clearCache();
					currentTableContent_ = new Hashtable();
				}
				Hashtable newContents = new Hashtable();
				AuthorServiceCache authServ = ServerAccessConfigDialog.getSingleton().getServerAccess().getAuthorService();
				AuthorDescriptor[] authors = null;
                try
                {
                    // The flag asks the server for an update listing rather than a full one; a
                    // failure here switches to the older content listing, which has no score or
                    // status, so those two columns are hidden until a later build succeeds.
                    authors = authServ.listAuthorContent(serviceOId_,update);
                    columnVisiblilty_.Remove(QSCORE);
                    columnVisiblilty_.Remove(STATUS);
                    columnVisiblilty_.Add(QSCORE, true);
                    columnVisiblilty_.Add(STATUS, true);
                }
                catch (Exception e1)
                {
                    // Report silently just to log the exception without annoying the user
                    ErrorUtil.ReportSilentException(e1);
                    columnVisiblilty_.Remove(QSCORE);
                    columnVisiblilty_.Remove(STATUS);
                    columnVisiblilty_.Add(QSCORE, false);
                    columnVisiblilty_.Add(STATUS, false);
                    BuildTableOld(update);
                    return;
                }
				if (authors != null)
				{
					foreach (AuthorDescriptor ad in authors)
					{
						// Pending status, name and id changes are laid over the server listing so
						// a refresh does not undo what the user has staged but not yet committed.
						if (statusCache.Contains(ad.externalId))
						    ad.authorStatus =(int)statusCache[ad.externalId];
					    if (modifiedCache.Contains(ad.externalId))
						{
						    // The staged name is shown as cacheEdit shows it.
						    ad.description = getName((AuthorProfile)modifiedCache[ad.externalId]);
						    ad.description = ad.description.Replace("  ", " ").Trim();
						}
					    if (eidCache.Contains(ad.externalId))
						{
					        ad.externalId = (string)eidCache[ad.externalId];
						}
					    string key = ObjectIdTools.toString(ad.objectId);
						if (!currentTableContent_.Contains(key))
						{
							DataRow dr = NewRow();
							dr[MODIFIED] = false;
							dr[NEW] = false;
							dr[DELETED] = false;
							dr[NAME] = ad.description;
							dr[ID] = ad.externalId;
							// The score goes through float and then decimal before rounding, so a
							// value such as 0.87654 shows as "0.877"; the fixed format always
							// keeps three decimals.
							dr[QSCORE] = string.Format(null, "{0:0.000}", Decimal.Round((decimal)(float)ad.qualityScore, 3));
							dr[STATUS] = getStatusName(ad.authorStatus);
							dr[OID] = key;
							newContents.Add(key,dr);
						}
						else
						{
							DataRow dr = (DataRow)currentTableContent_[key];
							if (ad.description != (string)dr[NAME])
							    dr[NAME] = ad.description;
						    // A listed id that is itself a pending new id is not written back, so
						    // the row keeps the id the user typed until the change is committed.
						    if (ad.externalId != (string)dr[ID] && !eidCache.ContainsKey(ad.externalId))
							    dr[ID] = ad.externalId;
						    if (ad.authorStatus != getStatusNum((string)dr[STATUS]))
						        dr[STATUS] = getStatusName(ad.authorStatus);
						    newContents.Add(key,dr);
						}
					}
				}
				// Rows whose object id no longer appears in the listing are dropped, so any row
				// added locally and still waiting in the new cache is removed here as well,
				// because it is never in the listing.
				foreach (string key in currentTableContent_.Keys)
				{
					if (!newContents.ContainsKey(key))
						Rows.Remove((DataRow)currentTableContent_[key]);
				}
				foreach (string key in newContents.Keys)
				{
					// The extra containsOID check keeps a row that was already added to the grid
					// outside this build from being added a second time, which would break the
					// primary key on the object id column.
					if (!currentTableContent_.ContainsKey(key) && containsOID(key) < 0)
						Rows.Add((DataRow)newContents[key]);
				}
				currentTableContent_ = newContents;
				// The backup copy holds the server values of this build and is what per-author
				// discard restores the name and status from, so it must be refreshed after every
				// successful build.
				backupTableContent_ = HashtableDeepCopy(currentTableContent_);
			}
			catch (Exception e)
			{
				ErrorUtil.ReportException(e);
			}
		} // end BuildTable

        /// <summary>
		/// Populate the table of entities based on the Author Service.
		/// </summary>
		/// <param name="update">Determines whether to replace the current content with
		/// new content, or update it.</param>
		public void BuildTableOld(bool update)
        {
            if (serviceOId_ == null)
            {
                // Treat a null service as empty table.
                currentTableContent_ = new Hashtable();
                Rows.Clear();
                clearCache();
                return;
            } // end if
            try
            {
                if (!update || currentTableContent_ == null)
                {
                    Rows.Clear();
                    clearCache();
                    currentTableContent_ = new Hashtable();
                }
                Hashtable newContents = new Hashtable();
                AuthorServiceCache authServ = ServerAccessConfigDialog.getSingleton().getServerAccess().getAuthorService();
                ContentDescriptor[] contents = null;
                try
                {
                    contents = authServ.listContent(serviceOId_);
                }
                catch (Exception e1)
                {
                    // Report silently just to log the exception without annoying the user
                    ErrorUtil.ReportSilentException(e1);
                }
                if (contents != null)
                {
                    foreach (ContentDescriptor cd in contents)
                    {
                        String key = ObjectIdTools.toString(cd.objectId);
                        if (!currentTableContent_.Contains(key))
                        {
                            DataRow dr = NewRow();
                            dr[MODIFIED] = false;
                            dr[NEW] = false;
                            dr[DELETED] = false;
                            dr[NAME] = cd.description;
                            dr[ID] = cd.externalId;
                            dr[QSCORE] = "";
                            dr[STATUS] = "";
                            dr[OID] = key;
                            newContents.Add(key, dr);
                        }
                        else
                        {
                            DataRow dr = (DataRow)currentTableContent_[key];
                            // Rows the user has marked modified keep their local name and id,
                            // since the older listing holds no cached changes to lay over them.
                            if ((Boolean)dr[MODIFIED] == false)
                            {
                                if (cd.description != (string)dr[NAME])
                                    dr[NAME] = cd.description;
                                if (cd.externalId != (string)dr[ID])
                                    dr[ID] = cd.externalId;
                            }
                            newContents.Add(key, dr);
                        }
                    }
                }
                foreach (string key in currentTableContent_.Keys)
                {
                    if (!newContents.ContainsKey(key))
                        Rows.Remove((DataRow)currentTableContent_[key]);
                }
                foreach (string key in newContents.Keys)
                {
                    if (!currentTableContent_.ContainsKey(key))
                        Rows.Add((DataRow)newContents[key]);
                }
                currentTableContent_ = newContents;
                backupTableContent_ = HashtableDeepCopy(currentTableContent_);
            }
            catch (Exception e)
            {
                ErrorUtil.ReportException(e);
            }
        } // end BuildTableOld

        /// <summary> Converts an author status to a number. </summary>
        /// <param name="name">The status.</param>
        /// <returns>The authors number status.</returns>
        public int getStatusNum(string name)
        {
            // Status numbers and names must stay in step with getStatusName; any unknown name maps
            // to -1, and getStatusName maps any other number to null.
            if (name == "Transcription Enabled")
                return 2;
            else if (name == "Training Enabled")
                return 1;
            else if (name == "Disabled")
                return 0;
            else
                return -1;
        }
        /// <summary>
        /// Convert an author status in number format to text.
        /// </summary>
        /// <param name="num">An author's status as an integer.</param>
        /// <returns>The author's status as text.</returns>
        public string getStatusName(int num)
        {
            if (num == 2)
                return "Transcription Enabled";
            else if (num == 1)
                return "Training Enabled";
            else if (num == 0)
                return "Disabled";
            else
                return null;
        }
    } // end class AuthorTable
} // end namespace SyteLio.DataView
