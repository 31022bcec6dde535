/*
 * Edits the table-format child element of a Word XML node. The control adds or removes that
 * element, sets its table type from a combo box, and edits one grid row per text column (width,
 * alignment, padding). updateFromNode stores the node and calls updateButtons, which loads the
 * element into the controls while loading_ is set. Combo and grid edits write attributes straight
 * back through WordTools. Columns are stored in one attribute as rows joined by '#', each
 * "width;align;padding": updateTableConfig reads that format and updateConfigAttribute writes it,
 * while tableChanged renumbers the "#" column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using SyteLio.ErrorReporting;

using AMP.Controls;




namespace AMP.TaskPanel.Config.Elements
{
    public partial class TableConfig : UserControl
    {
        /// <summary>
        /// Parent node whose table-format child is edited; the handlers read it, so updateFromNode
        /// must run before the user interacts.
        /// </summary>
        XMLNode node_;
        WordTools.SECTIONTYPES sectionType_;
        /// <summary>
        /// While true, AddRemoveNode does nothing and a format change does not add a default row;
        /// it starts true so nothing reacts before the first updateButtons.
        /// </summary>
        bool loading_ = true;

        public TableConfig()
        {
            InitializeComponent();
            expandableGroupBox1.setExpanded(false);
            expandableGroupBox1.addRemoveButton.Click += new EventHandler(addRemoveButton_Click);

            // These display strings are matched again in updateButtons and
            // formatCombo_SelectedIndexChanged, so a new type must be handled in all three places.
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_WORD_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP);
            formatCombo.Items.Add(WordTools.VAL_TABLEFORMATTYPE_127_DISP);
        }

        private void addRemoveButton_Click(object sender, EventArgs e)
        {
            // The array gives priority order: the element goes after the first of these siblings
            // found, not after the last one in the document.
            AddRemoveNode(WordTools.ELEM_TABLEFORMAT, new string[] { WordTools.ELEM_ENUMERATIONFORMAT, WordTools.ELEM_BOOKMARKFORMAT, WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT });

            XMLNode tableNode = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
            if (tableNode != null)
            {
                // A freshly inserted element starts as Word format; if this changes the selection,
                // the combo handler writes the matching attribute.
                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                XMLNode bodyNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
                if (bodyNode != null)
                {
                    // The new table element starts with the same font as the body format, if one
                    // exists.
                    tableNode.Range.Font = bodyNode.Range.Font;
                }
            }
        }

        public void updateButtons()
        {
            // Set so that the SelectedItem assignments below, which can fire the combo handler, do
            // not add a default row.
            loading_ = true;
            XMLNode elem = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
            expandableGroupBox1.setAddMode(elem == null);
            // Without a table element the control is reset to Word format with an empty grid and
            // every input disabled.
            if (elem == null)
            {
                formatCombo.Enabled = false;
                dataGridView1.Enabled = false;
                addButton.Enabled = false;
                removeButton.Enabled = false;

                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                dataGridView1.Rows.Clear();
                
                loading_ = false;
                return;
            }

            // A missing attribute counts as Word; an unrecognised value leaves the combo as it was
            // and falls into the grid-enabled branch below.
            string val = WordTools.GetAttribute(elem, WordTools.ATTR_TABLETYPE, WordTools.VAL_TABLEFORMATTYPE_WORD);
            if (val == WordTools.VAL_TABLEFORMATTYPE_WORD)
            {
                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_WORD_DISP;
                dataGridView1.Rows.Clear();                
            }
            else if (val == WordTools.VAL_TABLEFORMATTYPE_FANCY)
            {
                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP;
                updateTableConfig();
            }
            else if (val == WordTools.VAL_TABLEFORMATTYPE_127)
            {
                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_127_DISP;
                updateTableConfig();
            }
            else if (val == WordTools.VAL_TABLEFORMATTYPE_SPACE)
            {
                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP;
                updateTableConfig();
            }
            else if (val == WordTools.VAL_TABLEFORMATTYPE_BORDERLESS)
            {
                formatCombo.SelectedItem = WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP;
                updateTableConfig();
            }

            formatCombo.Enabled = true;
            if (val == WordTools.VAL_TABLEFORMATTYPE_WORD)
            {
                dataGridView1.Enabled = false;
                addButton.Enabled = false;
                removeButton.Enabled = false;
            }
            else
            {
                dataGridView1.Enabled = true;
                addButton.Enabled = true;
                // Remove is only enabled with more than one row, which together with the guard in
                // removeButton_Click keeps at least one column.
                removeButton.Enabled = dataGridView1.Rows.Count > 1;
            }
            loading_ = false;
        }

        public void updateFromNode(XMLNode node, WordTools.SECTIONTYPES sectionType)
        {
            node_ = node;
            sectionType_ = sectionType;
            updateButtons();
        }

        /// <summary>
        /// Toggles the element: it removes the child if present, otherwise inserts the library
        /// template's WordML at the position from GetInsertPosition, then refreshes the controls.
        /// </summary>
        private void AddRemoveNode(string element, string[] searchElements) {

            if (loading_) {
                return;
            }

            XMLNode child = WordTools.GetChild(node_, element);
            if (child != null)
            {
                node_.RemoveChild(child);
            }
            else
            {
                Range insertRange = GetInsertPosition(searchElements);
                insertRange.Select();


                // Type.Missing fills InsertXML's optional transform argument.
                object missing = System.Type.Missing;
                // needs to be done via a string not via a node in MS Office 2010 since 2010 once the node is inserted it disappears in the code

                String search = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_SNIPPETS, element).WordML;
                insertRange.InsertXML(search, ref missing);
                
            }
            updateButtons();
        }

        /// <summary>
        /// Returns an empty range to insert at, or the start of node_ when none of the searched
        /// elements exist.
        /// </summary>
        private Range GetInsertPosition(string[] searchElements)
        {
            object unit = WdUnits.wdCharacter;
            object count = 1;
            foreach (string searchElement in searchElements)
            {
                XMLNode searchNode = WordTools.GetChild(node_, searchElement);
                if (searchNode != null) {
                    Range searchRange = searchNode.Range;
                    // The end is pushed one character past the found element, then the start is
                    // collapsed onto it, so the returned range is empty and sits one character
                    // beyond that element.
                    searchRange.MoveEnd(ref unit, ref count);
                    searchRange.Start = searchRange.End;
                    return searchRange;
                }
            }

            // nothing found insert to start
            Range newRange = node_.Range;
            // Collapsed to the start so the new element becomes the first content of node_.
            newRange.End = newRange.Start;
            return newRange;
        }

        private void expandableGroupBox1_SizeChanged(object sender, EventArgs e)
        {
            // Lets the control's height follow the group box as it expands and collapses.
            this.Size = expandableGroupBox1.Size;
        }

        private void formatCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            XMLNode child = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
            if (child != null)
            {
                String selectedItem = (String)formatCombo.SelectedItem;
                // Any selection not matched below, including no selection, is stored as Word.
                String selectedVal = WordTools.VAL_TABLEFORMATTYPE_WORD;
                if (selectedItem == WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP)
                {
                    selectedVal = WordTools.VAL_TABLEFORMATTYPE_SPACE;
                }
                else if (selectedItem == WordTools.VAL_TABLEFORMATTYPE_FANCY_DISP)
                {
                    selectedVal = WordTools.VAL_TABLEFORMATTYPE_FANCY;
                }
                else if (selectedItem == WordTools.VAL_TABLEFORMATTYPE_127_DISP)
                {
                    selectedVal = WordTools.VAL_TABLEFORMATTYPE_127;
                }
                else if (selectedItem == WordTools.VAL_TABLEFORMATTYPE_BORDERLESS_DISP)
                {
                    selectedVal = WordTools.VAL_TABLEFORMATTYPE_BORDERLESS;
                }
                WordTools.SetAttribute(child, WordTools.ATTR_TABLETYPE, selectedVal);

                // Switching to a column-based type with an empty grid adds one default column,
                // except while loading.
                if (selectedVal != WordTools.VAL_TABLEFORMATTYPE_WORD && dataGridView1.Rows.Count == 0 && !loading_)
                {
                    addButton_Click(sender, EventArgs.Empty);
                }
            }

            updateButtons();
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        /// <summary>
        /// Rebuilds the grid from the config attribute, for example "20;L;1#40;R;2" gives two rows.
        /// An empty or blank attribute leaves the grid empty. A segment with fewer than three parts
        /// throws, which is reported, and the rows added before it stay.
        /// </summary>
        private void updateTableConfig()
        {
            XMLNode node = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
            if (node != null)
            {
                try
                {
                    dataGridView1.Rows.Clear();
                    String config = WordTools.GetAttribute(node, WordTools.ATTR_TABLECONFIG, "");
                    if (config.Trim().Length > 0)
                    {
                        String[] configs = config.Split('#');
                        foreach (String str in configs)
                        {
                            String[] vals = str.Split(';');
                            // The 0 is only a placeholder; tableChanged overwrites the number
                            // column.
                            dataGridView1.Rows.Add(0, vals[0], vals[1], vals[2]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.StackTrace);
                    ErrorUtil.ReportException(ex);
                }
            }
            // false so that loading only renumbers and does not write the attribute back.
            tableChanged(false);
        }

        /// <summary>
        /// Inserts a default column (width 20, left aligned, padding 1) above the selected row, or
        /// appends one, then saves the config.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedRows.Count > 0)
            {
                int selectionIndex = dataGridView1.SelectedRows[0].Index;
                dataGridView1.Rows.Insert(dataGridView1.SelectedRows[0].Index, dataGridView1.Rows.Count + 1, 20, "L", 1);
                // After the insert the new row sits at the old index, so this selects the new row.
                dataGridView1.Rows[selectionIndex].Selected = true;
            }
            else
            {
                dataGridView1.Rows.Add(dataGridView1.Rows.Count + 1, 20, "L", 1);
            }

            tableChanged(true);
            removeButton.Enabled = dataGridView1.Rows.Count > 1;
        }

        /// <summary>
        /// Removes the selected column but never the last one, then saves and renumbers.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count > 1 && dataGridView1.SelectedRows.Count > 0)
            {
                dataGridView1.Rows.Remove(dataGridView1.SelectedRows[0]);
                tableChanged(true);
                removeButton.Enabled = dataGridView1.Rows.Count > 1;
            }
        }

        /// <summary>
        /// Serialises every grid row back into the attribute, e.g. two rows give "20;L;1#40;R;2".
        /// Cells are read by index 1 to 3, so the designer's column order must stay Number, Width,
        /// Align, Padding. Exceptions are swallowed and the attribute is left as it was.
        /// </summary>
        private void updateConfigAttribute()
        {
            try
            {
                XMLNode node = WordTools.GetChild(node_, WordTools.ELEM_TABLEFORMAT);
                if (node != null)
                {
                    String config = "";
                    for (int i = 0; i < dataGridView1.RowCount; i++)
                    {
                        // Convert.ToString turns an empty (null) cell into an empty string, so the
                        // segment keeps its three parts.
                        String width = Convert.ToString(dataGridView1.Rows[i].Cells[1].Value);
                        String align = Convert.ToString(dataGridView1.Rows[i].Cells[2].Value);
                        String padding = Convert.ToString(dataGridView1.Rows[i].Cells[3].Value);
                        if (i > 0)
                        {
                            config += "#";
                        }
                        config = config + width + ";" + align + ";" + padding;
                    }
                    WordTools.SetAttribute(node, WordTools.ATTR_TABLECONFIG, config);
                }
            }
            catch (Exception)
            {
            }
        }

        private void tableChanged(bool updateAttr)
        {
            // Renumbers from 1 after any insert, removal or reload, so the "#" column always
            // matches row order.
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                dataGridView1.Rows[i].Cells[0].Value = i + 1;
            }

            if (updateAttr)
            {
                updateConfigAttribute();
            }
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        /// <summary>
        /// Each committed cell edit rewrites the whole config attribute.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            updateConfigAttribute();
        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            // Commits a pending cell edit when the mouse leaves, so the value reaches
            // CellValueChanged and the document without leaving the cell.
            dataGridView1.EndEdit();
        }

        private void formatCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing is blocked so the text always matches one of the display strings that the
            // handlers compare against.
            e.Handled = true;
        }
    }
}
