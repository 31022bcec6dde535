/*
 * Maps tag names to XSLT fragments that pull fields out of a CDA ClinicalDocument, for insertion
 * into a generated stylesheet. The text lives in constants, and Get picks one with a switch on the
 * tag, accepting two spellings for most name and address fields. Most constants are complete
 * xsl:value-of elements, but Date and DOB are bare XPath paths, so callers get two different kinds
 * of string from the same method. The snippets use the cda and mm prefixes, which must be bound in
 * the receiving stylesheet. The RelatedEntity snippets also need a $Context variable in scope
 * there.
 */
using System;

namespace Publish.Xsl {
	/// <summary>
	/// Static lookup with no state; every member is a compile-time constant or the switch over
	/// them.
	/// </summary>
	internal static class Value {
		/// <summary>
		/// Reads the value attribute of the mm:property whose key is MedRecNo, inside the 'ADT
		/// Data' property group of the mm:customerADT extension element.
		/// </summary>
		internal const string MRN = 
			"<xsl:value-of select=\"/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='ADT Data']/mm:property[@key='MedRecNo']/@value\"/>";

		/// <summary>
		/// Only the first title element is used, even if the document holds several.
		/// </summary>
		internal const string DocTitle =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:title[1]\"/>";

		/// <summary>
		/// Outputs the string value of the current context node, so its result depends entirely on
		/// where the snippet is placed in the stylesheet.
		/// </summary>
		internal const string XPath = "<xsl:value-of select=\".\"/>";

		/// <summary>
		/// Reads the MT attribute of the context node rather than an absolute path.
		/// </summary>
		internal const string MT =
			"<xsl:value-of select=\"./@MT\"/>";

		//representative node
		internal const string Date =
			"/cda:ClinicalDocument/cda:effectiveTime[1]/@value";

		/// <summary>
		/// Like Date, this is a bare path and not an xsl:value-of element; it takes the first
		/// birthTime of the first patient.
		/// </summary>
		internal const string DOB =
			"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient[1]/cda:birthTime[1]/@value";

		//Author
		internal const string AuthorNamePrefix =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:prefix, ' ')\"/>";

