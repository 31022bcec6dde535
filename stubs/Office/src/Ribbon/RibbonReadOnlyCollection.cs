// Stand-in for the VSTO 3.0 class Microsoft.Office.Tools.Ribbon.RibbonReadOnlyCollection
// (Microsoft.Office.Tools.Common.v9.0): the ribbons of the running add-in, from which the add-in's
// generated ThisRibbonCollection picks each ribbon by its type. The host runs one add-in per
// process, so the collection sees the ribbons of the add-in started last.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonReadOnlyCollection : ReadOnlyCollection<OfficeRibbon>
    {
        // The ribbons of the running add-in; AddIn.Start fills it, AddIn.Stop empties it.
        private static readonly List<OfficeRibbon> loadedRibbons_ = new List<OfficeRibbon>();

        protected RibbonReadOnlyCollection()
            : base(loadedRibbons_)
        {
        }

        /// <summary>
        /// The ribbon of type TRibbon, or null when the add-in has none.
        /// </summary>
        protected TRibbon GetRibbon<TRibbon>() where TRibbon : OfficeRibbon
        {
            foreach (OfficeRibbon ribbon in this)
            {
                TRibbon typed = ribbon as TRibbon;
                if (typed != null)
                {
                    return typed;
                }
            }
            return null;
        }

        internal static void SetLoadedRibbons(IEnumerable<OfficeRibbon> ribbons)
        {
            lock (loadedRibbons_)
            {
                loadedRibbons_.Clear();
                loadedRibbons_.AddRange(ribbons);
            }
        }
    }
}
