using System;
using System.Windows.Forms;

namespace AMP.DocumentModel
{
    /// <summary>
    /// A message box with an OK button that stays on top of every other window, so a message
    /// raised by a worker thread (the vocabulary download) is not hidden behind Word.
    /// </summary>
    public class TopMostOkMessageBox
    {
        /// <summary>
        /// Shows text under caption until the user presses OK; isError gives it the error icon.
        /// </summary>
        public static void Show(string caption, string text, bool isError)
        {
            using (Form owner = new Form())
            {
                owner.TopMost = true;
                owner.ShowInTaskbar = false;
                owner.StartPosition = FormStartPosition.CenterScreen;
                owner.Size = new System.Drawing.Size(1, 1);
                owner.Opacity = 0;
                owner.Show();
                owner.Activate();
                MessageBox.Show(owner, text, caption, MessageBoxButtons.OK,
                    isError ? MessageBoxIcon.Error : MessageBoxIcon.Information);
            }
        }
    }
}
