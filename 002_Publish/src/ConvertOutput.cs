namespace Publish
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using ICSharpCode.SharpZipLib.Zip;
    using System.Xml.XPath;
    using System.Text;
    using System.IO;

    /// <summary>
    /// Provides support for various manipulations upon the WordML that result.
    /// </summary>
    internal static class ConvertOutput
    {
        /// <summary>
        /// Every XML part gets this declaration, because nav.InnerXml below returns the part
        /// without one.
        /// </summary>
        private const string xmlDec = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";
        /// <summary>
        /// Converts WordML into a valid Word 2007 Document
        /// </summary>
        /// <param name="wordML">Unmodified WordML</param>
        /// <returns>Binary file ready to be saved as a valid WordML file</returns>
        internal static byte[] ToDocx(string wordML)
        {
            // Word needs every part to have a content type. XML parts get an Override entry, and
            // binary parts get a Default entry per file extension.
            List<string> foundTypes = new List<string>();
            Dictionary<string, string> outputFiles = new Dictionary<string, string>();
            Dictionary<string, byte[]> binaryFiles = new Dictionary<string, byte[]>();

            StringBuilder contentTypes = new StringBuilder();
            contentTypes.Append(xmlDec);
            contentTypes.Append("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">");
            contentTypes.Append("<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>");
            contentTypes.Append("<Default Extension=\"xml\" ContentType=\"application/xml\"/>");

            // The input must be a flat package: one root whose children are pkg:part elements
            // carrying pkg:name and pkg:contentType.
            XmlReader reader2 = Tools.ConvertToXmlReader(wordML);

            XmlDocument doc = new XmlDocument();
            doc.Load(reader2);
            XPathNavigator nav = doc.CreateNavigator();
            // The first move goes to the root element and the second to its first pkg:part, which
            // is the first item of the do-while loop below.
            nav.MoveToFirstChild();
            nav.MoveToFirstChild();

            do
            {
                // Get the attributes of the file
                string name = nav.GetAttribute("name", "http://schemas.microsoft.com/office/2006/xmlPackage");
                string type = nav.GetAttribute("contentType", "http://schemas.microsoft.com/office/2006/xmlPackage");
                // This moves into the part's payload (pkg:xmlData or pkg:binaryData). The
                // MoveToParent at the end of the loop returns to the part, so MoveToNext can reach
                // its sibling.
                nav.MoveToFirstChild();

                // Parsing XML
                if (type.EndsWith("xml"))
                {
                    string inner = nav.InnerXml;

                    // Relationship parts are covered by the "rels" Default entry, so they get no
                    // Override.
                    if (!name.EndsWith("rels"))
                    {
                        // The Override PartName keeps its leading "/", which package part names
                        // require. The leading slash is only stripped from the zip entry name
                        // below.
                        contentTypes.Append("<Override PartName=\"" + name + "\" ContentType=\"" + type + "\"" + "/>");
                    }

                    if (name.StartsWith("/"))
                    {
                        name = name.Substring(1);
                    }

                    // A duplicate part name throws ArgumentException here, before any zip output
                    // exists.
                    outputFiles.Add(name, xmlDec + inner);
                }
                // Parsing Binary data (static part of file)
                else
                {
                    if (name.StartsWith("/"))
                    {
                        name = name.Substring(1);
                    }

                    // I assume non-xml is base64 Binary
                    byte[] output = Convert.FromBase64String(
                        nav.InnerXml.Replace("\r\n", "")); // I don't know why the line breaks are showing up, but it's just white space

                    binaryFiles.Add(name, output);
                    // Let's add the filetype
                    string extention = name.Substring(name.LastIndexOf(".") + 1);
                    // Only the first binary part with a given extension sets that extension's
                    // content type. Later parts with the same extension but another type are
                    // ignored.
                    if (!foundTypes.Contains(extention))
                    {
                        foundTypes.Add(extention);
                        contentTypes.Append("<Default Extension=\"" + extention + "\" ContentType=\"" + type + "\"" + "/>");
                    }
                }
                // Move back to parent to get attributes
                nav.MoveToParent();

            } while (nav.MoveToNext());

            contentTypes.Append("</Types>");

            UTF8Encoding utf8 = new UTF8Encoding();
            MemoryStream memoryStream = new MemoryStream();
            ZipOutputStream zOut = null;

            // Take all of the important parts and Zip it together properly for Word 2007
            try
            {
                zOut = new ZipOutputStream(memoryStream);
                zOut.UseZip64 = UseZip64.Off;
                // Level 9 trades CPU time for the smallest output.
                zOut.SetLevel(9);   //Set Compression -- (9 = Best Compression)

                // Dictionary enumeration order is unspecified, so the order of entries in the zip
                // is not fixed. Packages find parts by name, so this is harmless.
                foreach (string name in outputFiles.Keys)
                {
                    ZipEntry entry = new ZipEntry(name);
                    zOut.PutNextEntry(entry);
                    byte[] writeMe = utf8.GetBytes(outputFiles[name]);
                    zOut.Write(writeMe, 0, writeMe.Length);
                    zOut.Flush();
                }

                // Add [Content_Types].xml to the mix
                ZipEntry contentEntry = new ZipEntry("[Content_Types].xml");
                zOut.PutNextEntry(contentEntry);
                byte[] contentBinary = utf8.GetBytes(contentTypes.ToString());
                zOut.Write(contentBinary, 0, contentBinary.Length);
                zOut.Flush();

                foreach (string name in binaryFiles.Keys)
                {
                    ZipEntry entry = new ZipEntry(name);
                    zOut.PutNextEntry(entry);
                    zOut.Write(binaryFiles[name], 0, binaryFiles[name].Length);
                    zOut.Flush();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Finish writes the zip central directory. Without it, the bytes are not a
                // readable zip. If the ZipOutputStream constructor threw, zOut is null here.
                zOut.Finish();
                zOut.Close();
            }

            // ToArray still works after Close has disposed the MemoryStream.
            return memoryStream.ToArray();
        }
    }
}
