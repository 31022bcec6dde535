// Stand-in for Word's Range (Microsoft.Office.Interop.Word.Range) and the small objects reached
// from it (Font, Fields, Field, Tables): a stretch [Start, End) of character positions in one story.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        internal Story story;
        internal int start, end;
        internal XmlElement anchor;   // the element whose Range this is, so that an empty element takes inserted content
        internal XmlElement stepOut;  // the element whose end MoveEnd stepped past (Word counts its closing tag as a character)

        internal Range(Story s, int start, int end)
        {
            story = s;
            this.start = Math.Min(start, end);
            this.end = Math.Max(start, end);
            s.Register(this);
        }

        internal Range(Story s, int start, int end, XmlElement anchor) : this(s, start, end)
        {
            this.anchor = anchor;
        }

        /// <summary>The element this range was taken from, while the range still lies within it.</summary>
        internal XmlElement Anchor
        {
            get
            {
                if (anchor == null || !story.Contains(anchor)) return null;
                int[] s = XMLNodes.NodeSpan(story, anchor);
                return start >= s[0] && end <= s[1] ? anchor : null;
            }
        }

        public Document Document { get { return story.Doc; } }
        public Application Application { get { return story.Doc.Application; } }
        public WdStoryType StoryType { get { return story.Type; } }

        public int Start
        {
            get { return start; }
            set
            {
                start = story.Clamp(value);
                if (end < start) end = start;
            }
        }

        public int End
        {
            get { return end; }
            set
            {
                end = story.Clamp(value);
                if (start > end) start = end;
            }
        }

        public void SetRange(int Start, int End)
        {
            start = story.Clamp(Math.Min(Start, End));
            end = story.Clamp(Math.Max(Start, End));
            anchor = null;
            stepOut = null;
        }

        /// <summary>The range's text: '\r' ends a paragraph, '\n' is a line break.</summary>
        public string Text
        {
            get { return story.Text(start, end); }
            set
            {
                story.Delete(start, end);
                int added = story.InsertText(start, value ?? "", Anchor);
                end = start + added;
                story.Doc.Edited();
            }
        }

        public Range Duplicate { get { Range d = new Range(story, start, end, anchor); d.stepOut = stepOut; return d; } }

        public void WholeStory()
        {
            start = 0;
            end = story.Length;
            anchor = null;
            stepOut = null;
        }

        public void Collapse(ref object Direction)
        {
            bool toStart = Direction == null || Direction == Type.Missing || Direction is System.Reflection.Missing
                || Convert.ToInt32(Direction) == (int)WdCollapseDirection.wdCollapseStart;
            if (toStart) end = start; else start = end;
        }

        public void InsertBefore(string Text)
        {
            int added = story.InsertText(start, Text, Anchor);
            // The range grows to take in the new text.
            end = Math.Max(end, start + added);
            story.Doc.Edited();
        }

        public void InsertAfter(string Text)
        {
            int at = end;
            int added = story.InsertText(at, Text, Anchor);
            end = at + added;
            story.Doc.Edited();
        }

        static int Count(object count)
        {
            return count == null || count == Type.Missing || count is System.Reflection.Missing ? 1 : Convert.ToInt32(count);
        }

        static WdUnits Unit(object unit)
        {
            return unit == null || unit == Type.Missing || unit is System.Reflection.Missing ? WdUnits.wdCharacter : (WdUnits)Convert.ToInt32(unit);
        }

        int Moved(int from, WdUnits unit, int count)
        {
            if (unit == WdUnits.wdStory) return count > 0 ? story.Length : 0;
            if (unit == WdUnits.wdParagraph)
            {
                List<Unit> u = story.Units;
                int p = from;
                for (int i = 0; i < Math.Abs(count); i++)
                {
                    if (count > 0) { while (p < u.Count && !u[p].IsParagraphEnd) p++; if (p < u.Count) p++; }
                    else { if (p > 0) p--; while (p > 0 && !u[p - 1].IsParagraphEnd) p--; }
                }
                return p;
            }
            return story.Clamp(from + count);
        }

        /// <summary>Moves the end; by characters (default), paragraphs or the whole story. Returns the
        /// number of characters moved.</summary>
        public int MoveEnd(ref object Unit, ref object Count)
        {
            int old = end;
            XmlElement a = Anchor;
            stepOut = a != null && end == XMLNodes.NodeSpan(story, a)[1] && Range.Count(Count) > 0 ? a : null;
            end = Moved(end, Range.Unit(Unit), Range.Count(Count));
            if (end < start) start = end;
            return end - old;
        }

        public int MoveStart(ref object Unit, ref object Count)
        {
            int old = start;
            start = Moved(start, Range.Unit(Unit), Range.Count(Count));
            if (start > end) end = start;
            return start - old;
        }

        /// <summary>Deletes the range's text.</summary>
        public int Delete(ref object Unit, ref object Count)
        {
            int len = end - start;
            story.Delete(start, end);
            end = start;
            story.Doc.Edited();
            return len;
        }

        /// <summary>Makes this range the selection of the document's window.</summary>
        public void Select()
        {
            story.Doc.ActiveWindow.Selection.MoveTo(story, start, end, Anchor, stepOut);
        }

        /// <summary>The AMP elements within or partly within the range, in document order.</summary>
        public XMLNodes XMLNodes
        {
            get
            {
                XMLNodes nodes = XMLNodes.ForRange(story, start, end, start == 0 && end >= story.Length);
                nodes.addTarget = this;
                return nodes;
            }
        }

        /// <summary>The innermost AMP element that holds the whole range; just past an element's
        /// end (after MoveEnd stepped over it), the element around that one.</summary>
        public XMLNode XMLParentNode
        {
            get
            {
                XmlElement after = StepOutTarget();
                if (after != null) return story.Doc.NodeFor(after).ParentNode;
                return XMLNodes.ParentOf(story, start, end, Anchor);
            }
        }

        /// <summary>Replaces the range with the content of flat-OPC WordML (or a w:document); the
        /// range then covers what was inserted.</summary>
        public void InsertXML(string XML, ref object Transform)
        {
            XmlElement after = StepOutTarget();
            if (after != null)
            {
                List<XmlNode> b, i;
                WordMLContent.Split(story.Root.OwnerDocument, XML, out b, out i);
                int[] span = story.InsertAfterElement(after, b, i);
                start = span[0];
                end = span[1];
                stepOut = null;
                story.Doc.Edited();
                return;
            }
            if (end > start)
            {
                story.Delete(start, end);
                end = start;
            }
            List<XmlNode> blocks, inline;
            WordMLContent.Split(story.Root.OwnerDocument, XML, out blocks, out inline);
            XmlElement a = Anchor;
            int p = start;
            if (blocks.Count > 0) p = story.InsertBlocks(p, blocks, a);
            if (inline.Count > 0) p = story.InsertInline(p, inline, blocks.Count > 0 ? null : a);
            start = Math.Min(start, p);
            end = p;
            story.Doc.Edited();
        }

        /// <summary>The element that a collapsed range stands just past, after MoveEnd stepped over
        /// its end: one character on, or for a block element the start of what follows it.</summary>
        XmlElement StepOutTarget()
        {
            if (stepOut == null || start != end || !story.Contains(stepOut)) return null;
            int[] raw = story.Span(stepOut);
            int[] node = XMLNodes.NodeSpan(story, stepOut);
            if (Story.ParagraphOf(stepOut) == null ? start == raw[1] : start == node[1] + 1) return stepOut;
            return null;
        }

        /// <summary>The range as flat-OPC WordML.</summary>
        public string get_XML(bool DataOnly)
        {
            return WordMLContent.Extract(story, start, end);
        }

        public string WordOpenXML { get { return get_XML(false); } }

        public Tables Tables { get { return new Tables(story, start, end); } }
        public Fields Fields { get { return new Fields(this); } }
        public Bookmarks Bookmarks { get { return new Bookmarks(story, start, end); } }

        /// <summary>The look of the range's first run; setting it gives every run in the range
        /// that look.</summary>
        public Font Font
        {
            get { return new Font(this); }
            set
            {
                if (value == null) return;
                XmlElement props = value.Snapshot();
                foreach (XmlElement run in Runs())
                {
                    XmlElement old = WordPackage.Child(run, WordPackage.W, "rPr");
                    if (old != null) run.RemoveChild(old);
                    if (props != null)
                        run.PrependChild(run.OwnerDocument.ImportNode(props, true));
                }
                story.Doc.Version++;
                story.Doc.Saved = false;
            }
        }

        /// <summary>The runs that have characters in the range.</summary>
        internal List<XmlElement> Runs()
        {
            List<XmlElement> runs = new List<XmlElement>();
            List<Unit> u = story.Units;
            int a = start, b = end == start ? Math.Min(start + 1, u.Count) : end;
            for (int i = a; i < b && i < u.Count; i++)
            {
                XmlNode run = u[i].Node.ParentNode;
                if (run != null && run.IsW("r") && !runs.Contains((XmlElement)run)) runs.Add((XmlElement)run);
            }
            return runs;
        }
    }

    /// <summary>Stand-in for Word's Font: the run properties (w:rPr) of a range.</summary>
    public class Font
    {
        private readonly Range range_;
        private readonly XmlElement snapshot_;

        internal Font(Range r)
        {
            range_ = r;
            List<XmlElement> runs = r.Runs();
            XmlElement rpr = runs.Count == 0 ? null : WordPackage.Child(runs[0], WordPackage.W, "rPr");
            snapshot_ = rpr == null ? null : (XmlElement)rpr.CloneNode(true);
        }

        internal XmlElement Snapshot() { return snapshot_; }

        int Flag(string name)
        {
            if (snapshot_ == null) return 0;
            XmlElement e = WordPackage.Child(snapshot_, WordPackage.W, name);
            if (e == null) return 0;
            string v = e.GetAttribute("val", WordPackage.W);
            return v == "" || v == "1" || v == "true" || v == "on" ? -1 : 0;
        }

        void SetFlag(string name, int value)
        {
            foreach (XmlElement run in range_.Runs())
            {
                XmlElement rpr = WordPackage.Child(run, WordPackage.W, "rPr");
                if (rpr == null)
                {
                    if (value == 0) continue;
                    rpr = run.OwnerDocument.CreateElement("w", "rPr", WordPackage.W);
                    run.PrependChild(rpr);
                }
                XmlElement e = WordPackage.Child(rpr, WordPackage.W, name);
                if (value == 0) { if (e != null) rpr.RemoveChild(e); }
                else if (e == null) rpr.AppendChild(run.OwnerDocument.CreateElement("w", name, WordPackage.W));
            }
            range_.Document.Version++;
            range_.Document.Saved = false;
        }

        /// <summary>-1 (true) or 0 (false), as Word gives it.</summary>
        public int Hidden { get { return Flag("vanish"); } set { SetFlag("vanish", value); } }
        public int Bold { get { return Flag("b"); } set { SetFlag("b", value); } }
        public int Italic { get { return Flag("i"); } set { SetFlag("i", value); } }
    }

    /// <summary>Stand-in for Word's Fields: the simple and complex fields of a range.</summary>
    public class Fields : IEnumerable
    {
        private readonly Range range_;

        internal Fields(Range r)
        {
            range_ = r;
        }

        List<Field> All()
        {
            List<Field> list = new List<Field>();
            Story s = range_.story;
            XmlNamespaceManager ns = WordPackage.Ns(s.Root.OwnerDocument);
            foreach (XmlNode n in s.Root.SelectNodes(".//w:fldSimple | .//w:r[w:fldChar/@w:fldCharType='begin']", ns))
            {
                int[] span = s.Span((XmlElement)n);
                if (span == null) continue;
                if (span[0] >= range_.start && span[0] <= range_.end) list.Add(new Field(s, (XmlElement)n));
            }
            return list;
        }

        public int Count { get { return All().Count; } }

        public Field this[int Index] { get { return All()[Index - 1]; } }

        public IEnumerator GetEnumerator() { return All().GetEnumerator(); }
    }

    /// <summary>Stand-in for Word's Field.</summary>
    public class Field
    {
        private readonly Story story_;
        private readonly XmlElement start_;

        internal Field(Story s, XmlElement start)
        {
            story_ = s;
            start_ = start;
        }

        /// <summary>Puts the field's result in place of the field.</summary>
        public void Unlink()
        {
            XmlNode parent = start_.ParentNode;
            if (start_.IsW("fldSimple"))
            {
                List<XmlNode> kids = new List<XmlNode>();
                foreach (XmlNode n in start_.ChildNodes) kids.Add(n);
                foreach (XmlNode n in kids) parent.InsertBefore(n, start_);
                parent.RemoveChild(start_);
            }
            else
            {
                // Runs from the begin mark to the separate mark hold the field code; the end mark
                // closes the result. Nested fields count levels.
                int depth = 0;
                bool inCode = true;
                XmlNode n = start_;
                while (n != null)
                {
                    XmlNode next = n.NextSibling;
                    XmlElement fc = n is XmlElement ? WordPackage.Child((XmlElement)n, WordPackage.W, "fldChar") : null;
                    string type = fc == null ? null : fc.GetAttribute("fldCharType", WordPackage.W);
                    bool remove = inCode;
                    if (type == "begin") { depth++; remove = depth == 1 || inCode; }
                    else if (type == "separate" && depth == 1) { inCode = false; remove = true; }
                    else if (type == "end") { depth--; remove = depth == 0 || inCode; }
                    if (remove) parent.RemoveChild(n);
                    if (depth == 0) break;
                    n = next;
                }
            }
            story_.Doc.Version++;
            story_.Doc.Saved = false;
        }
    }

    /// <summary>Stand-in for Word's Tables: the tables that a range touches.</summary>
    public class Tables
    {
        private readonly int count_;

        internal Tables(Story s, int start, int end)
        {
            int count = 0;
            foreach (XmlNode n in s.Root.SelectNodes(".//w:tbl", WordPackage.Ns(s.Root.OwnerDocument)))
            {
                int[] span = s.Span((XmlElement)n);
                if (span != null && span[0] <= end && span[1] > start && (span[0] < end || start == end)) count++;
            }
            count_ = count;
        }

        public int Count { get { return count_; } }
    }
}
