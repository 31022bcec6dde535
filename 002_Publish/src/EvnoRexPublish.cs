namespace EvnoRexPublish
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.XPath;
    using Publish;
    using Publish.Processing;
    using SyteLio;
    using Wmhelp.XPath2;

    /// <summary>
    /// The engine's public entry: compiles AMP-tagged WordML into an encrypted XSLT 2.0 template
    /// (.AmpTemplate) and renders CDA documents with such a template into WordML.
    /// </summary>
    public class EvnoRexPublish
    {
        /// <summary>
        /// The key Generator encrypts templates with.
        /// </summary>
        private const string TEMPLATE_KEY = "TEMPLATE_ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Debian's Saxon-HE (package libsaxonhe-java) runs the XSLT 2.0 templates.
        /// </summary>
        private const string SAXON_JAR = "/usr/share/java/Saxon-HE.jar";

        /// <summary>
        /// The date FormatCdaDate shows a picture on.
        /// </summary>
        private static readonly DateTime SAMPLE_DATE = new DateTime(2007, 3, 5, 14, 7, 9);

        private static readonly string[] MONTH_NAMES = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        private static readonly string[] DAY_NAMES = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

        // Credentials of the signed-in user. The engine runs locally and needs no server.
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CdsServer { get; set; }
        public string Domain { get; set; }

        /// <summary>
        /// Compiles AMP-tagged flat-OPC WordML into the encrypted template. On failure the WordML
        /// and the exception are written to bugReportFile (when not null) and the exception is
        /// thrown on.
        /// </summary>
        public byte[] CompileAMPTemplate(string wordML, string bugReportFile, string uiVersion)
        {
            try
            {
                return new Generator().Generate(wordML, uiVersion);
            }
            catch (Exception e)
            {
                WriteBugReport(bugReportFile, "WordML", wordML, e);
                throw;
            }
        }

        /// <summary>
        /// Renders a CDA document with a compiled template and returns the WordML as UTF-8 bytes.
        /// On failure the CDA and the exception are written to bugReportFile (when not null) and
        /// the exception is thrown on.
        /// </summary>
        public byte[] Render(byte[] cda, byte[] template, string bugReportFile)
        {
            try
            {
                string xsl = Encoding.UTF8.GetString(CryptoTools.decrypt3des(template, CryptoTools.generateKey(TEMPLATE_KEY)));
                xsl = xsl.Replace(Tools.RENDER_ENGINE_VERSION, Tools.VERSION);
                string wordML = Transform(cda, xsl);
                wordML = PostProcessWml.ListRenumbering(wordML);
                return Encoding.UTF8.GetBytes(wordML);
            }
            catch (Exception e)
            {
                WriteBugReport(bugReportFile, "CDA", Encoding.UTF8.GetString(cda), e);
                throw;
            }
        }

        /// <summary>
        /// Runs the XSLT 2.0 stylesheet on the CDA through Saxon-HE, on temporary files.
        /// </summary>
        private static string Transform(byte[] cda, string xsl)
        {
            string cdaFile = Path.GetTempFileName();
            string xslFile = Path.GetTempFileName();
            string outFile = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(cdaFile, cda);
                File.WriteAllText(xslFile, xsl, new UTF8Encoding(false));

                ProcessStartInfo info = new ProcessStartInfo("java",
                    "-cp \"" + SAXON_JAR + "\" net.sf.saxon.Transform -s:\"" + cdaFile + "\" -xsl:\"" + xslFile + "\" -o:\"" + outFile + "\"");
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                using (Process saxon = Process.Start(info))
                {
                    saxon.OutputDataReceived += delegate { };
                    saxon.BeginOutputReadLine();
                    string messages = saxon.StandardError.ReadToEnd();
                    saxon.WaitForExit();
                    if (saxon.ExitCode != 0)
                    {
                        throw new InvalidOperationException("Rendering failed:\n" + messages);
                    }
                }
                return File.ReadAllText(outFile, Encoding.UTF8);
            }
            finally
            {
                File.Delete(cdaFile);
                File.Delete(xslFile);
                File.Delete(outFile);
            }
        }

        private static void WriteBugReport(string bugReportFile, string inputName, string input, Exception e)
        {
            if (bugReportFile == null) return;
            File.WriteAllText(bugReportFile,
                "Engine version: " + Tools.VERSION + "\r\n\r\n" + e + "\r\n\r\n" + inputName + ":\r\n" + input,
                Encoding.UTF8);
        }

        /// <summary>
        /// Display text of an XSLT date picture such as [M]/[D]/[Y]: the picture applied to a
        /// sample date the way format-dateTime does it.
        /// </summary>
        public static string FormatCdaDate(string picture)
        {
            StringBuilder text = new StringBuilder();
            int i = 0;
            while (i < picture.Length)
            {
                char c = picture[i];
                if ((c == '[' || c == ']') && i + 1 < picture.Length && picture[i + 1] == c)
                {
                    text.Append(c);
                    i += 2;
                }
                else if (c == '[')
                {
                    int close = picture.IndexOf(']', i);
                    if (close < 0) throw new FormatException("Unclosed [ in date picture " + picture);
                    text.Append(FormatComponent(SAMPLE_DATE, picture.Substring(i + 1, close - i - 1).Replace(" ", "")));
                    i = close + 1;
                }
                else if (c == ']')
                {
                    throw new FormatException("Unmatched ] in date picture " + picture);
                }
                else
                {
                    text.Append(c);
                    i++;
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// One variable marker of a date picture: component letter, presentation modifier,
        /// optional ordinal "o", optional ",min-max" width.
        /// </summary>
        private static string FormatComponent(DateTime date, string marker)
        {
            if (marker.Length == 0) throw new FormatException("Empty date picture component");
            char component = marker[0];
            string modifier = marker.Substring(1);
            int minWidth = 1;
            int maxWidth = -1;
            int comma = modifier.IndexOf(',');
            if (comma >= 0)
            {
                string[] widths = modifier.Substring(comma + 1).Split('-');
                modifier = modifier.Substring(0, comma);
                if (widths[0] != "*") minWidth = int.Parse(widths[0], CultureInfo.InvariantCulture);
                if (widths.Length > 1 && widths[1] != "*") maxWidth = int.Parse(widths[1], CultureInfo.InvariantCulture);
            }
            bool ordinal = modifier.Length > 1 && modifier.EndsWith("o");
            if (ordinal) modifier = modifier.Substring(0, modifier.Length - 1);

            int value;
            string name = null;
            switch (component)
            {
                case 'Y': value = date.Year; break;
                case 'M': value = date.Month; name = MONTH_NAMES[date.Month - 1]; break;
                case 'D': value = date.Day; break;
                case 'd': value = date.DayOfYear; break;
                case 'F': value = ((int)date.DayOfWeek + 6) % 7 + 1; name = DAY_NAMES[value - 1]; if (modifier.Length == 0) modifier = "Nn"; break;
                case 'W': value = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday); break;
                case 'H': value = date.Hour; break;
                case 'h': value = (date.Hour + 11) % 12 + 1; break;
                case 'P': value = date.Hour < 12 ? 0 : 1; name = date.Hour < 12 ? "a.m." : "p.m."; if (modifier.Length == 0) modifier = "n"; break;
                case 'm': value = date.Minute; if (modifier.Length == 0) modifier = "01"; break;
                case 's': value = date.Second; if (modifier.Length == 0) modifier = "01"; break;
                default: throw new FormatException("Unknown date picture component " + component);
            }

            if (name != null && (modifier == "N" || modifier == "n" || modifier == "Nn"))
            {
                if (maxWidth > 0 && name.Length > maxWidth) name = name.Substring(0, maxWidth);
                if (modifier == "N") return name.ToUpperInvariant();
                if (modifier == "n") return name.ToLowerInvariant();
                return name;
            }

            int digits = 0;
            foreach (char d in modifier)
            {
                if (char.IsDigit(d)) digits++;
            }
            string number = value.ToString(CultureInfo.InvariantCulture);
            if (component == 'Y')
            {
                // a two-digit picture or maximum width keeps the last digits of the year
                int keep = maxWidth > 0 ? maxWidth : (digits > 1 ? digits : -1);
                if (keep > 0 && number.Length > keep) number = number.Substring(number.Length - keep);
            }
            number = number.PadLeft(Math.Max(minWidth, digits), '0');
            if (ordinal) number += OrdinalSuffix(value);
            return number;
        }

        private static string OrdinalSuffix(int value)
        {
            if (value % 100 >= 11 && value % 100 <= 13) return "th";
            switch (value % 10)
            {
                case 1: return "st";
                case 2: return "nd";
                case 3: return "rd";
                default: return "th";
            }
        }

        /// <summary>
        /// Evaluates an XPath 2.0 expression on an XML document; the cda/hl7 and mm prefixes of
        /// the templates are known. Throws when the path is not valid XPath 2.0.
        /// </summary>
        public static object SaxonXpath(string xml, string xpath)
        {
            XPathNavigator navigator = new XPathDocument(new StringReader(xml)).CreateNavigator();
            XmlNamespaceManager namespaces = new XmlNamespaceManager(navigator.NameTable);
            namespaces.AddNamespace("cda", "urn:hl7-org:v3");
            namespaces.AddNamespace("hl7", "urn:hl7-org:v3");
            namespaces.AddNamespace("mm", "http://welrevan.com/cdaExtensions");
            return navigator.XPath2Evaluate(xpath, namespaces);
        }
    }
}
