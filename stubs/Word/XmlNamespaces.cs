// Stand-in for Word's schema library (Microsoft.Office.Interop.Word.XMLNamespaces and
// XMLNamespace): the installed schemas are kept in a per-user list
// (<ApplicationData>/WordStandIn/XMLNamespaces.xml); attaching one to a document records it in the
// document's settings (w:attachedSchema).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class XMLNamespaces : IEnumerable
    {
        private readonly Application app_;

        internal XMLNamespaces(Application app)
        {
            app_ = app;
        }

        internal static string StorePath
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WordStandIn");
                return Path.Combine(dir, "XMLNamespaces.xml");
            }
        }

        internal List<XMLNamespace> Load()
        {
            List<XMLNamespace> list = new List<XMLNamespace>();
            if (!File.Exists(StorePath)) return list;
            XmlDocument doc = new XmlDocument();
            doc.Load(StorePath);
            foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfElements())
                list.Add(new XMLNamespace(this, e.GetAttribute("uri"), e.GetAttribute("alias"), e.GetAttribute("location")));
            return list;
        }

        void Store(List<XMLNamespace> list)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("XMLNamespaces"));
            foreach (XMLNamespace ns in list)
            {
                XmlElement e = doc.CreateElement("XMLNamespace");
                e.SetAttribute("uri", ns.URI);
                e.SetAttribute("alias", ns.Alias);
                e.SetAttribute("location", ns.Location);
                doc.DocumentElement.AppendChild(e);
            }
            doc.Save(StorePath);
        }

        internal void Remove(string uri)
        {
            List<XMLNamespace> list = Load();
            list.RemoveAll(n => n.URI == uri);
            Store(list);
        }

        public int Count { get { return Load().Count; } }

        public XMLNamespace get_Item(ref object Index)
        {
            List<XMLNamespace> list = Load();
            if (Index is string)
            {
                foreach (XMLNamespace n in list)
                    if (n.URI == (string)Index || n.Alias == (string)Index) return n;
            }
            else
            {
                int i = Convert.ToInt32(Index);
                if (i >= 1 && i <= list.Count) return list[i - 1];
            }
            throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
        }

        public IEnumerator GetEnumerator() { return Load().GetEnumerator(); }

        /// <summary>Installs a schema file; without a namespace URI the schema's targetNamespace
        /// is used. A schema already installed for that URI is replaced.</summary>
        public XMLNamespace Add(string Path, ref object NamespaceURI, ref object Alias, bool InstallForAllUsers)
        {
            // InstallForAllUsers is ignored here: the schema always goes into the current user's
            // list, whereas in Word setting it to true makes the schema available to every user of
            // the computer.
            string full = OfficeConverter.FullPath(Path);
            string uri = NamespaceURI as string;
            if (string.IsNullOrEmpty(uri))
            {
                XmlDocument xsd = new XmlDocument();
                xsd.Load(full);
                uri = xsd.DocumentElement.GetAttribute("targetNamespace");
            }
            string alias = Alias as string ?? uri;
            List<XMLNamespace> list = Load();
            list.RemoveAll(n => n.URI == uri);
            XMLNamespace ns = new XMLNamespace(this, uri, alias, full);
            list.Add(ns);
            Store(list);
            return ns;
        }
    }

    public class XMLNamespace
    {
        private readonly XMLNamespaces owner_;
        private readonly string uri_, alias_, location_;

        internal XMLNamespace(XMLNamespaces owner, string uri, string alias, string location)
        {
            owner_ = owner;
            uri_ = uri;
            alias_ = alias;
            location_ = location;
        }

        public string URI { get { return uri_; } }
        public string Alias { get { return alias_; } }
        public string Location { get { return location_; } }

        /// <summary>Attaches the schema to a document (by default the active one).</summary>
        public void AttachToDocument(ref object Document)
        {
            Document d = Document as Document;
            if (d == null) throw new ArgumentException("No document given.");
            d.AttachSchema(uri_);
        }

        public void Delete()
        {
            owner_.Remove(uri_);
        }
    }
}
