using System;
using System.IO;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

// The add-in and Word keep process-wide state (WordTools.WordApp, Globals, the user folders), so
// the tests that start the add-in run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AMP.Tests
{
    /// <summary>
    /// Word (the stand-in) with the add-in started in it, as the Word host runs them, over a
    /// temporary user folder: Mono takes ApplicationData from XDG_CONFIG_HOME and
    /// LocalApplicationData from XDG_DATA_HOME.
    /// </summary>
    internal sealed class AddInHost : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "AMP.Tests." + Guid.NewGuid().ToString("N"));
        public readonly Word.Application Word = new Word.Application();
        public readonly ThisAddIn AddIn = new ThisAddIn();
        private readonly string oldConfig_ = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string oldData_ = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public AddInHost()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Dir, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Dir, "data"));
        }

        /// <summary>The user's AMP folder (WordTools.GetUserLibDir).</summary>
        public string UserDir
        {
            get { return Path.Combine(Path.Combine(Dir, "config"), "AMP"); }
        }

        public AMP.Ribbons.AMPRibbon Ribbon
        {
            get { return WordTools.Ribbon; }
        }

        /// <summary>Writes the WordML to a file and opens it in Word.</summary>
        public Word.Document Open(string wordML)
        {
            string path = Path.Combine(Dir, "doc" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, wordML);
            object fileName = path;
            object readOnly = false;
            object missing = Type.Missing;
            return Word.Documents.Open(ref fileName, ref missing, ref readOnly, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing);
        }

        public void Dispose()
        {
            // Word's window goes before the add-in takes its panes out of it.
            Word.Visible = false;
            AddIn.Stop();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig_);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData_);
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Runs the message loop until the condition holds, for at most 8 seconds.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(8);
            while (!condition() && DateTime.Now < end)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>A file of the test data, copied beside the tests.</summary>
        public static string Data(string name)
        {
            return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestData"), name);
        }

        /// <summary>An AMP element in Word's custom-XML form; attrs are name, value pairs.</summary>
        public static string AmpElement(string name, string content, params string[] attrs)
        {
            string pr = "";
            for (int i = 0; i < attrs.Length; i += 2)
                pr += "<w:attr w:name=\"" + attrs[i] + "\" w:val=\"" + attrs[i + 1] + "\"/>";
            if (pr.Length > 0)
                pr = "<w:customXmlPr>" + pr + "</w:customXmlPr>";
            return "<w:customXml w:uri=\"" + WordTools.AMP_NAMESPACE + "\" w:element=\"" + name + "\">" + pr + content + "</w:customXml>";
        }

        /// <summary>PlainDocument with its body replaced.</summary>
        public static string DocumentWithBody(string body)
        {
            return PlainDocument.Replace(
                "<w:p><w:r><w:t>Report of the visit.</w:t></w:r></w:p><w:p><w:r><w:t>Findings.</w:t></w:r></w:p>", body);
        }

        /// <summary>A plain two-paragraph document in flat-OPC WordML.</summary>
        public const string PlainDocument =
            "<?xml version=\"1.0\" standalone=\"yes\"?><?mso-application progid=\"Word.Document\"?>" +
            "<pkg:package xmlns:pkg=\"http://schemas.microsoft.com/office/2006/xmlPackage\">" +
            "<pkg:part pkg:name=\"/_rels/.rels\" pkg:contentType=\"application/vnd.openxmlformats-package.relationships+xml\"><pkg:xmlData>" +
            "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>" +
            "</pkg:xmlData></pkg:part>" +
            "<pkg:part pkg:name=\"/word/document.xml\" pkg:contentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"><pkg:xmlData>" +
            "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" +
            "<w:p><w:r><w:t>Report of the visit.</w:t></w:r></w:p><w:p><w:r><w:t>Findings.</w:t></w:r></w:p>" +
            "</w:body></w:document></pkg:xmlData></pkg:part></pkg:package>";
    }
}
