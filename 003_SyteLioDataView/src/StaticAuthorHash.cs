/*
 * Keeps a process-wide table of author content descriptors found below the configured customer's
 * root, keyed by the string form of each descriptor's object id. initAuthorHash builds the table
 * on first use and no code here rebuilds it; getAuthorDescriptor returns null for ids not in it.
 */
using System;
using SyteLio.ServerAccess;
using System.Collections;

namespace SyteLio.DataView
{
	/// <summary>
	/// Summary description for StaticAuthorHash.
	/// </summary>
	public class StaticAuthorHash
	{
		private static Hashtable authorHash = null;

		protected StaticAuthorHash()
		{
			
		}

		public static void initAuthorHash() {
			if (authorHash != null)
				return;
			Hashtable table = new Hashtable();
			ServerAccess.ServerAccess access = ServerAccess.ServerAccessConfigDialog.getSingleton().getServerAccess();
			ObjectId rootOid = ObjectIdTools.construct(ServerAccessConfigDialog.getSingleton().Customer);
			ContentDescriptor[] contentDesc = access.getServiceCatalog().getDataPartitionContentBelow(rootOid);
			foreach (ContentDescriptor desc in contentDesc) {
				if (desc.objectId.extension.IndexOf("Author")>=0) {
					table.Add(ObjectIdTools.toString(desc.objectId), desc);
				}
			}
			// Assigned only after the table is fully built, so a failed server call leaves it null
			// and the next lookup tries again.
			authorHash = table;
		}

		public static ContentDescriptor getAuthorDescriptor(ObjectId authorId) {
			if (authorHash == null)
				initAuthorHash();
			string key = ObjectIdTools.toString(authorId);
			if (authorHash.Contains(key)) {
				return (ContentDescriptor)authorHash[key];
			}
			return null;
		}		

	}
}
