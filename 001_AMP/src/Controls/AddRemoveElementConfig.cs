/*
 * A user control that adds or removes one named child element under a Word XML node, optionally
 * inside an intermediate "enforced parent" element, and edits that child's default-text and
 * pre-conditional attributes. UpdateFromNode must run first, since every handler looks the child
 * up from the node, element name and enforced parent it stores. Each lookup walks node, then the
 * enforced parent if one is set, then the element. The add/remove click changes the document and
 * then calls UpdateUI(true), which re-reads the state and raises ButtonStateChanged. While
 * loading_ is true, the text box and check box handlers skip writing to the document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

using AMP.Properties;

namespace AMP.Controls
{
    public partial class AddRemoveElementConfig : UserControl
    {
        public delegate void ButtonStateChangedEventHandler(object sender, EventArgs e);
        public event ButtonStateChangedEventHandler ButtonStateChanged;
        /// <summary>
        /// Raises ButtonStateChanged only when a handler is attached; UpdateUI calls it when asked
        /// to send an event.
        /// </summary>
        public void OnButtonStateChanged(object sender, EventArgs e)
        {
            if (ButtonStateChanged != null)
            {
                ButtonStateChanged(sender, e);
            }
        }

        /// <summary>
        /// The Word node the element is looked up under; null until UpdateFromNode is called.
        /// </summary>
        Microsoft.Office.Interop.Word.XMLNode node_;
        String enforcedParent_;
        /// <summary>
        /// Element names searched from last to first when the enforced parent has to be created, to
        /// find the sibling it goes after.
        /// </summary>
        String[] parentOrder_;
        String element_;
        /// <summary>
        /// Element names whose first match under the parent supplies the font for a newly added
        /// element; empty means no font copying.
        /// </summary>
        String[] siblingsForFormatCheck;

        /// <summary>
        /// Starts true so the handlers write nothing to the document before the first
        /// UpdateFromNode finishes.
        /// </summary>
        bool loading_ = true;

        public AddRemoveElementConfig()
        {
            InitializeComponent();
            // An empty array rather than null, so the Length check in addRemoveButton_Click works
            // before FormatingSiblings is set.
            siblingsForFormatCheck = new String[] { };
            
            groupBox3.SizeChanged +=new EventHandler(groupBox3_SizeChanged);
            // The add/remove button belongs to ExpandableGroupBox, which creates it in code, so
            // its click is wired here.
            groupBox3.addRemoveButton.Click += new EventHandler(addRemoveButton_Click);
        }

        public bool getExpand()
        {
            return groupBox3.getExpanded();
        }

        public void setExpand(bool flag)
        {
            groupBox3.setExpanded(flag);
        }

        public void setHighlight(bool flag)
        {
            groupBox3.setHighlight(flag);
        }

        public String[] FormatingSiblings
        {
            set { siblingsForFormatCheck = value; }
        }

        public bool AddEnabled
        {
            get { return groupBox3.getAddMode(); }
        }

        /// <summary>
        /// Update user interface from data
        /// </summary>
        public void UpdateFromNode(Microsoft.Office.Interop.Word.XMLNode node, string element,
            string enforcedParent, String[] parentOrder)
        {
            // Raised so that the text and check box changes made by UpdateUI are not written back
            // to the node.
            loading_ = true;

            node_ = node;
            enforcedParent_ = enforcedParent;
            parentOrder_ = parentOrder;
            element_ = element;

            UpdateUI(false);

            loading_ = false;
        }

        public TextBox DefaultBox
        {
            get { return defaultText; }
        }

        /// <summary>
        /// Update all from current information
        /// </summary>
        public void UpdateUI(bool sendEvent)
        {
            // Pending window messages are processed before the document is read.
            System.Windows.Forms.Application.DoEvents();

            Microsoft.Office.Interop.Word.XMLNode parent = null;

            Microsoft.Office.Interop.Word.XMLNode child = null;
            // With an enforced parent, the element is only looked for inside it; a missing
            // enforced parent leaves child null, which shows add mode.
            if (enforcedParent_ != null)
            {
                parent = WordTools.GetChild(node_, enforcedParent_);

                if (parent != null)
                    child = WordTools.GetChild(parent, element_);
            }
            else
                child = WordTools.GetChild(node_, element_);

            if (child == null)
            {
                // No element: the button shows "add", and the attribute editors are cleared and
                // disabled.
                groupBox3.setAddMode(true);

                defaultText.Enabled = false;
                defaultText.Text = "";

                conditionalCheck.Enabled = false;
                conditionalCheck.Checked = false;

                if (sendEvent)
                    OnButtonStateChanged(this, EventArgs.Empty);
            }
            else
            {
                groupBox3.setAddMode(false);

                defaultText.Enabled = true;

                String newTextDefault = WordTools.GetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, "");

                // Assigning only on a difference avoids a TextChanged event, which outside loading
                // would write the same value back to the node.
                if (newTextDefault != defaultText.Text)
                    defaultText.Text = newTextDefault;

                // A missing attribute defaults to "False", so the box is unchecked;
                // Convert.ToBoolean parses the stored "True" or "False".
                conditionalCheck.Checked =
                    Convert.ToBoolean(WordTools.GetAttribute(child,
                    WordTools.ATTR_PRE_CONDITIONAL, Convert.ToString(false)));

                // The conditional option is only editable while the default text is blank; for
                // example, a default of "  " counts as blank after Trim.
                conditionalCheck.Enabled = defaultText.Text.Trim().Length == 0;

                if (sendEvent)
                    OnButtonStateChanged(this, EventArgs.Empty);
            }
        }

        public String Title
        {
            get { return groupBox3.Text; }
            set { groupBox3.Text = value; }
        }

        /// <summary>
        /// Toggles the element: if it exists under its parent it is removed; otherwise the enforced
        /// parent is created first when missing, the element is inserted at the cursor or at the
        /// end of the parent, optionally given a sibling's font, and Word gets the focus back.
        /// UpdateUI(true) then refreshes the control and raises ButtonStateChanged.
        /// </summary>
        private void addRemoveButton_Click(object sender, EventArgs e)
        {
            object missing = System.Type.Missing;

            Microsoft.Office.Interop.Word.XMLNode parent = node_;
            Microsoft.Office.Interop.Word.XMLNode child = null;

            if (enforcedParent_ != null)
            {
                parent = WordTools.GetChild(node_, enforcedParent_);

                if (parent != null)
                    child = WordTools.GetChild(parent, element_);
            }

            if (parent != null)
                child = WordTools.GetChild(parent, element_);

            if (child != null)
            {
                // Removal only takes out the element; an enforced parent created earlier stays in
                // the document.
                parent.RemoveChild(child);
            }
            else
            {
                // Only reached when an enforced parent is set and not yet present under node_.
                if (parent == null)
                {
                    // case where an enforcedParent doesn't exist

                    Microsoft.Office.Interop.Word.XMLNode vsParent = null;

                    //find last sibling that exists among parentOrder elements
                    if (parentOrder_ != null)
                        for (int i = parentOrder_.Length - 1; i >= 0; i--)
                        {
                            // Example: with parentOrder_ {"a","b","c"} and only "a" present, i=2
                            // and i=1 find nothing and i=0 stops on "a", so the new parent goes
                            // after "a".
                            vsParent = WordTools.GetChild(node_, parentOrder_[i]);
                            if (vsParent != null) break;
                        }

                    //get the reference range based on that sibling of (after it)
                    //ie. the place where the enforced parent should be inserted
                    Microsoft.Office.Interop.Word.Range r = null;

                    if (vsParent == null)
                    {
                        // No sibling found: the insertion point becomes the end of node_'s range.
                        r = node_.Range;

                        //to be on the safe side, we don't want to be inserting it
                        //inside the enforced parents parent (the node_).
                        r.Start = r.End;
                    }
                    else
                    {
                        r = vsParent.Range;

                        Object objUnit;
                        Object objCount;
                        objUnit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
                        objCount = 1;

                        // Extending the end by one character and collapsing puts the insertion
                        // point just past the sibling's range.
                        r.MoveEnd(ref objUnit, ref objCount);
                        r.Start = r.End;
                    }

                    //send it the range now it needs to be inserted
                    String template = 
                        WordTools.GetTemplate(WordTools.WELREVAN_LIB, 
                            WordTools.WELREVAN_LIB_SNIPPETS, enforcedParent_).WordML;

                    // The enforced parent comes from the snippet library's WordML for that element
                    // name, then is looked up again so later steps use the live node.
                    r.InsertXML(template, ref missing);

                    //now that the enforcedParent exists, retrieve it
                    parent = WordTools.GetChild(node_, enforcedParent_);
                }

                //insert inside the chosen parent
                Microsoft.Office.Interop.Word.XMLNode selNode =
                    WordTools.GetActiveWindow().Selection.XMLParentNode;
                // The cursor position is used only when Word's selection sits directly in a node
                // with the parent's base name and exactly the parent's range.
                if (selNode != null && selNode.BaseName == parent.BaseName &&
                    selNode.Range.Start == parent.Range.Start &&
                    selNode.Range.End == parent.Range.End)
                {
                    // When that node has no text and the selection is inside a table, a single
                    // space is written into it before the element is inserted.
                    if (WordTools.GetActiveWindow().Selection.XMLParentNode.Range.Text == null &&
                        WordTools.GetActiveWindow().Selection.Tables.Count > 0 )
                    {
                        WordTools.GetActiveWindow().Selection.XMLParentNode.Range.Text = " ";
                    }

                    String template1 = 
                        WordTools.GetTemplate(WordTools.WELREVAN_LIB,
                            WordTools.WELREVAN_LIB_SNIPPETS, element_).WordML;


                    WordTools.GetActiveWindow().Selection.InsertXML(template1, ref missing);
                }
                else
                {
                    String template2 = 
                        WordTools.GetTemplate(WordTools.WELREVAN_LIB,
                            WordTools.WELREVAN_LIB_SNIPPETS, element_).WordML;

                    // Otherwise the range is collapsed to its end, so the element is appended as
                    // the last content of the parent.
                    Microsoft.Office.Interop.Word.Range r = ((Range)(parent.Range));
                    r.Start = r.End;
                    r.InsertXML(template2, ref missing);
                }


                // The new element takes the font of the first listed sibling found under the
                // parent, in array order; if none is found its font is left unchanged.
                if (siblingsForFormatCheck.Length != 0 && parent != null)
                {
                    Microsoft.Office.Interop.Word.XMLNode newnode = WordTools.GetChild(parent, element_);
                    Microsoft.Office.Interop.Word.XMLNode fsib = null;
                    for (int i=0; i<siblingsForFormatCheck.Length;i++)
                    {
                        fsib = WordTools.GetChild(parent, siblingsForFormatCheck[i]);

                        if (fsib != null)
                            break;
                    }

                    if (fsib != null)
                    {
                        newnode.Range.Font = (Microsoft.Office.Interop.Word.Font)fsib.Range.Font;
                    }
                }

                //bring focus away from any potential UI controls
                //(to avoid the sychronisation problem)
                WordTools.WordApp.ActiveWindow.SetFocus();
            }

            UpdateUI(true);
        }

        /// <summary>
        /// Stores the box's text as the default-text attribute of the current element; nothing is
        /// written when the element is absent.
        /// </summary>
        private void defaultText_TextChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;

            Microsoft.Office.Interop.Word.XMLNode parent = null;
            Microsoft.Office.Interop.Word.XMLNode child = null;

            if (enforcedParent_ != null)
            {
                parent = WordTools.GetChild(node_, enforcedParent_);
                if (parent != null)
                    child = WordTools.GetChild(parent, element_);
            }
            else
                child = WordTools.GetChild(node_, element_);

            if (child != null)
            {
                WordTools.SetAttribute(child, WordTools.ATTR_DEFAULT_TEXT, defaultText.Text);
            }
        }

        /// <summary>
        /// Stores the check state as "True" or "False" in the pre-conditional attribute of the
        /// current element, if it exists.
        /// </summary>
        private void conditionalCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (loading_)
                return;

            Microsoft.Office.Interop.Word.XMLNode child = null;
            if (enforcedParent_ != null)
            {
                Microsoft.Office.Interop.Word.XMLNode parent = 
                    WordTools.GetChild(node_, enforcedParent_);

                if (parent != null)
                    child = WordTools.GetChild(parent, element_);
            }
            else
                child = WordTools.GetChild(node_, element_);

            if (child != null)
            {
                WordTools.SetAttribute(child, WordTools.ATTR_PRE_CONDITIONAL,
                    Convert.ToString(conditionalCheck.Checked));
            }
        }

        /// <summary>
        /// Keeps the control five pixels taller than its group box, for example 71 becomes 76, so
        /// collapsing the box shrinks the control too; skipped in the designer.
        /// </summary>
        private void groupBox3_SizeChanged(object sender, EventArgs e)
        {
            if (!DesignMode)
                Height = groupBox3.Height + 5;
        }
    }
}
