// Part of the Word stand-in (Microsoft.Office.Interop.Word): a document's package held as flat-OPC
// WordML (the pkg:package form of Word's Document.WordOpenXML), read from and written to .docx and
// flat .xml files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    internal class WordPackage
    {
        public const string PKG = "http://schemas.microsoft.com/office/2006/xmlPackage";
        public const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        public const string REL = "http://schemas.openxmlformats.org/package/2006/relationships";
        public const string CT = "http://schemas.openxmlformats.org/package/2006/content-types";
        public const string OFFICE_DOC_REL = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        public const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        public const string SETTINGS_REL = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";
        public const string SETTINGS_TYPE = "application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml";
        public const string RELS_TYPE = "application/vnd.openxmlformats-package.relationships+xml";
        public const string DOC_TYPE = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";

        public XmlDocument Xml;

        public WordPackage(XmlDocument xml)
        {
            Xml = xml;
        }

        public static XmlNamespaceManager Ns(XmlDocument doc)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("pkg", PKG);
            ns.AddNamespace("w", W);
            ns.AddNamespace("rel", REL);
            return ns;
        }

        /// <summary>Parses flat-OPC WordML, dropping whitespace between elements.</summary>
        public static WordPackage FromFlat(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = false;
            doc.LoadXml(xml);
            return new WordPackage(doc);
        }

        public static WordPackage Blank()
        {
            // A new document in Word also carries styles, settings, font table, theme and document
            // properties parts, and page size and margins in w:sectPr. This blank package has only
            // the two relationship parts and a document part with an empty paragraph and an empty
            // w:sectPr.
            return FromFlat(
                "<?xml version=\"1.0\" standalone=\"yes\"?><?mso-application progid=\"Word.Document\"?>" +
                "<pkg:package xmlns:pkg=\"" + PKG + "\">" +
                "<pkg:part pkg:name=\"/_rels/.rels\" pkg:contentType=\"" + RELS_TYPE + "\" pkg:padding=\"512\"><pkg:xmlData>" +
                "<Relationships xmlns=\"" + REL + "\"><Relationship Id=\"rId1\" Type=\"" + OFFICE_DOC_REL + "\" Target=\"word/document.xml\"/></Relationships>" +
                "</pkg:xmlData></pkg:part>" +
                "<pkg:part pkg:name=\"/word/_rels/document.xml.rels\" pkg:contentType=\"" + RELS_TYPE + "\" pkg:padding=\"256\"><pkg:xmlData>" +
                "<Relationships xmlns=\"" + REL + "\"/></pkg:xmlData></pkg:part>" +
                "<pkg:part pkg:name=\"/word/document.xml\" pkg:contentType=\"" + DOC_TYPE + "\"><pkg:xmlData>" +
                "<w:document xmlns:w=\"" + W + "\"><w:body><w:p/><w:sectPr/></w:body></w:document>" +
                "</pkg:xmlData></pkg:part></pkg:package>");
        }

        /// <summary>Reads a .docx (zip package) into the flat form.</summary>
        public static WordPackage FromDocx(string path)
        {
            Dictionary<string, string> defaults = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" standalone=\"yes\"?><?mso-application progid=\"Word.Document\"?>");
            sb.Append("<pkg:package xmlns:pkg=\"" + PKG + "\"/>");
            XmlDocument flat = new XmlDocument();
            flat.LoadXml(sb.ToString());
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                ZipArchiveEntry ctEntry = zip.GetEntry("[Content_Types].xml");
                if (ctEntry != null)
                {
                    XmlDocument ct = new XmlDocument();
                    using (Stream s = ctEntry.Open()) ct.Load(s);
                    foreach (XmlElement e in ct.DocumentElement.ChildNodes.OfElements())
                    {
                        if (e.LocalName == "Default") defaults[e.GetAttribute("Extension")] = e.GetAttribute("ContentType");
                        if (e.LocalName == "Override") overrides[e.GetAttribute("PartName")] = e.GetAttribute("ContentType");
                    }
                }
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (entry.FullName == "[Content_Types].xml" || entry.FullName.EndsWith("/")) continue;
                    string name = "/" + entry.FullName;
                    string type;
                    if (!overrides.TryGetValue(name, out type))
                    {
                        string ext = Path.GetExtension(name).TrimStart('.');
                        if (!defaults.TryGetValue(ext, out type)) type = "application/octet-stream";
                    }
                    // Word's WordOpenXML gives the package relationship parts a pkg:padding
                    // attribute, as Blank does. Parts read from a .docx here get none.
                    XmlElement part = flat.CreateElement("pkg", "part", PKG);
                    part.SetAttribute("name", PKG, name);
                    part.SetAttribute("contentType", PKG, type);
                    byte[] data;
                    using (Stream s = entry.Open())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        data = ms.ToArray();
                    }
                    if (type.EndsWith("xml"))
                    {
                        XmlDocument partDoc = new XmlDocument();
                        partDoc.PreserveWhitespace = false;
                        using (MemoryStream ms = new MemoryStream(data)) partDoc.Load(ms);
                        XmlElement xmlData = flat.CreateElement("pkg", "xmlData", PKG);
                        xmlData.AppendChild(flat.ImportNode(partDoc.DocumentElement, true));
                        part.AppendChild(xmlData);
                    }
                    else
                    {
                        part.SetAttribute("compression", PKG, "store");
                        XmlElement bin = flat.CreateElement("pkg", "binaryData", PKG);
                        bin.InnerText = Convert.ToBase64String(data);
                        part.AppendChild(bin);
                    }
                    flat.DocumentElement.AppendChild(part);
                }
            }
            return new WordPackage(flat);
        }

        public void SaveDocx(string path)
        {
            if (File.Exists(path)) File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                StringBuilder ct = new StringBuilder();
                ct.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
                ct.Append("<Types xmlns=\"" + CT + "\">");
                ct.Append("<Default Extension=\"rels\" ContentType=\"" + RELS_TYPE + "\"/>");
                ct.Append("<Default Extension=\"xml\" ContentType=\"application/xml\"/>");
                List<KeyValuePair<string, byte[]>> files = new List<KeyValuePair<string, byte[]>>();
                foreach (XmlElement part in Parts())
                {
                    string name = part.GetAttribute("name", PKG);
                    string type = part.GetAttribute("contentType", PKG);
                    if (!name.EndsWith(".rels"))
                        ct.Append("<Override PartName=\"" + SecurityElementEscape(name) + "\" ContentType=\"" + SecurityElementEscape(type) + "\"/>");
                    byte[] data;
                    XmlElement xmlData = Child(part, PKG, "xmlData");
                    if (xmlData != null)
                    {
                        XmlElement root = null;
                        foreach (XmlElement e in xmlData.ChildNodes.OfElements()) { root = e; break; }
                        data = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n" + (root == null ? "" : root.OuterXml));
                    }
                    else
                    {
                        XmlElement bin = Child(part, PKG, "binaryData");
                        data = bin == null ? new byte[0] : Convert.FromBase64String(bin.InnerText);
                    }
                    files.Add(new KeyValuePair<string, byte[]>(name.TrimStart('/'), data));
                }
                ct.Append("</Types>");
                files.Insert(0, new KeyValuePair<string, byte[]>("[Content_Types].xml", Encoding.UTF8.GetBytes(ct.ToString())));
                foreach (KeyValuePair<string, byte[]> f in files)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(f.Key);
                    using (Stream s = entry.Open()) s.Write(f.Value, 0, f.Value.Length);
                }
            }
        }

        static string SecurityElementEscape(string s)
        {
            return System.Security.SecurityElement.Escape(s);
        }

        /// <summary>The flat form without indentation, as Word's WordOpenXML gives it.</summary>
        public string ToFlat()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" standalone=\"yes\"?>\r\n<?mso-application progid=\"Word.Document\"?>\r\n");
            sb.Append(Xml.DocumentElement.OuterXml);
            return sb.ToString();
        }

        public IEnumerable<XmlElement> Parts()
        {
            foreach (XmlElement e in Xml.DocumentElement.ChildNodes.OfElements())
                if (e.LocalName == "part" && e.NamespaceURI == PKG) yield return e;
        }

        public XmlElement Part(string name)
        {
            foreach (XmlElement p in Parts())
                if (p.GetAttribute("name", PKG) == name) return p;
            return null;
        }

        /// <summary>The root element of an XML part, or null.</summary>
        public XmlElement PartRoot(string name)
        {
            XmlElement p = Part(name);
            if (p == null) return null;
            XmlElement data = Child(p, PKG, "xmlData");
            if (data == null) return null;
            foreach (XmlElement e in data.ChildNodes.OfElements()) return e;
            return null;
        }

        public XmlElement AddPart(string name, string type, XmlElement root)
        {
            XmlElement part = Xml.CreateElement("pkg", "part", PKG);
            part.SetAttribute("name", PKG, name);
            part.SetAttribute("contentType", PKG, type);
            XmlElement data = Xml.CreateElement("pkg", "xmlData", PKG);
            data.AppendChild(root);
            part.AppendChild(data);
            Xml.DocumentElement.AppendChild(part);
            return root;
        }

        /// <summary>The main document part's name, found through the package relationships.</summary>
        public string MainPartName()
        {
            XmlElement rels = PartRoot("/_rels/.rels");
            if (rels != null)
                foreach (XmlElement r in rels.ChildNodes.OfElements())
                    if (r.GetAttribute("Type") == OFFICE_DOC_REL)
                        return "/" + r.GetAttribute("Target").TrimStart('/');
            return "/word/document.xml";
        }

        public XmlElement DocumentRoot()
        {
            return PartRoot(MainPartName());
        }

        public XmlElement Body()
        {
            XmlElement d = DocumentRoot();
            return d == null ? null : Child(d, W, "body");
        }

        string RelsNameOf(string partName)
        {
            string dir = partName.Substring(0, partName.LastIndexOf('/') + 1);
            return dir + "_rels/" + partName.Substring(partName.LastIndexOf('/') + 1) + ".rels";
        }

        /// <summary>Relationship targets of the main part, as part names, by relationship id.</summary>
        public string ResolveMainRelationship(string id)
        {
            string main = MainPartName();
            XmlElement rels = PartRoot(RelsNameOf(main));
            if (rels == null) return null;
            foreach (XmlElement r in rels.ChildNodes.OfElements())
                if (r.GetAttribute("Id") == id)
                    return ResolveTarget(main, r.GetAttribute("Target"));
            return null;
        }

        static string ResolveTarget(string source, string target)
        {
            if (target.StartsWith("/")) return target;
            string dir = source.Substring(0, source.LastIndexOf('/') + 1);
            return new Uri(new Uri("http://x" + dir), target).AbsolutePath;
        }

        /// <summary>The settings part's root (w:settings), created with its relationship when asked.</summary>
        public XmlElement Settings(bool create)
        {
            string main = MainPartName();
            XmlElement rels = PartRoot(RelsNameOf(main));
            if (rels != null)
                foreach (XmlElement r in rels.ChildNodes.OfElements())
                    if (r.GetAttribute("Type") == SETTINGS_REL)
                    {
                        XmlElement s = PartRoot(ResolveTarget(main, r.GetAttribute("Target")));
                        if (s != null) return s;
                    }
            if (!create) return null;
            if (rels == null)
            {
                XmlElement relsRoot = Xml.CreateElement("Relationships", REL);
                AddPart(RelsNameOf(main), RELS_TYPE, relsRoot);
                rels = relsRoot;
            }
            int n = 1;
            while (FindRel(rels, "rId" + n)) n++;
            XmlElement rel = Xml.CreateElement("Relationship", REL);
            rel.SetAttribute("Id", "rId" + n);
            rel.SetAttribute("Type", SETTINGS_REL);
            rel.SetAttribute("Target", "settings.xml");
            rels.AppendChild(rel);
            XmlElement settings = Xml.CreateElement("w", "settings", W);
            string dir = main.Substring(0, main.LastIndexOf('/') + 1);
            return AddPart(dir + "settings.xml", SETTINGS_TYPE, settings);
        }

        static bool FindRel(XmlElement rels, string id)
        {
            foreach (XmlElement r in rels.ChildNodes.OfElements())
                if (r.GetAttribute("Id") == id) return true;
            return false;
        }

        public static XmlElement Child(XmlElement parent, string ns, string local)
        {
            foreach (XmlNode n in parent.ChildNodes)
                if (n is XmlElement && n.LocalName == local && n.NamespaceURI == ns) return (XmlElement)n;
            return null;
        }
    }

    internal static class XmlExtensions
    {
        public static IEnumerable<XmlElement> OfElements(this XmlNodeList list)
        {
            List<XmlElement> result = new List<XmlElement>();
            foreach (XmlNode n in list)
                if (n is XmlElement) result.Add((XmlElement)n);
            return result;
        }

        public static bool IsW(this XmlNode n, string local)
        {
            return n is XmlElement && n.LocalName == local && n.NamespaceURI == WordPackage.W;
        }
    }
}
