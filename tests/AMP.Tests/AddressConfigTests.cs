/*
 * Tests for the name and address panel and the provider panel: each test opens a document through
 * ConfigPanels, selects or builds the panel for an AMP node, changes its controls, then checks the
 * element children and attributes in the document and the rendered preview text. xUnit builds a
 * new instance of the class for each fact, so every test gets its own AddInHost and user folder,
 * and Dispose releases them after the test.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AMP.Controls;
using AMP.TaskPanel.Config.Elements;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Tests
{
    /// <summary>
    /// The Author/Patient panel (name and address parts) and, for a RelatedEntity, the provider
    /// panel around it.
    /// </summary>
    [Collection("AddIn")]
    public class AddressConfigTests : IDisposable
    {
        /// <summary>
        /// Created per test; its Dispose puts the XDG variables back and deletes the temporary
        /// folder.
        /// </summary>
        private readonly AddInHost host_ = new AddInHost();

        public void Dispose()
        {
            host_.Dispose();
        }

        /// <summary>
        /// Clicks the header group box of the named part's add/remove control, which flips the
        /// part: the part's element is added when absent and removed when present, as the
        /// assertions below show.
        /// </summary>
        static void toggle(Control panel, string part)
        {
            ConfigPanels.Click(ConfigPanels.Find<AddRemoveElementConfig>(panel, part), "groupBox3");
        }

        [Fact]
        public void NameAndAddressPartsAreAddedAndRemovedWithDefaultText()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            AddressConfig config = ConfigPanels.Select<AddressConfig>(host, ConfigPanels.Node(doc, "FirstFormat"));

            // This toggle takes the last-name part out, while the next two bring in PrefixFormat
            // and CityFormat; the expected children below rest on these three flips.
            toggle(config, "lastConfig");
            toggle(config, "prefixConfig");
            ConfigPanels.Find<AddRemoveElementConfig>(config, "prefixConfig").DefaultBox.Text = "Doctor";
            toggle(config, "cityConfig");
            ConfigPanels.Find<AddRemoveElementConfig>(config, "cityConfig").DefaultBox.Text = "Springfield";

            // The city part sits in Address, beside Name under Author, while the prefix joins
            // FirstFormat under Name.
            Assert.Equal("FirstFormat PrefixFormat", ConfigPanels.Children(doc, "Name"));
            Assert.Equal("Name Address", ConfigPanels.Children(doc, "Author"));
            Assert.Equal("CityFormat", ConfigPanels.Children(doc, "Address"));
            Assert.Equal("Doctor", ConfigPanels.Attr(doc, "PrefixFormat", "defaultText"));
            Assert.Equal("Springfield", ConfigPanels.Attr(doc, "CityFormat", "defaultText"));
            // A name part's default text leaves no room for conditional text around the name.
            Assert.False(ConfigPanels.Find<CheckBox>(config, "preNameConditionalBox").Enabled);
            // The last-name part was removed, so its default box is disabled as well.
            Assert.False(ConfigPanels.Find<AddRemoveElementConfig>(config, "lastConfig").DefaultBox.Enabled);

            // The exact string, with first name, prefix and city in that order and no space
            // between prefix and city, pins how the parts are joined in the rendered preview.
            Assert.Contains("Author: Jane Dr.Springfield\n", ConfigPanels.Preview(doc, ConfigPanels.Cda()));
        }

        [Fact]
        public void TheSelectedPartIsHighlightedOnItsTab()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            Word.XMLNode author = ConfigPanels.Node(doc, "Author");
            // Built directly rather than through the pane, so updateFromNode can be called with
            // chosen nodes.
            AddressConfig config = new AddressConfig();
            AddRemoveElementConfig first = ConfigPanels.Find<AddRemoveElementConfig>(config, "firstConfig");
            // Colour of a part that is not selected, read before any node is shown.
            Color plain = ConfigPanels.Find<ExpandableGroupBox>(first, "groupBox3").BackColor;

            // The second argument is the node at the cursor; with FirstFormat the first-name part
            // gets SystemColors.Info and the first tab stays selected.
            config.updateFromNode(author, ConfigPanels.Node(doc, "FirstFormat"));
            Assert.Equal(SystemColors.Info, ConfigPanels.Find<ExpandableGroupBox>(first, "groupBox3").BackColor);
            Assert.Equal(plain, ConfigPanels.Find<ExpandableGroupBox>(ConfigPanels.Find<AddRemoveElementConfig>(config, "lastConfig"), "groupBox3").BackColor);
            Assert.Equal(0, ConfigPanels.Find<Janus.Windows.UI.Tab.UITab>(config, "uiTab1").SelectedIndex);

            // With the cursor on Author itself no part is highlighted, so the colour goes back to
            // the plain one.
            config.updateFromNode(author, author);
            Assert.Equal(plain, ConfigPanels.Find<ExpandableGroupBox>(first, "groupBox3").BackColor);
        }

        [Fact]
        public void ARelatedEntitysTypePicksTheParticipant()
        {
            AddInHost host = host_;
            Word.Document doc = ConfigPanels.Open(host);
            Word.XMLNode related = ConfigPanels.Node(doc, "RelatedEntity");
            // Word's XMLNode collections are 1-based, so this is the second child of
            // RelatedEntity's second child, a node whose selection shows the provider panel.
            ProviderConfig config = ConfigPanels.Select<ProviderConfig>(host, related.ChildNodes[1].ChildNodes[1]);
            // Before the change both participants are rendered, run together.
            Assert.Contains("Provider: Paul CareRita Referrer\n", ConfigPanels.Preview(doc, ConfigPanels.Cda()));

            // Setting the combo's text is enough for the panel to write the type attribute.
            ConfigPanels.Find<ComboBox>(config, "providerBox").Text = "PCP";

            Assert.Equal("PCP", ConfigPanels.Attr(doc, "RelatedEntity", "type"));
            // With type PCP only the matching participant is rendered.
            Assert.Contains("Provider: Paul Care\n", ConfigPanels.Preview(doc, ConfigPanels.Cda()));
        }
    }
}
