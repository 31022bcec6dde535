// Stand-in for the VSTO 3.0 ribbon designer's controls (Microsoft.Office.Tools.Ribbon in
// Microsoft.Office.Tools.Common.v9.0): buttons, toggle buttons, drop-downs with their items, and
// separators, as a ribbon group holds them.
using System;
using System.Drawing;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// A control in a ribbon group.
    /// </summary>
    public abstract class RibbonControl : RibbonComponent
    {
        private bool enabled_ = true;
        private bool visible_ = true;
        private string screenTip_ = "";

        public bool Enabled
        {
            get { return enabled_; }
            set { enabled_ = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible_; }
            set { visible_ = value; OnChanged(); }
        }

        public string ScreenTip
        {
            get { return screenTip_; }
            set { screenTip_ = value ?? ""; OnChanged(); }
        }
    }

    /// <summary>
    /// A push button with a label and an optional image.
    /// </summary>
    public class RibbonButton : RibbonControl
    {
        private string label_ = "";
        private Image image_;
        private bool showImage_;
        private bool showLabel_ = true;

        public string Label
        {
            get { return label_; }
            set { label_ = value ?? ""; OnChanged(); }
        }

        public Image Image
        {
            get { return image_; }
            set { image_ = value; OnChanged(); }
        }

        public bool ShowImage
        {
            get { return showImage_; }
            set { showImage_ = value; OnChanged(); }
        }

        public bool ShowLabel
        {
            get { return showLabel_; }
            set { showLabel_ = value; OnChanged(); }
        }

        public event EventHandler<RibbonControlEventArgs> Click;

        /// <summary>
        /// What the user's click does: raises Click when the button is enabled.
        /// </summary>
        public virtual void PerformClick()
        {
            if (Enabled && Click != null)
            {
                Click(this, new RibbonControlEventArgs(this));
            }
        }
    }

    /// <summary>
    /// A button that stays pressed: each click turns Checked over before Click is raised.
    /// </summary>
    public class RibbonToggleButton : RibbonButton
    {
        private bool checked_;

        public bool Checked
        {
            get { return checked_; }
            set { checked_ = value; OnChanged(); }
        }

        public override void PerformClick()
        {
            if (Enabled)
            {
                Checked = !Checked;
                base.PerformClick();
            }
        }
    }

    /// <summary>
    /// A line between controls of a group.
    /// </summary>
    public class RibbonSeparator : RibbonControl
    {
    }

    /// <summary>
    /// One entry of a drop-down.
    /// </summary>
    public class RibbonDropDownItem : RibbonComponent
    {
        private string label_ = "";

        public string Label
        {
            get { return label_; }
            set { label_ = value ?? ""; OnChanged(); }
        }

        public override string ToString()
        {
            return label_;
        }
    }

    /// <summary>
    /// A list the user picks one entry from. Selecting in code does not raise SelectionChanged;
    /// the user's choice does.
    /// </summary>
    public class RibbonDropDown : RibbonControl
    {
        private readonly RibbonComponentCollection<RibbonDropDownItem> items_;
        private string label_ = "";
        private bool showLabel_ = true;
        private RibbonDropDownItem selectedItem_;

        public RibbonDropDown()
        {
            items_ = new RibbonComponentCollection<RibbonDropDownItem>(this);
        }

        public RibbonComponentCollection<RibbonDropDownItem> Items
        {
            get { return items_; }
        }

        public string Label
        {
            get { return label_; }
            set { label_ = value ?? ""; OnChanged(); }
        }

        public bool ShowLabel
        {
            get { return showLabel_; }
            set { showLabel_ = value; OnChanged(); }
        }

        /// <summary>
        /// The index of the selected item: the first item (0) until another is selected, or when
        /// the selected item leaves the list; -1 when the list is empty.
        /// </summary>
        public int SelectedItemIndex
        {
            get
            {
                if (items_.Count == 0)
                {
                    return -1;
                }
                return Math.Max(items_.IndexOf(selectedItem_), 0);
            }
            set
            {
                if (value < 0 || value >= items_.Count)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                selectedItem_ = items_[value];
                OnChanged();
            }
        }

        public RibbonDropDownItem SelectedItem
        {
            get
            {
                int index = SelectedItemIndex;
                return index < 0 ? null : items_[index];
            }
            set
            {
                int index = items_.IndexOf(value);
                if (index < 0)
                {
                    throw new ArgumentException("The item is not in this drop-down.", "value");
                }
                SelectedItemIndex = index;
            }
        }

        public event EventHandler<RibbonControlEventArgs> SelectionChanged;

        /// <summary>
        /// What the user's choice does: selects the item and raises SelectionChanged.
        /// </summary>
        internal void PerformSelect(int index)
        {
            SelectedItemIndex = index;
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new RibbonControlEventArgs(this));
            }
        }
    }
}
