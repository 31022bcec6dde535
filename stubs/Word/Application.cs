// Stand-in for Word's Application object (Microsoft.Office.Interop.Word.Application and its
// creatable class ApplicationClass) with the members and events the project's files use. Documents
// are held as flat-OPC WordML; formats other than .docx and flat .xml go through LibreOffice.
//
// Stand-in-only hook for the VSTO stand-in (stubs/Office) and hosts, on Application:
//   Form   StandInWindow                          the plain window (created on first use)
//   Control AddTaskPane(Control content, string title)   docks content beside the text, under a
//                                                  title bar; returns the container (Visible/Width
//                                                  of the container show, hide and size the pane)
//   void   RemoveTaskPane(Control container)
//   void   AddToolBar(Control bar)                  docks a tool bar (the ribbon) above the text
// Setting Visible = true shows the window; a host then runs it with
// System.Windows.Forms.Application.Run(app.StandInWindow).
using System;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_XMLSelectionChangeEventHandler(Selection Sel, XMLNode OldXMLNode, XMLNode NewXMLNode, ref int Reason);
    public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);
    public delegate void ApplicationEvents4_QuitEventHandler();

    /// <summary>The application events, as Word's event interface names them.</summary>
    public interface ApplicationEvents4_Event
    {
        event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;
        event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        event ApplicationEvents4_XMLSelectionChangeEventHandler XMLSelectionChange;
        event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        event ApplicationEvents4_QuitEventHandler Quit;
    }

    /// <summary>Word's _Application: holds the Application property, which a class named
    /// Application cannot declare itself.</summary>
    public class _Application
    {
        internal _Application()
        {
        }

        public Application Application { get { return (Application)this; } }
    }

    public class Application : _Application, ApplicationEvents4_Event
    {
        private readonly Documents documents_;
        private readonly XMLNamespaces xmlNamespaces_;
        private bool visible_;
        private Document active_;
        private StandInForm form_;
        private string userName_ = Environment.UserName;

        public Application()
        {
            documents_ = new Documents(this);
            xmlNamespaces_ = new XMLNamespaces(this);
        }

        public string Name { get { return "Word stand-in"; } }
        public string Version { get { return "12.0"; } }
        public string UserName { get { return userName_; } set { userName_ = value; } }
        public bool ScreenUpdating { get; set; }
        public Documents Documents { get { return documents_; } }
        public XMLNamespaces XMLNamespaces { get { return xmlNamespaces_; } }

        public bool Visible
        {
            get { return visible_; }
            set
            {
                visible_ = value;
                if (value) StandInWindow.Show();
                else if (form_ != null) form_.Hide();
            }
        }

        /// <summary>The active document; null when none is open.</summary>
        public Document ActiveDocument { get { return active_; } }

        public Window ActiveWindow { get { return active_ == null ? null : active_.ActiveWindow; } }

        public Selection Selection { get { return active_ == null ? null : active_.ActiveWindow.Selection; } }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (Document d in documents_.ToArray())
                d.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            if (quit_ != null) quit_();
            if (form_ != null)
            {
                form_.Close();
                form_.Dispose();
                form_ = null;
            }
            visible_ = false;
        }

        // ------------------------------------------------------------------ events

        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_XMLSelectionChangeEventHandler XMLSelectionChange;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        private ApplicationEvents4_QuitEventHandler quit_;
        event ApplicationEvents4_QuitEventHandler ApplicationEvents4_Event.Quit
        {
            add { quit_ += value; }
            remove { quit_ -= value; }
        }

        internal void RaiseSelectionChange(Selection sel, XMLNode oldNode, XMLNode newNode)
        {
            if (WindowSelectionChange != null) WindowSelectionChange(sel);
            if (oldNode != newNode && XMLSelectionChange != null)
            {
                int reason = 0;
                XMLSelectionChange(sel, oldNode, newNode, ref reason);
            }
        }

        internal void RaiseDocumentOpen(Document d)
        {
            if (DocumentOpen != null) DocumentOpen(d);
        }

        internal void RaiseNewDocument(Document d)
        {
            if (NewDocument != null) NewDocument(d);
        }

        internal bool RaiseBeforeSave(Document d, bool saveAsUI)
        {
            bool cancel = false;
            if (DocumentBeforeSave != null) DocumentBeforeSave(d, ref saveAsUI, ref cancel);
            return cancel;
        }

        internal bool RaiseBeforeClose(Document d)
        {
            bool cancel = false;
            if (DocumentBeforeClose != null) DocumentBeforeClose(d, ref cancel);
            return cancel;
        }

        /// <summary>Makes a document the active one and tells the window and the listeners.</summary>
        internal void Activate(Document d)
        {
            if (active_ == d) return;
            active_ = d;
            if (form_ != null) form_.ShowDocument(d);
            if (d != null && WindowActivate != null) WindowActivate(d, d.ActiveWindow);
            if (DocumentChange != null) DocumentChange();
        }

        internal void DocumentClosed(Document d)
        {
            if (active_ == d)
            {
                active_ = null;
                Document next = documents_.Count > 0 ? documents_.Last() : null;
                Activate(next);
                if (next == null)
                {
                    if (form_ != null) form_.ShowDocument(null);
                    if (DocumentChange != null) DocumentChange();
                }
            }
        }

        internal void DocumentEdited(Document d)
        {
            if (form_ != null && d == active_) form_.RefreshText();
        }

        internal void SelectionMoved(Document d)
        {
            if (form_ != null && d == active_) form_.RefreshSelection();
        }

        internal StandInForm FormIfCreated { get { return form_; } }

        // ------------------------------------------------------------------ stand-in hook

        /// <summary>The plain window that shows the active document's text, the tool bars and the
        /// task panes.</summary>
        public Form StandInWindow
        {
            get
            {
                if (form_ == null || form_.IsDisposed)
                {
                    form_ = new StandInForm(this);
                    form_.ShowDocument(active_);
                }
                return form_;
            }
        }

        /// <summary>Docks a task pane beside the text; returns its container.</summary>
        public Control AddTaskPane(Control content, string title)
        {
            return ((StandInForm)StandInWindow).AddTaskPane(content, title);
        }

        public void RemoveTaskPane(Control container)
        {
            if (form_ != null) form_.RemoveTaskPane(container);
        }

        /// <summary>Docks a tool bar (the ribbon) above the text.</summary>
        public void AddToolBar(Control bar)
        {
            ((StandInForm)StandInWindow).AddToolBar(bar);
        }
    }

    /// <summary>The creatable application class.</summary>
    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
        }
    }
}
