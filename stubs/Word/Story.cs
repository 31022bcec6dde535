// Part of the Word stand-in (Microsoft.Office.Interop.Word): one story (the main text, a header or
// a footer) of a document held as WordML. Character positions run over the story's text, one per
// character (w:t characters, w:tab, w:br as '\n') and one per paragraph end ('\r'). This class maps
// positions to the XML and does the edits that Range, Selection and XMLNode ask for.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    internal class Unit
    {
        public XmlElement Node;   // w:t, w:tab, w:br/w:cr, or the w:p whose end this is
        public int Offset;        // index in the w:t's text, -1 otherwise
        public char Ch;
        public bool IsParagraphEnd { get { return Offset < 0 && Node.LocalName == "p"; } }
    }

    internal class Story
    {
        const string W = WordPackage.W;
        public readonly Document Doc;
        public XmlElement Root;
        public readonly WdStoryType Type;

        int builtVersion = -1;
        List<Unit> units;
        Dictionary<XmlNode, int[]> spans;
        readonly List<WeakReference> liveRanges = new List<WeakReference>();

        public Story(Document doc, XmlElement root, WdStoryType type)
        {
            Doc = doc;
            Root = root;
            Type = type;
        }

        XmlDocument Xml { get { return Root.OwnerDocument; } }

        void Build()
        {
            lock (Doc.Sync)
            {
                if (builtVersion == Doc.Version && units != null) return;
                units = new List<Unit>();
                spans = new Dictionary<XmlNode, int[]>();
                Walk(Root);
                builtVersion = Doc.Version;
            }
        }

        void Walk(XmlElement e)
        {
            foreach (XmlNode n in e.ChildNodes)
            {
                XmlElement c = n as XmlElement;
                if (c == null) continue;
                int start = units.Count;
                if (c.NamespaceURI == W)
                {
                    switch (c.LocalName)
                    {
                        case "t":
                            string text = c.InnerText;
                            for (int i = 0; i < text.Length; i++)
                                units.Add(new Unit { Node = c, Offset = i, Ch = text[i] });
                            break;
                        case "tab":
                        case "ptab":
                            units.Add(new Unit { Node = c, Offset = -1, Ch = '\t' });
                            break;
                        // Every w:br and w:cr gives '\n' here, whatever its type. Word's
                        // Range.Text gives character 11 for a manual line break and character 12
                        // for a page break instead.
                        case "br":
                        case "cr":
                            units.Add(new Unit { Node = c, Offset = -1, Ch = '\n' });
                            break;
                        // A non-breaking hyphen reads as a plain '-' in this stub. Word's
                        // Range.Text gives character 30 for it.
                        case "noBreakHyphen":
                            units.Add(new Unit { Node = c, Offset = -1, Ch = '-' });
                            break;
                        case "p":
                            Walk(c);
                            units.Add(new Unit { Node = c, Offset = -1, Ch = '\r' });
                            break;
                        case "pPr": case "rPr": case "customXmlPr": case "sectPr": case "instrText":
                        case "delText": case "fldChar": case "tblPr": case "tblGrid": case "trPr":
                        case "tcPr": case "sdtPr": case "drawing": case "pict": case "object":
                        case "del": case "moveFrom":
                            break;
                        // Table rows and cells (w:tr, w:tc) are walked here but add no character
                        // of their own, so a cell's text ends with only its paragraph's '\r'. Word
                        // ends each cell and each row with character 13 followed by character 7,
                        // so positions after a table differ from Word's.
                        default:
                            Walk(c);
                            break;
                    }
                }
                spans[c] = new int[] { start, units.Count };
            }
        }

        public List<Unit> Units { get { Build(); return units; } }
        public int Length { get { Build(); return units.Count; } }

        public bool Contains(XmlNode n)
        {
            for (; n != null; n = n.ParentNode)
                if (n == Root) return true;
            return false;
        }

        /// <summary>[start, end) of the characters inside an element of this story.</summary>
        public int[] Span(XmlElement e)
        {
            Build();
            int[] s;
            if (spans.TryGetValue(e, out s)) return s;
            return null;
        }

        public string Text(int a, int b)
        {
            Build();
            a = Clamp(a); b = Clamp(b);
            StringBuilder sb = new StringBuilder();
            for (int i = a; i < b; i++) sb.Append(units[i].Ch);
            return sb.ToString();
        }

        public int Clamp(int p)
        {
            Build();
            return Math.Max(0, Math.Min(p, units.Count));
        }

        public static bool IsBlockLevel(XmlElement e)
        {
            foreach (XmlNode n in e.ChildNodes)
                if (n.IsW("p") || n.IsW("tbl")) return true;
                else if (n.IsW("customXml") && IsBlockLevel((XmlElement)n)) return true;
            return false;
        }

        public static XmlElement ParagraphOf(XmlNode n)
        {
            for (; n != null; n = n.ParentNode)
                if (n.IsW("p")) return (XmlElement)n;
            return null;
        }

        // ---------------------------------------------------------------- live ranges

        public void Register(Range r)
        {
            liveRanges.Add(new WeakReference(r));
            if (liveRanges.Count > 200) liveRanges.RemoveAll(w => !w.IsAlive);
        }

        void Changed()
        {
            Doc.Version++;
            Doc.Saved = false;
        }

        void AdjustInserted(int p, int len)
        {
            foreach (WeakReference w in liveRanges.ToArray())
            {
                Range r = w.Target as Range;
                if (r == null) continue;
                if (r.start > p) r.start += len;
                if (r.end > p) r.end += len;
            }
        }

        void AdjustDeleted(int a, int b)
        {
            foreach (WeakReference w in liveRanges.ToArray())
            {
                Range r = w.Target as Range;
                if (r == null) continue;
                r.start = r.start > b ? r.start - (b - a) : Math.Min(r.start, a);
                r.end = r.end > b ? r.end - (b - a) : Math.Min(r.end, a);
            }
        }

        // ---------------------------------------------------------------- helpers on the XML

        XmlElement W_(string local)
        {
            return Xml.CreateElement("w", local, W);
        }

        static XmlElement Prop(XmlElement e)
        {
            foreach (XmlNode n in e.ChildNodes)
                if (n is XmlElement && n.NamespaceURI == W && n.LocalName.EndsWith("Pr")) return (XmlElement)n;
            return null;
        }

        /// <summary>A shallow copy of an element, keeping its properties child (pPr, rPr, customXmlPr).</summary>
        XmlElement ShallowClone(XmlElement e)
        {
            XmlElement c = (XmlElement)e.CloneNode(false);
            XmlElement pr = Prop(e);
            if (pr != null && pr == e.FirstChild) c.AppendChild(pr.CloneNode(true));
            return c;
        }

        /// <summary>Splits a run so that 'at' (and, for a w:t, its text from 'offset') starts a new
        /// run right after it. Returns the new run.</summary>
        XmlElement SplitRun(XmlElement run, XmlElement at, int offset)
        {
            XmlElement newRun = ShallowClone(run);
            XmlNode move = at;
            if (at.IsW("t") && offset > 0)
            {
                string text = at.InnerText;
                XmlElement rest = (XmlElement)at.CloneNode(false);
                rest.SetAttribute("xml:space", "preserve");
                rest.InnerText = text.Substring(offset);
                at.SetAttribute("xml:space", "preserve");
                at.InnerText = text.Substring(0, offset);
                newRun.AppendChild(rest);
                move = at.NextSibling;
            }
            while (move != null)
            {
                XmlNode next = move.NextSibling;
                newRun.AppendChild(move);
                move = next;
            }
            run.ParentNode.InsertAfter(newRun, run);
            return newRun;
        }

        /// <summary>Where new run-level content goes so that it starts at position p: new nodes go
        /// into 'parent' before 'before' (null: at the end). An empty anchor element takes the
        /// content itself.</summary>
        public void Locate(int p, XmlElement anchor, out XmlElement parent, out XmlNode before)
        {
            Build();
            if (anchor != null && Contains(anchor))
            {
                // A range taken from an element keeps to that element at its edges: content put
                // at its start or end goes inside it.
                int[] s = XMLNodes.NodeSpan(this, anchor);
                if (IsInline(anchor) && (p == s[0] || p == s[1]))
                {
                    parent = anchor;
                    before = p == s[0] && s[0] != s[1] ? FirstContent(anchor) : null;
                    return;
                }
                if (!IsInline(anchor) && s[0] == s[1] && p == s[0])
                {
                    XmlElement para = W_("p");
                    anchor.AppendChild(para);
                    Changed();
                    parent = para; before = null;
                    return;
                }
            }
            if (units.Count == 0)
            {
                XmlElement para = W_("p");
                XmlNode sect = null;
                foreach (XmlNode n in Root.ChildNodes) if (n.IsW("sectPr")) sect = n;
                Root.InsertBefore(para, sect);
                Changed();
                parent = para; before = null;
                return;
            }
            if (p >= units.Count) p = units.Count - 1;
            if (p < 0) p = 0;
            Unit u = units[p];
            if (u.IsParagraphEnd)
            {
                parent = u.Node; before = null;
                return;
            }
            XmlElement run = (XmlElement)u.Node.ParentNode;
            if (!run.IsW("r"))
            {
                parent = run; before = u.Node;
                if (u.Offset > 0) { parent = run; before = SplitText(u.Node, u.Offset); }
                return;
            }
            bool first = true;
            for (XmlNode n = u.Node.PreviousSibling; n != null; n = n.PreviousSibling)
                if (n is XmlElement && !n.IsW("rPr")) first = false;
            if (first && u.Offset <= 0)
            {
                parent = (XmlElement)run.ParentNode; before = run;
                return;
            }
            XmlElement newRun = SplitRun(run, u.Node, u.Offset);
            Changed();
            parent = (XmlElement)newRun.ParentNode; before = newRun;
        }

        XmlNode SplitText(XmlElement t, int offset)
        {
            string text = t.InnerText;
            XmlElement rest = (XmlElement)t.CloneNode(false);
            rest.SetAttribute("xml:space", "preserve");
            rest.InnerText = text.Substring(offset);
            t.InnerText = text.Substring(0, offset);
            t.ParentNode.InsertAfter(rest, t);
            Changed();
            return rest;
        }

        static bool IsInline(XmlElement e)
        {
            return ParagraphOf(e) != null;
        }

        /// <summary>The run properties next to an insertion point, to give inserted text the same
        /// look.</summary>
        static XmlElement NearbyRunProperties(XmlElement parent, XmlNode before)
        {
            XmlNode n = before != null ? before : parent.LastChild;
            XmlElement run = null;
            if (n != null && n.IsW("r")) run = (XmlElement)n;
            else if (before != null && before.PreviousSibling != null && before.PreviousSibling.IsW("r")) run = (XmlElement)before.PreviousSibling;
            if (run == null) return null;
            XmlElement rpr = WordPackage.Child(run, W, "rPr");
            return rpr;
        }

        /// <summary>Splits the paragraph holding the point; the point's content starts the new second
        /// paragraph, returned. Elements between the point and the paragraph are split too.</summary>
        XmlElement SplitParagraphAt(XmlElement parent, XmlNode before)
        {
            XmlElement para = parent.IsW("p") ? parent : ParagraphOf(parent);
            return SplitUpTo(parent, before, para);
        }

        XmlElement SplitUpTo(XmlElement container, XmlNode before, XmlElement stopAt)
        {
            XmlElement clone = ShallowClone(container);
            XmlNode move = before;
            while (move != null)
            {
                XmlNode next = move.NextSibling;
                clone.AppendChild(move);
                move = next;
            }
            container.ParentNode.InsertAfter(clone, container);
            if (container == stopAt) return clone;
            return SplitUpTo((XmlElement)container.ParentNode, clone, stopAt);
        }

        // ---------------------------------------------------------------- edits

        public int InsertText(int p, string text, XmlElement anchor)
        {
            lock (Doc.Sync) { return InsertTextCore(p, text, anchor); }
        }

        public void Delete(int a, int b)
        {
            lock (Doc.Sync) { DeleteCore(a, b); }
        }

        public int InsertBlocks(int p, List<XmlNode> blocks, XmlElement anchor)
        {
            lock (Doc.Sync) { return InsertBlocksCore(p, blocks, anchor); }
        }

        public int[] InsertAfterElement(XmlElement after, List<XmlNode> blocks, List<XmlNode> inline)
        {
            lock (Doc.Sync) { return InsertAfterElementCore(after, blocks, inline); }
        }

        public int InsertInline(int p, List<XmlNode> nodes, XmlElement anchor)
        {
            lock (Doc.Sync) { return InsertInlineCore(p, nodes, anchor); }
        }

        public XmlElement Wrap(int a, int b, XmlElement wrapper)
        {
            lock (Doc.Sync) { return WrapCore(a, b, wrapper); }
        }

        public void ReplaceContent(XmlElement e, string text)
        {
            lock (Doc.Sync) { ReplaceContentCore(e, text); }
        }

        public void RemoveElement(XmlElement e)
        {
            lock (Doc.Sync) { RemoveElementCore(e); }
        }

        public void Unwrap(XmlElement e)
        {
            lock (Doc.Sync) { UnwrapCore(e); }
        }


        /// <summary>Inserts text at p: '\r' ends a paragraph, '\n' and '\v' become line breaks.
        /// Returns the number of positions added.</summary>
        private int InsertTextCore(int p, string text, XmlElement anchor)
        {
            if (string.IsNullOrEmpty(text)) return 0;
            p = Clamp(p);
            XmlElement parent; XmlNode before;
            Locate(p, anchor, out parent, out before);
            XmlElement rpr = NearbyRunProperties(parent, before);
            int added = 0;
            StringBuilder pending = new StringBuilder();
            Action flush = () =>
            {
                if (pending.Length == 0) return;
                XmlElement run = W_("r");
                if (rpr != null) run.AppendChild(rpr.CloneNode(true));
                XmlElement t = W_("t");
                t.SetAttribute("xml:space", "preserve");
                t.InnerText = pending.ToString();
                run.AppendChild(t);
                parent.InsertBefore(run, before);
                added += pending.Length;
                pending.Length = 0;
            };
            foreach (char c in text)
            {
                if (c == '\r')
                {
                    flush();
                    XmlElement second = SplitParagraphAt(parent, before);
                    // Content after the point now starts the second paragraph.
                    parent = second;
                    before = FirstContent(second);
                    added++;
                }
                else if (c == '\n' || c == '\v')
                {
                    flush();
                    XmlElement run = W_("r");
                    if (rpr != null) run.AppendChild(rpr.CloneNode(true));
                    run.AppendChild(W_("br"));
                    parent.InsertBefore(run, before);
                    added++;
                }
                else pending.Append(c);
            }
            flush();
            Changed();
            AdjustInserted(p, added);
            return added;
        }

        /// <summary>The first child after the properties (pPr, customXmlPr).</summary>
        static XmlNode FirstContent(XmlElement e)
        {
            foreach (XmlNode n in e.ChildNodes)
                if (!n.IsW("pPr") && !n.IsW("customXmlPr")) return n;
            return null;
        }

        /// <summary>Removes the characters in [a, b). Removing a paragraph end joins the paragraph to
        /// the next one, which keeps its own paragraph properties; the story's last paragraph end
        /// stays.</summary>
        private void DeleteCore(int a, int b)
        {
            Build();
            a = Clamp(a); b = Clamp(b);
            if (b <= a) return;
            List<Unit> list = units.GetRange(a, b - a);
            XmlElement lastPara = null;
            for (int i = units.Count - 1; i >= 0; i--)
                if (units[i].IsParagraphEnd) { lastPara = units[i].Node; break; }
            int removed = 0;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                Unit u = list[i];
                if (u.IsParagraphEnd)
                {
                    if (u.Node == lastPara) continue;
                    XmlElement next = NextParagraph(u.Node);
                    if (next == null) continue;
                    XmlNode insertBefore = FirstContent(next);
                    List<XmlNode> moving = new List<XmlNode>();
                    foreach (XmlNode n in u.Node.ChildNodes) if (!n.IsW("pPr")) moving.Add(n);
                    foreach (XmlNode n in moving) next.InsertBefore(n, insertBefore);
                    XmlNode parent = u.Node.ParentNode;
                    parent.RemoveChild(u.Node);
                    removed++;
                }
                else if (u.Offset >= 0)
                {
                    string t = u.Node.InnerText;
                    u.Node.InnerText = t.Remove(u.Offset, 1);
                    if (u.Node.InnerText.Length == 0) RemoveAndTidy(u.Node);
                    removed++;
                }
                else
                {
                    RemoveAndTidy(u.Node);
                    removed++;
                }
            }
            Changed();
            AdjustDeleted(a, a + removed < b ? b : a + removed);
        }

        static void RemoveAndTidy(XmlElement e)
        {
            XmlElement run = e.ParentNode as XmlElement;
            run.RemoveChild(e);
            if (run.IsW("r"))
            {
                foreach (XmlNode n in run.ChildNodes) if (!n.IsW("rPr")) return;
                run.ParentNode.RemoveChild(run);
            }
        }

        XmlElement NextParagraph(XmlElement para)
        {
            bool seen = false;
            foreach (XmlNode n in Root.SelectNodes(".//w:p", WordPackage.Ns(Xml)))
            {
                if (seen) return (XmlElement)n;
                if (n == para) seen = true;
            }
            return null;
        }

        /// <summary>Block-level content (paragraphs, tables, block elements) goes in at p: before the
        /// paragraph when p is its start, after it when p is its end, else between the two halves
        /// of the split paragraph. Returns the position after the inserted content.</summary>
        private int InsertBlocksCore(int p, List<XmlNode> blocks, XmlElement anchor)
        {
            Build();
            p = Clamp(p);
            XmlElement container; XmlNode before;
            int[] s = anchor != null && Contains(anchor) && !IsInline(anchor) ? XMLNodes.NodeSpan(this, anchor) : null;
            if (s != null && p == s[1])
            {
                container = anchor; before = null;
            }
            else if (s != null && p == s[0])
            {
                container = anchor; before = FirstContent(anchor);
            }
            else if (units.Count == 0)
            {
                container = Root; before = null;
                foreach (XmlNode n in Root.ChildNodes) if (n.IsW("sectPr")) before = n;
            }
            else
            {
                int q = Math.Min(p, units.Count - 1);
                Unit u = units[q];
                XmlElement para = u.IsParagraphEnd ? u.Node : ParagraphOf(u.Node);
                int[] ps = Span(para);
                if (p == ps[0]) { container = (XmlElement)para.ParentNode; before = para; }
                else if (u.IsParagraphEnd || p >= units.Count) { container = (XmlElement)para.ParentNode; before = para.NextSibling; }
                else
                {
                    XmlElement parent; XmlNode at;
                    Locate(p, null, out parent, out at);
                    XmlElement second = SplitParagraphAt(parent, at);
                    container = (XmlElement)second.ParentNode; before = second;
                }
            }
            int before_len = units.Count;
            foreach (XmlNode b in blocks) container.InsertBefore(b, before);
            Changed();
            int added = Length - before_len;
            AdjustInserted(p, added);
            return p + added;
        }

        /// <summary>Content put right after an element, as its next sibling (a range moved one
        /// character past an element's end stands there). Returns the inserted [start, end).</summary>
        private int[] InsertAfterElementCore(XmlElement after, List<XmlNode> blocks, List<XmlNode> inline)
        {
            int before_len = Length;
            XmlNode parent = after.ParentNode;
            XmlNode next = after.NextSibling;
            if (!IsInline(after))
            {
                if (inline.Count > 0)
                {
                    XmlElement para = W_("p");
                    foreach (XmlNode n in inline) para.AppendChild(n);
                    blocks.Add(para);
                }
                foreach (XmlNode n in blocks) parent.InsertBefore(n, next);
            }
            else if (blocks.Count == 0)
            {
                foreach (XmlNode n in inline) parent.InsertBefore(n, next);
            }
            else
            {
                XmlElement second = SplitParagraphAt((XmlElement)parent, next);
                foreach (XmlNode n in blocks) second.ParentNode.InsertBefore(n, second);
                XmlNode first = FirstContent(second);
                foreach (XmlNode n in inline) second.InsertBefore(n, first);
            }
            Changed();
            int start = Span(after)[1];
            int added = Length - before_len;
            AdjustInserted(start, added);
            return new int[] { start, start + added };
        }

        /// <summary>Run-level content goes in at p. Returns the position after it.</summary>
        private int InsertInlineCore(int p, List<XmlNode> nodes, XmlElement anchor)
        {
            p = Clamp(p);
            int before_len = Length;
            XmlElement parent; XmlNode before;
            Locate(p, anchor, out parent, out before);
            foreach (XmlNode n in nodes) parent.InsertBefore(n, before);
            Changed();
            int added = Length - before_len;
            AdjustInserted(p, added);
            return p + added;
        }

        /// <summary>Wraps [a, b) in a new element: whole paragraphs at block level, otherwise the
        /// runs inside the paragraph.</summary>
        private XmlElement WrapCore(int a, int b, XmlElement wrapper)
        {
            Build();
            a = Clamp(a); b = Clamp(b);
            if (b <= a)
            {
                InsertInline(a, new List<XmlNode> { wrapper }, null);
                return wrapper;
            }
            Unit first = units[a];
            Unit last = units[b - 1];
            XmlElement pa = first.IsParagraphEnd ? first.Node : ParagraphOf(first.Node);
            XmlElement pb = last.IsParagraphEnd ? last.Node : ParagraphOf(last.Node);
            int[] sa = Span(pa), sb = Span(pb);
            // Several paragraphs, or one with its paragraph end, are tagged at block level.
            bool wholeParagraphs = pa != pb || (a == sa[0] && b == sb[1]);
            if (wholeParagraphs)
            {
                XmlElement common = CommonAncestor(pa, pb);
                XmlNode from = ChildOfAncestor(pa, common), to = ChildOfAncestor(pb, common);
                if (from == null || to == null) { from = pa; to = pb; common = (XmlElement)pa.ParentNode; }
                WrapSiblings(common, from, to, wrapper);
            }
            else
            {
                XmlNode fromNode = RunBoundary(a, true);
                XmlNode toNode = RunBoundary(b, false);
                XmlElement common = CommonAncestor(fromNode, toNode);
                XmlNode from = ChildOfAncestor(fromNode, common), to = ChildOfAncestor(toNode, common);
                WrapSiblings(common, from, to, wrapper);
            }
            Changed();
            return wrapper;
        }

        /// <summary>The run (or element) that starts at position p (start) or ends at position p
        /// (end), splitting a run when p falls inside it.</summary>
        XmlNode RunBoundary(int p, bool start)
        {
            Build();
            Unit u = start ? units[p] : units[p - 1];
            XmlElement run = (XmlElement)u.Node.ParentNode;
            if (!run.IsW("r")) return u.Node;
            if (start)
            {
                bool atStart = u.Offset <= 0;
                for (XmlNode n = u.Node.PreviousSibling; n != null; n = n.PreviousSibling)
                    if (n is XmlElement && !n.IsW("rPr")) atStart = false;
                if (!atStart) { run = SplitRun(run, u.Node, u.Offset); Changed(); }
                return run;
            }
            else
            {
                bool atEnd = u.Offset < 0 || u.Offset == u.Node.InnerText.Length - 1;
                for (XmlNode n = u.Node.NextSibling; n != null; n = n.NextSibling)
                    if (n is XmlElement) atEnd = false;
                if (!atEnd)
                {
                    if (u.Offset >= 0 && u.Offset < u.Node.InnerText.Length - 1) SplitRun(run, u.Node, u.Offset + 1);
                    else SplitRun(run, (XmlElement)NextElement(u.Node), 0);
                    Changed();
                }
                return run;
            }
        }

        static XmlNode NextElement(XmlNode n)
        {
            for (n = n.NextSibling; n != null; n = n.NextSibling)
                if (n is XmlElement) return n;
            return null;
        }

        static XmlElement CommonAncestor(XmlNode a, XmlNode b)
        {
            HashSet<XmlNode> up = new HashSet<XmlNode>();
            for (XmlNode n = a.ParentNode; n != null; n = n.ParentNode) up.Add(n);
            for (XmlNode n = b.ParentNode; n != null; n = n.ParentNode)
                if (up.Contains(n)) return (XmlElement)n;
            return null;
        }

        static XmlNode ChildOfAncestor(XmlNode n, XmlElement ancestor)
        {
            for (; n != null; n = n.ParentNode)
                if (n.ParentNode == ancestor) return n;
            return null;
        }

        static void WrapSiblings(XmlElement parent, XmlNode from, XmlNode to, XmlElement wrapper)
        {
            parent.InsertBefore(wrapper, from);
            XmlNode n = from;
            while (n != null)
            {
                XmlNode next = n.NextSibling;
                bool stop = n == to;
                if (!n.IsW("sectPr") && !n.IsW("customXmlPr") && !n.IsW("pPr")) wrapper.AppendChild(n);
                if (stop) break;
                n = next;
            }
        }

        /// <summary>Puts text in place of an element's content, keeping its properties child and
        /// the look of its first run.</summary>
        private void ReplaceContentCore(XmlElement e, string text)
        {
            int[] s = Span(e);
            XmlElement rpr = null;
            XmlNode firstRun = e.SelectSingleNode(".//w:r/w:rPr", WordPackage.Ns(Xml));
            if (firstRun != null) rpr = (XmlElement)firstRun.CloneNode(true);
            bool block = IsBlockLevel(e);
            XmlElement firstPara = block ? (XmlElement)e.SelectSingleNode(".//w:p", WordPackage.Ns(Xml)) : null;
            List<XmlNode> remove = new List<XmlNode>();
            foreach (XmlNode n in e.ChildNodes) if (!n.IsW("customXmlPr")) remove.Add(n);
            foreach (XmlNode n in remove) e.RemoveChild(n);
            XmlElement target = e;
            if (block)
            {
                XmlElement para = W_("p");
                if (firstPara != null)
                {
                    XmlElement ppr = WordPackage.Child(firstPara, W, "pPr");
                    if (ppr != null) para.AppendChild(ppr.CloneNode(true));
                }
                e.AppendChild(para);
                target = para;
            }
            if (!string.IsNullOrEmpty(text))
            {
                XmlElement run = W_("r");
                if (rpr != null) run.AppendChild(rpr);
                XmlElement t = W_("t");
                t.SetAttribute("xml:space", "preserve");
                t.InnerText = text;
                run.AppendChild(t);
                target.AppendChild(run);
            }
            int oldLen = s == null ? 0 : s[1] - s[0];
            Changed();
            if (s != null)
            {
                int newLen = Span(e)[1] - Span(e)[0];
                AdjustDeleted(s[0], s[1]);
                AdjustInserted(s[0], newLen);
            }
        }

        /// <summary>Removes an element with its content.</summary>
        private void RemoveElementCore(XmlElement e)
        {
            int[] s = Span(e);
            XmlNode parent = e.ParentNode;
            parent.RemoveChild(e);
            // A story keeps at least one paragraph.
            if (parent == Root && Root.SelectSingleNode(".//w:p", WordPackage.Ns(Xml)) == null)
            {
                XmlNode sect = null;
                foreach (XmlNode n in Root.ChildNodes) if (n.IsW("sectPr")) sect = n;
                Root.InsertBefore(W_("p"), sect);
            }
            Changed();
            if (s != null) AdjustDeleted(s[0], s[1]);
        }

        /// <summary>Removes an element's tags, keeping its content in place.</summary>
        private void UnwrapCore(XmlElement e)
        {
            XmlNode parent = e.ParentNode;
            List<XmlNode> kids = new List<XmlNode>();
            foreach (XmlNode n in e.ChildNodes) if (!n.IsW("customXmlPr")) kids.Add(n);
            foreach (XmlNode n in kids) parent.InsertBefore(n, e);
            parent.RemoveChild(e);
            Changed();
        }
    }
}
