/*
 * A WinForms panel that edits one section, sub-section or sub-sub-section XML node in the active
 * Word document. The public updateFromNode stores the node, sets SectionType (which relabels the
 * groups and decides whether the table settings show), highlights the group that matches the
 * selected node, and then refreshes every control from the node's attributes and child format
 * nodes. Control handlers write changes back as attributes on the node. The title, body,
 * enumeration and bookmark formats are added or removed by inserting template WordML snippets or
 * removing child nodes. The loading_ flag stops handlers from writing back while the controls are
 * being filled from the node.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;
using AMP.Controls;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class SectionConfig : UserControl
    {
        /// <summary>
        /// The section node being edited. It is null until updateFromNode(node, ...) is called, and
        /// most handlers use it without a null check.
        /// </summary>
        private Word.XMLNode node_;
        private WordTools.SECTIONTYPES sectionType_;
        /// <summary>
        /// True while controls are filled programmatically; the guarded handlers return early so
        /// they don't write the loaded values back into the document.
        /// </summary>
        private bool loading_ = true;

        public SectionConfig()
        {
            InitializeComponent();
            loading_ = false;
            // The SECTION branch of UpdateTableConfigVisibility only sets Visible, so this works
            // while node_ is still null; the sub-section branches would walk node_'s parents.
            SectionType = WordTools.SECTIONTYPES.SECTION;

            titleGroup.setExpanded(false);
            bodyGroup.setExpanded(false);

            extraElementGroup.setExpanded(false);

            // The group boxes' add/remove buttons toggle whether the title and body format child
            // nodes exist.
            titleGroup.addRemoveButton.Click += new System.EventHandler(insertTitleButton_Click);
            bodyGroup.addRemoveButton.Click += new System.EventHandler(insertBodyButton_Click);
            filter1.FiltersChanged += new MultiFilter.FiltersChangedEventHandler(filter1_FiltersChanged);

        }

        /// <summary>
        /// Marks every key press as handled, so typed characters are discarded.
        /// </summary>
        private void comboBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Group formatting is enabled only when the main document's section-ordering attribute
        /// equals the grouping value and the filter control reports at least one filter. A missing
        /// attribute defaults to template ordering, which keeps it disabled.
        /// </summary>
        private void filter1_FiltersChanged(object sender, EventArgs e)
        {
            Word.XMLNode mainNode = WordTools.GetMainDocumentAmpNode();
            string secoder = WordTools.GetAttribute(mainNode, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);

            groupFormating.Enabled = secoder == WordTools.VAL_SECTIONORDER_GROUPING && filter1.hasFilters();
        }
        /// <summary>
        /// Returns the XMLNode for this section
        /// </summary>
        public Word.XMLNode Node {get{ return node_;}}

        /// <summary>
        /// Public entry point. selectedNode must not be null because its BaseName is read. When
        /// WordTools reports a connection, the written-form cache is reloaded first, before the
        /// controls refresh.
        /// </summary>
        public void updateFromNode(Word.XMLNode node, Word.XMLNode selectedNode, WordTools.SECTIONTYPES sectionType)
        {

            if(WordTools.IsConnected())
            {
                AMP.DocumentModel.WrittenFormCache.loadData("LOCAL", SyteLio.ServerAccess.ServerAccessConfigDialog.getSingleton().Customer);
            }

            node_ = node;
            // Set after node_ so that UpdateTableConfigVisibility inspects the ancestors of the
            // new node.
            SectionType = sectionType;

            titleGroup.setHighlight(selectedNode.BaseName == WordTools.ELEM_TITLE_FORMAT);
            bodyGroup.setHighlight(selectedNode.BaseName == WordTools.ELEM_BODY_FORMAT);
            // The filter uses a substring test rather than equality, so any base name containing
            // the section element name highlights it.
            filter1.SetHighlight(selectedNode.BaseName.Contains(WordTools.ELEM_SECTION));
            extraElementGroup.setHighlight(selectedNode.BaseName == WordTools.ELEM_ENUMERATIONFORMAT);

            updateFromNode();
        }

        //update the UI state based upon the current section
        private void updateButtons()
        {
            // Sets loading_ so that setting Text and Checked below does not write back through the
            // handlers.
            loading_ = true;

            //is there a TITLE formatting node
            //display and add/remove button
            Word.XMLNode titleNode = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            // With no title format child, the group switches to add mode and its controls are
            // cleared and disabled.
            if (titleNode == null)
            {
                titleGroup.setAddMode(true);

                defaultSectionBox.Text = "";
                defaultSectionBox.Enabled = false;
                preTitleConditionaBox.Checked = false;
                preTitleConditionaBox.Enabled = false;
                postTitleConditionaBox.Checked = false;
                postTitleConditionaBox.Enabled = false;
            }
            else
            {
                titleGroup.setAddMode(false);
                //display and enable controls
                defaultSectionBox.Enabled = true;
                defaultSectionBox.Text = WordTools.GetAttribute(titleNode, WordTools.ATTR_DEFAULT_TEXT, "");
                // A missing attribute falls back to "False". Convert.ToBoolean throws
                // FormatException for any stored text that isn't a boolean string.
                preTitleConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(titleNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                // The conditional options are enabled only while the default text is blank:
                // "Intro" disables them, while "" or "   " enables them.
                preTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
                postTitleConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(titleNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                postTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
            }


            //is there a BODYTEXT formatting node
            //display and add/remove button
            Word.XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (bodyNode == null)
            {
				bodyGroup.setAddMode(true);

                defaultBodyBox.Text = "";
                defaultBodyBox.Enabled = false;
                postBodyConditionaBox.Checked = false;
                postBodyConditionaBox.Enabled = false;
                preBodyConditionaBox.Checked = false;
                preBodyConditionaBox.Enabled = false;
            }
            else
            {
                bodyGroup.setAddMode(false);
                //display and enable controls
                defaultBodyBox.Enabled = true;
                defaultBodyBox.Text = WordTools.GetAttribute(bodyNode, WordTools.ATTR_DEFAULT_TEXT, "");
                postBodyConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(bodyNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
                postBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
                preBodyConditionaBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(bodyNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                preBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
            }


            //ENUMERATION FORMATS
            Word.XMLNode enumerationNode = WordTools.GetChild(node_, WordTools.ELEM_ENUMERATIONFORMAT);
            // This fires enumerationBox_CheckedChanged, but AddRemoveNode returns early because
            // loading_ is still true, so no node is added or removed.
            enumerationBox.Checked = enumerationNode != null;

            // Cleared here, so the Checked assignments further down do run their handlers and
            // write attributes to the document.
            loading_ = false;
            filter1.updateCodeDefaultLable();
            tableConfig1.updateButtons();

            // If any ancestor already lays out its children as paragraphs, this node is forced
            // into the same mode. The option is disabled and checked, and table and list
            // formatting are disabled.
            bool dontAllowSubAsPara = parentHasSubSectionAsParagraph();

            // The option is enabled only when the subtree passes canDoChildSectionAsParagraphs and
            // no ancestor has already forced the mode.
            subSectionAsParagraphBox.Enabled = (canDoChildSectionAsParagraphs(node_, true) && (!dontAllowSubAsPara));
            if(subSectionAsParagraphBox.Checked && !dontAllowSubAsPara)
            {
                subSameLineBox.Enabled = true;
            }
            else
            {
                subSameLineBox.Enabled = false;
                subSameLineBox.Checked = false;
            }

            tableConfig1.Enabled = !dontAllowSubAsPara;
            enumerationBox.Enabled = !dontAllowSubAsPara;

            if(dontAllowSubAsPara && !subSectionAsParagraphBox.Checked)
                subSectionAsParagraphBox.Checked = true;

        }

        //update the UI based upon changes to the node
        private void updateFromNode()
        {
            // Sub-controls are refreshed first. Missing attributes default to False, except
            // continual numbering, which defaults to True.
            loading_ = true;
            filter1.updateFromNode(node_, SectionType);
            tableConfig1.updateFromNode(node_, SectionType);
			
            groupFormating.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_GROUP_FORMATING, "False"));
            subSectionAsParagraphBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_CHILDSECTION_PARA, "False"));
            normalizeParaIndentBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_NORMALIZEPARAINDENT, "False"));
            subSameLineBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_SUBSECTIONSAMELINE, "False"));
            continualNumberBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_CONTINUAL_NUMBERING, "True"));
            Word.XMLNode mainNode = WordTools.GetMainDocumentAmpNode();
            string secoder = WordTools.GetAttribute(mainNode, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);

            //only enable group formating if we have a filter
            groupFormating.Enabled = secoder == WordTools.VAL_SECTIONORDER_GROUPING && filter1.hasFilters();

            // updateButtons resets loading_ to false itself, so the assignment after updateDMLabel
            // only repeats that.
            updateButtons();
            updateDMLabel();
            loading_ = false;
        }
        public void updateDMLabel()
        {
            filter1.updateDMLabel();
        }
        //
        // TITLE
        //
        private void defaultSectionBox_TextChanged(object sender, EventArgs e)
        {
            // Writes the default text on every keystroke. The message appears only if the title
            // node has vanished, because the box is disabled when there is no title.
            if (loading_) return;

            Word.XMLNode titleNode = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            if (titleNode == null)
            {
                MessageBox.Show("No title found");
            }
            else
            {
                WordTools.SetAttribute(titleNode, WordTools.ATTR_DEFAULT_TEXT, defaultSectionBox.Text);
            }
            // As in updateButtons, the pre-title and post-title conditional boxes are usable only
            // while the default title text is blank.
            preTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
            postTitleConditionaBox.Enabled = defaultSectionBox.Text.Trim().Length == 0;
        }

        //
        // Body
        //

        private void defaultBodyBox_TextChanged(object sender, EventArgs e)
        {
            // Same pattern as the title box, applied to the body format node's default text.
            if (loading_) return;
            Word.XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (bodyNode == null)
            {
                MessageBox.Show("No body found");
            }
            else
            {
                WordTools.SetAttribute(bodyNode, WordTools.ATTR_DEFAULT_TEXT, defaultBodyBox.Text);
            }

            preBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
            postBodyConditionaBox.Enabled = defaultBodyBox.Text.Trim().Length == 0;
        }
        //
        // Buttons
        //
        private void insertTitleButton_Click(object sender, EventArgs e)
        {
            // The add/remove button toggles the title. If a title node exists it is removed;
            // otherwise a title snippet is inserted.
            Word.XMLNode titleNode = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            if (titleNode != null)
            {
                node_.RemoveChild(titleNode);
            }
            else
            {
                //find the template
                string xml = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_TITLE_FORMAT).WordML;
                Word.Range range = node_.Range;
                // Collapsing the range to the section's start makes the inserted title the first
                // child of the section.
                range.End = range.Start; //collapse range
                range.Select();
                WordTools.InsertXML(xml, false);

                // With loading_ false, this fires defaultSectionBox_TextChanged, which writes an
                // empty default text onto the new title node.
                defaultSectionBox.Text = "";
                defaultSectionBox.Enabled = true;

                // Selects the new title so the user sees it in Word. This relies on the insert
                // having created the child.
                WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT).Range.Select();

            }
            updateButtons();

            // Returns keyboard focus to the Word window after the panel button took it.
            WordTools.WordApp.ActiveWindow.SetFocus();

        }
        private void insertBodyButton_Click(object sender, EventArgs e)
        {

            // Toggles the body node the same way. A new body goes straight after the title when
            // there is one, otherwise at the start of the section.
            Word.XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (bodyNode != null)
            {
                node_.RemoveChild(bodyNode);
            }
            else
            {
                //find the template
                string xml = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, WordTools.ELEM_BODY_FORMAT).WordML;
                Word.XMLNode titleNode = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
                if (titleNode == null)
                {
                    Word.Range range = node_.Range;
                    range.End = range.Start; //collapse range
                    range.Select();

                }
                else
                {
                    Word.Range range = titleNode.Range;
                    System.Object unitType = Word.WdUnits.wdCharacter;
                    System.Object count = 1;
                    // Extends the title range by one character to pass the title element's end,
                    // then collapses it to that end point.
                    range.MoveEnd(ref unitType, ref count);
                    range.Start = range.End;
                    range.Select();
                }
                WordTools.InsertXML(xml, false);
                WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT).Range.Select();
            }
            updateButtons();
            WordTools.WordApp.ActiveWindow.SetFocus();
        }

        //returns true if a parent of this node has a custom table format. 
        //used to gray out/hide the table format for child sections and subsections
        private bool hasParentCustomTableAttr(string baseName)
        {
            // Looks at the nearest ancestor named baseName. It reports true only when that
            // ancestor has a table format child whose table type differs from the Word value; a
            // missing type attribute counts as Word.
            bool hasCustomTableFormat = false;
            Word.XMLNode parent = WordTools.FindParent(node_, baseName);
            if (parent != null)
            {
                Word.XMLNode child = WordTools.GetChild(parent, WordTools.ELEM_TABLEFORMAT);
                if (child != null)
                {
                    string atval = WordTools.GetAttribute(child, WordTools.ATTR_TABLETYPE, WordTools.VAL_TABLEFORMATTYPE_WORD);
                    if (atval != WordTools.VAL_TABLEFORMATTYPE_WORD)
                        hasCustomTableFormat = true;

                }

            }
            return hasCustomTableFormat;
        }

        private void UpdateTableConfigVisibility()
        {
            // A section always shows its table settings. A sub-section hides them when its section
            // has a custom table format, and a sub-sub-section hides them when either its section
            // or its sub-section has one. Other types leave visibility unchanged.
            if (sectionType_ == WordTools.SECTIONTYPES.SECTION)
            {
                tableConfig1.Visible = true;
            }
            else if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
            {
                bool haveCTF = hasParentCustomTableAttr(WordTools.ELEM_SECTION);
                tableConfig1.Visible = !haveCTF;
            }
            else if (sectionType_ == WordTools.SECTIONTYPES.SUBSUBSECTION)
            {
                bool haveCTF = hasParentCustomTableAttr(WordTools.ELEM_SECTION);
                if (!haveCTF)
                {
                    haveCTF = hasParentCustomTableAttr(WordTools.ELEM_SUBSECTION);
                }
                tableConfig1.Visible = !haveCTF;
            }
            
            return;
        }
        
        private bool parentHasSubSectionAsParagraph()
        {
            // Walks every ancestor up to the root. Only section and sub-section ancestors are
            // read, and the loop stops at the first whose child-as-paragraph attribute is true.
            Word.XMLNode parent = node_.ParentNode;
            bool childPara = false;
            while (parent != null)
            {
                if (parent.BaseName == WordTools.ELEM_SECTION || parent.BaseName == WordTools.ELEM_SUBSECTION)
                {
                    childPara = Convert.ToBoolean(WordTools.GetAttribute(parent, WordTools.ATTR_CHILDSECTION_PARA, "False"));
                    if (childPara == true)
                        break;
                    
                }
                parent = parent.ParentNode;
            }
            return childPara;
        
        }
        
        private void setChildSectionAsParagraph(Word.XMLNode secNode, bool flag)
        {
            // Recurses through the whole subtree. It sets the attribute on every sub-section and
            // sub-sub-section at any depth and passes through other elements without changing
            // them.
            foreach (Word.XMLNode subNode in secNode.ChildNodes)
            {
                if (subNode.BaseName == WordTools.ELEM_SUBSECTION || subNode.BaseName == WordTools.ELEM_SUBSUBSECTION)
                {
                    WordTools.SetAttribute(subNode, WordTools.ATTR_CHILDSECTION_PARA, Convert.ToString(flag));
                }
                setChildSectionAsParagraph(subNode, flag);
            }
        
        }
        private bool canDoChildSectionAsParagraphs(Word.XMLNode secNode, bool firstOne)
        {
            // firstOne is true only for the node's direct children. That lets the section's own
            // table or enumeration format exist, while the same elements deeper down return false.
            // Any sub-section whose WordOpenXML contains the literal "<w:tbl>" also fails.
            // Example: a section with its own table format passes, but a sub-section holding a
            // table format fails one level down.
            foreach (Word.XMLNode subNode in secNode.ChildNodes)
            {
                if (firstOne == false)
                {
                    if (subNode.BaseName == WordTools.ELEM_TABLEFORMAT)
                        return false;
                    if (subNode.BaseName == WordTools.ELEM_ENUMERATIONFORMAT)
                        return false;
                }
                if(subNode.BaseName == WordTools.ELEM_SUBSECTION  || subNode.BaseName == WordTools.ELEM_SUBSUBSECTION)
                {
                    string innerOpenXML = subNode.WordOpenXML;
                    if (innerOpenXML.Contains("<w:tbl>"))
                        return false;
                
                }
                // Any false result from a branch stops the scan immediately; otherwise every child
                // must pass before true is returned.
                bool haveNoTblInBranch = canDoChildSectionAsParagraphs(subNode, false);
                if (haveNoTblInBranch == false)
                {
                    return false;
                }
            }
            return true;
        }

        public WordTools.SECTIONTYPES SectionType
        {
            get
            {
                return sectionType_;
            }
            set
            {
                // Any value other than SECTION or SUBSECTION is treated as a sub-sub-section. That
                // type hides the child-as-paragraph option.
                sectionType_ = value;
                if (sectionType_ == WordTools.SECTIONTYPES.SECTION)
                {
                    titleGroup.Text = "Title (Section)";
                    bodyGroup.Text = "Body (Section)";
                    filter1.Text = "Filter (Section)";
                    subSectionAsParagraphBox.Visible = true;
                }
                else if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
                {
                    titleGroup.Text = "Title (Sub-Section)";
                    bodyGroup.Text = "Body (Sub-Section)";
                    filter1.Text = "Filter (Sub-Section)";
                    subSectionAsParagraphBox.Visible = true;
                }
                else 
                {
                    titleGroup.Text = "Title (Sub-Sub-Section)";
                    bodyGroup.Text = "Body (Sub-Sub-Section)";
                    filter1.Text = "Filter (Sub-Sub-Section)";
                    subSectionAsParagraphBox.Visible = false; //to hide for subsub
                }
                UpdateTableConfigVisibility();
            }
        }

        /// <summary>
        /// Writes the pre-title conditional flag, but only when a title node exists.
        /// </summary>
        private void preTitleConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            Word.XMLNode titleNode = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            if (titleNode != null)
            {
                WordTools.SetAttribute(titleNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preTitleConditionaBox.Checked));
            }
        }

        private void postTitleConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            Word.XMLNode titleNode = WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            if (titleNode != null)
            {
                WordTools.SetAttribute(titleNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postTitleConditionaBox.Checked));
            }

			//uncheck pre-body if we check this
			if( postTitleConditionaBox.Checked == true )
            {
				preBodyConditionaBox.Checked = false;
			}
        }
		
        private void preBodyConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            Word.XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (bodyNode != null)
            {
                WordTools.SetAttribute(bodyNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preBodyConditionaBox.Checked));
            }

			//uncheck post-title if we check this
			if( preBodyConditionaBox.Checked == true )
            {
				postTitleConditionaBox.Checked = false;
			}
        }

        private void postBodyConditionaBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            Word.XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (bodyNode != null)
            {
                WordTools.SetAttribute(bodyNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postBodyConditionaBox.Checked));
            }
        }

        /// <summary>
        /// Toggles the bookmark format node, placing a new one after the body if present, else
        /// after the title, else at the section start.
        /// </summary>
        private void bookmarkBox_CheckedChanged(object sender, EventArgs e)
        {
            AddRemoveNode(WordTools.ELEM_BOOKMARKFORMAT, new string[] { WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT });
        }

        private void enumerationBox_CheckedChanged(object sender, EventArgs e)
        {
            // A new enumeration node goes after the bookmark, else the body, else the title. When
            // one exists after the toggle and there is a body, it takes the body's font.
            AddRemoveNode(WordTools.ELEM_ENUMERATIONFORMAT, new string[] { WordTools.ELEM_BOOKMARKFORMAT, WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT });
            var enumerationNode = WordTools.GetChild(node_, WordTools.ELEM_ENUMERATIONFORMAT);
            if (enumerationNode != null)
            {
                Word.XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                if (bodyNode != null)
                {
                    enumerationNode.Range.Font = bodyNode.Range.Font;
                }
            }
        }


        /// <summary>
        /// Removes the child named element if present; otherwise it inserts that element's template
        /// snippet at GetInsertPosition. It then refreshes the dependent controls. It does nothing
        /// while loading_ is set.
        /// </summary>
        private void AddRemoveNode(string element, string[] searchElements)
        {
            if (loading_) return;

            Word.Range range;
            Word.XMLNode node = WordTools.GetChild(node_, element);
            if (node != null)
            {
                node_.RemoveChild(node);
            }
            else
            {
                range = GetInsertPosition(searchElements);
                range.Select();
                object missing = System.Type.Missing;
                string xmlInsert = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element).WordML;
                range.InsertXML(xmlInsert, ref missing);
            }
            updateButtons();
        }

        /// <summary>
        /// searchElements is in priority order. The first existing child wins, and the result is a
        /// collapsed range one character past its end. With none present, the range collapses to
        /// the start of node_.
        /// </summary>
        private Word.Range GetInsertPosition(string[] searchElements)
        {

            Word.Range range;
            System.Object unitType = Word.WdUnits.wdCharacter;
            System.Object count = 1;
            foreach (string element in searchElements)
            {
                Word.XMLNode node = WordTools.GetChild(node_, element);
                if (node != null)
                {
                    range = node.Range;
                    range.MoveEnd(ref unitType, ref count);
                    range.Start = range.End;
                    return range;
                }
            }
            //else
            range = node_.Range;
            range.End = range.Start;

            return range;
        }

        private void expandableGroupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sums the heights of all panel children, including hidden ones, then adds
        /// extraElementGroup's height again plus 8. With the designer sizes 82+107+119+29+160 =
        /// 497, the result is 497+160+8 = 665.
        /// </summary>
        private void groupBox_SizeChanged(object sender, EventArgs e)
        {
            int totHeight = 0;
            foreach (Control subControl in this.flowLayoutPanel1.Controls)
            {
                totHeight += subControl.Height;
            }

            this.Height = totHeight + extraElementGroup.Height + 8;
        }

        private void groupFormating_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the group formatting choice on the section node as "True" or "False".
            WordTools.SetAttribute(node_, WordTools.ATTR_GROUP_FORMATING, Convert.ToString(groupFormating.Checked));
        }

        private void continualNumberBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;
            // Stores the continual numbering choice on the section node.
            WordTools.SetAttribute(node_, WordTools.ATTR_CONTINUAL_NUMBERING, Convert.ToString(continualNumberBox.Checked));
        }

        private void filter1_Load(object sender, EventArgs e)
        {

        }

        private void subSectionAsParagraphBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            // Writes the choice on this node and pushes the same value to every descendant
            // sub-section.
            WordTools.SetAttribute(node_, WordTools.ATTR_CHILDSECTION_PARA, Convert.ToString(subSectionAsParagraphBox.Checked));
            setChildSectionAsParagraph(node_, subSectionAsParagraphBox.Checked);
            if (subSectionAsParagraphBox.Checked)
            {
                subSameLineBox.Enabled = true;
            }
            else
            {
                // Turning the option off also clears the same-line option, whose handler writes
                // False to node_.
                subSameLineBox.Checked = false;
                subSameLineBox.Enabled = false;
            }


        }

        private void subSameLineBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;
            // Stores the same-line choice for sub-sections on the section node.
            WordTools.SetAttribute(node_, WordTools.ATTR_SUBSECTIONSAMELINE, Convert.ToString(subSameLineBox.Checked));
        }

        private void normalizeParaIndentBox_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_) return;

            // Stores the paragraph indentation normalization choice on the section node.
            WordTools.SetAttribute(node_, WordTools.ATTR_NORMALIZEPARAINDENT, Convert.ToString(normalizeParaIndentBox.Checked));
        }

        private void plainTextButton_Click(object sender, EventArgs e)
        {
            // Opens a modal advanced settings dialog loaded from the same section node; this
            // control does not refresh after it closes.
            SectionAdvanced sectionAdvanced = new SectionAdvanced();

            sectionAdvanced.updateFromNode(node_);
            sectionAdvanced.ShowDialog();

        }














    }//endclass
}//endnamespace
