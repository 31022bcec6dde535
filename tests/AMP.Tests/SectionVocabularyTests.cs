using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AMP.DocumentModel;
using AnyModal.ConfigurationManager;
using SyteLio;
using SyteLio.ServerAccess;
using Xunit;

namespace AMP.Tests
{
    /// <summary>
    /// Log in and the section vocabulary download against a store the test writes, the section
    /// code picker's filters and the document model's rule for allowed sections.
    /// </summary>
    [Collection("AddIn")]
    public class SectionVocabularyTests
    {
        private const string CUSTOMER = "2.16.840.1.113883.3.21.7";

        /// <summary>Sections 18782-3 (with subsection 19005-8) and 10154-3.</summary>
        private const string DOCUMENT_MODEL =
            "<documentModelObject><allowableSections>"
            + "<component xmlns=\"urn:hl7-org:v3\"><section><code code=\"18782-3\"/>"
            + "<component><section><code code=\"19005-8\"/></section></component></section></component>"
            + "<component xmlns=\"urn:hl7-org:v3\"><section><code code=\"10154-3\"/></section></component>"
            + "</allowableSections></documentModelObject>";

        /// <summary>
        /// Writes a store (server version 2420) with four section codes and a document model,
        /// logs in to it (the sign-in stand-in's login step, without its window) and runs the
        /// vocabulary download that WordTools.DoConnect starts on login, into a new shared
        /// directory.
        /// </summary>
        private static string LogInAndDownload(AddInHost host)
        {
            string store = Path.Combine(host.Dir, "store.xml");
            File.WriteAllText(store,
                "<store internalVersion=\"2420\"><catalog>"
                + "<node oid=\"" + CUSTOMER + "\" type=\"MtsoCustomer\" description=\"Vocabulary test\"/></catalog>"
                + "<vocabulary oid=\"" + CUSTOMER + "\" codeSystem=\"MM-LOINC\" updateTime=\"20261201120000-0000\">"
                + "<entry code=\"10154-3\" displayName=\"Chief complaint\"/>"
                + "<entry code=\"18782-3\" displayName=\"Radiology study observation\"/>"
                + "<entry code=\"19005-8\" displayName=\"Radiology impression\"/>"
                + "<entry code=\"18776-5\" displayName=\"Plan of care\"/></vocabulary>"
                + "<vocabulary oid=\"" + CUSTOMER + "\" codeSystem=\"MM-LOINC-SF\" updateTime=\"20261201120000-0000\">"
                + "<entry code=\"19005-8\" displayName=\"IMPRESSION\"/></vocabulary>"
                + "<documentModel oid=\"" + CUSTOMER + ".900\" displayName=\"Radiology Report\">" + DOCUMENT_MODEL + "</documentModel>"
                + "</store>");
            string shared = Path.Combine(host.Dir, "shared") + "/";
            ConfigReader.SetValue("CommonDirectory", shared);

            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            login.Server = store;
            login.Customer = CUSTOMER;
            Assert.True(login.Connect(), login.LastError);
            WordTools.getWebSectionVocab(ObjectIdTools.construct(login.Customer));
            return shared;
        }

        /// <summary>Opens the AMP sample as the active document.</summary>
        private static void OpenDocument(AddInHost host)
        {
            WordTools.WordApp = host.Word;
            host.Open(File.ReadAllText(AddInHost.Data("amp-sample.wordml.xml")));
        }

        private static string[] Listed(SectionSelector selector)
        {
            CheckedListBox list = ConfigPanels.Find<CheckedListBox>(selector, "checkedListBox1");
            string[] items = new string[list.Items.Count];
            list.Items.CopyTo(items, 0);
            return items;
        }

        [Fact]
        public void DownloadedVocabularyIsLoadedAndGivesTheCodeTitles()
        {
            using (new LoginState())
            using (AddInHost host = new AddInHost())
            {
                string shared = LogInAndDownload(host);

                WrittenFormCache.loadData("DOWNLOAD", CUSTOMER);

                Assert.True(File.Exists(shared + "NormalizedForms.7.xml"));
                Assert.True(File.Exists(shared + "SurfaceForms.7.xml"));
                Assert.Equal("Radiology impression : 19005-8", WrittenFormCache.getDisplayCodeTitle("DOWNLOAD", "19005-8", true));
            }
        }

