/*
 * A user control for one section's filter on a Word XML node: the filter text, and whether it is a
 * section code. updateFromNode(node, type) must run before any edit, because every handler writes
 * to the stored node. Each edit stores the filter on the node, rewrites the text of the node's
 * title and body format children, and runs the add-in's error checker. The browse button opens a
 * section selector dialog, created on first use and reused, whose selection fills in the filter as
 * a code. loading_ keeps the handlers from writing while the controls are filled from the node.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using AMP.DocumentModel;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class SingleFilter : UserControl
    {
        private bool loading_ = true;

        public SingleFilter()
        {
            InitializeComponent();
            loading_ = false;
        }
        Microsoft.Office.Interop.Word.XMLNode node_;
        WordTools.SECTIONTYPES sectionType_;

        AMP.DocumentModel.SectionSelectorDlg secSelDlg;
        AMP.DocumentModel.SectionSelector secSel;

        /// <summary>
        /// Stores the node and section type, then fills the controls from the node's attributes.
        /// </summary>
        public void updateFromNode(Microsoft.Office.Interop.Word.XMLNode node,
            WordTools.SECTIONTYPES sectionType)
        {
            node_ = node;
            sectionType_ = sectionType;
            updateFromNode();
        }

        public void updateDMLabel()
        {
            dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME,
                "No Document Model Selected");
        }

        private void updateFromNode()
        {
            loading_ = true;


            // A missing attribute reads as "False"; the check box is set before the text so
            // GetFilter reads the filter of that type.
            filterTypeCheckbox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_,
                WordTools.ATTR_FILTER_IS_CODE, "False"));
            // Only the first entry of the filter array is shown and edited.
            sectionFilterBox.Text = WordTools.GetFilter(node_, filterTypeCheckbox.Checked)[0];

            updateDMLabel();
            
            loading_ = false;
        }

        private void sectionFilterBox_TextChanged(object sender, EventArgs e)
        {
            // Runs before the loading check, so filling the controls also refreshes the code title
            // label.
            updateCodeDefaultLable();

            if (loading_)
                return;

            // The filter is written back as a one-element array, matching the single value read in
            // updateFromNode.
            WordTools.SetFilter(node_, filterTypeCheckbox.Checked, new string[] { sectionFilterBox.Text });

            updateTextInSectionNodes();

            Globals.ThisAddIn.runErrorChecker();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (secSelDlg == null)
            {
                // The selector and dialog are created on the first click and reused by later
                // clicks.
                secSel = AMP.DocumentModel.WrittenFormCache.getSectionSelection("LOCAL");
                secSelDlg = new SectionSelectorDlg("LOCAL", secSel);
            }

            String code = null;

            //find a parent if nessessary
            if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
            {
                // A subsection's parent node supplies a code to the dialog when its filter is a
                // code; an empty code is passed as null.
                Microsoft.Office.Interop.Word.XMLNode parent = node_.ParentNode;

                bool isCode = Convert.ToBoolean(WordTools.GetAttribute(parent,
                    WordTools.ATTR_FILTER_IS_CODE, Convert.ToString(false)));

                if (isCode)
                {
                    code = WordTools.GetFilter(parent, true)[0];

                    if (code == "")
                        code = null;
                }
            }

            secSelDlg.reset(sectionType_, code, sectionFilterBox.Text);
            secSelDlg.ShowDialog();

            //Get the list of selected codes
            string selectedCodes = secSel.getSelectedCodes();

            // Blank selections leave the filter unchanged; otherwise the text is set first,
            // storing it with the current filter type, and then checking the box fires
            // filterTypeCheckbox_CheckedChanged, which stores it again as a code.
            if (selectedCodes.Trim().Length > 0)
            {
                sectionFilterBox.Text = selectedCodes;
                filterTypeCheckbox.Checked = true;
            }

            updateDMLabel();
        }

        private void filterTypeCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;

            WordTools.SetAttribute(node_, WordTools.ATTR_FILTER_IS_CODE, 
                Convert.ToString(filterTypeCheckbox.Checked));

            updateCodeDefaultLable();

            //update the text in format elements to display filter text
            updateTextInSectionNodes();

            //reapply all the filters down through the tree
            sectionFilterBox_TextChanged(this, EventArgs.Empty);

            //run the error checker
            Globals.ThisAddIn.runErrorChecker();
        }

        public void updateCodeDefaultLable()
        {
            // As a code, the label shows the structured title looked up for the filter text; as
            // plain text, the label is empty.
            if (filterTypeCheckbox.Checked)
            {
                // don't set .text or a .change event is fired
                
                codeDefaultLabel.Text =
                    WrittenFormCache.getStructuredTitle("LOCAL", sectionFilterBox.Text);
            }
            else
            {
                codeDefaultLabel.Text = "";
            }
        }

        private void updateTextInSectionNodes()
        {
            dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "No Document Model Selected");

            foreach (Microsoft.Office.Interop.Word.XMLNode n in node_.ChildNodes)
            {
                if (n.BaseName == WordTools.ELEM_TITLE_FORMAT ||
                    n.BaseName == WordTools.ELEM_BODY_FORMAT)
                {
                    String text = "";

                    // Example: filter "X" that is not a code gives the title node "X" and the body
                    // node "Content of X"; a blank filter gives "[No Filter]" and "Content of [No
                    // Filter]".
                    if (sectionFilterBox.Text.Trim().Length == 0)
                        text = "[No Filter]";
                    else if (filterTypeCheckbox.Checked)
                        text = WrittenFormCache.getStructuredTitle("LOCAL", sectionFilterBox.Text);
                    else
                        text = sectionFilterBox.Text;

                    if (n.BaseName == WordTools.ELEM_BODY_FORMAT)
                        text = "Content of " + text;

                    n.Text = text;
                }
            }
        }

    }
}
