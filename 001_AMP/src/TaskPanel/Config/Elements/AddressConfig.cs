using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using AMP.Controls;

using Microsoft.Office.Interop.Word;


namespace AMP.TaskPanel.Config.Elements {
    /// <summary>
    /// A WinForms user control laid out by InitializeComponent, with all its behaviour wired up in
    /// the constructor and in updateFromNode.
    /// </summary>
    public class AddressConfig : UserControl {

        /// <summary>
        /// The element whose name and address children are edited; it is null until updateFromNode
        /// has run, and every checkbox handler and updateUI look up children under it.
        /// </summary>
        XMLNode node_ = null;
        /// <summary>
        /// Set for the whole of updateFromNode, so that setting Checked in code, which raises
        /// CheckedChanged, does not write attributes back into the element being read.
        /// </summary>
        bool loading_ = false;

        /// <summary>
        /// Designer container; Dispose disposes it only when it is not null, and nothing in this
        /// class assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Ten part editors: first, middle, last, suffix and prefix sit on the Name tab, and line1,
        /// line2, city, state and zip sit on the Address tab.
        /// </summary>
        private AMP.Controls.AddRemoveElementConfig lastConfig;
        private AMP.Controls.AddRemoveElementConfig middleConfig;
        private AMP.Controls.AddRemoveElementConfig firstConfig;
        private AMP.Controls.AddRemoveElementConfig suffixConfig;
        private AMP.Controls.AddRemoveElementConfig stateConfig;
        private AMP.Controls.AddRemoveElementConfig cityConfig;
        private AMP.Controls.AddRemoveElementConfig line2Config;
        private AMP.Controls.AddRemoveElementConfig line1Config;
        private AMP.Controls.AddRemoveElementConfig zipConfig;
        /// <summary>
        /// Mirror the pre and post conditional attributes of the name child and the post
        /// conditional attribute of the address child.
        /// </summary>
        private System.Windows.Forms.CheckBox postNameConditionalBox;
        private System.Windows.Forms.CheckBox preNameConditionalBox;
        private System.Windows.Forms.CheckBox postAddressConditionalBox;
        private AMP.Controls.AddRemoveElementConfig prefixConfig;
        /// <summary>
        /// Page 0 is Name and page 1 is Address; updateFromNode and updateTabPageHeight rely on
        /// this index order.
        /// </summary>
        private Janus.Windows.UI.Tab.UITab uiTab1;
        private Janus.Windows.UI.Tab.UITabPage uiTabPage1;
        private Janus.Windows.UI.Tab.UITabPage uiTabPage2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;

        public AddressConfig() {
            InitializeComponent();
            
            // Any edit to a default box reruns updateUI, so whether the name checkboxes are
            // enabled follows the text as it is typed.
            this.firstConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.middleConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.lastConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.suffixConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.prefixConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);

            this.line1Config.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.line2Config.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.cityConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.stateConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);
            this.zipConfig.DefaultBox.TextChanged += new EventHandler(DefaultBox_TextChanged);

            // Every editor starts collapsed.
            this.firstConfig.setExpand(false);
            this.middleConfig.setExpand(false);
            this.lastConfig.setExpand(false);
            this.suffixConfig.setExpand(false);
            this.prefixConfig.setExpand(false);

            this.line1Config.setExpand(false);
            this.line2Config.setExpand(false);
            this.cityConfig.setExpand(false);
            this.stateConfig.setExpand(false);
            this.zipConfig.setExpand(false);

