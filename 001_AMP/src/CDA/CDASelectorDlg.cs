using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace AMP.CDA
{
    /// <summary>
    /// Picks a clinical (CDA) document from the CdaLibrary by its friendly name. With
    /// SelectionMode set, the chosen document is also shown as a tree and the picked node's
    /// XPath is given by GetXPath(). The chosen file is kept for the whole session and is
    /// returned by GetLastCdaDocument(). Callers create the dialog once and keep it.
    /// </summary>
    public partial class CDASelectorDlg : Form
    {
        /// <summary>
        /// The clinical document chosen last (by any instance), or null.
        /// </summary>
        private static string lastCdaDocument_ = null;

        private CdaLibrary library_ = new CdaLibrary();
        private bool selectionMode_ = false;
        private string loadedFile_ = null;

        public CDASelectorDlg()
        {
            InitializeComponent();
            SelectionMode = false;
            UpdateCombo(null);
        }

        /// <summary>
        /// Returns the last chosen clinical document, or null if none was chosen yet.
        /// </summary>
        public static string GetLastCdaDocument()
        {
            return lastCdaDocument_;
        }

        /// <summary>
        /// True to pick a node in the document (the XPath dialogs), false to pick a document only
        /// (the preview).
        /// </summary>
        public bool SelectionMode
        {
            get
            {
                return selectionMode_;
            }
            set
            {
                selectionMode_ = value;
                treePanel.Visible = value;
                Height = value ? 480 : 150;
                if (value)
                    loadTree();
            }
        }

        /// <summary>
        /// Refills the list from the library file. selectName is selected when given; otherwise
        /// the current choice stays, else the last chosen document, else the first entry.
        /// </summary>
        public void UpdateCombo(string selectName)
        {
            if (selectName == null && cdaCombo.SelectedItem != null)
                selectName = cdaCombo.SelectedItem.ToString();

            library_.LoadFromFile();
            cdaCombo.BeginUpdate();
            cdaCombo.Items.Clear();
            foreach (string name in library_.getFriendlyNames())
            {
                cdaCombo.Items.Add(name);
                if (selectName == null && lastCdaDocument_ != null && library_.getCda(name) == lastCdaDocument_)
                    selectName = name;
            }
            cdaCombo.EndUpdate();

            if (selectName != null && cdaCombo.Items.Contains(selectName))
                cdaCombo.SelectedItem = selectName;
            else if (cdaCombo.Items.Count > 0)
                cdaCombo.SelectedIndex = 0;
            else
                loadTree();

            removeButton.Enabled = cdaCombo.Items.Count > 0;
        }

        /// <summary>
        /// The XPath of the node picked in the tree, with the prefixes the compiled template
        /// declares (cda for HL7, mm for the extensions); "" when nothing is picked.
        /// </summary>
        public string GetXPath()
        {
            if (xmlTree.SelectedNode == null)
                return "";
            return pathOf(xmlTree.SelectedNode.Tag as XmlNode);
        }

        /// <summary>
        /// The list is read again each time the dialog is shown, since the dialog is kept and
        /// another one may have changed the library meanwhile.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
                UpdateCombo(null);
            base.OnVisibleChanged(e);
        }

        private string getSelectedFile()
        {
            if (cdaCombo.SelectedItem == null)
                return null;
            return library_.getCda(cdaCombo.SelectedItem.ToString());
        }

        private static string pathOf(XmlNode node)
        {
            if (node == null)
                return "";
            if (node is XmlAttribute)
            {
                XmlAttribute attr = (XmlAttribute)node;
                return pathOf(attr.OwnerElement) + "/@" + prefixed(attr);
            }
            if (!(node is XmlElement))
                return pathOf(node.ParentNode);

            string step = prefixed(node);
            // Siblings of the same name are told apart by their position.
            int position = 1;
            int count = 0;
            foreach (XmlNode sibling in node.ParentNode.ChildNodes)
            {
                if (sibling is XmlElement && sibling.LocalName == node.LocalName && sibling.NamespaceURI == node.NamespaceURI)
                {
                    count++;
                    if (sibling == node)
                        position = count;
                }
            }
            if (count > 1)
                step += "[" + position + "]";
            return pathOf(node.ParentNode) + "/" + step;
        }

        private static string prefixed(XmlNode node)
        {
            if (node.NamespaceURI == WordTools.HL7_NAMESPACE)
                return "cda:" + node.LocalName;
            if (node.NamespaceURI == WordTools.MM_NAMESPACE)
                return "mm:" + node.LocalName;
            if (node.NamespaceURI.Length == 0)
                return node.LocalName;
            return "*[local-name()='" + node.LocalName + "']";
        }

        /// <summary>
        /// Shows the chosen document as a tree (elements, their attributes and text) when in
        /// SelectionMode.
        /// </summary>
        private void loadTree()
        {
            string file = getSelectedFile();
            if (!selectionMode_ || file == loadedFile_)
                return;

            xmlTree.BeginUpdate();
            xmlTree.Nodes.Clear();
            loadedFile_ = file;
            if (file != null)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(file);
                    TreeNode root = addElement(xmlTree.Nodes, doc.DocumentElement);
                    root.Expand();
                }
                catch (Exception e)
                {
                    xmlTree.Nodes.Add("Cannot read " + file + ": " + e.Message);
                    loadedFile_ = null;
                }
            }
            xmlTree.EndUpdate();
        }

        private TreeNode addElement(TreeNodeCollection nodes, XmlElement element)
        {
            TreeNode treeNode = nodes.Add(element.Name);
            treeNode.Tag = element;
            foreach (XmlAttribute attr in element.Attributes)
            {
                if (attr.Prefix == "xmlns" || attr.Name == "xmlns")
                    continue;
                TreeNode attrNode = treeNode.Nodes.Add("@" + attr.Name + " = " + attr.Value);
                attrNode.Tag = attr;
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                {
                    addElement(treeNode.Nodes, (XmlElement)child);
                }
                else if (child is XmlText || child is XmlCDataSection)
                {
                    if (child.Value.Trim().Length > 0)
                    {
                        TreeNode textNode = treeNode.Nodes.Add("\"" + child.Value.Trim() + "\"");
                        textNode.Tag = child;
                    }
                }
            }
            return treeNode;
        }

        private void cdaCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            loadTree();
            pathBox.Text = GetXPath();
        }

        private void xmlTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            pathBox.Text = GetXPath();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            string file = openFileDialog.FileName;
            string friendlyName = Path.GetFileNameWithoutExtension(file);
            string name = friendlyName;
            for (int i = 2; library_.hasCda(name); i++)
                name = friendlyName + " (" + i + ")";

            library_.addCda(file, name);
            library_.SaveToFile();
            UpdateCombo(name);
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            if (cdaCombo.SelectedItem == null)
                return;
            library_.removeCda(cdaCombo.SelectedItem.ToString());
            library_.SaveToFile();
            cdaCombo.SelectedItem = null;
            UpdateCombo(null);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string file = getSelectedFile();
            if (file == null || !File.Exists(file))
            {
                MessageBox.Show(this, file == null ? "Please add a clinical document." : "The file " + file + " does not exist.", "Clinical document");
                return;
            }
            if (selectionMode_ && GetXPath().Length == 0)
            {
                MessageBox.Show(this, "Please select an element or attribute of the document.", "Clinical document");
                return;
            }
            lastCdaDocument_ = file;
            DialogResult = DialogResult.OK;
        }
    }
}
