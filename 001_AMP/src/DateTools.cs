/*
 * Keeps the list of date formats offered to the user, each a format pattern paired with the
 * display text shown for it, and mirrors the list to AMPDates.xml in the user library folder. On
 * construction it loads the user file, or the embedded default list when that file is absent, or a
 * built-in set of patterns if neither yields an entry. Two parallel lists hold formats and display
 * texts at the same index, and a hashtable maps display text back to its format; add and remove
 * update all three together. After construction, each successful add rewrites the whole file.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace AMP
{
	public class DateTools
	{
		private ArrayList formatStrings;
		private ArrayList displayStrings;
		private Hashtable display2format;

		/// <summary>
		/// True only while the constructor runs, so entries added at startup don't each rewrite the
		/// file.
		/// </summary>
		private bool loading;

		public DateTools()
		{
			loading = true;
			initTools();
			loading = false;
		}

		public void saveToFile()
		{
			try 
			{
				string dir = WordTools.GetUserLibDir();
				if(!Directory.Exists(dir))
					Directory.CreateDirectory(dir);

				StreamWriter wr = new StreamWriter(dir + @"\AMPDates.xml", false);
				wr.Write("<?xml version='1.0'?>\n");
				wr.Write("<dates>\n");

				for( int i = 0; i < formatStrings.Count; i ++)
				{
					string fmt = (string) formatStrings[i];
					string dis = (string) displayStrings[i];
					// Each value sits in a CDATA section, so angle brackets and ampersands in
					// patterns need no escaping.
					wr.Write("  <entry><format><![CDATA[" + fmt + "]]></format><display><![CDATA[" + dis + "]]></display></entry>\n");
				}

				wr.Write("</dates>");
				wr.Close();
			} 
			catch(Exception err) {
				MessageBox.Show(err.Message);
			}
		}

		private object[] readDataFromFile(bool restoreDefault)
		{
			ArrayList list = new ArrayList();
			ArrayList disList = new ArrayList();

			try 
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.PreserveWhitespace = true;

				string path = WordTools.GetUserLibDir() + @"\AMPDates.xml";
				// The user file is used unless defaults are requested or it does not exist;
				// otherwise the default list embedded in the resources is parsed.
				if( !restoreDefault && File.Exists(path) )
					doc.Load(path);
				else
					doc.LoadXml(AMP.Properties.Resources.AMPDates);

				XmlNodeList list_nodes = doc.SelectNodes("/dates/entry");
				foreach( XmlElement node in list_nodes )
				{
					list.Add(node.SelectSingleNode("format").InnerText);
					disList.Add(node.SelectSingleNode("display").InnerText);
				}
				
			} catch( Exception err ) {
				// Any failure, such as an entry lacking a format or display child, shows the
				// message and returns two empty lists, so no partial list is used.
				MessageBox.Show(err.Message);
				return new object[]{ new ArrayList(), new ArrayList() };
			}

			return new object[]{ list, disList };
		}

		private bool readFromFile(bool restoreDefault)
		{
			object[] dataFromFile = readDataFromFile(restoreDefault);
			ArrayList list = (ArrayList)dataFromFile[0];
			ArrayList disList = (ArrayList)dataFromFile[1];

			// An empty result leaves the current lists untouched and returns false, so the caller
			// can fall back.
			if( list.Count > 0 )
			{
				reset();
				for( int i = 0; i < list.Count; i ++ )
					addDate((string)list[i], (string)disList[i]);
				return true;
			}

			return false;
		}

		private void reset()
		{
			formatStrings = new ArrayList();
			displayStrings = new ArrayList();
			display2format = new Hashtable();
		}

		private void initTools()
		{
			// Runs only on first use, while the lists have not yet been created.
			if( formatStrings == null )
				if( !readFromFile(false) )
				{
					reset();
					addDate("[M]/[D]/[Y]");
					addDate("[M02]/[D02]/[Y]");
					addDate("[FNn], [MNn] [D], [Y]");
					addDate("[M]/[D]");
					// This repeat of the first pattern is skipped by the duplicate check in
					// addDate.
					addDate("[M]/[D]/[Y]");
					addDate("[D]-[MNn,*-3]");
					addDate("[D02]-[MNn,*-3]-[M02]");
					addDate("[MNn,*-3]");
					addDate("[MNn,*-3]-[M02]");
					addDate("[MNn,*-3]-[Y02]");
					addDate("[MNn]-[Y02]");
					addDate("[MNn], [D] [Y]");
					addDate("[M]/[D]/[Y] [H01]:[m01]");
					addDate("[M]/[D]/[Y] [h01]:[m01] [PN]");
					addDate("[D1o] [MNn], [Y]");
					addDate("[MNn] [D1o], [Y]");

					// Saved explicitly, because adds made while loading do not write the file.
					saveToFile();
				}
		}

		public void restoreDefaults()
		{
			reset();
			// The loading flag is false here, so each entry that readFromFile adds also rewrites
			// the file before the final save; if the embedded list yields nothing, the lists stay
			// empty after reset.
			readFromFile(true);
			saveToFile();
		}

		// ----- some accessor methods ---------------------------------
		public ArrayList DisplayStrings
		{
			get { return displayStrings; }
		}

		public ArrayList FormatStrings
		{
			get { return formatStrings; }
		}
	
		public string getFormat( string display )
		{
			// Returns null for a display text that is not in the list.
			return (string)display2format[display];
		}

		public int getIndexForDisplayString( string display )
		{
			for( int i = 0; i < displayStrings.Count; i ++ )
				if( (string)displayStrings[i] == display ) return i;
			return -1;
		}

		public int getIndexForFormatString( string format )
		{
			for( int i = 0; i < formatStrings.Count; i ++ )
				if( (string)formatStrings[i] == format ) return i;
			return -1;
		}

		public void removeDate(string formatString)
		{
			if( formatStrings.Contains(formatString) )
			{
				int index = formatStrings.IndexOf(formatString);
				string displ = (string)displayStrings[index];
				display2format.Remove(displ);
				displayStrings.RemoveAt(index);
				formatStrings.RemoveAt(index);
			}
		}

		public bool addDate(string formatString)
		{
			// Rejects a repeated pattern before computing its display text; the two-argument
			// overload rejects only a repeated display text.
			if( formatStrings.Contains(formatString) ) return false;
			string display = EvnoRexPublish.EvnoRexPublish.FormatCdaDate(formatString);	
			return addDate(formatString, display);
		}

		public bool addDate(string formatString, string display)
		{
			// Checking the display text first stops the hashtable Add from throwing on a duplicate
			// key and keeps the three collections the same size.
			if( displayStrings.Contains(display) ) return false;

			formatStrings.Add(formatString);
			displayStrings.Add(display);
			display2format.Add(display, formatString);	 
		
			// if we are loading data, don't save it
			if( !loading ) saveToFile();
			
			return true;
		}

	}
}
