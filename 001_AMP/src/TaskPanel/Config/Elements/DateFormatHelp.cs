using System;
using System.Windows.Forms;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Modeless window showing a format help text (Resources.CustomNumeric or CustomDate, RTF).
    /// Closing it disposes it, which the callers watch to drop their single instance.
    /// </summary>
    public partial class DateFormatHelp : Form
    {
        public DateFormatHelp()
        {
            InitializeComponent();
        }

        public string Rtf
        {
            set { richTextBox1.Rtf = value; }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
