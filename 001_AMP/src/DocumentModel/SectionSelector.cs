/*
 * A user control that lists the section codes of one form set as checkable display titles and
 * reports the checked ones back as codes. A constructor fills the list from WrittenFormCache, and
 * reset then prepares it for one section type and parent by hiding codes already used elsewhere in
 * the document and, where allowed, filtering by the attached document model. Items hidden by a
 * filter and items hidden by reset are kept in separate lists, so each kind can be put back on its
 * own path. MouseUp keeps at most one item checked when SingleSelect is on. Selecting an item
 * fills the lower list with its titles, and getSelectedCodes turns the checked titles back into a
 * space-separated code string.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using SyteLio;

namespace AMP.DocumentModel
{
	public class SectionSelector : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Stored by reset and read by filterForDM to choose between top-level sections and the
        /// children of parentCode_.
        /// </summary>
        private WordTools.SECTIONTYPES sectionType_ = WordTools.SECTIONTYPES.SECTION;
        private string parentCode_ = null;
        private System.Windows.Forms.CheckedListBox checkedListBox1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// ID of the form set
		private string ID_;

		/// <summary>
		/// Default codes already added to the list, one per group of codes that share a default;
		/// the text search and the document model filter both work through this list.
		/// </summary>
		private System.Collections.ArrayList usedDefaultCodes = new ArrayList();
		/// <summary>
		/// Display titles hidden by the text or document model filter; addFilterRemovedCodes puts
		/// them back whenever a filter changes or is cleared.
		/// </summary>
		private System.Collections.ArrayList filterRemovedCodes = new ArrayList();
		/// <summary>
		/// Display titles hidden by removeCodes because they are used elsewhere; they stay hidden
		/// through filter changes and come back only at the next reset.
		/// </summary>
		private System.Collections.ArrayList removedCodes = new ArrayList();

		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Panel centerPanel;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button searchButton;
		private System.Windows.Forms.TextBox searchText;
		private System.Windows.Forms.RadioButton filterDMButton;
		private System.Windows.Forms.RadioButton filterByTextButton;
		private System.Windows.Forms.Button changeDMButton;
		private System.Windows.Forms.Label dmLabel;
		private System.Windows.Forms.RadioButton showAllButton;

		/// <summary>
		/// Set while setChecks changes checks, so updateCheckedView does nothing during those
		/// changes.
		/// </summary>
		private bool ignoreCheckEvent = false;

		/// <summary>
		/// Type-ahead state: letters typed less than one second apart build up in typedText.
		/// </summary>
		private DateTime timeAtLastLetterKeyPress = System.DateTime.Now;
		private string typedText = "";

        /// <summary>
        /// When true, MouseUp unchecks the previously checked item as soon as a second one is
        /// checked.
        /// </summary>
        private bool singleSelect = true;

		public SectionSelector(String ID)
		{
			InitializeComponent();
			init(ID);
			listBox1.Items.Clear();
		}

        public string ID
        {
            get
            {
                return ID_;
            }
        }

		public SectionSelector(String ID, String codes) {
			InitializeComponent();
			init(ID, codes);
		}

        public bool SingleSelect
        {
            get
            {
                return singleSelect;
            }
            set
            {
                singleSelect = value;
            }
        }

		/// <summary>
		/// Several codes can share one default code; only the first code for each default adds an
		/// entry, shown under the default's display title. For example, codes A1 and A2 that both
		/// map to default A give a single entry for A.
		/// </summary>
		void init(String ID) {
			ID_ = ID;
			checkedListBox1.Items.Clear();
			checkedListBox1.Sorted = true;

			String codeRef;
			string displayText;

			foreach(string code in WrittenFormCache.getCodes(ID_))
			{
				codeRef = WrittenFormCache.getDefaultCodeForCode(ID_, code);
				if(!usedDefaultCodes.Contains(codeRef)) {
					usedDefaultCodes.Add(codeRef);
					displayText = WrittenFormCache.getDisplayCodeTitle(ID_, codeRef, true);
					checkedListBox1.Items.Add(displayText, false);
				}
			}
			
		}

		/// <summary>
		/// Fills the list straight from a code string, with no mapping to default codes.
		/// usedDefaultCodes stays empty here, so the text search and the document model filter find
		/// no codes to hide.
		/// </summary>
		void init(String ID, String codes) {
			ID_ = ID;
			checkedListBox1.Items.Clear();
			checkedListBox1.Sorted = true;

			String displayText;
			// Blank pieces between separators are skipped, as are codes whose display title is
			// blank.
			foreach(string code in codes.Split(WrittenFormCache.codeSplitter)) {
				if(code.Trim().Length > 0) {
					displayText = WrittenFormCache.getDisplayCodeTitle(ID_, code, true);
					if(displayText.Trim().Length > 0) {
						checkedListBox1.Items.Add(displayText, false);
					}
				}
			}
		}

		/// <summary>
		/// Counts only the visible items; titles hidden by filters or by removeCodes are not
		/// included.
		/// </summary>
		public int SectionCount {
			get {
				return checkedListBox1.Items.Count;
			}
		}

        /// <summary>
        /// The order matters. Items hidden at the previous reset and by earlier filters are
        /// restored first, so each reset starts from the full list. The document model filter is
        /// then applied, and only after that are codes in use elsewhere hidden.
        /// </summary>
        public void reset(WordTools.SECTIONTYPES sectionType, string parentCode, string selectCode)
        {
			Enabled = true;
			addRemovedCodes();
			searchText.Text = "";

			ClearChecked();
            sectionType_ = sectionType;
			parentCode_ = parentCode;
            // The document model filter is turned off for subsubsections and for any non-top-level
            // section that has no parent; the list then shows everything.
            if ((sectionType != WordTools.SECTIONTYPES.SECTION && parentCode == null) || sectionType_ == WordTools.SECTIONTYPES.SUBSUBSECTION)
            {
                filterDMButton.Enabled = false;
                showAllButton.Checked = true;
            }
            else
            {
                filterDMButton.Enabled = true;
                string dmContent = WordTools.GetVariable(WordTools.WORDVAR_DM, "");
                if (dmContent.Length > 0)
                {
                    filterDMButton.Checked = true;
                    dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "<none>");
                    filterForDM(dmContent);
                }
            }

			// get current codes other than this one and remove them
			string codes = "";
            System.Collections.ArrayList sections = null;
            if (sectionType == WordTools.SECTIONTYPES.SECTION)
            {
                sections = WordTools.getSectionCodes();
            }
            else
            {
                sections = WordTools.getSubSectionCodes(parentCode);
            }

			// Each entry of sections is a string array of codes. All of them except selectCode are
			// collected, so the current section's own code stays available to re-check.
			for(int i=0; i<sections.Count; i++)
            {
                string[] arr = (string[])sections[i];
                foreach (string aCode in arr)
                {
                    if (aCode != selectCode)
                    {
                        codes = codes + " " + aCode;
                    }
                }
			}
            // For subsections, the parent's code is hidden as well, so it cannot be picked as its
            // own child.
            if (sectionType != WordTools.SECTIONTYPES.SECTION)
            {
                codes = codes + " " + parentCode;
            }
			removeCodes(codes.Trim());

			// select current code, if any
            if (selectCode != null && selectCode.Trim().Length > 0)
            {
                setChecks(selectCode);
            }
		}

		public void ClearChecked() {
			// The checked indices are copied first because unchecking an item changes the live
			// CheckedIndices collection during the loop.
			foreach(int i in new ArrayList(checkedListBox1.CheckedIndices)) {
				checkedListBox1.SetItemChecked(i, false);
			}
		}

		/// <summary>
		/// Restores items hidden by reset and then those hidden by filters.
		/// </summary>
		void addRemovedCodes() {
			foreach(string code in removedCodes) {
				checkedListBox1.Items.Add(code);
			}
			removedCodes.Clear();

			addFilterRemovedCodes();
		}


		void addFilterRemovedCodes() {
			foreach(object code in filterRemovedCodes) {
				checkedListBox1.Items.Add(code);
			}
			filterRemovedCodes.Clear();
		}

		/// <summary>
		/// Hides every used default code that is not in codes. For example, if usedDefaultCodes
		/// holds A, B and C and codes holds only B, then A and C are hidden. An empty codes list
		/// hides nothing.
		/// </summary>
		void removeOtherCodes(ArrayList codes) {
			// The old checked item is remembered as an object because adding and removing items
			// shifts indices; its new index is looked up afterwards, or -1 if it is gone.
			object oldItem = (oldCheck >= 0 && oldCheck < checkedListBox1.Items.Count) ? checkedListBox1.Items[oldCheck] : null;

			addFilterRemovedCodes(); // add any codes removed by filtering

			if(codes.Count > 0) {
				String removeCodes = "";
				foreach(String code in usedDefaultCodes) {
					if(!codes.Contains(code)) {
						removeCodes = removeCodes + " " + code;
					}
				}
				removeCodes = removeCodes.Trim();
				removeFilterCodes(removeCodes);
			}
			oldCheck = (oldItem == null) ? -1 : checkedListBox1.Items.IndexOf(oldItem);

		}

		/// <summary>
		/// Only codes that have titles in the cache are considered. A title that is not currently
		/// listed is skipped, so no title goes into filterRemovedCodes twice.
		/// </summary>
		void removeFilterCodes(string codes) {
			getSelectedCodes();
			string[] removeCodes = codes.Split(WrittenFormCache.codeSplitter);
			string displayText;

			foreach(string code in removeCodes) {
				checkedListBox1.Update();
				if(WrittenFormCache.hasTitlesForCode(ID_, code)) {
					displayText = WrittenFormCache.getDisplayCodeTitle(ID_, code, true);

					if(checkedListBox1.Items.Contains(displayText)) {
						checkedListBox1.Items.Remove(displayText);
						filterRemovedCodes.Add(displayText);
					}
				}
			}
		}

		/// <summary>
		/// Binary search on the item list depends on the list being Sorted and on its order
		/// agreeing with the case-insensitive comparer.
		/// </summary>
		public void removeCodes(string codes) {
			String[] removeCodes = codes.Split(WrittenFormCache.codeSplitter);
			String displayText;
			int index;

			foreach(String code in removeCodes) {
				if(WrittenFormCache.hasTitlesForCode(ID_, code)) {
					displayText = WrittenFormCache.getDisplayCodeTitle(ID_, code, true);
					removedCodes.Add(displayText);
					index = ArrayList.Adapter(checkedListBox1.Items).BinarySearch(displayText, new CaseInsensitiveComparer());
					// A title that is not in the list was hidden earlier by a filter. Dropping it
					// from filterRemovedCodes keeps it hidden when that filter is cleared, since
					// it is now tracked in removedCodes.
					if(index >= 0) {
						checkedListBox1.Items.RemoveAt(index);
					} else {
						filterRemovedCodes.Remove(displayText);
					}
				}
			}
		}

		public void setChecks(String codes) {
			setChecks(codes, null);
		}

		public void setChecks(String codes, String selectCode) {
			setChecks(codes, selectCode, false);
		}

		public void setChecks(String codes, bool addMissing) {
			setChecks(codes, null, addMissing);
		}

		/// <summary>
		/// All existing checks are cleared first, so afterwards exactly the listed codes that are
		/// present are checked. Pending window messages are processed before the checks change.
		/// </summary>
		public void setChecks(String codes, String selectCode, bool addMissing) {
			System.Windows.Forms.Application.DoEvents();
			ignoreCheckEvent = true;
			ClearChecked();
			string[] allCodes = codes.Split(WrittenFormCache.codeSplitter);
			// An empty code string leaves everything unchecked.
			if(codes.Length > 0) {
				string displayText;
				int index;
				foreach(string code in allCodes) {
					if(WrittenFormCache.hasTitlesForCode(ID_, code)) {
						displayText = WrittenFormCache.getDisplayCodeTitle(ID_, code, true);

						index = ArrayList.Adapter(checkedListBox1.Items).BinarySearch(displayText, new CaseInsensitiveComparer());
						if(index >= 0) {
							checkedListBox1.SetItemChecked(index, true);
                            oldCheck = index;
                            // Setting SelectedIndex raises SelectedIndexChanged, which refreshes
                            // the titles list. With no selectCode, each checked item is selected
                            // in turn, so the last match stays selected. Otherwise only the item
                            // for selectCode is selected.
                            if (selectCode == null || selectCode.Trim().Length == 0)
                            {
                                checkedListBox1.SelectedIndex = index;
                            }
                            else if (code.Trim() == selectCode.Trim())
                            {
                                checkedListBox1.SelectedIndex = index;
                            }
						} else if(addMissing) {
							checkedListBox1.Items.Add(displayText, CheckState.Checked);
						}
					}
				}
			}
			ignoreCheckEvent = false;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Exceptions from disposing the components and from the base class are caught and
			// ignored at each step.
			try
			{
				if (disposing && components != null)
				{
					try
					{
						components.Dispose();
					}
					catch (Exception )
					{
					}
				}
				try 
				{
					base.Dispose( disposing );
				}
				catch (Exception )
				{
				}
			}
			catch (Exception )
			{
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			this.topPanel = new System.Windows.Forms.Panel();
			this.changeDMButton = new System.Windows.Forms.Button();
			this.dmLabel = new System.Windows.Forms.Label();
			this.showAllButton = new System.Windows.Forms.RadioButton();
			this.filterDMButton = new System.Windows.Forms.RadioButton();
			this.filterByTextButton = new System.Windows.Forms.RadioButton();
			this.searchText = new System.Windows.Forms.TextBox();
			this.searchButton = new System.Windows.Forms.Button();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.centerPanel = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.topPanel.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.centerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.CheckOnClick = true;
			this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBox1.HorizontalScrollbar = true;
			this.checkedListBox1.Location = new System.Drawing.Point(0, 0);
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(766, 109);
			this.checkedListBox1.Sorted = true;
			this.checkedListBox1.TabIndex = 102;
			this.checkedListBox1.ThreeDCheckBoxes = true;
			this.checkedListBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.checkedListBox1_MouseUp);
			this.checkedListBox1.VisibleChanged += new System.EventHandler(this.checkedListBox1_VisibleChanged);
			this.checkedListBox1.SelectedIndexChanged += new System.EventHandler(this.checkedListBox1_SelectedIndexChanged);
			this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
			this.checkedListBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.checkedListBox1_KeyPress);
			this.checkedListBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.checkedListBox1_KeyUp);
			this.checkedListBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkedListBox1_KeyDown);
			// 
			// topPanel
			// 
			this.topPanel.BackColor = System.Drawing.Color.Transparent;
			this.topPanel.Controls.Add(this.changeDMButton);
			this.topPanel.Controls.Add(this.dmLabel);
			this.topPanel.Controls.Add(this.showAllButton);
			this.topPanel.Controls.Add(this.filterDMButton);
			this.topPanel.Controls.Add(this.filterByTextButton);
			this.topPanel.Controls.Add(this.searchText);
			this.topPanel.Controls.Add(this.searchButton);
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new System.Drawing.Size(766, 69);
			this.topPanel.TabIndex = 0;
			// 
			// changeDMButton
			// 
			this.changeDMButton.Enabled = false;
			this.changeDMButton.Location = new System.Drawing.Point(439, 23);
			this.changeDMButton.Name = "changeDMButton";
			this.changeDMButton.Size = new System.Drawing.Size(78, 23);
			this.changeDMButton.TabIndex = 111;
			this.changeDMButton.Text = "Change DM";
			this.changeDMButton.Click += new System.EventHandler(this.changeDMButton_Click);
			// 
			// dmLabel
			// 
			this.dmLabel.Location = new System.Drawing.Point(156, 25);
			this.dmLabel.Name = "dmLabel";
			this.dmLabel.Size = new System.Drawing.Size(277, 41);
			this.dmLabel.TabIndex = 110;
			this.dmLabel.Text = "<none>";
			// 
			// showAllButton
			// 
			this.showAllButton.AutoSize = true;
			this.showAllButton.Checked = true;
			this.showAllButton.Location = new System.Drawing.Point(3, 42);
			this.showAllButton.Name = "showAllButton";
			this.showAllButton.Size = new System.Drawing.Size(64, 17);
			this.showAllButton.TabIndex = 109;
			this.showAllButton.TabStop = true;
			this.showAllButton.Text = "No Filter";
			this.showAllButton.UseVisualStyleBackColor = true;
			this.showAllButton.CheckedChanged += new System.EventHandler(this.showAllButton_CheckedChanged);
			// 
			// filterDMButton
			// 
			this.filterDMButton.AutoSize = true;
			this.filterDMButton.Location = new System.Drawing.Point(3, 23);
			this.filterDMButton.Name = "filterDMButton";
			this.filterDMButton.Size = new System.Drawing.Size(149, 17);
			this.filterDMButton.TabIndex = 108;
			this.filterDMButton.Text = "Filter By Document Model:";
			this.filterDMButton.UseVisualStyleBackColor = true;
			this.filterDMButton.CheckedChanged += new System.EventHandler(this.filterDMButton_CheckedChanged);
			// 
			// filterByTextButton
			// 
			this.filterByTextButton.AutoSize = true;
			this.filterByTextButton.Location = new System.Drawing.Point(3, 3);
			this.filterByTextButton.Name = "filterByTextButton";
			this.filterByTextButton.Size = new System.Drawing.Size(89, 17);
			this.filterByTextButton.TabIndex = 107;
			this.filterByTextButton.Text = "Filter By Text:";
			this.filterByTextButton.UseVisualStyleBackColor = true;
			this.filterByTextButton.CheckedChanged += new System.EventHandler(this.filterByTextButton_CheckedChanged);
			// 
			// searchText
			// 
			this.searchText.Enabled = false;
			this.searchText.Location = new System.Drawing.Point(111, 0);
			this.searchText.Name = "searchText";
			this.searchText.Size = new System.Drawing.Size(328, 20);
			this.searchText.TabIndex = 106;
			this.searchText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.searchText_KeyPress);
			// 
			// searchButton
			// 
			this.searchButton.Enabled = false;
			this.searchButton.Location = new System.Drawing.Point(439, -1);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new System.Drawing.Size(78, 23);
			this.searchButton.TabIndex = 105;
			this.searchButton.Text = "Search";
			this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.groupBox1);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 195);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(766, 168);
			this.bottomPanel.TabIndex = 103;
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.listBox1);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(766, 168);
			this.groupBox1.TabIndex = 104;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Dictated Forms";
			this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
			// 
			// listBox1
			// 
			this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox1.Location = new System.Drawing.Point(3, 16);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(760, 147);
			this.listBox1.TabIndex = 104;
			// 
			// centerPanel
			// 
			this.centerPanel.Controls.Add(this.checkedListBox1);
			this.centerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.centerPanel.Location = new System.Drawing.Point(0, 69);
			this.centerPanel.Name = "centerPanel";
			this.centerPanel.Size = new System.Drawing.Size(766, 116);
			this.centerPanel.TabIndex = 102;
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(0, 185);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(766, 10);
			this.splitter1.TabIndex = 0;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// SectionSelector
			// 
			this.Controls.Add(this.centerPanel);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.topPanel);
			this.Name = "SectionSelector";
			this.Size = new System.Drawing.Size(766, 363);
			this.topPanel.ResumeLayout(false);
			this.topPanel.PerformLayout();
			this.bottomPanel.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.centerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Marks Space as handled; checks then come from mouse clicks, where MouseUp enforces
		/// single selection, and from setChecks.
		/// </summary>
		private void checkedListBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if(e.KeyCode == Keys.Space) {
				e.Handled = true;
			}
		}

		/// <summary>
		/// Type-ahead: letters pressed less than one second apart build a prefix. For example,
		/// pressing h and then e quickly searches for "he", while a pause longer than a second
		/// starts again with just the new letter. Keys that are not letters are left unhandled.
		/// </summary>
		private void checkedListBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			
			char c = e.KeyChar;
			if('A' <= c && c <= 'Z') {
				c = (char)(((int)c) + 32); // convert to lower case
			}
			if('a' <= c && c <= 'z') {
				DateTime tn = DateTime.Now;
				TimeSpan ts = new TimeSpan(0, 0, 1);
				if(tn - timeAtLastLetterKeyPress < ts) {
					typedText = typedText + c;
				} else {
					typedText = "" + c;
				}
				timeAtLastLetterKeyPress = tn;
				int index = ArrayList.Adapter(checkedListBox1.Items).BinarySearch(typedText, new CaseInsensitiveComparer());
				if(index < 0) {
					index = ~index;
				}
				// When typedText sorts after every item, the insertion point equals Items.Count
				// and the selection stays unchanged.
				if(0 <= index && index < checkedListBox1.Items.Count) {
					// BinarySearch returns the bitwise complement of the insertion point when
					// there is no match, so ~index is the first item that sorts after typedText.
					checkedListBox1.SelectedIndex = index;
				}
				e.Handled = true;
			}

		}

		private void checkedListBox1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
		}

        /// <summary>
        /// Maps each checked display title back to its code and drops repeats. For example, two
        /// checked titles that both map to code c1 give "c1". No checks give an empty string.
        /// </summary>
        public string getSelectedCodes()
		{
			ArrayList retList = new ArrayList();
			for(int i=0; i<checkedListBox1.CheckedItems.Count; i++) {
				int index = checkedListBox1.CheckedIndices[i];
				String displayCode = checkedListBox1.Items[index].ToString();
                string code = WrittenFormCache.getCodeFromDisplayTitle(displayCode);
                if (!retList.Contains(code))
                {
                    retList.Add(code);
                }
			}

			string retString = "";
			for(int i=0; i<retList.Count; i++) retString = retString + retList[i].ToString() + " ";

            return retString.Trim();
		}

		/// <summary>
		/// Index of the item checked most recently under single selection, or -1. removeOtherCodes
		/// and setChecks keep it in step with the list.
		/// </summary>
		int oldCheck = -1;

		private void checkedListBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
            // With SingleSelect off, every check the user makes is kept.
            if (SingleSelect)
            {
                if (checkedListBox1.CheckedIndices.Count != 0)
                {
                    // A single checked item becomes the one to uncheck when the next item is
                    // checked.
                    if (checkedListBox1.CheckedIndices.Count == 1)
                    {
                        oldCheck = checkedListBox1.CheckedIndices[0];
                    }
                    else
                    {
                        // When a second item gets checked, the one remembered from before is
                        // unchecked, so at most one stays checked. removeOtherCodes moves
                        // oldCheck with its item when the document model filter changes the list.
                        if (oldCheck != -1)
                        {
                            checkedListBox1.SetItemChecked(oldCheck, false);
                        }
                        oldCheck = checkedListBox1.CheckedIndices[0];
                    }
                }
            }
			updateCheckedView();
		}

		private void checkedListBox1_VisibleChanged(object sender, System.EventArgs e)  {
		}

		void updateCheckedView() {
			if(!ignoreCheckEvent) {
				for(int i=0; i<checkedListBox1.CheckedItems.Count; i++) {
					int index = checkedListBox1.CheckedIndices[i];
					String displayCode = checkedListBox1.Items[index].ToString();
				}
			}
		}

		private void checkedListBox1_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e) {
		}

		private void checkedListBox1_SelectedIndexChanged(object sender, EventArgs e) {
			if(checkedListBox1.SelectedItem != null) {
				UpdateList(checkedListBox1.SelectedItem.ToString());
			}
		}

		/// <summary>
		/// The cached titles for the selected item's code are split on newlines, and each line
		/// becomes one entry in the lower list.
		/// </summary>
		void UpdateList(String item) {
			listBox1.Items.Clear();
			String code = WrittenFormCache.getCodeFromDisplayTitle(item);
			string titles = WrittenFormCache.getTitlesForCode(ID_, code);
            string[] titleList = titles.Split('\n');

            foreach (string title in titleList)
			{
				listBox1.Items.Add(title);
			}
		}

		/// <summary>
		/// Puts the splitter at half of its parent's height.
		/// </summary>
		private void uiTabPage1_Resize(object sender, System.EventArgs e) {
			splitter1.SplitPosition = splitter1.Parent.Height/2;
		}

		private void uiTabPage1_Click(object sender, System.EventArgs e) {
			
		}

		private void clearButton_Click(object sender, System.EventArgs e) {
		}

		private void clearAllButton_Click(object sender, System.EventArgs e) {
			ClearChecked();
		}

		private void selectAllButton_Click(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// The search always starts from the list with filter-hidden items restored and all checks
		/// cleared. An empty search text returns at that point, leaving the list unfiltered.
		/// </summary>
		private void searchButton_Click(object sender, System.EventArgs e) {
			ClearChecked();
			addFilterRemovedCodes();
			String search = searchText.Text.Trim();
			if(search.Length == 0) {
				return;
			}
			// The controls are disabled and the control is repainted so the wait cursor shows
			// while the cache is scanned.
			Cursor = Cursors.WaitCursor;
			searchText.Enabled = false;
			searchButton.Enabled = false;
			Update();
			string removeCodes = "";
			foreach(string code in usedDefaultCodes) {
				string title = WrittenFormCache.getDisplayCodeTitle(ID_, code, true).ToLower();
				search = search.ToLower();
				// Case-insensitive substring match. A code stays if its display title matches or
				// if any line of its titles matches. For example, searching "card" keeps a code
				// whose display title lacks it but which has the title line "Cardiology note".
				if(title.IndexOf(search) < 0) {
					string titles = WrittenFormCache.getTitlesForCode(ID_, code);
                    string[] titleList = titles.Split('\n');
					bool hadMatch = false;
					foreach(string aTitle in titleList)
                    {
                        string smallTitle = aTitle.ToLower();
						if(smallTitle.IndexOf(search) >= 0) {
							hadMatch = true;
							break;
						}
					}
					if(!hadMatch) {
						removeCodes = removeCodes + " " + code;
					}	
				}
			}
			removeCodes  = removeCodes.Trim();
			if(removeCodes.Length > 0) {
				removeFilterCodes(removeCodes);
			}
			
			// The lower list is cleared and then refilled for whatever item is still selected, by
			// calling the selection handler directly.
			listBox1.Items.Clear();
			
			checkedListBox1_SelectedIndexChanged(this, new EventArgs());
			
			Cursor = Cursors.Default;
			searchText.Enabled = true;
			searchButton.Enabled = true;
		}

		/// <summary>
		/// Selecting No Filter clears the checks and shows every item hidden by a filter. Items
		/// hidden by reset stay hidden.
		/// </summary>
		private void showAllButton_CheckedChanged(object sender, System.EventArgs e) {
			if(showAllButton.Checked) {
				ClearChecked();
				updateSearchButtons();
				addFilterRemovedCodes();
			}
		}

		/// <summary>
		/// The document model already stored in the document is used if there is one; otherwise the
		/// user is asked to attach one.
		/// </summary>
		private void filterDMButton_CheckedChanged(object sender, System.EventArgs e) {
			if(filterDMButton.Checked) {
				ClearChecked();
				updateSearchButtons();
				String dmContent = WordTools.GetVariable(WordTools.WORDVAR_DM, "");
				if(dmContent.Length > 0) {
					filterForDM(dmContent);
				} else {
					changeDMButton_Click(this, EventArgs.Empty);
				}

			}
		}

		/// <summary>
		/// Switching to text filtering runs the search at once with whatever text is already in the
		/// box.
		/// </summary>
		private void filterByTextButton_CheckedChanged(object sender, System.EventArgs e) {
			if(filterByTextButton.Checked) {
				updateSearchButtons();
				searchButton_Click(searchButton, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Each filter's own controls are enabled only while its radio button is checked.
		/// </summary>
		void updateSearchButtons() {
			changeDMButton.Enabled = filterDMButton.Checked;
			searchButton.Enabled = filterByTextButton.Checked;
			searchText.Enabled = filterByTextButton.Checked;
		}

		/// <summary>
		/// The document model XML lists the allowed sections. Their codes are mapped to default
		/// codes through the "LOCAL" set rather than ID_, duplicates are dropped, and every other
		/// used default code is then hidden.
		/// </summary>
		private void filterForDM(string content) {
			
			ArrayList codes = new ArrayList();
			
			XmlDocument docModelXml = new XmlDocument();
			// With no resolver, external references in the XML are not fetched while it loads.
			docModelXml.XmlResolver = null;
			docModelXml.LoadXml(content);
			
			// The hl7 prefix in the XPath queries resolves through this namespace manager.
			XmlNamespaceManager nsmgr = WordTools.NewCdsXmlNamespaceManager(docModelXml);
			
			XmlNodeList sections = docModelXml.SelectNodes("/documentModelObject/allowableSections/hl7:component/hl7:section", nsmgr);
            
			for(int i = 0; i < sections.Count; i++) {
				XmlNode sectionNode = sections.Item(i);
				string code = "";
                if (sectionNode.SelectSingleNode("hl7:code/@code", nsmgr) != null)
                {
                    code = sectionNode.SelectSingleNode("hl7:code/@code", nsmgr).InnerXml;

                    // Below the top level with a known parent, only the child sections of the
                    // section whose code equals parentCode_ count. At the top level, each
                    // allowable section's own code counts.
                    if(sectionType_ != WordTools.SECTIONTYPES.SECTION && parentCode_ != null) {
                        if(code == parentCode_) {
                            XmlNodeList subsections = sectionNode.SelectNodes("hl7:component/hl7:section", nsmgr);
                            foreach(XmlNode subsection in subsections) {
                                XmlNode subcodeNode = subsection.SelectSingleNode("hl7:code/@code", nsmgr);
                                if(subcodeNode == null) continue;
                                string subcode = subcodeNode.InnerXml;
                                if(!isNullCode(subcode)) {
                                    string ncode = WrittenFormCache.getDefaultCodeForCode("LOCAL", subcode);
                                    if(!codes.Contains(ncode)) codes.Add(ncode);
                                }
                            }
                        }
                    } else {
                        if(!isNullCode(code)) {
                            string ncode = WrittenFormCache.getDefaultCodeForCode("LOCAL", code);
                            if(!codes.Contains(ncode)) codes.Add(ncode);
                        }
                    }
				}
			}
			
			removeOtherCodes(codes);
		}

		/// <summary>
		/// A code counts as null when it is "0" or starts with "MM_NULLCODE_"; such codes are never
		/// added to the allowed set.
		/// </summary>
		public bool isNullCode(string code) {
			return code == "0" || code.IndexOf("MM_NULLCODE_") == 0;
		}

		/// <summary>
		/// If attaching fails, No Filter is checked instead, and its handler brings back all
		/// filter-hidden items.
		/// </summary>
		private void changeDMButton_Click(object sender, System.EventArgs e) {
			bool success = DMTools.AttachDocumentModel();
			if(success) {
				dmLabel.Text = WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?");
				filterForDM(WordTools.GetVariable(WordTools.WORDVAR_DM, ""));
			} else {
				showAllButton.Checked = true;
			}
		}

		private void groupBox1_Enter(object sender, System.EventArgs e)
		{
		}

		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
		
		}

		/// <summary>
		/// Pressing Enter in the search box runs the search and stops the key from being processed
		/// further.
		/// </summary>
		private void searchText_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r') {
				searchButton_Click(null, EventArgs.Empty);
				e.Handled = true;
			}
		}


	}
}
