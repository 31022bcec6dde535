/*
 * Fixed, centred, topmost wait dialog laid out entirely by InitializeComponent.
 */
using System.Windows.Forms;

namespace AMP.Upgrade
{
    public partial class ErrorCheckerWaitDlg : Form
    {
        public ErrorCheckerWaitDlg()
        {
            InitializeComponent();
        }
    }
}
