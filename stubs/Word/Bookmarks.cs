// Stand-in for Word's Bookmarks and Bookmark (Microsoft.Office.Interop.Word): the bookmarks of a
// story, kept as w:bookmarkStart/w:bookmarkEnd pairs (w:id, w:name). A bookmark whose name starts
// with '_' is hidden, and is listed only while ShowHidden is set, as in Word.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Bookmarks : IEnumerable
    {
        private readonly Story story_;
        private readonly int start_, end_;

        internal Bookmarks(Story s, int start, int end)
        {
            story_ = s;
            start_ = start;
            end_ = end;
        }

        /// <summary>Lists hidden bookmarks too.</summary>
        public bool ShowHidden { get; set; }

        /// <summary>The bookmarks that lie within the range, in order of their names, as Word
        /// lists them.</summary>
        List<Bookmark> All()
        {
            List<Bookmark> list = new List<Bookmark>();
            XmlNamespaceManager ns = WordPackage.Ns(story_.Root.OwnerDocument);
            foreach (XmlNode n in story_.Root.SelectNodes(".//w:bookmarkStart", ns))
            {
                XmlElement s = (XmlElement)n;
                string name = s.GetAttribute("name", WordPackage.W);
                if (name.StartsWith("_") && !ShowHidden) continue;
                XmlElement e = (XmlElement)story_.Root.SelectSingleNode(".//w:bookmarkEnd[@w:id='" + s.GetAttribute("id", WordPackage.W) + "']", ns);
                Bookmark b = new Bookmark(story_, s, e);
                if (b.Start >= start_ && b.End <= end_) list.Add(b);
            }
            list.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            return list;
        }

        public int Count { get { return All().Count; } }

        public bool Exists(string Name)
        {
            foreach (Bookmark b in All())
                if (string.Equals(b.Name, Name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>By name or 1-based number; one that is not there throws, as in Word.</summary>
        public Bookmark Item(ref object Index)
        {
            List<Bookmark> list = All();
            if (Index is string)
            {
                foreach (Bookmark b in list)
                    if (string.Equals(b.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return b;
            }
            else
            {
                int i = Convert.ToInt32(Index);
                if (i >= 1 && i <= list.Count) return list[i - 1];
            }
            throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
        }

        public IEnumerator GetEnumerator() { return All().GetEnumerator(); }
    }

    public class Bookmark
    {
        private readonly Story story_;
        private readonly XmlElement start_, end_;

        internal Bookmark(Story s, XmlElement start, XmlElement end)
        {
            story_ = s;
            start_ = start;
            end_ = end;
        }

        public string Name { get { return start_.GetAttribute("name", WordPackage.W); } }

        /// <summary>The position of the start mark.</summary>
        public int Start { get { int[] span = story_.Span(start_); return span == null ? 0 : span[0]; } }

        /// <summary>The position of the end mark (the start's when there is none).</summary>
        public int End
        {
            get
            {
                int[] span = end_ == null ? null : story_.Span(end_);
                return span == null ? Start : Math.Max(span[0], Start);
            }
        }

        public bool Empty { get { return Start == End; } }

        public WdStoryType StoryType { get { return story_.Type; } }

        public Range Range { get { return new Range(story_, Start, End); } }

        /// <summary>Removes the bookmark; the text stays.</summary>
        public void Delete()
        {
            start_.ParentNode.RemoveChild(start_);
            if (end_ != null && end_.ParentNode != null) end_.ParentNode.RemoveChild(end_);
            story_.Doc.Version++;
            story_.Doc.Saved = false;
        }
    }
}
