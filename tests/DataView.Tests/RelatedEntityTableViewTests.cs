/*
 * Fills a RelatedEntityTable with three user-group rows, binds it to a RelatedEntityTableView
 * hosted by TestStore, and records the OID array of every RelatedEntitySelected event. Binding is
 * expected to report row zero, clearing the selection to report null, and picking row zero again
 * to report it once more. Application.DoEvents runs between steps so that events queued by the
 * grid are raised before each check.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SyteLio;
using SyteLio.DataView;
using Xunit;

namespace DataView.Tests
{
    public class RelatedEntityTableViewTests
    {
        [Fact]
        public void BindingReportsRowZeroAndRechoosingARowAfterAnEmptySelectionIsReported()
        {
            RelatedEntityTable table = new RelatedEntityTable();
            foreach (string n in new string[] { "1", "2", "3" })
                table.Rows.Add(false, false, false, "g" + n, "Group " + n, ObjectIdTools.toString(new ObjectId(TestStore.CUSTOMER + "." + n, "UserGroup")));
            RelatedEntityTableView view = new RelatedEntityTableView();
            using (TestStore.Host(view))
            {
                List<ObjectId[]> raised = new List<ObjectId[]>();
                view.RelatedEntitySelected += delegate(object s, RelatedEntityTableViewEventArgs e) { raised.Add(e.OIDs); };
                view.DataSource = table;
                Application.DoEvents();
                // Binding alone raises the event for row zero, whose OID root ends in ".1".
                Assert.Equal(TestStore.CUSTOMER + ".1", raised[raised.Count - 1][0].root);

                view.GridEX.SelectedItems.Clear();
                Application.DoEvents();
                // An empty selection is reported as a null array.
                Assert.Null(raised[raised.Count - 1]);
                view.GridEX.SelectedItems.Add(0);
                Application.DoEvents();
                // Choosing the same row again after the empty selection is reported, not dropped
                // as a repeat.
                Assert.Equal(TestStore.CUSTOMER + ".1", raised[raised.Count - 1][0].root);
            }
        }
    }
}
