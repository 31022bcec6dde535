// Stand-in for the vocabulary data types of SyteLio.ServerAccess (the maker's server client).
// VocabularyEntryArray is what the add-in writes to and reads from its shared directory with
// XmlSerializer: root VocabularyEntryArray, VocabularyEntry children whose own children are in urn:cds.
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace SyteLio.ServerAccess
{
    /// <summary>
    /// A server time stamp in the HL7 form yyyyMMddHHmmss[+-zzzz]; compared by the instant it names.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:cds")]
    public class Time
    {
        public string time = "";

        public Time()
        {
        }

        public Time(string time)
        {
            this.time = time;
        }

        private static DateTime instant(Time t)
        {
            string s = (t == null || t.time == null) ? "" : t.time.Trim();
            if (s.Length == 0)
                return DateTime.MinValue;
            string stamp = s;
            TimeSpan offset = TimeSpan.Zero;
            int sign = Math.Max(s.IndexOf('+'), s.IndexOf('-'));
            if (sign > 0)
            {
                stamp = s.Substring(0, sign);
                string zone = s.Substring(sign + 1).PadRight(4, '0');
                offset = new TimeSpan(int.Parse(zone.Substring(0, 2)), int.Parse(zone.Substring(2, 2)), 0);
                if (s[sign] == '-')
                    offset = offset.Negate();
            }
            stamp = stamp.PadRight(14, '0');
            DateTime local = DateTime.ParseExact(stamp.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            return local - offset;
        }

        public static bool operator <(Time a, Time b)
        {
            return instant(a) < instant(b);
        }

        public static bool operator >(Time a, Time b)
        {
            return instant(a) > instant(b);
        }

        public override string ToString()
        {
            return time;
        }
    }

    /// <summary>A code of a code system with its display name, and the codes it is related to.</summary>
    [Serializable]
    [XmlType(Namespace = "urn:cds")]
    public class VocabularyEntry
    {
        public string code;
        public string codeSystem;
        public string displayName;

        [XmlArrayItem("codeRelations", IsNullable = false)]
        public CodeRelation[] codeRelations;
    }

    /// <summary>A relation of a vocabulary entry to another code.</summary>
    [Serializable]
    [XmlType(Namespace = "urn:cds")]
    public class CodeRelation
    {
        public VocabularyEntry relatedCode;
    }

    /// <summary>The content of one code system with the server's update time, as the add-in stores it.</summary>
    [Serializable]
    [XmlRoot("VocabularyEntryArray")]
    public class VocabularyEntryArray
    {
        [XmlElement("VocabularyEntry")]
        public VocabularyEntry[] VocabularyEntries;

        public string Time;
    }
}
