/*
 * Exercises the AMP1 to AMP2 upgrade in a host Word and inspects the result through the document's
 * WordOpenXML. Small helpers build a namespace manager for the "w" prefix, an XPath step for a
 * customXml element by name, and a reader for an element's w:attr value. Opening goes through
 * ConfigPanels.Answering, which answers the upgrade question and a later message box in a given
 * order. The tests check the full AMP1 sample after acceptance, the spacing conversion of a
 * version 1.2 document, that declining leaves the file as plain Word reads it, and one bookmark
 * layout handled by calling Amp1ToAmp2 directly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using AMP.Upgrade;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The AMP1 to AMP2 upgrade: offered when an AMP1 document is opened, started from the ribbon,
    /// and one of the bookmark cases the converter mends. The question and any message box are
    /// answered by a timer that ticks inside their modal loop.
    /// </summary>
    [Collection("AddIn")]
    public class UpgradeTests
    {
        /// <summary>
        /// WordprocessingML main namespace, used for the "w" prefix and for reading w:val.
        /// </summary>
        const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        private static string sample()
        {
            // The AMP1 sample kept with the test data; two tests open it.
            return File.ReadAllText(AddInHost.Data("amp1-sample.xml"));
        }

        /// <summary>Opens the WordML with every question answered by 'answer'.</summary>
        private static Word.Document open(AddInHost host, string wordML, string answer)
        {
            Word.Document doc = null;
            // The question gets the given answer and a following message box gets OK; doc is set
            // inside the delegate and returned once opening has finished.
            ConfigPanels.Answering(new[] { answer, "OK" }, delegate { doc = host.Open(wordML); });
            return doc;
        }

        /// <summary>
        /// Each call makes a new manager on the document's own NameTable, so it can be used with
        /// any loaded XmlDocument.
        /// </summary>
        private static XmlNamespaceManager ns(XmlDocument xml)
        {
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(xml.NameTable);
            nsmgr.AddNamespace("w", W);
            return nsmgr;
        }

        private static XmlDocument xmlOf(Word.Document doc)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(doc.WordOpenXML);
            return xml;
        }

        private static string attr(XmlNode element, string name)
        {
            // The manager is built from OwnerDocument, so any node from any document can be
            // passed.
            XmlElement a = (XmlElement)element.SelectSingleNode("w:customXmlPr/w:attr[@w:name='" + name + "']", ns(element.OwnerDocument));
            return a == null ? null : a.GetAttribute("val", W);
        }

        private static string element(string name)
        {
            // Matches by w:element only, with no check on the namespace URI.
            return "w:customXml[@w:element='" + name + "']";
        }

        [Fact]
        public void OpeningTheAmp1SampleUpgradesItToAmp2()
        {
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                // "Yes" accepts the upgrade offered on opening.
                Word.Document doc = open(host, sample(), "Yes");

                XmlDocument xml = xmlOf(doc);
                XmlNamespaceManager nsmgr = ns(xml);
                XmlNode amp = xml.SelectSingleNode("//w:body/" + element("AMP"), nsmgr);
                Assert.NotNull(amp);
                // The upgraded AMP element carries the current schema version, with the template
                // ordering and hide flags the converter is expected to set.
                Assert.Equal(WordTools.AmpXsdVersion, attr(amp, "version"));
                Assert.Equal("template", attr(amp, "sectionOrdering"));
                Assert.Equal("true", attr(amp, "hideSectionsWithEmptyTitle"));
                Assert.Equal("false", attr(amp, "hideSectionsWithEmptyBody"));

                XmlNodeList sections = amp.SelectNodes(element("Section"), nsmgr);
                // Two top-level sections: the first is HISTORY with a title and a generated body
                // and no enumeration, the second holds the subsections.
                Assert.Equal(2, sections.Count);
                Assert.Equal("HISTORY", attr(sections[0], "filter"));
                Assert.Equal("HISTORY", sections[0].SelectSingleNode("w:p/" + element("TitleFormat"), nsmgr).InnerText);
                Assert.Equal("Content of HISTORY", sections[0].SelectSingleNode("w:p/" + element("BodyFormat"), nsmgr).InnerText);
                Assert.Null(sections[0].SelectSingleNode(element("EnumerationFormat"), nsmgr));

                // The second section's subsections; the later one, Follow-up, is expected to have
                // an EnumerationFormat.
                XmlNodeList subSections = sections[1].SelectNodes(element("SubSection"), nsmgr);
                Assert.Equal(2, subSections.Count);
                Assert.Equal("Medications", attr(subSections[0], "filter"));
                Assert.Equal("Follow-up", subSections[1].SelectSingleNode("w:p/" + element("TitleFormat"), nsmgr).InnerText);
                Assert.NotNull(subSections[1].SelectSingleNode(element("EnumerationFormat"), nsmgr));

                // bookmarks, fields, hidden text and the AMP1 variables are gone
                Assert.Null(xml.SelectSingleNode("//w:bookmarkStart | //w:fldSimple | //w:vanish | //w:docVar", nsmgr));
                // Ordinary text survives the conversion, here in the AMP element's second
                // paragraph.
                Assert.Contains("Date: 3/14/2001", amp.SelectSingleNode("w:p[2]", nsmgr).InnerText);
            }
        }

        [Fact]
        public void OpeningAVersion1_2DocumentConvertsItsSpacings()
        {
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                // A version 1.2 document whose two sections hold the old paraSpacing values "0"
                // and "3", one section with a TitleFormat and one with a plain paragraph.
                Word.Document doc = host.Open(AddInHost.DocumentWithBody(AddInHost.AmpElement("AMP",
                    AddInHost.AmpElement("Section", AddInHost.AmpElement("TitleFormat", "<w:p><w:r><w:t>Plan</w:t></w:r></w:p>"), "paraSpacing", "0")
                    + AddInHost.AmpElement("Section", "<w:p><w:r><w:t>History</w:t></w:r></w:p>", "paraSpacing", "3"),
                    "version", "1.2")));

                XmlDocument xml = xmlOf(doc);
                XmlNode amp = xml.SelectSingleNode("//" + element("AMP"), ns(xml));
                XmlNodeList sections = amp.SelectNodes(element("Section"), ns(xml));
                // Each section's paraSpacing value moves unchanged into paragraphParagraphSpacing.
                Assert.Equal(new[] { "0", "3" }, new[] { attr(sections[0], "paragraphParagraphSpacing"), attr(sections[1], "paragraphParagraphSpacing") });
                // Spacings that were never set are given the default "2" on the AMP element, and
                // the version is raised to the current one.
                Assert.Equal("2", attr(amp, "tableTableSpacing"));
                Assert.Equal(WordTools.AmpXsdVersion, attr(amp, "version"));

                // The Section panel's Advanced dialog takes the "0" and closes with OK.
                AMP.TaskPanel.Config.Elements.SectionConfig config = ConfigPanels.Select<AMP.TaskPanel.Config.Elements.SectionConfig>(host, ConfigPanels.Node(doc, "TitleFormat"));
                // The second action clicks plainTextButton on the Section panel chosen through the
                // TitleFormat node; the first answers the dialog this opens by clicking its
                // okButton.
                ConfigPanels.AnswerDialog(f => ConfigPanels.Click(ConfigPanels.Find<Button>(f, "okButton")),
                    () => ConfigPanels.Click(ConfigPanels.Find<Button>(config, "plainTextButton")));
                // Once the dialog is closed with OK, the Section's paragraphParagraphSpacing reads
                // "1".
                Assert.Equal("1", ConfigPanels.Attr(doc, "Section", "paragraphParagraphSpacing"));
            }
        }

        [Fact]
        public void DecliningTheUpgradeLeavesTheDocumentAsItWas()
        {
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                // Declined once on opening, and a second time when the upgrade is started from the
                // ribbon.
                Word.Document doc = open(host, sample(), "No");
                ConfigPanels.Answering(new[] { "No", "OK" }, delegate { host.Ribbon.upgradeButton.PerformClick(); });

                // the same file as Word alone reads it
                Word.Application plainWord = new Word.Application();
                object fileName = doc.FullName;
                object missing = Type.Missing;
                Word.Document plain = plainWord.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing);
                Assert.Equal(plain.WordOpenXML, doc.WordOpenXML);
                // The document still counts as AMP1 after both refusals.
                Assert.True(Amp1ToAmp2.isAmp1Document(doc));
            }
        }

        [Fact]
        public void ABookmarkStartingAtTheEndOfThePreviousParagraphTakesItsOwnParagraphs()
        {
            // PLAN's bookmark starts before the paragraph mark of the line above it and stops
            // before its own last paragraph mark.
            string wordML = "<?xml version=\"1.0\" standalone=\"yes\"?><pkg:package xmlns:pkg=\"http://schemas.microsoft.com/office/2006/xmlPackage\">"
                + "<pkg:part pkg:name=\"/_rels/.rels\" pkg:contentType=\"application/vnd.openxmlformats-package.relationships+xml\"><pkg:xmlData><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships></pkg:xmlData></pkg:part>"
                + "<pkg:part pkg:name=\"/word/document.xml\" pkg:contentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"><pkg:xmlData><w:document xmlns:w=\"" + W + "\"><w:body>"
                + "<w:p><w:r><w:t>Report</w:t></w:r><w:bookmarkStart w:id=\"1\" w:name=\"PLAN\"/></w:p>"
                + "<w:p><w:r><w:t>PLAN</w:t></w:r></w:p>"
                + "<w:p><w:r><w:t>Plan of care.</w:t></w:r><w:bookmarkEnd w:id=\"1\"/></w:p>"
                + "<w:p><w:r><w:t>Signed.</w:t></w:r></w:p>"
                + "</w:body></w:document></pkg:xmlData></pkg:part></pkg:package>";
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                Word.Document doc = host.Open(wordML);
                // The converter is built and run directly on the open document, so no question is
                // raised by opening it.
                Amp1ToAmp2 upgrader = new Amp1ToAmp2(doc);
                ConfigPanels.Answering(new[] { "Yes", "OK" }, delegate { Assert.True(upgrader.upgrade()); });

                // The bookmark layout is handled without any error being counted.
                Assert.Equal(0, upgrader.Errors);
                XmlDocument xml = xmlOf(doc);
                XmlNamespaceManager nsmgr = ns(xml);
                XmlNode section = xml.SelectSingleNode("//" + element("Section"), nsmgr);
                Assert.Equal("PLAN", attr(section, "filter"));
                Assert.Equal("PLAN", section.SelectSingleNode("w:p/" + element("TitleFormat"), nsmgr).InnerText);
                Assert.Equal("Content of PLAN", section.SelectSingleNode("w:p/" + element("BodyFormat"), nsmgr).InnerText);
                // "Report", whose paragraph holds the start of the bookmark, stays as the AMP
                // element's first paragraph, outside the section.
                Assert.Equal("Report", xml.SelectSingleNode("//" + element("AMP") + "/w:p[1]", nsmgr).InnerText);
            }
        }
    }
}
