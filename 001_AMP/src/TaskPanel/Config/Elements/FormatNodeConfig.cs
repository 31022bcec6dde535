using System;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Edits the Format child of a DocTitle, MRN, MT, CustomProperty, Date or DOB element: the
    /// default text written when the CDA gives no value, and whether the element's own text
    /// before or after the Format child is written only when there is a value. The conditionals
    /// can be changed only while the default text is blank, as in SectionConfig.
    /// </summary>
    public partial class FormatNodeConfig : UserControl
    {
        Word.XMLNode node_;
        bool loading_;

        public FormatNodeConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads from node's Format child. Without one, every field is cleared and disabled.
        /// </summary>
        public void updateFromNode(Word.XMLNode node)
        {
            loading_ = true;

            node_ = node;
            Word.XMLNode formatNode = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
            if (formatNode == null)
            {
                defaultTextBox.Text = "";
                defaultTextBox.Enabled = false;
                preConditionalBox.Checked = false;
                preConditionalBox.Enabled = false;
                postConditionalBox.Checked = false;
                postConditionalBox.Enabled = false;
            }
            else
            {
                defaultTextBox.Enabled = true;
                defaultTextBox.Text = WordTools.GetAttribute(formatNode, WordTools.ATTR_DEFAULT_TEXT, "");
                preConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(formatNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                postConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(formatNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                updateConditionalsEnabled();
            }

            loading_ = false;
        }

        private void updateConditionalsEnabled()
        {
            preConditionalBox.Enabled = defaultTextBox.Text.Trim().Length == 0;
            postConditionalBox.Enabled = defaultTextBox.Text.Trim().Length == 0;
        }

        private void defaultTextBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            // Stored as typed: a single space is a default text of its own for the engine.
            Word.XMLNode formatNode = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
            if (formatNode != null)
            {
                WordTools.SetAttribute(formatNode, WordTools.ATTR_DEFAULT_TEXT, defaultTextBox.Text);
            }
            updateConditionalsEnabled();
        }

        private void preConditionalBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            Word.XMLNode formatNode = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
            if (formatNode != null)
            {
                WordTools.SetAttribute(formatNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preConditionalBox.Checked));
            }
        }

        private void postConditionalBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            Word.XMLNode formatNode = WordTools.GetChild(node_, WordTools.ELEM_FORMAT);
            if (formatNode != null)
            {
                WordTools.SetAttribute(formatNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postConditionalBox.Checked));
            }
        }
    }
}
