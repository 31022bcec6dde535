using System.Drawing;
using System.Windows.Forms;

namespace EvnoRex.Controls
{
	/// <summary>
	/// A small modeless window with a message and a progress bar from min to max that the
	/// caller advances one step at a time.
	/// </summary>
	public class ProgressForm : Form
	{
		private Label messageLabel;
		private ProgressBar progressBar;

		public ProgressForm(string message, int min, int max)
		{
			messageLabel = new Label();
			messageLabel.SetBounds(12, 12, 360, 32);
			messageLabel.Text = message;
			progressBar = new ProgressBar();
			progressBar.SetBounds(12, 50, 360, 20);
			progressBar.Minimum = min;
			progressBar.Maximum = max;
			progressBar.Value = min;
			Controls.Add(messageLabel);
			Controls.Add(progressBar);
			ClientSize = new Size(384, 84);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			Text = "Progress";
		}

		public string Message
		{
			get { return messageLabel.Text; }
			set { messageLabel.Text = value; Refresh(); }
		}

		public void incProgress()
		{
			if (progressBar.Value < progressBar.Maximum)
				progressBar.Value++;
			Refresh();
		}
	}
}
