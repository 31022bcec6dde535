// Stand-in for Janus.Windows.EditControls (the Janus button and progress bar) over WinForms.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.EditControls
{
    /// <summary>A push button (an IButtonControl, so it can be a form's AcceptButton) with a tool tip.</summary>
    public class UIButton : Button
    {
        private ToolTip toolTip_;
        private string toolTipText_ = "";
        private Janus.Windows.UI.VisualStyle visualStyle_ = Janus.Windows.UI.VisualStyle.Standard;

        public UIButton()
        {
            UseVisualStyleBackColor = true;
        }

        public string ToolTipText
        {
            get { return toolTipText_; }
            set
            {
                toolTipText_ = value == null ? "" : value;
                if (toolTip_ == null)
                    toolTip_ = new ToolTip();
                toolTip_.SetToolTip(this, toolTipText_);
            }
        }

        public Janus.Windows.UI.VisualStyle VisualStyle
        {
            get { return visualStyle_; }
            set { visualStyle_ = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && toolTip_ != null)
                toolTip_.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A progress bar; its caller drives Value between Minimum and Maximum.</summary>
    public class UIProgressBar : ProgressBar
    {
    }
}
