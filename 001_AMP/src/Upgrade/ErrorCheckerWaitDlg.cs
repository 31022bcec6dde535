using System.Windows.Forms;
using AMP.TaskPanel.Banner;

namespace AMP.Upgrade
{
    public partial class ErrorCheckerWaitDlg : Form
    {
        /// <summary>
        /// Callers drive the public uiProgressBar1 while the template is checked.
        /// </summary>
        public ErrorCheckerWaitDlg()
        {
            InitializeComponent();
        }
    }
}
