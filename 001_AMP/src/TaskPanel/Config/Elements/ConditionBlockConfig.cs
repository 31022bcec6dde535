using System;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
    /// <summary>
    /// Panel of a ConditionBlock element. The block has no attributes of its own: each paragraph
    /// or table row in it is written only when an AMP element inside it (Conditional, XPath,
    /// CustomProperty) holds. Those elements are configured in their own panels, so this one
    /// only says how the block works.
    /// </summary>
    public partial class ConditionBlockConfig : UserControl
    {
        public ConditionBlockConfig()
        {
            InitializeComponent();
        }

        public void updateFromNode(Word.XMLNode node)
        {
            // The block has no settings of its own to show.
        }
    }
}
