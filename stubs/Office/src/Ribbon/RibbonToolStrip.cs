// Stand-in for the way Office draws an add-in's ribbon: here a WinForms tool bar in the Word
// stand-in's window. Each visible group of each visible tab becomes a labelled run of items:
// buttons as tool bar buttons, toggle buttons as checkable buttons, drop-downs as combo boxes,
// separators as separators. The tool bar follows every later change of the ribbon.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools.Ribbon
{
    internal class RibbonToolStrip : ToolStrip
    {
        private readonly OfficeRibbon ribbon_;
        private readonly Dictionary<RibbonComponent, ToolStripItem> items_ = new Dictionary<RibbonComponent, ToolStripItem>();
        private readonly Dictionary<RibbonComponent, ToolStripLabel> labels_ = new Dictionary<RibbonComponent, ToolStripLabel>();
        private bool updating_;

        public RibbonToolStrip(OfficeRibbon ribbon)
        {
            ribbon_ = ribbon;
            Name = ribbon.Name;
            Dock = DockStyle.Top;
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.Flow; // wraps onto more rows in a narrow window
            Rebuild();
            ribbon_.ComponentChanged += new EventHandler(ribbon_ComponentChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ribbon_.ComponentChanged -= new EventHandler(ribbon_ComponentChanged);
            }
            base.Dispose(disposing);
        }

        private void ribbon_ComponentChanged(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ribbon_ComponentChanged), sender, e);
                return;
            }
            RibbonComponent component = sender as RibbonComponent;
            if (component is RibbonDropDownItem)
            {
                component = component.Parent;
            }
            ToolStripItem item;
            if (component != null && items_.TryGetValue(component, out item))
            {
                UpdateItem((RibbonControl)component, item);
            }
            else
            {
                Rebuild();
            }
        }

        private void Rebuild()
        {
            SuspendLayout();
            Items.Clear();
            items_.Clear();
            labels_.Clear();
            // All visible tabs are laid out one after another on this single tool bar, with a
            // separator between groups, so the groups of every tab show at once; Office shows only
            // the groups of the selected tab.
            foreach (RibbonTab tab in ribbon_.Tabs)
            {
                if (!tab.Visible)
                {
                    continue;
                }
                foreach (RibbonGroup group in tab.Groups)
                {
                    if (!group.Visible)
                    {
                        continue;
                    }
                    if (Items.Count > 0)
                    {
                        Items.Add(new ToolStripSeparator());
                    }
                    // The group label is put in front of its controls as a disabled text item
                    // ending in a colon; Office shows a group's label beneath the group.
                    if (group.Label.Length > 0)
                    {
                        ToolStripLabel groupLabel = new ToolStripLabel(group.Label + ":");
                        groupLabel.Enabled = false;
                        Items.Add(groupLabel);
                    }
                    foreach (RibbonControl control in group.Items)
                    {
                        if (control is RibbonDropDown)
                        {
                            ToolStripLabel label = new ToolStripLabel();
                            labels_[control] = label;
                            Items.Add(label);
                        }
                        ToolStripItem item = CreateItem(control);
                        items_[control] = item;
                        UpdateItem(control, item);
                        Items.Add(item);
                    }
                }
            }
            ResumeLayout(true);
        }

        private ToolStripItem CreateItem(RibbonControl control)
        {
            RibbonButton button = control as RibbonButton;
            if (button != null)
            {
                ToolStripButton item = new ToolStripButton();
                item.Click += delegate { button.PerformClick(); };
                return item;
            }
            RibbonDropDown dropDown = control as RibbonDropDown;
            if (dropDown != null)
            {
                ToolStripComboBox item = new ToolStripComboBox();
                item.DropDownStyle = ComboBoxStyle.DropDownList;
                item.SelectedIndexChanged += delegate
                {
                    if (!updating_ && item.SelectedIndex >= 0 && item.SelectedIndex != dropDown.SelectedItemIndex)
                    {
                        dropDown.PerformSelect(item.SelectedIndex);
                    }
                };
                return item;
            }
            return new ToolStripSeparator();
        }

        private void UpdateItem(RibbonControl control, ToolStripItem item)
        {
            updating_ = true;
            try
            {
                item.Name = control.Name;
                item.Enabled = control.Enabled;
                item.Visible = control.Visible;
                item.ToolTipText = control.ScreenTip;

                RibbonButton button = control as RibbonButton;
                if (button != null)
                {
                    ToolStripButton stripButton = (ToolStripButton)item;
                    bool showImage = button.ShowImage && button.Image != null;
                    stripButton.Text = button.Label;
                    stripButton.Image = showImage ? button.Image : null;
                    stripButton.DisplayStyle = showImage
                        ? (button.ShowLabel ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image)
                        : ToolStripItemDisplayStyle.Text;
                    RibbonToggleButton toggle = control as RibbonToggleButton;
                    if (toggle != null)
                    {
                        stripButton.Checked = toggle.Checked;
                    }
                }

                RibbonDropDown dropDown = control as RibbonDropDown;
                if (dropDown != null)
                {
                    ToolStripComboBox combo = (ToolStripComboBox)item;
                    combo.Items.Clear();
                    foreach (RibbonDropDownItem entry in dropDown.Items)
                    {
                        combo.Items.Add(entry.Label);
                    }
                    combo.SelectedIndex = dropDown.SelectedItemIndex;
                    ToolStripLabel label = labels_[control];
                    label.Text = dropDown.Label;
                    label.Visible = dropDown.Visible && dropDown.ShowLabel && dropDown.Label.Length > 0;
                    label.Enabled = dropDown.Enabled;
                }
            }
            finally
            {
                updating_ = false;
            }
        }
    }
}
