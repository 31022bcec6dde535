using System;
using System.Windows.Forms;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Builds a CDA date format, an XSLT date picture such as [M]/[D]/[Y]. The parts list inserts
    /// a component at the cursor, and the sample shows the picture's display text as the date
    /// list shows it (EvnoRexPublish.FormatCdaDate).
    /// </summary>
    public partial class DateBuilder : Form
    {
        /// <summary>
        /// Picture components offered in the parts list, each with its description.
        /// </summary>
        private static readonly string[][] PARTS = new string[][] {
            new string[] { "[D]", "Day of the month (5)" },
            new string[] { "[D01]", "Day, two digits (05)" },
            new string[] { "[D1o]", "Day, ordinal (5th)" },
            new string[] { "[M]", "Month (3)" },
            new string[] { "[M01]", "Month, two digits (03)" },
            new string[] { "[MNn]", "Month name (March)" },
            new string[] { "[MNn,*-3]", "Month name, 3 letters (Mar)" },
            new string[] { "[Y]", "Year (2007)" },
            new string[] { "[Y01]", "Year, two digits (07)" },
            new string[] { "[FNn]", "Day of the week (Monday)" },
            new string[] { "[H01]", "Hour, 24 hours (14)" },
            new string[] { "[h01]", "Hour, 12 hours (02)" },
            new string[] { "[m01]", "Minutes (07)" },
            new string[] { "[PN]", "A.M. or P.M." },
        };

        private DateFormatHelp helpDlg = null;

        public DateBuilder()
        {
            InitializeComponent();
            foreach (string[] part in PARTS)
            {
                partsList.Items.Add(part[0] + "   " + part[1]);
            }
            updateSample();
        }

        public string FormatString
        {
            get { return formatBox.Text.Trim(); }
            set { formatBox.Text = value; }
        }

        private void updateSample()
        {
            okButton.Enabled = formatBox.Text.Trim().Length > 0;
            try
            {
                sampleBox.Text = EvnoRexPublish.EvnoRexPublish.FormatCdaDate(formatBox.Text.Trim());
            }
            catch (Exception ex)
            {
                sampleBox.Text = ex.Message;
            }
        }

        private void formatBox_TextChanged(object sender, EventArgs e)
        {
            updateSample();
        }

        private void formatBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The format is written into an XSLT attribute, so quotes are not accepted.
            if (e.KeyChar == '\'' || e.KeyChar == '"')
                e.Handled = true;
        }

        private void insertButton_Click(object sender, EventArgs e)
        {
            if (partsList.SelectedIndex < 0)
                return;

            string part = PARTS[partsList.SelectedIndex][0];
            int pos = formatBox.SelectionStart;
            formatBox.SelectedText = part;
            formatBox.SelectionStart = pos + part.Length;
            formatBox.SelectionLength = 0;
            formatBox.Focus();
        }

        private void helpButton_Click(object sender, EventArgs e)
        {
            // One help window at a time, as in TypeSelector.
            if (helpDlg == null)
            {
                helpDlg = new DateFormatHelp();
                helpDlg.Rtf = AMP.Properties.Resources.CustomDate;
                helpDlg.Disposed += new EventHandler(helpDlg_Disposed);
                helpDlg.Show();
            }
            else
            {
                helpDlg.WindowState = FormWindowState.Normal;
                helpDlg.BringToFront();
            }
        }

        private void helpDlg_Disposed(object sender, EventArgs e)
        {
            helpDlg = null;
        }
    }
}
