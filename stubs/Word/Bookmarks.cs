// Stand-in for Word's Bookmarks and Bookmark (Microsoft.Office.Interop.Word): the bookmarks of a
// story, kept as w:bookmarkStart/w:bookmarkEnd pairs (w:id, w:name). A bookmark whose name starts
// with '_' is hidden and not listed, as in Word by default.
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

        /// <summary>The bookmarks that lie within the range, in order of their names, as Word
        /// lists them.</summary>
        List<Bookmark> All()
        {
            List<Bookmark> list = new List<Bookmark>();
            XmlNamespaceManager ns = WordPackage.Ns(story_.Root.OwnerDocument);
            Dictionary<string, XmlElement> ends = new Dictionary<string, XmlElement>();
            foreach (XmlElement e in story_.Root.SelectNodes(".//w:bookmarkEnd", ns))
                ends[e.GetAttribute("id", WordPackage.W)] = e;
            foreach (XmlElement s in story_.Root.SelectNodes(".//w:bookmarkStart", ns))
            {
                if (s.GetAttribute("name", WordPackage.W).StartsWith("_")) continue;
                XmlElement e;
                ends.TryGetValue(s.GetAttribute("id", WordPackage.W), out e);
                Bookmark b = new Bookmark(story_, s, e);
                if (b.Start >= start_ && b.End <= end_) list.Add(b);
            }
            list.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            return list;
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
