/*
 * Keeps string settings as key/value pairs in a hashtable that is filled from AMPConfig.xml in the
 * user library directory when the object is constructed. getValue reads only from memory. Each
 * setValue call rewrites the whole file, so it always mirrors the table.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.IO;
using System.Security;


namespace AMP
{
    public class UserSettings
    {
        private Hashtable settings_;

        public UserSettings()
        {
            loadSettings();
        }

        private void loadSettings()
        {
            settings_ = new Hashtable();
            string settings = WordTools.GetUserLibDir() + "\\AMPConfig.xml";
            if (File.Exists(settings))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading the file fetches no external resources such as a DTD.
                doc.XmlResolver = null;
                doc.Load(settings);

                XmlNodeList nodes = doc.SelectNodes("/ampConfig/entry");
                if (nodes != null)
                {
                    foreach (XmlElement node in nodes)
                    {
                        // Each entry needs key and value children, and the key must be unique,
                        // because Hashtable.Add throws on a repeated key and so stops the
                        // constructor.
                        string key = node.SelectSingleNode("key").InnerText;
                        string val = node.SelectSingleNode("value").InnerText;

                        settings_.Add(key, val);
                    }
                }
            }
        }

        private void saveSettings()
        {
            // Ensure that we have a directory to write into
            string dir = WordTools.GetUserLibDir();
            if (!Directory.Exists(dir))
            {
                // The directory may not exist yet on the first save, so it is created before the
                // writer opens the file.
                Directory.CreateDirectory(dir);
            }

            // OPen the settings file and write the contents
            StreamWriter s = new StreamWriter(dir + "\\AMPConfig.xml", false);
            s.Write("<?xml version='1.0'?>\n");
            s.Write("<ampConfig>\n");

            foreach(string key in settings_.Keys)
            {
                // Escaping keeps characters such as < and & in keys or values from breaking the
                // XML that loadSettings reads back.
                s.Write("   <entry>\n       <key>" + SecurityElement.Escape(key) 
                    + "</key>\n        <value>" 
                    + SecurityElement.Escape((string) settings_[key]) 
                    + "</value>\n </entry>\n");                
            }

            s.Write("</ampConfig>");
            s.Close();
        }

        public string getValue(string key, string defaultValue)
        {
            if (settings_.ContainsKey(key))
            {
                return (string)(settings_[key]);
            }
            else
            {
                return defaultValue;
            }
        }

        public void setValue(string key, string val)
        {
            if (settings_.ContainsKey(key))
            {
                // The old entry is removed first because Add would throw on an existing key.
                settings_.Remove(key);
            }

            settings_.Add(key, val);

            saveSettings();
        }
    }
}
