// Part of the Word stand-in (Microsoft.Office.Interop.Word): reading the content that InsertXML is
// given and writing a range out as flat-OPC WordML, as Word's Range.InsertXML and XML do.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    internal static class WordMLContent
    {
        /// <summary>The body content of flat-OPC WordML or a w:document, imported into 'into': the
        /// blocks to insert, then the runs of a last paragraph that joins the paragraph at the
        /// insertion point.</summary>
        public static void Split(XmlDocument into, string xml, out List<XmlNode> blocks, out List<XmlNode> inline)
        {
            blocks = new List<XmlNode>();
            inline = new List<XmlNode>();
            XmlDocument src = new XmlDocument();
            src.PreserveWhitespace = false;
            src.LoadXml(xml);
            XmlElement body;
            if (src.DocumentElement.LocalName == "package" && src.DocumentElement.NamespaceURI == WordPackage.PKG)
                body = new WordPackage(src).Body();
            else
                body = (XmlElement)src.DocumentElement.SelectSingleNode("descendant-or-self::w:body", WordPackage.Ns(src));
            if (body == null) throw new ArgumentException("The XML holds no document body.");
            List<XmlElement> content = new List<XmlElement>();
            foreach (XmlElement e in body.ChildNodes.OfElements())
                if (!e.IsW("sectPr")) content.Add(e);
            if (content.Count > 0 && content[content.Count - 1].IsW("p"))
            {
                XmlElement last = content[content.Count - 1];
                content.RemoveAt(content.Count - 1);
                bool empty = true;
                foreach (XmlElement e in last.ChildNodes.OfElements())
                    if (!e.IsW("pPr")) empty = false;
                if (content.Count > 0 && !empty)
                    content.Add(last);          // after blocks, a paragraph with text stays one
                else if (content.Count == 0)
                    foreach (XmlElement e in last.ChildNodes.OfElements())
                        if (!e.IsW("pPr")) inline.Add(into.ImportNode(e, true));
            }
            foreach (XmlElement e in content) blocks.Add(into.ImportNode(e, true));
        }

        /// <summary>[start, end) of a story as flat-OPC WordML: the document's package with only
        /// that stretch left in its body. Elements that the stretch only partly holds lose their
        /// tags.</summary>
        public static string Extract(Story story, int start, int end)
        {
            XmlDocument copy = (XmlDocument)story.Doc.Package.Xml.CloneNode(true);
            WordPackage pkg = new WordPackage(copy);
            Document scratch = new Document(null, pkg, null);
            Story s = scratch.MainStory;
            XmlElement body = s.Root;
            if (story != story.Doc.MainStory)
            {
                // A header or footer: its content stands in the copy's body.
                List<XmlNode> old = new List<XmlNode>();
                foreach (XmlNode n in body.ChildNodes) if (!n.IsW("sectPr")) old.Add(n);
                XmlNode sect = null;
                foreach (XmlNode n in body.ChildNodes) if (n.IsW("sectPr")) sect = n;
                foreach (XmlNode n in old) body.RemoveChild(n);
                foreach (XmlNode n in story.Root.ChildNodes) body.InsertBefore(copy.ImportNode(n, true), sect);
                scratch.Version++;
            }
            List<XmlElement> partial = new List<XmlElement>();
            foreach (XmlNode n in body.SelectNodes(".//w:customXml", WordPackage.Ns(copy)))
            {
                int[] span = XMLNodes.NodeSpan(s, (XmlElement)n);
                if (span[0] < start || span[1] > end) partial.Add((XmlElement)n);
            }
            s.Delete(end, s.Length);
            s.Delete(0, start);
            foreach (XmlElement e in partial) if (e.ParentNode != null) s.Unwrap(e);
            return pkg.ToFlat();
        }
    }
}
