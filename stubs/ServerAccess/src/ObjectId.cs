// Stand-in for the object identifier types of SyteLio.ServerAccess (the maker's server client).
// They live in namespace SyteLio, which the DataView controls see without a using line.
using System;

namespace SyteLio
{
    /// <summary>
    /// A server object's id: a dotted OID <c>root</c> (a child's root is its parent's root plus one
    /// segment) and an <c>extension</c> naming the node type or the service (may be null).
    /// </summary>
    [Serializable]
    public class ObjectId
    {
        public string root;
        public string extension;

        public ObjectId()
        {
        }

        public ObjectId(string root, string extension)
        {
            this.root = root;
            this.extension = extension;
        }
    }

    /// <summary>
    /// Builds ObjectIds and their string form "root" or "root^extension";
    /// construct(toString(x)) gives x back.
    /// </summary>
    public static class ObjectIdTools
    {
        public const char SEPARATOR = '^';

        public static ObjectId construct(string oid)
        {
            if (oid == null)
                throw new ArgumentNullException("oid");
            int at = oid.IndexOf(SEPARATOR);
            if (at < 0)
                return new ObjectId(oid.Trim(), null);
            return new ObjectId(oid.Substring(0, at).Trim(), oid.Substring(at + 1));
        }

        public static ObjectId construct(string root, string extension)
        {
            return new ObjectId(root, extension);
        }

        public static string toString(ObjectId oid)
        {
            if (oid == null)
                return null;
            if (oid.extension == null)
                return oid.root;
            return oid.root + SEPARATOR + oid.extension;
        }
    }
}