		/// <summary>
		/// The [1] applies within each name element, and string-join then joins across all name
		/// elements; a name with given John and Paul yields John here and Paul from the Middle
		/// constant.
		/// </summary>
		internal const string AuthorNameGiven =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:given[1], ' ')\"/>";

		internal const string AuthorNameLast =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:family, ' ')\"/>";
		/// <summary>
		/// position() &gt; 1 is also counted per name element, so every given name after the first
		/// becomes the middle part, joined by single spaces.
		/// </summary>
		internal const string AuthorNameMiddle =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:given[position() > 1], ' ')\"/>";
		internal const string AuthorNameSuffix =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:suffix, ' ')\"/>";
		internal const string AuthorAddressLine1 =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:streetAddressLine[1]\"/>";
		internal const string AuthorAddressLine2 =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:streetAddressLine[2]\"/>";
		internal const string AuthorAddressCity =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:city[1]\"/>";
		internal const string AuthorAddressState =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:state[1]\"/>";
		internal const string AuthorAddressZip =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:postalCode[1]\"/>";
		/// <summary>
		/// Takes the string value of the whole name element, meaning all descendant text
		/// concatenated with no separator beyond whitespace already in the source.
		/// </summary>
		internal const string AuthorName =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name\"/>";
		/// <summary>
		/// Same string-value behaviour as AuthorName, applied to the whole addr element.
		/// </summary>
		internal const string AuthorAddress =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr\"/>";
		//Patient
		internal const string PatientNamePrefix =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:prefix, ' ')\"/>";

		/// <summary>
		/// The patient name constants mirror the author ones, with the path rooted at
		/// recordTarget/patientRole/patient.
		/// </summary>
		internal const string PatientNameGiven =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:given[1], ' ')\"/>";

		internal const string PatientNameLast =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:family, ' ')\"/>";
		internal const string PatientNameMiddle =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:given[position() > 1], ' ')\"/>";
		internal const string PatientNameSuffix =
			"<xsl:value-of select=\"string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:suffix, ' ')\"/>";
		/// <summary>
		/// The patient address sits on patientRole, one level above patient, unlike the patient
		/// name.
		/// </summary>
		internal const string PatientAddressLine1 =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:streetAddressLine[1]\"/>";
		internal const string PatientAddressLine2 =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:streetAddressLine[2]\"/>";
		internal const string PatientAddressCity =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:city[1]\"/>";
		internal const string PatientAddressState =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:state[1]\"/>";
		internal const string PatientAddressZip =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:postalCode[1]\"/>";
		internal const string PatientName =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name\"/>";
		internal const string PatientAddress =
			"<xsl:value-of select=\"/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr\"/>";
		//Related Entity
		internal const string RelatedEntityNamePrefix =
			"<xsl:value-of select=\"string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:prefix, ' ')\"/>";

		/// <summary>
		/// Paths here are relative to $Context, which must point at an element with a
		/// cda:associatedEntity child; without that variable the stylesheet will not compile.
		/// </summary>
		internal const string RelatedEntityNameGiven =
			"<xsl:value-of select=\"string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:given[1], ' ')\"/>";

		internal const string RelatedEntityNameLast =
			"<xsl:value-of select=\"string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:family, ' ')\"/>";
		internal const string RelatedEntityNameMiddle =
			"<xsl:value-of select=\"string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:given[position() > 1], ' ')\"/>";
		internal const string RelatedEntityNameSuffix =
			"<xsl:value-of select=\"string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:suffix, ' ')\"/>";
		/// <summary>
		/// Address lines are read from associatedEntity/addr, not from associatedPerson.
		/// </summary>
		internal const string RelatedEntityAddressLine1 =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:addr/cda:streetAddressLine[1]\"/>";
		internal const string RelatedEntityAddressLine2 =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:addr/cda:streetAddressLine[2]\"/>";
		internal const string RelatedEntityAddressCity =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:addr/cda:city[1]\"/>";
		internal const string RelatedEntityAddressState =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:addr/cda:state[1]\"/>";
		internal const string RelatedEntityAddressZip =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:addr/cda:postalCode[1]\"/>";
		internal const string RelatedEntityName =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:associatedPerson/cda:name\"/>";
		internal const string RelatedEntityAddress =
			"<xsl:value-of select=\"$Context/cda:associatedEntity/cda:addr\"/>";

		/// <summary>
		/// Matching is exact and case-sensitive, so a tag that differs only in case falls through
		/// to the exception.
		/// </summary>
		internal static string Get(string tag) {
			switch (tag) {
				case "MTFormat": return MT;
				case "MRNFormat": return MRN;
				case "DocTitleFormat": return DocTitle;
				// Returns a bare path, unlike most cases, so the caller must wrap or embed it
				// itself.
				case "DateFormat": return Date;
				case "DOBFormat": return DOB;
				case "XPathFormat": return XPath;
				// The short and Name-prefixed spellings return the same constant; First tags map
				// to the Given constant.
				case "AuthorPrefixFormat": case "AuthorNamePrefixFormat":
					return AuthorNamePrefix;
				case "AuthorFirstFormat":  case "AuthorNameFirstFormat":
					return AuthorNameGiven;
				case "AuthorLastFormat": case "AuthorNameLastFormat":
					return AuthorNameLast;
				case "AuthorMiddleFormat": case "AuthorNameMiddleFormat":
					return AuthorNameMiddle;
				case "AuthorSuffixFormat": case "AuthorNameSuffixFormat":
					return AuthorNameSuffix;
				case "AuthorLine1Format": case "AuthorAddressLine1Format":
					return AuthorAddressLine1;
				case "AuthorLine2Format": case "AuthorAddressLine2Format":
					return AuthorAddressLine2;
				case "AuthorCityFormat": case "AuthorAddressCityFormat":
					return AuthorAddressCity;
				case "AuthorStateFormat": case "AuthorAddressStateFormat":
					return AuthorAddressState;
				case "AuthorZipFormat": case "AuthorAddressZipFormat":
					return AuthorAddressZip;
				// The whole-address and whole-name tags have no Format suffix and no alias.
				case "AuthorAddress": return AuthorAddress;
				case "AuthorName": return AuthorName;
				case "PatientPrefixFormat": case "PatientNamePrefixFormat":
					return PatientNamePrefix;
				case "PatientFirstFormat":  case "PatientNameFirstFormat":
					return PatientNameGiven;
				case "PatientLastFormat": case "PatientNameLastFormat":
					return PatientNameLast;
				case "PatientMiddleFormat": case "PatientNameMiddleFormat":
					return PatientNameMiddle;
				case "PatientSuffixFormat": case "PatientNameSuffixFormat":
					return PatientNameSuffix;
				case "PatientLine1Format": case "PatientAddressLine1Format":
					return PatientAddressLine1;
				case "PatientLine2Format": case "PatientAddressLine2Format":
					return PatientAddressLine2;
				case "PatientCityFormat": case "PatientAddressCityFormat":
					return PatientAddressCity;
				case "PatientStateFormat": case "PatientAddressStateFormat":
					return PatientAddressState;
				case "PatientZipFormat": case "PatientAddressZipFormat":
					return PatientAddressZip;
				case "PatientAddress": return PatientAddress;
				case "PatientName": return PatientName;
				// The related entity tags follow the same alias pattern as the author and patient
				// tags.
				case "RelatedEntityPrefixFormat":
				case "RelatedEntityNamePrefixFormat":
					return RelatedEntityNamePrefix;

				case "RelatedEntityFirstFormat":
				case "RelatedEntityNameFirstFormat":
					return RelatedEntityNameGiven;

				case "RelatedEntityLastFormat":
				case "RelatedEntityNameLastFormat":
					return RelatedEntityNameLast;

				case "RelatedEntityMiddleFormat":
				case "RelatedEntityNameMiddleFormat":
					return RelatedEntityNameMiddle;

				case "RelatedEntitySuffixFormat":
				case "RelatedEntityNameSuffixFormat":
					return RelatedEntityNameSuffix;

				case "RelatedEntityLine1Format":
				case "RelatedEntityAddressLine1Format":
					return RelatedEntityAddressLine1;

				case "RelatedEntityLine2Format":
				case "RelatedEntityAddressLine2Format":
					return RelatedEntityAddressLine2;

				case "RelatedEntityCityFormat":
				case "RelatedEntityAddressCityFormat":
					return RelatedEntityAddressCity;

				case "RelatedEntityStateFormat":
				case "RelatedEntityAddressStateFormat":
					return RelatedEntityAddressState;

				case "RelatedEntityZipFormat":
				case "RelatedEntityAddressZipFormat":
					return RelatedEntityAddressZip;

				case "RelatedEntityAddress": return RelatedEntityAddress;
				case "RelatedEntityName": return RelatedEntityName;
				// Any unknown or null tag ends here.
				default: throw new ArgumentException("Element Name didn't match available options");
			}
		}

	}
}
