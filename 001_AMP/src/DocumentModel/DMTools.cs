using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using SyteLio;
using SyteLio.ServerAccess;
using SyteLio.ErrorReporting;

namespace AMP.DocumentModel
{
	/// <summary>
	/// The document model attached to the active document. Attaching stores the model's XML
	/// (documentModelObject) in the mm_dm document variable and its display name in
	/// mm_dm_dispName, where SectionSelector's filter and the error checker read them.
	/// </summary>
	public class DMTools
	{
		protected DMTools()
		{
		}

		/// <summary>
		/// True when a document model is attached to the active document.
		/// </summary>
		public static bool HasDocumentModel()
		{
			return WordTools.GetVariable(WordTools.WORDVAR_DM, "").Length > 0;
		}

		/// <summary>
		/// Asks the user to pick one of the server's document models for the customer and
		/// attaches it. Returns false when not logged in, when no model is picked, or when
		/// fetching it fails; the attached model then stays as it was.
		/// </summary>
		public static bool AttachDocumentModel()
		{
			try
			{
				if (!WordTools.DoConnect(false))
					return false;

				ServerAccessConfigDialog config = ServerAccessConfigDialog.getSingleton();
				DocumentModelRepositoryServiceCache repository = config.getServerAccess().getDocumentModelRepository();
				ContentDescriptor[] models = repository.listDocumentModels(ObjectIdTools.construct(config.Customer));
				if (models.Length == 0)
				{
					MessageBox.Show("There is no document model for " + config.CustomerDisplayName + ".", "Document Model");
					return false;
				}

				ContentDescriptor model = pickModel(models, WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, ""));
				if (model == null)
					return false;

				string content = repository.fetchDocumentModel(model.objectId);
				WordTools.SetVariable(WordTools.WORDVAR_DM, content);
				WordTools.SetVariable(WordTools.WORDVAR_DM_DISPNAME, model.description);
				return true;
			}
			catch (Exception e)
			{
				ErrorUtil.ReportException(e);
				return false;
			}
		}

		/// <summary>
		/// True when the attached document model allows the section code, the subsection code
		/// under it and the subsubsection code under that. Levels given as null or "" are not
		/// checked. Without a document model everything is allowed.
		/// </summary>
		public static bool isAllowedInDM(string section, string subSection, string subSubSection)
		{
			string dmContent = WordTools.GetVariable(WordTools.WORDVAR_DM, "");
			if (dmContent.Length == 0)
				return true;

			XmlDocument docModelXml = new XmlDocument();
			docModelXml.XmlResolver = null;
			docModelXml.LoadXml(dmContent);
			XmlNamespaceManager nsmgr = WordTools.NewCdsXmlNamespaceManager(docModelXml);

			XmlNode level = docModelXml.SelectSingleNode("/documentModelObject/allowableSections", nsmgr);
			foreach (string code in new string[] { section, subSection, subSubSection })
			{
				if (level == null)
					return false;
				if (code == null || code.Trim().Length == 0)
					return true;
				level = findSection(level, code.Trim(), nsmgr);
			}
			return level != null;
		}

		/// <summary>
		/// The hl7:section child (through hl7:component) with the given code. Codes are compared
		/// as they are and by their default code, as SectionSelector's filter compares them.
		/// </summary>
		private static XmlNode findSection(XmlNode parent, string code, XmlNamespaceManager nsmgr)
		{
			string defaultCode = WrittenFormCache.getDefaultCodeForCode("LOCAL", code);
			foreach (XmlNode sectionNode in parent.SelectNodes("hl7:component/hl7:section", nsmgr))
			{
				XmlNode codeNode = sectionNode.SelectSingleNode("hl7:code/@code", nsmgr);
				if (codeNode == null)
					continue;
				string dmCode = codeNode.InnerXml;
				if (dmCode == code || WrittenFormCache.getDefaultCodeForCode("LOCAL", dmCode) == defaultCode)
					return sectionNode;
			}
			return null;
		}

		/// <summary>
		/// Lets the user pick a document model from the list; null when cancelled.
		/// </summary>
		private static ContentDescriptor pickModel(ContentDescriptor[] models, string current)
		{
			using (Form dlg = new Form())
			{
				ListBox list = new ListBox();
				Button okButton = new Button();
				Button cancelButton = new Button();
				Panel bottomPanel = new Panel();

				list.Dock = DockStyle.Fill;
				list.IntegralHeight = false;
				foreach (ContentDescriptor model in models)
					list.Items.Add(model.description);
				list.SelectedIndex = Math.Max(0, list.Items.IndexOf(current));
				list.DoubleClick += delegate { dlg.DialogResult = DialogResult.OK; };

				okButton.Text = "OK";
				okButton.DialogResult = DialogResult.OK;
				okButton.Location = new Point(116, 8);
				okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				cancelButton.Text = "Cancel";
				cancelButton.DialogResult = DialogResult.Cancel;
				cancelButton.Location = new Point(197, 8);
				cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
				bottomPanel.Dock = DockStyle.Bottom;
				bottomPanel.Height = 38;
				bottomPanel.Width = 280;
				bottomPanel.Controls.Add(okButton);
				bottomPanel.Controls.Add(cancelButton);

				dlg.Text = "Attach Document Model";
				dlg.ClientSize = new Size(280, 220);
				dlg.MinimizeBox = false;
				dlg.MaximizeBox = false;
				dlg.ShowInTaskbar = false;
				dlg.StartPosition = FormStartPosition.CenterParent;
				dlg.Controls.Add(list);
				dlg.Controls.Add(bottomPanel);
				dlg.AcceptButton = okButton;
				dlg.CancelButton = cancelButton;

				if (dlg.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
					return null;
				return models[list.SelectedIndex];
			}
		}
	}
}
