// Stand-in for the VSTO 3.0 runtime's user inclusion list
// (Microsoft.VisualStudio.Tools.Office.Runtime.Security.UserInclusionList,
// Microsoft.VisualStudio.Tools.Office.Runtime.v9.0): the solutions the current user trusts, one
// entry per deployment manifest URI with its public key. Kept in a per-user XML file,
// <LocalApplicationData>/VSTO/Security/UserInclusionList.xml.
using System;
using System.IO;
using System.Xml;

namespace Microsoft.VisualStudio.Tools.Office.Runtime.Security
{
    public static class UserInclusionList
    {
        private static readonly object lock_ = new object();

        /// <summary>The file that holds the current user's list.</summary>
        internal static string FilePath
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VSTO"), "Security"),
                    "UserInclusionList.xml");
            }
        }

        /// <summary>
        /// Adds the entry; an entry already there for the same URI is overwritten.
        /// </summary>
        public static void Add(AddInSecurityEntry securityEntry)
        {
            if (securityEntry == null)
            {
                throw new ArgumentNullException("securityEntry");
            }
            lock (lock_)
            {
                XmlDocument doc = Load();
                XmlElement entry = Find(doc, securityEntry.Uri);
                if (entry == null)
                {
                    entry = doc.CreateElement("entry");
                    doc.DocumentElement.AppendChild(entry);
                }
                entry.SetAttribute("uri", securityEntry.Uri.AbsoluteUri);
                entry.SetAttribute("publicKey", securityEntry.PublicKey);
                Save(doc);
            }
        }

        /// <summary>
        /// Removes the entry for the URI, if there is one.
        /// </summary>
        public static void Remove(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            lock (lock_)
            {
                XmlDocument doc = Load();
                XmlElement entry = Find(doc, uri);
                if (entry != null)
                {
                    doc.DocumentElement.RemoveChild(entry);
                    Save(doc);
                }
            }
        }

        /// <summary>
        /// Whether the list holds an entry for the entry's URI with the entry's public key.
        /// </summary>
        public static bool Contains(AddInSecurityEntry securityEntry)
        {
            if (securityEntry == null)
            {
                throw new ArgumentNullException("securityEntry");
            }
            lock (lock_)
            {
                XmlElement entry = Find(Load(), securityEntry.Uri);
                return entry != null && entry.GetAttribute("publicKey") == securityEntry.PublicKey;
            }
        }

        private static XmlElement Find(XmlDocument doc, Uri uri)
        {
            foreach (XmlElement entry in doc.DocumentElement.SelectNodes("entry"))
            {
                if (entry.GetAttribute("uri") == uri.AbsoluteUri)
                {
                    return entry;
                }
            }
            return null;
        }

        private static XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(FilePath))
            {
                doc.Load(FilePath);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("userInclusionList"));
            }
            return doc;
        }

        private static void Save(XmlDocument doc)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            doc.Save(FilePath);
        }
    }
}
