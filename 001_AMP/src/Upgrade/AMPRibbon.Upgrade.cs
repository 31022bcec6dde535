using System;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using AMP.Upgrade;
using SyteLio.ErrorReporting;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Ribbons
{
    // The AMP1 upgrade in the ribbon: the button upgrades the active document, and a document of the
    // old version is offered the upgrade when Word opens it; an AMP2 document of an older version
    // is updated when Word opens it.
    public partial class AMPRibbon
    {
        partial void joinUpgrade()
        {
            upgradeButton.Visible = true;
            upgradeButton.Click += new EventHandler<RibbonControlEventArgs>(upgradeButton_Click);

            if (Globals.ThisAddIn != null && Globals.ThisAddIn.Application != null)
            {
                Globals.ThisAddIn.Application.DocumentOpen += new Word.ApplicationEvents4_DocumentOpenEventHandler(Application_DocumentOpen);
            }
        }

        private void upgradeButton_Click(object sender, RibbonControlEventArgs e)
        {
            Word.Document doc = WordTools.GetActiveDocument();
            if (doc != null)
            {
                upgradeDocument(doc);
            }
        }

        private void Application_DocumentOpen(Word.Document doc)
        {
            if (Amp1ToAmp2.isAmp1Document(doc))
            {
                upgradeDocument(doc);
            }
            else
            {
                // An AMP element of an older version (e.g. a pre-1.3 paraSpacing) is brought up to
                // the schema's version.
                Version version;
                Word.XMLNode amp = WordTools.getAMPNode();
                if (amp != null && Version.TryParse(WordTools.GetAttribute(amp, WordTools.ATTR_VERSION, ""), out version)
                    && version < new Version(WordTools.AmpXsdVersion))
                {
                    WordTools.updateAMPVersion();
                }
            }
        }

        /// <summary>
        /// Runs the upgrade (which asks first) and brings the panes up to date; failures that the
        /// upgrade went past are reported at the end.
        /// </summary>
        private void upgradeDocument(Word.Document doc)
        {
            try
            {
                Amp1ToAmp2 upgrader = new Amp1ToAmp2(doc);
                bool upgraded = upgrader.upgrade();
                if (upgrader.Errors > 0)
                {
                    MessageBox.Show("The upgrade met " + upgrader.Errors + " problem(s), e.g. broken bookmarks that were left as they are. Please fix them by hand.", "AMP1 Upgrade");
                }
                if (upgraded && Globals.ThisAddIn != null)
                {
                    Globals.ThisAddIn.RefreshPanes();
                }
            }
            catch (Exception ex)
            {
                ErrorUtil.ReportException(ex);
            }
        }
    }
}
