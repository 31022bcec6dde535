/*
 * Exposes the add-in's AMPRibbon through a typed property, fetched from the read-only ribbon
 * collection with GetRibbon.
 */
#pragma warning disable 1591

namespace AMP.Ribbons
{
    internal class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection
    {
        internal AMP.Ribbons.AMPRibbon PublishRibbon
        {
            get { return this.GetRibbon<AMP.Ribbons.AMPRibbon>(); }
        }
    }
}

#pragma warning restore 1591
