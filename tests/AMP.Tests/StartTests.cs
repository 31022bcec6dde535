/*
 * Starts the add-in inside a test host's Word and checks what the start leaves behind: the Word
 * application given to WordTools, the ribbon, three task panes with the configuration pane shown,
 * the built-in library chosen in the ribbon, and its index file in the user directory. A second
 * test starts, stops and starts again, then counts the registered XML namespaces with the AMP URI,
 * expecting exactly one whose schema file matches the embedded resource. Each test owns an
 * AddInHost in a using block, so the host is disposed when the test ends.
 */
using System.IO;
using Microsoft.Office.Tools;
using Xunit;

namespace AMP.Tests
{
    /// <summary>
    /// The add-in's start in Word: its ribbon, its panes, the template libraries and the schema.
    /// </summary>
    [Collection("AddIn")]
    public class StartTests
    {
        [Fact]
        public void StartLoadsTheRibbonThePanesAndTheBuiltInLibrary()
        {
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                host.Open(AddInHost.PlainDocument);

                Assert.Same(host.Word, WordTools.WordApp);
                Assert.NotNull(host.Ribbon);
                // The ribbon the host exposes must be the same object the VSTO Globals hand out,
                // so code that reaches it either way sees one state.
                Assert.Same(host.Ribbon, Globals.Ribbons.PublishRibbon);

                Assert.Equal(3, host.AddIn.CustomTaskPanes.Count);
                Assert.True(host.AddIn.ConfigurationPane.Visible);
                Assert.NotNull(host.AddIn.getLibraryPanel());
                Assert.NotNull(host.AddIn.getErrorControl());

                // The built-in library, with its Snippets and Numbering groups kept out of the list.
                Assert.Equal("WelreVan", host.Ribbon.selectedLibName());
                Assert.Equal("Generic", host.Ribbon.selectedGroupName());
                // Snippets and Numbering are kept out of the drop-down, leaving one group, yet the
                // Snippets templates can still be fetched through GetTemplate.
                Assert.Single(host.Ribbon.groupDropDown.Items);
                Assert.NotNull(WordTools.GetTemplate("WelreVan", "Snippets", "TitleFormat"));
                Assert.True(File.Exists(Path.Combine(host.UserDir, "AMPlib.Index.xml")));
            }
        }

        [Fact]
        public void TheSchemaIsInstalledInWordOnce()
        {
            using (AddInHost host = new AddInHost())
            {
                host.AddIn.Start(host.Word);
                host.AddIn.Stop();
                // A Start after Stop must not register the schema a second time, which the count
                // below checks.
                host.AddIn.Start(host.Word);

                int installed = 0;
                foreach (Microsoft.Office.Interop.Word.XMLNamespace ns in host.Word.XMLNamespaces)
                {
                    if (ns.URI == WordTools.AMP_NAMESPACE)
                    {
                        installed++;
                        // Trimming both sides keeps leading or trailing whitespace from failing
                        // the comparison.
                        Assert.Equal(AMP.Properties.Resources.AMP.Trim(), File.ReadAllText(ns.Location).Trim());
                    }
                }
                Assert.Equal(1, installed);
                Assert.NotNull(WordTools.GetNamespace(WordTools.AMP_NAMESPACE));
            }
        }
    }
}
