// Stand-in for the maker's document model repository client: reads <abbreviationMap> and
// <documentModel> elements of the store.
using System;
using System.Collections.Generic;
using System.Xml;

namespace SyteLio.ServerAccess
{
    public class DocumentModelRepositoryServiceCache
    {
        private readonly Store store_;

        internal DocumentModelRepositoryServiceCache(Store store)
        {
            store_ = store;
        }

        /// <summary>The AbbreviationMap XML kept for that level, or "" when it has none.</summary>
        public string fetchAbbreviationMap(ObjectId oid)
        {
            foreach (XmlElement m in store_.Read().SelectNodes("/store/abbreviationMap"))
                if (m.GetAttribute("oid") == oid.root)
                {
                    XmlElement map = m.SelectSingleNode("*") as XmlElement;
                    return map == null ? "" : map.OuterXml;
                }
            return "";
        }

        /// <summary>The document models kept at a level or above it (objectId, description = display name).</summary>
        public ContentDescriptor[] listDocumentModels(ObjectId oid)
        {
            List<ContentDescriptor> list = new List<ContentDescriptor>();
            foreach (XmlElement m in store_.Read().SelectNodes("/store/documentModel"))
            {
                string level = m.GetAttribute("level");
                if (level.Length == 0 || oid.root == level || oid.root.StartsWith(level + "."))
                {
                    ContentDescriptor d = new ContentDescriptor();
                    d.objectId = new ObjectId(m.GetAttribute("oid"), "DocumentModel");
                    d.description = m.GetAttribute("displayName");
                    d.externalId = m.GetAttribute("oid");
                    list.Add(d);
                }
            }
            return list.ToArray();
        }

        /// <summary>A document model's XML (root documentModelObject).</summary>
        public string fetchDocumentModel(ObjectId oid)
        {
            foreach (XmlElement m in store_.Read().SelectNodes("/store/documentModel"))
                if (m.GetAttribute("oid") == oid.root)
                {
                    XmlElement model = m.SelectSingleNode("*") as XmlElement;
                    if (model != null)
                        return model.OuterXml;
                }
            throw new ArgumentException("No document model " + oid.root + " on the server.");
        }
    }
}
