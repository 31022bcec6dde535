/*
 * Switches the task panel between editor controls according to the root element above a selected
 * Word XML node. newNodeSelected finds that root with WordTools.FindRootParent and matches its
 * BaseName against the WordTools element names. Each Show method first loads the node into one of
 * the reusable editor fields with updateFromNode, then passes that editor to showControl.
 * showControl keeps exactly one editor in Controls, tracked by shownControl. When no root is
 * found, no name matches, or an exception is thrown, ShowNoneConfig shows the main document's AMP
 * settings, or the noAMP control if the document has no AMP node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

using Word = Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config
{
    public partial class Configuration : UserControl
    {
        /// <summary>
        /// The editor controls already exist, created by field initializers in the designer
        /// partial, so here they only receive a starting dock. noAMP gets none here, and
        /// showControl switches whichever editor it adds to Fill.
        /// </summary>
        public Configuration()
        {
            InitializeComponent();

            dateNodeConfig.Dock = DockStyle.Top;
            formatNodeConfig.Dock = DockStyle.Top;
            sectionConfig.Dock = DockStyle.Top;
            addressConfig.Dock = System.Windows.Forms.DockStyle.Top;
            addressConfig.Dock = System.Windows.Forms.DockStyle.Top;
            formatNodeConfig.Dock = System.Windows.Forms.DockStyle.Top;
            dateNodeConfig.Dock = System.Windows.Forms.DockStyle.Top;
            mtConfig.Dock = DockStyle.Top;
            adtConfig.Dock = DockStyle.Top;
            xpathConfig.Dock = DockStyle.Top;
            conditionalConfig.Dock = DockStyle.Top;
            conditionBlockConfig.Dock = DockStyle.Top;
            ampConfig.Dock = DockStyle.Top;
            providerConfig.Dock = DockStyle.Top;
        }

        #region Document Changed

        /// <summary>
        /// called when the active document has changed
        /// </summary>
        public void DocumentChanged()
        {
            // Both the document and selection notifications go through this same refresh.
            updateUI();
        }

        /// <summary>
        /// Called when the selection of a document has changed
        /// </summary>
        public void SelectionChanged()
        {
            updateUI();
        }

        private void updateUI()
        {
        }

        #endregion

        /// <summary>
        /// node is used to find the root and is passed to the editor; selectedNode is passed on
        /// only to the editors whose update methods take two nodes. A CompareTo result of 0 means
        /// the root's BaseName equals that element name, and the first match wins.
        /// </summary>
        public void newNodeSelected(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            try
            {
                Word.XMLNode root = WordTools.FindRootParent(node);

                // An empty document has no root, so the panel falls back to the document-level
                // settings.
                if (null == root) //no root element means there is no AMP node, which means empty document
                {
                    ShowNoneConfig();
                    return;
                }
                if (root.BaseName.CompareTo(WordTools.ELEM_AMP) == 0)
                {
                    ShowAMPConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_CONDITIONAL) == 0)
                {
                    ShowConditionalConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_CONDITIOBLOCK) == 0)
                {
                    ShowConditionBlockConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_DATE) == 0)
                {
                    // Date and date-of-birth elements share dateNodeConfig, and document title and
                    // MRN share formatNodeConfig, so the one instance is refilled from whichever
                    // node was selected.
                    ShowDateConfig(node, selectedNode);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_DOCTITLE) == 0)
                {
                    ShowDocTitleConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_SECTION) == 0)
                {
                    // Section, subsection and subsubsection all use sectionConfig; only the
                    // sectionType argument tells them apart.
                    ShowSectionConfig(node, selectedNode, WordTools.SECTIONTYPES.SECTION);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_SUBSECTION) == 0)
                {
                    ShowSectionConfig(node, selectedNode, WordTools.SECTIONTYPES.SUBSECTION);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_SUBSUBSECTION) == 0)
                {
                    ShowSectionConfig(node, selectedNode, WordTools.SECTIONTYPES.SUBSUBSECTION);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_AUTHOR) == 0)
                {
                    // Author and patient elements both use addressConfig.
                    ShowAuthorConfig(node, selectedNode);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_PATIENT) == 0)
                {
                    ShowPatientConfig(node, selectedNode);

                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_MRN) == 0)
                {
                    ShowMRNConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_DOB) == 0)
                {
                    ShowDOBConfig(node, selectedNode);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_MT) == 0)
                {
                    ShowMTConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_CUSTOMPROPERTY) == 0)
                {
                    ShowADTConfig(node);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_XPATH) == 0)
                {
                    ShowXPATHConfig(node, selectedNode);
                }
                else if (root.BaseName.CompareTo(WordTools.ELEM_RELATED_ENTITY) == 0)
                {
                    // Related entities are edited with providerConfig.
                    ShowRelatedEntityConfig(node, selectedNode);
                }
                else
                {
                    // A root with any other name falls back the same way as an empty document.
                    ShowNoneConfig();
                }
            }
            catch (Exception e)
            {
                // A failure during lookup or in an editor's update is written to the console and
                // not passed to the caller; the panel then falls back to the document-level view.
                Console.WriteLine(e.ToString());
                ShowNoneConfig();
            }
        }

        /// <summary>
        /// Update the datenodeconfig with the current datenode and show it
        /// </summary>
        /// <param name="node"></param>
        private void ShowDateConfig(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            dateNodeConfig.updateFromNode(node, selectedNode);
            showControl(dateNodeConfig);
        }

        /// <summary>
        /// Update the NodeConfig with document title node and show it.
        /// </summary>
        /// <param name="node"></param>
        private void ShowDocTitleConfig(Word.XMLNode node)
        {
            formatNodeConfig.updateFromNode(node);
            showControl(formatNodeConfig);

        }

        private void ShowSectionConfig(Word.XMLNode node, Word.XMLNode selectedNode, WordTools.SECTIONTYPES sectionType)
        {
            sectionConfig.updateFromNode(node, selectedNode, sectionType);
            showControl(sectionConfig);
        }


        private void ShowAuthorConfig(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            addressConfig.updateFromNode(node, selectedNode);
            showControl(addressConfig);

        }

        private void ShowPatientConfig(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            addressConfig.updateFromNode(node, selectedNode);
            showControl(addressConfig);
        }

        private void ShowMRNConfig(Word.XMLNode node)
        {
            formatNodeConfig.updateFromNode(node);
            showControl(formatNodeConfig);

        }

        private void ShowDOBConfig(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            dateNodeConfig.updateFromNode(node, selectedNode);
            showControl(dateNodeConfig);

        }

        private void ShowMTConfig(Word.XMLNode node)
        {
            mtConfig.updateFromNode(node);
            showControl(mtConfig);

        }

        private void ShowADTConfig(Word.XMLNode node)
        {
            adtConfig.updateFromNode(node);
            showControl(adtConfig);

        }

        private void ShowXPATHConfig(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            xpathConfig.updateFromNode(node, selectedNode);
            showControl(xpathConfig);
        }

        private void ShowConditionalConfig(Word.XMLNode node)
        {
            conditionalConfig.updateFromNode(node);
            showControl(conditionalConfig);
        }

        private void ShowConditionBlockConfig(Word.XMLNode node)
        {
            conditionBlockConfig.updateFromNode(node);
            showControl(conditionBlockConfig);
        }

        private void ShowAMPConfig(Word.XMLNode node)
        {
            ampConfig.updateFromNode(node);
            showControl(ampConfig);
        }

        private void ShowRelatedEntityConfig(Word.XMLNode node, Word.XMLNode selectedNode)
        {
            providerConfig.updateFromNode(node, selectedNode);
            showControl(providerConfig);
        }

        private void ShowNoneConfig()
        {
            // This looks up the main document's AMP node and ignores the node that was selected.
            Word.XMLNode amp = WordTools.GetMainDocumentAmpNode();
            if (null == amp)
            {
                showControl(noAMP);
            }
            else
            {
                // AMPConfig.updateFromNode fetches the main document AMP node again by itself, so
                // the argument passed here does not change what it shows.
                ShowAMPConfig(amp);
            }
        }

        /// <summary>
        /// The editor currently in this control's Controls collection, or null when nothing has
        /// been shown yet.
        /// </summary>
        private System.Windows.Forms.Control shownControl = null;
        /// <summary>
        /// shows a control, and hides the current one.
        /// </summary>
        /// <param name="control">the control to show</param>
        private void showControl(System.Windows.Forms.Control control)
        {
            // Showing the same editor again after updateFromNode leaves it in place, so it is not
            // removed and added again.
            if (shownControl == control)
            {
                return; //already visible
            }
            //remove old control
            if (shownControl != null)
            {
                // Remove only detaches the editor and does not dispose it, so the field instance
                // can be shown again later.
                this.Controls.Remove(shownControl);
            }

            //make new one visible
            if (control != null)
            {
                // Fill replaces the Top dock set in the constructor, so the editor covers the
                // whole panel.
                control.Dock = DockStyle.Fill;
                this.Controls.Add(control);
            }

            //remember the control
            shownControl = control;
        }

        private void flowLayoutPanel1_SizeChanged(object sender, EventArgs e)
        {
            udpateControlSize();
        }

        private void udpateControlSize()
        {
        }

    }
}
