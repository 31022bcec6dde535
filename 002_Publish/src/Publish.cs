/*
 * Holds string constants for ordering kinds and an enum of list numbering styles.
 */
namespace Publish
{
    static class Ordering
    {
        public const string CDA = "cda";
        public const string TEMPLATE = "template";
        public const string GROUPING = "grouping";
    }
    enum listType { numbering, letters, lettersSmall, roman, romanSmall, bullets}

}
