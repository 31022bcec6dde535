/*
 * Lets the user edit the plain-text list, font and spacing settings of one section, stored as
 * attributes on a Word XMLNode. A caller passes the section node to updateFromNode. That reads the
 * local/global flag and calls updateInternal, which refills every combo box and loads values from
 * the section node or from the main document node. The two settings radio buttons switch the flag
 * and reload the form. Pressing OK runs updateXmlFromUI, which writes every control back to the
 * section node; Cancel writes nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace AMP.TaskPanel.Config.Elements
{
    public partial class SectionAdvanced : Form
    {
        /// <summary>
        /// The section being edited. It stays null until updateFromNode runs, and updateInternal
        /// and updateXmlFromUI both read and write it.
        /// </summary>
        private XMLNode sectionNode_ = null;
        /// <summary>
        /// True when the section keeps its own plain-text settings; false when the form shows the
        /// main document's settings. updateFromNode sets it from the node, and the two settings
        /// radio buttons change it.
        /// </summary>
        private bool useLocal_;
        /// <summary>
        /// Set only while updateFromLocal changes the settings radio buttons, so that their
        /// CheckedChanged handlers do not react to that change.
        /// </summary>
        private bool isLoading_ = false; // indicates that UI is loading and we do not want to update state based on UI events
            
        public SectionAdvanced()
        {
            InitializeComponent();
        }

        /// <summary>
        /// okButton has DialogResult.OK, so the form closes after this handler. The section node is
        /// therefore updated before the caller sees the result.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            updateXmlFromUI();
        }

        /// <summary>
        /// cancelButton has DialogResult.Cancel, so the form closes without calling updateXmlFromUI
        /// and the node is left as it was.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Copies every control to an attribute of sectionNode_, including the global values shown
        /// when useLocal_ is false. Flags are stored through Convert.ToString, so a true flag
        /// becomes "True" and a false flag becomes "False". Combo boxes are stored by their Text,
        /// so a typed value is kept too.
        /// </summary>
        private void updateXmlFromUI()
        {
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LOCAL_PLAINTEXT_SETTINGS, Convert.ToString(useLocal_));

            // Level 1's numbered and bulleted radios share panel2, and updateInternal always
            // checks one of them. After a load this value is therefore "True".
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING, Convert.ToString(numberedRadio.Checked || bulletRadio.Checked));
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_SUFFIX, customNumberingSuffix.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING2_SUFFIX, customNumberingSuffix2.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING3_SUFFIX, customNumberingSuffix3.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET, Convert.ToString(bulletRadio.Checked));
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET2, Convert.ToString(bulletRadio2.Checked));
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET3, Convert.ToString(bulletRadio3.Checked));
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET_SUFFIX, bulletText.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET2_SUFFIX, bulletText2.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET3_SUFFIX, bulletText3.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_FONTNAMELIST, fontNameListBox.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_FONTSIZELIST, fontSizeListBox.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_FONTNAMETABLE, fontNameTableBox.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_FONTSIZETABLE, fontSizeTableBox.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_TEXT_LIST_TYPE, textListCombo.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_TEXT_LIST_TYPE2, textListCombo2.Text);
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_TEXT_LIST_TYPE3, textListCombo3.Text);
            // NumericUpDown.Value is a decimal with no decimal places here, so a value of 2 is
            // stored as "2".
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_INDENT_QTY, indentQty.Value.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_INDENT_QTY2, indentQty2.Value.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_INDENT_QTY3, indentQty3.Value.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_INDENT_SPACES, Convert.ToString(indentSpace.Checked));
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_INDENT_SPACES2, Convert.ToString(indentSpace2.Checked));
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_INDENT_SPACES3, Convert.ToString(indentSpace3.Checked));

            // The spacing boxes are stored by SelectedItem. Each box needs a selected entry, such
            // as "-" or "1" to "9", or ToString is called on null.
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_PARA_PARA_SPACING, paraParaBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_PARA_LIST_SPACING, paraListBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_PARA_TABLE_SPACING, paraTableBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_PARA_SPACING, listParaBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_LIST_SPACING, listListBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_LIST_TABLE_SPACING, listTableBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_TABLE_PARA_SPACING, tableParaBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_TABLE_LIST_SPACING, tableListBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_TABLE_TABLE_SPACING, tableTableBox.SelectedItem.ToString());
            WordTools.SetAttribute(sectionNode_, WordTools.ATTR_ITEM_SPACING, Convert.ToString(itemSpacingNumBox.SelectedItem.ToString()));
        }

        /// <summary>
        /// Shows the local/global choice on the radio buttons and turns the plain-text list and
        /// font controls on or off to match. The spacing boxes stay enabled in both modes.
        /// </summary>
        private void updateFromLocal()
        {
            // Setting Checked on one radio button unchecks its partner, so both CheckedChanged
            // handlers fire. Without this flag they would call updateInternal again from inside
            // updateInternal.
            isLoading_ = true;

            useGlobalSettingsBox.Enabled = true;
            useLocalSettingsBox.Enabled = true;

            if (useLocal_)
            {
                useLocalSettingsBox.Checked = true;

                textListGroup.Enabled = true;
                fontNameListBox.Enabled = true;
                fontNameTableBox.Enabled = true;
                fontSizeListBox.Enabled = true;
                fontSizeTableBox.Enabled = true;
                button1.Enabled = true;
                button2.Enabled = true;
            }
            else
            {
                useGlobalSettingsBox.Checked = true;

                textListGroup.Enabled = false;
                fontNameListBox.Enabled = false;
                fontNameTableBox.Enabled = false;
                fontSizeListBox.Enabled = false;
                fontSizeTableBox.Enabled = false;
                button1.Enabled = false;
                button2.Enabled = false;
            }

            // Cleared before updateInternal goes on, so clicks made by the user after loading
            // switch the mode again.
            isLoading_ = false;
        }

        /// <summary>
        /// Entry point for the caller, before the form is shown. A missing local flag reads as
        /// "False", so the form starts on the global settings.
        /// </summary>
        public void updateFromNode(XMLNode sectionNode)
        {
            sectionNode_ = sectionNode;
            useLocal_ = Convert.ToBoolean(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_LOCAL_PLAINTEXT_SETTINGS, Convert.ToString (false)));
            updateInternal();
        }

        /// <summary>
        /// Shared KeyPress handler, attached in the designer to the level-1 suffix and bullet
        /// boxes. Those boxes are multiline and accept tabs, so this handler filters the keys.
        /// </summary>
        private void textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter would add a line break to a multiline box, so both CR and LF are dropped.
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                e.Handled = true;
                return;
            }

            // The Tab key is swallowed, and the literal text "{TAB}" is inserted at the caret
            // instead, as the tip label tells the user.
            if (e.KeyChar == '\t')
            {
                TextBox tb = (TextBox)sender;
                tb.Paste("{TAB}");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rebuilds every list and loads the values from the chosen node. It runs on load and again
        /// each time the user switches between local and global settings, so unsaved edits to the
        /// list and font fields are replaced.
        /// </summary>
        public void updateInternal()
        {
            // This must come first, because it may change the radio buttons, and the node choice
            // below depends on useLocal_.
            updateFromLocal();
            XMLNode nodeToUpdate;
            
            // In local mode the section's own attributes are shown. In global mode the values come
            // from the main document node and are shown read-only, because updateFromLocal
            // disabled those controls.
            if (useLocal_)
            {
                nodeToUpdate = sectionNode_;
            }
            else
            {
                nodeToUpdate = WordTools.GetMainDocumentAmpNode();
            }

            textListCombo.Items.Clear();
            textListCombo2.Items.Clear();
            textListCombo3.Items.Clear();

            foreach (string s in WordTools.TEXT_LIST_FORMATS)
            {
                textListCombo.Items.Add(s);
                textListCombo2.Items.Add(s);
                textListCombo3.Items.Add(s);
            }

            // Selects the first format before any attributes are read, so each box shows a value
            // even if the Text assignment below finds no match.
            textListCombo.SelectedItem = WordTools.TEXT_LIST_FORMATS[0];
            textListCombo2.SelectedItem = WordTools.TEXT_LIST_FORMATS[0];
            textListCombo3.SelectedItem = WordTools.TEXT_LIST_FORMATS[0];

            fontNameListBox.Items.Clear();
            fontNameTableBox.Items.Clear();

            // An empty first entry lets the font name and size stay unset.
            fontNameListBox.Items.Add("");
            fontNameTableBox.Items.Add("");

            foreach (string s in WordTools.FONTS)
            {
                fontNameListBox.Items.Add(s);
                fontNameTableBox.Items.Add(s);
            }

            fontSizeListBox.Items.Clear();
            fontSizeTableBox.Items.Clear();

            fontSizeListBox.Items.Add("");
            fontSizeTableBox.Items.Add("");

            foreach (string s in WordTools.FONTSIZES)
            {
                fontSizeListBox.Items.Add(s);
                fontSizeTableBox.Items.Add(s);
            }

            // Each level reads its own bullet flag, with a default of "False". Checking one radio
            // in a level's panel clears the other, so exactly one type is shown per level.
            bool asBullet = Convert.ToBoolean(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET, 
                Convert.ToString(false)));
            if (asBullet)
            {
                bulletRadio.Checked = true;
            }
            else
            {
                numberedRadio.Checked = true;
            }

            asBullet = Convert.ToBoolean(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET2,
                Convert.ToString(false)));
            if (asBullet)
            {
                bulletRadio2.Checked = true;
            }
            else
            {
                numberedRadio2.Checked = true;
            }

            asBullet = Convert.ToBoolean(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET3,
                Convert.ToString(false)));
            if (asBullet)
            {
                bulletRadio3.Checked = true;
            }
            else
            {
                numberedRadio3.Checked = true;
            }

            // The list font defaults to entry 1 of WordTools.FONTS, while the other font fields
            // default to empty. These are Text assignments, so a stored value that is missing from
            // the list is still shown.
            fontNameListBox.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_FONTNAMELIST, WordTools.FONTS[1]);
            fontSizeListBox.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_FONTSIZELIST, "");
            fontNameTableBox.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_FONTNAMETABLE, "");
            fontSizeTableBox.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_FONTSIZETABLE, "");
            textListCombo.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_TEXT_LIST_TYPE, WordTools.TEXT_LIST_FORMATS[0]);
            textListCombo2.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_TEXT_LIST_TYPE2, WordTools.TEXT_LIST_FORMATS[0]);
            textListCombo3.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_TEXT_LIST_TYPE3, WordTools.TEXT_LIST_FORMATS[0]);
            customNumberingSuffix.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_SUFFIX, "");
            customNumberingSuffix2.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING2_SUFFIX, "");
            customNumberingSuffix3.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING3_SUFFIX, "");
            bulletText.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET_SUFFIX, "");
            bulletText2.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET2_SUFFIX, "");
            bulletText3.Text = WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_CUSTOM_NUMBERING_AS_BULLET3_SUFFIX, "");
            // Only the Spaces choice is stored. A missing attribute reads as false, which means
            // tabs. A stored value that is neither "True" nor "False" makes Convert.ToBoolean
            // throw a FormatException.
            indentSpace.Checked = Convert.ToBoolean(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_LIST_INDENT_SPACES,
                Convert.ToString(false)));
            indentSpace2.Checked = Convert.ToBoolean(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_LIST_INDENT_SPACES2,
                Convert.ToString(false)));
            indentSpace3.Checked = Convert.ToBoolean(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_LIST_INDENT_SPACES3,
                Convert.ToString(false)));

            // The Tabs buttons are set explicitly, so the pair matches the stored flag even when
            // Spaces was already in the state being loaded.
            indentTab.Checked = !indentSpace.Checked;
            indentTab2.Checked = !indentSpace2.Checked;
            indentTab3.Checked = !indentSpace3.Checked;

            // The defaults are 0 for level 1 and 1 for levels 2 and 3, matching the designer
            // values. The designer sets no Minimum or Maximum, so a stored number outside 0 to 100
            // makes the Value setter throw.
            indentQty.Value = Convert.ToInt32(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_LIST_INDENT_QTY, "0"));
            indentQty2.Value = Convert.ToInt32(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_LIST_INDENT_QTY2, "1"));
            indentQty3.Value = Convert.ToInt32(WordTools.GetAttribute(nodeToUpdate, WordTools.ATTR_LIST_INDENT_QTY3, "1"));

            // The spacing boxes are always read from sectionNode_, not nodeToUpdate, so they show
            // the section's own values in both local and global mode.
            paraParaBox.Items.Clear();
            paraListBox.Items.Clear();
            paraTableBox.Items.Clear();
            listParaBox.Items.Clear();
            listListBox.Items.Clear();
            listTableBox.Items.Clear();
            tableParaBox.Items.Clear();
            tableListBox.Items.Clear();
            tableTableBox.Items.Clear();
            itemSpacingNumBox.Items.Clear();

            paraParaBox.Items.Add("-");
            paraListBox.Items.Add("-");
            paraTableBox.Items.Add("-");
            listParaBox.Items.Add("-");
            listListBox.Items.Add("-");
            listTableBox.Items.Add("-");
            tableParaBox.Items.Add("-");
            tableListBox.Items.Add("-");
            tableTableBox.Items.Add("-");
            itemSpacingNumBox.Items.Add("-");

            // The loop adds "1" through "9" after "-", giving ten entries per spacing box. These
            // are the only values that SelectedItem can match.
            for (int i = 1; i < 10; i++)
            {
                String item = Convert.ToString(i);
                paraParaBox.Items.Add(item);
                paraListBox.Items.Add(item);
                paraTableBox.Items.Add(item);
                listParaBox.Items.Add(item);
                listListBox.Items.Add(item);
                listTableBox.Items.Add(item);
                tableParaBox.Items.Add(item);
                tableListBox.Items.Add(item);
                tableTableBox.Items.Add(item);
                itemSpacingNumBox.Items.Add(item);
            }

            // set all the spacing defaults to '-'
            paraParaBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_PARA_PARA_SPACING, "-"));
            paraListBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_PARA_LIST_SPACING, "-"));
            paraTableBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_PARA_TABLE_SPACING, "-"));
            listParaBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_LIST_PARA_SPACING, "-"));
            listListBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_LIST_LIST_SPACING, "-"));
            listTableBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_LIST_TABLE_SPACING, "-"));
            tableParaBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_TABLE_PARA_SPACING, "-"));
            tableListBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_TABLE_LIST_SPACING, "-"));
            tableTableBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_TABLE_TABLE_SPACING, "-"));
            itemSpacingNumBox.SelectedItem = shownSpacing(WordTools.GetAttribute(sectionNode_, WordTools.ATTR_ITEM_SPACING, "-"));
        }

        /// <summary>
        /// The spacing lists hold "-" and "1" to "9", so a stored "0" (written by the pre-1.3
        /// upgrade) would match nothing. It is shown as "1" so that an entry stays selected.
        /// </summary>
        private static string shownSpacing(string spacing)
        {
            return spacing == "0" ? "1" : spacing;
        }

        /// <summary>
        /// Runs on both the check and the uncheck of this button. Either event sets useLocal_ to
        /// false and reloads the form.
        /// </summary>
        private void useGlobalSettingsBox_CheckedChanged(object sender, EventArgs e)
        {
            if (isLoading_)
            {
                return;
            }

            // The flag changes only in memory until OK is pressed. updateXmlFromUI then writes it
            // as the local settings attribute.
            useLocal_ = false;

            updateInternal();
        }

        private void useLocalSettingsBox_CheckedChanged(object sender, EventArgs e)
        {
            if (isLoading_)
            {
                return;
            }

            useLocal_ = true;

            updateInternal();
        }

        /// <summary>
        /// Picks the plain-text list font. The dialog lists only fixed-pitch fonts and hides
        /// effects, and it is shared with button2, so it opens on whichever font was chosen last.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult d = fontDialog1.ShowDialog();
            if (d == DialogResult.OK)
            {
                System.Drawing.Font f = fontDialog1.Font;
                fontNameListBox.Text = f.Name;
                // Font.Size is a float, so 10 becomes "10" and 10.5 becomes "10.5". The text is
                // stored as typed, even when it is not in the size list.
                fontSizeListBox.Text = Convert.ToString (f.Size);
                // Only the name and size are kept. A bold, italic or underlined choice only shows
                // a notice, and the style is not stored.
                if (f.Italic || f.Bold || f.Underline)
                {
                    MessageBox.Show("You selected special formating - the plain text feature does not support this, 'regular' will be used instead");
                }
            }
        }

        /// <summary>
        /// Works like button1, but fills the plain-text table font fields.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult d = fontDialog1.ShowDialog();
            if (d == DialogResult.OK)
            {
                System.Drawing.Font f = fontDialog1.Font;
                fontNameTableBox.Text = f.Name;
                fontSizeTableBox.Text = Convert.ToString(f.Size);
                if (f.Italic || f.Bold || f.Underline)
                {
                    MessageBox.Show("You selected special formating - the plain text feature does not support this, 'regular' will be used instead");
                }
            }
        }
    }
}
