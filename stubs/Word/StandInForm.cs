// Part of the Word stand-in (Microsoft.Office.Interop.Word): the plain window that stands in for
// Word's. It shows the active document's main text; moving the cursor there moves the document's
// Selection (and so raises WindowSelectionChange). Tool bars (the ribbon) dock above the text and
// task panes beside it, in a column that scrolls; see the hook on Application. Above them are Word's
// Save (also Ctrl+S), its Window menu (activates an open document) and Close (the active document).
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
        private readonly Panel column_;   // the task panes, one under the other, in the scrolling panes_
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
            panes_.AutoScroll = true;
            panes_.Resize += (s, e) => UpdatePanes();
            column_ = new Panel();
            panes_.Controls.Add(column_);

            toolBars_ = new Panel();
            toolBars_.Dock = DockStyle.Top;
            toolBars_.Height = 0;
            toolBars_.AutoSize = true;

            // Word's Save, its Window menu (the open documents; the active one checked) and Close.
            ToolStrip commands = new ToolStrip();
            commands.Dock = DockStyle.Top;
            commands.Items.Add("Save (Ctrl+S)", null, (s, e) => SaveActive());
            ToolStripDropDownButton window = new ToolStripDropDownButton("Window");
            window.DropDownOpening += (s, e) =>
            {
                window.DropDownItems.Clear();
                foreach (Document d in app_.Documents)
                {
                    Document doc = d;
                    ToolStripMenuItem item = new ToolStripMenuItem(d.Name, null, (s2, e2) => doc.Activate());
                    item.Checked = d == app_.ActiveDocument;
                    window.DropDownItems.Add(item);
                }
            };
            commands.Items.Add(window);
            commands.Items.Add("Close", null, (s, e) => CloseActive());

            Controls.Add(text_);
            Controls.Add(panes_);
            Controls.Add(toolBars_);
            Controls.Add(commands);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.S))
            {
                SaveActive();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>Saves the active document; a cancelled Save As saves nothing.</summary>
        bool SaveActive()
        {
            Document d = app_.ActiveDocument;
            if (d == null) return false;
            try
            {
                d.Save();
                return true;
            }
            catch (Exception e)
            {
                // A cancelled Save As (Word's "Command failed") needs no message.
                System.Runtime.InteropServices.COMException com = e as System.Runtime.InteropServices.COMException;
                if (com == null || com.ErrorCode != Document.CommandFailed) MessageBox.Show(this, e.Message, app_.Name);
            }
            return false;
        }

        /// <summary>Closes the active document, asking first, as Word does, whether to save its changes.</summary>
        void CloseActive()
        {
            Document d = app_.ActiveDocument;
            if (d == null) return;
            if (!d.Saved)
            {
                DialogResult answer = MessageBox.Show(this, "Do you want to save the changes to " + d.Name + "?", app_.Name,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (answer == DialogResult.Cancel || answer == DialogResult.Yes && !SaveActive()) return;
            }
            object doNotSave = false, missing = Type.Missing;
            d.Close(ref doNotSave, ref missing, ref missing);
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
            column_.Controls.Add(container);
            UpdatePanes();
            return container;
        }

        public void RemoveTaskPane(Control container)
        {
            column_.Controls.Remove(container);
            UpdatePanes();
        }

        /// <summary>Opens the pane column while a pane in it is visible, as wide as the widest
        /// (at least 200 pixels); the column scrolls when its panes are taller than the window.</summary>
        void UpdatePanes()
        {
            int width = 0, height = 0;
            bool any = false;
            foreach (Control c in column_.Controls)
                if (c.Visible || !Visible) { any = true; width = Math.Max(width, c.Width); height += c.Height; }
            int bar = height > panes_.Height ? SystemInformation.VerticalScrollBarWidth : 0;
            panes_.Width = any ? Math.Max(width, 200) + bar : 0;
            // A pane shown or hidden: the column starts again at its top.
            if (height != column_.Height) panes_.AutoScrollPosition = Point.Empty;
            column_.Size = new Size(panes_.Width - bar, height);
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
