/*
 * Edits the document-wide options stored as attributes on the main document's AMP node: hiding
 * empty sections, section ordering, the line break style and CDA bookmarks. updateFromNode reads
 * each attribute, using a default when it is missing, into the matching control. The change
 * handlers write each control's state back with WordTools.SetAttribute. Booleans are stored as
 * Convert.ToString text and read back with Convert.ToBoolean.
 */
using System;
using System.Windows.Forms;

using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class AMPConfig : UserControl
    {
        public AMPConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The AMP node that every handler writes to; updateFromNode sets it.
        /// </summary>
        Word.XMLNode node_ = null;
        /// <summary>
        /// Set while updateFromNode fills the controls, so the checkbox handlers skip writing back
        /// values that were just read.
        /// </summary>
        bool loading_ = false;

        /// <summary>
        /// The parameter is not used; the node always comes from GetMainDocumentAmpNode.
        /// </summary>
        public void updateFromNode(Word.XMLNode node)
        {
            loading_ = true;

            node_ = WordTools.GetMainDocumentAmpNode();
            // With no AMP node, the whole control and its direct children are disabled, and the
            // method returns before any value is read.
            if (null == node_)
            {
                this.Enabled = false;
                foreach (Control control in this.Controls)
                {
                    control.Enabled = false;
                }
                return;
            }

            this.Enabled = true;
            foreach (Control control in this.Controls)
            {
                control.Enabled = true;
            }
                

            //Hide sections with empty title/body
            hideSectionsWithEmptyBody.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_HIDEBODY, Convert.ToString(false)));
            // A missing attribute defaults to "False", so both checkboxes start unchecked.
            hideSectionsWithEmptyTitle.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_HIDETITLE, Convert.ToString(false)));
            
            //section ordering:
            {
                // A missing value counts as template ordering; any value other than grouping or
                // template, including the CDA value, selects cdaRadio.
                string ordering = WordTools.GetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
                if (ordering == WordTools.VAL_SECTIONORDER_GROUPING)
                {
                    groupingRadio.Checked = true;
                }
                else if (ordering == WordTools.VAL_SECTIONORDER_TEMPLATE)
                {
                    wordTemplateRadio.Checked = true;
                }
                else
                {
                    cdaRadio.Checked = true;
                }

                // Extra linebreaks
                {
                    // A missing attribute defaults to true, which selects plain line breaks.
                    bool insertAsLinebreak = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(true)));
                    if (insertAsLinebreak)
                    {
                        linebreakRadio.Checked = true;
                    }
                    else
                    {
                        paraLinebreakRadio.Checked = true;
                    }


                    showCDABookmarkBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_SHOWCDABOOKMARKS, Convert.ToString(false)));

                    // The flag is cleared only after every control has been set.
                    loading_ = false;

                }
            }

        }

        private void hideSectionsWithEmptyTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Skips writing while updateFromNode is filling the controls.
            if (loading_)
                return;

            WordTools.SetAttribute(node_, WordTools.ATTR_HIDETITLE, Convert.ToString(hideSectionsWithEmptyTitle.Checked));
        }

        private void hideSectionsWithEmptyBody_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;
            WordTools.SetAttribute(node_, WordTools.ATTR_HIDEBODY, Convert.ToString(hideSectionsWithEmptyBody.Checked));
        }
        private void showCDABookmarkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;
            WordTools.SetAttribute(node_, WordTools.ATTR_SHOWCDABOOKMARKS, Convert.ToString(showCDABookmarkBox.Checked));
        }
        /// <summary>
        /// A change of radio selection raises this event for both the cleared button and the newly
        /// checked one. Because the handler reads the buttons' state rather than the sender, both
        /// calls write the same selected value.
        /// </summary>
        private void sectionOrdering_CheckedChanged(object sender, EventArgs e)
        {
            if (cdaRadio.Checked)
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_CDA);
            }
            else if (groupingRadio.Checked)
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_GROUPING);
            }
            else if (wordTemplateRadio.Checked)
            {
                WordTools.SetAttribute(node_, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            }
        }

        private void linebreakRadio_CheckedChanged(object sender, EventArgs e)
        {
            // Writes "True" when line break is selected and "False" for paragraph, the same text
            // that updateFromNode reads back.
            WordTools.SetAttribute(node_, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(linebreakRadio.Checked));
        }

    }
}
