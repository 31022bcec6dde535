// Stand-in for the maker's author service client: authors are the catalog nodes of type Author
// directly below the node of the author service (the service's oid root).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SyteLio.ServerAccess
{
    public class AuthorServiceCache
    {
        private readonly Store store_;
        private readonly AuthorControl control_;

        internal AuthorServiceCache(Store store)
        {
            store_ = store;
            control_ = new AuthorControl(store);
        }

        private static List<XmlElement> authorsOf(XmlDocument doc, ObjectId svc)
        {
            List<XmlElement> list = new List<XmlElement>();
            foreach (XmlElement c in Store.Children(Store.NeedNode(doc, svc)))
                if (Store.IsType(c, "Author"))
                    list.Add(c);
            return list;
        }

        private static XmlElement authorByExternalId(XmlDocument doc, ObjectId svc, string externalId)
        {
            foreach (XmlElement a in authorsOf(doc, svc))
                if (a.GetAttribute("externalId") == externalId)
                    return a;
            return null;
        }

        private static XmlElement needAuthor(XmlDocument doc, ObjectId oid)
        {
            XmlElement a = Store.NeedNode(doc, oid);
            if (!Store.IsType(a, "Author"))
                throw new ArgumentException(ObjectIdTools.toString(oid) + " is not an author.");
            return a;
        }

        /// <summary>The service's authors with status and quality score (update asks for a fresh listing; the store is always read anew).</summary>
        public AuthorDescriptor[] listAuthorContent(ObjectId svc, bool update)
        {
            List<AuthorDescriptor> list = new List<AuthorDescriptor>();
            foreach (XmlElement a in authorsOf(store_.Read(), svc))
                list.Add(Store.DescribeAuthor(a));
            return list.ToArray();
        }

        /// <summary>The older listing: the service's authors without status and score.</summary>
        public ContentDescriptor[] listContent(ObjectId svc)
        {
            List<ContentDescriptor> list = new List<ContentDescriptor>();
            foreach (XmlElement a in authorsOf(store_.Read(), svc))
                list.Add(Store.Describe(a));
            return list.ToArray();
        }

        public AuthorProfile getAuthorProfile(ObjectId oid)
        {
            return profileOf(needAuthor(store_.Read(), oid));
        }

        public AuthorProfile getAuthorProfileForExternalId(ObjectId svc, string externalId)
        {
            XmlElement a = authorByExternalId(store_.Read(), svc, externalId);
            if (a == null)
                throw new ArgumentException("No author with id '" + externalId + "' in service " + ObjectIdTools.toString(svc) + ".");
            return profileOf(a);
        }

        /// <summary>
        /// Creates the author (when its objectId is null or unknown) or updates it; returns its id.
        /// External ids are unique within a service.
        /// </summary>
        public ObjectId saveAuthorProfile(ObjectId svc, AuthorProfile profile)
        {
            if (profile == null || profile.externalId == null || profile.externalId.Trim().Length == 0)
                throw new ArgumentException("An author needs an external id.");
            return store_.Change(delegate(XmlDocument doc)
            {
                XmlElement author = profile.objectId == null ? null : Store.FindNode(doc, profile.objectId.root);
                XmlElement same = authorByExternalId(doc, svc, profile.externalId);
                if (same != null && same != author)
                    throw new ArgumentException("The id '" + profile.externalId + "' is already used by another author.");
                if (author == null)
                {
                    author = Store.AddChild(Store.NeedNode(doc, svc), "Author");
                    author.SetAttribute("status", "1");
                    author.SetAttribute("qualityScore", "0");
                }
                author.SetAttribute("externalId", profile.externalId);
                writeName(author, profile.name);
                return Store.IdOf(author);
            });
        }

        public void deleteAuthorProfile(ObjectId oid)
        {
            store_.Change(delegate(XmlDocument doc)
            {
                XmlElement a = needAuthor(doc, oid);
                Store.RemoveNode(a);
                return true;
            });
        }

        /// <summary>Status: 0 Disabled, 1 Training Enabled, 2 Transcription Enabled.</summary>
        public void setAuthorStatus(ObjectId svc, ObjectId author, int status)
        {
            if (status < 0 || status > 2)
                throw new ArgumentException("Unknown author status " + status + ".");
            store_.Change(delegate(XmlDocument doc)
            {
                needAuthor(doc, author).SetAttribute("status", status.ToString(CultureInfo.InvariantCulture));
                return true;
            });
        }

        public void updateExternalId(ObjectId svc, string oldExternalId, string newExternalId)
        {
            store_.Change(delegate(XmlDocument doc)
            {
                XmlElement a = authorByExternalId(doc, svc, oldExternalId);
                if (a == null)
                    throw new ArgumentException("No author with id '" + oldExternalId + "' in service " + ObjectIdTools.toString(svc) + ".");
                if (authorByExternalId(doc, svc, newExternalId) != null)
                    throw new ArgumentException("The id '" + newExternalId + "' is already used by another author.");
                a.SetAttribute("externalId", newExternalId);
                return true;
            });
        }

        public AuthorControl getAuthorControl()
        {
            return control_;
        }

        internal static AuthorProfile profileOf(XmlElement a)
        {
            AuthorProfile p = new AuthorProfile();
            p.objectId = Store.IdOf(a);
            p.externalId = a.GetAttribute("externalId");
            p.name = new EntityName();
            List<EntityNamePart> parts = new List<EntityNamePart>();
            foreach (XmlElement part in a.SelectNodes("name/part"))
                parts.Add(new EntityNamePart(part.GetAttribute("type"), part.InnerText));
            p.name.entityNamePart = parts.ToArray();
            return p;
        }

        /// <summary>Writes the name parts; the description becomes "Prefix First Middle Last Suffix" without empty parts.</summary>
        private static void writeName(XmlElement a, EntityName name)
        {
            foreach (XmlNode old in a.SelectNodes("name"))
                a.RemoveChild(old);
            if (name == null)
                return;
            XmlElement n = a.OwnerDocument.CreateElement("name");
            if (name.entityNamePart != null)
                foreach (EntityNamePart part in name.entityNamePart)
                {
                    if (part == null)
                        continue;
                    XmlElement e = a.OwnerDocument.CreateElement("part");
                    e.SetAttribute("type", part.type == null ? "" : part.type);
                    e.InnerText = part.text == null ? "" : part.text;
                    n.AppendChild(e);
                }
            a.PrependChild(n);
            List<string> words = new List<string>();
            foreach (string w in new string[] { EntityNameTools.getPrefix(name), EntityNameTools.getFirstName(name),
                EntityNameTools.getMiddleName(name), EntityNameTools.getLastName(name), EntityNameTools.getSuffix(name) })
                if (w.Trim().Length > 0)
                    words.Add(w.Trim());
            a.SetAttribute("description", string.Join(" ", words.ToArray()));
        }
    }

    /// <summary>Reads an author's status.</summary>
    public class AuthorControl
    {
        private readonly Store store_;

        internal AuthorControl(Store store)
        {
            store_ = store;
        }

        public int getAuthorStatus(ObjectId author)
        {
            return Store.DescribeAuthor(Store.NeedNode(store_.Read(), author)).authorStatus;
        }
    }
}
