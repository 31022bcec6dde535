/*
 * Supplies the XPath test expressions and XSL variable references that generated stylesheets use
 * as conditions, keyed by element name. Get maps element names to these strings, usually accepting
 * both a short form and a longer form with Name or Address inserted. GetFlat covers only the six
 * composite name and address elements, returning a test for plain-text content. GetCustomProperty
 * builds a test from a group and key at call time. Greater-than signs are written as &gt; because
 * the strings are placed inside XSL attribute text, and names that match no case throw
 * ArgumentException.
 */
using System;

namespace Publish.Xsl {
	/// <summary>
	/// A collection of xsl values.
	/// Has a get method which will allow you to pipe a string in to get out
	/// the value you want.
	/// </summary>
	internal static class Conditional {


		/// <summary>
		/// True when the document log holds at least one logEntry carrying an MT attribute; MT
		/// below tests only the entry currently in context.
		/// </summary>
		internal const String MTWrap = "count(/cda:ClinicalDocument/mm:log/mm:logEntry[@MT]) &gt; 0";
		internal const String MT = "string-length(./@MT) &gt; 0";
		/// <summary>
		/// Looks only in the ADT Data property group and only at the first value attribute, so an
		/// ungrouped MedRecNo property does not count.
		/// </summary>
		internal const String MRN = "string-length(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='ADT Data']/mm:property[@key='MedRecNo']/@value[1]) &gt; 0";
		
		/// <summary>
		/// A bare "." used as a test is true whenever there is a context node, so for XPath
		/// elements the condition reduces to whatever the enclosing for-each selects.
		/// </summary>
		internal const String XPath = ".";
		internal const String DocTitle = "string-length(/cda:ClinicalDocument/cda:title[1]) &gt; 0";
		/// <summary>
		/// Date and DOB test only that the raw value attribute is non-empty; they do not check that
		/// it parses as a date.
		/// </summary>
		internal const String Date = "string-length(/cda:ClinicalDocument/cda:effectiveTime[1]/@value) &gt; 0";
		internal const String DOB = "string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:birthTime[1]/@value) &gt; 0";

		//Author Values
		internal const String AuthorPrefix = "$AuthorPrefixFormat";
		/// <summary>
		/// These and the other Author, Patient and RelatedEntity part entries are variable
		/// references rather than expressions, so any stylesheet using them must declare a matching
		/// variable or XSLT rejects it.
		/// </summary>
		internal const String AuthorGiven = "$AuthorFirstFormat";
		internal const String AuthorLast = "$AuthorLastFormat";
		internal const String AuthorMiddle = "$AuthorMiddleFormat";
		internal const String AuthorSuffix = "$AuthorSuffixFormat";

		internal const String AuthorAddrLine1 = "$AuthorLine1Format";
		internal const String AuthorAddrLine2 = "$AuthorLine2Format";
		internal const String AuthorAddrCity = "$AuthorCityFormat";
		internal const String AuthorAddrState = "$AuthorStateFormat";
		internal const String AuthorAddrZip = "$AuthorZipFormat";

		internal const String AuthorName = "$AuthorName";
		internal const String AuthorAddress = "$AuthorAddress";

		//Patient Values
		internal const String PatientPrefix = "$PatientPrefixFormat";
		internal const String PatientGiven = "$PatientFirstFormat";
		internal const String PatientLast = "$PatientLastFormat";
		internal const String PatientMiddle = "$PatientMiddleFormat";
		internal const String PatientSuffix = "$PatientSuffixFormat";

		internal const String PatientAddrLine1 = "$PatientLine1Format";
		internal const String PatientAddrLine2 = "$PatientLine2Format";
		internal const String PatientAddrCity = "$PatientCityFormat";
		internal const String PatientAddrState = "$PatientStateFormat";
		internal const String PatientAddrZip = "$PatientZipFormat";

		internal const String PatientName = "$PatientName";
		internal const String PatientAddress = "$PatientAddress";

		//Related Entity Values
		internal const String RelatedEntityPrefix = "$RelatedEntityPrefixFormat";
		internal const String RelatedEntityGiven = "$RelatedEntityFirstFormat";
		internal const String RelatedEntityLast = "$RelatedEntityLastFormat";
		internal const String RelatedEntityMiddle = "$RelatedEntityMiddleFormat";
		internal const String RelatedEntitySuffix = "$RelatedEntitySuffixFormat";

		internal const String RelatedEntityAddrLine1 = "$RelatedEntityLine1Format";
		internal const String RelatedEntityAddrLine2 = "$RelatedEntityLine2Format";
		internal const String RelatedEntityAddrCity = "$RelatedEntityCityFormat";
		internal const String RelatedEntityAddrState = "$RelatedEntityStateFormat";
		internal const String RelatedEntityAddrZip = "$RelatedEntityZipFormat";

