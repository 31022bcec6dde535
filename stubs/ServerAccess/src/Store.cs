// Stand-in for the maker's server: the whole server state is one XML file (the "store"), whose path
// is the login dialog's Server value. Every service call reads the file, and every change writes it
// back. Format (see sample-store.xml):
//   <store internalVersion="2420">
//     <catalog>
//       <node oid="..." type="MtsoCustomer|Facility|Department|Author|Transcriptionist|UserAccount|UserGroup"
//             externalId="..." description="..." [status="0|1|2" qualityScore="0.9"] [lastChild="n"]>
//         <service name="AuthorService"/>      services offered at this node
//         <name><part type="PFX|GIV|FAM|SFX">text</part>...</name>   an author's name
//         <node .../>                          children: oid = parent oid + "." + one segment
//       </node>
//     </catalog>
//     <vocabulary oid="..." codeSystem="MM-LOINC" updateTime="20261201120000-0000">
//       <entry code="..." displayName="..."><related code="..." displayName="..."/></entry>
//     </vocabulary>
//     <abbreviationMap oid="..."><AbbreviationMap><Abbreviation writtenForm="" abbreviatedForm="" expandedForm=""/></AbbreviationMap></abbreviationMap>
//     <documentModel oid="..." displayName="..." [level="oid"]><documentModelObject>...</documentModelObject></documentModel>
//   </store>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SyteLio.ServerAccess
{
    internal class Store
    {
        private static readonly object lock_ = new object();
        private readonly string path_;

        internal Store(string path)
        {
            path_ = path;
        }

        internal string Path { get { return path_; } }

        /// <summary>Reads the store; throws with a readable message when it can't be read.</summary>
        internal XmlDocument Read()
        {
            lock (lock_)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(path_);
                }
                catch (Exception e)
                {
                    throw new IOException("The server store '" + path_ + "' cannot be read: " + e.Message, e);
                }
                if (doc.DocumentElement == null || doc.DocumentElement.Name != "store")
                    throw new IOException("The server store '" + path_ + "' is not a store file (its root element must be <store>).");
                return doc;
            }
        }

        /// <summary>Runs a change on the store and writes it back.</summary>
        internal T Change<T>(Func<XmlDocument, T> change)
        {
            lock (lock_)
            {
                XmlDocument doc = Read();
                T result = change(doc);
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                using (XmlWriter w = XmlWriter.Create(path_, settings))
                    doc.Save(w);
                return result;
            }
        }

        internal int InternalVersion(XmlDocument doc)
        {
            string v = doc.DocumentElement.GetAttribute("internalVersion");
            return v.Length == 0 ? 0 : int.Parse(v, CultureInfo.InvariantCulture);
        }

        // ---- catalog ----

        internal static XmlElement FindNode(XmlDocument doc, string root)
        {
            foreach (XmlElement e in doc.SelectNodes("/store/catalog//node"))
                if (e.GetAttribute("oid") == root)
                    return e;
            return null;
        }

        internal static XmlElement NeedNode(XmlDocument doc, ObjectId oid)
        {
            if (oid == null || oid.root == null)
                throw new ArgumentNullException("oid");
            XmlElement e = FindNode(doc, oid.root);
            if (e == null)
                throw new ArgumentException("No object " + ObjectIdTools.toString(oid) + " on the server.");
            return e;
        }

        internal static List<XmlElement> Children(XmlElement node)
        {
            List<XmlElement> list = new List<XmlElement>();
            foreach (XmlNode n in node.ChildNodes)
                if (n is XmlElement && n.Name == "node")
                    list.Add((XmlElement)n);
            return list;
        }

        internal static List<XmlElement> Descendants(XmlElement node)
        {
            List<XmlElement> list = new List<XmlElement>();
            foreach (XmlElement e in node.SelectNodes(".//node"))
                list.Add(e);
            return list;
        }

        internal static ObjectId IdOf(XmlElement node)
        {
            return new ObjectId(node.GetAttribute("oid"), node.GetAttribute("type"));
        }

        internal static ContentDescriptor Describe(XmlElement node)
        {
            ContentDescriptor d = new ContentDescriptor();
            fill(d, node);
            return d;
        }

        internal static AuthorDescriptor DescribeAuthor(XmlElement node)
        {
            AuthorDescriptor d = new AuthorDescriptor();
            fill(d, node);
            string status = node.GetAttribute("status");
            d.authorStatus = status.Length == 0 ? 0 : int.Parse(status, CultureInfo.InvariantCulture);
            string score = node.GetAttribute("qualityScore");
            d.qualityScore = score.Length == 0 ? 0 : double.Parse(score, CultureInfo.InvariantCulture);
            return d;
        }

        private static void fill(ContentDescriptor d, XmlElement node)
        {
            d.objectId = IdOf(node);
            d.externalId = node.GetAttribute("externalId");
            d.description = node.GetAttribute("description");
        }

        internal static bool IsType(XmlElement node, string type)
        {
            return node.GetAttribute("type").EndsWith(type, StringComparison.Ordinal);
        }

        /// <summary>
        /// Adds a child node whose oid is the parent's plus the next unused segment; the parent's
        /// lastChild attribute keeps a deleted child's segment from being given out again.
        /// </summary>
        internal static XmlElement AddChild(XmlElement parent, string type)
        {
            int next = 1;
            int last;
            if (int.TryParse(parent.GetAttribute("lastChild"), NumberStyles.None, CultureInfo.InvariantCulture, out last))
                next = last + 1;
            string prefix = parent.GetAttribute("oid") + ".";
            foreach (XmlElement c in Children(parent))
            {
                string oid = c.GetAttribute("oid");
                int seg;
                if (oid.StartsWith(prefix) && int.TryParse(oid.Substring(prefix.Length), NumberStyles.None, CultureInfo.InvariantCulture, out seg) && seg >= next)
                    next = seg + 1;
            }
            parent.SetAttribute("lastChild", next.ToString(CultureInfo.InvariantCulture));
            XmlElement child = parent.OwnerDocument.CreateElement("node");
            child.SetAttribute("oid", prefix + next.ToString(CultureInfo.InvariantCulture));
            child.SetAttribute("type", type);
            parent.AppendChild(child);
            return child;
        }

        /// <summary>Removes a node; its parent remembers the segment so it is not given out again.</summary>
        internal static void RemoveNode(XmlElement node)
        {
            XmlElement parent = (XmlElement)node.ParentNode;
            string oid = node.GetAttribute("oid");
            int seg, last;
            if (int.TryParse(oid.Substring(oid.LastIndexOf('.') + 1), NumberStyles.None, CultureInfo.InvariantCulture, out seg)
                && (!int.TryParse(parent.GetAttribute("lastChild"), NumberStyles.None, CultureInfo.InvariantCulture, out last) || last < seg))
                parent.SetAttribute("lastChild", seg.ToString(CultureInfo.InvariantCulture));
            parent.RemoveChild(node);
        }

        internal static List<string> Services(XmlElement node)
        {
            List<string> list = new List<string>();
            foreach (XmlNode n in node.ChildNodes)
                if (n is XmlElement && n.Name == "service")
                    list.Add(((XmlElement)n).GetAttribute("name"));
            return list;
        }
    }
}
