/*
 * Exercises the author table and its grid view against a store that each test writes with
 * TestStore.Write. The tests cover the listed status, score and name columns, and the staging of
 * edits, deletes, undeletes, status changes and external-id changes, which reach the store only on
 * commitChanges. They also cover discarding staged changes and keeping going after a failed commit
 * or login. Most tests build an AuthorTable straight from TestStore.Service and reach an author
 * through the profile helper, which moves selectedRow before asking for the selected profile. The
 * grid tests host the view through TestStore.Host so its events and selection run, and the last
 * test reads a descriptor through StaticAuthorHash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SyteLio;
using SyteLio.DataView;
using SyteLio.ServerAccess;
using Xunit;

namespace DataView.Tests
{
    public class AuthorTableTests
    {
        /// <summary>
        /// Scans the rows in order for a matching ID column and sets selectedRow to that index
        /// before calling getSelectedProfile, because the profile returned depends on that
        /// selection. An id that no row holds throws ArgumentException with the id as its message
        /// instead of returning null.
        /// </summary>
        private static AuthorProfile profile(AuthorTable table, string externalId)
        {
            for (int i = 0; i < table.Rows.Count; i++)
                if ((string)table.Rows[i][AuthorTable.ID] == externalId)
                {
                    table.selectedRow = i;
                    return table.getSelectedProfile();
                }
            throw new ArgumentException(externalId);
        }

        private static string valueOf(AuthorTableView view, string column, string externalId)
        {
            // The column lists come back in the same row order, so the id's position in the ID
            // list picks the same row in the requested column. An id not shown gives -1, and
            // indexing with it throws.
            System.Collections.ArrayList ids = view.GetColumnValues(AuthorTable.ID);
            return (string)view.GetColumnValues(column)[ids.IndexOf(externalId)];
        }

        [Fact]
        public void ListsServiceAuthorsWithStatusAndScore()
        {
            TestStore.Write(2420);
            AuthorTableView view = new AuthorTableView();
            using (TestStore.Host(view))
            {
                view.DataSource = new AuthorTable(TestStore.Service);
                // One grid row for each of the three authors in the written store.
                Assert.Equal(3, view.GridEX.GetRows().Length);
                Assert.Equal("Transcription Enabled", valueOf(view, AuthorTable.STATUS, "jsmith"));
                Assert.Equal("Disabled", valueOf(view, AuthorTable.STATUS, "pbrown"));
                Assert.Equal("0.912", valueOf(view, AuthorTable.QSCORE, "jsmith"));
                Assert.Equal("John Smith", valueOf(view, AuthorTable.NAME, "jsmith"));
                // The OID column stays in the data but is hidden in the grid.
                Assert.False(view.GridEX.RootTable.Columns[AuthorTable.OID].Visible);
            }
        }

        [Fact]
        public void StagedEditDeleteUndeleteAndStatusReachTheStoreOnCommit()
        {
            string store = TestStore.Write(2420);
            AuthorTable table = new AuthorTable(TestStore.Service);
            AuthorProfile smith = profile(table, "jsmith");
            // Part 1 is the family part here, as the later check of the store's FAM part shows.
            smith.name.entityNamePart[1].text = "Smyth";
            table.cacheEdit(smith);
            // The deleted author must vanish from the store. On the next author, the delete
            // followed by an undelete cancels out, so only its status change is left.
            table.cacheDelete(profile(table, "pbrown"));
            AuthorProfile jones = profile(table, "mjones");
            table.cacheDelete(jones);
            table.cacheUndelete(jones);
            // A status change is staged by external id, and after the commit the store attribute
            // reads "2".
            table.cacheStatusChange("mjones", 2);
            Assert.True(table.hasUpdates());

            table.commitChanges();

            Assert.False(table.hasUpdates());
            Assert.Equal("Smyth", TestStore.Author(store, "jsmith").SelectSingleNode("name/part[@type='FAM']").InnerText);
            Assert.Null(TestStore.Author(store, "pbrown"));
            Assert.Equal("2", TestStore.Author(store, "mjones").GetAttribute("status"));
            // Two rows remain, which is three authors less the deleted one.
            Assert.Equal(2, table.Rows.Count);
            // a commit with nothing staged shows no box
            Assert.Empty(TestStore.AnswerModals(delegate { table.commitChanges(); }, null));
        }

        [Fact]
        public void DiscardLeavesTheStoreAndRestoresTheRows()
        {
            string store = TestStore.Write(2420);
            // The store text is kept so the last check can show that no staging or discard call
            // wrote to the file.
            string before = File.ReadAllText(store);
            AuthorTable table = new AuthorTable(TestStore.Service);
            AuthorProfile smith = profile(table, "jsmith");
            smith.name.entityNamePart[0].text = "Jack";
            table.cacheEdit(smith);
            table.cacheStatusChange("pbrown", 1);
            table.cacheDelete(profile(table, "mjones"));

            // Discarding one profile undoes only its edit. The staged status change and delete
            // stay until the parameterless discardChanges.
            table.discardChanges(smith);
            Assert.False(table.isModified(smith));
            // Rows are keyed by the ObjectIdTools string of the author's ObjectId, so Find reaches
            // the row without knowing its index.
            Assert.Equal("John Smith", (string)table.Rows.Find(ObjectIdTools.toString(new ObjectId(TestStore.JSMITH, "Author")))[AuthorTable.NAME]);

            table.discardChanges();
            Assert.False(table.hasUpdates());
            // The discard reverts the row's status value too, not just the cache entry.
            Assert.Equal("Disabled", (string)table.Rows.Find(ObjectIdTools.toString(new ObjectId(TestStore.PBROWN, "Author")))[AuthorTable.STATUS]);
            // After a full discard, every row has both its MODIFIED and DELETED flags cleared.
            foreach (System.Data.DataRow row in table.Rows)
                Assert.False((bool)row[AuthorTable.MODIFIED] || (bool)row[AuthorTable.DELETED]);
            Assert.Equal(before, File.ReadAllText(store));
        }

        [Fact]
        public void CommitSendsDeletesThenNewThenModifiedThenStatusThenIds()
        {
            string store = TestStore.Write(2420);
            AuthorTable table = new AuthorTable(TestStore.Service);
            List<string> events = new List<string>();
            // The handlers record events in the order commitChanges raises them, which the
            // assertion below pins as delete, then create, then modify.
            table.AuthorDeleted += delegate(object s, AuthorTableEventArgs e) { events.Add("deleted " + e.Profile.externalId); };
            table.AuthorCreated += delegate(object s, AuthorTableEventArgs e) { events.Add("created " + e.Profile.externalId); };
            table.AuthorModified += delegate(object s, AuthorTableEventArgs e) { events.Add("modified " + e.Profile.externalId); };

            table.cacheEdit(profile(table, "jsmith"));
            AuthorProfile newbie = new AuthorProfile();
            newbie.externalId = "newbie";
            // This profile is not in the table and carries a local id. The commit raises
            // AuthorCreated for it, and the store assigns the oid checked below.
            newbie.objectId = new ObjectId("local.1", "Author");
            newbie.name = new EntityName();
            newbie.name.entityNamePart = new EntityNamePart[] { new EntityNamePart("GIV", "Nora"), new EntityNamePart("FAM", "Newbie") };
            table.cacheEdit(newbie);
            table.cacheDelete(profile(table, "pbrown"));
            // The status step looks the author up by its old id, so it only works before the id step.
            table.cacheStatusChange("mjones", 0);
            // The id change is staged after the status change. After the commit the status is
            // found on the node under the new id, so both steps reached the store.
            table.addToEidCache("mjones", "mjones2");

            table.commitChanges();

            Assert.Equal(new string[] { "deleted pbrown", "created newbie", "modified jsmith" }, events.ToArray());
            Assert.Equal("0", TestStore.Author(store, "mjones2").GetAttribute("status"));
            string newOid = TestStore.Author(store, "newbie").GetAttribute("oid");
            // The new oid is the department oid followed by ".4".
            Assert.Equal(TestStore.DEPT + ".4", newOid);
            // The new row is keyed by the store-assigned oid joined to "^Author".
            Assert.NotNull(table.Rows.Find(newOid + "^Author"));
            Assert.False(table.hasUpdates());
        }

        [Fact]
        public void FailedCommitKeepsTheChangeCachedForTheNextCommit()
        {
            string store = TestStore.Write(2420);
            AuthorTable table = new AuthorTable(TestStore.Service);
            AuthorProfile smith = profile(table, "jsmith");
            smith.name.entityNamePart[1].text = "Smyth";
            table.cacheEdit(smith);

            // Moving the store file away makes this commit fail. It is moved back before the
            // checks, so the second commit can reach it.
            string away = store + ".away";
            File.Move(store, away);
            List<string> boxes = TestStore.AnswerModals(delegate { table.commitChanges(); }, null);
            File.Move(away, store);

            // the error report, then the summary that all entries failed
            Assert.Equal(2, boxes.Count);
            Assert.StartsWith("Error", boxes[0]);
            // The edit stays in ModifiedCache and the store keeps the old family name, so the
            // retry below writes the edit without staging it again.
            Assert.True(table.ModifiedCache.Contains("jsmith"));
            Assert.True(table.hasUpdates());
            Assert.Equal("Smith", TestStore.Author(store, "jsmith").SelectSingleNode("name/part[@type='FAM']").InnerText);

            table.commitChanges();
            Assert.False(table.hasUpdates());
            Assert.Equal("Smyth", TestStore.Author(store, "jsmith").SelectSingleNode("name/part[@type='FAM']").InnerText);
        }

        [Fact]
        public void AnIdChangeStagedWithAnEditIsShownFoundAndCommitted()
        {
            string store = TestStore.Write(2420);
            AuthorTable table = new AuthorTable(TestStore.Service);
            AuthorProfile smith = profile(table, "jsmith");
            smith.name.entityNamePart[1].text = "Smyth";
            table.cacheEdit(smith);
            // The id change is staged next to the edit, and getAuthorFromCache looked up by the
            // old id already returns the profile with the new external id.
            table.addToEidCache("jsmith", "jsmith2");
            Assert.Equal("jsmith2", table.getAuthorFromCache("jsmith").externalId);

            // an update build shows the staged two-part name and the pending id
            Assert.Empty(TestStore.AnswerModals(delegate { table.BuildTable(true); }, null));
            // The row keyed by the unchanged oid shows the staged family name.
            Assert.Equal("John Smyth", (string)table.Rows.Find(ObjectIdTools.toString(new ObjectId(TestStore.JSMITH, "Author")))[AuthorTable.NAME]);
            // the row that shows the pending id gives the staged profile
            Assert.Equal("Smyth", EntityNameTools.getLastName(profile(table, "jsmith2").name));

            Assert.Empty(TestStore.AnswerModals(delegate { table.commitChanges(); }, null));
            Assert.False(table.hasUpdates());
            // After the commit, the store node is found under the new id and holds the edited
            // name.
            Assert.Equal("Smyth", TestStore.Author(store, "jsmith2").SelectSingleNode("name/part[@type='FAM']").InnerText);

            // a full build drops an id change still pending
            table.addToEidCache("mjones", "mjones2");
            // Assigning ServiceOId clears the id change staged just before, so hasUpdates turns
            // false.
            table.ServiceOId = TestStore.Service;
            Assert.False(table.hasUpdates());
        }

        [Fact]
        public void AnUnknownIdAFailedLoginAndAnAuthorGoneFromTheServerLeaveTheTableWorking()
        {
            string store = TestStore.Write(2420);
            AuthorTable table = new AuthorTable(TestStore.Service);
            // A status change for an external id that no row holds is not staged.
            table.cacheStatusChange("nobody", 1);
            Assert.False(table.hasUpdates());

            // a commit that cannot reach the server keeps the staged change for the next one
            table.cacheStatusChange("mjones", 2);
            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            // With an empty server Connect fails, and commitChanges then throws
            // InvalidOperationException. Connecting to the store again is needed for the rest of
            // the test.
            login.Server = "";
            Assert.False(login.Connect());
            Assert.Throws<InvalidOperationException>(delegate { table.commitChanges(); });
            login.Server = store;
            Assert.True(login.Connect(), login.LastError);
            // The staged status change survived the exception.
            Assert.True(table.hasUpdates());

            // an author created by a commit, then removed on the server, leaves at the next update
            AuthorProfile newbie = new AuthorProfile();
            newbie.externalId = "newbie";
            newbie.objectId = new ObjectId("local.1", "Author");
            newbie.name = new EntityName();
            newbie.name.entityNamePart = new EntityNamePart[] { new EntityNamePart("FAM", "Newbie") };
            table.cacheEdit(newbie);
            table.commitChanges();
            // An update build after the commit. The created author's node is then removed from the
            // store file by hand.
            table.BuildTable(true);
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(store);
            System.Xml.XmlNode gone = doc.SelectSingleNode("//node[@externalId='newbie']");
            gone.ParentNode.RemoveChild(gone);
            doc.Save(store);
            // The next update build shows no box and drops that row, which leaves the three
            // authors of the written store.
            Assert.Empty(TestStore.AnswerModals(delegate { table.BuildTable(true); }, null));
            Assert.Equal(3, table.Rows.Count);
        }

        [Fact]
        public void SelectingAuthorsRaisesTheirOids()
        {
            TestStore.Write(2420);
            AuthorTableView view = new AuthorTableView();
            using (TestStore.Host(view))
            {
                view.DataSource = new AuthorTable(TestStore.Service);
                List<ObjectId[]> raised = new List<ObjectId[]>();
                view.AuthorSelected += delegate(object s, AuthorTableViewEventArgs e) { raised.Add(e.OIDs); };

                // setSelectedRow takes an ObjectId. DoEvents lets the grid raise AuthorSelected
                // before the last raised array is read.
                view.setSelectedRow(new ObjectId(TestStore.MJONES, "Author"));
                Application.DoEvents();
                ObjectId[] last = raised[raised.Count - 1];
                Assert.Single(last);
                // The raised ObjectId carries the author oid in root and "Author" in extension.
                Assert.Equal(TestStore.MJONES, last[0].root);
                Assert.Equal("Author", last[0].extension);
                Assert.Equal(new object[] { "mjones" }, view.GetSelectedValues(AuthorTable.ID));
            }
        }

        [Fact]
        public void ChoosingAServiceWithOneAuthorSelectsIt()
        {
            string store = TestStore.Write(2420);
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(store);
            // Removing these two author nodes leaves one author under the service.
            foreach (System.Xml.XmlNode n in doc.SelectNodes("//node[@externalId='mjones' or @externalId='pbrown']"))
                n.ParentNode.RemoveChild(n);
            doc.Save(store);
            AuthorTableView view = new AuthorTableView();
            using (TestStore.Host(view))
            {
                List<ObjectId[]> raised = new List<ObjectId[]>();
                // The handler is attached before DataSource is set, so the selection raised while
                // the one-author table loads is caught.
                view.AuthorSelected += delegate(object s, AuthorTableViewEventArgs e) { raised.Add(e.OIDs); };
                view.DataSource = new AuthorTable(TestStore.Service);
                Application.DoEvents();
                Assert.Equal(TestStore.JSMITH, raised[raised.Count - 1][0].root);
            }
        }

        [Fact]
        public void StaticAuthorHashFindsAnAuthorsDescriptor()
        {
            TestStore.Write(2420);
            // Reads from the store written just above. A department ObjectId gives null instead of
            // a descriptor.
            ContentDescriptor desc = StaticAuthorHash.getAuthorDescriptor(new ObjectId(TestStore.PBROWN, "Author"));
            Assert.Equal("pbrown", desc.externalId);
            Assert.Null(StaticAuthorHash.getAuthorDescriptor(new ObjectId(TestStore.DEPT, "Department")));
        }
    }
}