		internal const String RelatedEntityName = "$RelatedEntityName";
		internal const String RelatedEntityAddress = "$RelatedEntityAddress";

		/// <summary>
		/// Holds when the name has text but none of its children has a text child, i.e. the name is
		/// written as a flat string rather than split into parts. A name holding only loose text
		/// gives a count of 0 and passes; a name with a given child containing text gives a count
		/// of 1 and fails.
		/// </summary>
		internal const String AuthorNameFlat = "string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name) &gt; " 
							+ "0 and count(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/child::node()[text()]) = 0";

		internal const String AuthorAddressFlat = "string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr) &gt; 0 and count(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/child::node()[text()]) = 0"; 

		internal const String PatientNameFlat = "string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name) &gt; 0 and count(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/child::node()[text()]) = 0"; 

		internal const String PatientAddressFlat = "string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr) &gt; 0 and count(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/child::node()[text()]) = 0"; 

		/// <summary>
		/// The related-entity tests start from $Context, so they work only where that variable is
		/// in scope and points at the related entity.
		/// </summary>
		internal const String RelatedEntityNameFlat = "string-length($Context/cda:associatedEntity/cda:associatedPerson/cda:name) &gt; 0 and count($Context/cda:associatedEntity/cda:associatedPerson/cda:name/child::node()[text()]) = 0";

		internal const String RelatedEntityAddressFlat = "string-length($Context/cda:associatedEntity/cda:addr) &gt; 0 and count($Context/cda:associatedEntity/cda:addr/child::node()[text()]) = 0";




		/// <summary>
		/// Using the passed in String, it returns the string holding the xsl value we want.
		/// </summary>
		/// <param name="group">Custom property group.</param>
		/// <param name="property">Custom property property.</param>
		/// <returns>String holding the xsl value.</returns>
		internal static String GetCustomProperty(String group, String property) {
			String ret = "";

			// An empty or null group means the property may live either in the unnamed group or
			// directly under customerADT; the if/then/else prefers the unnamed group and falls
			// back to the ungrouped property.
			if (String.IsNullOrEmpty(group)) {
				// With group "" and property "Room", the unnamed-group value is chosen whenever
				// that attribute exists. An empty value there therefore yields string-length 0 and
				// a false test, even if an ungrouped Room property has text.
				ret = "string-length(if(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='"+property+"']/@value) then "
					+ "(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='']/mm:property[@key='" + property + "']/@value) else "
					+ "(/cda:ClinicalDocument/mm:customerADT/mm:property[@key='" + property + "']/@value)) &gt; 0";
			} else {
				// A named group is searched alone, with no fallback; group "ADT Data" and property
				// "MedRecNo" give the same path the MRN constant tests, without its [1].
				ret = "string-length(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group + "']/mm:property[@key='" + property + "']/@value) &gt; 0"; 
			}

			return ret;

		}


