#pragma warning disable 1591

namespace AMP
{
    /// <summary>
    /// The part of the add-in VSTO generates: it makes the add-in and its ribbons known through
    /// Globals and wires the start-up and shut-down handlers.
    /// </summary>
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddIn
    {
        protected override void Initialize()
        {
            base.Initialize();
            Globals.ThisAddIn = this;
        }

        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        protected override Microsoft.Office.Tools.Ribbon.OfficeRibbon[] CreateRibbonObjects()
        {
            return new Microsoft.Office.Tools.Ribbon.OfficeRibbon[] { new AMP.Ribbons.AMPRibbon() };
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
    }
}

#pragma warning restore 1591
