// Stand-in for the data types of SyteLio.ServerAccess (the maker's server client).
// ContentDescriptor and UserGroup are read by DataView files without a using line, so they live
// in namespace SyteLio; the others are in SyteLio.ServerAccess.
using System;

namespace SyteLio
{
    /// <summary>One entry of the service catalog (or a user group): id, display text and external id.</summary>
    [Serializable]
    public class ContentDescriptor
    {
        public ObjectId objectId;
        public string description;
        public string externalId;
    }

    /// <summary>A user group as saveUserGroup takes it.</summary>
    [Serializable]
    public class UserGroup
    {
        public ObjectId objectId;
        public string name;
        public string description;
    }
}

namespace SyteLio.ServerAccess
{
    /// <summary>An author in a listing of the author service. authorStatus: 0 Disabled, 1 Training, 2 Transcription.</summary>
    [Serializable]
    public class AuthorDescriptor : ContentDescriptor
    {
        public int authorStatus;
        public double qualityScore;
    }

    /// <summary>One part of a person's name; type is PFX, GIV, FAM or SFX (the second GIV is the middle name).</summary>
    [Serializable]
    public class EntityNamePart
    {
        public string type;
        public string text;

        public EntityNamePart()
        {
        }

        public EntityNamePart(string type, string text)
        {
            this.type = type;
            this.text = text;
        }
    }

    /// <summary>A person's name as a list of parts, in the order prefix, first, middle, last, suffix.</summary>
    [Serializable]
    public class EntityName
    {
        public EntityNamePart[] entityNamePart = new EntityNamePart[0];
    }

    /// <summary>An author's profile: external id (the author's login id), object id and name.</summary>
    [Serializable]
    public class AuthorProfile
    {
        public ObjectId objectId;
        public string externalId;
        public EntityName name;
    }

    /// <summary>Reads the parts of an EntityName by type; a missing part gives "".</summary>
    public static class EntityNameTools
    {
        private static string get(EntityName name, string type, int occurrence)
        {
            if (name == null || name.entityNamePart == null)
                return "";
            foreach (EntityNamePart part in name.entityNamePart)
            {
                if (part != null && part.type == type)
                {
                    if (occurrence == 0)
                        return part.text == null ? "" : part.text;
                    occurrence--;
                }
            }
            return "";
        }

        public static string getPrefix(EntityName name) { return get(name, "PFX", 0); }
        public static string getFirstName(EntityName name) { return get(name, "GIV", 0); }
        public static string getMiddleName(EntityName name) { return get(name, "GIV", 1); }
        public static string getLastName(EntityName name) { return get(name, "FAM", 0); }
        public static string getSuffix(EntityName name) { return get(name, "SFX", 0); }
    }
}
