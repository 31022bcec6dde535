// Stand-in for Word's Document (Microsoft.Office.Interop.Word.Document): one document held as
// flat-OPC WordML, with its stories, AMP elements (w:customXml), variables (w:docVars), saving and
// closing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Document
    {
        /// <summary>Word's "Command failed", as Save throws it when Save As is cancelled.</summary>
        internal const int CommandFailed = unchecked((int)0x800A1066);

        private readonly Application app_;
        internal WordPackage Package;
        internal int Version;
        // Word serializes calls from other threads (the add-in's error checker runs on one); the
        // stand-in takes this lock around reads and edits of the document's XML.
        internal readonly object Sync = new object();
        internal Story MainStory;
        private readonly Dictionary<XmlElement, Story> otherStories_ = new Dictionary<XmlElement, Story>();
        private readonly Dictionary<XmlElement, XMLNode> nodes_ = new Dictionary<XmlElement, XMLNode>();
        private string fullName_;
        private string name_;
        private Window window_;

        internal Document(Application app, WordPackage package, string fullName)
        {
            app_ = app;
            Package = package;
            fullName_ = fullName;
            name_ = fullName == null ? null : System.IO.Path.GetFileName(fullName);
            XmlElement body = package.Body();
            if (body == null) throw new InvalidOperationException("The package has no document body.");
            MainStory = new Story(this, body, WdStoryType.wdMainTextStory);
            Saved = true;
        }

        internal void SetNewName(string name)
        {
            name_ = name;
        }

        public Application Application { get { return app_; } }

        public string FullName { get { return fullName_ ?? name_; } }
        public string Name { get { return name_; } }
        public string Path { get { return fullName_ == null ? "" : System.IO.Path.GetDirectoryName(fullName_); } }
        public bool Saved { get; set; }
        public bool ReadOnly { get; internal set; }

        /// <summary>The document as flat-OPC WordML (pkg:package), without indentation.</summary>
        public string WordOpenXML { get { return Package.ToFlat(); } }

        public Window ActiveWindow
        {
            get
            {
                if (window_ == null) window_ = new Window(this);
                return window_;
            }
        }

        public Range Content { get { return new Range(MainStory, 0, MainStory.Length); } }

        public Range Range(ref object Start, ref object End)
        {
            int s = Start == null || Start == Type.Missing ? 0 : Convert.ToInt32(Start);
            int e = End == null || End == Type.Missing ? MainStory.Length : Convert.ToInt32(End);
            return new Range(MainStory, s, e);
        }

        public void Activate()
        {
            if (app_ != null) app_.Activate(this);
        }

        /// <summary>Every AMP element of the main story, in document order.</summary>
        public XMLNodes XMLNodes
        {
            get { lock (Sync) return XMLNodes.ForRange(MainStory, 0, MainStory.Length, true); }
        }

        /// <summary>The AMP elements that break the schemas attached to the document.</summary>
        public XMLNodes XMLSchemaViolations
        {
            get { lock (Sync) return SchemaCheck.Violations(this); }
        }

        public StoryRanges StoryRanges { get { return new StoryRanges(this); } }
        public Sections Sections { get { return new Sections(this); } }
        public Variables Variables { get { return new Variables(this); } }

        // ------------------------------------------------------------------ internals

        internal XMLNode NodeFor(XmlElement e)
        {
            if (e == null) return null;
            XMLNode n;
            if (!nodes_.TryGetValue(e, out n))
            {
                n = new XMLNode(this, e, null);
                nodes_[e] = n;
            }
            return n;
        }

        internal Story StoryOf(XmlNode n)
        {
            if (MainStory.Contains(n)) return MainStory;
            foreach (Story s in otherStories_.Values)
                if (s.Contains(n)) return s;
            return MainStory;
        }

        internal Story StoryFor(XmlElement root, WdStoryType type)
        {
            Story s;
            if (!otherStories_.TryGetValue(root, out s))
            {
                s = new Story(this, root, type);
                otherStories_[root] = s;
            }
            return s;
        }

        internal void Edited()
        {
            if (app_ != null) app_.DocumentEdited(this);
        }

        /// <summary>Namespace URIs of the schemas attached to the document (w:attachedSchema).</summary>
        internal List<string> AttachedSchemas()
        {
            List<string> list = new List<string>();
            XmlElement settings = Package.Settings(false);
            if (settings != null)
                foreach (XmlElement e in settings.ChildNodes.OfElements())
                    if (e.IsW("attachedSchema")) list.Add(e.GetAttribute("val", WordPackage.W));
            return list;
        }

        internal void AttachSchema(string uri)
        {
            if (AttachedSchemas().Contains(uri)) return;
            XmlElement settings = Package.Settings(true);
            XmlElement e = settings.OwnerDocument.CreateElement("w", "attachedSchema", WordPackage.W);
            e.SetAttribute("val", WordPackage.W, uri);
            settings.AppendChild(e);
            Version++;
        }

        // ------------------------------------------------------------------ saving and closing

        static bool Given(object o)
        {
            return o != null && o != Type.Missing && !(o is System.Reflection.Missing);
        }

        /// <summary>Saves the document; one never saved asks for a file name (Save As), and a
        /// cancelled Save As makes Save fail, as Word's does.</summary>
        public void Save()
        {
            if (fullName_ == null)
            {
                object name = AskFileName();
                if (name == null) throw new System.Runtime.InteropServices.COMException("Command failed", CommandFailed);
                object missing = Type.Missing;
                SaveAs(ref name, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                return;
            }
            if (app_ != null && app_.RaiseBeforeSave(this, false)) return;
            OfficeConverter.Save(Package, fullName_, null);
            Saved = true;
        }

        /// <summary>Word's Save As dialog, shown modally over the window; null when cancelled.</summary>
        string AskFileName()
        {
            using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.Title = "Save As";
                dialog.Filter = "Word Document (*.docx)|*.docx|Word XML Document (*.xml)|*.xml";
                dialog.DefaultExt = "docx";
                dialog.FileName = name_ + ".docx";
                System.Windows.Forms.IWin32Window owner = app_ == null ? null : app_.FormIfCreated;
                return dialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK ? dialog.FileName : null;
            }
        }

        /// <summary>Saves under a new name and format. Of the arguments only FileName and
        /// FileFormat are used; without a format the file name's extension chooses it.</summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments,
            ref object Password, ref object AddToRecentFiles, ref object WritePassword,
            ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding,
            ref object AddBiDiMarks)
        {
            if (app_ != null && app_.RaiseBeforeSave(this, true)) return;
            string path = Given(FileName) ? OfficeConverter.FullPath((string)FileName)
                : (fullName_ ?? System.IO.Path.Combine(Environment.CurrentDirectory, name_ + ".docx"));
            WdSaveFormat? format = null;
            if (Given(FileFormat)) format = (WdSaveFormat)Convert.ToInt32(FileFormat);
            OfficeConverter.Save(Package, path, format);
            // Like Word, the document now goes by the new name.
            fullName_ = path;
            name_ = System.IO.Path.GetFileName(path);
            if (app_ != null && app_.FormIfCreated != null && app_.ActiveDocument == this) app_.FormIfCreated.ShowDocument(this);
            Saved = true;
        }

        /// <summary>Closes the document; it is saved first only when SaveChanges is
        /// wdSaveChanges (-1) or true.</summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (app_ != null && app_.RaiseBeforeClose(this)) return;
            if (Given(SaveChanges) && (SaveChanges is bool ? (bool)SaveChanges : Convert.ToInt32(SaveChanges) == -1) && !Saved)
                Save();
            if (app_ != null)
            {
                app_.Documents.Remove(this);
                app_.DocumentClosed(this);
            }
        }
    }

    /// <summary>Stand-in for Word's StoryRanges: the main story and the headers and footers that
    /// exist.</summary>
    public class StoryRanges : IEnumerable
    {
        private readonly Document doc_;

        internal StoryRanges(Document doc)
        {
            doc_ = doc;
        }

        List<Range> All()
        {
            List<Range> list = new List<Range>();
            list.Add(new Range(doc_.MainStory, 0, doc_.MainStory.Length));
            foreach (HeaderFooter hf in Sections.HeadersAndFooters(doc_))
                if (hf.Exists) list.Add(hf.Range);
            return list;
        }

        public int Count { get { return All().Count; } }

        public Range this[WdStoryType Index]
        {
            get
            {
                foreach (Range r in All())
                    if (r.StoryType == Index) return r;
                throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
            }
        }

        public IEnumerator GetEnumerator()
        {
            return All().GetEnumerator();
        }
    }
}
