/*
 * Drives the Configuration task pane end to end. Each test builds a WordML body from the E, R, P
 * and F helpers, opens it in Word with the add-in started, moves the selection into an element and
 * takes the single panel the pane then shows. It changes that panel's controls and reads the
 * result back from the document's WordOpenXML. open must run before select and attr, since both
 * work on doc_, and attr parses the XML afresh on each call, so it sees what the panel has just
 * written. Some tests also compile the document with EvnoRexPublish and render a small CDA to
 * check that the configured elements produce output.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AMP.TaskPanel.Config;
using AMP.TaskPanel.Config.Elements;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The Configuration pane: the cursor is put in an AMP element in Word, the pane shows that
    /// element's panel, a control is changed, and the attribute is read back from the document.
    /// </summary>
    [Collection("AddIn")]
    public class ConfigurationPaneTests : IDisposable
    {
        /// <summary>
        /// WordprocessingML namespace; the w:val attributes inside w:customXmlPr are in it, so both
        /// the XPath prefix and GetAttribute need it.
        /// </summary>
        const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>
        /// One host per test instance, with its own temporary user folder.
        /// </summary>
        private readonly AddInHost host_ = new AddInHost();
        /// <summary>
        /// Set by open and read by select and attr; null until open runs.
        /// </summary>
        private Word.Document doc_;

        public ConfigurationPaneTests()
        {
            // The add-in is started here so each test has its Configuration pane;
            // AddInHost.Dispose stops it again.
            host_.AddIn.Start(host_.Word);
        }

        public void Dispose()
        {
            host_.Dispose();
        }

        // ---- the document ----

        private static string E(string name, string content, params string[] attrs)
        {
            // Wraps content in a w:customXml element in the AMP namespace, with the name, value
            // pairs written as its attributes.
            return AddInHost.AmpElement(name, content, attrs);
        }

        private static string R(string text)
        {
            // A single run holding the text as given, with no escaping, so callers pass plain text
            // only.
            return "<w:r><w:t>" + text + "</w:t></w:r>";
        }

        private static string P(string content)
        {
            return "<w:p>" + content + "</w:p>";
        }

        /// <summary>An element with a Format child, as the Generic library entries have it.</summary>
        private static string F(string name, string text, params string[] attrs)
        {
            // For example F("Date", "1/1/2000", "dateFormat", fmt) gives a paragraph holding Date,
            // which holds Format, which holds the run "1/1/2000".
            return P(E(name, E("Format", R(text)), attrs));
        }

        /// <summary>Opens a document with the body given; true wraps it in the AMP element.</summary>
        private void open(string body, bool amp = true)
        {
            // The AMP root starts with sectionOrdering set to template, the value the AMP options
            // test then changes to cda.
            if (amp)
                body = E("AMP", body, "sectionOrdering", "template");
            doc_ = host_.Open(AddInHost.DocumentWithBody(body));
        }

        /// <summary>Puts the cursor inside the first element of that name, or at the start.</summary>
        private Control select(string element)
        {
            // With an element, the cursor goes one position past the start of the element's range;
            // with null it goes to position 0.
            int pos = element == null ? 0 : ConfigPanels.Node(doc_, element).Range.Start + 1;
            host_.Word.Selection.SetRange(pos, pos);
            // Moving the selection makes the pane swap its content, so its one child control is
            // the panel for the element at the cursor; Single fails the test if there are none or
            // several.
            Configuration pane = (Configuration)host_.AddIn.ConfigurationPane.Control;
            return pane.Controls.Cast<Control>().Single();
        }

        private static void pump()
        {
            // About 200 ms of message processing, so forms opened or closed by a click get shown
            // or torn down before the test goes on.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>The attribute as the document now has it; null when absent.</summary>
        private string attr(string element, string name)
        {
            // Reads WordOpenXML, so the check sees the document as Word now holds it after the
            // panel's edits.
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(doc_.WordOpenXML);
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("w", W);
            // For "DocTitle/Format" the query is
            // //w:customXml[@w:element='DocTitle']/w:customXml[@w:element='Format']/w:customXmlPr/w:attr[@w:name=name];
            // only the first two path segments are used, and only the first match counts.
            XmlElement a = (XmlElement)xml.SelectSingleNode("//w:customXml[@w:element='" + element.Split('/')[0] + "']"
                + (element.Contains("/") ? "/w:customXml[@w:element='" + element.Split('/')[1] + "']" : "")
                + "/w:customXmlPr/w:attr[@w:name='" + name + "']", ns);
            return a == null ? null : a.GetAttribute("val", W);
        }

        // ---- one job per panel ----

        [Fact]
        public void OutsideAnyElementTheAmpOptionsAreEdited()
        {
            open(P(R("Report")) + F("DocTitle", "Title"));
            // With null the cursor is at position 0, inside the AMP element that wraps the body,
            // so the AMP options panel shows.
            AMPConfig panel = Assert.IsType<AMPConfig>(select(null));

            ConfigPanels.Find<CheckBox>(panel, "hideSectionsWithEmptyTitle").Checked = true;
            ConfigPanels.Find<RadioButton>(panel, "cdaRadio").Checked = true;

            Assert.Equal("true", attr("AMP", "hideSectionsWithEmptyTitle"));
            // The cda radio replaces the template value that open wrote.
            Assert.Equal("cda", attr("AMP", "sectionOrdering"));
        }

        [Fact]
        public void WithoutAmpElementTheNoAmpPanelShows()
        {
            open(P(R("Plain text")), false);
            // Without the AMP wrapper the pane shows NoAMP instead of the options.
            Assert.IsType<NoAMP>(select(null));
        }

        [Fact]
        public void DateFormatIsPickedFromTheSharedList()
        {
            open(F("Date", "1/1/2000", "dateFormat", "[M]/[D]/[Y]"));
            DateNodeConfig panel = Assert.IsType<DateNodeConfig>(select("Date"));

            ComboBox combo = ConfigPanels.Find<ComboBox>(panel, "displayCombo");
            // The combo lists display strings; getFormat maps the selected one back to its stored
            // format, proving the element's format was preselected.
            Assert.Equal("[M]/[D]/[Y]", WordTools.getDateTools().getFormat((string)combo.SelectedItem));
            // Picks whichever of the first two entries is not selected, so the assignment is a
            // real change.
            int other = combo.SelectedIndex == 0 ? 1 : 0;
            combo.SelectedIndex = other;

            Assert.Equal(WordTools.getDateTools().getFormat((string)combo.Items[other]), attr("Date", "dateFormat"));
        }

        [Fact]
        public void DateBuilderAddsANewFormatAndWritesIt()
        {
            open(F("DOB", "1/1/2000", "dateFormat", "[M]/[D]/[Y]"));
            DateNodeConfig panel = Assert.IsType<DateNodeConfig>(select("DOB"));

            // The builder is modal: it is answered with the format and OK.
            ConfigPanels.AnswerDialog(f =>
            {
                ((DateBuilder)f).FormatString = "[Y]-[M01]-[D01]";
                // Clicking OK closes the builder with the format set just above.
                ConfigPanels.Click(ConfigPanels.Find<Button>(f, "okButton"));
            }, () => ConfigPanels.Click(ConfigPanels.Find<Button>(panel, "addButton")));

            Assert.Equal("[Y]-[M01]-[D01]", attr("DOB", "dateFormat"));
            // The new format is both written to the element and added to the shared list, where it
            // shows as its display string.
            Assert.Contains(EvnoRexPublish.EvnoRexPublish.FormatCdaDate("[Y]-[M01]-[D01]"), WordTools.getDateTools().DisplayStrings.Cast<string>());
        }

        [Fact]
        public void AFormatAddedThroughOnePanelShowsInTheOthers()
        {
            // The Date panel adds its unlisted format to the shared list; the XPath panel's own
            // date selector, built before, must still find and show it.
            open(P(R("Report")) + F("Date", "2000", "dateFormat", "[Y] [D1o]")
                + F("XPath", "Value", "path", "cda:effectiveTime", "type", "date", "dateFormat", "[Y] [D1o]"));
            select("Date");
            XPathConfig panel = Assert.IsType<XPathConfig>(select("XPath"));

            // FormatCdaDate gives the display string for a format; the XPath panel's combo must
            // have that string selected.
            Assert.Equal(EvnoRexPublish.EvnoRexPublish.FormatCdaDate("[Y] [D1o]"),
                ConfigPanels.Find<ComboBox>(panel, "displayCombo").SelectedItem);
        }

        [Fact]
        public void DocTitleDefaultTextAndConditionalsGoOnItsFormat()
        {
            open(F("DocTitle", "Title"));
            FormatNodeConfig panel = Assert.IsType<FormatNodeConfig>(select("DocTitle"));
            TextBox defaultText = ConfigPanels.Find<TextBox>(panel, "defaultTextBox");
            CheckBox pre = ConfigPanels.Find<CheckBox>(panel, "preConditionalBox");

            pre.Checked = true;
            // The conditional flag is written on the Format child, not on DocTitle.
            Assert.Equal("true", attr("DocTitle/Format", "preTextConditional"));

            // A default text always writes something, so the conditionals are locked meanwhile.
            defaultText.Text = "No title";
            Assert.Equal("No title", attr("DocTitle/Format", "defaultText"));
            Assert.False(pre.Enabled);
        }

        [Fact]
        public void MtDefaultTextGoesOnItsFormat()
        {
            open(F("MT", "MT"));
            MTConfig panel = Assert.IsType<MTConfig>(select("MT"));

            ConfigPanels.Find<TextBox>(panel, "defaultTextBox").Text = "n/a";

            // As with DocTitle, the MT panel writes its default text to the Format child.
            Assert.Equal("n/a", attr("MT/Format", "defaultText"));
        }

        [Fact]
        public void CustomPropertyGroupPropertyTypeAndFormatAreWrittenAsTheSchemaDeclares()
        {
            open(F("CustomProperty", "Property", "group", "", "property", ""));
            ADTConfig panel = Assert.IsType<ADTConfig>(select("CustomProperty"));

            ConfigPanels.Find<TextBox>(panel, "groupNameBox").Text = "visit";
            // The spaces around room are trimmed before the value is written.
            ConfigPanels.Find<TextBox>(panel, "propertyBox").Text = " room ";
            ConfigPanels.Find<RadioButton>(panel, "numberButton").Checked = true;
            ConfigPanels.Find<TextBox>(panel, "numberFormatBox").Text = "0.00";

            Assert.Equal("visit", attr("CustomProperty", "group"));
            Assert.Equal("room", attr("CustomProperty", "property"));
            // The number radio writes type numeric.
            Assert.Equal("numeric", attr("CustomProperty", "type"));
            // The schema declares what the panel writes; the element has no date format, so the
            // shared date list got no empty one.
            WordTools.AddSchema();
            // AddSchema attaches the AMP schema, so Word can report violations against it; a count
            // of zero means each attribute written is one the schema allows.
            Assert.Equal(0, doc_.XMLSchemaViolations.Count);
            Assert.DoesNotContain("", WordTools.getDateTools().FormatStrings.Cast<string>());
        }

        [Fact]
        public void XPathPathTypeAndNumberFormatAreWritten()
        {
            open(F("XPath", "Value", "path", "", "type", "string"));
            XPathConfig panel = Assert.IsType<XPathConfig>(select("XPath"));

            // The trailing space is trimmed, and the path also becomes the visible text of the
            // Format child, as the checks below show.
            ConfigPanels.Find<TextBox>(panel, "pathBox").Text = "/cda:ClinicalDocument/cda:title ";
            ConfigPanels.Find<RadioButton>(panel, "numberButton").Checked = true;
            ConfigPanels.Find<TextBox>(panel, "numberFormatBox").Text = "0.00";

            Assert.Equal("/cda:ClinicalDocument/cda:title", attr("XPath", "path"));
            Assert.Equal("/cda:ClinicalDocument/cda:title", ConfigPanels.Node(doc_, "Format").Text);
            Assert.Equal("numeric", attr("XPath", "type"));
            Assert.Equal("0.00", attr("XPath", "numberFormat"));
        }

        [Fact]
        public void NumberFormatHelpShowsItsText()
        {
            open(F("XPath", "Value", "path", "cda:title", "type", "numeric"));
            XPathConfig panel = Assert.IsType<XPathConfig>(select("XPath"));
            int failures = 0;
            // Exceptions thrown in UI event handlers go to Application.ThreadException rather than
            // to the test, so they are counted here.
            System.Threading.ThreadExceptionEventHandler count = delegate { failures++; };
            Application.ThreadException += count;
            try
            {
                ConfigPanels.Click(ConfigPanels.Find<Button>(panel, "helpButton"));
                pump();
                // The help opens as a form of its own; Single requires exactly one open.
                DateFormatHelp help = Application.OpenForms.OfType<DateFormatHelp>().Single();
                Assert.Contains("numeric", help.Controls.OfType<RichTextBox>().Single().Text);
                // Laying out the help text must not fail (Mono's RichTextBox can, on some RTF).
                Assert.Equal(0, failures);
                help.Close();
                pump();
            }
            finally
            {
                // Unhooked in finally so the counter never outlives this test.
                Application.ThreadException -= count;
            }
        }

        [Fact]
        public void XPathCheckRefusesABadPath()
        {
            // The path "count(" is an unclosed function call, so it cannot be compiled as XPath.
            open(F("XPath", "Value", "path", "count(", "type", "string"));
            XPathConfig panel = Assert.IsType<XPathConfig>(select("XPath"));

            // Selecting the element runs the check at once.
            Assert.NotEqual("", ConfigPanels.Find<RichTextBox>(panel, "errorLabel").Text);
        }

        [Fact]
        public void ConditionalPathIsWrittenAndQuotesAreRefused()
        {
            open(P(R("Report")) + P(E("Conditional", R("Conditional text"), "path", "")));
            ConditionalConfig panel = Assert.IsType<ConditionalConfig>(select("Conditional"));
            TextBox path = ConfigPanels.Find<TextBox>(panel, "pathBox");

            // Single quotes are accepted and written as typed.
            path.Text = "cda:title='x'";
            Assert.Equal("cda:title='x'", attr("Conditional", "path"));

            // A double quote is refused when the element is shown again.
            path.Text = "cda:title=\"x\"";
            // Moving out and back in makes the panel show the element again and check the stored
            // path.
            select(null);
            select("Conditional");
            Assert.Equal("the \" is not supported for XPath", ConfigPanels.Find<RichTextBox>(panel, "errorLabel").Text);
        }

        [Fact]
        public void AConditionalInsideAnotherInAConditionBlockRenders()
        {
            string title = "/cda:ClinicalDocument/cda:title";
            // Both conditionals test the title, which the CDA below has, so the inner text and the
            // text after the inner element must both render.
            open(E("ConditionBlock", P(R("Vitals: ") + E("Conditional", R("outer ") + E("Conditional", R("inner"), "path", title) + R(" tail"), "path", title))));
            EvnoRexPublish.EvnoRexPublish engine = new EvnoRexPublish.EvnoRexPublish();
            // Compiles the document's WordOpenXML into a template and renders it against the CDA
            // bytes; the output is WordML text, searched for the expected runs.
            byte[] template = engine.CompileAMPTemplate(doc_.WordOpenXML, null, "test");
            string rendered = System.Text.Encoding.UTF8.GetString(engine.Render(System.Text.Encoding.UTF8.GetBytes(
                "<ClinicalDocument xmlns='urn:hl7-org:v3'><title>Consultation Note</title></ClinicalDocument>"), template, null));
            Assert.Contains("<w:t>inner</w:t>", rendered);
            Assert.Contains("<w:t> tail</w:t>", rendered);
        }

        [Fact]
        public void EachGenericElementInsertsShowsItsPanelAndRendersOnceConfigured()
        {
            // names and panels are parallel arrays: entry i pairs an element with the panel type
            // expected for it.
            string[] names = { "Section", "Date", "DOB", "DocTitle", "MRN", "MT", "CustomProperty", "XPath",
                "RelatedEntity", "Author", "Patient", "Conditional", "ConditionBlock" };
            Type[] panels = { typeof(SectionConfig), typeof(DateNodeConfig), typeof(DateNodeConfig), typeof(FormatNodeConfig),
                typeof(FormatNodeConfig), typeof(MTConfig), typeof(ADTConfig), typeof(XPathConfig), typeof(ProviderConfig),
                typeof(AddressConfig), typeof(AddressConfig), typeof(ConditionalConfig), typeof(ConditionBlockConfig) };
            string body = "";
            for (int i = 0; i < names.Length; i++)
                body += P(R((char)('a' + i) + ": "));
            open(body);

            // Inserted from the built-in library as its pane does, each at the end of its own
            // paragraph ("a: " is 3 characters and a paragraph end), from the last one up.
            for (int i = names.Length - 1; i >= 0; i--)
            {
                // Each paragraph is 4 characters, so paragraph i starts at 4*i and its text ends
                // at 4*i+3; for i = 2 that is 11. Going from the last paragraph up keeps earlier
                // positions unmoved by the insertions.
                host_.Word.Selection.SetRange(4 * i + 3, 4 * i + 3);
                // Takes the element's WordML from the Generic entries of the built-in library and
                // inserts it at the cursor.
                WordTools.InsertXML(WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_GENERIC, names[i]).WordML, true);
            }
            for (int i = 0; i < names.Length; i++)
            {
                Control panel = select(names[i]);
                Assert.IsType(panels[i], panel);
                // These two panels need a path to render anything; both get the patient id
                // extension.
                if (panel is XPathConfig || panel is ConditionalConfig)
                    ConfigPanels.Find<TextBox>(panel, "pathBox").Text = "/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:id/@extension";
            }

            EvnoRexPublish.EvnoRexPublish engine = new EvnoRexPublish.EvnoRexPublish();
            byte[] template = engine.CompileAMPTemplate(doc_.WordOpenXML, null, "test");
            string rendered = System.Text.Encoding.UTF8.GetString(engine.Render(System.Text.Encoding.UTF8.GetBytes(
                "<ClinicalDocument xmlns='urn:hl7-org:v3'><title>Consultation Note</title><recordTarget><patientRole>" +
                "<id extension='12345'/></patientRole></recordTarget></ClinicalDocument>"), template, null));
            // The title, the id 12345 reached by the paths, and the Conditional's text must all
            // appear, the last because its path now finds a value.
            Assert.Contains("Consultation Note", rendered);
            Assert.Contains("12345", rendered);
            Assert.Contains("Conditional text", rendered);
        }
    }
}
