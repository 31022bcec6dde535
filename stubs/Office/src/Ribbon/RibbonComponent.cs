// Stand-in for the VSTO 3.0 ribbon designer's component model (Microsoft.Office.Tools.Ribbon in
// Microsoft.Office.Tools.Common.v9.0): the base of every ribbon part, the event arguments of
// ribbon events, and the collections that hold tabs, groups, controls and drop-down items.
// Every change to a part is passed up to its ribbon, so that the tool bar that shows the
// ribbon in the Word stand-in's window follows it.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// Base of the ribbon, its tabs, groups, controls and drop-down items.
    /// </summary>
    public abstract class RibbonComponent : Component
    {
        private string name_ = "";
        private int layoutSuspended_;

        /// <summary>The part's name (the designer's field name).</summary>
        public string Name
        {
            get { return name_; }
            set { name_ = value ?? ""; }
        }

        /// <summary>Any object the add-in keeps with the part.</summary>
        public object Tag { get; set; }

        /// <summary>The part that holds this one (null for the ribbon, or before it is added).</summary>
        public RibbonComponent Parent { get; internal set; }

        /// <summary>The ribbon this part belongs to, or null while it is not on a ribbon.</summary>
        public OfficeRibbon Ribbon
        {
            get
            {
                RibbonComponent c = this;
                while (c != null && !(c is OfficeRibbon))
                {
                    c = c.Parent;
                }
                return (OfficeRibbon)c;
            }
        }

        public void SuspendLayout()
        {
            layoutSuspended_++;
        }

        public void ResumeLayout(bool performLayout)
        {
            if (layoutSuspended_ > 0)
            {
                layoutSuspended_--;
            }
            if (performLayout)
            {
                PerformLayout();
            }
        }

        public void ResumeLayout()
        {
            ResumeLayout(true);
        }

        public void PerformLayout()
        {
            if (layoutSuspended_ == 0)
            {
                OnChanged();
            }
        }

        /// <summary>
        /// Tells the ribbon's view that this part changed.
        /// </summary>
        protected internal void OnChanged()
        {
            OfficeRibbon ribbon = Ribbon;
            if (ribbon != null)
            {
                ribbon.RaiseComponentChanged(this);
            }
        }
    }

    /// <summary>
    /// Arguments of a ribbon control's events: the control the user worked.
    /// </summary>
    public class RibbonControlEventArgs : EventArgs
    {
        private readonly RibbonControl control_;

        public RibbonControlEventArgs(RibbonControl control)
        {
            control_ = control;
        }

        public RibbonControl Control
        {
            get { return control_; }
        }
    }

    /// <summary>
    /// Arguments of the ribbon's Load event.
    /// </summary>
    public class RibbonUIEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The list of a ribbon part's children: an added child gets the part as its Parent, and any
    /// change is reported to the ribbon.
    /// </summary>
    public class RibbonComponentCollection<T> : Collection<T> where T : RibbonComponent
    {
        private readonly RibbonComponent owner_;

        internal RibbonComponentCollection(RibbonComponent owner)
        {
            owner_ = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            item.Parent = owner_;
            base.InsertItem(index, item);
            owner_.OnChanged();
        }

        protected override void SetItem(int index, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this[index].Parent = null;
            item.Parent = owner_;
            base.SetItem(index, item);
            owner_.OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            owner_.OnChanged();
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.Parent = null;
            }
            base.ClearItems();
            owner_.OnChanged();
        }
    }
}
