using System.Windows.Forms;

namespace AMP.Upgrade
{
    public partial class ProgressDlg : Form
    {
        /// <summary>
        /// Shows how far an AMP1 to AMP2 upgrade has come: stories, bookmarks, sections and the post
        /// processing of the sections. Amp1ToAmp2 drives the public bars and labels.
        /// </summary>
        public ProgressDlg()
        {
            InitializeComponent();
        }
    }
}
