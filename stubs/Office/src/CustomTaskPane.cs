// Stand-in for the VSTO 3.0 custom task panes (Microsoft.Office.Tools.CustomTaskPane and
// CustomTaskPaneCollection, Microsoft.Office.Tools.Common.v9.0): an add-in puts a user control
// in a pane with a title; the Word stand-in's window docks the pane beside the document text
// (through its hook Application.AddTaskPane) and shows it while the pane is Visible.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// A task pane holding one of the add-in's user controls. Panes start hidden.
    /// </summary>
    public sealed class CustomTaskPane : IDisposable
    {
        private readonly UserControl control_;
        private readonly string title_;
        private readonly CustomTaskPaneCollection owner_;
        private readonly Control container_;
        private bool visible_;

        internal CustomTaskPane(UserControl control, string title, CustomTaskPaneCollection owner, Control container)
        {
            control_ = control;
            title_ = title ?? "";
            owner_ = owner;
            container_ = container;
            container_.Visible = false;
        }

        public UserControl Control
        {
            get { return control_; }
        }

        public string Title
        {
            get { return title_; }
        }

        public int Width
        {
            get { return container_.Width; }
            set { container_.Width = value; }
        }

        /// <summary>
        /// Shows or hides the pane; a change raises VisibleChanged.
        /// </summary>
        public bool Visible
        {
            get { return visible_; }
            set
            {
                if (visible_ == value)
                {
                    return;
                }
                visible_ = value;
                container_.Visible = value;
                if (VisibleChanged != null)
                {
                    VisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler VisibleChanged;

        /// <summary>The container the host docks beside the document text.</summary>
        internal Control Container
        {
            get { return container_; }
        }

        public void Dispose()
        {
            owner_.Remove(this);
        }
    }

    /// <summary>
    /// The add-in's task panes.
    /// </summary>
    public sealed class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        private readonly List<CustomTaskPane> panes_ = new List<CustomTaskPane>();
        private readonly Microsoft.Office.Interop.Word.Application application_;

        internal CustomTaskPaneCollection(Microsoft.Office.Interop.Word.Application application)
        {
            application_ = application;
        }

        /// <summary>
        /// Puts the control in a new, hidden pane with the title.
        /// </summary>
        public CustomTaskPane Add(UserControl control, string title)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            CustomTaskPane pane = new CustomTaskPane(control, title, this, application_.AddTaskPane(control, title ?? ""));
            panes_.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane pane)
        {
            if (!panes_.Remove(pane))
            {
                return false;
            }
            application_.RemoveTaskPane(pane.Container);
            pane.Container.Dispose();
            return true;
        }

        public void RemoveAt(int index)
        {
            Remove(panes_[index]);
        }

        public int Count
        {
            get { return panes_.Count; }
        }

        public CustomTaskPane this[int index]
        {
            get { return panes_[index]; }
        }

        public IEnumerator<CustomTaskPane> GetEnumerator()
        {
            return panes_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            while (panes_.Count > 0)
            {
                Remove(panes_[panes_.Count - 1]);
            }
        }
    }
}
