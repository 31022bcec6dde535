/*
 * Clicks the ribbon's tag button in a host Word and reads the result back from the document's
 * WordOpenXML. Helpers load that XML, select the customXml elements named AMP in the AMP namespace
 * under the body, and read w:val from their customXmlPr attributes. The first test writes the
 * user's AMPConfig.xml before Start, tags a plain document and checks the written attributes,
 * including the section ordering taken from that file. The second test forces a click on an
 * already tagged sample and expects the XML to stay byte for byte the same.
 */
using System.IO;
using System.Xml;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The ribbon's "Tag as AMP" job.
    /// </summary>
    [Collection("AddIn")]
    public class TagTests
    {
        /// <summary>
        /// WordprocessingML main namespace, bound to the prefix "w" for every XPath query here.
        /// </summary>
        const string W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        /// <summary>
        /// Returns every AMP element under the body; the namespace manager goes back through the
        /// out parameter so callers can run further w: queries on those nodes.
        /// </summary>
        private static XmlNodeList ampElements(string wordOpenXml, out XmlNamespaceManager ns)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(wordOpenXml);
            ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("w", W);
            // A node counts only if both its element name is AMP and its URI is the AMP namespace,
            // so a same-named element from another schema is not matched.
            return doc.SelectNodes("//w:body//w:customXml[@w:element='AMP' and @w:uri='" + WordTools.AMP_NAMESPACE + "']", ns);
        }

        private static string attr(XmlNode amp, XmlNamespaceManager ns, string name)
        {
            // Finds the w:attr child whose w:name equals the name and returns its w:val; a missing
            // attribute gives null, which lets a test assert its absence.
            XmlElement a = (XmlElement)amp.SelectSingleNode("w:customXmlPr/w:attr[@w:name='" + name + "']", ns);
            return a == null ? null : a.GetAttribute("val", W);
        }

        [Fact]
        public void TagWrapsTheStoryInTheAmpElementWithItsDefaults()
        {
            using (AddInHost host = new AddInHost())
            {
                // The user's setting for new templates (UserSettings, AMPConfig.xml).
                Directory.CreateDirectory(host.UserDir);
                // Written before Start, so the setting is already on disk when the add-in starts;
                // the tag job is then expected to copy "grouping" into the new AMP element.
                File.WriteAllText(Path.Combine(host.UserDir, "AMPConfig.xml"),
                    "<?xml version='1.0'?>\n<ampConfig><entry><key>SectionOrdering</key><value>grouping</value></entry></ampConfig>");
                host.AddIn.Start(host.Word);
                Word.Document doc = host.Open(AddInHost.PlainDocument);
                Assert.True(host.Ribbon.tagButton.Enabled);

                host.Ribbon.tagButton.PerformClick();

                XmlNamespaceManager ns;
                XmlNodeList amps = ampElements(doc.WordOpenXML, out ns);
                Assert.Single(amps);
                XmlNode amp = amps[0];
                // Both paragraphs of the plain document are expected inside the AMP element as
                // direct w:p children.
                Assert.Equal(2, amp.SelectNodes("w:p", ns).Count);
                Assert.Equal("1.5", attr(amp, ns, "version"));
                Assert.Equal(typeof(WordTools).Assembly.GetName().Version.ToString(4), attr(amp, ns, "pluginVersion"));
                Assert.Equal("grouping", attr(amp, ns, "sectionOrdering"));
                Assert.Equal("true", attr(amp, ns, "additionalPargraphAsLinebreak"));
                // Nine spacing attributes, one for each ordered pair of paragraph, list and table,
                // each expected to default to "2".
                foreach (string spacing in new string[] { "paragraphParagraphSpacing", "paragraphListSpacing", "paragraphTableSpacing",
                    "listParagraphSpacing", "listListSpacing", "listTableSpacing", "tableParagraphSpacing", "tableListSpacing", "tableTableSpacing" })
                {
                    Assert.Equal("2", attr(amp, ns, spacing));
                }
                // After tagging, XML markup is shown in the window (value 1) and the button is
                // disabled because the document now has its AMP element.
                Assert.Equal(1, host.Word.ActiveWindow.View.ShowXMLMarkup);
                Assert.False(host.Ribbon.tagButton.Enabled);
            }
        }

        [Fact]
        public void ADocumentAlreadyTaggedIsLeftAsItIs()
        {
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                Word.Document doc = host.Open(File.ReadAllText(AddInHost.Data("amp-sample.wordml.xml")));
                // Snapshot of the whole package XML, compared after the click to prove nothing
                // changed.
                string before = doc.WordOpenXML;
                Assert.False(host.Ribbon.tagButton.Enabled);

                // The job itself checks too (the button's state may be older than the document).
                host.Ribbon.tagButton.Enabled = true;
                host.Ribbon.tagButton.PerformClick();

                // Unchanged XML plus a single AMP element shows that no second wrapper was added.
                Assert.Equal(before, doc.WordOpenXML);
                XmlNamespaceManager ns;
                Assert.Single(ampElements(doc.WordOpenXML, out ns));
            }
        }
    }
}
