// Stand-in for Word's document variables (Microsoft.Office.Interop.Word.Variables and Variable),
// kept in the document's settings as w:docVars/w:docVar (w:name, w:val).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Microsoft.Office.Interop.Word
{
    public class Variables : IEnumerable
    {
        const string W = WordPackage.W;
        private readonly Document doc_;

        internal Variables(Document doc)
        {
            doc_ = doc;
        }

        XmlElement DocVars(bool create)
        {
            XmlElement settings = doc_.Package.Settings(create);
            if (settings == null) return null;
            XmlElement vars = WordPackage.Child(settings, W, "docVars");
            if (vars == null && create)
            {
                vars = settings.OwnerDocument.CreateElement("w", "docVars", W);
                settings.AppendChild(vars);
            }
            return vars;
        }

        List<Variable> All()
        {
            List<Variable> list = new List<Variable>();
            XmlElement vars = DocVars(false);
            if (vars != null)
                foreach (XmlElement e in vars.ChildNodes.OfElements())
                    if (e.IsW("docVar")) list.Add(new Variable(doc_, e));
            return list;
        }

        public int Count { get { return All().Count; } }

        /// <summary>By name or 1-based number; a name that is not there throws, as in Word.</summary>
        public Variable Item(ref object Index)
        {
            List<Variable> list = All();
            if (Index is string)
            {
                foreach (Variable v in list)
                    if (string.Equals(v.Name, (string)Index, StringComparison.OrdinalIgnoreCase)) return v;
            }
            else
            {
                int i = Convert.ToInt32(Index);
                if (i >= 1 && i <= list.Count) return list[i - 1];
            }
            throw new System.Runtime.InteropServices.COMException("The requested member of the collection does not exist.");
        }

        [IndexerName("Items")]
        public Variable this[object Index] { get { return Item(ref Index); } }

        /// <summary>Adds a variable; one of that name already there takes the new value.</summary>
        public Variable Add(string Name, ref object Value)
        {
            string value = Value == null || Value == Type.Missing ? "" : Convert.ToString(Value);
            foreach (Variable v in All())
                if (string.Equals(v.Name, Name, StringComparison.OrdinalIgnoreCase))
                {
                    v.Value = value;
                    return v;
                }
            XmlElement vars = DocVars(true);
            XmlElement e = vars.OwnerDocument.CreateElement("w", "docVar", W);
            e.SetAttribute("name", W, Name);
            e.SetAttribute("val", W, value);
            vars.AppendChild(e);
            doc_.Version++;
            doc_.Saved = false;
            return new Variable(doc_, e);
        }

        public IEnumerator GetEnumerator() { return All().GetEnumerator(); }
    }

    public class Variable
    {
        const string W = WordPackage.W;
        private readonly Document doc_;
        private readonly XmlElement e_;

        internal Variable(Document doc, XmlElement e)
        {
            doc_ = doc;
            e_ = e;
        }

        public string Name { get { return e_.GetAttribute("name", W); } }

        public string Value
        {
            get { return e_.GetAttribute("val", W); }
            set
            {
                e_.SetAttribute("val", W, value ?? "");
                doc_.Version++;
                doc_.Saved = false;
            }
        }

        public void Delete()
        {
            XmlNode vars = e_.ParentNode;
            if (vars == null) return;
            vars.RemoveChild(e_);
            if (vars.SelectSingleNode("*") == null) vars.ParentNode.RemoveChild(vars);
            doc_.Version++;
            doc_.Saved = false;
        }
    }
}
