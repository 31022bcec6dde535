/*
 * Converts an older tagged Word document into the AMP 2 form. upgrade asks the user first, then
 * resets and shows the progress dialog and turns on hidden-text display. It adds the schema and
 * passes each story range with text to upgradeStoryRange, then converts global settings, removes
 * variables and restores the view options. The helpers tag ranges with XML nodes, pad section
 * nodes with line breaks, rewrite format-node text from their filters, insert enumeration
 * snippets, unlink fields, unhide text and map date format strings. They share the errors counter,
 * the progress dialog and the saved view flags, which SaveHiddenOptionsAndTurnHiddenOn must fill
 * before RestoreHiddenOptions reads them.
 */
using System;
using System.Collections;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Upgrade
{
    partial class Amp1ToAmp2
    {
        /// <summary>
        /// Count of conversion problems, reset to zero at the start of each upgrade call and read
        /// through Errors.
        /// </summary>
        private int errors;

        /// <summary>
        /// Document being converted; its StoryRanges drive the main loop in upgrade.
        /// </summary>
        private Document doc;
        /// <summary>
        /// View settings captured by SaveHiddenOptionsAndTurnHiddenOn and written back by
        /// RestoreHiddenOptions.
        /// </summary>
        private bool oldHidden, oldAll;

        /// <summary>
        /// Modeless progress window whose four bars and labels are cleared in upgrade and advanced
        /// by the story loop and the post-processing helpers.
        /// </summary>
        private ProgressDlg progressDlg = new ProgressDlg();
        private ErrorCheckerWaitDlg checkWait = new ErrorCheckerWaitDlg();


        /// <summary>
        /// Only stores the document; no work happens until upgrade is called.
        /// </summary>
        public Amp1ToAmp2(Document amp1Doc)
        {
            doc = amp1Doc;
        }

        /// <summary>
        /// Counts story exceptions the user chose to continue past and enumeration snippets that
        /// could not be inserted during the last run.
        /// </summary>
        public int Errors
        {
            get { return errors;    }
        }

        
        
        /// <summary>
        /// Returns false when the user declines either prompt, when upgradeStoryRange reports
        /// failure or when the user cancels after an exception. Returns true once every story and
        /// the global steps have run.
        /// </summary>
        public bool upgrade()
        {
            errors = 0;

            // check if up to date
            if (System.Windows.Forms.MessageBox.Show("Do you want to upgrade the document to AMP 2?", "Old Template Version detected", MessageBoxButtons.YesNo) == DialogResult.No)
                return false;

            // Lets pending window messages be processed so the closed message box disappears
            // before the long conversion starts.
            System.Windows.Forms.Application.DoEvents();


            // check for broken bookmarks
            int brokenBookmarks = 0;
            System.Windows.Forms.Application.DoEvents();

            if (brokenBookmarks > 0)
            {
                System.Windows.Forms.Application.DoEvents();
                if (MessageBox.Show("The AMP1 Template contains broken bookmarks (hidden bookmarks, interleaced bookmarks and/or bookmarks with same start/stop position)." +
                    " Therefore the upgrade will probably show some errors. You can still try to upgrade and " +
                    "than fix the problems by hand\n\n Do you still want to upgrade?", "Old Template Version detected", MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;
            }

            // start with the conversion

            progressDlg.storyProgress.Maximum = doc.StoryRanges.Count;
            // The story bar's maximum is the number of story ranges, so it advances by one per
            // story; the other bars and all labels start empty.
            progressDlg.storyProgress.Value = 0;
            progressDlg.bmProgress.Value = 0;
            progressDlg.secProgress.Value = 0;
            progressDlg.secPostProcess.Value = 0;
            progressDlg.storyLabel.Text = "";
            progressDlg.bmLabel.Text = "";
            progressDlg.secLabel.Text = "";
            progressDlg.postLabel.Text = "";

            // Show is modeless, so the loops below call Update and DoEvents to keep the dialog
            // painted while Word works.
            progressDlg.Show();


            // show hidden text in order to include it into the conversion

            SaveHiddenOptionsAndTurnHiddenOn();


            // Add schema to document, to make sure that the AMP 2 XML names are known when the naming is done.
            WordTools.AddSchema();

            // for all storys
            foreach (Microsoft.Office.Interop.Word.Range r in doc.StoryRanges)
            {
                // The label shows the enum name of the story type, for example wdMainTextStory.
                progressDlg.storyLabel.Text = r.StoryType.ToString();
                // The guard keeps Value at or below Maximum, since a ProgressBar throws if Value
                // is set past its maximum.
                if (progressDlg.storyProgress.Value < progressDlg.storyProgress.Maximum)
                    progressDlg.storyProgress.Value += 1;

                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();

                try
                {
                    // Stories whose trimmed text has at most one character are skipped; a header
                    // holding only a paragraph mark trims to "" and is never converted.
                    if (r.Text.Trim().Length > 1)    // otherwise the programm crashed on empty header/footer storys.
                        if (!upgradeStoryRange(r))
                        {
                            // A false result from a single story ends the whole upgrade, before
                            // the global settings are converted.
                            progressDlg.Close();
                            return false;
                        }
                }
                catch (Exception e)
                {
                    // The dialog is closed before the error box is shown. OK continues with the
                    // next story, while Cancel returns false.
                    progressDlg.Close();
                    errors++;
                    if (MessageBox.Show(e.Message, "Conversion Error", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return false;
                }
            }

            // Forces the story bar to full once the loop ends.
            progressDlg.storyProgress.Value = progressDlg.storyProgress.Maximum;


            // -------------------------

            // - move global Values to the document properties

            ConvertGlobalSettings();


            // Runs after ConvertGlobalSettings; this method keeps that order.
            RemoveVariables();

            // finish: hide hidden text if it wasn hidden before

            RestoreHiddenOptions();

            // Closed here on the success path; the earlier exits close it themselves.
            progressDlg.Close();

            return true;
        }


        /// <summary>
        /// Shared System.Type.Missing for optional by-reference COM parameters in Word interop
        /// calls.
        /// </summary>
        static public Object missing_ = System.Type.Missing;


        /// <summary>
        /// When the first character is CR or LF, the end and then the start move one character
        /// right, so the range no longer begins with the break. The same range object is changed
        /// and returned. Its text must be non-empty, since StartsWithLineBreak reads Text[0].
        /// </summary>
        private Range adjustForFirstLineBreak(Range r)
        {
            if (StartsWithLineBreak(r))
            {
                Object unit = Word.WdUnits.wdCharacter;
                Object count = 1;
                r.MoveEnd(ref unit, ref count);
                r.MoveStart(ref unit, ref count);
            }

            return r;
        }

        /// <summary>
        /// Tags r with an element in the AMP namespace inside the story. If Word rejects the add,
        /// it retries once with r's start moved one character right, which changes r itself. An
        /// exception on the retry reaches the caller.
        /// </summary>
        private Microsoft.Office.Interop.Word.XMLNode addStoryNode(Microsoft.Office.Interop.Word.Range storyRange, string element, Range r)
        {
            Object where = r;

            Microsoft.Office.Interop.Word.XMLNode myNode = null;
            try
            {
                myNode = storyRange.XMLNodes.Add(element, WordTools.AMP_NAMESPACE, ref where);
            }
            catch (Exception)   // Last character of story cannot be tagged
            {
                Range r2 = r.Duplicate;

                // Der letzt Absatz kann nicht getaggt werden.. also die Range um 1 Character reduzieden
                Object unit = Word.WdUnits.wdCharacter;
                Object count = 1;
                r.MoveStart(ref unit, ref count);
                where = r;

                myNode = storyRange.XMLNodes.Add(element, WordTools.AMP_NAMESPACE, ref where);
            }

            return myNode;
        }


        /// <summary>
        /// Runs the per-element pass for the three section levels in a fixed order: subsubsection,
        /// section, subsection.
        /// </summary>
        private void RepairSectionTagFormat(Range storyRange)
        {
            RepairSectionTagFormat(storyRange, WordTools.ELEM_SUBSUBSECTION);
            RepairSectionTagFormat(storyRange, WordTools.ELEM_SECTION);
            RepairSectionTagFormat(storyRange, WordTools.ELEM_SUBSECTION);
        }
        
        /// <summary>
        /// The copy's start moves one character left and its end one character right, so it covers
        /// the characters just outside the node. For a node over 100..120 this gives 99..121 for
        /// the before-check, then the end is pulled back by two to 99..119 for the after-check.
        /// </summary>
        private void RepairSectionTagFormat(Range storyRange, string elementName)
        {
            // adds a line break in front of and after each Sections, so that Sections cannot be merged.
            foreach(Microsoft.Office.Interop.Word.XMLNode sec in storyRange.XMLNodes)
            {
                if (sec.BaseName == elementName)
                {
                    Microsoft.Office.Interop.Word.Range secRangeTmp = sec.Range.Duplicate;
                    // request surounding carriage return
                    Object unit = Word.WdUnits.wdCharacter;
                    Object count = -1;
                    // expand left - end of previus section or body
                    secRangeTmp.MoveStart(ref unit, ref count);
                    count = 1;
                    // contract right to remove the right enclosing control character
                    secRangeTmp.MoveEnd(ref unit, ref count);

                    InsertCrBeforeIfNeeded(secRangeTmp);
                    
                    count = -2;
                    secRangeTmp.MoveEnd(ref unit, ref count);
                    InsertCrAfterIfNeeded(secRangeTmp);
                }
            }
        }

        private bool StartsWithLineBreak(Range r1)
        {
            // Either CR or LF counts as a break, because Word paragraph marks appear as CR in
            // Range.Text; the text must not be empty.
            return (r1.Text[0] == '\r') || (r1.Text[0] == '\n');

        }
        private bool EndsWithLineBreak(Range r1)
        {
            return (r1.Text[r1.Text.Length - 1] == '\r') || (r1.Text[r1.Text.Length - 1] == '\n');

        }

        /// <summary>
        /// Extends a copy one character left and inserts "\n" at r1's start only when neither r1
        /// nor the copy begins with CR or LF. A break just before the range therefore prevents a
        /// second one.
        /// </summary>
        private void InsertCrBeforeIfNeeded(Range r1)
        {
            Range r1Tmp = r1.Duplicate;
            Object unit = Word.WdUnits.wdCharacter;
            Object count = -1;
            r1Tmp.MoveStart(ref unit, ref count);

            if (!StartsWithLineBreak(r1) && !StartsWithLineBreak(r1Tmp))
            {
                r1.InsertBefore("\n");
            }
        }
        /// <summary>
        /// Only the last character of r1 itself decides: "\n" is appended when it is neither CR nor
        /// LF.
        /// </summary>
        private void InsertCrAfterIfNeeded(Range r1)
        {
            Range r1Tmp = r1.Duplicate;
            Object unit = Word.WdUnits.wdCharacter;
            Object count = 1;
            r1Tmp.MoveEnd(ref unit, ref count);

            if ((r1.Text[r1.Text.Length - 1] != '\r') && (r1.Text[r1.Text.Length - 1] != '\n'))
            {
                r1.InsertAfter("\n");
            }
        }

        /// <summary>
        /// Every node advances the post-process bar, but only title and body format nodes are
        /// rewritten. Their visible text becomes "[No Filter]" when the parent's filter is empty or
        /// starts with "". When the parent is marked as code, it becomes structured titles joined
        /// with "; ". Otherwise it is the raw entries joined with "; ". A body node with the
        /// non-code filter {"A","B"} shows "Content of A; B".
        /// </summary>
        private void UpdateSectionFormatTagText(Microsoft.Office.Interop.Word.Range storyRange)
        {
            foreach (Microsoft.Office.Interop.Word.XMLNode node in storyRange.XMLNodes)
            {
                if (progressDlg.secPostProcess.Value < progressDlg.secPostProcess.Maximum)
                    progressDlg.secPostProcess.Value += 1;

                progressDlg.Update();
                progressDlg.secLabel.Text = node.BaseName;



                if ((node.BaseName == WordTools.ELEM_TITLE_FORMAT) || (node.BaseName == WordTools.ELEM_BODY_FORMAT))
                {
                    // The attribute defaults to "False" when absent; Convert.ToBoolean accepts
                    // only true or false, case-insensitive, and throws on other text.
                    bool useSnomed = Convert.ToBoolean(WordTools.GetAttribute(node.ParentNode, WordTools.ATTR_FILTER_IS_CODE, "False"));
                    
                    String[] filter = WordTools.GetFilter(node.ParentNode, useSnomed);

                    String filterString = "";

                    if ((filter.Length == 0) || (filter[0] == ""))
                    {
                        filterString = "[No Filter]";
                    }
                    else if (useSnomed)
                    {
                        for (int i = 0; i < filter.Length; i++)
                        {
                            if (i > 0)
                                filterString +=("; ");
                            // Each code is looked up with "LOCAL" as the first argument.
                            filterString += (AMP.DocumentModel.WrittenFormCache.getStructuredTitle("LOCAL", filter[i].ToString()));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < filter.Length; i++)
                        {
                            if (i>0)
                                filterString +=("; ");
                            filterString += (filter[i].ToString());
                        }
                    }

                    if (node.BaseName == WordTools.ELEM_BODY_FORMAT)
                        filterString = "Content of " + filterString;

                    node.Text = filterString;
                }
            }
        }

        /// <summary>
        /// Keys are section nodes and values are enumeration style names. Each section whose name
        /// is not "list number 1" and that has no enumeration-format child gets the library's
        /// WordML snippet for that name. The snippet goes after its first bookmark, body or title
        /// format child, in that order of preference. The enumeration then takes the body's font
        /// when a body exists. Hashtable key order is unspecified, so sections are not visited in
        /// document order.
        /// </summary>
        private void AddSectionAndBodyEnumeration(Microsoft.Office.Interop.Word.Range storyRange, System.Collections.Hashtable sectionEnums)
        {
            foreach(Microsoft.Office.Interop.Word.XMLNode sec in sectionEnums.Keys)
            {
                if (progressDlg.secPostProcess.Value < progressDlg.secPostProcess.Maximum)
                    progressDlg.secPostProcess.Value += 1;

                progressDlg.postLabel.Text = "Section ";
                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();

                // A null value for a key would throw here, outside the try block.
                string enumerationName = sectionEnums[sec].ToString();
                if (enumerationName != "list number 1") // first level doesn't have an enumeration anymore in AMP2
                {
                    // just in case that some enum are robust and others not...
                    Microsoft.Office.Interop.Word.XMLNode secEnumFormat = WordTools.GetChild(sec, WordTools.ELEM_ENUMERATIONFORMAT);
                    if (secEnumFormat == null)
                    {
                        Microsoft.Office.Interop.Word.Range insertPosition = this.GetInsertPosition(sec, new string[] {WordTools.ELEM_BOOKMARKFORMAT, WordTools.ELEM_BODY_FORMAT, WordTools.ELEM_TITLE_FORMAT }); // look for insert position (before title)
                        insertPosition.Select();    // set focus into the node
                        if (sec.BaseName == WordTools.ELEM_SUBSECTION)  // fix incorrect placement
                            insertPosition.Select();

                        Object missing = System.Type.Missing;

                        try
                        {
                            Object unit = Word.WdUnits.wdCharacter;
                            Object count = -1;

                            insertPosition.MoveEnd(ref unit, ref count);
                            string enumerationML = WordTools.GetTemplate(WordTools.WELREVAN_LIB, WordTools.WELREVAN_LIB_NUMBERING, enumerationName).WordML;
                            insertPosition.InsertXML(enumerationML, ref missing);
                            Microsoft.Office.Interop.Word.XMLNode insertedEnum = WordTools.GetChild(sec, WordTools.ELEM_ENUMERATIONFORMAT);
                            Microsoft.Office.Interop.Word.XMLNode insertedBody = WordTools.GetChild(sec, WordTools.ELEM_BODY_FORMAT);
                            if (insertedBody != null)
                                insertedEnum.Range.Font = insertedBody.Range.Font;
                        }
                        catch (Exception)
                        {
                            // Any exception in the block above, including a missing snippet, a
                            // failed insert or a null enumeration node, is counted and reported
                            // with this message; the loop then goes on.
                            errors++;
                            MessageBox.Show("Couldn't find enumeration snippet for " + enumerationName);
                        }
                    }
                }
            }
            // Forces the post-process bar to full after all sections.
            progressDlg.secPostProcess.Value = progressDlg.secPostProcess.Maximum;
        }



        /// <summary>
        /// Fields[1] is taken every time because Unlink replaces the field with its result text and
        /// drops it from the 1-based collection, so the count shrinks by one per pass until none
        /// remain.
        /// </summary>
        private void RemoveFields(Microsoft.Office.Interop.Word.Range storyRange)
        {
            // remove fields from AMP1
            while (storyRange.Fields.Count > 0)
            {
                storyRange.Fields[1].Unlink();
            }
        }


        /// <summary>
        /// Setting Hidden to 0 on the whole story range makes all its text visible.
        /// </summary>
        private void RemoveHiddenCharacters(Microsoft.Office.Interop.Word.Range storyRange)
        {
            // remove hidden characters from older template version
            storyRange.Font.Hidden = 0;
        }


        /// <summary>
        /// Returns a collapsed range. For the first search element found as a child, it is the
        /// point one character past that child's end. If none is found, it is the start of node_.
        /// With the order bookmark, body, title, a section that has only a title child gets the
        /// point just after the title.
        /// </summary>
        private Microsoft.Office.Interop.Word.Range GetInsertPosition(Microsoft.Office.Interop.Word.XMLNode node_, string[] searchElements)
        {
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdCharacter;
            object count = 1;

            foreach (string element in searchElements)
            {
                Microsoft.Office.Interop.Word.XMLNode elementNode = WordTools.GetChild(node_, element);

                if (elementNode != null)
                {
                    Microsoft.Office.Interop.Word.Range r = elementNode.Range;
                    r.MoveEnd(ref unit, ref count);
                    r.Start = r.End;
                    return r;
                }
            }

            Microsoft.Office.Interop.Word.Range r2 = node_.Range;   // search not successfull
            r2.End = r2.Start;

            return r2;
        }





        /// <summary>
        /// Maps fixed example strings to .NET custom date formats; "14-Mar-01" becomes "dd-MMM-yy".
        /// Any other input is returned with every "%" removed, so "%d.%M" becomes "d.M".
        /// </summary>
        private string convertDateFormat(string amp1Format)
        {
            if (amp1Format == "3/14/2001") return "M/d/yyyy"; 
            if (amp1Format == "Wednesday, March 14, 2001") return "dddd, MMMM d, yyyy"; 
            if (amp1Format == "3/14") return "M/d"; 
            if (amp1Format == "3/14/01") return "M/d/yy"; 
            if (amp1Format == "14-Mar") return "dd-MMM"; 
            if (amp1Format == "14-Mar-01") return "dd-MMM-yy"; 
            if (amp1Format == "Mar-01") return "MMM-yy"; 
            if (amp1Format == "March-01") return "MMMM-yy"; 
            if (amp1Format == "March 14, 2001") return "MMMM d, yyyy"; 
            if (amp1Format == "3/14/01 1:30 PM") return "M/d/yyyy h:mm tt"; 
            if (amp1Format == "3/14/01 13:30") return "M/d/yyyy h:mm"; 
            if (amp1Format == "M") return "M"; 
            if (amp1Format == "M-01") return "M-yy"; 
            if (amp1Format == "14-Mar-2001") return "dd-MMM-yyyy";

            return amp1Format.Replace("%", "");    
        }


        /// <summary>
        /// True for "1" or a case-insensitive "true" or "yes"; any other value is false.
        /// </summary>
        private bool getVariableValueAsBoolean(Variable var)
        {
            return (var.Value == "1") || (var.Value.ToLower() == "true") || (var.Value.ToLower() == "yes");
        }


        /// <summary>
        /// Must run before RestoreHiddenOptions, since it fills oldHidden and oldAll from the
        /// active window before switching both settings on.
        /// </summary>
        private void SaveHiddenOptionsAndTurnHiddenOn()
        {
            oldHidden = WordTools.GetActiveWindow().View.ShowHiddenText;
            oldAll = WordTools.GetActiveWindow().View.ShowAll;
            WordTools.GetActiveWindow().View.ShowHiddenText = true;
            WordTools.GetActiveWindow().View.ShowAll = true;
        }

        /// <summary>
        /// Writes back the values saved by SaveHiddenOptionsAndTurnHiddenOn to the window active at
        /// this moment.
        /// </summary>
        private void RestoreHiddenOptions()
        {
            WordTools.GetActiveWindow().View.ShowHiddenText = oldHidden;
            WordTools.GetActiveWindow().View.ShowAll = oldAll;
        }

    }
}
