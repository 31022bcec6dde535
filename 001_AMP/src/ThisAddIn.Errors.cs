using System;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using AMP.TaskPanel.Error;

namespace AMP
{
    // The error pane of the add-in and the error checker behind it.
    public sealed partial class ThisAddIn
    {
        private ErrorControl errorControl_;
        private CustomTaskPane errorPane_;
        // One checker for each UI thread, kept across starts of the add-in: a checker's timer
        // may still tick after its add-in stopped, and two checkers must not run at once.
        [ThreadStatic]
        private static ErrorThread errorThread_;

        public CustomTaskPane ErrorPane
        {
            get { return errorPane_; }
        }

        /// <summary>
        /// The error pane's control.
        /// </summary>
        public ErrorControl getErrorControl()
        {
            return errorControl_;
        }

        partial void createErrorPane()
        {
            errorControl_ = new ErrorControl();
            // The checker's thread reaches the UI thread through this control's window.
            IntPtr handle = errorControl_.Handle;
            errorPane_ = this.CustomTaskPanes.Add(errorControl_, "AMP Errors");
            errorPane_.VisibleChanged += new EventHandler(pane_VisibleChanged);

            if (errorThread_ == null)
            {
                errorThread_ = new ErrorThread();
            }
            errorThread_.ShowPanel += new ErrorThread.ShowPanelEventHandler(errorThread_ShowPanel);
            errorThread_.HidePanel += new ErrorThread.HidePanelEventHandler(errorThread_HidePanel);
        }

        partial void releaseErrorPane()
        {
            if (errorThread_ != null)
            {
                errorThread_.ShowPanel -= new ErrorThread.ShowPanelEventHandler(errorThread_ShowPanel);
                errorThread_.HidePanel -= new ErrorThread.HidePanelEventHandler(errorThread_HidePanel);
            }
            errorControl_ = null;
            errorPane_ = null;
        }

        // The checker raises these on its own thread; the pane is shown or hidden on the UI thread.
        private void errorThread_ShowPanel(object sender, EventArgs e)
        {
            setErrorPaneVisible(true);
        }

        private void errorThread_HidePanel(object sender, EventArgs e)
        {
            setErrorPaneVisible(false);
        }

        private void setErrorPaneVisible(bool visible)
        {
            if (errorControl_.InvokeRequired)
            {
                errorControl_.BeginInvoke(new MethodInvoker(delegate { errorPane_.Visible = visible; }));
            }
            else
            {
                errorPane_.Visible = visible;
            }
        }

        partial void errorCheckerRequested()
        {
            // Before the first document the panes (and the checker) don't exist yet.
            if (errorControl_ != null && errorThread_ != null)
            {
                errorThread_.runErrorChecker();
            }
        }
    }
}
