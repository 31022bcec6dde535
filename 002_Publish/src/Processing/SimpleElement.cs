using System;
using System.Collections.Generic;
using Publish.Xsl;
using System.Xml;

namespace Publish.Processing {
	/// <summary>
	/// This class handles the Simple Elements of the amp design
	/// </summary> 
	internal class SimpleElement : Element {

		/// <summary>
		/// Creates a new SimpleElement given the requested Parameters.
		/// </summary>
		/// <param name="reader">The XMLReader.</param>
		/// <param name="output">The output.</param>
		/// <param name="uniqueNum">The unique number specific to this element.</param>
		/// <param name="elementName">The editor tag of the element.</param>
		internal SimpleElement(XmlReader reader, Output output, String uniqueNum, String elementName)
			: base(reader, output, uniqueNum, elementName)
		{

		}

		/// <summary>
		/// The method that checks for what simple element this is, then it handles the processing.
		/// </summary>
		/// <returns>XMLReader.</returns>
		internal override XmlReader Process()
		{
			
			// The local name picks the builder. A name not listed runs no builder, so the template
			// field is wrapped and added as it already stands.
			String type = xmlReader.LocalName;
			
			switch (type)
			{
				case "MT":
					this.ProcessMT();
					break;
				case "MRN":
					this.ProcessMRN();
					break;
				case "DocTitle":
					this.ProcessDocTitle();
					break;
				case "CustomProperty":
					this.ProcessCustomProperty();
					break;
				case "XPath":
					this.ProcessXpath();
					break;
				case "Date":
					this.ProcessDate();
					break;
				case "DOB":
					this.ProcessDOB();
					break;
			}

			// This runs after the builder so that the named xsl:template encloses every line the
			// builder inserted. The closing line ends a CDATA text block, so every builder must
			// leave its last line with an open xsl:text CDATA section.
			template.InsertLine(0, "<xsl:template name=\"" + template.Name + "\">");
			template.AppendLine("]]></xsl:text></xsl:template>");

			output.AddTemplate(template);
			return xmlReader;
		}

		/// <summary>
		/// Processes the MT Text
		/// </summary>
		private void ProcessMT()
		{
			// The for-each wrapper goes on first, so the optional condition and the default-text
			// choose both enclose the whole loop.
			template = buildTemplate(); 	// get xsl tags		
			template = ApplyCdaXslValues(template); // swap out values for cda xsl values
			template = ApplyForEachTags(template);	// wrap the foreach tag around

			// alter depending on new defaultText support
			if (template.GetFormattingTemplate("Format").GetAttribute("defaultText").Equals("")) { 
				// The condition is added only when the Format template has no default text. With
				// default text, the choose added next decides what is shown.
				template = WrapTemplateInCondition(template); // wrap in a conditional if the value we are looking at is empty or not there.
			}
			template = ApplyDefaultTextMT(template); // apply the default text differently
		}

		/// <summary>
		/// Processes the MRN Text.
		/// </summary>
		private void ProcessMRN()
		{
			template = buildTemplate(); 	// get xsl tags		
			template = ApplyDefaultText(template); // apply default text values
			template = ApplyCdaXslValues(template); // swap out values for cda xsl values
			template = WrapTemplateInCondition(template); // wrap in a conditional if the value we are looking at is empty or not there.
		}

		/// <summary>
		/// Processes the Doc Title.
		/// </summary>
		private void ProcessDocTitle()
		{
			template = buildTemplate(); 	// get xsl tags		
			template = ApplyDefaultText(template); // apply default text values
			template = ApplyCdaXslValues(template); // swap out values for cda xsl values
			template = WrapTemplateInCondition(template); // wrap in a conditional if the value we are looking at is empty or not there.
		}

		/// <summary>
		/// Processes the Date.
		/// </summary>
		private void ProcessDate()
		{
			template = buildTemplate(); 	// get xsl tags		
			template = ApplyDefaultText(template); // apply default text values
			template = ApplyCdaXslDateValues(template); // swap out values for cda xsl values
			template = WrapTemplateInCondition(template); // wrap in a conditional if the value we are looking at is empty or not there.
		}

