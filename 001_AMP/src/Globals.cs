namespace AMP
{
    /// <summary>
    /// The add-in's global objects, as VSTO generates them: the running add-in and its ribbons.
    /// ThisAddIn sets them when Word loads it.
    /// </summary>
    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        private static ThisAddIn thisAddIn_;
        private static AMP.Ribbons.ThisRibbonCollection ribbons_;

        internal static ThisAddIn ThisAddIn
        {
            get { return thisAddIn_; }
            set { thisAddIn_ = value; }
        }

        internal static AMP.Ribbons.ThisRibbonCollection Ribbons
        {
            get
            {
                if (ribbons_ == null)
                {
                    ribbons_ = new AMP.Ribbons.ThisRibbonCollection();
                }
                return ribbons_;
            }
        }
    }
}
