// Stand-in for Word's XMLNode and XMLNodes (Microsoft.Office.Interop.Word): an AMP element is a
// w:customXml element (w:uri, w:element) whose attributes are w:customXmlPr/w:attr entries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class XMLNode
    {
        const string W = WordPackage.W;
        private readonly Document doc_;
        internal readonly XmlElement elem;     // the w:customXml element, or for an attribute its owner
        internal readonly XmlElement attr;     // the w:attr element for an attribute node
        internal string validationError;
        private readonly ValidationErrorTextProperty validationErrorText_;

        internal XMLNode(Document doc, XmlElement element, XmlElement attribute)
        {
            doc_ = doc;
            elem = element;
            attr = attribute;
            validationErrorText_ = new ValidationErrorTextProperty(this);
        }

        Story Story { get { return doc_.StoryOf(elem); } }

        public Document OwnerDocument { get { return doc_; } }
        public Application Application { get { return doc_.Application; } }

        public WdXMLNodeType NodeType
        {
            get { return attr == null ? WdXMLNodeType.wdXMLNodeElement : WdXMLNodeType.wdXMLNodeAttribute; }
        }

        public string BaseName
        {
            get { return attr == null ? elem.GetAttribute("element", W) : attr.GetAttribute("name", W); }
        }

        public string NamespaceURI
        {
            get { return attr == null ? elem.GetAttribute("uri", W) : attr.GetAttribute("uri", W); }
        }

        /// <summary>The enclosing AMP element (for an attribute, its owner).</summary>
        public XMLNode ParentNode
        {
            get
            {
                if (attr != null) return doc_.NodeFor(elem);
                for (XmlNode n = elem.ParentNode; n != null; n = n.ParentNode)
                    if (n.IsW("customXml")) return doc_.NodeFor((XmlElement)n);
                return null;
            }
        }

        /// <summary>The AMP elements directly inside this one.</summary>
        public XMLNodes ChildNodes
        {
            get
            {
                List<XMLNode> list = new List<XMLNode>();
                if (attr == null) CollectChildren(elem, list);
                return new XMLNodes(doc_, list, this, false);
            }
        }

        void CollectChildren(XmlElement e, List<XMLNode> list)
        {
            foreach (XmlNode n in e.ChildNodes)
            {
                if (n.IsW("customXml")) list.Add(doc_.NodeFor((XmlElement)n));
                else if (n is XmlElement && !n.IsW("customXmlPr")) CollectChildren((XmlElement)n, list);
            }
        }

        public bool HasChildNodes { get { return ChildNodes.Count > 0; } }

        public XMLNode FirstChild { get { XMLNodes c = ChildNodes; return c.Count == 0 ? null : c.get_Item(1); } }
        public XMLNode LastChild { get { XMLNodes c = ChildNodes; return c.Count == 0 ? null : c.get_Item(c.Count); } }

        public XMLNode NextSibling { get { return Sibling(1); } }
        public XMLNode PreviousSibling { get { return Sibling(-1); } }

        XMLNode Sibling(int step)
        {
            XMLNode parent = ParentNode;
            if (attr != null || parent == null) return null;
            XMLNodes kids = parent.ChildNodes;
            for (int i = 1; i <= kids.Count; i++)
                if (kids.get_Item(i) == this)
                    return i + step >= 1 && i + step <= kids.Count ? kids.get_Item(i + step) : null;
            return null;
        }

        /// <summary>The attribute nodes (w:customXmlPr/w:attr) of the element.</summary>
        public XMLNodes Attributes
        {
            get
            {
                List<XMLNode> list = new List<XMLNode>();
                if (attr == null)
                {
                    XmlElement pr = WordPackage.Child(elem, W, "customXmlPr");
                    if (pr != null)
                        foreach (XmlElement a in pr.ChildNodes.OfElements())
                            if (a.IsW("attr")) list.Add(new XMLNode(doc_, elem, a));
                }
                return new XMLNodes(doc_, list, this, true);
            }
        }

        internal XMLNode AddAttribute(string name, string ns)
        {
            XmlElement pr = WordPackage.Child(elem, W, "customXmlPr");
            if (pr == null)
            {
                pr = elem.OwnerDocument.CreateElement("w", "customXmlPr", W);
                elem.PrependChild(pr);
            }
            foreach (XmlElement a in pr.ChildNodes.OfElements())
                if (a.IsW("attr") && a.GetAttribute("name", W) == name && a.GetAttribute("uri", W) == (ns ?? ""))
                    return new XMLNode(doc_, elem, a);
            XmlElement at = elem.OwnerDocument.CreateElement("w", "attr", W);
            if (!string.IsNullOrEmpty(ns)) at.SetAttribute("uri", W, ns);
            at.SetAttribute("name", W, name);
            at.SetAttribute("val", W, "");
            pr.AppendChild(at);
            Touch();
            return new XMLNode(doc_, elem, at);
        }

        void Touch()
        {
            doc_.Version++;
            doc_.Saved = false;
        }

        /// <summary>The element's content (an empty element gives a collapsed range at its
        /// place; a block element's range leaves out its last paragraph end).</summary>
        public Range Range
        {
            get
            {
                Story s = Story;
                int[] span = XMLNodes.NodeSpan(s, elem);
                return new Range(s, span[0], span[1], elem);
            }
        }

        /// <summary>An element's text; an attribute's value.</summary>
        public string Text
        {
            get
            {
                if (attr != null) return attr.GetAttribute("val", W);
                int[] span = XMLNodes.NodeSpan(Story, elem);
                return Story.Text(span[0], span[1]);
            }
            set
            {
                if (attr != null) { attr.SetAttribute("val", W, value ?? ""); Touch(); return; }
                Story.ReplaceContent(elem, value);
                doc_.Edited();
            }
        }

        public string NodeValue
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>Read as ValidationErrorText[advanced]: why the element breaks its schema, after
        /// the document's XMLSchemaViolations were asked for.</summary>
        public ValidationErrorTextProperty ValidationErrorText { get { return validationErrorText_; } }

        public WdXMLValidationStatus ValidationStatus
        {
            get { return validationError == null ? WdXMLValidationStatus.wdXMLValidationStatusOK : WdXMLValidationStatus.wdXMLValidationStatusCustom; }
        }

        /// <summary>Checks the document against its schemas, which sets this node's status.</summary>
        public void Validate()
        {
            SchemaCheck.Violations(doc_);
        }

        /// <summary>Removes the element's tags (an attribute: the attribute); the content stays.</summary>
        public void Delete()
        {
            if (attr != null)
            {
                attr.ParentNode.RemoveChild(attr);
                Touch();
                return;
            }
            Story.Unwrap(elem);
            doc_.Edited();
        }

        /// <summary>Removes a child element with its content.</summary>
        public void RemoveChild(XMLNode ChildElement)
        {
            if (ChildElement.attr != null) { ChildElement.Delete(); return; }
            Story.RemoveElement(ChildElement.elem);
            doc_.Edited();
        }

        /// <summary>The element (with its content) as flat-OPC WordML.</summary>
        public string WordOpenXML { get { return get_XML(false); } }

        public string get_XML(bool DataOnly)
        {
            Story s = Story;
            int[] span = s.Span(elem);
            return WordMLContent.Extract(s, span[0], span[1]);
        }
    }

    /// <summary>The parameterized ValidationErrorText property, read as node.ValidationErrorText[true].</summary>
    public class ValidationErrorTextProperty
    {
        private readonly XMLNode node_;

        internal ValidationErrorTextProperty(XMLNode node)
        {
            node_ = node;
        }

        public string this[bool Advanced]
        {
            get { return node_.validationError ?? ""; }
        }
    }

    public class XMLNodes : IEnumerable
    {
        private readonly Document doc_;
        private readonly List<XMLNode> list_;
        private readonly XMLNode owner_;         // the element whose children or attributes these are
        private readonly bool attributes_;
        internal Range addTarget;                // the range that Add wraps when it is given none

        internal XMLNodes(Document doc, List<XMLNode> list, XMLNode owner, bool attributes)
        {
            doc_ = doc;
            list_ = list;
            owner_ = owner;
            attributes_ = attributes;
        }

        public int Count { get { return list_.Count; } }

        public XMLNode get_Item(int Index)
        {
            if (Index < 1 || Index > list_.Count)
                throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
            return list_[Index - 1];
        }

        [IndexerName("Items")]
        public XMLNode this[int Index] { get { return get_Item(Index); } }

        public IEnumerator GetEnumerator() { return list_.GetEnumerator(); }

        /// <summary>Adds an element around a range (by default the collection's own range or the
        /// selection), or, on Attributes, an attribute (an existing one of that name is returned).</summary>
        public XMLNode Add(string Name, string Namespace, ref object Range)
        {
            if (attributes_) return owner_.AddAttribute(Name, Namespace);
            Range target = Range as Range;
            if (target == null && Range is Selection) target = ((Selection)Range).r;
            if (target == null && owner_ != null) target = owner_.Range;
            if (target == null) target = addTarget;
            if (target == null) target = doc_.ActiveWindow.Selection.r;
            Story story = target.story;
            XmlElement e = story.Root.OwnerDocument.CreateElement("w", "customXml", WordPackage.W);
            e.SetAttribute("uri", WordPackage.W, Namespace ?? "");
            e.SetAttribute("element", WordPackage.W, Name);
            story.Wrap(target.start, target.end, e);
            doc_.Edited();
            return doc_.NodeFor(e);
        }

        // ---------------------------------------------------------------- queries used elsewhere

        /// <summary>[start, end) of an element's Range: a block element's last paragraph end is left out.</summary>
        internal static int[] NodeSpan(Story s, XmlElement e)
        {
            int[] span = s.Span(e);
            if (span == null) return new int[] { 0, 0 };
            int a = span[0], b = span[1];
            if (b > a && Story.IsBlockLevel(e) && s.Units[b - 1].IsParagraphEnd) b--;
            return new int[] { a, b };
        }

        /// <summary>The elements in or partly in [start, end), in document order (all of them
        /// when whole is set).</summary>
        internal static XMLNodes ForRange(Story s, int start, int end, bool whole)
        {
            List<XMLNode> list = new List<XMLNode>();
            foreach (XmlNode n in s.Root.SelectNodes(".//w:customXml", WordPackage.Ns(s.Root.OwnerDocument)))
            {
                XmlElement e = (XmlElement)n;
                if (!whole)
                {
                    int[] span = NodeSpan(s, e);
                    int[] raw = s.Span(e);
                    bool overlaps = start == end
                        ? raw[0] <= start && (start < raw[1] || raw[0] == raw[1] && raw[0] == start)
                        : span[0] < end && span[1] > start || (span[0] == span[1] && span[0] >= start && span[0] < end);
                    if (!overlaps) continue;
                }
                list.Add(s.Doc.NodeFor(e));
            }
            return new XMLNodes(s.Doc, list, null, false);
        }

        /// <summary>The innermost element holding all of [start, end).</summary>
        internal static XMLNode ParentOf(Story s, int start, int end, XmlElement anchor)
        {
            // A range taken from an element, at one of its edges, is in that element.
            if (anchor != null && s.Contains(anchor))
            {
                int[] a = NodeSpan(s, anchor);
                if (a[0] <= start && end <= a[1] && (start == a[0] || end == a[1])) return s.Doc.NodeFor(anchor);
            }
            XmlElement best = null;
            foreach (XmlNode n in s.Root.SelectNodes(".//w:customXml", WordPackage.Ns(s.Root.OwnerDocument)))
            {
                XmlElement e = (XmlElement)n;
                int[] span = NodeSpan(s, e);
                int[] raw = s.Span(e);
                bool holds = start == end
                    ? raw[0] <= start && (start < raw[1] || raw[0] == raw[1] && raw[0] == start)
                    : span[0] <= start && end <= span[1];
                if (holds) best = e; // later matches in document order are nested deeper
            }
            return best == null ? null : s.Doc.NodeFor(best);
        }
    }
}
