/*
 * Test helpers drive the add-in's Configuration pane through its Windows Forms controls and then
 * check the document that results. Protected handlers are invoked by reflection, and modal dialogs
 * are answered from timers that tick inside the dialog's own message loop. The WordprocessingML
 * from WordOpenXML is then read with XPath to check which customXml elements and attributes were
 * written. A CDA is also compiled and rendered to check the preview text. Each test first calls
 * Open to start the add-in and load the template, then Select to put the cursor in an element so
 * the pane shows its panel. LogIn sets static state that later tests in the collection keep.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using AMP.Controls;
using AMP.DocumentModel;
using AMP.TaskPanel.Config.Elements;
using SyteLio.ServerAccess;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// Drives the Configuration pane's panels the way the user does (buttons, boxes, the modal
    /// dialogs answered from a timer) and reads the document back.
    /// </summary>
    internal static class ConfigPanels
    {
        /// <summary>
        /// WordprocessingML main namespace: customXml elements and their element, name and val
        /// attributes live in it, so load binds the prefix w to it for every query.
        /// </summary>
        const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>Starts the add-in and opens the template with an Author, a RelatedEntity and a Section.</summary>
        public static Word.Document Open(AddInHost host)
        {
            // The add-in is started on the host's Word before the template opens; Open takes the
            // file's text, not its path.
            host.AddIn.Start(host.Word);
            return host.Open(File.ReadAllText(AddInHost.Data("config-template.xml")));
        }

        /// <summary>
        /// Shows Word's window and puts the cursor at the start of node: the Configuration pane
        /// shows the panel for the element's root, which is returned.
        /// </summary>
        public static T Select<T>(AddInHost host, Word.XMLNode node) where T : Control
        {
            host.Word.Visible = true;
            Word.Range at = node.Range;
            // Collapsing the range to its start makes the selection an insertion point inside the
            // element rather than its whole span.
            at.End = at.Start;
            at.Select();
            // Lets queued window messages run so the pane can react to the new selection before it
            // is searched.
            Application.DoEvents();
            return Find<T>(host.AddIn.ConfigurationPane.Control);
        }

        /// <summary>The first AMP element of that name.</summary>
        public static Word.XMLNode Node(Word.Document doc, string name)
        {
            // Document order, so the first match wins; a null return makes Select throw on
            // node.Range.
            foreach (Word.XMLNode n in doc.XMLNodes)
                if (n.BaseName == name) return n;
            return null;
        }

        /// <summary>
        /// Searches all descendants by control name and returns the first match; no match throws
        /// from the [0] index, and a match of another type throws from the cast.
        /// </summary>
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        /// <summary>The first control of type T under root.</summary>
        public static T Find<T>(Control root) where T : Control
        {
            // Depth-first and pre-order: a child that is a T is returned before its own children
            // are searched, and root itself is never tested.
            foreach (Control c in root.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null) return found;
            }
            return null;
        }

        public static void Click(Control c)
        {
            // OnClick is protected, so it is reached by reflection; it raises Click for any
            // Control, not only buttons.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        public static void Click(Control root, string groupBox)
        {
            // The group's add/remove button toggles the element the group stands for: in the
            // tests, one click on titleGroup removes TitleFormat and the next adds it back.
            Click(Find<ExpandableGroupBox>(root, groupBox).addRemoveButton);
        }

        /// <summary>Runs action while a timer (ticking in the modal loop) hands the modal dialog it opens to answer.</summary>
        public static void AnswerDialog(Action<Form> answer, Action action)
        {
            // Set from the timer callback and rethrown after the action returns, because an
            // exception thrown inside the tick would surface in the dialog's loop instead.
            Exception failed = null;
            Timer timer = new Timer();
            timer.Interval = 50;
            // A WinForms timer ticks on the UI thread, so it fires while ShowDialog pumps messages
            // inside action.
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        // Stopped on the first modal form found, so answer runs once even if it
                        // takes longer than the interval.
                        timer.Stop();
                        try
                        {
                            answer(f);
                        }
                        catch (Exception e)
                        {
                            failed = e;
                            // Cancelling closes the dialog, so ShowDialog returns and action can
                            // finish instead of waiting forever.
                            f.DialogResult = DialogResult.Cancel;
                        }
                        return;
                    }
            };
            // If no modal form ever appears, the timer ticks harmlessly until finally stops it.
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            // The original exception is kept as the inner exception.
            if (failed != null) throw new Exception("Answering the dialog failed", failed);
        }

        /// <summary>Runs job while a timer clicks, in each modal box that comes up, the first
        /// button whose text is one of answers.</summary>
        public static void Answering(string[] answers, Action job)
        {
            // Unlike AnswerDialog, the timer keeps running, so each box that comes up in turn gets
            // answered; using disposes it even when job throws.
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form.Modal)
                            foreach (Control c in form.Controls)
                                if (c is Button && Array.IndexOf(answers, c.Text.Replace("&", "")) >= 0)
                                {
                                    ((Button)c).PerformClick();
                                    // One click per tick, then the next box is looked for on a
                                    // later tick.
                                    return;
                                }
                };
                timer.Start();
                job();
            }
        }

        /// <summary>
        /// Logs in to a server store (stand-in) older than 2420, whose section codes are AMP's
        /// built-in written forms. The store stays for the later tests, which find the add-in
        /// still logged in.
        /// </summary>
        public static void LogIn()
        {
            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            // The server is given as the path of a data file.
            login.Server = AddInHost.Data("config-store.xml");
            // On failure the assertion message carries the dialog's LastError.
            Assert.True(login.Connect(), login.LastError);
            // The flag is static, so it stays set for every later connect in the process.
            ServerAccessConfigDialog.AnswerOkWithoutShowing = true;
            Assert.True(WordTools.DoConnect(false));
        }

        static XmlDocument load(string xml, out XmlNamespaceManager ns)
        {
            XmlDocument d = new XmlDocument();
            d.LoadXml(xml);
            // The manager must share the document's NameTable for XPath to resolve the w prefix.
            ns = new XmlNamespaceManager(d.NameTable);
            ns.AddNamespace("w", W);
            return d;
        }

        /// <summary>The names of the AMP elements directly inside the first element named parent, space-separated.</summary>
        public static string Children(Word.Document doc, string parent)
        {
            XmlNamespaceManager ns;
            XmlDocument d = load(doc.WordOpenXML, out ns);
            // The name is put straight into the XPath literal, so it must not contain an
            // apostrophe.
            XmlElement p = (XmlElement)d.SelectSingleNode("//w:customXml[@w:element='" + parent + "']", ns);
            // null when the parent is absent, and "" when it has no AMP children.
            if (p == null) return null;
            StringBuilder names = new StringBuilder();
            // Takes every customXml descendant, then keeps only those whose nearest customXml
            // ancestor is p.
            foreach (XmlElement c in p.SelectNodes(".//w:customXml", ns))
            {
                XmlNode up = c.ParentNode;
                while (up.LocalName != "customXml") up = up.ParentNode;
                if (up == p) names.Append(names.Length > 0 ? " " : "").Append(c.GetAttribute("element", W));
            }
            return names.ToString();
        }

        /// <summary>The attribute on the first element of that name in the document's WordOpenXML; null when absent.</summary>
        public static string Attr(Word.Document doc, string element, string name)
        {
            XmlNamespaceManager ns;
            XmlDocument d = load(doc.WordOpenXML, out ns);
            // The attribute sits in the element's customXmlPr; only the first element of that name
            // in document order is read.
            XmlElement a = (XmlElement)d.SelectSingleNode("//w:customXml[@w:element='" + element + "']/w:customXmlPr/w:attr[@w:name='" + name + "']", ns);
            // An attr with no val attribute gives "" rather than null.
            return a == null ? null : a.GetAttribute("val", W);
        }

        /// <summary>
        /// Compiles the document and renders the CDA with it, as the ribbon's preview does; the
        /// text of each rendered paragraph on a line, "#" in front of a list paragraph.
        /// </summary>
        public static string Preview(Word.Document doc, string cda)
        {
            EvnoRexPublish.EvnoRexPublish engine = new EvnoRexPublish.EvnoRexPublish();
            byte[] template = engine.CompileAMPTemplate(doc.WordOpenXML, null, "1.0.0.0");
            // The CDA is passed as UTF-8 bytes, and the rendered bytes are read back as UTF-8
            // WordprocessingML.
            byte[] result = engine.Render(Encoding.UTF8.GetBytes(cda), template, null);
            XmlNamespaceManager ns;
            XmlDocument d = load(Encoding.UTF8.GetString(result), out ns);
            StringBuilder text = new StringBuilder();
            // Paragraphs inside tables are included too, each as its own line.
            foreach (XmlNode p in d.SelectNodes("//w:body//w:p", ns))
            {
                // A paragraph with numbering properties is a list paragraph, so a numbered "Rest"
                // becomes "#Rest\n".
                if (p.SelectSingleNode("w:pPr/w:numPr", ns) != null) text.Append('#');
                // Run texts are joined with no separator, so a word split over several runs reads
                // whole.
                foreach (XmlNode t in p.SelectNodes(".//w:t", ns)) text.Append(t.InnerText);
                text.Append('\n');
            }
            return text.ToString();
        }

        public static string Cda()
        {
            return File.ReadAllText(AddInHost.Data("config-cda.xml"));
        }
    }

    /// <summary>
    /// The Section panel: title and body, filters, table layout, list format and the advanced
    /// settings dialog.
    /// </summary>
    [Collection("AddIn")]
    public class SectionConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh host that Dispose
        /// closes.
        /// </summary>
        private readonly AddInHost host_ = new AddInHost();

        public void Dispose()
        {
            host_.Dispose();
        }

        static SectionConfig panel(AddInHost host, Word.Document doc)
        {
            // The cursor goes into the title, which lies inside the Section, so the pane shows the
            // Section panel.
            return ConfigPanels.Select<SectionConfig>(host, ConfigPanels.Node(doc, "TitleFormat"));
        }

        [Fact]
        public void TitleAndBodyFormatsAreRemovedAndAddedBackWithDefaultTextAndConditionals()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);
            // The cursor is in the title: its group is highlighted.
            Assert.Equal(System.Drawing.SystemColors.Info, ConfigPanels.Find<ExpandableGroupBox>(config, "titleGroup").BackColor);

            // The first clicks remove TitleFormat and BodyFormat, leaving the Section with no AMP
            // children.
            ConfigPanels.Click(config, "titleGroup");
            ConfigPanels.Click(config, "bodyGroup");
            Assert.Equal("", ConfigPanels.Children(doc, "Section"));
            Assert.False(ConfigPanels.Find<TextBox>(config, "defaultSectionBox").Enabled);

            // The second clicks add both back, in title-then-body order whatever order they are
            // clicked in.
            ConfigPanels.Click(config, "titleGroup");
            ConfigPanels.Click(config, "bodyGroup");
            ConfigPanels.Find<TextBox>(config, "defaultBodyBox").Text = "Not recorded.";
            // The title's post-conditional box writes the attribute postTextConditional on
            // TitleFormat.
            ConfigPanels.Find<CheckBox>(config, "postTitleConditionaBox").Checked = true;

            Assert.Equal("TitleFormat BodyFormat", ConfigPanels.Children(doc, "Section"));
            Assert.Equal("Not recorded.", ConfigPanels.Attr(doc, "BodyFormat", "defaultText"));
            Assert.Equal("true", ConfigPanels.Attr(doc, "TitleFormat", "postTextConditional"));
            // A body default text leaves no room for conditional text around the body.
            Assert.False(ConfigPanels.Find<CheckBox>(config, "preBodyConditionaBox").Enabled);

            string cda = ConfigPanels.Cda();
            Assert.Contains("HISTORY\nMild cough.\n", ConfigPanels.Preview(doc, cda));
            // Removing the section's paragraph and table leaves an empty body, so the default text
            // appears instead; if this literal no longer matches the data file exactly, Replace
            // changes nothing and the next assertion fails.
            string empty = cda.Replace("<paragraph><content>Mild cough.</content></paragraph><table><tbody><tr><td><content>Temp</content></td><td><content>37.2</content></td></tr></tbody></table>", "");
            Assert.Contains("HISTORY\nNot recorded.\n", ConfigPanels.Preview(doc, empty));
        }

        [Fact]
        public void FiltersArePickedAsCodesAddedAsTextReorderedAndOneDeleted()
        {
            AddInHost host = host_;
            // Logged in first, so the code picker later in the test has codes to offer.
            ConfigPanels.LogIn();
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);
            ListBox list = ConfigPanels.Find<ListBox>(config, "filterList");

            // The text filter HISTORY gets a second one, typed over the "Title" placeholder.
            ConfigPanels.Click(ConfigPanels.Find<Button>(config, "addButton"));
            // Clicking add puts an edit box inside the list as its first child control, with the
            // "Title" placeholder.
            TextBox edit = (TextBox)list.Controls[0];
            edit.Text = "PLAN";
            // Enter on key-up commits the edit; the new entry is stored first in the attribute,
            // ahead of HISTORY.
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit, new object[] { new KeyEventArgs(Keys.Enter) });
            Assert.Equal("PLANÏHISTORY", ConfigPanels.Attr(doc, "Section", "filter"));
            // The title placeholder text lists the filters in their stored order.
            Assert.Equal("Title of PLAN; HISTORY", ConfigPanels.Node(doc, "TitleFormat").Text);

            // An entry whose text is cleared goes when Enter is pressed.
            ConfigPanels.Click(ConfigPanels.Find<Button>(config, "addButton"));
            // The add click opens a new entry in the same edit box; with its text cleared, Enter
            // drops it, so the count stays 2 and the attribute is unchanged.
            edit.Text = "";
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit, new object[] { new KeyEventArgs(Keys.Enter) });
            Assert.Equal(2, list.Items.Count);
            Assert.Equal("PLANÏHISTORY", ConfigPanels.Attr(doc, "Section", "filter"));

            // The user clicks the first entry, taking the focus from the edit box.
            list.Focus();
            list.SelectedIndex = 0;
            // Moving entry 0 down swaps the order to HISTORY then PLAN, and the selection follows
            // PLAN to index 1.
            ConfigPanels.Click(ConfigPanels.Find<Button>(config, "downButton"));
            Assert.Equal("HISTORYÏPLAN", ConfigPanels.Attr(doc, "Section", "filter"));
            // Remove acts on the selection, which is now PLAN, so only HISTORY is left.
            ConfigPanels.Click(ConfigPanels.Find<Button>(config, "removeButton"));
            Assert.Equal("HISTORY", ConfigPanels.Attr(doc, "Section", "filter"));

            string preview = ConfigPanels.Preview(doc, ConfigPanels.Cda());
            Assert.Contains("HISTORY\nMild cough.\n", preview);
            Assert.DoesNotContain("PLAN", preview);

            // Filters as codes: the HISTORY text goes, two codes come from the picker.
            ConfigPanels.Find<CheckBox>(config, "filterTypeCheckbox").Checked = true;
            // Switching to codes only sets filterIsCode; the HISTORY entry stays until it is
            // removed next.
            Assert.Equal("true", ConfigPanels.Attr(doc, "Section", "filterIsCode"));
            list.SelectedIndex = 0;
            ConfigPanels.Click(ConfigPanels.Find<Button>(config, "removeButton"));
            // Clicking add in code mode opens the picker as a modal dialog, which AnswerDialog
            // reaches through its timer.
            ConfigPanels.AnswerDialog(f =>
            {
                SectionSelector picker = ConfigPanels.Find<SectionSelector>(f);
                // setChecks takes codes separated by spaces.
                picker.setChecks("10154-3 18776-5");
                ConfigPanels.Click(ConfigPanels.Find<Button>(f, "okButton"));
            }, () => ConfigPanels.Click(ConfigPanels.Find<Button>(config, "addButton")));

            // The stored order is the reverse of the order the codes were checked in.
            Assert.Equal("18776-5Ï10154-3", ConfigPanels.Attr(doc, "Section", "filter"));
            // In code mode a list item reads as code, " : ", then the name from the store.
            Assert.Equal("18776-5 : Plan of care", list.Items[0]);
            Assert.Equal("Title of Plan of care; Chief complaint", ConfigPanels.Node(doc, "TitleFormat").Text);
        }

        [Fact]
        public void TableTypeAndColumnsAreSet()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);
            // The table settings are a child control of the Section panel.
            TableConfig table = ConfigPanels.Find<TableConfig>(config, "tableConfig1");

            // Expanding the table group adds a TableFormat element after BodyFormat.
            ConfigPanels.Click(table, "expandableGroupBox1");
            Assert.Equal("TitleFormat BodyFormat TableFormat", ConfigPanels.Children(doc, "Section"));
            ConfigPanels.Find<ComboBox>(table, "formatCombo").SelectedItem = WordTools.VAL_TABLEFORMATTYPE_SPACE_DISP;
            // Each click on add appends one column row to the grid, below the existing first row.
            ConfigPanels.Click(ConfigPanels.Find<Button>(table, "addButton"));
            DataGridView grid = ConfigPanels.Find<DataGridView>(table, "dataGridView1");
            // Cell 1 is the width and cell 2 the alignment of the second column.
            grid.Rows[1].Cells[1].Value = "12";
            grid.Rows[1].Cells[2].Value = "R";

            Assert.Equal("space", ConfigPanels.Attr(doc, "TableFormat", "type"));
            // Rows are joined by "#" and fields by ";"; the first row "20;L;1" is untouched, and
            // the new row keeps 1 as its third field.
            Assert.Equal("20;L;1#12;R;1", ConfigPanels.Attr(doc, "TableFormat", "configuration"));
            // The CDA table comes out as plain text in the configured columns.
            Assert.Contains("\n  Temp                       37.2  \n", ConfigPanels.Preview(doc, ConfigPanels.Cda()));

            // A cell after one that spans two columns takes the third column's width and alignment.
            ConfigPanels.Click(ConfigPanels.Find<Button>(table, "addButton"));
            // A third column, width 8 and right-aligned, is added.
            grid.Rows[2].Cells[1].Value = "8";
            grid.Rows[2].Cells[2].Value = "R";
            // The first row gains a third cell, and a new row has "Pulse" spanning the first two
            // columns with "72" in the third.
            string spanned = ConfigPanels.Cda().Replace("<td><content>37.2</content></td></tr>", "<td><content>37.2</content></td><td><content>C</content></td></tr>" +
                "<tr><td colspan='2'><content>Pulse</content></td><td><content>72</content></td></tr>");
            Assert.Contains("\n  Pulse                                 72  \n", ConfigPanels.Preview(doc, spanned));
        }

        [Fact]
        public void ListFormatIsAddedAfterTheBodyAndNumbersTheListItems()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);

            // Checking the box adds EnumerationFormat after BodyFormat.
            ConfigPanels.Find<CheckBox>(config, "enumerationBox").Checked = true;

            Assert.Equal("TitleFormat BodyFormat EnumerationFormat", ConfigPanels.Children(doc, "Section"));
            // HISTORY becomes X first, then PLAN becomes HISTORY, so the section filtered on
            // HISTORY renders the CDA's former PLAN section; in the other order, both would end up
            // as X.
            Assert.Contains("#Rest\n#Fluids\n", ConfigPanels.Preview(doc, ConfigPanels.Cda().Replace("HISTORY", "X").Replace("PLAN", "HISTORY")));

            // Unchecking removes the element again.
            ConfigPanels.Find<CheckBox>(config, "enumerationBox").Checked = false;
            Assert.Equal("TitleFormat BodyFormat", ConfigPanels.Children(doc, "Section"));
        }

        [Fact]
        public void AdvancedSettingsOkWritesSpacingAndCustomNumbering()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);

            // The advanced settings dialog is modal and is opened by the plain-text button in the
            // action.
            ConfigPanels.AnswerDialog(f =>
            {
                ConfigPanels.Find<RadioButton>(f, "useLocalSettingsBox").Checked = true;
                ConfigPanels.Find<TextBox>(f, "customNumberingSuffix").Text = ")";
                ConfigPanels.Find<ComboBox>(f, "paraListBox").SelectedItem = "3";
                ConfigPanels.Find<ComboBox>(f, "itemSpacingNumBox").SelectedItem = "2";
                ConfigPanels.Click(ConfigPanels.Find<Button>(f, "okButton"));
            }, () => ConfigPanels.Click(ConfigPanels.Find<Button>(config, "plainTextButton")));

            Assert.Equal("true", ConfigPanels.Attr(doc, "Section", "uselocalPlainTextSettings"));
            Assert.Equal("true", ConfigPanels.Attr(doc, "Section", "customNumbering"));
            Assert.Equal(")", ConfigPanels.Attr(doc, "Section", "customNumberingSuffix"));
            Assert.Equal("3", ConfigPanels.Attr(doc, "Section", "paragraphListSpacing"));
            // The paragraph-to-paragraph box is left untouched and is written as "-".
            Assert.Equal("-", ConfigPanels.Attr(doc, "Section", "paragraphParagraphSpacing"));
            Assert.Equal("2", ConfigPanels.Attr(doc, "Section", "itemSpacing"));
            // The same swap as in the list test brings the CDA's list under the HISTORY filter, so
            // its numbered items show the ")" suffix.
            string preview = ConfigPanels.Preview(doc, ConfigPanels.Cda().Replace("HISTORY", "X").Replace("PLAN", "HISTORY"));
            Assert.Contains("1)", preview);
        }

        [Fact]
        public void SwitchingBetweenCodesAndTextKeepsTheEntriesAndRetitlesTheSection()
        {
            AddInHost host = host_;
            ConfigPanels.LogIn();
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);
            ListBox list = ConfigPanels.Find<ListBox>(config, "filterList");
            CheckBox isCode = ConfigPanels.Find<CheckBox>(config, "filterTypeCheckbox");

            // Switching to codes keeps the typed entry as a code.
            isCode.Checked = true;
            Assert.Equal("true", ConfigPanels.Attr(doc, "Section", "filterIsCode"));
            Assert.Equal("HISTORY", ConfigPanels.Attr(doc, "Section", "filter"));
            // Shown as the code, " : ", and the name text the panel has for it.
            Assert.Equal("HISTORY : ????", list.Items[0]);
            Assert.Equal("Title of ????", ConfigPanels.Node(doc, "TitleFormat").Text);

            // Switching back keeps the entry, the list shows the bare text again, and the body
            // placeholder uses it.
            isCode.Checked = false;
            Assert.Equal("false", ConfigPanels.Attr(doc, "Section", "filterIsCode"));
            Assert.Equal("HISTORY", list.Items[0]);
            Assert.Equal("Content of HISTORY", ConfigPanels.Node(doc, "BodyFormat").Text);
        }

        [Fact]
        public void NewFiltersGoOnTopAndTheMoveButtonsFollowTheSelection()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);
            ListBox list = ConfigPanels.Find<ListBox>(config, "filterList");
            Button up = ConfigPanels.Find<Button>(config, "upButton");
            Button down = ConfigPanels.Find<Button>(config, "downButton");
            // With no entry selected, both move buttons start disabled.
            Assert.False(up.Enabled || down.Enabled);

            // The new entry takes the "Title" placeholder, goes on top and is selected, so only
            // down is enabled.
            ConfigPanels.Click(ConfigPanels.Find<Button>(config, "addButton"));
            Assert.Equal("TitleÏHISTORY", ConfigPanels.Attr(doc, "Section", "filter"));
            Assert.Equal(0, list.SelectedIndex);
            Assert.False(up.Enabled);
            Assert.True(down.Enabled);

            // Selecting the last of the two entries enables up and disables down.
            list.SelectedIndex = 1;
            Assert.True(up.Enabled);
            Assert.False(down.Enabled);
        }

        [Fact]
        public void TheFilterDelimiterCannotBeTypedIntoAFilter()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            SectionConfig config = panel(host, doc);
            ListBox list = ConfigPanels.Find<ListBox>(config, "filterList");
            list.SelectedIndex = 0;
            // F2 on the selected entry opens the edit box on it.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new KeyEventArgs(Keys.F2) });
            TextBox edit = (TextBox)list.Controls[0];

            // The delimiter is the character that joins entries in the filter attribute, so typing
            // it would split one entry into two.
            KeyPressEventArgs delimiter = new KeyPressEventArgs(WordTools.FILTER_DELIMITER);
            KeyPressEventArgs letter = new KeyPressEventArgs('x');
            // Raising OnKeyPress only runs the handlers and inserts no text, so Text still shows
            // the entry's original value.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit, new object[] { delimiter });
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit, new object[] { letter });

            Assert.True(delimiter.Handled);
            Assert.False(letter.Handled);
            Assert.Equal("HISTORY", edit.Text);
        }

        /// <summary>Starts the add-in and opens the template with a SubSection at the Section's end.</summary>
        static Word.Document OpenWithSubSection(AddInHost host)
        {
            host.AddIn.Start(host.Word);
            // A SubSection holding a TitleFormat with the text "Sub", both in the AMP namespace.
            string sub = "<w:customXml w:uri=\"" + WordTools.AMP_NAMESPACE + "\" w:element=\"SubSection\">"
                + "<w:customXml w:uri=\"" + WordTools.AMP_NAMESPACE + "\" w:element=\"TitleFormat\"><w:p><w:r><w:t>Sub</w:t></w:r></w:p></w:customXml></w:customXml>";
            string template = File.ReadAllText(AddInHost.Data("config-template.xml"));
            // The "End." paragraph must exist in the template; if it does not, IndexOf gives -1
            // and Substring throws.
            int end = template.IndexOf("<w:p><w:r><w:t xml:space=\"preserve\">End.</w:t>");
            // The insert goes just before the closing tag that precedes "End.", which in the
            // template closes the Section, so the SubSection becomes the Section's last child.
            return host.Open(template.Substring(0, end - "</w:customXml>".Length) + sub + template.Substring(end - "</w:customXml>".Length));
        }

        [Fact]
        public void TableFormatAddedInASectionWithASubSectionLeavesThePanelOnTheSection()
        {
            AddInHost host = host_;
            Word.Document doc = OpenWithSubSection(host);
            SectionConfig config = panel(host, doc);

            // Adding the table while a SubSection follows the body: TableFormat goes before the
            // SubSection.
            ConfigPanels.Click(ConfigPanels.Find<TableConfig>(config, "tableConfig1"), "expandableGroupBox1");
            // Lets queued selection handling run, so a change of panel would show before the
            // check.
            Application.DoEvents();

            Assert.Equal("TitleFormat BodyFormat TableFormat SubSection", ConfigPanels.Children(doc, "Section"));
            // The panel must still be bound to the Section, not the SubSection.
            Assert.Equal("Section", config.Node.BaseName);
        }

        [Fact]
        public void SubSectionsAsParagraphsReachEverySubSectionAndGateTheSameLineOption()
        {
            AddInHost host = host_;
            Word.Document doc = OpenWithSubSection(host);
            SectionConfig config = panel(host, doc);
            CheckBox asParagraph = ConfigPanels.Find<CheckBox>(config, "subSectionAsParagraphBox");
            CheckBox sameLine = ConfigPanels.Find<CheckBox>(config, "subSameLineBox");
            // Same-line is gated by the as-paragraph box and starts disabled.
            Assert.False(sameLine.Enabled);

            // Setting as-paragraph on the Section writes it onto every SubSection too.
            asParagraph.Checked = true;
            sameLine.Checked = true;
            Assert.Equal("true", ConfigPanels.Attr(doc, "Section", "childSectionAsParagraph"));
            Assert.Equal("true", ConfigPanels.Attr(doc, "SubSection", "childSectionAsParagraph"));
            Assert.Equal("true", ConfigPanels.Attr(doc, "Section", "startSubsectionsOnSameLineAsTitle"));

            // Clearing it clears every SubSection, resets the same-line attribute to false and
            // disables its box again.
            asParagraph.Checked = false;
            Assert.Equal("false", ConfigPanels.Attr(doc, "SubSection", "childSectionAsParagraph"));
            Assert.Equal("false", ConfigPanels.Attr(doc, "Section", "startSubsectionsOnSameLineAsTitle"));
            Assert.False(sameLine.Enabled);
        }
    }
}
