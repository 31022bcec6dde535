using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
	/// <summary>
    /// Summary description for MultiFilter.
	/// </summary>
    public class MultiFilter : System.Windows.Forms.UserControl
	{
        private System.ComponentModel.IContainer components;
        private AMP.Controls.ExpandableGroupBox groupBox2;
        private System.Windows.Forms.Label dmLabel;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.CheckBox filterTypeCheckbox;
        private System.Windows.Forms.ListBox filterList;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button upButton;
        private System.Windows.Forms.Button downButton;

        // added to listen for the filter node changed events
        public delegate void FiltersChangedEventHandler(Object sender, System.EventArgs e);
        public event FiltersChangedEventHandler FiltersChanged;
        // add a method to call invoke on the delegate to raise the
        // OnFiltersChanged event
        protected virtual void OnFiltersChanged(System.EventArgs e)
        {
            if (FiltersChanged != null)
            {
                FiltersChanged(this, e);
            }
        }

        // indicates whether we are currrent loading a filter, 
        // since switching filters triggers a
        // save back to word. we don't want to save while we are
        // initially loading a filter
        private bool loading_ = true;

        // indicates whether we should swallow a return/backspace key because
        // it was already processed by the edit box
        private bool ignoreRet = false;

        // the node of the control this filter is tied to
        private Microsoft.Office.Interop.Word.XMLNode node_;

        // the type of the source list this control belongs to
        private WordTools.SECTIONTYPES sectionType_;

        // list of Strings containing the filter data behind each
        // item shown in the filter box.
        private ArrayList editDataList = new System.Collections.ArrayList();

        // dialog box for section selecton
        private AMP.DocumentModel.SectionSelectorDlg secSelDlg;

        // control for section selecton
        private AMP.DocumentModel.SectionSelector secSel;

        /// <summary>
        /// Child of filterList, placed over the selected item by CreateEditBox. Hiding it commits
        /// its text.
        /// </summary>
        private TextBox editBox; // the text box used to edit selected items.

        /// <summary>
        /// Index captured when editing starts. FocusOver, updateFromEditBox and the Escape path
        /// read this rather than the current selection.
        /// </summary>
        private int itemSelected;    // The item selected.

        /// <summary>
        /// Offset added to X and Y and taken from the height of the edit box. At 0 the box covers
        /// the item exactly: an item rectangle of (0,13,176,13) gives a box at (0,13) of 176x13.
        /// </summary>
        private int delta = 0;   // A displacement param.

        public MultiFilter()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
            // loading_ starts true so any handler fired while the designer code runs returns
            // before using node_, which stays null until updateFromNode.
            loading_ = false;

            editBox = new TextBox();

            editBox.Location=new System.Drawing.Point(0,0);

            editBox.Size = new System.Drawing.Size(0,0);

            // Stays hidden and zero-sized until CreateEditBox sizes it over an item.
            editBox.Hide();

            filterList.Controls.AddRange(new System.Windows.Forms.Control[] { editBox });

            editBox.Text = "";

            editBox.BackColor = Color.Cornsilk;

            editBox.BorderStyle = BorderStyle.FixedSingle;

            editBox.KeyPress += new KeyPressEventHandler(editBox_KeyPress);

            editBox.KeyUp += new KeyEventHandler(editBox_KeyUp);

            // Subscribed only after the initial Hide, so that first hide does not run
            // updateFromEditBox against an empty list.
            editBox.VisibleChanged += new EventHandler(editBox_VisibleChanged);

            editBox.LostFocus += new EventHandler(FocusOver);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
    
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox2 = new AMP.Controls.ExpandableGroupBox();
            this.downButton = new System.Windows.Forms.Button();
            this.filterList = new System.Windows.Forms.ListBox();
            this.removeButton = new System.Windows.Forms.Button();
            this.dmLabel = new System.Windows.Forms.Label();
            this.filterTypeCheckbox = new System.Windows.Forms.CheckBox();
            this.upButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.BorderColor = System.Drawing.Color.Black;
            this.groupBox2.Controls.Add(this.downButton);
            this.groupBox2.Controls.Add(this.filterList);
            this.groupBox2.Controls.Add(this.removeButton);
            this.groupBox2.Controls.Add(this.dmLabel);
            this.groupBox2.Controls.Add(this.filterTypeCheckbox);
            this.groupBox2.Controls.Add(this.upButton);
            this.groupBox2.Controls.Add(this.addButton);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.ShowAddRemove = false;
            this.groupBox2.Size = new System.Drawing.Size(188, 119);
            this.groupBox2.TabIndex = 36;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "   Filter";
            this.groupBox2.SizeChanged += new System.EventHandler(this.groupBox2_SizeChanged);
            // 
            // downButton
            // 
            this.downButton.Image = global::AMP.Properties.Resources.arrow_down;
            this.downButton.Location = new System.Drawing.Point(162, 11);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(20, 20);
            this.downButton.TabIndex = 24;
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // filterList
            // 
            this.filterList.FormattingEnabled = true;
            this.filterList.Location = new System.Drawing.Point(6, 37);
            this.filterList.Name = "filterList";
            this.filterList.Size = new System.Drawing.Size(176, 56);
            this.filterList.TabIndex = 21;
            this.filterList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.filterList_MouseDoubleClick);
            this.filterList.MouseHover += new System.EventHandler(this.filterList_MouseHover);
            this.filterList.SelectedIndexChanged += new System.EventHandler(this.filterList_SelectedIndexChanged);
            this.filterList.DoubleClick += new System.EventHandler(this.filterList_DoubleClick);
            this.filterList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.filterList_MouseMove);
            this.filterList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filterList_KeyDown);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(102, 11);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(20, 20);
            this.removeButton.TabIndex = 22;
            this.removeButton.Text = "-";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.button1_Click);
            // 
            // dmLabel
            // 
            this.dmLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.dmLabel.Location = new System.Drawing.Point(6, 96);
            this.dmLabel.Name = "dmLabel";
            this.dmLabel.Size = new System.Drawing.Size(175, 23);
            this.dmLabel.TabIndex = 19;
            this.dmLabel.Text = "No DocumentModel selected";
            // 
            // filterTypeCheckbox
            // 
            this.filterTypeCheckbox.AutoSize = true;
            this.filterTypeCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.filterTypeCheckbox.Location = new System.Drawing.Point(9, 19);
            this.filterTypeCheckbox.Name = "filterTypeCheckbox";
            this.filterTypeCheckbox.Size = new System.Drawing.Size(100, 17);
            this.filterTypeCheckbox.TabIndex = 6;
            this.filterTypeCheckbox.Text = "Filters are code.";
            this.filterTypeCheckbox.UseVisualStyleBackColor = true;
            this.filterTypeCheckbox.CheckedChanged += new System.EventHandler(this.filterTypeCheckbox_CheckedChanged);
            // 
            // upButton
            // 
            this.upButton.Image = global::AMP.Properties.Resources.arrow_up;
            this.upButton.Location = new System.Drawing.Point(142, 11);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(20, 20);
            this.upButton.TabIndex = 23;
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(122, 11);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(20, 20);
            this.addButton.TabIndex = 17;
            this.addButton.Text = "+";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // MultiFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox2);
            this.Name = "MultiFilter";
            this.Size = new System.Drawing.Size(188, 135);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        // this method just simply checks to see if there are any 
        // filters in the list currently or not
        public bool hasFilters()      
        {
            return this.filterList.Items.Count > 0;
        }

        public void SetHighlight(bool flag)
        {
            this.groupBox2.setHighlight(flag);
        }

        public override System.String Text
        {
            get
            {
                return this.groupBox2.Text;
            }
            set
            {
                this.groupBox2.Text = value;
            }
        }

        //
        // When the filter delimiter is pressed, the char will be ignored and not displayed in the text box.
        //
        private void editBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == WordTools.FILTER_DELIMITER)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Both fields must be set before the reload. browse reads sectionType_ to decide whether
        /// to root the selector at the parent's code.
        /// </summary>
        public void updateFromNode(Microsoft.Office.Interop.Word.XMLNode node, WordTools.SECTIONTYPES sectionType)
        {
            node_ = node;
            sectionType_ = sectionType;
            updateFromNode();
        }

        public void updateDMLabel()
        {
            this.dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "No Document Model Selected");
        }

        private void updateFromNode()
        {
            // Set while reading from Word so the checkbox and list changes below do not write back
            // to node_ through filtersChanged or filterTypeCheckbox_CheckedChanged.
            this.loading_ = true;
            
            // Must come before GetFilter and getDisplayName, which both depend on whether filters
            // are codes.
            this.filterTypeCheckbox.Checked = Convert.ToBoolean(WordTools.GetAttribute(node_, WordTools.ATTR_FILTER_IS_CODE, "False"));
           
            String [] filters = WordTools.GetFilter(node_, this.filterTypeCheckbox.Checked);
            this.filterList.Items.Clear();
            this.editDataList.Clear();
            foreach (String filter in filters)
            {
                // Blank entries are dropped from both lists together, keeping editDataList and
                // filterList.Items aligned index for index.
                if (filter.Trim().Length > 0)
                {
                    this.filterList.Items.Add(getDisplayName(filter));
                    this.editDataList.Add(filter);
                }
            }

            this.updateDMLabel();
            updateButtons();
            this.loading_ = false;
        }

        private void updateButtons()
        {
            //if no item selected, don't allow any delete or move actions
            if (this.editDataList.Count == 0 || this.filterList.SelectedIndex == -1)
            {
                this.removeButton.Enabled = false;
                this.upButton.Enabled = false;
                this.downButton.Enabled = false;
            }
            else
            {
                //an item is selected, it can definitely be deleted
                this.removeButton.Enabled = true;

                //if filter has only one entry, don't allow any move actions
                if (this.editDataList.Count == 1)
                {
                    this.upButton.Enabled = false;
                    this.downButton.Enabled = false;
                }
                else
                {
                    //allow moveup if it is not the first entry
                    this.upButton.Enabled = (this.filterList.SelectedIndex == 0) ? false : true;
                    //allow movedown if it is not the last entry
                    this.downButton.Enabled = (this.filterList.SelectedIndex == this.filterList.Items.Count -1) ? false : true;
                }
            }
        }

        /// <summary>
        /// Buttons are refreshed on every call, but Word is written only when not loading. The node
        /// text is updated after SetFilter, then the error checker runs, and listeners hear of the
        /// change last.
        /// </summary>
        private void filtersChanged()
        {
            updateCodeDefaultLable();
            updateButtons();
            // Ignore messages if we are in the middle of loading a node
            if (this.loading_)
            {
                return;
            }

            // we still populate the filter list even when we are
            // loading, since otherwise there would be nothing to load from back into the
            // list. the only interesting things that would happen
            // while loading is that control buttons get disabled (0 items in list)
            // and when one is added, the control buttons get enabled.
            // we are just turning on the loading flag just to temporarily prevent
            // things from going to back to word while we are loading from word.
            // We otherwise ignore the loading sequence as best as possible.
            
            String[] items = new String[this.editDataList.Count];
            // The saved order is the list order, so moving an item up or down changes the order
            // stored in the node.
            for(int i = 0; i < items.Length; i++ )
            {
                items[i] = this.editDataList[i].ToString();
            }

            WordTools.SetFilter(node_, this.filterTypeCheckbox.Checked, items);
            updateTextInSectionNodes();

            Globals.ThisAddIn.runErrorChecker();
            //raise an event to tell the parents about filter change
            OnFiltersChanged(System.EventArgs.Empty);
        }

        private void browseButton_Click(object sender, System.EventArgs e)
        {
            browse("", true, false);
        }

        //
        // browse to create a new filter or edit an existing filter
        // Parameter selectedCode = code to edit
        // Parameter insert = true to insert the new code into the list
        // Parameter singleSelect = true if only allow 1 code selection
        // Return the selected code(s) or null if cancel.
        //
        private String browse(String selectedCode, bool insert, bool singleSelect)
        {
            // In code mode a cancelled dialog returns an empty string. Text mode never opens a
            // dialog and always returns null.
            if (this.filterTypeCheckbox.Checked)
            {
                // The selector and its dialog are built once and reused for every later browse
                // from this control.
                if (secSelDlg == null)
                {
                    secSel = AMP.DocumentModel.WrittenFormCache.getSectionSelection("LOCAL");
                    secSelDlg = new AMP.DocumentModel.SectionSelectorDlg("LOCAL", secSel);
                }

                
                // find the parent section's code and set is as "root"
                String parentCode = null;
                // A subsection picks codes under its parent's first code, but only when the
                // parent's filters are codes. An empty first code means no root.
                if (sectionType_ == WordTools.SECTIONTYPES.SUBSECTION)
                {
                    XMLNode parentNode = node_.ParentNode;
                    bool isCode = Convert.ToBoolean(
                        WordTools.GetAttribute(parentNode,
                        WordTools.ATTR_FILTER_IS_CODE, Convert.ToString(false)));
                    if (isCode)
                    {
                        parentCode = WordTools.GetFilter(parentNode, true)[0];
                        if (parentCode == "")
                            parentCode = null;
                    }
                }
                

                if (singleSelect)
                    secSel.SingleSelect = true;
                else
                    secSel.SingleSelect = false;

                secSelDlg.reset(sectionType_, parentCode, selectedCode);
                if (secSelDlg.ShowDialog() == DialogResult.OK)
                {
                    String targetCode = secSel.getSelectedCodes();
                    if (insert && (targetCode.Trim().Length > 0))
                    {
                        //work surround of trim an ending bracket: "code1", somewhere the space which causes the issue
                        String[] codes = targetCode.Split();
                        foreach (String code in codes)
                        {
                            this.editDataList.Insert(0, code);
                            this.filterList.Items.Insert(0, getDisplayName(code));
                        }
                        filtersChanged();
                    }
                    updateDMLabel();
                    return targetCode;
                }
                else
                    return "";
            }
            // Text mode adds a placeholder "Title" at the top, selects it and opens the edit box
            // so the user types over it.
            this.filterList.Items.Insert(0, getDisplayName("Title"));
            this.editDataList.Insert(0, "Title");
            this.filterList.SelectedIndex = 0;
            CreateEditBox(this.filterList);
            filtersChanged();
            updateDMLabel();
            return null;
        }

        private void filterTypeCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Setting the checkbox during updateFromNode must not rewrite the attribute it was
            // just read from.
            if (this.loading_)
               return;

            WordTools.SetAttribute(node_, WordTools.ATTR_FILTER_IS_CODE, Convert.ToString(this.filterTypeCheckbox.Checked));
            updateCodeDefaultLable();
            updateTextInSectionNodes();

            //upate the filter list box display string
            for (int i = 0; i < this.filterList.Items.Count; i++)
            {
                // Stored strings are kept as they are. Only their displayed form changes with the
                // mode.
                this.filterList.Items[i] = getDisplayName(this.editDataList[i].ToString());
            }
            filtersChanged();
            Globals.ThisAddIn.runErrorChecker();
        }

        public void updateCodeDefaultLable()
        {
        }
        
        // update section title and content nodes
        private void updateTextInSectionNodes()
        {
            this.dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "No Document Model Selected");
            
            // Filters "A" and "B" in text mode give "Title of A; B" and "Content of A; B". No
            // filters give "Title of [No Filter]". In code mode each code is replaced by its
            // structured title.
            String sectionEntryNames = "";
            int i;
            if (editDataList.Count == 0)
            {
                sectionEntryNames = "[No Filter]";
            }
            else if (this.filterTypeCheckbox.Checked)
            {  
                for (i = 0; i < editDataList.Count; i++)
                {
                    if (i > 0)
                        sectionEntryNames += "; ";
                    sectionEntryNames += AMP.DocumentModel.WrittenFormCache.getStructuredTitle("LOCAL", (String)(this.editDataList[i]));
                }
            }
            else
            {
                for (i = 0; i < editDataList.Count; i++)
                {
                    if (i > 0)
                        sectionEntryNames += "; ";
                    sectionEntryNames += editDataList[i].ToString();
                }
            }

            // Either child may be missing. Only those present are overwritten.
            XMLNode tfNode= WordTools.GetChild(node_, WordTools.ELEM_TITLE_FORMAT);
            XMLNode bfNode = WordTools.GetChild(node_, WordTools.ELEM_BODY_FORMAT);
            if (tfNode == null && bfNode == null)
                return;
            if (tfNode != null)
                tfNode.Text = "Title of " + sectionEntryNames;
            if (bfNode != null)
                bfNode.Text = "Content of " + sectionEntryNames;
        }

        //
        // Dbl-click to edit the entry in the list
        //
        private void filterList_DoubleClick(object sender, System.EventArgs e)
        {
            if (this.filterList.SelectedIndex == -1)
                return;

            if (this.filterTypeCheckbox.Checked)
            {
                String oldCode = editDataList[this.filterList.SelectedIndex].ToString();
                // Single-select with the current code preselected. A cancel returns an empty
                // string, which leaves the entry unchanged.
                String newCode = browse(oldCode, false, true);
                if (newCode != null && newCode.Trim().Length > 0)
                {
                    editDataList[this.filterList.SelectedIndex] = newCode;
                    this.filterList.Items[this.filterList.SelectedIndex] = getDisplayName(newCode);
                }
            }
            else
            {
                CreateEditBox(sender);
            }
           
            filtersChanged();
        }

        //
        // Supports F2, ENTER and RETURN key to startup the text box to edit.
        //  and delete the selected item when pressing [del] key.
        //
        private void filterList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this.filterList.SelectedIndices.Count == 0)
                return;

            //When F2 is pressed, turn on the edit box to change the data.	
            if (e.KeyData == Keys.F2) 
            {
                CreateEditBox(sender);
                e.Handled = true;  
            }
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                
                CreateEditBox(sender);
                e.Handled = true;  
                // The edit box takes focus during this key press, so the matching KeyUp lands in
                // it. The flag makes editBox_KeyUp skip that one instead of committing at once.
                this.ignoreRet = true;
                // kill return queue automatically..
            }
            //when del is pressed, delete the selected item.
            else if (e.KeyCode == Keys.Delete)  
            {
                // The item after the removed one takes its place in the selection. Removing the
                // last of three (index 2) selects index 1; removing the only item leaves nothing
                // selected.
                int i = this.filterList.SelectedIndex;
                this.editDataList.RemoveAt(this.filterList.SelectedIndex);
                this.filterList.Items.RemoveAt(this.filterList.SelectedIndex);
                // move the selection down the list, if it can
                if (i < this.filterList.Items.Count)
                {
                    this.filterList.SelectedIndex = i;
                }
                else
                {
                    // can we retract he selected index?
                    i--;
                    if (i >= 0)
                    {
                        this.filterList.SelectedIndex = i;
                    }
                }
                filtersChanged();
            }
        }

        //
        // Update the data in editDataList.
        // 
        private void editBox_VisibleChanged(object sender, System.EventArgs e)
        {
            // Every hide passes through here, including Escape and FocusOver, so the box's text is
            // committed whenever editing ends.
            if (editBox.Visible == false)
            { 
                updateFromEditBox();
                filtersChanged();
            }
        }

        // Create the text box to edit the data.
        private void CreateEditBox(object sender) 
        {
            // sender must be a ListBox; anything else throws InvalidCastException here.
            filterList = (ListBox)sender;
            this.itemSelected = this.filterList.SelectedIndex;

            if (this.itemSelected == -1)
            {
                return;
            }

            // The rectangle is in filterList's client coordinates, which the edit box shares
            // because it is a child of filterList.
            Rectangle currentRect = this.filterList.GetItemRectangle(this.itemSelected);

            String str = (String)(this.editDataList[this.itemSelected]);

            editBox.Location = new System.Drawing.Point(currentRect.X + this.delta,(currentRect.Y + this.delta));

            editBox.Size = new System.Drawing.Size(currentRect.Width,currentRect.Height-this.delta);

            editBox.Show();

            filterList.Controls.AddRange(new System.Windows.Forms.Control[] { editBox });

            editBox.Text = str;
            // Focus and select all so typing replaces the whole entry.
            editBox.Focus();
            editBox.SelectAll();

        }

        //
        // Focus over the edit box
        //
        private void FocusOver(object sender, EventArgs e)
        {
            // A hidden box has already committed its text (under Mono it keeps the focus after Enter).
            if (!editBox.Visible)
            {
                return;
            }

            //update the data in editDataList.
            editDataList[this.itemSelected] = editBox.Text;

            //update the display of the filter
            this.filterList.Items[this.itemSelected] = getDisplayName(editBox.Text);

            editBox.Hide();

            filtersChanged();
        }

        // Update the data in editDataList.
        // If the edit box data is blank, the item will be removed.
        private void updateFromEditBox()
        {
            bool wasVisible = editBox.Visible;

            //update the data in editDataList.
            editDataList[this.itemSelected] = editBox.Text;

            //update the display of the filter
            this.filterList.Items[this.itemSelected] = getDisplayName(editBox.Text);
          
            editBox.Hide();

            // Hiding a visible box runs this method again through editBox_VisibleChanged,
            // which does the removal below.
            if (wasVisible)
            {
                return;
            }
                       
            //Delete the item when the data in the selected item is blank
            if (editBox.Text.Trim().Length == 0)
            {
                editDataList.RemoveAt(this.filterList.SelectedIndex);
                filterList.Items.RemoveAt(filterList.SelectedIndex);
            }
        }

        //
        // The key was pressed in the edit box.
        // 
        private void editBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Swallows the Enter key-up left over from the key press that opened the box.
            if (this.ignoreRet)
            {
                this.ignoreRet = false;
                return;
            }
        
            //Exit editBox when pressing Enter key.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)  
            {
                //update the data in editDataList.
                updateFromEditBox();
            }
            //Cancel editing when pressing Esc key.
            else if (e.KeyCode == Keys.Escape)
            {
                // The text is restored before hiding because hiding commits the box's text through
                // editBox_VisibleChanged.
                editBox.Text = this.editDataList[this.itemSelected].ToString();
                editBox.Hide();
            }
            filtersChanged();
        }

        /// <summary>
        /// Remove button. The selection moves the same way as for the Delete key in
        /// filterList_KeyDown.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            if (filterList.SelectedIndex != -1)
            {
                int i = this.filterList.SelectedIndex;
                this.editDataList.RemoveAt(this.filterList.SelectedIndex);
                this.filterList.Items.RemoveAt(this.filterList.SelectedIndex);
                // move the selection down the list, if it can
                if (i < this.filterList.Items.Count)
                {
                    this.filterList.SelectedIndex = i;
                }
                else
                {
                    // can we retract he selected index?
                    i--;
                    if (i >= 0)
                    {
                        this.filterList.SelectedIndex = i;
                    }
                }
                filtersChanged();
            }
            updateDMLabel();
        }

        private void filterList_MouseHover(object sender, System.EventArgs e)
        {

        }

        private void filterList_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        private String getDisplayName(String filter)
        {
            // Code mode shows "code : title", such as "X1 : " followed by the title looked up for
            // X1. Text mode shows the text unchanged.
            if (this.filterTypeCheckbox.Checked)
            {
                return filter + " : " + AMP.DocumentModel.WrittenFormCache.getDisplayCodeTitle("LOCAL", filter, false);
            }
            else
                return filter;
        }

        private void groupBox2_SizeChanged(object sender, System.EventArgs e)
        {
            // Keeps this control the size of the group box, so the parent's layout follows the
            // group box when it is resized.
            this.Size = this.groupBox2.Size;  
        }
     
        private void filterList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            updateButtons();

        }
     
        //
        // DoubleClick on an empty list to add a filter.
        //
        private void filterList_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only an empty list opens the add path. Otherwise a double-click edits through
            // filterList_DoubleClick.
            if (this.filterList.Items.Count == 0)
            {
                this.browseButton_Click(this.addButton, System.EventArgs.Empty);
            }
        }

        private void upButton_Click(object sender, EventArgs e)
        {
            // Relies on updateButtons disabling this button on the first item or with no
            // selection. Items move in both lists so they stay aligned: index 2 moves to 1 and
            // stays selected.
            int index = this.filterList.SelectedIndex;
            Object item = this.filterList.SelectedItem;
            this.filterList.Items.RemoveAt(index);
            this.filterList.Items.Insert(index - 1, item);
            Object data = this.editDataList[index];
            this.editDataList.RemoveAt(index);
            this.editDataList.Insert(index - 1, data);
            this.filterList.SelectedIndex = index - 1;
            filtersChanged();
            updateDMLabel();
        }

        private void downButton_Click(object sender, EventArgs e)
        {
            // Same as upButton_Click in the other direction. The button is disabled on the last
            // item.
            int index = this.filterList.SelectedIndex;
            Object item = this.filterList.SelectedItem;
            this.filterList.Items.RemoveAt(index);
            this.filterList.Items.Insert(index + 1, item);
            Object data = this.editDataList[index];
            this.editDataList.RemoveAt(index);
            this.editDataList.Insert(index + 1, data);
            this.filterList.SelectedIndex = index + 1;
            filtersChanged();
            updateDMLabel();
        }

    }
}
