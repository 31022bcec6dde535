/*
 * Registers this add-in's deployment manifest in the user's Office add-in inclusion list during
 * setup, and removes it on uninstall or rollback. Install finds the manifest beside this assembly
 * and reads the RSA key out of it. It then adds an entry that pairs the manifest URI with that
 * key. Uninstall and Rollback rebuild the same URI and remove that entry.
 */
namespace AMP
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration.Install;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Policy;
    using System.Xml;

    using Microsoft.VisualStudio.Tools.Office.Runtime.Security;

    [RunInstaller(true)]
    public class MsiInstallerAction : Installer
    {
        private IContainer components = null;

        public MsiInstallerAction()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSave)
        {
            base.Install(stateSave);
            string manifestFilePath = GetManifestLocation();
            // The entry stores the manifest's own RSAKeyValue element as XML text.
            string keyValue = ExtractRSAKeyValue(manifestFilePath);
            Uri uri = new Uri(manifestFilePath);
            AddInSecurityEntry securityEntry = new AddInSecurityEntry(uri, keyValue);
            UserInclusionList.Add(securityEntry);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            Uri uri = new Uri(GetManifestLocation());
            UserInclusionList.Remove(uri);
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
            Uri uri = new Uri(GetManifestLocation());
            UserInclusionList.Remove(uri);
        }

        private string GetManifestLocation()
        {
            string currentAssemblyPath = this.GetType().Assembly.Location;
            // Swaps the assembly's extension for .vsto, e.g. C:\App\AMP.dll becomes
            // C:\App\AMP.vsto, so the manifest must sit beside the assembly under the same base
            // name.
            return currentAssemblyPath.Remove(currentAssemblyPath.LastIndexOf(
                ".")) + ".vsto";
        }

        public static string ExtractRSAKeyValue(string manifestFilePath)
        {
            string manifestContents = null;
            using (StreamReader reader = new StreamReader(manifestFilePath))
            {
                // Drops the first line when it is an XML declaration and otherwise keeps it;
                // ReadLine strips its line break, so a kept line is joined straight to the rest.
                manifestContents = reader.ReadLine();
                if (!manifestContents.StartsWith("<?xml"))
                {
                    manifestContents += reader.ReadToEnd();
                }
                else
                {
                    manifestContents = reader.ReadToEnd();
                }
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or external entities in the manifest are not fetched while
            // parsing.
            doc.XmlResolver = null;
            doc.LoadXml(manifestContents);
            XmlNodeList list = doc.GetElementsByTagName("RSAKeyValue");
            // Uses the first RSAKeyValue element; if the manifest has none, list[0] is null and
            // this throws.
            return list[0].OuterXml;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
