using System;
using System.Windows.Forms;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Placeholder the Configuration pane shows while the main document has no AMP element, so
    /// there is nothing to configure yet.
    /// </summary>
    public class NoAMP : Control
    {
        private Label label1;

        public NoAMP()
        {
            label1 = new Label();
            label1.Dock = DockStyle.Fill;
            label1.Padding = new Padding(3);
            label1.Name = "label1";
            label1.Text = "This document has no AMP element.\r\n\r\nUse \"Tag as AMP\" on the ribbon to make it an AMP template, then insert its elements from the library.";
            this.Name = "NoAMP";
            this.Size = new System.Drawing.Size(203, 120);
            this.Controls.Add(label1);
        }
    }
}
