/*
 * Drives the service catalog tree and the groups dialog against a written store. The tree tests
 * call IniTree with the same arguments for the customer oid, then walk OIdNodes by oid root
 * through the child helper. With a store written as 2420, the authors under the department appear
 * only after the facility is expanded; with 2100 they are present at once. Other tests select,
 * mark, clone and rename nodes, and the groups dialog adds and deletes UserGroup nodes that
 * groupsInStore reads back from the store file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.EditControls;
using SyteLio;
using SyteLio.DataView;
using SyteLio.ServerAccess;
using Xunit;

namespace DataView.Tests
{
    public class CatalogAndGroupsTests
    {
        private static readonly string[] AUTHOR_SERVICE = new string[] { "AuthorService" };

        /// <summary>
        /// Looks only at direct children and returns null when none has that root, so a missing
        /// node surfaces in the caller.
        /// </summary>
        private static OIdNode child(TreeNode parent, string root)
        {
            foreach (OIdNode n in parent.Nodes)
                if (n.oid.root == root)
                    return n;
            return null;
        }

        [Fact]
        public void LazyTreeLoadsTheLevelsBelowANodeWhenItIsExpanded()
        {
            TestStore.Write(2420);
            FastServiceCatalogTree tree = new FastServiceCatalogTree();
            using (TestStore.Host(tree))
            {
                tree.IniTree("Test", ObjectIdTools.construct(TestStore.CUSTOMER), AUTHOR_SERVICE, true, false, true, false, false);
                OIdNode facility = child(tree.treeView1.Nodes[0], TestStore.FACILITY);
                OIdNode dept = child(facility, TestStore.DEPT);
                // The department node exists, but its authors are not loaded until the facility is
                // expanded.
                Assert.False(facility.ChildrenInitialized);
                Assert.Equal(0, dept.Nodes.Count);

                // DoEvents lets the expand handling run before the checks.
                facility.Expand();
                Application.DoEvents();

                Assert.True(facility.ChildrenInitialized);
                Assert.Equal(3, dept.Nodes.Count);
                // An author node shows its name followed by the external id in brackets.
                Assert.Equal("John Smith [jsmith]", child(dept, TestStore.JSMITH).Text);
            }
        }

        [Fact]
        public void TreeLoadsEagerlyWhenTheServerCannotListOneLevel()
        {
            TestStore.Write(2100);
            FastServiceCatalogTree tree = new FastServiceCatalogTree();
            using (TestStore.Host(tree))
            {
                tree.IniTree("Test", ObjectIdTools.construct(TestStore.CUSTOMER), AUTHOR_SERVICE, true, false, true, false, false);
                OIdNode facility = child(tree.treeView1.Nodes[0], TestStore.FACILITY);
                Assert.Equal("Main [MAIN]", facility.Text);
                OIdNode dept = child(facility, TestStore.DEPT);
                Assert.Equal("Radiology [RAD]", dept.Text);
                // The department is already loaded at init, so all three authors are there without
                // an expand.
                Assert.True(dept.ChildrenInitialized);
                Assert.Equal(3, dept.Nodes.Count);
            }
        }

        [Fact]
        public void FindsMarksAndClearsNodesNotLoadedYet()
        {
            TestStore.Write(2420);
            FastServiceCatalogTree tree = new FastServiceCatalogTree();
            using (TestStore.Host(tree))
            {
                tree.IniTree("Test", ObjectIdTools.construct(TestStore.CUSTOMER), AUTHOR_SERVICE, true, false, true, false, false);
                ObjectId jones = new ObjectId(TestStore.MJONES, "Author");

                // The author lies below levels that were not loaded at init, yet SelectNode still
                // finds it and makes it the selected node.
                tree.SelectNode(jones);
                Assert.Equal(TestStore.MJONES, tree.GetSelectedNode().oid.root);

                // Marking appends the label in parentheses to the node text, and ClearMarkedNodes
                // takes it off again.
                tree.MarkNodes(new ObjectId[] { jones }, new string[] { "picked" });
                Assert.Equal("Mary Jones [mjones] (picked)", tree.GetSelectedNode().Text);

                // a copy of the tree clears and renames its own nodes, not the source's
                FastServiceCatalogTree copy = new FastServiceCatalogTree();
                using (TestStore.Host(copy))
                {
                    copy.cloneTree(tree);
                    copy.ClearMarkedNodes();
                    copy.renameNodes(new ObjectId[] { jones }, new string[] { "Mary Smith" });
                    copy.SelectNode(jones);
                    Assert.Equal("Mary Smith", copy.GetSelectedNode().Text);
                }
                Assert.Equal("Mary Jones [mjones] (picked)", tree.GetSelectedNode().Text);
                tree.ClearMarkedNodes();
                Assert.Equal("Mary Jones [mjones]", tree.GetSelectedNode().Text);
            }
        }

        private static List<string> groupsInStore(string store)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(store);
            List<string> names = new List<string>();
            // Reads the file afresh on each call, so it reflects what the dialog wrote, in
            // document order.
            foreach (XmlElement g in doc.SelectNodes("//node[@type='UserGroup']"))
                names.Add(g.GetAttribute("externalId"));
            return names;
        }

        [Fact]
        public void GroupsDialogListsAddsAndDeletesGroups()
        {
            string store = TestStore.Write(2420);
            GroupsDlg dlg = new GroupsDlg();
            dlg.Show();
            try
            {
                dlg.showGroups(ObjectIdTools.construct(TestStore.CUSTOMER));
                ListView list = TestStore.Find<ListView>(dlg, null);
                Assert.Equal("Readers [Reading]", list.Items[0].Text);

                TestStore.AnswerModals(delegate { TestStore.Find<UIButton>(dlg, "addButton").PerformClick(); }, delegate(Form f)
                {
                    // Any other form is left unanswered by returning false, so only the create
                    // dialog is filled in and accepted.
                    if (!(f is CreateGroupDlg))
                        return false;
                    TestStore.Find<TextBox>(f, "nameBox").Text = "Typists";
                    TestStore.Find<TextBox>(f, "descBox").Text = "Typing pool";
                    ((IButtonControl)f.AcceptButton).PerformClick();
                    return true;
                });
                // The new group is in the store once the dialog closes, and the list shows both
                // groups.
                Assert.Equal(new string[] { "Readers", "Typists" }, groupsInStore(store).ToArray());
                Assert.Equal(2, list.Items.Count);

                // Delete acts on the selected list item, here the first group.
                list.Items[0].Selected = true;
                TestStore.Find<UIButton>(dlg, "deleteButton").PerformClick();
                Assert.Equal(new string[] { "Typists" }, groupsInStore(store).ToArray());
                Assert.Equal("Typists [Typing pool]", list.Items[0].Text);
            }
            finally
            {
                dlg.Dispose();
            }
        }
    }
}
