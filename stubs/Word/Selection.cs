// Stand-in for Word's Selection (Microsoft.Office.Interop.Word.Selection): the cursor or selected
// stretch in a document's window. Moving it raises the application's WindowSelectionChange (and
// XMLSelectionChange when the enclosing AMP element changes).
using System;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Selection
    {
        private readonly Window window_;
        internal Range r;

        internal Selection(Window window)
        {
            window_ = window;
            r = new Range(window.Document.MainStory, 0, 0);
        }

        public Application Application { get { return window_.Document.Application; } }
        public Document Document { get { return window_.Document; } }
        public WdStoryType StoryType { get { return r.story.Type; } }

        /// <summary>A range over the selected stretch.</summary>
        public Range Range { get { return r.Duplicate; } }

        public int Start { get { return r.Start; } set { Changing(() => r.Start = value); } }
        public int End { get { return r.End; } set { Changing(() => r.End = value); } }
        public string Text { get { return r.Text; } set { r.Text = value; } }

        public XMLNode XMLParentNode { get { return r.XMLParentNode; } }
        public XMLNodes XMLNodes { get { return r.XMLNodes; } }
        public Tables Tables { get { return r.Tables; } }
        public Font Font { get { return r.Font; } set { r.Font = value; } }
        public Fields Fields { get { return r.Fields; } }

        public void InsertAfter(string Text) { r.InsertAfter(Text); }
        public void InsertBefore(string Text) { r.InsertBefore(Text); }

        /// <summary>Types text in place of the selection; the cursor ends up after it.</summary>
        public void TypeText(string Text)
        {
            // This always replaces the selected text. Word instead collapses the selection and
            // inserts when its ReplaceSelection option is off.
            r.Text = Text;
            Changing(() => r.Start = r.End);
        }

        public void InsertXML(string XML, ref object Transform)
        {
            r.InsertXML(XML, ref Transform);
        }

        public string get_XML(bool DataOnly) { return r.get_XML(DataOnly); }
        public string WordOpenXML { get { return r.get_XML(false); } }

        public void Collapse(ref object Direction)
        {
            object d = Direction;
            Changing(() => r.Collapse(ref d));
        }

        public void WholeStory() { Changing(() => r.WholeStory()); }

        public int MoveEnd(ref object Unit, ref object Count)
        {
            object u = Unit, c = Count;
            int moved = 0;
            Changing(() => moved = r.MoveEnd(ref u, ref c));
            return moved;
        }

        public int MoveStart(ref object Unit, ref object Count)
        {
            object u = Unit, c = Count;
            int moved = 0;
            Changing(() => moved = r.MoveStart(ref u, ref c));
            return moved;
        }

        public void SetRange(int Start, int End) { Changing(() => r.SetRange(Start, End)); }

        /// <summary>Moves the selection to a range (Range.Select), keeping where that range stands
        /// just past an element's end.</summary>
        internal void MoveTo(Story story, int start, int end, XmlElement anchor, XmlElement stepOut)
        {
            Changing(() =>
            {
                if (r.story != story) { r = new Range(story, start, end); }
                r.SetRange(start, end);
                r.anchor = anchor;
                r.stepOut = stepOut;
            });
        }

        /// <summary>Moves the selection from the window, where the user moved the cursor.</summary>
        internal void MoveFromWindow(int start, int end)
        {
            if (r.story != window_.Document.MainStory) r = new Range(window_.Document.MainStory, start, end);
            if (r.Start == start && r.End == end) return;
            XMLNode old = XMLParentNode;
            r.SetRange(start, end);
            Raise(old);
        }

        void Changing(Action change)
        {
            XMLNode old = XMLParentNode;
            int s = r.Start, e = r.End;
            change();
            if (s != r.Start || e != r.End || old != XMLParentNode)
            {
                Application app = Application;
                if (app != null) app.SelectionMoved(Document);
                Raise(old);
            }
        }

        void Raise(XMLNode old)
        {
            Application app = Application;
            if (app != null) app.RaiseSelectionChange(this, old, XMLParentNode);
        }
    }
}
