/*
 * Builds small AMP documents in a fresh Word host, runs the error checker, and reads the results
 * from the checker's counts and from the error pane's grid and label. xUnit creates a new instance
 * per test, so each test gets its own AddInHost, started in the constructor and torn down in
 * Dispose. Classes in the "AddIn" collection run one after another, never in parallel. E, P and
 * Section compose the body XML, and open wraps it in an AMP root carrying a sectionOrdering
 * attribute. Most tests call the checker directly through check(). The pane tests instead wait for
 * the add-in's own check and poll with AddInHost.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AMP.DocumentModel;
using AMP.TaskPanel.Error;
using SyteLio.ServerAccess;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The error checker (ErrorThread) and its pane (ErrorControl) on AMP documents written here:
    /// one test per rule family, and the pane's job from the add-in's own start.
    /// </summary>
    [Collection("AddIn")]
    public class ErrorCheckerTests : IDisposable
    {
        /// <summary>
        /// Only the schema test uses this, to make sure a row never shows the namespace in the
        /// "{namespace}" form.
        /// </summary>
        const string AMP_NS = "http://www.welrevan.com/AMP.xsd";

        private readonly AddInHost host_ = new AddInHost();

        public ErrorCheckerTests()
        {
            // The add-in is started before any document is opened. The pane tests depend on this,
            // because there the opening of the document is what requests a check.
            host_.AddIn.Start(host_.Word);
        }

        public void Dispose()
        {
            host_.Dispose();
        }

        // ---- documents ----

        /// <summary>An AMP element; attrs are name=value pairs.</summary>
        private static string E(string name, string content, params string[] attrs)
        {
            return AddInHost.AmpElement(name, content, attrs);
        }

        private static string P(string text)
        {
            // The text goes in unescaped, so callers must pass text that is already valid XML
            // content.
            return "<w:p><w:r><w:t>" + text + "</w:t></w:r></w:p>";
        }

        /// <summary>A section with a title, so that it breaks no rule by itself.</summary>
        private static string Section(string content, params string[] attrs)
        {
            // TitleFormat comes first and the caller's content follows it inside the same Section.
            return E("Section", E("TitleFormat", P("Title")) + content, attrs);
        }

        private Word.Document open(string ampContent, string ordering = "template")
        {
            // The body is an AMP element holding a "Report" paragraph and then the caller's
            // content. Ordering defaults to "template"; the grouping test passes "grouping".
            return host_.Open(AddInHost.DocumentWithBody(
                E("AMP", P("Report") + ampContent, "sectionOrdering", ordering)));
        }

        // ---- running the checker ----

        /// <summary>One run of the checker on this thread. A run that fails reports the
        /// exception in a message box, which the guard closes so the test fails instead of
        /// waiting.</summary>
        private ErrorThread check()
        {
            // A new checker per call, so ErrorCount and WarningCount belong to this run alone.
            ErrorThread checker = new ErrorThread();
            using (Timer guard = new Timer())
            {
                // A Windows Forms timer ticks only through this thread's message loop. DoWork
                // blocks the thread, but a modal message box runs its own loop, so the tick still
                // fires about every 500 ms and closes the box.
                guard.Interval = 500;
                guard.Tick += delegate
                {
                    // The modal forms are copied to a list first, because closing a form removes
                    // it from Application.OpenForms while it is being enumerated.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        form.Close();
                };
                guard.Start();
                // DoWork runs synchronously on the test thread rather than on the checker's own
                // thread, so the results can be read as soon as it returns.
                checker.DoWork();
            }
            // The using block has already disposed the guard by this point, so it cannot close
            // dialogs opened later in the test.
            return checker;
        }

        private DataGridView grid()
        {
            // Single() fails the test unless the pane holds exactly one grid.
            return host_.AddIn.getErrorControl().Controls.OfType<DataGridView>().Single();
        }

        private string label()
        {
            return host_.AddIn.getErrorControl().Controls.OfType<Label>().Single().Text;
        }

        /// <summary>The messages of the pane's rows.</summary>
        private List<string> rows()
        {
            // Column 1 holds the message text; the rows come back in grid order.
            return grid().Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToList();
        }

        // ---- the rule families ----

        [Fact]
        public void EmptyNameAndAddressAreErrors()
        {
            // Name and Address hold only a paragraph, with no child elements, and each gives one
            // error. The extra titled, unfiltered Section keeps the section rules quiet.
            open(E("Patient", E("Name", P("nobody")) + E("Address", P("nowhere"))) + Section(""));
            ErrorThread checker = check();

            Assert.Equal(2, checker.ErrorCount);
            Assert.Equal(0, checker.WarningCount);
            // The expected rows follow document order: Name first, then Address.
            Assert.Equal(new[] { "No subelements defined for Name", "No subelements defined for Address" }, rows());
            Assert.Equal("Found 2 errors and 0 potential problems", label());
        }

        [Fact]
        public void XPathsMissingQuotedOrIllegalAreErrors()
        {
            // There are four elements. The first XPath has no path. The Conditional's path holds
            // &quot;, which the XML parser turns into a literal quote character. The third path,
            // "a[", fails to parse. The fourth, "a/b", is legal, so only three errors result.
            open(Section(E("XPath", P("a")) + E("Conditional", P("b"), "path", "a=&quot;x&quot;")
                + E("XPath", P("c"), "path", "a[") + E("XPath", P("d"), "path", "a/b")));
            ErrorThread checker = check();

            Assert.Equal(3, checker.ErrorCount);
            List<string> messages = rows();
            Assert.Equal("XPath is not defined", messages[0]);
            Assert.Equal("the \" is not supported for XPath.", messages[1]);
            // Only the prefix is checked; the rest of the message is not fixed by this test.
            Assert.StartsWith("XPath illegal:", messages[2]);
        }

        [Fact]
        public void SectionWithContentButNoTitleOrBodyIsAnError()
        {
            // (A second section without filter would be a duplicate filter.)
            open(E("Section", E("Date", P("today"))));
            // The section has a Date but neither a TitleFormat nor a body, which makes a single
            // error.
            ErrorThread checker = check();

            Assert.Equal(1, checker.ErrorCount);
            Assert.StartsWith("If there is no title and body is not defined", Assert.Single(rows()));

            // Clicking the row takes the cursor to the section.
            typeof(DataGridView).GetMethod("OnCellClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid(), new object[] { new DataGridViewCellEventArgs(1, 0) });
            // The cursor now sits inside the Section that the row refers to.
            Assert.Equal("Section", host_.Word.Selection.XMLParentNode.BaseName);
        }

        [Fact]
        public void SameFilterTwiceIsAnErrorAndTextFiltersAreWarned()
        {
            // There are three sections: one unfiltered, plus "HISTORY" and "history". The
            // duplicate is reported once and in lower case, so the filter comparison ignores case.
            // The two text filters give the two warnings.
            open(Section("") + Section("", "filter", "HISTORY") + Section("", "filter", "history"));
            ErrorThread checker = check();

            Assert.Equal(1, checker.ErrorCount);
            Assert.Equal(2, checker.WarningCount);
            Assert.Contains("Found duplicate section filter (history)", rows());
        }

        [Fact]
        public void CodedSubSubSectionIsCheckedWithoutAbortingTheRun()
        {
            // A coded sub-subsection under a coded subsection: its parent code is "S1#S1A".
            open(Section("") + Section(
                E("SubSection", E("TitleFormat", P("Sub")) +
                    E("SubSubSection", E("TitleFormat", P("SubSub")), "filter", "S1A1", "filterIsCode", "true"),
                    "filter", "S1A", "filterIsCode", "true"),
                "filter", "S1", "filterIsCode", "true"));
            // The nested codes produce warnings only. The run completing with zero errors shows
            // that the sub-subsection check did not end it early.
            ErrorThread checker = check();

            Assert.Equal(0, checker.ErrorCount);
            List<string> messages = rows();
            Assert.Contains("There are no subsubsection without filter for this sections - this might result in the omission of sections in the final document", messages);
            Assert.Contains(messages, m => m.StartsWith("You are using the filters with codes but don't have a DocumentModel attached"));
            // Every row is a warning, so no error row is hidden among the messages.
            Assert.Equal(checker.WarningCount, messages.Count);
        }

        [Fact]
        public void CodesOutsideTheAttachedDocumentModelAreWarned()
        {
            open(Section("") + Section("", "filter", "10164-2", "filterIsCode", "true")
                + Section("", "filter", "11348-0", "filterIsCode", "true"));
            // The document model is stored as a Word variable whose allowableSections list holds
            // one code, 10164-2. The display-name variable supplies the "(Visit note)" part of the
            // message.
            WordTools.SetVariable(WordTools.WORDVAR_DM,
                "<documentModelObject xmlns:hl7=\"urn:hl7-org:v3\"><allowableSections><hl7:component><hl7:section><hl7:code code=\"10164-2\"/></hl7:section></hl7:component></allowableSections></documentModelObject>");
            WordTools.SetVariable(WordTools.WORDVAR_DM_DISPNAME, "Visit note");
            ErrorThread checker = check();

            Assert.Equal(0, checker.ErrorCount);
            // Only the "The filter (" rows are compared. 11348-0 is reported and 10164-2 is not,
            // and the other warnings are ignored.
            Assert.Equal(new[] { "The filter (11348-0) is not allowed based on the Document Model (Visit note) you selected." },
                rows().Where(m => m.StartsWith("The filter (")));
        }

        [Fact]
        public void GroupingNeedsFilteredAndUnfilteredRootSections()
        {
            // Under grouping, a lone unfiltered root section lacks the filtered partner that the
            // rule needs, which gives one error.
            open(Section(""), "grouping");
            ErrorThread checker = check();

            Assert.Equal(1, checker.ErrorCount);
            Assert.Equal(new[] { "section grouping requires that you have filtered and unfiltered sections at the root level." }, rows());
        }

        [Fact]
        public void NoUnfilteredSectionIsAWarningOutsideGrouping()
        {
            // The only section has a coded filter, which is a warning and not an error when the
            // ordering is "template".
            open(Section("", "filter", "S1", "filterIsCode", "true"));
            ErrorThread checker = check();

            Assert.Equal(0, checker.ErrorCount);
            Assert.Contains("You have no section without filters defined - this might result in the omission of sections in the final document", rows());
        }

        [Fact]
        public void SchemaViolationsAreErrorsNamedByTheirElement()
        {
            open(Section("") + E("Bogus", P("x")));
            // With the schema attached, the unknown Bogus element fails validation. The row starts
            // with the element's name and " : ", and the namespace is stripped.
            WordTools.AddSchema();
            ErrorThread checker = check();

            string row = Assert.Single(rows(), r => r.StartsWith("Bogus : "));
            Assert.DoesNotContain("{" + AMP_NS + "}", row);
            Assert.True(checker.ErrorCount >= 1);
        }

        // ---- the job: the add-in checks after each change and shows or hides the pane ----

        /// <summary>Pumps messages until the condition holds (the checker waits a second after
        /// the last change and then runs on its own thread).</summary>
        [Fact]
        public void PaneListsTheProblemsAndHidesWhenTheyAreMended()
        {
            // One document brings together the problems of the earlier tests: an empty Name, a
            // titleless section with a Date, a duplicate HISTORY filter, an illegal path and
            // nested coded sections.
            Word.Document doc = open(
                E("Patient", E("Name", P("nobody"))) +
                E("Section", E("Date", P("today"))) +
                Section("", "filter", "HISTORY") + Section("", "filter", "HISTORY") +
                E("XPath", P("x"), "path", "a[") +
                Section(E("SubSection", E("TitleFormat", P("Sub")) +
                        E("SubSubSection", E("TitleFormat", P("SubSub")), "filter", "S1A1", "filterIsCode", "true"),
                        "filter", "S1A", "filterIsCode", "true"),
                    "filter", "S1", "filterIsCode", "true"));
            // Opening the document asked for a check.
            AddInHost.WaitFor(() => host_.AddIn.ErrorPane.Visible && label().StartsWith("Found "));
            List<string> messages = rows();
            // The label adds up errors and warnings. The rows below are checked with Contains, so
            // their order is not fixed here.
            Assert.Equal("Found 4 errors and 8 potential problems", label());
            Assert.Contains("No subelements defined for Name", messages);
            Assert.Contains(messages, m => m.StartsWith("If there is no title and body is not defined"));
            Assert.Contains("Found duplicate section filter (history)", messages);
            Assert.Contains(messages, m => m.StartsWith("XPath illegal:"));
            Assert.Contains(messages, m => m.StartsWith("There are no subsubsection without filter"));

            // Mend: the empty name and the date without a section title go, the filtered
            // sections go, the path is made legal.
            foreach (Word.XMLNode n in doc.XMLNodes.Cast<Word.XMLNode>().ToList())
            {
                // The nodes are copied to a list before deleting, because each Delete changes
                // doc.XMLNodes. Every Section with a non-empty filter goes, along with the
                // subsections inside it.
                if (n.BaseName == "Name" || n.BaseName == "Date"
                    || (n.BaseName == "Section" && WordTools.GetAttribute(n, "filter", "") != ""))
                    n.Delete();
            }
            // This loop only changes attributes and removes nothing, so it can walk the live
            // collection.
            foreach (Word.XMLNode n in doc.XMLNodes)
            {
                if (n.BaseName == "XPath")
                    WordTools.SetAttribute(n, "path", "a/b");
            }
            // A check is requested directly after the edits, and the test waits for the pane to be
            // hidden again.
            host_.AddIn.runErrorChecker();
            AddInHost.WaitFor(() => !host_.AddIn.ErrorPane.Visible);
        }

        [Fact]
        public void CodesMissingFromTheVocabularyAreWarned()
        {
            // Logged in, with the section vocabulary loaded as the Section panel loads it.
            ConfigPanels.LogIn();
            // The known-codes list is loaded for the logged-in customer from the "LOCAL" source
            // before the document is opened.
            WrittenFormCache.loadData("LOCAL", ServerAccessConfigDialog.getSingleton().Customer);
            // 10164-2 is expected to be in the list; 99999-9 on the section and 99999-8 on its
            // subsection are not.
            open(Section("") + Section("", "filter", "10164-2", "filterIsCode", "true")
                + Section(E("SubSection", E("TitleFormat", P("Sub")), "filter", "99999-8", "filterIsCode", "true"),
                    "filter", "99999-9", "filterIsCode", "true"));
            // No direct call is made here; the check that opening the document requested fills the
            // pane.
            AddInHost.WaitFor(() => host_.AddIn.ErrorPane.Visible && label().StartsWith("Found "));

            List<string> messages = rows();
            Assert.Contains("The code for the filter (99999-9) couldn't be found in the list of known codes.", messages);
            Assert.Contains("The code for the filter (99999-8) couldn't be found in the list of known codes.", messages);
            // A known code gives no "couldn't be found" row.
            Assert.DoesNotContain(messages, m => m.Contains("(10164-2) couldn't"));
        }
    }
}
