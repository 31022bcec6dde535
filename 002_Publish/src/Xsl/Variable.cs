namespace Publish.Xsl
{
    using System;
    using System.Xml;

    /// <summary>
    /// Provide Information on the Various Formatting Variables
    /// </summary>
    internal static class Variable
    {
        /// <summary>
        /// Author Name Prefix Formatting Information
        /// </summary>
        internal const string AuthorNamePrefix = "<xsl:variable name=\"AuthorPrefixFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:prefix, '')) &gt; 0\"/>";

        /// <summary>
        /// Author Name First Formatting Information
        /// </summary>
        internal const string AuthorNameGiven = "<xsl:variable name=\"AuthorFirstFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:given[1], '')) &gt; 0\"/>";

        /// <summary>
        /// Author Name Last Formatting Information
        /// </summary>
        internal const string AuthorNameLast = "<xsl:variable name=\"AuthorLastFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:family, '')) &gt; 0\"/>";

        /// <summary>
        /// Author Name Middle Formatting Information
        /// </summary>
        internal const string AuthorNameMiddle = "<xsl:variable name=\"AuthorMiddleFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:given[position() > 1], '')) &gt; 0\"/>";
        
        /// <summary>
        /// Author Name Suffix Formatting Information
        /// </summary>
        internal const string AuthorNameSuffix = "<xsl:variable name=\"AuthorSuffixFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name/cda:suffix, '')) &gt; 0\"/>";

        /// <summary>
        /// Author Address Line 1 Formatting Information
        /// </summary>
        internal const string AuthorAddressLine1 = "<xsl:variable name=\"AuthorLine1Format\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:streetAddressLine[1]) &gt; 0\"/>";

        /// <summary>
        /// Author Address Line 2 Formatting Information
        /// </summary>
        internal const string AuthorAddressLine2 = "<xsl:variable name=\"AuthorLine2Format\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:streetAddressLine[2]) &gt; 0\"/>";

        /// <summary>
        /// Author Address City Formatting Information
        /// </summary>
        internal const string AuthorAddressCity = "<xsl:variable name=\"AuthorCityFormat\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:city[1]) &gt; 0\"/>";
        /// <summary>
        /// Author Address State Formatting Information
        /// </summary>
        internal const string AuthorAddressState = "<xsl:variable name=\"AuthorStateFormat\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:state[1]) &gt; 0\"/>";

        /// <summary>
        /// Author Address Zip Formatting Information
        /// </summary>
        internal const string AuthorAddressZip = "<xsl:variable name=\"AuthorZipFormat\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr/cda:postalCode[1]) &gt; 0\"/>";

        /// <summary>
        /// string-length on the first name element measures all of its descendant text, so this is
        /// true if any part of the name has text.
        /// </summary>
        internal const string AuthorName = "<xsl:variable name=\"AuthorName\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:assignedPerson/cda:name[1]) &gt; 0\"/>";
        /// <summary>
        /// Like AuthorName, this is true when any text appears anywhere inside the first addr
        /// element.
        /// </summary>
        internal const string AuthorAddress = "<xsl:variable name=\"AuthorAddress\" select=\"string-length(/cda:ClinicalDocument/cda:author/cda:assignedAuthor/cda:addr[1]) &gt; 0\"/>";

        /// <summary>
        /// Patient Name Prefix Formatting Information
        /// </summary>
        internal const string PatientNamePrefix = "<xsl:variable name=\"PatientPrefixFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:prefix, '')) &gt; 0\"/>";

        /// <summary>
        /// Patient Name First Formatting Information
        /// </summary>
        internal const string PatientNameGiven = "<xsl:variable name=\"PatientFirstFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:given[1], '')) &gt; 0\"/>";

        /// <summary>
        /// Patient Name Last Formatting Information
        /// </summary>
        internal const string PatientNameLast = "<xsl:variable name=\"PatientLastFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:family, '')) &gt; 0\"/>";

        /// <summary>
        /// Patient Name Middle Formatting Information
        /// </summary>
        internal const string PatientNameMiddle = "<xsl:variable name=\"PatientMiddleFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:given[position() > 1], '')) &gt; 0\"/>";

        /// <summary>
        /// Patient Name Suffix Formatting Information
        /// </summary>
        internal const string PatientNameSuffix = "<xsl:variable name=\"PatientSuffixFormat\" select=\"string-length(string-join(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name/cda:suffix, '')) &gt; 0\"/>";

        /// <summary>
        /// Patient Address Line 1 Formatting Information
        /// </summary>
        internal const string PatientAddressLine1 = "<xsl:variable name=\"PatientLine1Format\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:streetAddressLine[1]) &gt; 0\"/>";

        /// <summary>
        /// Patient Address Line 2 Formatting Information
        /// </summary>
        internal const string PatientAddressLine2 = "<xsl:variable name=\"PatientLine2Format\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:streetAddressLine[2]) &gt; 0\"/>";

        /// <summary>
        /// Patient Address City Formatting Information
        /// </summary>
        internal const string PatientAddressCity = "<xsl:variable name=\"PatientCityFormat\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:city[1]) &gt; 0\"/>";

        /// <summary>
        /// Patient Address State Formatting Information
        /// </summary>
        internal const string PatientAddressState = "<xsl:variable name=\"PatientStateFormat\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:state[1]) &gt; 0\"/>";

        /// <summary>
        /// Patient Address Zip Formatting Information
        /// </summary>
        internal const string PatientAddressZip = "<xsl:variable name=\"PatientZipFormat\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr/cda:postalCode[1]) &gt; 0\"/>";
        /// <summary>
        /// This has the same rule as AuthorName, applied to the first patient name.
        /// </summary>
        internal const string PatientName = "<xsl:variable name=\"PatientName\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:patient/cda:name[1]) &gt; 0\"/>";
        /// <summary>
        /// This has the same rule as AuthorAddress, applied to the first patient addr.
        /// </summary>
        internal const string PatientAddress = "<xsl:variable name=\"PatientAddress\" select=\"string-length(/cda:ClinicalDocument/cda:recordTarget/cda:patientRole/cda:addr[1]) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Name Prefix Formatting Information
        /// </summary>
        internal const string RelatedEntityNamePrefix = "<xsl:variable name=\"RelatedEntityPrefixFormat\" select=\"string-length(string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:prefix, '')) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Name First Formatting Information
        /// </summary>
        internal const string RelatedEntityNameGiven = "<xsl:variable name=\"RelatedEntityFirstFormat\" select=\"string-length(string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:given[1], '')) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Name Last Formatting Information
        /// </summary>
        internal const string RelatedEntityNameLast = "<xsl:variable name=\"RelatedEntityLastFormat\" select=\"string-length(string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:family, '')) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Name Middle Formatting Information
        /// </summary>
        internal const string RelatedEntityNameMiddle = "<xsl:variable name=\"RelatedEntityMiddleFormat\" select=\"string-length(string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:given[position() > 1], '')) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Name Suffix Formatting Information
        /// </summary>
        internal const string RelatedEntityNameSuffix = "<xsl:variable name=\"RelatedEntitySuffixFormat\" select=\"string-length(string-join($Context/cda:associatedEntity/cda:associatedPerson/cda:name/cda:suffix, '')) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Address Line 1 Formatting Information
        /// </summary>
        internal const string RelatedEntityAddressLine1 = "<xsl:variable name=\"RelatedEntityLine1Format\" select=\"string-length($Context/cda:associatedEntity/cda:addr/cda:streetAddressLine[1]) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Address Line 2 Formatting Information
        /// </summary>
        internal const string RelatedEntityAddressLine2 = "<xsl:variable name=\"RelatedEntityLine2Format\" select=\"string-length($Context/cda:associatedEntity/cda:addr/cda:streetAddressLine[2]) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Address City Formatting Information
        /// </summary>
        internal const string RelatedEntityAddressCity = "<xsl:variable name=\"RelatedEntityCityFormat\" select=\"string-length($Context/cda:associatedEntity/cda:addr/cda:city[1]) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Address State Formatting Information
        /// </summary>
        internal const string RelatedEntityAddressState = "<xsl:variable name=\"RelatedEntityStateFormat\" select=\"string-length($Context/cda:associatedEntity/cda:addr/cda:state[1]) &gt; 0\"/>";

        /// <summary>
        /// Related Entity Address Zip Formatting Information
        /// </summary>
        internal const string RelatedEntityAddressZip = "<xsl:variable name=\"RelatedEntityZipFormat\" select=\"string-length($Context/cda:associatedEntity/cda:addr/cda:postalCode[1]) &gt; 0\"/>";

        /// <summary>
        /// This is evaluated against $Context, so the stylesheet must bind $Context to the
        /// participant element before this variable appears.
        /// </summary>
        internal const string RelatedEntityName = "<xsl:variable name=\"RelatedEntityName\" select=\"string-length($Context/cda:associatedEntity/cda:associatedPerson/cda:name[1]) &gt; 0\"/>";
        /// <summary>
        /// This is also relative to $Context, like the other related-entity variables.
        /// </summary>
        internal const string RelatedEntityAddress = "<xsl:variable name=\"RelatedEntityAddress\" select=\"string-length($Context/cda:associatedEntity/cda:addr[1]) &gt; 0\"/>";
        
        /// <summary>
        /// Return the Custom Property Formatting Information
        /// </summary>
        /// <param name="group">ADT Group Name associated with the property</param>
        /// <param name="property">ADT Property associated with the variable</param>
        /// <returns>XSL Variable Code</returns>
        internal static string GetCustomProperty(string group, string property)
        {
            // The group and property are inserted between single quotes without escaping. A value
            // containing an apostrophe breaks the XPath expression. The variable name is always
            // "CustomProperty", so only one may appear in a given scope.
            return "<xsl:variable name=\"CustomProperty\" select=\"string-length(/cda:ClinicalDocument/mm:customerADT/mm:propertyGroup[@name='" + group + "']/mm:property[@key='" + property + "']/@value[1]) &gt; 0\"/>";
        }

        /// <summary>
        /// Returns the section Title Formatting Information
        /// </summary>
        /// <param name="filter">The Section ID in the form of a title or a code</param>
        /// <param name="filterIsCode">True, if the ID is a code</param>
        /// <returns>XSL Variable Code</returns>
        internal static string GetTitle(string[] filter, bool[] filterIsCode)
        {
            // The two arrays run in parallel, one flag per filter level. A length mismatch throws
            // before anything is built.
            if (filter.Length != filterIsCode.Length)
            {
                throw new ArgumentException("Filter count does not match filterIsCode count");
            }

            // Each filter is inserted between single quotes. Template.GetAttribute has already
            // doubled any apostrophe in a title, which is how an XPath 2.0 string literal carries it.
            char q = '\'';
            string variable = "<xsl:variable name=\"SectionTitleFormat\" select=\"string-length(/cda:ClinicalDocument/cda:component/cda:bodyChoice/cda:structuredBody/cda:component/cda:section";
            for (int i = 0; i < filter.Length; i++)
            {
                if (filterIsCode[i])
                {
                    variable += "[cda:code/@code=" + q + filter[i] + q + "]";
                }
                else
                {
                    variable += "[cda:title=" + q + filter[i] + q + "]";
                }

                // Each filter after the first goes one nesting level deeper. For example, filter
                // {"A","42"} with flags {false,true} selects
                // section[cda:title='A']/cda:component/cda:section[cda:code/@code='42'].
                if (i != filter.Length - 1) variable += "/cda:component/cda:section";
            }

            // The test is on the title of the innermost matched section, so an empty filter array
            // tests the title of any top-level section.
            return variable + "/cda:title) &gt; 0\"/>";
        }

        /// <summary>
        /// Returns the formatting information for the given element name
        /// </summary>
        /// <param name="condition">Element Condition:  Director, Stylist, Patient, Related</param>
        /// <returns>XSL Variable Code</returns>
        internal static string Get(string condition)
        {
            // Each field accepts both a short and a long name, such as "AuthorFirstFormat" and
            // "AuthorNameFirstFormat", and both return the same variable. The Name and Address
            // entries have only one spelling. The match is case-sensitive.
            switch (condition)
            {
                // Author
                case "AuthorPrefixFormat":
                case "AuthorNamePrefixFormat":
                    return AuthorNamePrefix;

                case "AuthorFirstFormat":
                case "AuthorNameFirstFormat":
                    return AuthorNameGiven;

                case "AuthorLastFormat":
                case "AuthorNameLastFormat":
                    return AuthorNameLast;

                case "AuthorMiddleFormat":
                case "AuthorNameMiddleFormat":
                    return AuthorNameMiddle;

                case "AuthorSuffixFormat":
                case "AuthorNameSuffixFormat":
                    return AuthorNameSuffix;

                case "AuthorLine1Format":
                case "AuthorAddressLine1Format":
                    return AuthorAddressLine1;

                case "AuthorLine2Format":
                case "AuthorAddressLine2Format":
                    return AuthorAddressLine2;

                case "AuthorCityFormat":
                case "AuthorAddressCityFormat":
                    return AuthorAddressCity;

                case "AuthorStateFormat":
                case "AuthorAddressStateFormat":
                    return AuthorAddressState;

                case "AuthorZipFormat":
                case "AuthorAddressZipFormat":
                    return AuthorAddressZip;

                // This returns only the address-presence test, not the per-field variables.
                case "AuthorAddress":
                    return AuthorAddress;

                case "AuthorName":
                    return AuthorName;

                // Patient
                case "PatientPrefixFormat":
                case "PatientNamePrefixFormat":
                    return PatientNamePrefix;

                case "PatientFirstFormat":
                case "PatientNameFirstFormat":
                    return PatientNameGiven;

                case "PatientLastFormat":
                case "PatientNameLastFormat":
                    return PatientNameLast;

                case "PatientMiddleFormat":
                case "PatientNameMiddleFormat":
                    return PatientNameMiddle;

                case "PatientSuffixFormat":
                case "PatientNameSuffixFormat":
                    return PatientNameSuffix;

                case "PatientLine1Format":
                case "PatientAddressLine1Format":
                    return PatientAddressLine1;

                case "PatientLine2Format":
                case "PatientAddressLine2Format":
                    return PatientAddressLine2;

                case "PatientCityFormat":
                case "PatientAddressCityFormat":
                    return PatientAddressCity;

                case "PatientStateFormat":
                case "PatientAddressStateFormat":
                    return PatientAddressState;

                case "PatientZipFormat":
                case "PatientAddressZipFormat":
                    return PatientAddressZip;

                case "PatientAddress":
                    return PatientAddress;

                case "PatientName":
                    return PatientName;

                // Related Entity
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

                case "RelatedEntityAddress":
                    return RelatedEntityAddress;

                case "RelatedEntityName":
                    return RelatedEntityName;

                // Any unknown name throws ArgumentException.
                default:
                    throw new ArgumentException("Element Name didn't match available options");
            }
        }
    }
}
