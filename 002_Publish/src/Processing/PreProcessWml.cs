/*
 * Rewrites a flat WordprocessingML string in five passes so the AMP step can read it one tag at a
 * time. Each pass re-parses the previous result with Tools.ConvertToXmlReader, turns nodes into
 * tag strings with Tools.GenerateXmlLine and rejoins them with no separators after two prologue
 * lines. The first pass turns the nodes chosen by Tools.IsPresentsTag into self-closing amp:
 * markers with NodeType Start, End or Empty. Later passes find markers only by that prefix and
 * NodeType text, so the first pass must run first. The middle passes move markers across table and
 * paragraph tags, and the last ties custom properties to bookmarks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Xml;

namespace Publish.Processing
{
    /// <summary>
    /// All state is local to each call except the read-only KEEPERS list, so passes share nothing
    /// but the string handed from one to the next.
    /// </summary>
    internal static class PreProcessWml
    {
        /// <summary>
        /// Names that IsKeeper looks for as plain substrings, so "Section" also matches any line
        /// containing "SubSection" or "SubSubSection".
        /// </summary>
        private static List<String> KEEPERS = new List<String>(new String[] { "AMP", "CustomProperty", "DocTitle", "MT", "XPath", "Section", "TitleFormat", "TableFormat", "EnumerationFormat", "SubSection", "SubSubSection", "ConditionBlock" });

        /// <summary>
        /// PreProcess the WordML input flat XML file to put in a format
        /// that the AMP task can process reliably.
        /// </summary>
        /// <param name="wordML"></param>
        /// <returns></returns>
        internal static String PreProcess(String wordML)
        {
            // Must come first, because every later pass recognises markers only in the "<amp:...
            // NodeType=...>" form this pass produces.
            wordML = doCleanAmpTags(wordML);

            // Runs before markers are moved, while each marker still sits where it was written
            // inside its w:tc, so the cell test sees the original nesting.
            wordML = doPatchTCDefaultText(wordML);

            // Section markers are settled against table rows here before doPatchSectionsInP
            // settles them against paragraphs.
            wordML = doPatchElementsInTbl(wordML);

            wordML = doPatchSectionsInP(wordML);

            // The custom-properties relationship check runs over the final text, so every document
            // leaving PreProcess carries that relationship entry.
            wordML = doEvaluateBookmarksAndCustomProperties(wordML);

            return wordML;
        }

        /// <summary>
        /// Consolidates the tags of stretched XML nodes into a single line, 
        /// so we can simply process the input XML one line at a time.
        /// </summary>
        /// <param name="wordML"></param>
        /// <returns>the fixed, exploded, reserialized xml</returns>
        private static String doCleanAmpTags(String wordML)
        {
            // Converts every node the reader visits into one tag string, replacing custom XML
            // markup with flat amp: marker tags so later passes can match on string prefixes.
            System.Xml.XmlReader reader = Tools.ConvertToXmlReader(wordML);

            StringBuilder outputWordML = new StringBuilder();
            // Each pass rebuilds the prologue itself, because the reader-driven loops do not copy
            // these header lines.
            outputWordML.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            outputWordML.Append("<?mso-application progid=\"Word.Document\"?>");

            // Holds the tag text of each open Start marker, so a closing node without its own
            // element attribute can be labelled with the matching name in GenerateAMPXmlLine.
            Stack<String> stack = new Stack<string>();

            // The two branches advance the reader differently: GenerateAMPXmlLine moves past what
            // it consumed itself, so only the plain branch calls Read and ends the loop at end of
            // input.
            while (true)
            {
                if (Tools.IsPresentsTag(reader))
                {
                    // The XML is starting an inline element...
    
                    String amp = GenerateAMPXmlLine(reader, ref stack);

                    outputWordML.Append(amp);
                }
                else
                {
                    // Just append the line...

                    String line = Tools.GenerateXmlLine(reader);

                    if (line != null)
                    {
                        // Add "></w:p>" to element tags
                        if ((line.StartsWith("<w:p ") && line.EndsWith("/>")) || (line.Equals("<w:p/>")))
                        {
                            // Expands a self-closing paragraph so later passes can place markers
                            // between its open and close tags, e.g. "<w:p w:rsidR="1"/>" becomes
                            // "<w:p w:rsidR="1"></w:p>" and "<w:p/>" becomes "<w:p></w:p>".
                            line = line.Substring(0, line.Length - 2) + "></w:p>";
                        }
                    }

                    // A null line appends nothing, so nodes Tools.GenerateXmlLine yields no text
                    // for simply drop out.
                    outputWordML.Append(line);

                    if (!reader.Read())
                    {
                        break;
                    }
                }
            }

            return outputWordML.ToString();
        }


        /// <summary>
        /// Referenced elements in table cells require the ability to display a 
        /// default text value when the element value doesn't exist. Create an
        /// empty attribute 'defaultText' on all elements in a cell.
        /// </summary>
        /// <param name="outputWordML"></param>
        /// <returns></returns>
        private static String doPatchTCDefaultText(String wordML)
        {
            // Marks every amp marker inside a table cell with inTable="true" and makes sure it has
            // a non-empty defaultText, so a cell still shows a space when the value is missing.
            System.Xml.XmlReader reader = Tools.ConvertToXmlReader(wordML);

            StringBuilder outputWordML = new StringBuilder();
            outputWordML.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            outputWordML.Append("<?mso-application progid=\"Word.Document\"?>");

            // Only the Count of this stack is read; each w:tc open pushes and each w:tc close
            // pops, so a non-zero count means the reader is inside a cell, however deeply tables
            // nest.
            Stack<Int32> idxs = new Stack<Int32>();

            while (reader.Read())
            {
                if (reader.Name.Equals("w:tc"))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        idxs.Push(outputWordML.Length);
                    }
                    else
                    {
                        idxs.Pop();
                    }
                }

                String line = Tools.GenerateXmlLine(reader);

                if ((idxs.Count > 0) && line.StartsWith("<amp:"))
                {
                    // Index of the attribute name; 13 is the length of defaultText=" so the
                    // character at that offset is the first character of the value.
                    int defaultTextIdx = line.IndexOf("defaultText");

                    if (defaultTextIdx > 0)
                    {
                        // Example: defaultText="" has a quote at the offset, so a space is
                        // inserted to give defaultText=" "; a non-empty value is left unchanged.
                        if (line.Substring(defaultTextIdx + 13, 1).Equals("\""))
                        {
                            // There was an existing defaultText value, but it was empty
                            line = line.Substring(0, defaultTextIdx + 13) + " " + line.Substring(defaultTextIdx + 13);
                        }
                    }
                    else
                    {
                        // Set the xpath's default text to a single space character
                        line = line.Substring(0, line.Length - 2) + " defaultText=\" \"/>";
                    }

                    // Tag that this element is in a table
                    line = line.Substring(0, line.Length - 2) + " inTable=\"true\"/>";
                }

                // Markers outside cells pass through unchanged; inside cells both edits assume the
                // line ends in "/>", which they cut and rebuild.
                outputWordML.Append(line);
            }

            return outputWordML.ToString();
        }


        /// <summary>
        /// The sections cause some problems in tables.  This is an attempt to move them out to where
        /// they need to be.
        /// 
        /// [[[[---VERY IMPORTANT---]]]]-This changes the way a section is handled.  If ctrl-c/ctrl-v to
        /// make a copy of an AMP table, DO NOT copy just the section and paste it into an empty table 
        /// cell.  Paste the entire table then delete the second one.
        /// </summary>
        /// <param name="outputWordML"></param>
        /// <returns></returns>
        private static String doPatchElementsInTbl(String wordML)
        {
            // Uses a list instead of a StringBuilder because section start markers are inserted
            // back at earlier positions.
            XmlReader reader = Tools.ConvertToXmlReader(wordML);
            List<String> outputWordML = new List<String>();

            reader = Tools.ConvertToXmlReader(wordML);

            outputWordML.Add("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            outputWordML.Add("<?mso-application progid=\"Word.Document\"?>");

            while (reader.Read())
            {
                String line = Tools.GenerateXmlLine(reader);

                if (!String.IsNullOrEmpty(line))
                {
                    // Section, SubSection and SubSubSection markers are handled here; one that is
                    // neither Start nor End is skipped by the final continue and does not reach
                    // the output.
                    if ((line.StartsWith("<amp:Section")) || (line.StartsWith("<amp:SubSection")) ||
                        (line.StartsWith("<amp:SubSubSection")))
                    {
                        if (line.Contains(" NodeType=\"Start\""))
                        {
                            // Looks one node ahead to see where the section starts; that node is
                            // consumed here and must be added below or it is lost.
                            reader.Read();
                            String newLine = Tools.GenerateXmlLine(reader);

                            // A section that opens directly on a table row is moved to just before
                            // the nearest earlier "<w:tbl>", so it wraps the whole table rather
                            // than starting inside it. The backward search stops before index 0.
                            if (newLine.StartsWith("<w:tr"))
                            {
                                for (int i = outputWordML.Count - 1; i > 0; i--)
                                {
                                    if (outputWordML[i].Equals("<w:tbl>"))
                                    {
                                        outputWordML.Insert(i, line);
                                        break;
                                    }
                                }
                                outputWordML.Add(newLine);
                            }
                            else
                            {
                                outputWordML.Add(line);
                                outputWordML.Add(newLine);
                            }
                            continue;
                        }
                        else if (line.Contains(" NodeType=\"End\""))
                        {
                            reader.Read();
                            String newLine = Tools.GenerateXmlLine(reader);

                            // A following marker is kept in order after the end marker.
                            if (newLine.StartsWith("<amp:")) //Should fix nesting
                            {
                                outputWordML.Add(line);
                                outputWordML.Add(newLine);
                            }
                            else if (newLine.Equals("</w:tbl>"))
                            {
                                // When the section closes at the end of a table, the table close
                                // is written first so the end marker lands after the table.
                                outputWordML.Add(newLine);
                                outputWordML.Add(line);
                            }
                            else
                            {
                                // Any other following node goes through evaluateNonSectionForMove,
                                // which may itself be a marker needing relocation.
                                outputWordML.Add(line);
                                evaluateNonSectionForMove(outputWordML, newLine, reader);
                            }

                            continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // Value markers such as start and end of referenced elements are relocated;
                // condition blocks, AMP markers, format markers and anything whose text contains
                // "Section" are copied through unchanged.
                if (!String.IsNullOrEmpty(line) && line.StartsWith("<amp:") && !line.Contains("Section") &&
                    !line.StartsWith("<amp:ConditionBlock") && !line.StartsWith("<amp:AMP") &&
                    !line.Contains("amp:TableFormat") && !line.Contains("amp:EnumerationFormat") &&
                    !line.Contains("amp:TitleFormat") && !line.Contains("amp:BodyFormat") )
                {
                    evaluateNonSectionForMove(outputWordML, line, reader);
                }
                else
                {
                    outputWordML.Add(line);
                }
            }
            return getStringOutput(outputWordML);
        }


        /// <summary>
        /// Moves the section tags from <w:p> node to inside the run
        /// or if no run is available, just make one
        /// </summary>
        /// <param name="outputWordML"></param>
        /// <returns></returns>
        private static String doPatchSectionsInP(String wordML)
        {
            // Makes section markers sit between paragraphs: a start found inside a paragraph is
            // moved before its opening tag, and an end found inside is moved after its closing
            // tag.
            XmlReader reader = Tools.ConvertToXmlReader(wordML);
            List<String> outputWordML = new List<String>();

            outputWordML.Add("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            outputWordML.Add("<?mso-application progid=\"Word.Document\"?>");

            while (reader.Read())
            {
                String line = Tools.GenerateXmlLine(reader);

                if (!String.IsNullOrEmpty(line))
                {
                    if ((line.StartsWith("<amp:Section")) || (line.StartsWith("<amp:SubSection")) ||
                        (line.StartsWith("<amp:SubSubSection")))
                    {
                        if (line.Contains(" NodeType=\"Start\""))
                        {
                            reader.Read();
                            String newLine = Tools.GenerateXmlLine(reader);

                            // A start followed by a run or paragraph properties is inside a
                            // paragraph, so it is inserted before the nearest earlier "<w:p>" or
                            // "<w:p ...>" tag.
                            if (newLine.StartsWith("<w:r") || newLine.StartsWith("<w:pPr"))
                            {
                                for (int i = outputWordML.Count - 1; i > 0; i--)
                                {
                                    if (outputWordML[i].Equals("<w:p>") || outputWordML[i].StartsWith("<w:p "))
                                    {
                                        outputWordML.Insert(i, line);
                                        break;
                                    }
                                }
                                outputWordML.Add(newLine);
                            }
                            else if (newLine.StartsWith("<amp:")) //Should fix nesting
                            {
                                // One nested marker directly after the start is allowed; the node
                                // after it decides whether the section start is moved out of the
                                // paragraph.
                                reader.Read();
                                String newLine1 = Tools.GenerateXmlLine(reader);

                                if (newLine1.StartsWith("<w:r"))
                                {
                                    for (int i = outputWordML.Count - 1; i > 0; i--)
                                    {
                                        if (outputWordML[i].Equals("<w:p>") || outputWordML[i].StartsWith("<w:p "))
                                        {
                                            outputWordML.Insert(i, line);
                                            break;
                                        }
                                    }
                                    outputWordML.Add(newLine);
                                    outputWordML.Add(newLine1);
                                }
                                else
                                {
                                    // Neither case applies, so the three tags keep their reading
                                    // order.
                                    outputWordML.Add(line);
                                    outputWordML.Add(newLine);
                                    outputWordML.Add(newLine1);
                                }
                            }
                            else
                            {
                                outputWordML.Add(line);
                                outputWordML.Add(newLine);
                            }
                            continue;
                        }
                        else if (line.Contains(" NodeType=\"End\""))
                        {
                            // Walks back over trailing markers to find the last real
                            // WordprocessingML tag written before this end marker.
                            int cnt = outputWordML.Count - 1;
                            while (outputWordML[cnt].StartsWith("<amp:"))
                            {
                                cnt--;
                            }

                            String lastTag = outputWordML[cnt];
                            // If that tag already closes a paragraph or table, or is a
                            // self-closing paragraph, the end marker is already outside any
                            // paragraph and is written where it is.
                            if (!(lastTag.Equals("</w:p>") || (lastTag.StartsWith("<w:p ") && lastTag.EndsWith("/>")) || lastTag.Equals("<w:p/>") || lastTag.Equals("</w:tbl>")))
                            {
                                lastTag = "";
                                // Otherwise reads ahead to the next "</w:p>" or "</w:tbl>",
                                // buffering plain content in lastTag and gluing markers onto the
                                // end marker. For "<w:r/></w:p>" after the end marker, the output
                                // becomes the run, the close, then the marker.
                                while (reader.Read())
                                {
                                    String newLine = Tools.GenerateXmlLine(reader);

                                    if (newLine.Equals("</w:p>") || newLine.Equals("</w:tbl>"))
                                    {
                                        outputWordML.Add(lastTag);
                                        outputWordML.Add(newLine);
                                        outputWordML.Add(line);
                                        break;
                                    }
                                    else if (newLine.StartsWith("<amp:")) //Should fix nesting
                                    {
                                        line += newLine;
                                    }
                                    else
                                    {
                                        lastTag += newLine;
                                    }
                                }
                            }
                            else
                            {
                                outputWordML.Add(line);
                            }

                            continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                outputWordML.Add(line);
            }
            return getStringOutput(outputWordML);
        }

        /// <summary>
        /// Copies each bookmark span, and when one contains a custom property start or a Format
        /// start, adds the bookmark's name to that custom property as bookmarkName. Afterwards it
        /// adds a custom-properties relationship to the first relationships list if that list has
        /// none.
        /// </summary>
        private static String doEvaluateBookmarksAndCustomProperties(String wordML)
        {
            XmlReader reader = Tools.ConvertToXmlReader(wordML);
            List<String> outputWordML = new List<String>();

            outputWordML.Add("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            outputWordML.Add("<?mso-application progid=\"Word.Document\"?>");

            int foundCount = 0;
            while (reader.Read())
            {
                String line = Tools.GenerateXmlLine(reader);

                if (!String.IsNullOrEmpty(line) && line.StartsWith("<w:bookmarkStart"))
                {
                    String bookmarkStartStr = line;
                    // Lines between the bookmark start and the first interesting line are held
                    // back so the start tag, these lines and any rewritten marker are emitted in
                    // their original order.
                    List<String> buffer = new List<String>();

                    while (reader.Read())
                    {
                        line = Tools.GenerateXmlLine(reader);

                        // If this bookmark doesn't have any nested Format nodes we're just going to add the whole thing
                        if (line.StartsWith("<w:bookmarkEnd"))
                        {
                            // A bookmark with no custom property or Format start inside is copied
                            // through unchanged.
                            outputWordML.Add(bookmarkStartStr);
                            outputWordML.AddRange(buffer);
                            outputWordML.Add(line);

                            break;
                        }

                        // If this bookmark has any nested items mess with it...
                        if (line.StartsWith("<amp:CustomProperty") && line.Contains("NodeType=\"Start\""))
                        {
                            // The custom property start sits inside the bookmark, so it is
                            // rewritten to carry the bookmark's w:name value. The rest of the span
                            // up to bookmarkEnd is then copied verbatim.
                            outputWordML.Add(bookmarkStartStr);
                            outputWordML.AddRange(buffer);
                            outputWordML.Add(injectBookmarkNameIntoCP(line, bookmarkStartStr));
                            buffer.Clear();

                            while (reader.Read())
                            {
                                line = Tools.GenerateXmlLine(reader);

                                if (line.StartsWith("<w:bookmarkEnd"))
                                {
                                    buffer.Add(line);
                                    break;
                                }

                                buffer.Add(line);
                            }

                            outputWordML.AddRange(buffer);
                            foundCount++;
                            break;
                        }
                        else if (line.StartsWith("<amp:Format") && line.Contains("NodeType=\"Start\""))
                        {
                            // For a Format start, the bookmark name goes onto the most recent
                            // custom property start already emitted before this bookmark, which
                            // may lie outside the bookmark itself.
                            for (int i = (outputWordML.Count - 1); i >= 0; i--)
                            {
                                if (outputWordML[i].StartsWith("<amp:CustomProperty") && outputWordML[i].Contains("NodeType=\"Start\""))
                                {
                                    outputWordML[i] = injectBookmarkNameIntoCP(outputWordML[i], bookmarkStartStr);
                                    break;
                                }
                            }
                            outputWordML.Add(bookmarkStartStr);
                            outputWordML.AddRange(buffer);
                            outputWordML.Add(line);
                            buffer.Clear();

                            while (reader.Read())
                            {
                                line = Tools.GenerateXmlLine(reader);

                                if (line.StartsWith("<w:bookmarkEnd"))
                                {
                                    buffer.Add(line);
                                    break;
                                }

                                buffer.Add(line);
                            }

                            outputWordML.AddRange(buffer);
                            foundCount++;
                            break;
                        }
                        
                        // Not an interesting line, save it for later...
                        buffer.Add(line);
                    }
                }
                else
                {
                    outputWordML.Add(line);
                }
            }

            /*
               A print layout is flagged as needing a custom.xml part if it's related
               entry in the [Content_Types] part has the value of "custom-properties":

               <Relationship Id="rId30" Type="http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties" Target="docProps/custom.xml"/>
            */
            bool foundTargetOffsetValue = false;
            // Only lines up to the first "</Relationships>" are checked, and the loop breaks
            // there, so later relationship lists are neither checked nor changed.
            for (int i=0; i<outputWordML.Count; i++)
            {
                // Keep track of whether we found a target relationship value we're going to write
                if ((outputWordML[i] != null) && outputWordML[i].Contains("http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties"))
                {
                    foundTargetOffsetValue = true;
                }

                if ((outputWordML[i] != null) && outputWordML[i].Equals("</Relationships>"))
                {
                    // Inserting at i places the new relationship just before the closing tag,
                    // inside the list.
                    if (foundTargetOffsetValue == false)
                    {
                        // We found the end of the list and didn't have a custom-properties relationship contained
                        // in the document so we're going to add it here...
                        outputWordML.Insert(i, "<Relationship Id=\"rId30\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties\" Target=\"docProps/custom.xml\"/>");
                    }

                    break;
                }
            }

            return getStringOutput(outputWordML);
        }

        private static String injectBookmarkNameIntoCP(String customproperty, String bookmark)
        {
            String fixedCustomProperty = "";
            String matchstr = "w:name=\"";

            // Extracts the w:name value of the bookmark start. For w:name="Total" the text after
            // the matched prefix is Total" followed by the rest of the tag, and cutting at the
            // next quote leaves Total.
            int offset = bookmark.IndexOf(matchstr);
            String tagname = bookmark.Substring(offset + matchstr.Length);

            tagname = tagname.Substring(0, tagname.IndexOf("\""));

            // Drops the trailing "/>" of the self-closing marker and re-closes it after the new
            // attribute, e.g. <amp:CustomProperty NodeType="Start"/> becomes <amp:CustomProperty
            // NodeType="Start" bookmarkName="Total"/>.
            fixedCustomProperty = customproperty.Substring(0, customproperty.Length - 2);
            fixedCustomProperty = fixedCustomProperty + " bookmarkName=\"" + tagname + "\"/>";

            return fixedCustomProperty;
        }

        /// <summary>
        /// Moves a non-section marker inside the nearest paragraph. A start is pushed forward into
        /// the next paragraph, and an end is pulled back before the previous paragraph close.
        /// Adjacent markers and bookmark tags travel with it as one concatenated string.
        /// </summary>
        private static void evaluateNonSectionForMove(List<String> outputWordML, String line, XmlReader reader)
        {
            if (line.StartsWith("<amp:ConditionBlock"))
            {
                outputWordML.Add(line);
            }
            else if (line.Contains(" NodeType=\"Start\""))
            {
                String newLine = "";
                // Glues all directly following markers and bookmark tags onto the start marker.
                // newLine ends holding the first other node, which decides where the group goes.
                while (true)
                {
                    reader.Read();
                    newLine = Tools.GenerateXmlLine(reader);
                    if (newLine.StartsWith("<amp:") || newLine.StartsWith("<w:bookmarkEnd") || newLine.StartsWith("<w:bookmarkStart"))
                    {
                        line += newLine;
                    }
                    else
                    {
                        break;
                    }
                }

                // The group is placed just after the paragraph's opening tag, so the marker sits
                // inside the paragraph.
                if (newLine.Equals("<w:p>") || (newLine.StartsWith("<w:p ") && !newLine.EndsWith("/>")))
                {
                    outputWordML.Add(newLine);
                    outputWordML.Add(line);
                }
                else if (newLine.StartsWith("<w:p ") && newLine.EndsWith("/>"))
                {
                    // A self-closing paragraph such as <w:p w:rsidR="1"/> is opened into <w:p
                    // w:rsidR="1">, given the group, then closed. An exact <w:p/> does not match
                    // the "<w:p " prefix and falls to the last branch.
                    outputWordML.Add(newLine.Substring(0, newLine.Length - 2) + ">");
                    outputWordML.Add(line);
                    outputWordML.Add("</w:p>");
                }
                else if (newLine.StartsWith("<w:tc"))
                {
                    // In a table cell, the cell's leading tags are copied until its first
                    // paragraph opens, and the group is placed right after that opening tag.
                    outputWordML.Add(newLine);
                    while (reader.Read())
                    {
                        newLine = Tools.GenerateXmlLine(reader);
                        if (newLine.Equals("<w:p>") || newLine.StartsWith("<w:p "))
                        {
                            outputWordML.Add(newLine);
                            outputWordML.Add(line);
                            break;
                        }
                        else if (newLine.StartsWith("<amp:")) //Should fix nesting
                        {
                            line += newLine;
                        }
                        else
                        {
                            outputWordML.Add(newLine);
                        }

                    }
                }
                else
                {
                    // No paragraph follows, so the group and the node stay in reading order.
                    outputWordML.Add(line);
                    outputWordML.Add(newLine);
                }
            }
            else if (line.Contains(" NodeType=\"End\"") && (!line.StartsWith("<amp:AMP")))
            {
                // Pulls trailing markers and bookmark tags off the output and prefixes them, in
                // original order, to the end marker so they move together.
                int cnt = outputWordML.Count;
                while (outputWordML[--cnt].StartsWith("<amp:") || outputWordML[cnt].StartsWith("<w:bookmarkEnd") || outputWordML[cnt].StartsWith("<w:bookmarkStart"))
                {
                    line = outputWordML[cnt] + line;
                    outputWordML.RemoveAt(cnt);
                }

                // Inserting before the final "</w:p>" puts the end marker inside the paragraph
                // that just closed.
                if (outputWordML[outputWordML.Count - 1].Equals("</w:p>"))
                {
                    outputWordML.Insert(outputWordML.Count - 1, line);
                }
                else if (outputWordML[outputWordML.Count - 1].StartsWith("<w:p ") && outputWordML[outputWordML.Count - 1].EndsWith("/>"))
                {
                    // Example with the list ending [X="<w:p a/>"] and Count n. The three adds give
                    // Count n+3, and RemoveAt(Count-4) removes X at n-1, leaving "<w:p a>", the
                    // marker and "</w:p>".
                    outputWordML.Add(outputWordML[outputWordML.Count - 1].Substring(0, outputWordML[outputWordML.Count - 1].Length - 2) + ">");
                    outputWordML.Add(line);
                    outputWordML.Add("</w:p>");
                    outputWordML.RemoveAt(outputWordML.Count - 4);
                }
                else if (outputWordML[outputWordML.Count - 1].Equals("</w:tc>"))
                {
                    // After a cell close, walks back to the cell's last paragraph and places the
                    // end marker before its close. Markers met on the way are prefixed to it and
                    // removed.
                    for (int i = outputWordML.Count - 1; i > 0 ; i--)
                    {
                        if (outputWordML[i].Equals("</w:p>"))
                        {
                            outputWordML.Insert(i, line);
                            break;
                        }
                        else if (outputWordML[i].StartsWith("<w:p ") && outputWordML[i].EndsWith("/>"))
                        {
                            // Same expansion as above done in place: the three inserts push the
                            // original self-closing tag to i+3, which is then removed.
                            outputWordML.Insert(i, outputWordML[i].Substring(0, outputWordML[i].Length - 2) + ">");
                            outputWordML.Insert(i+1, line);
                            outputWordML.Insert(i+2, "</w:p>");
                            outputWordML.RemoveAt(i + 3);

                        }
                        else if (outputWordML[i].StartsWith("<amp:")) //Should fix nesting
                        {
                            line = outputWordML[i] + line;
                            outputWordML.RemoveAt(i);
                        }
                    }
                }
                else
                {
                    outputWordML.Add(line);
                }
            }
            else
            {
                // Condition block ends, AMP ends and empty markers are copied unchanged.
                outputWordML.Add(line);
            }
        }

        /// <summary>
        /// True when the line contains any KEEPERS name anywhere in its text, including attribute
        /// values, since the match is a plain substring test.
        /// </summary>
        private static bool IsKeeper(String line)
        {
            foreach (String keeper in KEEPERS)
            {
                if (line.Contains(keeper))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns the custom XML node under the reader into one marker tag and leaves the reader
        /// past what it consumed. The caller therefore must not call Read again after this returns.
        /// </summary>
        private static String GenerateAMPXmlLine(XmlReader reader, ref Stack<String> stack)
        {
            String line = "";

            // Captured before any Read, because the checks below compare against the starting
            // node's emptiness and depth after the reader has moved.
            bool isEmptyTag = reader.IsEmptyElement;
            int temp = reader.Depth;
            
            String tag;

            // XML reader namespace url
            String xmlns = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

            // We insert this tag in the read:Attr:Treatment XSL variable
            //   it's just how the WML data looks at the moment
            tag = reader.GetAttribute("element", xmlns);

            // A closing node carries no element attribute, so its name is taken from the Start
            // that was pushed last. This relies on Start and End markers nesting properly.
            if ((tag == null) || tag.Equals(""))
            {
                // grab the last know tag from the stack
                tag = stack.Pop();
            }
            else
            {
                tag = "amp:" + tag + " xmlns:amp=\"http://www.welrevan.com/AMP.xsd\"";
            }

            // An end node yields e.g. <amp:MT ... NodeType="End"/> and advances one node.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                line = "<" + tag + " NodeType=\"End\"/>";
                reader.Read();
                return line;
            }

            line = "<";
            line += tag;

            if (!isEmptyTag)
            {
                reader.Read();
                // A properties child is turned into attributes on the marker. Any other first node
                // means the element had no properties.
                if (reader.Name.Equals("w:customXmlPr"))
                {
                    while (reader.Read())
                    {
                        if (reader.Name.Equals("w:customXmlPr"))
                        {
                            break;
                        }

                        // Each node inside the properties becomes name="value", with & escaped
                        // before the other entities so their own ampersands are not escaped twice.
                        // For example, a value a<b becomes XPath="a&lt;b".
                        line += (" " + 
                                 reader.GetAttribute("name", xmlns) + 
                                 "=\"" + 
                                 reader.GetAttribute("val", xmlns).Replace("&", "&amp;").Replace(">", "&gt;").Replace("<", "&lt;").Replace("'", "&apos;").Replace("\"", "&quot;") + 
                                 "\"");
                    }
                }
                else
                {
                    // A deeper node means the element has content, so the marker opens and its tag
                    // is pushed for the matching End. The same depth means nothing was inside.
                    if (temp < reader.Depth)
                    {
                        line += " NodeType=\"Start\"/>";
                        stack.Push(tag);
                    }
                    else
                    {
                        line += " NodeType=\"Empty\"/>";

                        // Read past the element's own end tag so the caller does not see a stray End.
                        if (reader.NodeType == XmlNodeType.EndElement && reader.Name.Equals("w:customXml"))
                        {
                            reader.Read();
                        }
                    }
                    return line;
                }
            }
            else
            {
                // A self-closing element has no End node, so it becomes an Empty marker and
                // nothing is pushed.
                line += " NodeType=\"Empty\"/>";
                reader.Read();
                return line;
            }
            
            // Steps past the closing properties tag to see whether the element has anything after
            // its properties.
            reader.Read();
            // Properties with nothing after them make an Empty marker, and the element's own end
            // is skipped so it does not produce a stray End.
            if (reader.Name.Equals("w:customXml") && reader.NodeType == XmlNodeType.EndElement)
            {
                line += " NodeType=\"Empty\"/>";

                //Get rid of bad endelement
                reader.Read();
            }
            else
            {
                line += " NodeType=\"Start\"/>";
                stack.Push(tag);
            }

            return line;
        }

        /// <summary>
        /// Reports whether the last real tag before any trailing markers leaves the current
        /// position outside a run or paragraph properties. It checks for a self-closing tag, a
        /// closing tag other than "&lt;/w:r&gt;" or "&lt;/w:pPr&gt;", or the body start.
        /// </summary>
        private static bool isInNowhere(List<String> outputWordML)
        {
            int cnt = outputWordML.Count;
            String line;
            do
            {
                line = outputWordML[--cnt];
            } while (line == null || isAMPLine(line));

            if (!line.Equals("</w:r>") && !line.Equals("</w:pPr>"))
            {
                if (line.EndsWith("/>") || line.StartsWith("</") || line.StartsWith("<w:body"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any line containing "NodeType=" counts as a marker, since every marker written by
        /// GenerateAMPXmlLine carries that attribute.
        /// </summary>
        private static bool isAMPLine(String line)
        {
            // Accessing a '(1).Contains' will result in a NullPointerException
            if (line == null)
            {
                return false;
            }

            if (line.Contains("NodeType="))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Joins the lines with no separator and skips null entries, so nulls added by the passes
        /// disappear from the text.
        /// </summary>
        private static String getStringOutput(List<String> outputWordML)
        {
            StringBuilder sb = new StringBuilder();

            for (int i=0; i< outputWordML.Count; i++)
            {
                if(outputWordML[i] != null)
                {
                    sb.Append(outputWordML[i]);
                }
            }

            return sb.ToString();
        }
    }
}
