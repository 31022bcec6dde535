// Stand-in for the VSTO 3.0 ribbon designer's ribbon (Microsoft.Office.Tools.Ribbon.OfficeRibbon,
// Microsoft.Office.Tools.Common.v9.0): an add-in's ribbon class derives from it, builds its tabs,
// groups and controls in its constructor, and gets Load once the host shows it.
using System;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// A ribbon designed as components: tabs holding groups holding controls.
    /// </summary>
    public class OfficeRibbon : RibbonComponent
    {
        private readonly RibbonComponentCollection<RibbonTab> tabs_;
        private string ribbonType_ = "Microsoft.Word.Document";

        public OfficeRibbon()
        {
            tabs_ = new RibbonComponentCollection<RibbonTab>(this);
        }

        public RibbonComponentCollection<RibbonTab> Tabs
        {
            get { return tabs_; }
        }

        /// <summary>The Office ribbon this one extends (only Word's document ribbon here).</summary>
        public string RibbonType
        {
            get { return ribbonType_; }
            set { ribbonType_ = value; }
        }

        /// <summary>Raised once when the host has shown the ribbon.</summary>
        public event EventHandler<RibbonUIEventArgs> Load;

        /// <summary>Raised for any change of the ribbon or one of its parts (the part is the sender).</summary>
        internal event EventHandler ComponentChanged;

        internal void RaiseLoad()
        {
            OnLoad(new RibbonUIEventArgs());
        }

        protected virtual void OnLoad(RibbonUIEventArgs e)
        {
            if (Load != null)
            {
                Load(this, e);
            }
        }

        internal void RaiseComponentChanged(RibbonComponent component)
        {
            if (ComponentChanged != null)
            {
                ComponentChanged(component, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A ribbon tab: a labelled set of groups.
    /// </summary>
    public class RibbonTab : RibbonComponent
    {
        private readonly RibbonComponentCollection<RibbonGroup> groups_;
        private string label_ = "";
        private bool visible_ = true;

        public RibbonTab()
        {
            groups_ = new RibbonComponentCollection<RibbonGroup>(this);
        }

        public RibbonComponentCollection<RibbonGroup> Groups
        {
            get { return groups_; }
        }

        public string Label
        {
            get { return label_; }
            set { label_ = value ?? ""; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible_; }
            set { visible_ = value; OnChanged(); }
        }
    }

    /// <summary>
    /// A ribbon group: a labelled set of controls on a tab.
    /// </summary>
    public class RibbonGroup : RibbonComponent
    {
        private readonly RibbonComponentCollection<RibbonControl> items_;
        private string label_ = "";
        private bool visible_ = true;

        public RibbonGroup()
        {
            items_ = new RibbonComponentCollection<RibbonControl>(this);
        }

        public RibbonComponentCollection<RibbonControl> Items
        {
            get { return items_; }
        }

        public string Label
        {
            get { return label_; }
            set { label_ = value ?? ""; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible_; }
            set { visible_ = value; OnChanged(); }
        }
    }
}
