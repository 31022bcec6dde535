using Microsoft.Win32;
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Xml;

namespace AMP.TaskPanel.Templates
{
    /// <summary>
    /// Holds one template library keyed by group name. A null Filename marks a user library kept in
    /// the per-user folder; otherwise the library lives at Filename, for example on a shared drive.
    /// </summary>
    public class TemplateLibrary
    {
        private string libName_;       
        private Hashtable libEntries_;
        private string filename_;

    /// <summary>
    /// Counts pending change events to skip. ExportToFile sets it to 2 so the events raised by its
    /// own write do not trigger a reload.
    /// </summary>
    private int ignoreFileChanged;
    private FileSystemWatcher myWatcher = null;

    public TemplateLibrary(String libName, String filename)
    {
        LibName = libName;
        LibEntries = new Hashtable();
        Filename = filename;
    }

    /// <summary>
    /// The group names the library lists show. Entries keyed WELREVAN_LIB_NUMBERING and
    /// WELREVAN_LIB_SNIPPETS are hidden, so they cannot be selected, renamed or removed.
    /// </summary>
    public ArrayList ShownGroupNames()
    {
        ArrayList names = new ArrayList();
        foreach (String key in LibEntries.Keys)
            if (key != WordTools.WELREVAN_LIB_NUMBERING && key != WordTools.WELREVAN_LIB_SNIPPETS)
                names.Add(key);
        return names;
    }

    public string Filename
    {
        get
        {
            return filename_;
        }
        set
        {
            filename_ = value;
        }
    }

    /**
     * Occurs whenever the file on disk changes. In such a case,
     * the library is re-loaded and the library panel UI is -
     * possibly - refreshed to reflect any changes.
     */
    private void myWatcher_Changed(object sender, FileSystemEventArgs e)
    {
       
        // Ignore file changes created as a result of
        // reading or saving.
        if (ignoreFileChanged > 0)  
        {
            ignoreFileChanged--;
            return;
        }
        // Ignore any file changes marked to be ignored
        ignoreFileChanged++;
        XmlDocument tdoc = new XmlDocument();
        tdoc.XmlResolver = null;
        int x = 0;
        // Tries up to 10 times, 200 ms apart (about 2 seconds), because the file may still be
        // locked or half-written by another writer. If every attempt fails, the entries stay as
        // they were.
        for (x = 0; x < 10; x++)
        {

            try
            {
                tdoc.Load(filename_);
                updateFromDom((XmlElement)
                      tdoc.SelectSingleNode("/lib"));
            }
                // Errors can occur due to concurrency problems
            catch (Exception) 
            {
                System.Threading.Thread.Sleep(200);
                continue;
            }          
            break;
        }
        // The panel is refreshed even when all load attempts failed.
        Library lib = Globals.ThisAddIn.getLibraryPanel();
        if (lib != null && lib.IsHandleCreated)
        {
            lib.BeginInvoke(new MethodInvoker(lib.UpdateFromRibbon));
        }        
    }


    public TemplateLibrary(String libName, Hashtable libEntries, String filename)
        {
            LibName = libName;
            LibEntries = libEntries;
            Filename = filename;
        }

        /* initializes library from DOM node */
        public TemplateLibrary(XmlElement dataNode, String filename)
        {
            Filename = filename;
            libName_ = dataNode.SelectSingleNode("libName").InnerText;            
            updateFromDom(dataNode);
            if (filename != null)
            {
                myWatcher = new FileSystemWatcher(Path.GetDirectoryName(Path.GetFullPath(filename)), Path.GetFileName(filename));
                myWatcher.NotifyFilter = NotifyFilters.LastWrite;
                myWatcher.Changed += new FileSystemEventHandler(myWatcher_Changed);
                myWatcher.EnableRaisingEvents = true;
            }
        }


        /// <summary>
        /// Replaces all groups with those in the node. A repeated group name makes Hashtable.Add
        /// throw and ends the load early.
        /// </summary>
        private void updateFromDom(XmlElement dataNode)
        {
            libEntries_ =
                new Hashtable();
            XmlNodeList entryNodes = dataNode.SelectNodes(
                "libEntries/group");
            TemplateLibraryGroup tgroup;
            foreach (XmlElement entryNode in entryNodes)
            {
                tgroup = new TemplateLibraryGroup(entryNode);
                libEntries_.Add(tgroup.GroupName, tgroup);
            }
        }
         
        /// <summary>
        /// Throws if a group with the same name already exists.
        /// </summary>
        public void AddGroup(TemplateLibraryGroup group)
        {
            libEntries_.Add(group.GroupName, group);
        }

