// The setup's custom action (MsiInstallerAction): install puts AMP.vsto, the deployment manifest
// that the add-in's build writes beside AMP.dll, with its RSAKeyValue in the user's inclusion
// list; uninstall and rollback take it out; a missing manifest fails the install.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Xml;
using AMP;
using Microsoft.VisualStudio.Tools.Office.Runtime.Security;
using Xunit;

namespace AMP.Tests
{
    public class MsiInstallerActionTests
    {
        // Beside AMP.dll as the action finds it. The test runner may run a shadow copy of AMP.dll, so
        // the manifest the build wrote beside the original is copied there.
        private static string ManifestPath
        {
            get
            {
                string manifest = Path.ChangeExtension(typeof(MsiInstallerAction).Assembly.Location, ".vsto");
                string built = Path.ChangeExtension(new Uri(typeof(MsiInstallerAction).Assembly.CodeBase).LocalPath, ".vsto");
                if (!File.Exists(manifest) && manifest != built)
                {
                    File.Copy(built, manifest);
                }
                return manifest;
            }
        }

        // The action as a setup runs it: with an install context and a state dictionary.
        private static MsiInstallerAction NewAction()
        {
            MsiInstallerAction action = new MsiInstallerAction();
            action.Context = new InstallContext();
            return action;
        }

        // The entry the install should add: the manifest's URI and the key its signature carries.
        private static AddInSecurityEntry ExpectedEntry()
        {
            XmlDocument manifest = new XmlDocument();
            manifest.Load(ManifestPath);
            XmlNode key = manifest.GetElementsByTagName("RSAKeyValue", "http://www.w3.org/2000/09/xmldsig#")[0];
            Assert.NotNull(key.SelectSingleNode("*[local-name()='Modulus']"));
            return new AddInSecurityEntry(new Uri(ManifestPath), key.OuterXml);
        }

        [Fact]
        public void InstallTrustsTheManifestAndUninstallRemovesIt()
        {
            AddInSecurityEntry expected = ExpectedEntry();
            IDictionary state = new Hashtable();
            try
            {
                NewAction().Install(state);
                Assert.True(UserInclusionList.Contains(expected));

                NewAction().Uninstall(state);
                Assert.False(UserInclusionList.Contains(expected));
            }
            finally
            {
                UserInclusionList.Remove(expected.Uri);
            }
        }

        [Fact]
        public void RollbackRemovesTheEntry()
        {
            AddInSecurityEntry expected = ExpectedEntry();
            IDictionary state = new Hashtable();
            try
            {
                NewAction().Install(state);
                NewAction().Rollback(state);
                Assert.False(UserInclusionList.Contains(expected));
            }
            finally
            {
                UserInclusionList.Remove(expected.Uri);
            }
        }

        [Fact]
        public void InstallWithoutTheManifestFails()
        {
            AddInSecurityEntry expected = ExpectedEntry();
            string manifest = ManifestPath;
            string aside = manifest + ".aside";
            File.Move(manifest, aside);
            try
            {
                Assert.Throws<FileNotFoundException>(() => NewAction().Install(new Hashtable()));
                Assert.False(UserInclusionList.Contains(expected));
            }
            finally
            {
                File.Move(aside, manifest);
            }
        }
    }
}
