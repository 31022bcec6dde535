/*
 * Keeps the template libraries keyed by library name and saves them through an index file in the
 * user library directory. saveToFile first makes each library write its own file, then lists every
 * library except WordTools.WELREVAN_LIB in the index: local ones get an empty filename and
 * external ones get their file path. loadFromFile reads that index back and loads each entry
 * through TemplateLibrary.LoadFromFile. A rename removes the old key, changes the name, adds the
 * entry again and rewrites the index.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Xml;

namespace AMP.TaskPanel.Templates
{
    public class TemplateLibraryCollection
    {
        /// <summary>
        /// Keyed by LibName; Hashtable.Add throws ArgumentException on a duplicate name, so addLib
        /// and loadFromDOM fail if a library with that name is already present.
        /// </summary>
        private Hashtable libData;       

        /* Creates an empty template library. */
        public TemplateLibraryCollection()
        {            
            libData = new Hashtable();
        }

        /* Initialize from DOM node. */
        public TemplateLibraryCollection(XmlElement collectionNode, 
            String filename)
        {
            libData = new Hashtable();
            loadFromDOM(collectionNode, filename);
        }

        /* Write the template libraries to file. */
        public void saveToFile()
        {
            /* Find the location of the user templates, and ensure that 
             * they exist */

            string uld = WordTools.GetUserLibDir();
            if (!Directory.Exists(uld))
            {
                Directory.CreateDirectory(uld);
            }

            StreamWriter sw = new StreamWriter(
                uld + "\\AMPlib.Index.xml", false);
            sw.Write("<?xml version='1.0'?>\n");
            sw.Write("<libCollection>");
            string filen;
            foreach (TemplateLibrary lib in libData.Values)
            {
                // WELREVAN_LIB is neither saved nor listed, so loadFromFile never restores it from
                // the index.
                if ((lib as TemplateLibrary).LibName != WordTools.WELREVAN_LIB)
                {
                    (lib as TemplateLibrary).SaveToFile();
                    // An empty filename marks a local library, which loadFromFile later finds by
                    // name as AMPlib_<name>.xml in the user library directory.
                    filen = "";
                    if (!(lib as TemplateLibrary).IsLocal)
                    {
                        filen = (lib as TemplateLibrary).Filename;
                    }
                    // The name is escaped as element text, while the path sits in CDATA, so
                    // reading InnerText back returns the raw path.
                    sw.Write("<lib><name>" +
                        SecurityElement.Escape((lib as TemplateLibrary).LibName) + "</name>" +
                        "<filename><![CDATA[" + filen + "]]></filename></lib>");
                }
            }
            sw.Write("</libCollection>");
            sw.Close();
        }

        /* Load template libraries from file. */
        public void loadFromFile()
        {
            string uld = WordTools.GetUserLibDir();
            if (!Directory.Exists(uld))
            {
                Directory.CreateDirectory(uld);
            }

            string ucollFile = uld + "\\AMPlib.Index.xml";
            if (File.Exists(ucollFile))
            {
                    XmlDocument tdoc = new XmlDocument();
                    tdoc.XmlResolver = null;
                    tdoc.Load(ucollFile);
                    XmlNodeList nodes = tdoc.SelectNodes("/libCollection/lib");
                    TemplateLibrary lib;
                    string libName, filen;
                    foreach (XmlElement node in nodes)
                    {
                        libName = node.SelectSingleNode("name").InnerText;
                        filen = node.SelectSingleNode("filename").InnerText;
                        // For example, <filename><![CDATA[]]></filename> gives empty text, so the
                        // library loads by name as local; a path instead loads that file in place,
                        // keeping its filename and starting a file watcher.
                        if (filen.Trim().Length == 0)
                        {
                            lib = TemplateLibrary.LoadFromFile(
                                libName, true);
                        }
                        else
                        {
                            lib = TemplateLibrary.LoadFromFile(
                                filen, false);
                        }
                        // LoadFromFile shows a message and returns null for a missing or
                        // unreadable file, so the entry is skipped and left out of the index at
                        // the next saveToFile.
                        if (lib != null)
                        {
                            addLib(lib);
                        }
                    }
                }
        }

        /* Create template libraries from DOM node. */
        private void loadFromDOM(XmlElement collectionNode, String filename)
        {
            // The path is relative to collectionNode, so that node must sit above the
            // libCollection element; every library receives the same filename.
            XmlNodeList nodes = collectionNode.SelectNodes(
                "libCollection/lib");
            TemplateLibrary tlib;
            foreach (XmlElement node in nodes)
            {
                tlib = new TemplateLibrary(node, filename);
                libData.Add(tlib.LibName, tlib);
            }
        }

        public void addLib(TemplateLibrary data)
        {
            libData.Add(data.LibName, data);
        }

        public Hashtable getLibCollection()
        {
            return libData;
        }

        public bool hasLib(string name)
        {
            return libData.Contains(name);
        }

        public void renameLib(string oldName, string newName)
        {
            TemplateLibrary tlib = 
                getLibCollection()[oldName] as TemplateLibrary;
            getLibCollection().Remove(oldName);
            // This must run before LibName changes, because DeleteFile builds the file path from
            // the current name; for external libraries it does nothing.
            tlib.DeleteFile();
            tlib.LibName = newName;
            addLib(tlib);
            // Rewrites the index and every local library file, creating the file under the new
            // name.
            saveToFile();
        }

        public void renameLibGroup(string libName, string oldGroupName, string newGroupName)
        {
            TemplateLibrary tlib =
                getLibCollection()[libName] as TemplateLibrary;
            tlib.renameGroup(oldGroupName, newGroupName);
            saveToFile();
        }
    }
}