        /// <summary>
        /// The group is removed under its old key before renaming, so it is stored again under the
        /// new name. If newGroupName is already taken, AddGroup throws after the old entry has been
        /// removed.
        /// </summary>
        public void renameGroup(string oldGroupName, string newGroupName)
        {
            TemplateLibraryGroup tgroup =
                (TemplateLibraryGroup)LibEntries[oldGroupName];
            LibEntries.Remove(oldGroupName);
            tgroup.GroupName = newGroupName;
            AddGroup(tgroup);
        }

        /// <summary>
        /// Builds the XML that updateFromDom reads back. The library name is escaped. Groups follow
        /// Hashtable order, so their order in the file can differ between saves.
        /// </summary>
        public string getAsXml()
        {
            string xml = "<lib><libName>" + SecurityElement.Escape(LibName) + "</libName><libEntries>";
            foreach (string key in libEntries_.Keys)
            {
                xml += (libEntries_[key] as TemplateLibraryGroup).getAsXml();
            }
            xml += "</libEntries></lib>";
            return xml;
        }
       

        public String LibName
        {
            get
            {
                return libName_;
            }
            set
            {
                libName_ = value;
            }
        }

    /// <summary>
    /// True for user libraries, which are saved as AMPlib_&lt;LibName&gt;.xml in the user library
    /// folder.
    /// </summary>
    public bool IsLocal
    {
        get
        {
            return (filename_ == null);
        }
    }

        public Hashtable LibEntries
        {
            get
            {
                return libEntries_;
            }
            set
            {
                libEntries_ = value;
            }
        }

        /* Import a library from a file on a local file system or 
         * network drive. If copyLocal is set, the library will
         * be imported into the user library directory */
        public static TemplateLibrary ImportFromFile(String filename, bool copyLocal)
        {         
            XmlDocument tdoc = new XmlDocument();
            tdoc.XmlResolver = null;
            tdoc.Load(filename);

            if (copyLocal)
            {
                return new TemplateLibrary(
                   (XmlElement)tdoc.SelectSingleNode("/lib"), null);
            }
            else
            {
                return new TemplateLibrary(
                   (XmlElement)tdoc.SelectSingleNode("/lib"), filename);
            }
        }

    /* Creates a new library from a file */
    public static TemplateLibrary LoadFromFile(String name, bool isLocal)
    {
        try
        {
            string filen = name;
            // If the library is a user library, locate the 
            // file in the user library directory:
            if (isLocal)
            {
                string uld = WordTools.GetUserLibDir();
                if (!Directory.Exists(uld))
                {
                    Directory.CreateDirectory(uld);
                }
                filen = uld + "\\AMPlib_" + name + ".xml";
            }

            // Ensure that the file exists:
            if (!File.Exists(filen))
            {
                MessageBox.Show(
                    "Could not find library file User Library \n" + filen);
                return null;
            }

            return ImportFromFile(filen, isLocal);           
        }
        catch (System.Exception xe)
        {
            MessageBox.Show("Loading library " + name + " failed: " +
                xe.Message);
            return null;
        }
    }

        /* Export the library to an xml file */
        public void ExportToFile(String filename)
        {
            ignoreFileChanged = 2;
            StreamWriter sw = new StreamWriter(filename,false);
            sw.Write("<?xml version='1.0'?>\n");
            sw.Write(getAsXml());
            sw.Close();
            WordTools.allowEveryoneToChange(filename);
        }

        /* Save the library to file if it is a local file system 
         * library. Has no effect if the library is on a network drive */
        public void SaveToFile()
        {
            // Only save if this library is a local Am-P library
            if (filename_ == null)
            {
                string uld = WordTools.GetUserLibDir();
                if (!Directory.Exists(uld))
                {
                    Directory.CreateDirectory(uld);
                }
                ExportToFile(uld + "\\AMPlib_" + LibName + ".xml");
            }
        }

        /// <summary>
        /// The path comes from the current LibName, so this must run before LibName changes, or the
        /// old file is left behind. A failed delete is ignored.
        /// </summary>
        public void DeleteFile()
        {
            /* Only delete if this library is a local Am-P library */
            if (filename_ == null)
            {
                string uld = WordTools.GetUserLibDir();
                string file = uld + "\\AMPlib_" + LibName + ".xml";
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (System.Exception)
                    {
                        // May not have permissions if Am-P was installed with
                        // administrative rights and is being run without. 
                    }
                }
            }
        }
    }    
}
