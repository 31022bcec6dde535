/*
 * Reads the attributes of an AMP element into a Template and copies the document-wide settings
 * they carry onto the shared Output. These settings cover section ordering, hiding of empty
 * sections, paragraph-as-linebreak, list item spacing, plain-text list and table fonts and sizes,
 * custom list numbering, and the spacing between paragraphs, lists and tables. Unlike elements
 * that emit XSL, it adds no template to the output: its only effect is to change Output. The
 * reader is handed back without being advanced.
 */
using System;
using System.Xml;

namespace Publish.Processing {
	/// <summary>
	/// This class will handle the AMPElements of the XML input.
	/// </summary>
	internal class AMPElement : Element {

		#region Ctor and Stuff

		/// <summary>
		/// Creates a new AMPElement.
		/// </summary>
		/// <param name="reader">The XMLReader.</param>
		/// <param name="output">The output of this.</param>
		/// <param name="uniqueNum">The unique number specific to this element.</param>
		/// <param name="elementName">The element name.</param>
		internal AMPElement(XmlReader reader, Output output, String uniqueNum, String elementName)
			: base (reader, output, uniqueNum, elementName) {}

		#endregion

		#region Main Method

		/// <summary>
		/// Main Method.
		/// </summary>
		/// <returns>XMLReader.</returns>
		internal override XmlReader Process() {

			String name = xmlReader.LocalName;

			template = new Template("AMP");
			// The template here serves only as a bag of attributes; nothing is rendered from it.
			ReadAttributesInto(template);

			// An End node carries no settings, so it returns before any Output property is
			// touched.
			if (template.GetAttribute("NodeType") == "End")
			{
				return xmlReader;
			}

			//First, change section ordering and numbering if necessary.
			if (template.ContainsAttribute("sectionOrdering"))
				output.Ordering = template.GetAttribute("sectionOrdering");

			// Convert.ToBoolean accepts only "True" or "False" (case-insensitive, surrounding
			// spaces ignored) and throws FormatException on anything else, such as "yes" or "1".
			if (template.ContainsAttribute("hideSectionsWithEmptyTitle"))
				output.HideSectionsWithEmptyTitles = Convert.ToBoolean(template.GetAttribute("hideSectionsWithEmptyTitle"));

			if (template.ContainsAttribute("hideSectionsWithEmptyBody"))
				output.HideSectionsWithEmptyBodies = Convert.ToBoolean(template.GetAttribute("hideSectionsWithEmptyBody"));

			if (template.ContainsAttribute("additionalPargraphAsLinebreak"))
				output.AdditionalParagraphAsLinebreak = Convert.ToBoolean(template.GetAttribute("additionalPargraphAsLinebreak"));

			//Get the item spacing from the amp tags on the output.
			String spacing = template.GetAttribute("itemSpacing");
			// An empty itemSpacing falls back to 1. Unlike the optional settings around it, which
			// keep their old value when absent, ListItemSpacing is set on every AMP element that
			// gets this far.
			if(spacing.Equals("")) {
				spacing = "1";
			}
			// Convert.ToInt16 throws FormatException for non-numeric text and OverflowException
			// outside -32768 to 32767; "2" gives 2.
			output.ListItemSpacing = Convert.ToInt16(spacing);

			//Plain text tailoring.
			if (template.ContainsAttribute("PlainTextFontList"))
			{
				output.PlainTextListFont = template.GetAttribute("PlainTextFontList");
			}

			if (template.ContainsAttribute("PlainTextSizeList"))
			{
				output.PlainTextListSize = template.GetAttribute("PlainTextSizeList");
			}

			if (template.ContainsAttribute("PlainTextFontTable"))
			{
				output.PlainTextTableFont = template.GetAttribute("PlainTextFontTable");
			}

			if (template.ContainsAttribute("PlainTextSizeTable"))
			{
				output.PlainTextTableSize = template.GetAttribute("PlainTextSizeTable");
			}

			// The && short-circuits, so Convert.ToBoolean runs only when customNumbering is
			// present; a value of False skips all three definitions.
			if (template.ContainsAttribute("customNumbering") && Convert.ToBoolean(template.GetAttribute("customNumbering")))
			{
				// Level one reads the unsuffixed attributes, and levels two and three read the
				// same names suffixed with 2 and 3; each value is passed on as raw text.
				PlainTextListDefintion temp1 = new PlainTextListDefintion(
					template.GetAttribute("textListFormat"),
					template.GetAttribute("customNumberingSuffix"),
					template.GetAttribute("customNumberingAsBullet"),
					template.GetAttribute("customNumberingAsBulletSuffix"),
					template.GetAttribute("listIndentSpaces"),
					template.GetAttribute("listIndentQty"));
				PlainTextListDefintion temp2 = new PlainTextListDefintion(
					template.GetAttribute("textListFormat2"),
					template.GetAttribute("customNumberingSuffix2"),
					template.GetAttribute("customNumberingAsBullet2"),
					template.GetAttribute("customNumberingAsBulletSuffix2"),
					template.GetAttribute("listIndentSpaces2"),
					template.GetAttribute("listIndentQty2"));
				PlainTextListDefintion temp3 = new PlainTextListDefintion(
					template.GetAttribute("textListFormat3"),
					template.GetAttribute("customNumberingSuffix3"),
					template.GetAttribute("customNumberingAsBullet3"),
					template.GetAttribute("customNumberingAsBulletSuffix3"),
					template.GetAttribute("listIndentSpaces3"),
					template.GetAttribute("listIndentQty3"));

				// Definitions are appended in level order, so they sit at consecutive positions
				// with level one first; entries already in the list are kept.
				output.PlainTextListDefinitions.Add(temp1);
				output.PlainTextListDefinitions.Add(temp2);
				output.PlainTextListDefinitions.Add(temp3);
			}

			// Spacing values are stored as text without parsing, and each of the nine pair
			// settings keeps its previous value when its attribute is absent.
			if (template.ContainsAttribute("paragraphParagraphSpacing"))
			{
				output.SpacingParaPara = template.GetAttribute("paragraphParagraphSpacing");
			}
			if (template.ContainsAttribute("paragraphListSpacing"))
			{
				output.SpacingParaList = template.GetAttribute("paragraphListSpacing");
			}
			if (template.ContainsAttribute("paragraphTableSpacing"))
			{
				output.SpacingParaTable = template.GetAttribute("paragraphTableSpacing");
			}

			if (template.ContainsAttribute("listParagraphSpacing"))
			{
				output.SpacingListPara = template.GetAttribute("listParagraphSpacing");
			}
			if (template.ContainsAttribute("listListSpacing"))
			{
				output.SpacingListList = template.GetAttribute("listListSpacing");
			}
			if (template.ContainsAttribute("listTableSpacing"))
			{
				output.SpacingListTable = template.GetAttribute("listTableSpacing");
			}

			if (template.ContainsAttribute("tableParagraphSpacing"))
			{
				output.SpacingTablePara = template.GetAttribute("tableParagraphSpacing");
			}
			if (template.ContainsAttribute("tableListSpacing"))
			{
				output.SpacingTableList = template.GetAttribute("tableListSpacing");
			}
			if (template.ContainsAttribute("tableTableSpacing"))
			{
				output.SpacingTableTable = template.GetAttribute("tableTableSpacing");
			}

			return xmlReader;
		}

		#endregion
	}
}
