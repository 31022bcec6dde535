using System;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Settings of a CustomProperty element: the property group and the property key looked up
    /// in the CDA document's customer ADT properties, the Format child's default text, and the
    /// value's type (string, date or number) with its format.
    /// </summary>
    public partial class ADTConfig : UserControl
    {
        Word.XMLNode node_;
        bool loading_;

        public ADTConfig()
        {
            InitializeComponent();
        }

        public void updateFromNode(Word.XMLNode node)
        {
            // loading_ keeps the TextChanged handlers from writing the loaded values back.
            loading_ = true;
            node_ = node;

            groupNameBox.Text = WordTools.GetAttribute(node_, WordTools.ATTR_ADT_GROUP, "");
            propertyBox.Text = WordTools.GetAttribute(node_, WordTools.ATTR_ADT_PROPERTY, "");
            formatNodeConfig1.updateFromNode(node);
            typeSelector1.updateFromNode(node);

            loading_ = false;
        }

        private void groupNameBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (node_ != null)
                WordTools.SetAttribute(node_, WordTools.ATTR_ADT_GROUP, groupNameBox.Text.Trim());
        }

        private void propertyBox_TextChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            if (node_ != null)
                WordTools.SetAttribute(node_, WordTools.ATTR_ADT_PROPERTY, propertyBox.Text.Trim());
        }

        private void keyBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Both names end up inside quoted XPath literals.
            if (e.KeyChar == '\'' || e.KeyChar == '"')
                e.Handled = true;
        }

        private void typeSelector1_SizeChanged(object sender, EventArgs e)
        {
            WordTools.resizeHeightForContent(this);
        }
    }
}
