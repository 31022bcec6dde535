using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Error
{
    /// <summary>
    /// The error pane. ErrorThread hands it two parallel lists from its worker thread: row i of
    /// the message list (an icon and a text) belongs to node i of the node list, which is null
    /// for issues of the whole document. Clicking a row takes the cursor to its element.
    /// </summary>
    public partial class ErrorControl : UserControl
    {
        /// <summary>
        /// Shown in the label while a check runs.
        /// </summary>
        public static string UPDATING = "Checking the template ...";

        /// <summary>
        /// The nodes of the rows on display, in row order.
        /// </summary>
        private ArrayList nodes_ = new ArrayList();

        public ErrorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The document was changed, so the rows on display may be out of date until the next
        /// check has run.
        /// </summary>
        public void updateForUserCancel()
        {
            setErrorLable(UPDATING);
        }

        public void setErrorLable(string text)
        {
            runOnUIThread(delegate
            {
                errorLabel.Text = text;
                errorLabel.Refresh();
            });
        }

        /// <summary>
        /// Replaces the rows. The lists are copied, because the checker clears and refills its
        /// own lists on its next run.
        /// </summary>
        public void updateErrors(ArrayList nodes, ArrayList rows)
        {
            ArrayList nodeCopy = new ArrayList(nodes);
            ArrayList rowCopy = new ArrayList(rows);
            runOnUIThread(delegate
            {
                nodes_ = nodeCopy;
                errorGrid.Rows.Clear();
                foreach (object[] row in rowCopy)
                {
                    errorGrid.Rows.Add(row);
                }
            });
        }

        /// <summary>
        /// From the checker's thread the work is posted, not waited for, so the checker never
        /// waits on a UI thread that is busy or gone.
        /// </summary>
        private void runOnUIThread(MethodInvoker work)
        {
            if (IsDisposed)
            {
                return;
            }
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(work);
            }
            else
            {
                work();
            }
        }

        private void errorGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= nodes_.Count)
            {
                return;
            }
            XMLNode node = nodes_[e.RowIndex] as XMLNode;
            if (node == null)
            {
                return;
            }
            try
            {
                node.Range.Select();
                WordTools.GetActiveWindow().SetFocus();
            }
            catch (Exception)
            {
                // The element may have been deleted since the check ran.
            }
        }
    }
}
