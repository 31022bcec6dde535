// Stand-in for Janus.Windows.UI.Tab (the Janus tab control) over the WinForms TabControl.
// ShowTabs = false hides the tab strip, leaving only the selected page.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Tab
{
    public enum TabVisualStyle
    {
        Standard,
        VS2005,
        Office2003,
        Office2007
    }

    public class TabEventArgs : EventArgs
    {
        private readonly UITabPage page_;

        public TabEventArgs(UITabPage page)
        {
            page_ = page;
        }

        public UITabPage Page { get { return page_; } }
    }

    public delegate void TabEventHandler(object sender, TabEventArgs e);

    public class UITabPage : TabPage
    {
        public UITabPage()
        {
            UseVisualStyleBackColor = true;
        }

        public UITabPage(string text) : this()
        {
            Text = text;
        }
    }

    public class UITab : TabControl, ISupportInitialize
    {
        private bool showTabs_ = true;
        private TabVisualStyle visualStyle_ = TabVisualStyle.Standard;

        /// <summary>Raised when another page becomes the selected one.</summary>
        public event TabEventHandler SelectedTabChanged;

        public bool ShowTabs
        {
            get { return showTabs_; }
            set
            {
                showTabs_ = value;
                if (value)
                {
                    Appearance = TabAppearance.Normal;
                    SizeMode = TabSizeMode.Normal;
                    ItemSize = new Size(0, 18);
                }
                else
                {
                    Appearance = TabAppearance.FlatButtons;
                    SizeMode = TabSizeMode.Fixed;
                    ItemSize = new Size(0, 1);
                }
            }
        }

        public TabVisualStyle VisualStyle
        {
            get { return visualStyle_; }
            // Only stored: the tab strip draws the same for every style here, while the Janus
            // control changes its look with the style.
            set { visualStyle_ = value; }
        }

        public UITabPage SelectedTab
        {
            get { return base.SelectedTab as UITabPage; }
            set { base.SelectedTab = value; }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedTabChanged != null)
                SelectedTabChanged(this, new TabEventArgs(SelectedTab));
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
