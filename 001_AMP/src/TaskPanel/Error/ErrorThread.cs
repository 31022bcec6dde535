/*
 * Runs document validation on a background thread. runErrorChecker cancels any running check and
 * restarts a one-second Forms timer, so calls that follow each other within a second lead to a
 * single run. Each tick starts DoWork on a new thread, unless a thread is still running, in which
 * case the timer waits another interval. DoWork resets the counts and two parallel result lists,
 * collects Word's schema-validation errors, then walks the active document's XML nodes checking
 * several element kinds and the section filters, and recurses into subsections and subsubsections.
 * An uninterrupted run ends with HidePanel when nothing was found, or with ShowPanel and the
 * results handed to the error control.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Office.Interop.Word;
using AMP.DocumentModel;
using Microsoft.Office.Tools;
using Word = Microsoft.Office.Interop.Word;
using AMP.Controls;
using SyteLio.ErrorReporting;
using System.Windows.Forms.Design;

namespace AMP.TaskPanel.Error
{
    public class ErrorThread
    {
        /// <summary>
        /// ShowPanel and HidePanel are raised from DoWork, so their handlers run on the check
        /// thread, not the UI thread.
        /// </summary>
        public delegate void ShowPanelEventHandler(Object sender, EventArgs e);
        public event ShowPanelEventHandler ShowPanel;
        protected virtual void ShowPanelRequest(EventArgs e) 
        { 
            if (ShowPanel != null) 
            { 
                ShowPanel(this, e); 
            } 
        }

        public delegate void HidePanelEventHandler(Object sender, EventArgs e);
        public event HidePanelEventHandler HidePanel;
        protected virtual void HidePanelRequest(EventArgs e)
        {
            if (HidePanel != null)
            {
                HidePanel(this, e);
            }
        }
        
        /// <summary>
        /// Forms timer, so its ticks run on the UI thread that created this object.
        /// </summary>
        private System.Windows.Forms.Timer startErrorCheckTimer = null;
        /// <summary>
        /// Set when a code-based filter passes the document-model check while no document model is
        /// attached. It leads to one warning at the end of checkXmlElements, however many filters
        /// set it.
        /// </summary>
        private bool hasCodesButNoDM = false;

        /// <summary>
        /// Set by runErrorChecker so a running check leaves its loops early and reports nothing. It
        /// is cleared when a tick starts a thread and when a run ends.
        /// </summary>
        private bool interruptErrorCheck = false;
        /// <summary>
        /// Reset at the start of each run and incremented as issues are found, so the public
        /// getters can show partial counts while a check is running.
        /// </summary>
        private int errorCount = 0;
        private int warningCount = 0;
        public int ErrorCount
        {
            get { return errorCount; }
        }
        public int WarningCount
        {
            get { return warningCount; }
        }

        /// <summary>
        /// Null whenever no check is running. The tick sets it, and DoWork clears it on every exit
        /// path.
        /// </summary>
        private Thread checkThread = null;
        /// <summary>
        /// Parallel lists in which entry i of newErrorList (the node, or null for a document-wide
        /// issue) belongs to entry i of newErrorMsg (icon and text).
        /// </summary>
        private ArrayList newErrorList = new ArrayList();
        private ArrayList newErrorMsg = new ArrayList();

        public ErrorThread()
        {
            this.startErrorCheckTimer = new System.Windows.Forms.Timer();
            this.startErrorCheckTimer.Enabled = false;
            this.startErrorCheckTimer.Interval = 1000; ///< Wait a second between changes to really start check
            this.startErrorCheckTimer.Tick += new System.EventHandler(this.startErrorCheckTimer_Tick);
        }

        /// <summary>
        /// Runs on the UI thread, because this is a Forms timer. The flag is cleared before
        /// starting so the new thread is not cancelled at once. If a check is still running, no
        /// second thread starts, the flag stays set, and the timer waits another interval.
        /// </summary>
        private void startErrorCheckTimer_Tick(object sender, EventArgs e)
        {
            this.startErrorCheckTimer.Enabled = false;

            if (checkThread == null)
            {
                interruptErrorCheck = false;
                checkThread = new Thread(DoWork);
                checkThread.Start();
            }
            else
            {
                this.startErrorCheckTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Restarts the countdown on every call, so a check starts one interval after the last
        /// call. For example, three calls 300 ms apart give one run about a second after the third
        /// call.
        /// </summary>
        public void runErrorChecker()
        {
            this.startErrorCheckTimer.Stop();
            this.startErrorCheckTimer.Enabled = false;
            interruptErrorCheck = true; // initiate interruption
            if (Globals.ThisAddIn.getErrorControl() != null)
            {
                Globals.ThisAddIn.getErrorControl().updateForUserCancel(); // redraw button immediately
            }
            
            this.startErrorCheckTimer.Enabled = true;
        }

        /// <summary>
        /// Entry point of the check thread. It calls the error control from this thread. With no
        /// AMP node it returns at once, clearing the flag and the thread reference so a later tick
        /// can start a new run.
        /// </summary>
        public void DoWork()
        {
            if (!WordTools.HasAmpNode())
            {
                interruptErrorCheck = false;
                checkThread = null;
                return;
            }

            try
            {
                // Show that we're doing something
                if (Globals.ThisAddIn.getErrorControl() != null)
                {
                    Globals.ThisAddIn.getErrorControl().setErrorLable(ErrorControl.UPDATING);
                }
                // Cleared before being refilled. An interrupted run leaves partial results here,
                // but they are never passed to the panel, which keeps showing the previous
                // results.
                newErrorList.Clear();
                newErrorMsg.Clear();

                errorCount = 0;
                warningCount = 0;
                hasCodesButNoDM = false;

                checkForSchemaErrors();
                
                checkXmlElements();

                // A run interrupted by runErrorChecker reports nothing, because a fresh run
                // follows on the next tick.
                if (!interruptErrorCheck)
                {
                    if (newErrorList.Count == 0)
                    {                        
                        HidePanelRequest(EventArgs.Empty);
                    }
                    else
                    {
                        ShowPanelRequest(EventArgs.Empty);
                        Globals.ThisAddIn.getErrorControl().updateErrors(newErrorList, newErrorMsg);
                        Globals.ThisAddIn.getErrorControl().setErrorLable("Found " + errorCount + " errors and " + warningCount + " potential problems");
                    }
                }
            }
            catch (Exception x)
            {
                // Any exception, including a failed boolean conversion of a filter flag, ends the
                // run early and is reported here. The finally block still frees the thread slot
                // for later ticks.
                ErrorUtil.ReportException(x);
            }
            finally
            {
                interruptErrorCheck = false;
                checkThread = null;
            }
        }


        /// <summary>
        /// Counts each node reported by Word's schema validation as one error. The AMP namespace,
        /// written in braces, is stripped from the message so only the element name remains.
        /// </summary>
        private void checkForSchemaErrors()
        {
            
            // Get errors from Microsoft
            XMLNodes errorNodes = WordTools.GetSchemaValidationErrors();
            if (errorNodes != null)
            {
                foreach (XMLNode node in errorNodes)
                {
                    if (interruptErrorCheck)
                        break;
                    errorCount++; 
                    
                    string errorText = node.BaseName + " : " +  node.ValidationErrorText[true];
                    errorText = errorText.Replace("{" + WordTools.AMP_NAMESPACE + "}", "");
                    addError(errorText , node);
                }
            }
        }
        /// <summary>
        /// Needs both an active document and the main AMP node, and returns silently without
        /// either. The section ordering defaults to the template value when the attribute is
        /// absent.
        /// </summary>
        private void checkXmlElements()
        {
            if (WordTools.GetActiveDocument() == null)
            {
                return;
            }
            XMLNode node = WordTools.GetMainDocumentAmpNode();
            if (node == null)
            {
                return;
            }

            String sorderingText = WordTools.GetAttribute(node, WordTools.ATTR_SECTION_ORDERING, WordTools.VAL_SECTIONORDER_TEMPLATE);
            // Grouping turns a missing unfiltered section from a warning into an error, and also
            // adds the check for filtered sections below.
            Boolean nodeIsGroupOrdering = sorderingText == WordTools.VAL_SECTIONORDER_GROUPING;

            if (!interruptErrorCheck)
            {
                bool hasSectionWithNoFilter = false;
                bool hasSectionWithFilter = false;
                // Shared by all sections in the document and filled with lower-cased filters, so
                // "Allergies" and "allergies" in two different sections are reported as
                // duplicates.
                ArrayList filterDupCheck = new ArrayList();

                // Make sure all "subelements" have children 
                foreach (XMLNode n in WordTools.GetActiveDocument().XMLNodes)
                {
                    if (interruptErrorCheck)
                    {
                        break;
                    }
                    // Both of these element kinds are errors when they have no child nodes at all.
                    if (n.BaseName == WordTools.ELEM_NAME)
                    {
                        if (n.ChildNodes.Count == 0)
                        {
                            errorCount++;
                            addError("No subelements defined for " + WordTools.ELEM_NAME, n);
                        }
                    }
                    else if (n.BaseName == WordTools.ELEM_ADDRESS)
                    {
                        if (n.ChildNodes.Count == 0)
                        {
                            errorCount++;
                            addError("No subelements defined for " + WordTools.ELEM_ADDRESS, n);
                        }
                    }
                    else if (n.BaseName == WordTools.ELEM_XPATH || n.BaseName == WordTools.ELEM_CONDITIONAL)
                    {
                        // XPath checks run in order, and only the first failing one is reported:
                        // blank text, then any double quote, then a syntax check that evaluates
                        // the expression against a minimal document. The exception message from
                        // that check becomes the error text.
                        String xpath = WordTools.GetAttribute(n, WordTools.ATTR_XPATH, "");
                        if (xpath.Trim().Length == 0)
                        {
                            errorCount++;
                            addError("XPath is not defined", n);
                        }                            
                        else if (xpath.Contains("\""))
                        {
                            errorCount++;
                            addError("the \" is not supported for XPath.", n);
                        }
                        else
                        {
                            try
                            {
                                // evaluate for syntax error
                                String xmlstring = "<?xml version='1.0'?>\n<test/>";
                                // The result is discarded; only an exception matters.
                                EvnoRexPublish.EvnoRexPublish.SaxonXpath(xmlstring, xpath);
                            }
                            catch (Exception exp)
                            {
                                errorCount++;
                                addError("XPath illegal:" + exp.Message, n);
                            }
                        }
                    }
                    else if (n.BaseName == WordTools.ELEM_SECTION)
                    {
                        // A section that has children but neither a title format nor a body format
                        // is an error.
                        if (WordTools.GetChild(n, WordTools.ELEM_TITLE_FORMAT) == null
                            && WordTools.GetChild(n, WordTools.ELEM_BODY_FORMAT) == null
                            && n.ChildNodes.Count > 0)
                        {
                            errorCount++;
                            String msg = "If there is no title and body is not defined, no other content is allowed since it will hide the content of that section";
                            addError(msg, n);
                        }

                        // Parsed with Convert.ToBoolean and defaulting to "False". Text other than
                        // true or false throws, which ends the whole run through the catch in
                        // DoWork.
                        bool bIsCode = Convert.ToBoolean(WordTools.GetAttribute(n, WordTools.ATTR_FILTER_IS_CODE, "False"));

                        String[] filterGrp = WordTools.GetFilter(n, bIsCode);
                        for (int iCurFilter = 0; iCurFilter < filterGrp.Length; iCurFilter++)
                        {
                            String filter = filterGrp[iCurFilter].ToLower();
                            // look for duplicate filter settings

                            if (filterDupCheck.Contains(filter))
                            {
                                errorCount++;
                                String msg = "Found duplicate section filter (" + filter + ")";
                                addError(msg, n);
                            }
                            else
                            {
                                filterDupCheck.Add(filter);
                            }
                            String curSectionCode = "";
                            // An empty filter marks an unfiltered section. Any other filter is
                            // checked as written text or as a code, depending on the section's
                            // flag.
                            if (filter == "")
                            {
                                hasSectionWithNoFilter = true;
                            }
                            else 
                            {
                                hasSectionWithFilter = true;
                                if (!bIsCode) 
                                {
                                    warningCount++;
                                    String msg = "You have a section filter that is based on the written text (" + filter + ") and not the section code - it is recommended to use section filter based on the code system";
                                    addWarning(msg, n);
                                }
                                else
                                {                                         
                                    curSectionCode = filter;
                                    // Checks a root-level code only, with no subsection parts.
                                    if (!DMTools.isAllowedInDM(filter, null, null))
                                    {
                                        warningCount++;
                                        String msg = "The filter (" + filter + ") is not allowed based on the Document Model (" + WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?")  + ") you selected.";
                                        addWarning(msg, n);
                                    }
                                    else
                                    {
                                        // We only care about checking presence of the code if there's no document model attached
                                        if (!DMTools.HasDocumentModel())
                                        {
                                            hasCodesButNoDM = true;
                                        }

                                        // Make sure we know about this code. 
                                        if (WrittenFormCache.getDisplayCodeTitle("LOCAL", filter, false) == "????")
                                        {
                                            warningCount++;
                                            String msg = "The code for the filter (" + filter + ") couldn't be found in the list of known codes.";
                                            addWarning(msg, n);
                                        }                                        
                                    }                                    
                                }
                            }


                            if (iCurFilter == 0) // there are several filters and we must only display issues once
                            {
                                // check subsections
                                checkSubSectionWarnings(n, WordTools.ELEM_SUBSECTION, curSectionCode, nodeIsGroupOrdering);
                            }
                        }

                    }
                } // end for loop

                // Under grouping, having only unfiltered sections and no filtered one is an error.
                if (nodeIsGroupOrdering && (!hasSectionWithFilter))
                {
                    if (hasSectionWithNoFilter)
                    {
                        errorCount++;
                        string msg = "section grouping requires that you have filtered and unfiltered sections at the root level.";
                        addError(msg, null);
                    }
                }

                // Also true when the document has no sections at all, since both flags then stay
                // false.
                if (!hasSectionWithNoFilter)
                {
                    if (nodeIsGroupOrdering)
                    {
                        errorCount++;
                        string msg = "You have no section without filters defined - this is required if section grouping is selected";
                        addError(msg, null);
                    }
                    else
                    {
                        warningCount++;
                        string msg = "You have no section without filters defined - this might result in the omission of sections in the final document";
                        addWarning(msg, null);
                    }
                }

                // Reported once per run, however many filters set the flag.
                if (hasCodesButNoDM)
                {
                    warningCount++;
                    string msg = "You are using the filters with codes but don't have a DocumentModel attached to the Document. This is legal, but it can't be verified if that code is in the allowable sections.";
                    addWarning(msg, null);
                }
            }
        }

        /// <summary>
        /// Checks the direct children of sectionNode that carry suborsubsubElemName. parentCode is
        /// the section code for subsections and "section#subsection" for subsubsections. For
        /// example, parentCode "A" with a child filter "B" recurses with "A#B", and a subsubsection
        /// "C" under it is checked as isAllowedInDM("A", "B", "C").
        /// </summary>
        private void checkSubSectionWarnings(XMLNode sectionNode, string suborsubsubElemName, string parentCode, bool isGroupOrdering)
        {
            bool hasSectionWithNoFilter = false;
            ArrayList filterDupCheck = new ArrayList();
            bool bIsCode = Convert.ToBoolean(WordTools.GetAttribute(sectionNode, WordTools.ATTR_FILTER_IS_CODE, "False"));
            bool hasChildElem = false;
            string subElemNameStr = "subsection";
            if (suborsubsubElemName == WordTools.ELEM_SUBSUBSECTION)
                subElemNameStr = "subsubsection";
            // Only the section's first filter is compared with the children's filters, and the
            // comparison is exact and case-sensitive, unlike the lower-cased check at root level.
            string parentFilter = WordTools.GetFilter(sectionNode, bIsCode)[0];

            foreach (XMLNode childNode in sectionNode.ChildNodes)
            {
                if (childNode.BaseName == suborsubsubElemName)
                {
                    if (WordTools.GetChild(childNode, WordTools.ELEM_TITLE_FORMAT) == null
                                    && WordTools.GetChild(childNode, WordTools.ELEM_BODY_FORMAT) == null
                                    && childNode.ChildNodes.Count > 0)
                    {
                        errorCount++;
                        String msg = "If no title and not body is defined, no other content is allowed since it will hide the content of that section (" + parentFilter + ")";
                        addError(msg, childNode);
                    }
                    hasChildElem = true;
                    
                    bool bIschildNodeFiltCode = Convert.ToBoolean(WordTools.GetAttribute(childNode, WordTools.ATTR_FILTER_IS_CODE, "False"));
                    String[] filterGrp = WordTools.GetFilter(childNode, bIschildNodeFiltCode);
                    for (int iCurFilter = 0; iCurFilter < filterGrp.Length; iCurFilter++)
                    {
                        String childSecFilter = filterGrp[iCurFilter];

                        if (parentFilter != "")
                        {
                            if (parentFilter == childSecFilter)
                            {
                                warningCount++;
                                addWarning(subElemNameStr + " should not have the same code as the parent section (this is not allowed in Document Models)", childNode);
                            }
                        }
                        
                        // The list is local to this parent, so the same filter under two different
                        // sections is not reported. Entries are compared case-sensitively.
                        if (filterDupCheck.Contains(childSecFilter))
                        {
                            errorCount++;
                            addError("Duplicate filter (" + childSecFilter+ ") found in " + subElemNameStr, childNode);
                        }
                        else
                        {
                            filterDupCheck.Add(childSecFilter);
                        }                        

                        String curSectionCode = "";
                        if (childSecFilter == "")
                        {
                            hasSectionWithNoFilter = true;
                        }
                        else if (!bIschildNodeFiltCode)
                        {
                            warningCount++;
                            string msg = "You have a " + subElemNameStr + " filters that is based on the written text (" + childSecFilter + ") and not the (sub)section code - it is recommended to use subsection filter based on the code system";
                            addWarning(msg, childNode);
                        }
                        else
                        {
                            string curSectionName = null;
                            string curSubSecName = null;
                            string curSubsubSecName = null;
                            // Requires a code longer than one character. When the section had no
                            // code, parentCode is "" here and "#" in the recursion, so the
                            // document-model checks are skipped at both levels.
                            if (parentCode != null && parentCode.Length > 1)
                            {
                                // verify that this will work the nodes
                                curSectionCode = childSecFilter;

                                if (suborsubsubElemName == WordTools.ELEM_SUBSECTION)
                                {
                                    curSectionName = parentCode;
                                    curSubSecName = childSecFilter;
                                }
                                else
                                {
                                    // Splits "A#B" into section "A" and subsection "B" for the
                                    // three-level check.
                                    curSectionName = parentCode.Split('#')[0];
                                    curSubSecName = parentCode.Split('#')[1];
                                    curSubsubSecName = childSecFilter;
                                }

                                if (!DMTools.isAllowedInDM(curSectionName, curSubSecName, curSubsubSecName))
                                {
                                    warningCount++;
                                    String msg = "The filter (" + childSecFilter + ") is not allowed based on the Document Model (" + WordTools.GetVariable(WordTools.WORDVAR_DM_DISPNAME, "?")  + ") you selected.";
                                    addWarning(msg, childNode);
                                }
                                else
                                {
                                    // We only care about checking presence of the code if there's no document model attached
                                    if (!DMTools.HasDocumentModel())
                                    {
                                        hasCodesButNoDM = true;
                                    }

                                    // Make sure we know about this code. 
                                    if (WrittenFormCache.getDisplayCodeTitle("LOCAL", childSecFilter, false) == "????")
                                    {
                                        warningCount++;
                                        String msg = "The code for the filter (" + childSecFilter + ") couldn't be found in the list of known codes.";
                                        addWarning(msg, childNode);
                                    }
                                }                                
                            }
                        }


                        // Recurses from subsections only, so subsubsections are the deepest level
                        // checked.
                        if (iCurFilter == 0 && suborsubsubElemName == WordTools.ELEM_SUBSECTION) // there are several filters and we must only recurse once
                        {
                            checkSubSectionWarnings(childNode, WordTools.ELEM_SUBSUBSECTION, parentCode + "#" + curSectionCode, isGroupOrdering);
                        }

                    }


                }
               

            }         
            

            // Applies only when the section has at least one matching child. Under grouping it
            // adds one error with no node and returns; otherwise it warns on the section node.
            if (!hasSectionWithNoFilter)
            {
                if (hasChildElem)
                {
                    if (isGroupOrdering)
                    {
                        errorCount++;
                        string msg = "You have no section without filters defined - this is required if section grouping is selected";
                        addError(msg, null);
                        return;
                    }                    
                    else
                    {
                        warningCount++;
                        string msg = "There are no " + subElemNameStr + " without filter for this sections - this might result in the omission of sections in the final document";
                        addWarning(msg, sectionNode);
                    }                    
                }
            }
        }

        /// <summary>
        /// The node may be null for issues that concern the whole document. The icon marks the row
        /// as an error.
        /// </summary>
        private void addError(String msg, XMLNode node)
        {
            newErrorList.Add(node);
            Object[] row = { Properties.Resources.Symbol_Error_3, msg };
            newErrorMsg.Add(row);
        }

        /// <summary>
        /// Same as addError, but with the warning icon. Callers increment warningCount themselves.
        /// </summary>
        private void addWarning(String msg, XMLNode node)
        {
            newErrorList.Add(node);
            Object[] row = { Properties.Resources.Symbol_Warning_2, msg };
            newErrorMsg.Add(row);
        }
    }
}
