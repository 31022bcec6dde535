// Stand-in for the maker's vocabulary web service client: reads <vocabulary> elements of the store.
using System;
using System.Collections.Generic;
using System.Xml;

namespace SyteLio.ServerAccess
{
    /// <summary>Code systems (e.g. MM-LOINC, MM-LOINC-SF) kept per catalog level (oid root).</summary>
    public class WSVocabularyImplService
    {
        private readonly Store store_;

        internal WSVocabularyImplService(Store store)
        {
            store_ = store;
        }

        private XmlElement find(XmlDocument doc, ObjectId oid, string codeSystem)
        {
            foreach (XmlElement v in doc.SelectNodes("/store/vocabulary"))
                if (v.GetAttribute("oid") == oid.root && v.GetAttribute("codeSystem") == codeSystem)
                    return v;
            throw new ArgumentException("No vocabulary " + codeSystem + " at " + oid.root + ".");
        }

        /// <summary>When the code system was last changed at that level; throws when the level has none.</summary>
        public Time getUpdateTime(ObjectId oid, string codeSystem)
        {
            return new Time(find(store_.Read(), oid, codeSystem).GetAttribute("updateTime"));
        }

        /// <summary>The entries of the code system at that level; throws when the level has none.</summary>
        public VocabularyEntry[] getContent(ObjectId oid, string codeSystem)
        {
            XmlElement v = find(store_.Read(), oid, codeSystem);
            List<VocabularyEntry> entries = new List<VocabularyEntry>();
            foreach (XmlElement e in v.SelectNodes("entry"))
            {
                VocabularyEntry entry = toEntry(e, codeSystem);
                List<CodeRelation> relations = new List<CodeRelation>();
                foreach (XmlElement r in e.SelectNodes("related"))
                {
                    CodeRelation relation = new CodeRelation();
                    relation.relatedCode = toEntry(r, codeSystem);
                    relations.Add(relation);
                }
                if (relations.Count > 0)
                    entry.codeRelations = relations.ToArray();
                entries.Add(entry);
            }
            return entries.ToArray();
        }

        private static VocabularyEntry toEntry(XmlElement e, string codeSystem)
        {
            VocabularyEntry entry = new VocabularyEntry();
            entry.code = e.GetAttribute("code");
            entry.codeSystem = codeSystem;
            entry.displayName = e.GetAttribute("displayName");
            return entry;
        }
    }
}
