/*
 * Keeps a saved map from friendly names to file names, stored as XML in the user library folder.
 * The constructor loads the file at once. Edits made through the add, remove and clear methods
 * stay in memory until SaveToFile is called, because none of them writes to disk.
 */
using System;
using System.IO;
using System.Collections;
using System.Security;
using System.Windows.Forms;

namespace AMP.CDA
{
	public class CdaLibrary
	{
		/// <summary>
		/// Keys are friendly names and values are file names; a second add of the same name throws.
		/// </summary>
		Hashtable cdaList = new Hashtable();

		public CdaLibrary()
		{
			LoadFromFile();
		}

		public void LoadFromFile()
		{
			try
			{
				// Clearing first makes a reload replace the map rather than merge into it; if a
				// later entry fails, the entries read before it remain and the error is only
				// shown.
				cdaList.Clear();

				string filename = WordTools.GetUserLibDir() + @"\AMPCdaList.xml";
				if (File.Exists(filename))
				{
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					// With no resolver, the document loads without fetching any external resources
					// it refers to.
					doc.XmlResolver = null;
					doc.Load(filename);
					System.Xml.XmlNodeList list = doc.SelectNodes("/CdaList/cda");
					foreach(System.Xml.XmlElement node in list)
					{
						string friendlyName = node.SelectSingleNode("friendlyName").InnerText;
						string foundFilename = node.SelectSingleNode("filename").InnerText;
						cdaList.Add(friendlyName, foundFilename);
					}
				}
			}
			catch (Exception err)
			{
				MessageBox.Show("Failed to read cda library.\n" + err.Message);
			}
		}

		public void SaveToFile()
		{
			try
			{
				string filename = WordTools.GetUserLibDir() + @"\AMPCdaList.xml";
				// Append is false, so the whole file is rewritten; escaping keeps markup
				// characters in names and paths as text.
				StreamWriter wr = new StreamWriter(filename, false);
				wr.Write("<?xml version='1.0'?>\n<CdaList>");
				foreach(string key in cdaList.Keys)
					wr.Write("<cda><friendlyName>" + SecurityElement.Escape(key) + "</friendlyName><filename>" + SecurityElement.Escape(cdaList[key].ToString()) + "</filename></cda>");
				wr.Write("</CdaList>\n");
				wr.Close();
			}
			catch (Exception err) {
				MessageBox.Show("Failed to write cda library.\n" + err.Message);
			}
		}

		public void clear()
		{
			cdaList.Clear();
		}

		public void addCda(string filename, string friendlyName)
		{
			cdaList.Add(friendlyName, filename);
		}

		public string getCda(string friendlyName)
		{
			// An unknown name gives null from the indexer, so ToString throws; check hasCda first.
			return cdaList[friendlyName].ToString();
		}

		public void removeCda(string friendlyName)
		{
			cdaList.Remove(friendlyName);
		}

		public bool hasCda(string friendlyName)
		{
			return cdaList.ContainsKey(friendlyName);
		}

		public System.Collections.ICollection getFriendlyNames()
		{
			return cdaList.Keys;
		}
	}
}
