// Stand-in for the maker's service catalog client: the <catalog> tree of the store. A node's
// children have its oid plus one segment; a service is an ObjectId (node oid, service name).
// Answers of getDataPartitionContentAt are cached here, as the real client caches them;
// getDataPartitionContentAtBypassCache reads the store and refreshes the cache.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SyteLio.ServerAccess
{
    public class ServiceCatalogServiceCache
    {
        /// <summary>Servers before this internal version (2.18) can't list one level (lazy loading).</summary>
        public const int LEVEL_LISTING_VERSION = 2180;

        private readonly Store store_;
        private readonly Hashtable atCache_ = new Hashtable();

        internal ServiceCatalogServiceCache(Store store)
        {
            store_ = store;
        }

        /// <summary>The node's children; throws on a server older than 2.18.</summary>
        public ContentDescriptor[] getDataPartitionContentAt(ObjectId oid)
        {
            lock (atCache_)
            {
                ContentDescriptor[] cached = (ContentDescriptor[])atCache_[oid.root];
                if (cached != null)
                    return cached;
            }
            return getDataPartitionContentAtBypassCache(oid);
        }

        public ContentDescriptor[] getDataPartitionContentAtBypassCache(ObjectId oid)
        {
            XmlDocument doc = store_.Read();
            if (store_.InternalVersion(doc) < LEVEL_LISTING_VERSION)
                throw new NotSupportedException("getDataPartitionContentAt is not supported by this server version.");
            List<ContentDescriptor> list = new List<ContentDescriptor>();
            foreach (XmlElement c in Store.Children(Store.NeedNode(doc, oid)))
                list.Add(Store.Describe(c));
            ContentDescriptor[] result = list.ToArray();
            lock (atCache_)
                atCache_[oid.root] = result;
            return result;
        }

        /// <summary>Every node below (not including) the given one.</summary>
        public ContentDescriptor[] getDataPartitionContentBelow(ObjectId oid)
        {
            List<ContentDescriptor> list = new List<ContentDescriptor>();
            foreach (XmlElement c in Store.Descendants(Store.NeedNode(store_.Read(), oid)))
                list.Add(Store.Describe(c));
            return list.ToArray();
        }

        /// <summary>The services offered at the node itself (null name: all of them).</summary>
        public ObjectId[] listServicesAt(string serviceName, ObjectId oid)
        {
            List<ObjectId> list = new List<ObjectId>();
            addServices(list, Store.NeedNode(store_.Read(), oid), serviceName == null ? null : new string[] { serviceName });
            return list.ToArray();
        }

        /// <summary>The services offered at the node and below it (null name: all of them).</summary>
        public ObjectId[] listServicesBelow(string serviceName, ObjectId oid)
        {
            return listMultipleServicesBelow(serviceName == null ? null : new string[] { serviceName }, oid);
        }

        /// <summary>The services of any of the names (null: all) offered at the node and below it.</summary>
        public ObjectId[] listMultipleServicesBelow(string[] serviceNames, ObjectId oid)
        {
            XmlElement node = Store.NeedNode(store_.Read(), oid);
            List<ObjectId> list = new List<ObjectId>();
            addServices(list, node, serviceNames);
            foreach (XmlElement c in Store.Descendants(node))
                addServices(list, c, serviceNames);
            return list.ToArray();
        }

        private static void addServices(List<ObjectId> list, XmlElement node, string[] names)
        {
            foreach (string name in Store.Services(node))
                if (names == null || Array.IndexOf(names, name) >= 0)
                    list.Add(new ObjectId(node.GetAttribute("oid"), name));
        }
    }
}
