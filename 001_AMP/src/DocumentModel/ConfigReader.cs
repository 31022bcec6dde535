using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Xml;

namespace AnyModal.ConfigurationManager
{
    /// <summary>
    /// A small per-user key/value store, kept in AnyModalConfig.xml in the user's AnyModal folder
    /// (/config/entry/{key,value}). The file is read on every GetValue, so a value set by another
    /// thread or program is seen at once, and rewritten on every SetValue and Reset.
    /// CommonDirectory, the AnyModal Shared Files directory that the section vocabularies are
    /// kept in, starts as a folder under the user's local application data; it ends with a
    /// directory separator because file names are appended to it.
    /// </summary>
    public static class ConfigReader
    {
        private static readonly object lock_ = new object();

        public static string ConfigFile
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AnyModal"), "AnyModalConfig.xml");
            }
        }

        private static string DefaultCommonDirectory
        {
            get
            {
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AnyModal"), "Shared Files") + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// The value stored under key, or defaultValue when there is none.
        /// </summary>
        public static string GetValue(string key, string defaultValue)
        {
            lock (lock_)
            {
                Hashtable values = load();
                if (values.ContainsKey(key))
                {
                    return (string)values[key];
                }
                return defaultValue;
            }
        }

        public static void SetValue(string key, string value)
        {
            lock (lock_)
            {
                Hashtable values = load();
                values[key] = value;
                save(values);
            }
        }

        /// <summary>
        /// Removes the value stored under key; GetValue then gives the caller's default again.
        /// </summary>
        public static void Reset(string key)
        {
            lock (lock_)
            {
                Hashtable values = load();
                if (values.ContainsKey(key))
                {
                    values.Remove(key);
                    save(values);
                }
            }
        }

        private static Hashtable load()
        {
            Hashtable values = new Hashtable();
            values["CommonDirectory"] = DefaultCommonDirectory;
            if (File.Exists(ConfigFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(ConfigFile);
                foreach (XmlElement entry in doc.SelectNodes("/config/entry"))
                {
                    XmlNode key = entry.SelectSingleNode("key");
                    XmlNode value = entry.SelectSingleNode("value");
                    if (key != null && value != null)
                    {
                        values[key.InnerText] = value.InnerText;
                    }
                }
            }
            return values;
        }

        private static void save(Hashtable values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            using (StreamWriter s = new StreamWriter(ConfigFile, false))
            {
                s.Write("<?xml version='1.0'?>\n<config>\n");
                foreach (string key in values.Keys)
                {
                    s.Write("   <entry><key>" + SecurityElement.Escape(key) + "</key><value>"
                        + SecurityElement.Escape((string)values[key]) + "</value></entry>\n");
                }
                s.Write("</config>");
            }
        }
    }
}
