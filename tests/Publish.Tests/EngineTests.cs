using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Publish.Tests
{
    public class EngineTests
    {
        private static string DataFile(string name)
        {
            // Samples are read from a TestData folder under the test's base directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData", name);
        }

        /// <summary>
        /// Compiles an AMP sample and renders a CDA with it; returns the rendered WordML.
        /// </summary>
        private static string CompileAndRender(string ampSample, string cdaSample)
        {
            EvnoRexPublish.EvnoRexPublish engine = new EvnoRexPublish.EvnoRexPublish();
            // Null is passed where the failure tests pass a report path.
            byte[] template = engine.CompileAMPTemplate(File.ReadAllText(DataFile(ampSample)), null, "1.0.0.0");
            byte[] result = engine.Render(File.ReadAllBytes(DataFile(cdaSample)), template, null);
            // The rendered bytes are decoded as UTF-8 WordML text.
            return Encoding.UTF8.GetString(result);
        }

        /// <summary>
        /// The text of the rendered document's paragraphs, one line each.
        /// </summary>
        private static string DocumentText(XmlDocument document)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            StringBuilder text = new StringBuilder();
            // Each paragraph under the body becomes one line. The text runs inside a paragraph are
            // joined with no separator, so an empty paragraph gives an empty line.
            foreach (XmlNode paragraph in document.SelectNodes("//w:body//w:p", ns))
            {
                foreach (XmlNode t in paragraph.SelectNodes(".//w:t", ns)) text.Append(t.InnerText);
                text.Append('\n');
            }
            return text.ToString();
        }

        private static XmlDocument Load(string wordML)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(wordML);
            return document;
        }

        [Fact]
        public void TemplateOrderingRendersTheCdaValues()
        {
            string wordML = CompileAndRender("amp-sample.wordml.xml", "cda-sample.xml");
            string text = DocumentText(Load(wordML));

            // Each expected value ends in a newline, so these checks match whole paragraphs.
            Assert.Contains("Title: Consultation Note\n", text);
            Assert.Contains("Date: 1/15/2024\n", text);
            Assert.Contains("Patient: John Doe\n", text);
            Assert.Contains("HISTORY\nPatient reports a mild cough for three days.\n", text);
            Assert.DoesNotContain("Rest and fluids.", text);
            // The version placeholder must not be left in the output.
            Assert.DoesNotContain("***RENDERENGINEVERSION***", wordML);

            // A title filter holding an apostrophe still finds its section.
            EvnoRexPublish.EvnoRexPublish engine = new EvnoRexPublish.EvnoRexPublish();
            // The apostrophe goes into both the filter and the CDA title, and their letter case
            // differs, so the section is still found despite both differences.
            byte[] template = engine.CompileAMPTemplate(File.ReadAllText(DataFile("amp-sample.wordml.xml")).Replace("w:val=\"HISTORY\"", "w:val=\"PATIENT'S HISTORY\""), null, "1.0.0.0");
            byte[] cda = Encoding.UTF8.GetBytes(File.ReadAllText(DataFile("cda-sample.xml")).Replace(">HISTORY<", ">Patient's history<"));
            Assert.Contains("Patient reports a mild cough", DocumentText(Load(Encoding.UTF8.GetString(engine.Render(cda, template, null)))));

            // A filtered section without title or body format still gives a stylesheet that runs.
            template = engine.CompileAMPTemplate(File.ReadAllText(DataFile("amp-sample.wordml.xml")).Replace("<w:p><w:r><w:t>End of document.", "<w:customXml w:uri=\"http://www.welrevan.com/AMP.xsd\" w:element=\"Section\"><w:customXmlPr><w:attr w:name=\"filter\" w:val=\"PLAN\"/></w:customXmlPr><w:p><w:r><w:t>Plan</w:t></w:r></w:p></w:customXml><w:p><w:r><w:t>End of document."), null, "1.0.0.0");
            // The inserted Section carries only a filter attribute, and rendering must still reach
            // the text that follows it.
            Assert.Contains("End of document.", DocumentText(Load(Encoding.UTF8.GetString(engine.Render(File.ReadAllBytes(DataFile("cda-sample.xml")), template, null)))));
        }

        [Fact]
        public void CdaOrderingRendersEverySectionWithRenumberedLists()
        {
            string wordML = CompileAndRender("amp-sample-cda-ordering.wordml.xml", "cda-sample-list.xml");
            XmlDocument document = Load(wordML);
            string text = DocumentText(document);

            Assert.Contains("Author: Dr. Smith, MRN: MRN-0042\n", text);
            // The sections come out in the CDA's own order, with each list item on its own line.
            Assert.Contains("HISTORY\nPatient reports a mild cough for three days.\nPLAN\nPlan:\nRest\nFluids\n", text);

            // the list's numId is renumbered per section and loses its working attributes
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);
            ns.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            XmlNodeList numIds = document.SelectNodes("//w:body//w:numId", ns);
            // Both list paragraphs in the body must carry the same renumbered val and no
            // sectionIndex attribute.
            Assert.Equal(2, numIds.Count);
            foreach (XmlElement numId in numIds)
            {
                Assert.Equal("25000", numId.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main"));
                Assert.False(numId.HasAttribute("sectionIndex"));
            }
        }

        [Fact]
        public void GroupingOrderingRendersTheGroupedSection()
        {
            string text = DocumentText(Load(CompileAndRender("amp-sample-grouping.wordml.xml", "cda-sample.xml")));

            Assert.Contains("John Doe", text);
            Assert.Contains("Patient reports a mild cough for three days.", text);
        }

        [Fact]
        public void RenderedWordMLBecomesADocxWithoutZip64Headers()
        {
            string wordML = CompileAndRender("amp-sample.wordml.xml", "cda-sample.xml");
            MethodInfo toDocx = typeof(EvnoRexPublish.EvnoRexPublish).Assembly.GetType("Publish.ConvertOutput")
                .GetMethod("ToDocx", BindingFlags.NonPublic | BindingFlags.Static);
            byte[] docx = (byte[])toDocx.Invoke(null, new object[] { wordML });

            using (ZipFile zip = new ZipFile(new MemoryStream(docx)))
            {
                // The package must hold the content types part and the main document part, and the
                // latter must contain the rendered text.
                Assert.NotNull(zip.GetEntry("[Content_Types].xml"));
                ZipEntry document = zip.GetEntry("word/document.xml");
                using (StreamReader reader = new StreamReader(zip.GetInputStream(document)))
                {
                    Assert.Contains(">Doe<", reader.ReadToEnd());
                }
                // Zip64 entries (version 4.5 needed) are refused by LibreOffice and Word 2007
                foreach (ZipEntry entry in zip)
                {
                    // Every entry must report version 20.
                    Assert.Equal(20, entry.Version);
                }
            }
        }

        [Fact]
        public void SaxonXpathAcceptsXPath2AndRefusesABadPath()
        {
            string xml = "<?xml version='1.0'?>\n<test/>";
            // The expression uses if/then/else, upper-case and string-join, which are XPath 2.0
            // only. The cda and mm prefixes resolve even though the call passes no namespaces.
            EvnoRexPublish.EvnoRexPublish.SaxonXpath(xml, "if (cda:section) then upper-case(mm:x) else string-join(('a','b'), ',')");

            // The unclosed predicate must make the helper throw.
            Assert.ThrowsAny<Exception>(() => EvnoRexPublish.EvnoRexPublish.SaxonXpath(xml, "cda:component[cda:section"));
        }

        [Fact]
        public void FormatCdaDateShowsThePictureOnTheSampleDate()
        {
            // The picture asks for the full day name, the month name cut to three letters, an
            // ordinal day, a two-digit year, 12-hour time and an upper-case A.M./P.M. marker.
            Assert.Equal("Monday, Mar 5th, 07 02:07 P.M.",
                EvnoRexPublish.EvnoRexPublish.FormatCdaDate("[FNn], [MNn,*-3] [D1o], [Y02] [h01]:[m01] [PN]"));
        }

        [Fact]
        public void FailedCompileWritesTheBugReportAndThrows()
        {
            // GetTempFileName creates the file, so it is deleted first. That way the later check
            // shows the compile wrote the report, and the finally block removes it.
            string report = Path.GetTempFileName();
            try
            {
                File.Delete(report);
                Assert.ThrowsAny<Exception>(() => new EvnoRexPublish.EvnoRexPublish().CompileAMPTemplate("<pkg:package", report, "1.0.0.0"));
                // The report holds the input that failed to compile.
                Assert.Contains("<pkg:package", File.ReadAllText(report));
            }
            finally
            {
                File.Delete(report);
            }
        }

        [Fact]
        public void RenderRefusesWhatIsNotATemplate()
        {
            string report = Path.GetTempFileName();
            try
            {
                File.Delete(report);
                byte[] cda = File.ReadAllBytes(DataFile("cda-sample.xml"));
                // A bare stylesheet element is refused as a template, and the report written on
                // that failure holds the CDA input, as its title text shows.
                Assert.ThrowsAny<Exception>(() => new EvnoRexPublish.EvnoRexPublish().Render(cda, Encoding.UTF8.GetBytes("<xsl:stylesheet/>"), report));
                Assert.Contains("Consultation Note", File.ReadAllText(report));
            }
            finally
            {
                File.Delete(report);
            }
        }
    }
}
