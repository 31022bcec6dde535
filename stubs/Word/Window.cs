// Stand-in for Word's Window and View (Microsoft.Office.Interop.Word): a document's window, with
// its selection and view settings. The stand-in shows the active document in one plain window
// (StandInForm).
using System;

namespace Microsoft.Office.Interop.Word
{
    public class Window
    {
        private readonly Document doc_;
        private Selection selection_;
        private readonly View view_ = new View();

        internal Window(Document doc)
        {
            doc_ = doc;
        }

        public Document Document { get { return doc_; } }
        public Application Application { get { return doc_.Application; } }
        public string Caption { get { return doc_.Name; } }
        public View View { get { return view_; } }

        public Selection Selection
        {
            get
            {
                if (selection_ == null) selection_ = new Selection(this);
                return selection_;
            }
        }

        public void Activate()
        {
            doc_.Activate();
        }

        /// <summary>Gives the keyboard focus to the document's text.</summary>
        public void SetFocus()
        {
            Application app = doc_.Application;
            if (app != null && app.FormIfCreated != null && app.ActiveDocument == doc_)
                app.FormIfCreated.FocusText();
        }
    }

    public class View
    {
        /// <summary>Whether AMP element tags are shown (0 or 1; the stand-in's window shows text only).</summary>
        public int ShowXMLMarkup { get; set; }
        public bool ShowHiddenText { get; set; }
        public bool ShowAll { get; set; }
    }
}