		/// <summary>
		/// Using the passed in String, it returns the string holding the xsl value we want.
		/// </summary>
		/// <param name="elementName">String holding the xsl value we want.</param>
		/// <returns>The String holding the xsl conditional.</returns>
		internal static String Get(String elementName) {
			// Matching is exact and case-sensitive; a null name also falls through to the default
			// branch.
			switch (elementName) {

				// MTWrap is reachable only under its own name and has no Format alias.
				case "MTWrap":
					return Conditional.MTWrap;
				// MT and MTFormat both resolve to the per-entry test, not to MTWrap.
				case "MT":
				case "MTFormat":
					return Conditional.MT;
				case "MRN":
				case "MRNFormat":
					return Conditional.MRN;
				case "DocTitle":
				case "DocTitleFormat":
					return Conditional.DocTitle;
				case "XPath":
					return Conditional.XPath;
				case "Date":
				case "DateFormat":
					return Conditional.Date;
				case "DOB":
				case "DOBFormat":
					return Conditional.DOB;

				// Author Area
				case "AuthorPrefixFormat":
				// Each name or address part accepts the short form, such as AuthorPrefixFormat,
				// and the form with Name or Address inserted; both return the same variable
				// reference.
				case "AuthorNamePrefixFormat":
					return Conditional.AuthorPrefix;
				case "AuthorFirstFormat":
				case "AuthorNameFirstFormat":
					return Conditional.AuthorGiven;
				case "AuthorLastFormat":
				case "AuthorNameLastFormat":
					return Conditional.AuthorLast;
				case "AuthorMiddleFormat":
				case "AuthorNameMiddleFormat":
					return Conditional.AuthorMiddle;
				case "AuthorSuffixFormat":
				case "AuthorNameSuffixFormat":
					return Conditional.AuthorSuffix;
					
				case "AuthorLine1Format":
				case "AuthorAddressLine1Format":
					return Conditional.AuthorAddrLine1;
				case "AuthorLine2Format":
				case "AuthorAddressLine2Format":
					return Conditional.AuthorAddrLine2;
				case "AuthorCityFormat":
				case "AuthorAddressCityFormat":
					return Conditional.AuthorAddrCity;
				case "AuthorStateFormat":
				case "AuthorAddressStateFormat":
					return Conditional.AuthorAddrState;
				case "AuthorZipFormat":
				case "AuthorAddressZipFormat":
					return Conditional.AuthorAddrZip;

				// The composite Name and Address entries have no Format alias here; their
				// plain-text tests come from GetFlat instead.
				case "AuthorAddress":
					return Conditional.AuthorAddress;
				case "AuthorName":
					return Conditional.AuthorName;


				// Patient Area
				case "PatientPrefixFormat":
				case "PatientNamePrefixFormat":
					return Conditional.PatientPrefix;
				case "PatientFirstFormat":
				case "PatientNameFirstFormat":
					return Conditional.PatientGiven;
				case "PatientLastFormat":
				case "PatientNameLastFormat":
					return Conditional.PatientLast;
				case "PatientMiddleFormat":
				case "PatientNameMiddleFormat":
					return Conditional.PatientMiddle;
				case "PatientSuffixFormat":
				case "PatientNameSuffixFormat":
					return Conditional.PatientSuffix;
					
				case "PatientLine1Format":
				case "PatientAddressLine1Format":
					return Conditional.PatientAddrLine1;
				case "PatientLine2Format":
				case "PatientAddressLine2Format":
					return Conditional.PatientAddrLine2;
				case "PatientCityFormat":
				case "PatientAddressCityFormat":
					return Conditional.PatientAddrCity;
				case "PatientStateFormat":
				case "PatientAddressStateFormat":
					return Conditional.PatientAddrState;
				case "PatientZipFormat":
				case "PatientAddressZipFormat":
					return Conditional.PatientAddrZip;

				case "PatientAddress":
					return Conditional.PatientAddress;
				case "PatientName":
					return Conditional.PatientName;

				// Related entity area
				case "RelatedEntityPrefixFormat":
				case "RelatedEntityNamePrefixFormat":
					return Conditional.RelatedEntityPrefix;
				case "RelatedEntityFirstFormat":
				case "RelatedEntityNameFirstFormat":
					return Conditional.RelatedEntityGiven;
				case "RelatedEntityLastFormat":
				case "RelatedEntityNameLastFormat":
					return Conditional.RelatedEntityLast;
				case "RelatedEntityMiddleFormat":
				case "RelatedEntityNameMiddleFormat":
					return Conditional.RelatedEntityMiddle;
				case "RelatedEntitySuffixFormat":
				case "RelatedEntityNameSuffixFormat":
					return Conditional.RelatedEntitySuffix;

				case "RelatedEntityLine1Format":
				case "RelatedEntityAddressLine1Format":
					return Conditional.RelatedEntityAddrLine1;
				case "RelatedEntityLine2Format":
				case "RelatedEntityAddressLine2Format":
					return Conditional.RelatedEntityAddrLine2;
				case "RelatedEntityCityFormat":
				case "RelatedEntityAddressCityFormat":
					return Conditional.RelatedEntityAddrCity;
				case "RelatedEntityStateFormat":
				case "RelatedEntityAddressStateFormat":
					return Conditional.RelatedEntityAddrState;
				case "RelatedEntityZipFormat":
				case "RelatedEntityAddressZipFormat":
					return Conditional.RelatedEntityAddrZip;

				case "RelatedEntityAddress":
					return Conditional.RelatedEntityAddress;
				case "RelatedEntityName":
					return Conditional.RelatedEntityName;

				// Unknown names throw rather than returning an empty test, so a misspelled element
				// name fails while the stylesheet is being built.
				default:
					throw new ArgumentException("Element Name didn't match available options");
			}
		}


        /// <summary>
        /// Flat version for admin templates. Using the passed in element name, returns the xsl conditional string without flat name spaces.
        /// </summary>
        /// <param name="elementName">String holding the xsl value we want.</param>
        /// <returns>The String holding the xsl conditional.</returns>
        internal static String GetFlat(String elementName) {
            // Only the six composite elements are accepted; part names such as AuthorFirstFormat,
            // which Get accepts, throw ArgumentException here.
            switch (elementName) {
                case "AuthorAddress":
                    return Conditional.AuthorAddressFlat;
                case "AuthorName":
                    return Conditional.AuthorNameFlat;

                case "PatientAddress":
                    return Conditional.PatientAddressFlat;
                case "PatientName":
                    return Conditional.PatientNameFlat;

                case "RelatedEntityAddress":
                    return Conditional.RelatedEntityAddressFlat;
                case "RelatedEntityName":
                    return Conditional.RelatedEntityNameFlat;

                default:
                    throw new ArgumentException("Element Name didn't match available options");
            }
        }
	}
}
