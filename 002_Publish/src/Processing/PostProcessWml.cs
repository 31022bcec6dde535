/*
 * Rewrites list numbering ids in the package's main document so that lists restart or continue per
 * section index. ListRenumbering loads the package into an XmlDocument and visits every w:numPr
 * whose w:numId carries a sectionIndex attribute. It replaces that w:numId with a plain one whose
 * value comes from a table keyed by section index, and GetNewIndex picks a section's first id from
 * the list id times 100. The result is the package XML with an XML declaration and a Word
 * processing instruction in front.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
namespace Publish.Processing
{
    internal static class PostProcessWml
    {
        public static string ListRenumbering(string wordML)
        {
            // declare the w prefix on the package so replaced nodes can use it
            int insertAt = wordML.IndexOf("<pkg:package ") + "<pkg:package ".Length;
            wordML = wordML.Insert(insertAt, "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" ");

            XmlReader xmlReader = Tools.ConvertToXmlReader(wordML);
            XmlDocument document = new XmlDocument();
            document.Load(xmlReader);
            XPathNavigator navigator = document.CreateNavigator();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(navigator.NameTable);
            namespaceManager.AddNamespace("pkg", "http://schemas.microsoft.com/office/2006/xmlPackage");
            namespaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");

            // highest list id handed out per section
            Hashtable sectionListIds = new Hashtable();
            XPathNodeIterator numberings = navigator.Select("/pkg:package/pkg:part[@pkg:name='/word/document.xml']/pkg:xmlData/w:document/w:body//w:numPr[w:numId/@sectionIndex]", namespaceManager);
            while (numberings.MoveNext())
            {
                XmlNamespaceManager localManager = new XmlNamespaceManager(numberings.Current.NameTable);
                localManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                localManager.AddNamespace("pkg", "http://schemas.microsoft.com/office/2006/xmlPackage");

                int level = numberings.Current.SelectSingleNode("w:ilvl/@w:val", localManager).ValueAsInt;
                XPathNavigator numId = numberings.Current.SelectSingleNode("w:numId", localManager);
                string listId = numId.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                string itemIndex = numId.GetAttribute("itemIndex", "");
                string sectionIndex = numId.GetAttribute("sectionIndex", "");
                string continueList = numId.GetAttribute("continue", "");
                if (string.IsNullOrEmpty(continueList))
                {
                    continueList = "false";
                }

                // Only the first item at level 0 can start a list: continue=true reuses the
                // section's current id, any other value takes the next id, and a section seen for
                // the first time gets its id from GetNewIndex. All other items reuse the section's
                // current id.
                if (itemIndex.Equals("1") && level == 0)
                {
                    if (sectionListIds.ContainsKey(sectionIndex))
                    {
                        if (continueList.ToLower().Equals("true"))
                        {
                            numId.ReplaceSelf("<w:numId w:val=\"" + Convert.ToString(sectionListIds[sectionIndex]) + "\"/>");
                        }
                        else
                        {
                            // start a new list within the section
                            sectionListIds[sectionIndex] = Convert.ToInt32(sectionListIds[sectionIndex]) + 1;
                            numId.ReplaceSelf("<w:numId w:val=\"" + Convert.ToString(sectionListIds[sectionIndex]) + "\"/>");
                        }
                    }
                    else
                    {
                        // For example, list id 3 gives a base of 300.
                        int newIndex = GetNewIndex(sectionListIds, Convert.ToInt16(listId) * 100);
                        sectionListIds.Add(sectionIndex, newIndex);
                        numId.ReplaceSelf("<w:numId w:val=\"" + Convert.ToString(newIndex) + "\"/>");
                    }
                }
                else
                {
                    numId.ReplaceSelf("<w:numId w:val=\"" + Convert.ToString(sectionListIds[sectionIndex]) + "\"/>");
                }
            }

            // ReplaceSelf writes w:numId elements carrying only w:val, so the sectionIndex,
            // itemIndex and continue attributes are absent from the result.
            string result = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>";
            result += "<?mso-application progid=\"Word.Document\"?>";
            result += navigator.OuterXml;
            return result;
        }

        /// <summary>
        /// Returns index unless the table already holds values of the same length that share all
        /// but the last two digits; in that case it returns the highest such value plus one. For
        /// example, index 300 with stored values 300 and 301 gives 302, while with only 1200 stored
        /// it returns 300. Stored values above 32767 make Convert.ToInt16 throw.
        /// </summary>
        private static int GetNewIndex(Hashtable hash, int index)
        {
            List<int> usedIndexes = new List<int>();
            string indexText = Convert.ToString(index);
            foreach (object value in hash.Values)
            {
                string valueText = Convert.ToString(value);
                if (valueText.Length == indexText.Length && valueText.Substring(0, indexText.Length - 2).Equals(indexText.Substring(0, indexText.Length - 2)))
                {
                    usedIndexes.Add(Convert.ToInt16(valueText));
                }
            }

            int highest = 0;
            foreach (int usedIndex in usedIndexes)
            {
                if (usedIndex > highest)
                {
                    highest = usedIndex;
                }
            }
            if (highest == 0)
            {
                return index;
            }
            return highest + 1;
        }
    }
}
