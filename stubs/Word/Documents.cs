// Stand-in for Word's Documents collection (Microsoft.Office.Interop.Word.Documents): opens .docx
// and flat-OPC .xml itself and any other format through LibreOffice, and makes new documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Documents : IEnumerable
    {
        private readonly Application app_;
        private readonly List<Document> list_ = new List<Document>();

        internal Documents(Application app)
        {
            app_ = app;
        }

        public Application Application { get { return app_; } }
        public int Count { get { return list_.Count; } }

        internal Document[] ToArray() { return list_.ToArray(); }
        internal Document Last() { return list_[list_.Count - 1]; }
        internal void Remove(Document d) { list_.Remove(d); }

        /// <summary>By 1-based number or by name or full name.</summary>
        public Document Item(ref object Index)
        {
            if (Index is string)
            {
                foreach (Document d in list_)
                    if (string.Equals(d.Name, (string)Index, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(d.FullName, (string)Index, StringComparison.OrdinalIgnoreCase))
                        return d;
                throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
            }
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > list_.Count)
                throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
            return list_[i - 1];
        }

        public IEnumerator GetEnumerator()
        {
            return list_.ToArray().GetEnumerator();
        }

        static bool Given(object o)
        {
            return o != null && o != Type.Missing && !(o is System.Reflection.Missing);
        }

        /// <summary>Opens a file. Of the arguments only FileName, ReadOnly and Visible (the 12th) are
        /// used.</summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly,
            ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate,
            ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate,
            ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            string path = OfficeConverter.FullPath((string)FileName);
            foreach (Document open in list_)
                if (open.FullName == path)
                {
                    app_.Activate(open);
                    return open;
                }
            if (!File.Exists(path))
                throw new System.Runtime.InteropServices.COMException("This file could not be found. (" + path + ")");
            WordPackage pkg = OfficeConverter.Load(path);
            Document doc = new Document(app_, pkg, path);
            doc.ReadOnly = Given(ReadOnly) && Convert.ToBoolean(ReadOnly);
            bool visible = !Given(Visible) || Convert.ToBoolean(Visible);
            list_.Add(doc);
            if (visible || app_.ActiveDocument == null) app_.Activate(doc);
            app_.RaiseDocumentOpen(doc);
            return doc;
        }

        /// <summary>A new blank document (a template path, if given, is read as its start).</summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            // A template path that does not name an existing file is ignored here and a blank
            // document is made, while Word raises an error when it cannot find the template.
            WordPackage pkg = Given(Template) && File.Exists((string)Template)
                ? OfficeConverter.Load((string)Template)
                : WordPackage.Blank();
            // Here the lowest DocumentN name not held by an open document is taken. Word instead
            // counts new documents up through the session, so a closed Document2 is not handed out
            // again.
            int n = 1;
            while (true)
            {
                bool used = false;
                foreach (Document d in list_) if (d.Name == "Document" + n) used = true;
                if (!used) break;
                n++;
            }
            Document doc = new Document(app_, pkg, null);
            doc.SetNewName("Document" + n);
            list_.Add(doc);
            bool visible = !Given(Visible) || Convert.ToBoolean(Visible);
            if (visible || app_.ActiveDocument == null) app_.Activate(doc);
            app_.RaiseNewDocument(doc);
            return doc;
        }
    }
}
