using System;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Settings of an MT element. The element has no attributes of its own; what it writes when
    /// the CDA log has no MT entry is its Format child's default text, edited here.
    /// </summary>
    public partial class MTConfig : UserControl
    {
        public MTConfig()
        {
            InitializeComponent();
        }

        public void updateFromNode(Word.XMLNode node)
        {
            formatNodeConfig1.updateFromNode(node);
        }
    }
}
