using System;
using System.IO;
using System.Windows.Forms;

namespace SyteLio.ErrorReporting
{
	/// <summary>
	/// Reports errors: ReportException shows the error to the user and logs it, the silent
	/// forms only log it. The log is ErrorLog.txt in the user's local SyteLio folder.
	/// </summary>
	public static class ErrorUtil
	{
		public static string LogFile
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SyteLio"), "ErrorLog.txt");
			}
		}

		public static void ReportException(Exception e)
		{
			ReportSilentException(e);
			MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ReportSilentException(Exception e)
		{
			ReportSilentMsg(e.ToString());
		}

		public static void ReportSilentMsg(string msg)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
				File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + msg + Environment.NewLine);
			}
			catch (IOException)
			{
				// logging must never break the caller
			}
		}
	}
}
