/*
 * Runs ConvertUsingWord's Converter on a one-paragraph .docx built as a zip in a temporary folder
 * unique to the test instance. xUnit creates a new instance for each test, so the constructor
 * makes a fresh folder and Dispose deletes it afterwards. The private wordApp field is read by
 * reflection to see whether the converter still holds a Word instance. The tests cover conversion
 * to RTF and plain text, keeping one Word across calls while KeepAlive is true and releasing it
 * once it is false, and a format value outside the enum, which must throw and leave no document
 * open.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using ConvertUsingWord;
using Xunit;

namespace Convert.Tests
{
    public class ConverterTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets its own folder
        /// name.
        /// </summary>
        private readonly string dir_ = Path.Combine(Path.GetTempPath(), "convert-tests-" + Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            Directory.CreateDirectory(dir_);
        }

        public void Dispose()
        {
            // Any failure while deleting is swallowed, so a file still held open cannot fail the
            // test during cleanup.
            try { Directory.Delete(dir_, true); } catch (Exception) { }
        }

        /// <summary>A one-paragraph .docx holding the text.</summary>
        private string WriteDocx(string text)
        {
            // Always the same file name; each test builds only one input.
            string path = Path.Combine(dir_, "in.docx");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // The smallest package Word opens: content types, the package relationship
                // pointing at the main part, and the document itself.
                Add(zip, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Add(zip, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                Add(zip, "word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>" + text + "</w:t></w:r></w:p></w:body></w:document>");
            }
            return path;
        }

        private static void Add(ZipArchive zip, string name, string content)
        {
            // Encoding.UTF8.GetBytes writes no byte order mark, so each entry holds just the XML.
            using (Stream s = zip.CreateEntry(name).Open())
            {
                byte[] b = Encoding.UTF8.GetBytes(content);
                s.Write(b, 0, b.Length);
            }
        }

        private static object WordApp(Converter c)
        {
            // Reads the private instance field, which is null once the converter has let Word go.
            return typeof(Converter).GetField("wordApp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
        }

        [Fact]
        public void ConvertsDocxToRtfAndText()
        {
            string input = WriteDocx("Quarterly clinic summary");
            Converter converter = new Converter();
            string rtf = Path.Combine(dir_, "out.rtf");
            string txt = Path.Combine(dir_, "out.txt");

            // The same input and converter are used twice, once for each output format.
            converter.ConvertWithWord(input, rtf, Converter.WordFormat.rtf);
            converter.ConvertWithWord(input, txt, Converter.WordFormat.text);

            Assert.StartsWith("{\\rtf", File.ReadAllText(rtf));
            Assert.Contains("Quarterly clinic summary", File.ReadAllText(rtf));
            // Trim removes the line ending Word adds when saving as text.
            Assert.Equal("Quarterly clinic summary", File.ReadAllText(txt).Trim());
        }

        [Fact]
        public void KeepAliveKeepsOneWordForSeveralFiles()
        {
            string input = WriteDocx("Kept alive");
            Converter converter = new Converter();
            // The instance held right after construction, before KeepAlive is set.
            object first = WordApp(converter);
            converter.KeepAlive = true;

            converter.ConvertWithWord(input, Path.Combine(dir_, "a.docx"), Converter.WordFormat.docx);
            // With KeepAlive true the converter still holds that same instance after a conversion.
            Assert.Same(first, WordApp(converter));

            converter.KeepAlive = false;
            converter.ConvertWithWord(input, Path.Combine(dir_, "b.docx"), Converter.WordFormat.docx);
            // Once KeepAlive is false, the conversion ends with the field cleared.
            Assert.Null(WordApp(converter));

            // A later call starts a new instance.
            converter.ConvertWithWord(Path.Combine(dir_, "b.docx"), Path.Combine(dir_, "c.docx"), Converter.WordFormat.docx);
            Assert.True(File.Exists(Path.Combine(dir_, "c.docx")));
        }

        [Fact]
        public void RefusedFormatThrowsAndClosesTheDocument()
        {
            string input = WriteDocx("Refused");
            Converter converter = new Converter();
            converter.KeepAlive = true;
            string output = Path.Combine(dir_, "out.bin");

            // 99 is cast to WordFormat, giving a value that is not one of its named members.
            Exception e = Assert.Throws<Exception>(() => converter.ConvertWithWord(input, output, (Converter.WordFormat)99));

            Assert.Equal("Format not supported", e.Message);
            Assert.False(File.Exists(output));
            Microsoft.Office.Interop.Word.Application word = (Microsoft.Office.Interop.Word.Application)WordApp(converter);
            // KeepAlive keeps the instance alive to inspect; it must have no documents left open
            // after the failure.
            Assert.Equal(0, word.Documents.Count);
            // Disposed by hand because KeepAlive left Word running.
            converter.Dispose();
        }
    }
}