		/// <summary>
		/// Processes the DOB.
		/// </summary>
		private void ProcessDOB()
		{
			template = buildTemplate(); 	// get xsl tags		
			template = ApplyDefaultText(template); // apply default text values
			template = ApplyCdaXslDateValues(template); // swap out values for cda xsl values
			template = WrapTemplateInCondition(template); // wrap in a conditional if the value we are looking at is empty or not there.
		}
		
		
		/// <summary>
		/// Processes the Custom Property.
		/// </summary>
		private void ProcessCustomProperty()
		{
			template = buildTemplate(); 	// get xsl tags

			// This copies lines by looking for the CDA marker, so it must run before
			// ApplyCdaXslValuesCustomProperty replaces that marker.
			template = ApplyDefaultTextCustomProperty(template);

			template = ApplyCdaXslValuesCustomProperty(template); // swap out values for cda xsl values
			template = WrapTemplateInCondition(template); // wrap in a conditional if the value we are looking at is empty or not there.
		}

		/// <summary>
		/// Processes the XPath.
		/// </summary>
		private void ProcessXpath()
		{
			template = buildTemplate(); 	// get xsl tags
			// XPath output gets no conditional wrap. Its for-each emits nothing when the path
			// selects no nodes.
			template = ApplyCdaXslValuesXPath(template); // swap out values for cda xsl values
		}
		
