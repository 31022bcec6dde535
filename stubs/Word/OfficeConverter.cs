// Part of the Word stand-in (Microsoft.Office.Interop.Word): reading and writing files. .docx and
// flat-OPC .xml are handled here; other formats are converted by LibreOffice
// (soffice --headless --convert-to, Debian package libreoffice-writer-nogui).
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    internal static class OfficeConverter
    {
        /// <summary>A full path; Windows-style separators name the same file here.</summary>
        public static string FullPath(string path)
        {
            if (Path.DirectorySeparatorChar == '/') path = path.Replace('\\', '/');
            return Path.GetFullPath(path);
        }

        /// <summary>Reads a file by its content: a zip package (.docx and the like), flat-OPC XML,
        /// or anything else LibreOffice reads.</summary>
        public static WordPackage Load(string path)
        {
            byte[] head = new byte[4];
            using (FileStream fs = File.OpenRead(path)) fs.Read(head, 0, 4);
            if (head[0] == 'P' && head[1] == 'K' && head[2] == 3 && head[3] == 4)
            {
                try { return WordPackage.FromDocx(path); }
                catch (Exception) { /* not an OPC package: LibreOffice below */ }
            }
            else
            {
                try
                {
                    XmlDocument probe = new XmlDocument();
                    probe.PreserveWhitespace = false;
                    probe.Load(path);
                    if (probe.DocumentElement.LocalName == "package" && probe.DocumentElement.NamespaceURI == WordPackage.PKG)
                        return new WordPackage(probe);
                }
                catch (XmlException) { }
            }
            string dir = TempDir();
            try
            {
                string docx = RunSoffice(path, "docx:MS Word 2007 XML", Path.Combine(dir, "out"));
                return WordPackage.FromDocx(docx);
            }
            finally { TryDelete(dir); }
        }

        /// <summary>Saves in the given format; without one the extension chooses.</summary>
        public static void Save(WordPackage pkg, string path, WdSaveFormat? format)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            WdSaveFormat f = format ?? FormatOf(ext);
            switch (f)
            {
                case WdSaveFormat.wdFormatDocumentDefault:
                case WdSaveFormat.wdFormatXMLDocument:
                case WdSaveFormat.wdFormatXMLDocumentMacroEnabled:
                case WdSaveFormat.wdFormatXMLTemplate:
                case WdSaveFormat.wdFormatXMLTemplateMacroEnabled:
                    pkg.SaveDocx(path);
                    return;
                case WdSaveFormat.wdFormatFlatXML:
                // In Word, wdFormatXML is the older Word 2003 XML format. Here it is written in
                // the same flat-OPC form as wdFormatFlatXML.
                case WdSaveFormat.wdFormatXML:
                    File.WriteAllText(path, pkg.ToFlat(), new System.Text.UTF8Encoding(false));
                    return;
            }
            string target = Filter(f);
            string dir = TempDir();
            try
            {
                string input = Path.Combine(dir, "document.docx");
                pkg.SaveDocx(input);
                string result = RunSoffice(input, target, Path.Combine(dir, "out"));
                if (File.Exists(path)) File.Delete(path);
                File.Move(result, path);
            }
            finally { TryDelete(dir); }
        }

        static WdSaveFormat FormatOf(string ext)
        {
            switch (ext)
            {
                case ".xml": return WdSaveFormat.wdFormatFlatXML;
                case ".doc": return WdSaveFormat.wdFormatDocument;
                case ".rtf": return WdSaveFormat.wdFormatRTF;
                case ".htm":
                case ".html": return WdSaveFormat.wdFormatHTML;
                case ".txt": return WdSaveFormat.wdFormatText;
                case ".pdf": return WdSaveFormat.wdFormatPDF;
                default: return WdSaveFormat.wdFormatDocumentDefault;
            }
        }

        /// <summary>LibreOffice's target (extension:filter[:options]) for a Word save format.</summary>
        static string Filter(WdSaveFormat f)
        {
            switch (f)
            {
                case WdSaveFormat.wdFormatDocument:
                // Word saves wdFormatTemplate as a .dot template. Here it becomes a plain Word 97
                // document.
                case WdSaveFormat.wdFormatTemplate:
                    return "doc:MS Word 97";
                case WdSaveFormat.wdFormatRTF:
                    return "rtf:Rich Text Format";
                case WdSaveFormat.wdFormatHTML:
                case WdSaveFormat.wdFormatFilteredHTML:
                // In Word, a web archive is a single MHTML file and filtered HTML drops Office
                // markup. Here both give the same HTML as wdFormatHTML.
                case WdSaveFormat.wdFormatWebArchive:
                    return "html:HTML (StarWriter)";
                case WdSaveFormat.wdFormatText:
                // Word ends each displayed line with a break in the LineBreaks formats. Here they
                // give the same text as their plain counterparts.
                case WdSaveFormat.wdFormatTextLineBreaks:
                    return "txt:Text (encoded):MS_1252,CRLF,,,";
                case WdSaveFormat.wdFormatDOSText:
                case WdSaveFormat.wdFormatDOSTextLineBreaks:
                    return "txt:Text (encoded):IBM_850,CRLF,,,";
                case WdSaveFormat.wdFormatUnicodeText:
                    return "txt:Text (encoded):UNICODE,CRLF,,,";
                case WdSaveFormat.wdFormatPDF:
                    return "pdf:writer_pdf_Export";
                // wdFormatXPS, which Word can save, throws here like every other format not named
                // above.
                default:
                    throw new System.Runtime.InteropServices.COMException("The file format " + f + " is not supported.");
            }
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "wordstandin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static void TryDelete(string dir)
        {
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>Runs soffice on one file; returns the converted file.</summary>
        static string RunSoffice(string input, string target, string outDir)
        {
            Directory.CreateDirectory(outDir);
            // A profile of its own for each run (beside the output, removed with it) keeps runs
            // apart from each other and from a LibreOffice the user has open.
            string profile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(outDir)), "profile");
            ProcessStartInfo psi = new ProcessStartInfo("soffice");
            psi.Arguments = "-env:UserInstallation=" + new Uri(profile).AbsoluteUri
                + " --headless --norestore --nologo --convert-to " + Quote(target)
                + " --outdir " + Quote(outDir) + " " + Quote(input);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            string output;
            using (Process p = Process.Start(psi))
            {
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(180000))
                {
                    try { p.Kill(); } catch (Exception) { }
                    throw new System.Runtime.InteropServices.COMException("LibreOffice did not finish converting " + input);
                }
                output += err.Result;
            }
            string ext = target.Substring(0, target.IndexOf(':'));
            string result = Path.Combine(outDir, Path.GetFileNameWithoutExtension(input) + "." + ext);
            if (!File.Exists(result))
                throw new System.Runtime.InteropServices.COMException("LibreOffice could not convert " + input + ": " + output.Trim());
            return result;
        }

        static string Quote(string s)
        {
            return "\"" + s.Replace("\"", "\\\"") + "\"";
        }
    }
}