        [Fact]
        public void PickerFiltersByTextAndByTheAttachedDocumentModel()
        {
            using (new LoginState())
            using (AddInHost host = new AddInHost())
            {
                LogInAndDownload(host);
                WrittenFormCache.loadData("PICKER", CUSTOMER);
                OpenDocument(host);
                SectionSelector selector = new SectionSelector("PICKER");
                selector.reset(WordTools.SECTIONTYPES.SECTION, null, null);

                Assert.Equal(new string[] { "Chief complaint : 10154-3", "Plan of care : 18776-5",
                    "Radiology impression : 19005-8", "Radiology study observation : 18782-3" }, Listed(selector));

                ConfigPanels.Find<TextBox>(selector, "searchText").Text = "RADIOLOGY";
                ConfigPanels.Find<RadioButton>(selector, "filterByTextButton").Checked = true;
                Assert.Equal(new string[] { "Radiology impression : 19005-8", "Radiology study observation : 18782-3" }, Listed(selector));

                ConfigPanels.Find<RadioButton>(selector, "showAllButton").Checked = true;
                Assert.Equal(4, Listed(selector).Length);

                // No model is attached yet: choosing the filter attaches one, picked from the
                // server's list (the dialog is answered with the one listed).
                ServerAccessConfigDialog.AnswerOkWithoutShowing = true;
                ConfigPanels.AnswerDialog(f => f.AcceptButton.PerformClick(),
                    () => ConfigPanels.Find<RadioButton>(selector, "filterDMButton").Checked = true);

                Assert.Equal("Radiology Report", WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, ""));
                Assert.Equal(new string[] { "Chief complaint : 10154-3", "Radiology study observation : 18782-3" }, Listed(selector));

                // Typing a letter selects the first title after it, here the last one.
                CheckedListBox list = ConfigPanels.Find<CheckedListBox>(selector, "checkedListBox1");
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new KeyPressEventArgs('r') });
                Assert.Equal("Radiology study observation : 18782-3", list.SelectedItem);

                // The picked codes come back in list order, separated by spaces.
                selector.setChecks("18782-3 10154-3");
                Assert.Equal("10154-3 18782-3", selector.getSelectedCodes());
            }
        }

        [Fact]
        public void DocumentModelDecidesWhichSectionsAreAllowed()
        {
            using (AddInHost host = new AddInHost())
            {
                OpenDocument(host);

                Assert.False(DMTools.HasDocumentModel());
                Assert.True(DMTools.isAllowedInDM("18776-5", null, null));

                WordTools.SetVariable(WordTools.WORDVAR_DM, DOCUMENT_MODEL);

                Assert.True(DMTools.HasDocumentModel());
                Assert.True(DMTools.isAllowedInDM("18782-3", null, null));
                Assert.False(DMTools.isAllowedInDM("18776-5", null, null));
                Assert.True(DMTools.isAllowedInDM("18782-3", "19005-8", null));
                Assert.False(DMTools.isAllowedInDM("10154-3", "19005-8", null));
                Assert.False(DMTools.isAllowedInDM("18782-3", "19005-8", "10154-3"));
            }
        }
    }

    /// <summary>
    /// The login as it was: the sign-in's server and customer, whether it answers without its
    /// window, and whether WordTools counts as logged in; put back on Dispose. The login is
    /// process-wide, while the stores the tests write go away with their folders.
    /// </summary>
    internal sealed class LoginState : IDisposable
    {
        private readonly string server_ = ServerAccessConfigDialog.getSingleton().Server;
        private readonly string customer_ = ServerAccessConfigDialog.getSingleton().Customer;
        private readonly bool answer_ = ServerAccessConfigDialog.AnswerOkWithoutShowing;
        private readonly bool connected_ = WordTools.IsConnected();

        public void Dispose()
        {
            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            login.Server = server_;
            login.Customer = customer_;
            login.Connect();
            ServerAccessConfigDialog.AnswerOkWithoutShowing = answer_;
            typeof(WordTools).GetField("connected", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, connected_);
        }
    }
}