            // Each editor's sibling list holds the other nine format element names and never its
            // own; name editors list their four name siblings first, and address editors list
            // their four address siblings first.
            firstConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,

                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,
            };
            middleConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,

                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,
            };
            lastConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,

                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,
            };
            suffixConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,

                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,
            };
            prefixConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,

                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,
            };
            // Address editors follow the same rule, for example line1 lists line2, city, zip and
            // state, then the five name formats.
            line1Config.FormatingSiblings = new string[] {
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,

                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,
            };
            line2Config.FormatingSiblings = new string[] {
                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,

                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,
            };
            cityConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,
                WordTools.ELEM_STATE_FORMAT,

                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,
            };
            zipConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_STATE_FORMAT,

                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,
            };
            stateConfig.FormatingSiblings = new string[] {
                WordTools.ELEM_ADDRLINE1_FORMAT,
                WordTools.ELEM_ADDRLINE2_FORMAT,
                WordTools.ELEM_CITY_FORMAT,
                WordTools.ELEM_ZIP_FORMAT,

                WordTools.ELEM_FNAME_FORMAT,
                WordTools.ELEM_MNAME_FORMAT,
                WordTools.ELEM_LNAME_FORMAT,
                WordTools.ELEM_SUFFIX_FORMAT,
                WordTools.ELEM_PREFIX_FORMAT,
            };
        }

        /// <summary>
        /// Shared by all ten default boxes; the sender is ignored because updateUI recomputes both
        /// groups from scratch.
        /// </summary>
        void DefaultBox_TextChanged(object sender, EventArgs e) {
            updateUI();
        }

        /// <summary>
        /// Shared by all ten editors, for the same reason as the default box handler.
        /// </summary>
        void config_ButtonStateChanged(object sender, EventArgs e) {
            updateUI();
        }

        /// <summary>
        /// selectedNode must not be null, since its BaseName is read straight away. loading_ is
        /// raised before any checkbox is touched and is lowered only as the last step, so writes
        /// are suppressed for the whole load.
        /// </summary>
        public void updateFromNode(XMLNode node, XMLNode selectedNode) {
            loading_ = true;
            node_ = node;

            // An editor is highlighted when the selected node's base name equals its format
            // element; selecting the name container itself highlights none of them.
            firstConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_FNAME_FORMAT);
            middleConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_MNAME_FORMAT);
            lastConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_LNAME_FORMAT);
            suffixConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_SUFFIX_FORMAT);
            prefixConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_PREFIX_FORMAT);

            line1Config.setHighlight(selectedNode.BaseName == WordTools.ELEM_ADDRLINE1_FORMAT);
            line2Config.setHighlight(selectedNode.BaseName == WordTools.ELEM_ADDRLINE2_FORMAT);
            cityConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_CITY_FORMAT);
            stateConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_STATE_FORMAT);
            zipConfig.setHighlight(selectedNode.BaseName == WordTools.ELEM_ZIP_FORMAT);

            // Selecting any of the five address formats, or the address container, opens the
            // Address tab. Anything else, including the name container or a name part, opens Name;
            // for example, a selected ELEM_CITY_FORMAT node gives index 1.
            if (selectedNode.BaseName == WordTools.ELEM_ADDRLINE1_FORMAT || selectedNode.BaseName == WordTools.ELEM_ADDRLINE2_FORMAT ||
                    selectedNode.BaseName == WordTools.ELEM_CITY_FORMAT || selectedNode.BaseName == WordTools.ELEM_STATE_FORMAT ||
                    selectedNode.BaseName == WordTools.ELEM_ZIP_FORMAT || selectedNode.BaseName == WordTools.ELEM_ADDRESS) {
                uiTab1.SelectedIndex = 1;
            } else {
                uiTab1.SelectedIndex = 0;
            }

            // Name
            XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
            if (nameNode != null) {
                // A missing attribute falls back to the string of false, so the box is unchecked;
                // Convert.ToBoolean accepts only true or false, ignoring case and surrounding
                // whitespace, and throws FormatException on anything else.
                preNameConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(nameNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));
                postNameConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(nameNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
            }
            // Without a name child both boxes are disabled, and their Checked state is left as it
            // was, since it is only assigned when the child exists.
            preNameConditionalBox.Enabled = (nameNode == null) ? false : true;
            postNameConditionalBox.Enabled = (nameNode == null) ? false : true;

            // Address
            XMLNode addressNode = WordTools.GetChild(node_, WordTools.ELEM_ADDRESS);
            if (addressNode != null) {
                // Read the same way as the name attributes, with false as the default.
                postAddressConditionalBox.Checked = Convert.ToBoolean(WordTools.GetAttribute(addressNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(false)));
            }
            postAddressConditionalBox.Enabled = (addressNode == null) ? false : true;
            

            // Name editors are loaded against the name child and get null as their last argument,
            // while address editors use the address child and get a one-element array holding the
            // name element.
            firstConfig.UpdateFromNode(node_, WordTools.ELEM_FNAME_FORMAT, WordTools.ELEM_NAME, null);
            middleConfig.UpdateFromNode(node_, WordTools.ELEM_MNAME_FORMAT, WordTools.ELEM_NAME, null);
            lastConfig.UpdateFromNode(node_, WordTools.ELEM_LNAME_FORMAT, WordTools.ELEM_NAME, null);
            suffixConfig.UpdateFromNode(node_, WordTools.ELEM_SUFFIX_FORMAT, WordTools.ELEM_NAME, null);
            prefixConfig.UpdateFromNode(node_, WordTools.ELEM_PREFIX_FORMAT, WordTools.ELEM_NAME, null);

            line1Config.UpdateFromNode(node_, WordTools.ELEM_ADDRLINE1_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            line2Config.UpdateFromNode(node_, WordTools.ELEM_ADDRLINE2_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            cityConfig.UpdateFromNode(node_, WordTools.ELEM_CITY_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            zipConfig.UpdateFromNode(node_, WordTools.ELEM_ZIP_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });
            stateConfig.UpdateFromNode(node_, WordTools.ELEM_STATE_FORMAT, WordTools.ELEM_ADDRESS, new string[] { WordTools.ELEM_NAME });

            // Hooked up after the editors are loaded, so that button state changes reach updateUI.
            firstConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            middleConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            lastConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            suffixConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            prefixConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);

            line1Config.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            line2Config.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            cityConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            zipConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);
            stateConfig.ButtonStateChanged += new AMP.Controls.AddRemoveElementConfig.ButtonStateChangedEventHandler(config_ButtonStateChanged);

            // updateUI must run after every editor is loaded so its text checks see the loaded
            // defaults, and the height is measured only after the tab index above has been chosen.
            updateUI();
            updateTabPageHeight();
            loading_ = false;
        }

        /// <summary>
        /// Works out enabled state for each group separately: whether any default box in the group
        /// holds non-whitespace text decides the name checkboxes, and whether an address child
        /// exists decides the post-address box.
        /// </summary>
        void updateUI() {
            XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
            bool hasIncludedText = false;
            // Trim means a box holding only spaces counts as empty; for example "  " trims to
            // length 0, so on its own it leaves hasText false.
            bool hasText = firstConfig.DefaultBox.Text.Trim().Length > 0 || middleConfig.DefaultBox.Text.Trim().Length > 0
                    || lastConfig.DefaultBox.Text.Trim().Length > 0 || suffixConfig.DefaultBox.Text.Trim().Length > 0 
                    || prefixConfig.DefaultBox.Text.Trim().Length > 0;
            
            // name
            if (hasIncludedText) {
                firstConfig.DefaultBox.Enabled = false;
                middleConfig.DefaultBox.Enabled = false;
                lastConfig.DefaultBox.Enabled = false;
                suffixConfig.DefaultBox.Enabled = false;
                prefixConfig.DefaultBox.Enabled = false;

                preNameConditionalBox.Enabled = false;
                postNameConditionalBox.Enabled = false;
            } else if (hasText) {
                // When some name default text exists, both name conditional checkboxes are
                // disabled.
                firstConfig.UpdateUI(false);
                middleConfig.UpdateUI(false);
                lastConfig.UpdateUI(false);
                suffixConfig.UpdateUI(false);
                prefixConfig.UpdateUI(false);

                preNameConditionalBox.Enabled = false;
                postNameConditionalBox.Enabled = false;
            } else {
                // When all five name boxes are empty, both name checkboxes are enabled.
                firstConfig.UpdateUI(false);
                middleConfig.UpdateUI(false);
                lastConfig.UpdateUI(false);
                suffixConfig.UpdateUI(false);
                prefixConfig.UpdateUI(false);

                preNameConditionalBox.Enabled = true;
                postNameConditionalBox.Enabled = true;
            }

            // address
            XMLNode addressNode = WordTools.GetChild(node_, WordTools.ELEM_ADDRESS);
            // The post-address box is enabled exactly when an address child exists, in both
            // branches below, so address default text does not change it.
            bool hasOptionalAddress = (addressNode != null);
            hasIncludedText = false;
            hasText = line1Config.DefaultBox.Text.Trim().Length > 0 || line2Config.DefaultBox.Text.Trim().Length > 0
                    || cityConfig.DefaultBox.Text.Trim().Length > 0 || zipConfig.DefaultBox.Text.Trim().Length > 0 
                    || stateConfig.DefaultBox.Text.Trim().Length > 0;

            
            if (hasIncludedText) {
                line1Config.DefaultBox.Enabled = false;
                line2Config.DefaultBox.Enabled = false;
                cityConfig.DefaultBox.Enabled = false;
                zipConfig.DefaultBox.Enabled = false;
                stateConfig.Enabled = false;

                postAddressConditionalBox.Enabled = false;
            } else if (hasText) {
                line1Config.UpdateUI(false);
                line2Config.UpdateUI(false);
                cityConfig.UpdateUI(false);
                zipConfig.UpdateUI(false);
                stateConfig.UpdateUI(false);

                postAddressConditionalBox.Enabled = hasOptionalAddress;
            } else {
                line1Config.UpdateUI(false);
                line2Config.UpdateUI(false);
                cityConfig.UpdateUI(false);
                suffixConfig.UpdateUI(false);
                stateConfig.UpdateUI(false);
                zipConfig.UpdateUI(false);

                postAddressConditionalBox.Enabled = hasOptionalAddress;
            }
        }

        /// <summary>
        /// Ignored during a load. Otherwise it writes "True" or "False", from Convert.ToString of
        /// the bool, onto the name child; nothing is written when there is no name child.
        /// </summary>
        void preNameConditionalBox_CheckedChanged(object sender, EventArgs e) {
            if (loading_) {
                return;
            }

            XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
            if (nameNode != null) {
                WordTools.SetAttribute(nameNode, WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(preNameConditionalBox.Checked));
            }
        }

        /// <summary>
        /// Same as the pre-name handler, but for the post conditional attribute of the name child.
        /// </summary>
        void postNameConditionalBox_CheckedChanged(object sender, EventArgs e) {
            if (loading_) {
                return;
            }

            XMLNode nameNode = WordTools.GetChild(node_, WordTools.ELEM_NAME);
            if (nameNode != null) {
                WordTools.SetAttribute(nameNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postNameConditionalBox.Checked));
            }
        }

        /// <summary>
        /// Same pattern, but for the post conditional attribute of the address child.
        /// </summary>
        void postAddressConditionalBox_CheckedChanged(object sender, EventArgs e) {
            if (loading_) {
                return;
            }

            XMLNode addressNode = WordTools.GetChild(node_, WordTools.ELEM_ADDRESS);
            if (addressNode != null) {
                WordTools.SetAttribute(addressNode, WordTools.ATTR_POST_CONDITIONAL, Convert.ToString(postAddressConditionalBox.Checked));
            }
        }

        /// <summary>
        /// Does nothing when this control is docked Fill. Otherwise the tab height is the preferred
        /// height of the visible page's flow panel plus 40; for example, a preferred height of 460
        /// gives 500.
        /// </summary>
        void updateTabPageHeight() {
            if (Dock != DockStyle.Fill) {
                int maxHeight = 0;

                if (this.uiTab1.SelectedIndex == 0) {
                    foreach (Control control in flowLayoutPanel1.Controls) {
                        maxHeight += control.Height;
                    }

                    // The PreferredSize height replaces the sum built by the loop just above, so
                    // only the flow panel's own measure sets the result.
                    maxHeight = flowLayoutPanel1.PreferredSize.Height;
                    
                } else {
                    foreach (Control control in flowLayoutPanel2.Controls) {
                        maxHeight += control.Height;
                    }

                    maxHeight = flowLayoutPanel2.PreferredSize.Height;
                }

                uiTab1.Height = maxHeight + 40;
            }
        }

        /// <summary>
        /// Raised by each of the ten editors, so a collapse or expand in any editor remeasures the
        /// tab.
        /// </summary>
        private void group_SizeChanged(object sender, EventArgs e) {
            updateTabPageHeight();
        }

        /// <summary>
        /// The two pages hold different editors, so switching tabs recomputes the height from the
        /// newly visible panel.
        /// </summary>
        private void uiTab1_SelectedTabChanged(object sender, Janus.Windows.UI.Tab.TabEventArgs e) {
            updateTabPageHeight();
        }

        /// <summary>
        /// Keeps this control's height equal to the tab's height whenever the tab is resized,
        /// including by updateTabPageHeight.
        /// </summary>
        private void uiTab1_SizeChanged(object sender, EventArgs e) {
            this.Height = uiTab1.Height;
        }

        /// <summary>
        /// Attached to prefixConfig.Load in InitializeComponent.
        /// </summary>
        private void prefixConfig_Load(object sender, EventArgs e) {

        }

        /// <summary>
        /// Disposes the designer container before the base control releases its children.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. The order in which controls are added to each flow panel
        /// sets the on-screen order: the Name page shows the checkbox panel, then First, Last,
        /// Middle, Suffix and Prefix, and the Address page shows the post-address box, then Line1,
        /// Line2, City, State and Zip. Layout is suspended until every child is configured.
        /// </summary>
        private void InitializeComponent() {
            this.suffixConfig = new AMP.Controls.AddRemoveElementConfig();
            this.prefixConfig = new AMP.Controls.AddRemoveElementConfig();
            this.lastConfig = new AMP.Controls.AddRemoveElementConfig();
            this.middleConfig = new AMP.Controls.AddRemoveElementConfig();
            this.firstConfig = new AMP.Controls.AddRemoveElementConfig();
            this.postNameConditionalBox = new System.Windows.Forms.CheckBox();
            this.preNameConditionalBox = new System.Windows.Forms.CheckBox();
            this.zipConfig = new AMP.Controls.AddRemoveElementConfig();
            this.stateConfig = new AMP.Controls.AddRemoveElementConfig();
            this.cityConfig = new AMP.Controls.AddRemoveElementConfig();
            this.line2Config = new AMP.Controls.AddRemoveElementConfig();
            this.line1Config = new AMP.Controls.AddRemoveElementConfig();
            this.postAddressConditionalBox = new System.Windows.Forms.CheckBox();
            this.uiTab1 = new Janus.Windows.UI.Tab.UITab();
            this.uiTabPage1 = new Janus.Windows.UI.Tab.UITabPage();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uiTabPage2 = new Janus.Windows.UI.Tab.UITabPage();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).BeginInit();
            this.uiTab1.SuspendLayout();
            this.uiTabPage1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.uiTabPage2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // suffixConfig
            // 
            this.suffixConfig.BackColor = System.Drawing.Color.Transparent;
            this.suffixConfig.Location = new System.Drawing.Point(3, 299);
            this.suffixConfig.Name = "suffixConfig";
            this.suffixConfig.Padding = new System.Windows.Forms.Padding(3);
            this.suffixConfig.Size = new System.Drawing.Size(197, 75);
            this.suffixConfig.TabIndex = 5;
            this.suffixConfig.Title = "   Suffix";
            this.suffixConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // prefixConfig
            // 
            this.prefixConfig.BackColor = System.Drawing.Color.Transparent;
            this.prefixConfig.Location = new System.Drawing.Point(3, 380);
            this.prefixConfig.Name = "prefixConfig";
            this.prefixConfig.Padding = new System.Windows.Forms.Padding(3);
            this.prefixConfig.Size = new System.Drawing.Size(197, 75);
            this.prefixConfig.TabIndex = 6;
            this.prefixConfig.Title = "   Prefix";
            this.prefixConfig.Load += new System.EventHandler(this.prefixConfig_Load);
            this.prefixConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // lastConfig
            // 
            this.lastConfig.BackColor = System.Drawing.Color.Transparent;
            this.lastConfig.Location = new System.Drawing.Point(3, 137);
            this.lastConfig.Name = "lastConfig";
            this.lastConfig.Padding = new System.Windows.Forms.Padding(3);
            this.lastConfig.Size = new System.Drawing.Size(197, 75);
            this.lastConfig.TabIndex = 3;
            this.lastConfig.Title = "   Last";
            this.lastConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // middleConfig
            // 
            this.middleConfig.BackColor = System.Drawing.Color.Transparent;
            this.middleConfig.Location = new System.Drawing.Point(3, 218);
            this.middleConfig.Name = "middleConfig";
            this.middleConfig.Padding = new System.Windows.Forms.Padding(3);
            this.middleConfig.Size = new System.Drawing.Size(197, 75);
            this.middleConfig.TabIndex = 4;
            this.middleConfig.Title = "   Middle";
            this.middleConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // firstConfig
            // 
            this.firstConfig.BackColor = System.Drawing.Color.Transparent;
            this.firstConfig.Location = new System.Drawing.Point(3, 56);
            this.firstConfig.Name = "firstConfig";
            this.firstConfig.Padding = new System.Windows.Forms.Padding(3);
            this.firstConfig.Size = new System.Drawing.Size(197, 75);
            this.firstConfig.TabIndex = 2;
            this.firstConfig.Title = "   First";
            this.firstConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // postNameConditionalBox
            // 
            this.postNameConditionalBox.AutoSize = true;
            this.postNameConditionalBox.BackColor = System.Drawing.Color.Transparent;
            this.postNameConditionalBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.postNameConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postNameConditionalBox.Location = new System.Drawing.Point(0, 23);
            this.postNameConditionalBox.Name = "postNameConditionalBox";
            this.postNameConditionalBox.Padding = new System.Windows.Forms.Padding(3);
            this.postNameConditionalBox.Size = new System.Drawing.Size(201, 23);
            this.postNameConditionalBox.TabIndex = 1;
            this.postNameConditionalBox.Text = "Post-name text conditional";
            this.postNameConditionalBox.UseVisualStyleBackColor = true;
            this.postNameConditionalBox.CheckedChanged += new System.EventHandler(this.postNameConditionalBox_CheckedChanged);
            // 
            // preNameConditionalBox
            // 
            this.preNameConditionalBox.AutoSize = true;
            this.preNameConditionalBox.BackColor = System.Drawing.Color.Transparent;
            this.preNameConditionalBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.preNameConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.preNameConditionalBox.Location = new System.Drawing.Point(0, 0);
            this.preNameConditionalBox.Name = "preNameConditionalBox";
            this.preNameConditionalBox.Padding = new System.Windows.Forms.Padding(3);
            this.preNameConditionalBox.Size = new System.Drawing.Size(201, 23);
            this.preNameConditionalBox.TabIndex = 0;
            this.preNameConditionalBox.Text = "Pre-name text conditional";
            this.preNameConditionalBox.UseVisualStyleBackColor = true;
            this.preNameConditionalBox.CheckedChanged += new System.EventHandler(this.preNameConditionalBox_CheckedChanged);
            // 
            // zipConfig
            // 
            this.zipConfig.BackColor = System.Drawing.Color.Transparent;
            this.zipConfig.Location = new System.Drawing.Point(3, 356);
            this.zipConfig.Name = "zipConfig";
            this.zipConfig.Padding = new System.Windows.Forms.Padding(3);
            this.zipConfig.Size = new System.Drawing.Size(195, 75);
            this.zipConfig.TabIndex = 5;
            this.zipConfig.Title = "   Zip";
            this.zipConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // stateConfig
            // 
            this.stateConfig.BackColor = System.Drawing.Color.Transparent;
            this.stateConfig.Location = new System.Drawing.Point(3, 275);
            this.stateConfig.Name = "stateConfig";
            this.stateConfig.Padding = new System.Windows.Forms.Padding(3);
            this.stateConfig.Size = new System.Drawing.Size(195, 75);
            this.stateConfig.TabIndex = 4;
            this.stateConfig.Title = "   State";
            this.stateConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // cityConfig
            // 
            this.cityConfig.BackColor = System.Drawing.Color.Transparent;
            this.cityConfig.Location = new System.Drawing.Point(3, 194);
            this.cityConfig.Name = "cityConfig";
            this.cityConfig.Padding = new System.Windows.Forms.Padding(3);
            this.cityConfig.Size = new System.Drawing.Size(195, 75);
            this.cityConfig.TabIndex = 3;
            this.cityConfig.Title = "   City";
            this.cityConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // line2Config
            // 
            this.line2Config.BackColor = System.Drawing.Color.Transparent;
            this.line2Config.Location = new System.Drawing.Point(3, 113);
            this.line2Config.Name = "line2Config";
            this.line2Config.Padding = new System.Windows.Forms.Padding(3);
            this.line2Config.Size = new System.Drawing.Size(195, 75);
            this.line2Config.TabIndex = 2;
            this.line2Config.Title = "   Line2";
            this.line2Config.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // line1Config
            // 
            this.line1Config.BackColor = System.Drawing.Color.Transparent;
            this.line1Config.Location = new System.Drawing.Point(3, 32);
            this.line1Config.Name = "line1Config";
            this.line1Config.Padding = new System.Windows.Forms.Padding(3);
            this.line1Config.Size = new System.Drawing.Size(195, 75);
            this.line1Config.TabIndex = 1;
            this.line1Config.Title = "   Line1";
            this.line1Config.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // postAddressConditionalBox
            // 
            this.postAddressConditionalBox.BackColor = System.Drawing.Color.Transparent;
            this.postAddressConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postAddressConditionalBox.Location = new System.Drawing.Point(3, 3);
            this.postAddressConditionalBox.Name = "postAddressConditionalBox";
            this.postAddressConditionalBox.Padding = new System.Windows.Forms.Padding(3);
            this.postAddressConditionalBox.Size = new System.Drawing.Size(195, 23);
            this.postAddressConditionalBox.TabIndex = 6;
            this.postAddressConditionalBox.Text = "Post-address conditional";
            this.postAddressConditionalBox.UseVisualStyleBackColor = true;
            this.postAddressConditionalBox.CheckedChanged += new System.EventHandler(this.postAddressConditionalBox_CheckedChanged);
            // 
            // uiTab1
            // 
            this.uiTab1.BackColor = System.Drawing.Color.Transparent;
            this.uiTab1.Controls.Add(this.uiTabPage1);
            this.uiTab1.Controls.Add(this.uiTabPage2);
            this.uiTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTab1.Location = new System.Drawing.Point(0, 0);
            this.uiTab1.Name = "uiTab1";
            this.uiTab1.Size = new System.Drawing.Size(230, 495);
            this.uiTab1.TabIndex = 0;
            this.uiTab1.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
                this.uiTabPage1,
                this.uiTabPage2});
            this.uiTab1.SelectedTabChanged += new Janus.Windows.UI.Tab.TabEventHandler(this.uiTab1_SelectedTabChanged);
            this.uiTab1.SizeChanged += new System.EventHandler(this.uiTab1_SizeChanged);
            // 
            // uiTabPage1
            // 
            this.uiTabPage1.AutoScroll = true;
            this.uiTabPage1.Controls.Add(this.flowLayoutPanel1);
            this.uiTabPage1.Location = new System.Drawing.Point(1, 21);
            this.uiTabPage1.Name = "uiTabPage1";
            this.uiTabPage1.Size = new System.Drawing.Size(226, 471);
            this.uiTabPage1.TabIndex = 0;
            this.uiTabPage1.Text = "Name";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.firstConfig);
            this.flowLayoutPanel1.Controls.Add(this.lastConfig);
            this.flowLayoutPanel1.Controls.Add(this.middleConfig);
            this.flowLayoutPanel1.Controls.Add(this.suffixConfig);
            this.flowLayoutPanel1.Controls.Add(this.prefixConfig);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(226, 471);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.postNameConditionalBox);
            this.panel1.Controls.Add(this.preNameConditionalBox);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(201, 47);
            this.panel1.TabIndex = 0;
            // 
            // uiTabPage2
            // 
            this.uiTabPage2.Controls.Add(this.flowLayoutPanel2);
            this.uiTabPage2.Location = new System.Drawing.Point(1, 21);
            this.uiTabPage2.Name = "uiTabPage2";
            this.uiTabPage2.Size = new System.Drawing.Size(226, 471);
            this.uiTabPage2.TabIndex = 1;
            this.uiTabPage2.Text = "Address";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoScroll = true;
            this.flowLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel2.Controls.Add(this.postAddressConditionalBox);
            this.flowLayoutPanel2.Controls.Add(this.line1Config);
            this.flowLayoutPanel2.Controls.Add(this.line2Config);
            this.flowLayoutPanel2.Controls.Add(this.cityConfig);
            this.flowLayoutPanel2.Controls.Add(this.stateConfig);
            this.flowLayoutPanel2.Controls.Add(this.zipConfig);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(226, 471);
            this.flowLayoutPanel2.TabIndex = 7;
            // 
            // AddressConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uiTab1);
            this.DoubleBuffered = true;
            this.Name = "AddressConfig";
            this.Size = new System.Drawing.Size(230, 495);
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).EndInit();
            this.uiTab1.ResumeLayout(false);
            this.uiTabPage1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.uiTabPage2.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
