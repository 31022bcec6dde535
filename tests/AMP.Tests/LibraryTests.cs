/*
 * Drives the template library pane against files written into the user's folder before the add-in
 * starts. The index names one library, Mine, with an empty filename, which makes it a local copy
 * stored as AMPlib_Mine.xml. Its file holds Letters, with one entry called Greeting, and an empty
 * Notes group. Each test finds the pane's controls by name, acts through them or through
 * TemplateLibraryCollection, and then reads the files back with XPath. The import test shows what
 * the index's filename means: empty for a local library, the full path for a shared one that stays
 * where it is. The add-in is started only after the files exist, so it loads them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AMP.Controls;
using AMP.TaskPanel.Templates;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The template library pane, its libraries on disk and the ribbon's library lists. The
    /// user's folder starts with one library, Mine (groups Letters and Notes); the pane is shown
    /// beside a document whose cursor is inside its AMP element.
    /// </summary>
    [Collection("AddIn")]
    public class LibraryTests : IDisposable
    {
        const string AMP_NS = "http://www.welrevan.com/AMP.xsd";

        /// <summary>
        /// There is a new host per test, so each test starts from the same two files.
        /// </summary>
        private readonly AddInHost host_ = new AddInHost();
        /// <summary>
        /// The pane's Library control, taken after the pane is shown.
        /// </summary>
        private readonly Library library_;
        /// <summary>
        /// An AMP element with one Section, whose TitleFormat holds "HISTORY".
        /// </summary>
        private readonly Word.Document doc_;

        /// <summary>A flat-OPC WordML piece holding one paragraph.</summary>
        private static string Piece(string body)
        {
            // A flat-OPC package with the relationships part pointing at word/document.xml, and
            // the body placed in that part. It serves both as an entry's wordML and as the
            // document the tests open.
            return "<pkg:package xmlns:pkg=\"http://schemas.microsoft.com/office/2006/xmlPackage\">" +
                "<pkg:part pkg:name=\"/_rels/.rels\" pkg:contentType=\"application/vnd.openxmlformats-package.relationships+xml\"><pkg:xmlData>" +
                "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>" +
                "</pkg:xmlData></pkg:part>" +
                "<pkg:part pkg:name=\"/word/document.xml\" pkg:contentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"><pkg:xmlData>" +
                "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body +
                "</w:body></w:document></pkg:xmlData></pkg:part></pkg:package>";
        }

        private static string LibFile(string name, string groups)
        {
            // The groups are concatenated raw into libEntries, in the order given.
            return "<?xml version='1.0'?>\n<lib><libName>" + name + "</libName><libEntries>" + groups + "</libEntries></lib>";
        }

        private static string Group(string name, params string[] entries)
        {
            // Each entry's wordML is a Piece with one paragraph holding the entry's own name. A
            // group given no entries, such as Notes, gets an empty groupEntries.
            string xml = "<group><groupName>" + name + "</groupName><groupEntries>";
            foreach (string e in entries)
                xml += "<entry><entryName>" + e + "</entryName><wordML>" + Piece("<w:p><w:r><w:t>" + e + "</w:t></w:r></w:p>") + "</wordML></entry>";
            return xml + "</groupEntries></group>";
        }

        public LibraryTests()
        {
            Directory.CreateDirectory(host_.UserDir);
            // The empty CDATA filename marks Mine as stored in the user's folder under
            // AMPlib_Mine.xml.
            File.WriteAllText(Path.Combine(host_.UserDir, "AMPlib.Index.xml"),
                "<?xml version='1.0'?>\n<libCollection><lib><name>Mine</name><filename><![CDATA[]]></filename></lib></libCollection>");
            File.WriteAllText(Path.Combine(host_.UserDir, "AMPlib_Mine.xml"),
                LibFile("Mine", Group("Letters", "Greeting") + Group("Notes")));

            host_.AddIn.Start(host_.Word);
            doc_ = host_.Open(Piece(
                "<w:customXml w:uri=\"" + AMP_NS + "\" w:element=\"AMP\">" +
                "<w:p><w:r><w:t>Report</w:t></w:r></w:p>" +
                "<w:customXml w:uri=\"" + AMP_NS + "\" w:element=\"Section\"><w:customXml w:uri=\"" + AMP_NS + "\" w:element=\"TitleFormat\">" +
                "<w:p><w:r><w:t>HISTORY</w:t></w:r></w:p></w:customXml></w:customXml>" +
                "</w:customXml><w:sectPr/>"));
            host_.Word.Visible = true;
            host_.AddIn.LibraryPane.Visible = true;
            // A collapsed selection at character 1. The insert test expects the new Date to be a
            // child of AMP, so this position must be inside AMP but outside the Section.
            host_.Word.Selection.SetRange(1, 1);
            library_ = host_.AddIn.getLibraryPanel();
        }

        public void Dispose()
        {
            host_.Dispose();
        }

        // ---- helpers ----

        private LibrarySelector selector()
        {
            // The selector and the list box are found by their control names, so renaming those
            // controls breaks these helpers.
            return ConfigPanels.Find<LibrarySelector>(library_, "librarySelector1");
        }

        private ListBox entries()
        {
            return ConfigPanels.Find<ListBox>(library_, "libListBox");
        }

        private XmlDocument read(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        private string userFile(string name)
        {
            return Path.Combine(host_.UserDir, name);
        }

        private string[] indexNames()
        {
            // The libraries that the saved index currently lists, in file order.
            return read(userFile("AMPlib.Index.xml")).SelectNodes("/libCollection/lib/name").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        private string[] entryNames(string file, string group)
        {
            // The group name is placed inside a single-quoted XPath literal, so the names used
            // here contain no apostrophe.
            return read(file).SelectNodes("/lib/libEntries/group[groupName='" + group + "']/groupEntries/entry/entryName")
                .Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        // ---- the jobs ----

        [Fact]
        public void BrowsingShowsTheLibrariesGroupsAndEntries()
        {
            AddRemoveEditCombo libraries = ConfigPanels.Find<AddRemoveEditCombo>(library_, "libraryCombo");
            AddRemoveEditCombo groups = ConfigPanels.Find<AddRemoveEditCombo>(library_, "groupCombo");
            // Sorted because the combo's order is not fixed. Mine comes from the user's folder;
            // the second library is one the test never writes.
            Assert.Equal(new[] { "Mine", "WelreVan" }, libraries.ComboBox.Items.Cast<string>().OrderBy(s => s));

            // SelectItems takes a library name and a group name, and selecting a group fills the
            // entry list.
            selector().SelectItems("Mine", "Letters");
            Assert.Equal(new[] { "Letters", "Notes" }, groups.ComboBox.Items.Cast<string>().OrderBy(s => s));
            Assert.Equal(new[] { "Greeting" }, entries().Items.Cast<string>());

            // With a null group, this library's only group, Generic, is selected and its entries
            // are listed.
            selector().SelectItems("WelreVan", null);
            Assert.Equal(new[] { "Generic" }, groups.ComboBox.Items.Cast<string>());
            Assert.Contains("Date", entries().Items.Cast<string>());
        }

        [Fact]
        public void PaneAndRibbonStayOnTheSameLibraryAndGroup()
        {
            selector().SelectItems("Mine", "Notes");
            // The ribbon follows the pane asynchronously, so the test polls for it instead of
            // asserting at once.
            AddInHost.WaitFor(() => host_.Ribbon.selectedLibName() == "Mine" && host_.Ribbon.selectedGroupName() == "Notes");

            // The ribbon selects by position, so the library's index is taken from the
            // collection's key order. Group index 0 is its first group.
            int welreVan = ThisAddIn.TemplateLibraryCollection.getLibCollection().Keys.Cast<string>().ToList().IndexOf("WelreVan");
            host_.Ribbon.SelectLibrary(welreVan, 0, true);
            // The pane follows the ribbon synchronously: no wait is needed here.
            Assert.Equal("WelreVan", selector().getCurrentTemplateLibrary().LibName);
            Assert.Equal("Generic", selector().getCurrentTemplateLibraryGroup().GroupName);
        }

        [Fact]
        public void InsertPutsTheEntryAtTheCursor()
        {
            selector().SelectItems("WelreVan", "Generic");
            entries().SelectedItem = "Date";
            // Insert is enabled once an entry is selected.
            Assert.True(library_.CanInsert());

            library_.insertTemplate();

            // Single() proves that exactly one Date was inserted. Its parent being AMP shows that
            // it went in at the cursor and not inside the Section.
            Word.XMLNode date = doc_.XMLNodes.Cast<Word.XMLNode>().Single(n => n.BaseName == "Date");
            Assert.Equal("AMP", date.ParentNode.BaseName);
        }

        [Fact]
        public void AddStoresTheSelectionAsANewEntry()
        {
            Word.XMLNode section = doc_.XMLNodes.Cast<Word.XMLNode>().Single(n => n.BaseName == "Section");
            // The whole Section is selected, so the new entry's wordML must carry its custom XML
            // element.
            host_.Word.Selection.SetRange(section.Range.Start, section.Range.End);
            selector().SelectItems("Mine", "Letters");

            // AnswerDialog fills the dialog that addTemplate opens and accepts it.
            ConfigPanels.AnswerDialog(dlg =>
            {
                // The name loses the characters the library file can't hold, and Greeting is
                // taken already.
                ConfigPanels.Find<TextBox>((AddToLibDlg)dlg, "nameTextBox").Text = "Gree<ting>";
                ConfigPanels.Find<Button>(dlg, "okButton").PerformClick();
            }, library_.addTemplate);

            // Removing < and > from "Gree<ting>" leaves "Greeting", which is already taken, so the
            // entry is saved as "Greeting 2".
            Assert.Equal(new[] { "Greeting", "Greeting 2" }, entryNames(userFile("AMPlib_Mine.xml"), "Letters").OrderBy(s => s));
            // The entry's wordML keeps the Section as a customXml element.
            string wordML = read(userFile("AMPlib_Mine.xml")).SelectSingleNode("//entry[entryName='Greeting 2']/wordML").InnerXml;
            Assert.Contains("w:element=\"Section\"", wordML);
            Assert.Contains("Greeting 2", entries().Items.Cast<string>());
        }

        [Fact]
        public void DeleteRemovesTheSelectedEntry()
        {
            selector().SelectItems("Mine", "Letters");
            entries().SelectedItem = "Greeting";
            Assert.True(library_.CanDelete());

            // The delete is written to the file at once and also clears the pane's list.
            library_.deleteTemplate();

            Assert.Empty(entryNames(userFile("AMPlib_Mine.xml"), "Letters"));
            Assert.Empty(entries().Items);
        }

        [Fact]
        public void ImportUsesASharedLibraryInPlaceOrCopiesIt()
        {
            // These files sit outside the user's folder, the way a team file on a share would.
            string shared = Path.Combine(host_.Dir, "Team.xml");
            string copied = Path.Combine(host_.Dir, "Copied.xml");
            File.WriteAllText(shared, LibFile("Team", Group("Forms", "Visit")));
            File.WriteAllText(copied, LibFile("Copied", Group("Forms", "Visit")));

            // As the pane's import does: Yes (shared) keeps the file where it is.
            TemplateLibraryCollection libs = ThisAddIn.TemplateLibraryCollection;
            // The second argument chooses between keeping the file in place (false) and copying it
            // into the user's folder (true). saveToFile then writes the index.
            libs.addLib(TemplateLibrary.ImportFromFile(shared, false));
            libs.addLib(TemplateLibrary.ImportFromFile(copied, true));
            libs.saveToFile();

            XmlDocument index = read(userFile("AMPlib.Index.xml"));
            // The shared library's filename is its full path. The copied one has an empty
            // filename, and its content is written to AMPlib_Copied.xml. No local copy of Team
            // appears.
            Assert.Equal(shared, index.SelectSingleNode("//lib[name='Team']/filename").InnerText);
            Assert.Equal("", index.SelectSingleNode("//lib[name='Copied']/filename").InnerText);
            Assert.False(File.Exists(userFile("AMPlib_Team.xml")));
            Assert.Equal(new[] { "Visit" }, entryNames(userFile("AMPlib_Copied.xml"), "Forms"));

            // The next start finds both again.
            TemplateLibraryCollection reloaded = new TemplateLibraryCollection();
            // A new collection reads only the index, and IsLocal tells the two kinds apart again.
            reloaded.loadFromFile();
            Assert.False(((TemplateLibrary)reloaded.getLibCollection()["Team"]).IsLocal);
            Assert.True(((TemplateLibrary)reloaded.getLibCollection()["Copied"]).IsLocal);
        }

        [Fact]
        public void ExportWritesTheLibraryToTheChosenFile()
        {
            selector().SelectItems("Mine", "Letters");
            string path = Path.Combine(host_.Dir, "export.xml");

            // The export uses the same lib/libName/libEntries layout that the constructor wrote.
            selector().getCurrentTemplateLibrary().ExportToFile(path);

            Assert.Equal("Mine", read(path).SelectSingleNode("/lib/libName").InnerText);
            Assert.Equal(new[] { "Greeting" }, entryNames(path, "Letters"));
        }

        [Fact]
        public void LibrariesAreAddedRenamedAndRemoved()
        {
            AddRemoveEditCombo libraries = ConfigPanels.Find<AddRemoveEditCombo>(library_, "libraryCombo");

            // Adding names the library "Lib1" and writes both its file and its index entry
            // straight away.
            ConfigPanels.Click(libraries.AddButton);
            Assert.Equal("Lib1", selector().getCurrentTemplateLibrary().LibName);
            Assert.True(File.Exists(userFile("AMPlib_Lib1.xml")));
            Assert.Contains("Lib1", indexNames());

            // Rename takes the text typed into the combo. The old file is removed and the new one
            // keeps the default group, "Group".
            libraries.ComboBox.Text = "Forms";
            ConfigPanels.Click(libraries.RenameButton);
            Assert.False(File.Exists(userFile("AMPlib_Lib1.xml")));
            Assert.Equal(new[] { "Group" }, read(userFile("AMPlib_Forms.xml")).SelectNodes("//groupName").Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Contains("Forms", indexNames());

            // The removal asks for confirmation, and answering Yes deletes the file and the index
            // entry.
            ConfigPanels.Answering(new[] { "Yes" }, () => ConfigPanels.Click(libraries.RemoveButton));
            Assert.False(File.Exists(userFile("AMPlib_Forms.xml")));
            Assert.DoesNotContain("Forms", indexNames());
        }

        [Fact]
        public void GroupsAreAddedRenamedAndRemoved()
        {
            AddRemoveEditCombo groups = ConfigPanels.Find<AddRemoveEditCombo>(library_, "groupCombo");
            selector().SelectItems("Mine", "Notes");

            // A new group is named "Group1". The rename and the removal below are saved to Mine's
            // file immediately.
            ConfigPanels.Click(groups.AddButton);
            Assert.Equal("Group1", selector().getCurrentTemplateLibraryGroup().GroupName);

            groups.ComboBox.Text = "Drafts";
            ConfigPanels.Click(groups.RenameButton);
            Func<string[]> groupNames = () => read(userFile("AMPlib_Mine.xml")).SelectNodes("//groupName").Cast<XmlNode>().Select(n => n.InnerText).OrderBy(s => s).ToArray();
            Assert.Equal(new[] { "Drafts", "Letters", "Notes" }, groupNames());

            ConfigPanels.Answering(new[] { "Yes" }, () => ConfigPanels.Click(groups.RemoveButton));
            Assert.Equal(new[] { "Letters", "Notes" }, groupNames());
        }

        [Fact]
        public void WelreVanAndSharedLibrariesRefuseEdits()
        {
            string shared = Path.Combine(host_.Dir, "Team.xml");
            File.WriteAllText(shared, LibFile("Team", Group("Forms", "Visit")));
            string before = File.ReadAllText(shared);
            // Added without copying, so Team stays a shared library at its own path.
            ThisAddIn.TemplateLibraryCollection.addLib(TemplateLibrary.ImportFromFile(shared, false));
            // The selector's list is refreshed so that it can select the library just added.
            selector().UpdateLibNames();
            AddRemoveEditCombo groups = ConfigPanels.Find<AddRemoveEditCombo>(library_, "groupCombo");

            foreach (string lib in new[] { "WelreVan", "Team" })
            {
                selector().SelectItems(lib, null);
                entries().SelectedIndex = 0;
                // For both the unwritten library and the shared one, inserting works, but adding,
                // deleting and group edits are all disabled.
                Assert.True(library_.CanInsert());
                Assert.False(library_.CanAdd());
                Assert.False(library_.CanDelete());
                Assert.False(groups.AddButton.Enabled);
                Assert.False(groups.RemoveButton.Enabled);
            }

            // Neither is written when the libraries are saved.
            ThisAddIn.TemplateLibraryCollection.saveToFile();
            Assert.False(File.Exists(userFile("AMPlib_WelreVan.xml")));
            Assert.DoesNotContain("WelreVan", indexNames());
            Assert.Equal(before, File.ReadAllText(shared));

            // Nor does the add dialog take them as the target.
            using (AddToLibDlg dlg = new AddToLibDlg())
            {
                dlg.SelectItems("WelreVan", "Generic");
                ConfigPanels.Find<TextBox>(dlg, "nameTextBox").Text = "Mine too";
                // OK stays disabled even with a valid name, because the target library cannot be
                // edited.
                Assert.False(ConfigPanels.Find<Button>(dlg, "okButton").Enabled);
            }
        }

        [Fact]
        public void ASharedLibraryChangedOnDiskShowsUp()
        {
            string shared = Path.Combine(host_.Dir, "Team.xml");
            File.WriteAllText(shared, LibFile("Team", Group("Forms", "Visit")));
            // Team is a shared library, read from its own path.
            ThisAddIn.TemplateLibraryCollection.addLib(TemplateLibrary.ImportFromFile(shared, false));
            selector().UpdateLibNames();
            selector().SelectItems("Team", "Forms");
            AddInHost.WaitFor(() => host_.Ribbon.selectedLibName() == "Team");

            // Only the file on disk is rewritten; nothing in the test reloads the library.
            File.WriteAllText(shared, LibFile("Team", Group("Forms", "Visit", "Follow-up")));

            // The pane picks up the new entry by itself; WaitFor polls until it appears.
            AddInHost.WaitFor(() => entries().Items.Contains("Follow-up"));
        }
    }
}
