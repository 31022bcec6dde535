// Stand-in for Word's Sections, Section, HeadersFooters and HeaderFooter
// (Microsoft.Office.Interop.Word): the document's one section (the body's w:sectPr) and its headers
// and footers, each a story of its own part (w:hdr, w:ftr).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Sections : IEnumerable
    {
        private readonly Document doc_;

        internal Sections(Document doc)
        {
            doc_ = doc;
        }

        /// <summary>
        /// Always 1 in this stub, and only the body's closing w:sectPr is read; Word counts one
        /// section per section break.
        /// </summary>
        public int Count { get { return 1; } }

        public Section get_Item(int Index)
        {
            if (Index != 1) throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
            return new Section(doc_);
        }

        [IndexerName("Items")]
        public Section this[int Index] { get { return get_Item(Index); } }

        public IEnumerator GetEnumerator() { return new Section[] { new Section(doc_) }.GetEnumerator(); }

        internal static IEnumerable<HeaderFooter> HeadersAndFooters(Document doc)
        {
            Section s = new Section(doc);
            foreach (WdHeaderFooterIndex i in new[] { WdHeaderFooterIndex.wdHeaderFooterEvenPages, WdHeaderFooterIndex.wdHeaderFooterPrimary, WdHeaderFooterIndex.wdHeaderFooterFirstPage })
            {
                yield return s.Headers.get_Item(i);
                yield return s.Footers.get_Item(i);
            }
        }
    }

    public class Section
    {
        private readonly Document doc_;

        internal Section(Document doc)
        {
            doc_ = doc;
        }

        public Range Range { get { return doc_.Content; } }
        public HeadersFooters Headers { get { return new HeadersFooters(doc_, true); } }
        public HeadersFooters Footers { get { return new HeadersFooters(doc_, false); } }
    }

    public class HeadersFooters : IEnumerable
    {
        private readonly Document doc_;
        private readonly bool headers_;

        internal HeadersFooters(Document doc, bool headers)
        {
            doc_ = doc;
            headers_ = headers;
        }

        public int Count { get { return 3; } }

        public HeaderFooter get_Item(WdHeaderFooterIndex Index)
        {
            return new HeaderFooter(doc_, headers_, Index);
        }

        [IndexerName("Items")]
        public HeaderFooter this[WdHeaderFooterIndex Index] { get { return get_Item(Index); } }

        public IEnumerator GetEnumerator()
        {
            return new[] { get_Item(WdHeaderFooterIndex.wdHeaderFooterPrimary), get_Item(WdHeaderFooterIndex.wdHeaderFooterFirstPage), get_Item(WdHeaderFooterIndex.wdHeaderFooterEvenPages) }.GetEnumerator();
        }
    }

    public class HeaderFooter
    {
        private readonly Document doc_;
        private readonly bool header_;
        private readonly WdHeaderFooterIndex index_;

        internal HeaderFooter(Document doc, bool header, WdHeaderFooterIndex index)
        {
            doc_ = doc;
            header_ = header;
            index_ = index;
        }

        string TypeName
        {
            get { return index_ == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? "first" : index_ == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? "even" : "default"; }
        }

        WdStoryType StoryType
        {
            get
            {
                if (header_)
                    return index_ == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? WdStoryType.wdFirstPageHeaderStory
                        : index_ == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? WdStoryType.wdEvenPagesHeaderStory : WdStoryType.wdPrimaryHeaderStory;
                return index_ == WdHeaderFooterIndex.wdHeaderFooterFirstPage ? WdStoryType.wdFirstPageFooterStory
                    : index_ == WdHeaderFooterIndex.wdHeaderFooterEvenPages ? WdStoryType.wdEvenPagesFooterStory : WdStoryType.wdPrimaryFooterStory;
            }
        }

        XmlElement PartRoot()
        {
            XmlElement body = doc_.Package.Body();
            XmlElement sect = body == null ? null : WordPackage.Child(body, WordPackage.W, "sectPr");
            if (sect == null) return null;
            foreach (XmlElement r in sect.ChildNodes.OfElements())
                if (r.IsW(header_ ? "headerReference" : "footerReference") && (r.GetAttribute("type", WordPackage.W) == "" ? "default" : r.GetAttribute("type", WordPackage.W)) == TypeName)
                {
                    string part = doc_.Package.ResolveMainRelationship(r.GetAttribute("id", WordPackage.R));
                    return part == null ? null : doc_.Package.PartRoot(part);
                }
            return null;
        }

        /// <summary>
        /// False whenever the body's w:sectPr has no reference of this type. That holds even for
        /// the primary header or footer, which Word reports as always existing.
        /// </summary>
        public bool Exists { get { return PartRoot() != null; } }

        /// <summary>The header's or footer's story; one that the document lacks is an empty story
        /// of its own that is not saved.</summary>
        public Range Range
        {
            get
            {
                XmlElement root = PartRoot();
                if (root == null)
                {
                    root = doc_.Package.Xml.CreateElement("w", header_ ? "hdr" : "ftr", WordPackage.W);
                    root.AppendChild(doc_.Package.Xml.CreateElement("w", "p", WordPackage.W));
                }
                Story s = doc_.StoryFor(root, StoryType);
                return new Range(s, 0, s.Length);
            }
        }
    }
}
