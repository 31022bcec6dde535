// Stand-in for the maker's user manager client: user groups are catalog nodes of type UserGroup
// directly below the node of the user manager service (externalId = group name).
using System;
using System.Collections.Generic;
using System.Xml;

namespace SyteLio.ServerAccess
{
    public class UserManagerServiceCache
    {
        private readonly Store store_;

        internal UserManagerServiceCache(Store store)
        {
            store_ = store;
        }

        public ContentDescriptor[] listGroups(ObjectId svc)
        {
            List<ContentDescriptor> list = new List<ContentDescriptor>();
            foreach (XmlElement c in Store.Children(Store.NeedNode(store_.Read(), svc)))
                if (Store.IsType(c, "UserGroup"))
                    list.Add(Store.Describe(c));
            return list.ToArray();
        }

        /// <summary>Adds the group below the service's node; returns its new id. A name already used there is refused.</summary>
        public ObjectId saveUserGroup(ObjectId svc, UserGroup group)
        {
            string name = group.name == null ? "" : group.name;
            return store_.Change(delegate(XmlDocument doc)
            {
                XmlElement service = Store.NeedNode(doc, svc);
                foreach (XmlElement c in Store.Children(service))
                    if (Store.IsType(c, "UserGroup") && c.GetAttribute("externalId") == name)
                        throw new ArgumentException("The group name '" + name + "' is already used.");
                XmlElement g = Store.AddChild(service, "UserGroup");
                g.SetAttribute("externalId", name);
                g.SetAttribute("description", group.description == null ? "" : group.description);
                return Store.IdOf(g);
            });
        }

        public void deleteUserGroup(ObjectId oid)
        {
            store_.Change(delegate(XmlDocument doc)
            {
                XmlElement g = Store.NeedNode(doc, oid);
                if (!Store.IsType(g, "UserGroup"))
                    throw new ArgumentException(ObjectIdTools.toString(oid) + " is not a user group.");
                Store.RemoveNode(g);
                return true;
            });
        }
    }
}
