// Part of the Word stand-in (Microsoft.Office.Interop.Word): checks a document's AMP elements
// against the schemas attached to it (the XSD files of the per-user schema library), as Word's
// XMLSchemaViolations does. Elements of namespaces without an installed schema are not checked.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace Microsoft.Office.Interop.Word
{
    internal static class SchemaCheck
    {
        public static XMLNodes Violations(Document doc)
        {
            List<XMLNode> bad = new List<XMLNode>();
            XmlSchemaSet schemas = new XmlSchemaSet();
            List<string> attached = doc.AttachedSchemas();
            Dictionary<string, string> locations = new Dictionary<string, string>();
            if (doc.Application != null)
                foreach (XMLNamespace ns in doc.Application.XMLNamespaces.Load())
                    locations[ns.URI] = ns.Location;
            foreach (string uri in attached)
            {
                string loc;
                if (locations.TryGetValue(uri, out loc) && System.IO.File.Exists(loc))
                {
                    try { schemas.Add(uri, loc); }
                    catch (XmlSchemaException) { }
                }
            }
            List<XMLNode> all = new List<XMLNode>();
            foreach (XMLNode n in doc.XMLNodes) { n.validationError = null; all.Add(n); }
            if (schemas.Count == 0) return new XMLNodes(doc, bad, null, false);

            // The AMP elements as plain XML: attributes from w:attr, text only in elements
            // without child elements.
            XmlDocument mirror = new XmlDocument();
            Dictionary<XmlNode, XMLNode> back = new Dictionary<XmlNode, XMLNode>();
            XmlNode holder = mirror;
            foreach (XMLNode top in all)
            {
                if (top.ParentNode != null || !schemas.Contains(top.NamespaceURI)) continue;
                if (mirror.DocumentElement != null) continue; // one document element: the first root
                mirror.AppendChild(Mirror(mirror, top, back));
            }
            if (mirror.DocumentElement == null) return new XMLNodes(doc, bad, null, false);
            mirror.Schemas = schemas;
            mirror.Validate((sender, e) =>
            {
                XmlSchemaValidationException ex = e.Exception as XmlSchemaValidationException;
                XmlNode src = ex == null ? null : ex.SourceObject as XmlNode;
                if (src is XmlAttribute) src = ((XmlAttribute)src).OwnerElement;
                if (src is XmlText) src = src.ParentNode;
                XMLNode node;
                if (src != null && back.TryGetValue(src, out node))
                {
                    if (node.validationError == null) node.validationError = e.Message;
                    if (!bad.Contains(node)) bad.Add(node);
                }
            });
            bad.Sort((a, b) => all.IndexOf(a) - all.IndexOf(b));
            return new XMLNodes(doc, bad, null, false);
        }

        static XmlElement Mirror(XmlDocument mirror, XMLNode node, Dictionary<XmlNode, XMLNode> back)
        {
            XmlElement e = mirror.CreateElement(node.BaseName, node.NamespaceURI);
            back[e] = node;
            foreach (XMLNode a in node.Attributes)
                e.SetAttribute(a.BaseName, a.NamespaceURI ?? "", a.NodeValue);
            XMLNodes kids = node.ChildNodes;
            if (kids.Count == 0)
            {
                string text = node.Text;
                if (text.Length > 0) e.AppendChild(mirror.CreateTextNode(text));
            }
            foreach (XMLNode k in kids) e.AppendChild(Mirror(mirror, k, back));
            return e;
        }
    }
}
