// Part of the Word stand-in (Microsoft.Office.Interop.Word): the plain window that stands in for
// Word's. It shows the active document's main text; moving the cursor there moves the document's
// Selection (and so raises WindowSelectionChange). Tool bars (the ribbon) dock above the text and
// task panes beside it; see the hook on Application.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    internal class StandInForm : Form
    {
        private readonly Application app_;
        private readonly RichTextBox text_;
        private readonly Panel toolBars_;
        private readonly Panel panes_;
        private Document doc_;
        private bool updating_;

        public StandInForm(Application app)
        {
            app_ = app;
            Text = app.Name;
            Size = new Size(1000, 700);

            text_ = new RichTextBox();
            text_.Dock = DockStyle.Fill;
            text_.ReadOnly = true;
            text_.HideSelection = false;
            text_.WordWrap = true;
            text_.SelectionChanged += OnTextSelectionChanged;

            panes_ = new Panel();
            panes_.Dock = DockStyle.Right;
            panes_.Width = 0;

            toolBars_ = new Panel();
            toolBars_.Dock = DockStyle.Top;
            toolBars_.Height = 0;
            toolBars_.AutoSize = true;

            Controls.Add(text_);
            Controls.Add(panes_);
            Controls.Add(toolBars_);
        }

        public void FocusText()
        {
            text_.Focus();
        }

        public void ShowDocument(Document d)
        {
            doc_ = d;
            Text = d == null ? app_.Name : d.Name + " - " + app_.Name;
            RefreshText();
        }

        /// <summary>Shows the document's text again; '\r' and line breaks show as new lines, one
        /// character each, so window positions are document positions.</summary>
        public void RefreshText()
        {
            updating_ = true;
            try
            {
                if (doc_ == null) { text_.Text = ""; return; }
                string t = doc_.MainStory.Text(0, doc_.MainStory.Length).Replace('\r', '\n').Replace('\v', '\n');
                if (text_.Text != t) text_.Text = t;
                RefreshSelection();
            }
            finally { updating_ = false; }
        }

        public void RefreshSelection()
        {
            if (doc_ == null) return;
            bool was = updating_;
            updating_ = true;
            try
            {
                Selection sel = doc_.ActiveWindow.Selection;
                if (sel.StoryType != WdStoryType.wdMainTextStory) return;
                int s = Math.Min(sel.Start, text_.TextLength), e = Math.Min(sel.End, text_.TextLength);
                if (text_.SelectionStart != s || text_.SelectionLength != e - s)
                    text_.Select(s, e - s);
            }
            finally { updating_ = was; }
        }

        private bool syncPending_;

        void OnTextSelectionChanged(object sender, EventArgs e)
        {
            if (updating_ || doc_ == null || syncPending_) return;
            // The box may report the new start before the new length: read both once it settles.
            if (!IsHandleCreated) { SyncSelection(); return; }
            syncPending_ = true;
            BeginInvoke((Action)SyncSelection);
        }

        void SyncSelection()
        {
            syncPending_ = false;
            if (updating_ || doc_ == null) return;
            doc_.ActiveWindow.Selection.MoveFromWindow(text_.SelectionStart, text_.SelectionStart + text_.SelectionLength);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            UpdatePanes();
        }

        public Control AddTaskPane(Control content, string title)
        {
            Panel container = new Panel();
            container.Dock = DockStyle.Top;
            container.Height = Math.Max(content.Height + 20, 200);
            container.Width = Math.Max(content.Width, 200);
            Label caption = new Label();
            caption.Text = title;
            caption.Dock = DockStyle.Top;
            caption.Height = 20;
            caption.BackColor = SystemColors.ActiveCaption;
            caption.ForeColor = SystemColors.ActiveCaptionText;
            content.Dock = DockStyle.Fill;
            container.Controls.Add(content);
            container.Controls.Add(caption);
            container.VisibleChanged += (s, e) => UpdatePanes();
            container.SizeChanged += (s, e) => UpdatePanes();
            panes_.Controls.Add(container);
            UpdatePanes();
            return container;
        }

        public void RemoveTaskPane(Control container)
        {
            panes_.Controls.Remove(container);
            UpdatePanes();
        }

        /// <summary>Opens the pane column while a pane in it is visible, as wide as the widest
        /// (at least 200 pixels).</summary>
        void UpdatePanes()
        {
            int width = 0;
            bool any = false;
            foreach (Control c in panes_.Controls)
                if (c.Visible || !Visible) { any = true; width = Math.Max(width, c.Width); }
            panes_.Width = any ? Math.Max(width, 200) : 0;
        }

        public void AddToolBar(Control bar)
        {
            bar.Dock = DockStyle.Top;
            toolBars_.Controls.Add(bar);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }
    }
}