		/// <summary>
		/// Applies the Date cda xsl values to the template.
		/// </summary>
		/// <param name="temp">The template.</param>
		/// <returns>The updated template.</returns>
		private Template ApplyCdaXslDateValues(Template temp)
		{
			Template t = temp.GetFormattingTemplate("Format");
			String dateFormat = temp.GetAttribute("dateFormat");
			
			// Only the line found with the marker is replaced. dateFormat is placed inside a
			// single-quoted XPath literal, so a picture containing an apostrophe ends that literal
			// early.
			int i = t.FindLineContaining("***CDA GOES HERE***");
			if (i != -1)
			{
				String name = CleanElementName(t.Name);
				t.ReplaceLine(i, "]]></xsl:text><xsl:value-of select=\"format-dateTime(mm:cdaToDateTime(" +
											Value.Get(elementName + name) +
											"), '" + dateFormat + "', (), (), ())" + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
			}
			return temp;
		}
		
		/// <summary>
		/// Applies the for each tags.
		/// </summary>
		/// <param name="temp">The template.</param>
		/// <returns>The template.</returns>
		private Template ApplyForEachTags(Template temp)
		{
			if (temp == null)
			{
				throw new ArgumentNullException("template cannot be null");
			}
			// Each wrapper line closes the open CDATA text, emits the XSL tag and then reopens
			// CDATA, so the surrounding literal lines stay in text mode.
			temp.InsertLine(0, "]]></xsl:text>" + ForEach.MT + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
			temp.AppendLine("]]></xsl:text>" + ForEach.EndForEach + "<xsl:text disable-output-escaping=\"yes\"><![CDATA[");


			return temp;
		}


		/// <summary>
		/// Applies the default text values to the template.
		/// </summary>
		/// <param name="temp">The template.</param>
		/// <returns>The template.</returns>
		private Template ApplyDefaultTextCustomProperty(Template temp)
		{
			Template t = temp.GetFormattingTemplate("Format");

			if (t.ContainsAttribute("defaultText")) // if we have attribute "defaultText"
			{
				String defaultText = t.GetAttribute("defaultText");

				if (defaultText != null && !defaultText.Equals("")) // and it isn't null or empty
				{
					String group = "";
					String property = "";

					// group and property are read from the template field rather than from temp.
					// ProcessCustomProperty passes that same object as temp.
					if (template.ContainsAttribute("group")) // if the custom property has the property "group"
					{
						group = template.GetAttribute("group"); // grab the property.
					}

					if (template.ContainsAttribute("property")) // if the custom property has the property "property"
					{
						property = template.GetAttribute("property"); // grab the property
					}

					// insert the choose if stuff around the template
					t.InsertLine(0, "]]></xsl:text><xsl:choose>");
					// The test uses the same lookup as the value. With no group, the unnamed group
					// is tried first, then the ungrouped property.
					t.InsertLine(1, "<xsl:when test=\"" + Conditional.GetCustomProperty(group, property) + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
					t.AppendLine("]]></xsl:text></xsl:when><xsl:otherwise><xsl:text disable-output-escaping=\"yes\"><![CDATA[");

					// cycle through all the lines except the first two and the last
					for (int i = 2, n = t.LineCount - 1; i < n; i++) {
						if (t.GetLine(i).Contains("***CDA GOES HERE***")) {
							t.AppendLine(defaultText); // if the current line contains the marker, append the default text
						} else {
							t.AppendLine(t.GetLine(i)); // otherwise keep it the same
						}
					}

					t.AppendLine("]]></xsl:text></xsl:otherwise></xsl:choose><xsl:text disable-output-escaping=\"yes\"><![CDATA["); // append the bottom
				} 
			} 
			return temp;
		}


		/// <summary>
		/// Applies the default text values to the template.
		/// </summary>
		/// <param name="temp">The template.</param>
		/// <returns>The template.</returns>
		private Template ApplyDefaultTextMT(Template temp)
		{
			Template t = temp.GetFormattingTemplate("Format");
			String defaultText = t.GetAttribute("defaultText"); 

			temp.InsertLine(0, "<xsl:choose>");
			// This is the same text as Conditional.MTWrap. The otherwise branch renders when no
			// log entry carries an MT attribute.
			temp.InsertLine(1, "<xsl:when test=\"count(/cda:ClinicalDocument/mm:log/mm:logEntry[@MT]) &gt; 0\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
			temp.AppendLine("]]></xsl:text></xsl:when><xsl:otherwise><xsl:text disable-output-escaping=\"yes\"><![CDATA["); // add the choose tags


			// stopPoint is taken after the choose lines are added and before copying, so the loop
			// covers only the original lines. Example: five original lines become eight, stopPoint
			// is 7, and i runs from 2 to 6.
			int stopPoint = temp.LineCount - 1;
			// A single-space default copies lines only until the first run starts. In place of the
			// format marker it emits an empty paragraph if the Format template opens with a
			// paragraph, and a space run otherwise.
			if (defaultText.Equals(" ")) { //if we are supposed to have a space as a defaultText -- only used in the List MTs
				Boolean hideNextLineTag = true;
				for (int i = 2; i < stopPoint; i++) {

					// i+1 is at most stopPoint, the line appended above, so the lookahead stays in
					// range. After a closing paragraph not followed by another w tag, copying
					// resumes.
					if (temp.GetLine(i).Equals("</w:p>") && !temp.GetLine(i+1).StartsWith("<w")) { // if we find a lone </w:p>
						hideNextLineTag = true; // show the next </w:p> since it isn't preceded by an open </w:p>
					} 

					if (temp.GetLine(i).StartsWith("***FORMAT GOES HERE***")) {
						if (t.GetLine(0).StartsWith("<w:p ") || t.GetLine(0).Equals("<w:p>")) { 
							temp.AppendLine("<w:p/>"); 
						} else {
							temp.AppendLine("<w:r><w:t> </w:t></w:r>");
						}
					} else if (!temp.GetLine(i).Contains("xsl:for-each")) {

						if (temp.GetLine(i).StartsWith("<w:r ") || temp.GetLine(i).Equals("<w:r>")) {
							hideNextLineTag = false;
						}

						if (hideNextLineTag) { // lines are only kept until a run starts
							temp.AppendLine(temp.GetLine(i));
						}
					}
				}

			} else if (!defaultText.Equals("")) {

				for (int i = 2; i < stopPoint; i++) {
					if (temp.GetLine(i).StartsWith("***FORMAT GOES HERE***")) { // if the line contains the format marker
						for (int j = 0; j < t.LineCount; j++) { // then add the format template
							// Within the Format template, the line that outputs ./@MT is replaced
							// by the default text.
							if (t.GetLine(j).Contains("<xsl:value-of select=\"./@MT\"/>")) // but if we find the ./@MT
							{
								temp.AppendLine(defaultText); // add the default text instead of the . @ MT
							} else // but if we don't find the ./@MT
							{
								// Lines holding xsl:for-each are dropped in both branches, so the
								// otherwise copy is never inside the loop.
								if (!t.GetLine(j).Contains("xsl:for-each")) {
									temp.AppendLine(t.GetLine(j)); // add the normal text
								}
							}
						}
					} else {
						if (!temp.GetLine(i).Contains("xsl:for-each")) {
							temp.AppendLine(temp.GetLine(i)); // if the line doesn't contain the format marker, add the normal text
						}
					}
				}
			} 
			
			// This is reached for every defaultText. When defaultText is empty, the otherwise
			// branch stays empty.
			temp.AppendLine("]]></xsl:text></xsl:otherwise></xsl:choose><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
			return temp;
		}
		
		/// <summary>
		/// Applies the cda xsl values.
		/// </summary>
		/// <param name="temp">The template.</param>
		/// <returns>The template.</returns>
		private Template ApplyCdaXslValuesCustomProperty(Template temp) {
			String group = "";
			String property = "";
			String type = "string";
			String number = "#";
			String date = "";

			group = temp.GetAttribute("group");
			property = temp.GetAttribute("property");
			type = temp.GetAttribute("type");
			date = temp.GetAttribute("dateFormat");

			number = temp.GetAttribute("numberFormat");
			// An empty numberFormat falls back to "#". The initial values of type and number above
			// are always overwritten by GetAttribute.
			if(number.Equals("")) {
				number = "#";
			}

			Template t = temp.GetFormattingTemplate("Format");

			int i = t.FindLineContaining("***CDA GOES HERE***");
			String value = "";
			if (i != -1) {
				// An empty type is treated as string. A type other than string, numeric or date
				// leaves the marker line in place.
				if (type.Equals("string") || type.Equals("")) {

					// With no group, an entry in the unnamed group wins, and otherwise the
					// property directly under customerADT is used. group and property are placed
					// in single-quoted XPath literals.
					if (String.IsNullOrEmpty(group)) {
						value = "if(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) then " +
							"(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) else " +
							"(/cda:ClinicalDocument/mm:customerADT/mm:property[@key='" + property + "']/@value)";
					} else {
						value = "/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group + "']/mm:property[@key='" + property + "']/@value";
					}

					
					String text = "]]></xsl:text>";
					// String values go through the outputText template, while numeric and date
					// values use value-of directly.
					text += "<xsl:call-template name=\"outputText\">";
					text += "<xsl:with-param name=\"text\" select=\"" + value + "\"/>";
					text += "</xsl:call-template>";
					text += "<xsl:text disable-output-escaping=\"yes\"><![CDATA[";

					t.ReplaceLine(i, text);

				} else if (type.Equals("numeric")) {
				
					if (String.IsNullOrEmpty(group)) {
						value = "format-number(if(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) then " +
							"(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) else " +
							"(/cda:ClinicalDocument/mm:customerADT/mm:property[@key='" + property + "']/@value), '" + number + "')";
					} else {
						value = "format-number(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group + "']/mm:property[@key='" + property + "']/@value, '" + number + "')";
					}

					t.ReplaceLine(i, "]]></xsl:text><xsl:value-of select=\"" + value + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");

				} else if (type.Equals("date")) {
					
					if (String.IsNullOrEmpty(group)) {
						value = "format-dateTime(mm:cdaToDateTime(if(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) then " +
							"(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) else " +
							"(/cda:ClinicalDocument/mm:customerADT/mm:property[@key='" + property + "']/@value)), '" + date + "', (), (), ())";
					} else {
						value = "format-dateTime(mm:cdaToDateTime(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group + "']/mm:property[@key='" + property + "']/@value), '" + date + "', (), (), ())";
					}

					t.ReplaceLine(i, "]]></xsl:text><xsl:value-of select=\"" + value + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
				}
			}
			return temp;
		}

		/// <summary>
		/// Applies the cda xsl values.
		/// </summary>
		/// <param name="temp">The template.</param>
		/// <returns>The template.</returns>
		private Template ApplyCdaXslValuesXPath(Template temp) {
			String path = "";
			String type = "string";
			String number = "#";
			String dateformat = "";

			if (temp.ContainsAttribute("path")) {
				path = temp.GetAttribute("path");
			}

			if (temp.ContainsAttribute("type")) {
				type = temp.GetAttribute("type");
			}

			if (temp.ContainsAttribute("dateFormat")) {
				dateformat = temp.GetAttribute("dateFormat");
			}

			if (temp.ContainsAttribute("numberFormat")) {
				number = temp.GetAttribute("numberFormat");
			}

			// The for-each makes each node selected by path the context, so the value expressions
			// below refer to it as ".".
			temp.InsertLine(0, "<xsl:for-each select=\"" + path + "\"><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
			Template t = temp.GetFormattingTemplate("Format");
			int i = t.FindLineContaining("***CDA GOES HERE***");
			if (i != -1) {
				// type defaults to string only when the attribute is absent. An empty or unknown
				// value leaves the marker line unchanged.
				if (type.Equals("string")) {
					t.ReplaceLine(i, "]]></xsl:text><xsl:value-of select=\".\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
				} else if (type.Equals("numeric")) {
					t.ReplaceLine(i, "]]></xsl:text><xsl:value-of select=\"format-number(., '" + number + "')\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
				}
				if (type.Equals("date")) {
					t.ReplaceLine(i, "]]></xsl:text><xsl:value-of select=\"format-dateTime(mm:cdaToDateTime(.), '" + dateformat + "', (), (), ())" + "\"/><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
				}
			}

			temp.AppendLine("]]></xsl:text></xsl:for-each><xsl:text disable-output-escaping=\"yes\"><![CDATA[");
			return temp;
		}
	}
}
