/*
 * A user control that edits the format and date-format settings of a Word XML node, passing the
 * node to both child editors and resizing its height to fit when the date group box changes size.
 */
using System;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

using AMP.TaskPanel;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class DateNodeConfig : UserControl
    {
        Word.XMLNode node_;

        public DateNodeConfig()
        {
            InitializeComponent();
        }

        public void updateFromNode(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            node_ = node;

            dateFormatSelector1.updateFromNode(node);
            formatNodeConfig1.updateFromNode(node);
        }

        private void groupBox1_SizeChanged(object sender, EventArgs e)
        {
            WordTools.resizeHeightForContent(this);
        }
    }
}
