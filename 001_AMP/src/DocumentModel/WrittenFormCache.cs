using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Xml;
using System.Xml.Serialization;
using AMP.Properties;
using SyteLio;
using SyteLio.DataView;
using SyteLio.ServerAccess;
using EvnoRex.Controls;
using AnyModal.ConfigurationManager;
using SyteLio.ErrorReporting;

namespace AMP.DocumentModel
{
    /// <summary>
    /// FCD's written form cache
    /// </summary>
    public class WrittenFormCache
    {
        /// <summary>
        /// this maps id strings to a code title hash, either specific to a sentence or section,
        /// or specific to all of a doc model's possible written forms
        /// </summary>
        private static Hashtable codeHashHash = new Hashtable();

        /// <summary>
        /// this maps id strings to a title code hash, either specific to a sentence ,
        /// or specific to all of a doc model's possible written forms
        /// </summary>
        private static Hashtable titleHashHash = new Hashtable();

        /// <summary>
        /// this maps id strings document written form xml docs
        /// </summary>
        private static Hashtable writtenFormXmlHash = new Hashtable();

        /// <summary>
        /// this maps id strings to dictated training doc xml docs
        /// </summary>
        private static Hashtable dictatedFormXmlHash = new Hashtable();

        /// <summary>
        /// this maps id strings to document structure model set documents
        /// </summary>
        private static Hashtable structureModelXmlHash = new Hashtable();
        /// <summary>
        /// this maps id strings to section selection windows
        /// </summary>
        private static Hashtable sectionSelectionHash = new Hashtable();

        /// <summary>
        /// this maps id strings to structured code title hashes, either specific to a sentence or section,
        /// or specific to all of a doc model's possible written forms
        /// </summary>
        private static Hashtable structureModelCodeHash = new Hashtable();

        /// <summary>
        /// this maps id strings to title structured code hashes, either specific to a sentence or section,
        /// or specific to all of a doc model's possible written forms
        /// </summary>
        private static Hashtable structureModelTitleHash = new Hashtable();

        /// <summary>this is the written form hash, which maps written forms to hashes of "abbreviated forms : expanded form"
        /// </summary>
        private static Hashtable writtenFormWF2DisplayHash = null;

        /// <summary>
        /// this is the written form hash, which maps written form : specification to lists of written forms
        /// </summary>
        private static Hashtable writtenFormDisplay2WFHashHash = null;


        private static VocabularyEntry[] sections_;
        private static VocabularyEntry[] titles_;
        private static object synchronizationObject = new System.Object();
        public static char[] codeSplitter = new char[] { ' ' };
        public static bool SHOWDEFAULT = true;
        protected WrittenFormCache()
        {
        }

        /// <summary>
        /// Builds the internal data structs so that written forms
        /// can now map just as easily to hashed widgets as they could before.
        /// The data structs are:
        /// writtenFormWF2DisplayHash : abbreviation     -> displayable written form
        /// writtenFormDisplay2WFHashHash : displayable written form w/o abbrev -> list of abbreviations
        /// The data is only loaded once - at first use.
        /// </summary>
        public static Hashtable getWrittenFrom2Display()
        {
            createTopMostWrittenForms();

            return writtenFormWF2DisplayHash;
        }

        public static Hashtable getDisplay2WrittenFormList()
        {
            createTopMostWrittenForms();
            return writtenFormDisplay2WFHashHash;
        }

        public static void createTopMostWrittenForms()
        {
            try
            {
                // The null check makes loading happen once. An empty or missing abbreviation map
                // returns with both hashes left empty but non-null, and they are not loaded again.
                if (writtenFormWF2DisplayHash == null)
                {
                    writtenFormWF2DisplayHash = new Hashtable();
                    writtenFormDisplay2WFHashHash = new Hashtable();

                    DocumentModelRepositoryServiceCache docModelServiceCache =
                                     ServerAccessConfigDialog.getSingleton().getServerAccess().getDocumentModelRepository();                   
                    // load the xml data for the top level abbreviation map for globals like "HEAD : Clinical History and Physical"
                    string abbreviationData = docModelServiceCache.fetchAbbreviationMap(ObjectIdTools.construct(ServerAccessConfigDialog.getSingleton().Customer));

                    // the global abbreviation map can be empty
                    if (abbreviationData == null || abbreviationData.Trim().Length == 0)
                        return;

                    XmlDocument data = new XmlDocument();
                    data.Load(new StringReader(abbreviationData));

                    // turn the dedicated abbreviations (there's only one lists of them: those that are global)
                    // into writtenFormWF2DisplayHash and writtenFormDisplay2WFHashHash entries
                    XmlNodeList abbreviationList = data.SelectNodes("/AbbreviationMap/Abbreviation");
                    foreach (XmlNode abbreviation in abbreviationList)
                    {
                        try
                        {
                            string id = abbreviation.Attributes["writtenForm"].Value;
                            string abbreviatedForm = abbreviation.Attributes["abbreviatedForm"].Value;
                            string expandedForm = abbreviation.Attributes["expandedForm"].Value;
                            // The display entry takes the form "abbreviation : expansion". Many
                            // written forms may share one entry, and they are collected in the
                            // list below.
                            string displayEntry = abbreviatedForm + " : " + expandedForm;

                            // add the new entry to the w2d hash
                            writtenFormWF2DisplayHash.Add(id, displayEntry);

                            // and to the d2w hash
                            ArrayList id_array;
                            if (writtenFormDisplay2WFHashHash.Contains(displayEntry))
                                id_array = (ArrayList)writtenFormDisplay2WFHashHash[displayEntry];
                            else
                            {
                                id_array = new ArrayList();
                                writtenFormDisplay2WFHashHash.Add(displayEntry, id_array);
                            }
                            id_array.Add(id);
                        }
                        catch (Exception bad)
                        {
                            // not much we can do to recover from this error since we're at the TOP
                            ErrorUtil.ReportSilentException(bad);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorUtil.ReportException(e);
            }
        }


        /// <summary>
        /// returns the section selector for a given document id (eg, "true" or a sentence id)
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static SectionSelector getSectionSelection(string ID)
        {
            // Selector controls are created once per id and reused. The same instance is returned
            // on later calls, and its Dock is set only on creation.
            if (sectionSelectionHash.Contains(ID))
                return (SectionSelector)sectionSelectionHash[ID];

            SectionSelector newSS = new SectionSelector(ID);
            newSS.Dock = DockStyle.Fill;
            sectionSelectionHash.Add(ID, newSS);
            return newSS;
        }

        /// <summary>
        /// returns the codes for a given document id (eg, "true" or a sentence id)
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ICollection getCodes(string ID)
        {
            return getTitleHash(ID).Keys;
        }

        /// <summary>
        /// returns true if there are titles for the given code and doc id
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static bool hasTitlesForCode(string ID, string code)
        {
            return getTitleHash(ID).ContainsKey(code);
        }

        /// <summary>
        /// returns the code title hash for the given doc id (usually a sentence id or "true")
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static Hashtable getCodeHash(string id)
        {
            // A lookup creates an empty table for an unknown id, so queries alone grow the cache.
            if (!codeHashHash.Contains(id))
                codeHashHash.Add(id, new Hashtable());
            return (Hashtable)codeHashHash[id];
        }

        /// <summary>
        /// returns the title code hash for the given doc id (usually a sentence id or "true")
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static Hashtable getTitleHash(string id)
        {
            if (!titleHashHash.Contains(id))
                titleHashHash.Add(id, new Hashtable());
            return (Hashtable)titleHashHash[id];
        }

        /// <summary>
        /// returns the code for the given doc id (either "true", the sentence id, or the section id) and title
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static string getCodes(string id, string title)
        {
            Hashtable codeHash = getCodeHash(id);
            if (codeHash.Contains(title))
                return (string)codeHash[title];
            else
                return "";
        }

        /// <summary>
        /// returns the section title for the given doc id (either "true", the sentence id, or the section id) and code
        /// </summary>
        /// <param name="id"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string getSection(string id, string code)
        {
            Hashtable titleHash = getTitleHash(id);
            if (titleHash.Contains(code))
                return (string)titleHash[code];
            else
                return "";
        }

        private static XmlDocument getWrittenForms(string id, string oid)
        {
            if (!writtenFormXmlHash.Contains(id))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = true;

                string dic = ConfigReader.GetValue("WrittenForms", "General");

                // Servers older than internal version 2420 get the written forms embedded in the
                // resources, not the downloaded vocabulary.
                if (!ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
                {
                    // retain old behavior in the absence of a new server
                    xmlDoc.LoadXml(Resources.WrittenForms);
                }
                else
                {
                    // check the vocab service for pending updates (vocab stale - we're downloading it) and wait until that finishes
                    try
                    {
                        xmlDoc = loadAllWrittenFormsWithWait(ObjectIdTools.construct(oid));
                    }
                    catch (Exception)
                    {
                    }
                }

                // An empty document is not cached, so a failed or not-yet-available download is
                // retried on the next call. Callers can receive null here.
                if (xmlDoc.InnerXml != "")
                    writtenFormXmlHash.Add(id, xmlDoc);
            }
            return (XmlDocument)writtenFormXmlHash[id];
        }

        /// <summary>
        /// returns the cached dictated forms (code --> title) for the given id
        /// </summary>
        public static Hashtable GetDictatedForms(string id, string oid)
        {
            if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
            {
                // A result with no entries is not cached, so the next call retries the load. In
                // that case the lookup below returns null to the caller.
                if (!dictatedFormXmlHash.Contains(id))
                {
                    // With no OID there is nothing to load. An empty table is returned, and
                    // nothing is cached for this id.
                    if (oid == null)
                        return new Hashtable();
                    Hashtable candidate = loadAllDictatedFormsWithWait(ObjectIdTools.construct(oid));
                    if (candidate.Count > 0)
                    {
                        dictatedFormXmlHash.Add(id, candidate);
                    }
                }
                return (Hashtable)dictatedFormXmlHash[id];
            }
            else
            {
                // Older servers have no downloaded surface forms. The title→code hash built by
                // loadWrittenForm is returned in their place.
                return getCodeHash(id);
            }
        }

        private static XmlDocument loadAllWrittenFormsWithWait(ObjectId oid)
        {
            XmlDocument ret = new XmlDocument();
            int counter = 0;

            try
            {
                // It's time to go download or re-download the vocab.
                ret = loadAllWrittenForms(oid);
            }
            catch (Exception e)
            {

                // Only the "vocab not ready" exception leads to a wait and retry. Any other
                // failure returns the empty document created above.
                if (e.Message == "vocab not ready")
                {
                    // a progress box is shown to the user during vocab download
                    ProgressForm prog = new ProgressForm("Please wait while a new section vocabulary is downloaded ...", 0, 60);
                    prog.Show();

                    // This polls once a second for at most 60 seconds while the shared
                    // "SecVocabCacheStale" flag is "true". After the timeout it loads whatever
                    // vocabulary is on disk. If the retry throws, the exception leaves this
                    // method.
                    while (counter < 60 && ConfigReader.GetValue("SecVocabCacheStale", "false") == "true")
                    {
                        // The Section download is still in progress.
                        System.Threading.Thread.Sleep(1000);
                        counter++;
                        prog.incProgress();
                    }
                    // fill up the rest of the progress box
                    for (int k = 60; k > counter; k--)
                        prog.incProgress();
                    prog.Dispose();

                    
                    // It's time to work with the vocab that we now have.
                    ret = loadAllWrittenForms(oid);
                }
            }
            return ret;
        }

        private static Hashtable loadAllDictatedFormsWithWait(ObjectId oid)
        {
            Hashtable ret = new Hashtable();
            int counter = 0;

            try
            {
                // It's time to go download or re-download the vocab.
                ret = loadAllDictatedForms(oid);
            }
            catch (Exception e)
            {

                // This is the same wait-and-retry scheme as loadAllWrittenFormsWithWait, with the
                // 60-second limit and the exact message match.
                if (e.Message == "vocab not ready")
                {
                    // a progress box is shown to the user during vocab download
                    ProgressForm prog = new ProgressForm("Please wait while a new section vocabulary is downloaded ...", 0, 60);
                    prog.Show();

                    while (counter < 60 && ConfigReader.GetValue("SecVocabCacheStale", "false") == "true")
                    {
                        // The Section download is still in progress.
                        System.Threading.Thread.Sleep(1000);
                        counter++;
                        prog.incProgress();
                    }
                    // fill up the rest of the progress box
                    for (int k = 60; k > counter; k--)
                        prog.incProgress();
                    prog.Dispose();


                    // It's time to work with the vocab that we now have.
                    ret = loadAllDictatedForms(oid);
                }
            }
            return ret;
        }
        /// <summary>
        /// returns a cached document structure model as an Xml document
        /// </summary>
        private static XmlDocument getDocumentStructureModelSet(string id)
        {
            if (!structureModelXmlHash.Contains(id))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.PreserveWhitespace = true;
                xmlDoc.LoadXml(Resources.DocumentStructureModelSet);
                structureModelXmlHash.Add(id, xmlDoc);
            }
            return (XmlDocument)structureModelXmlHash[id];
        }

        public static void loadData(string id, string oid)
        {
            loadWrittenForm(id, oid);
        }

        public static bool hasStructuredTitle(string id, string code)
        {
            return getStructureModelHash(id).ContainsKey(code);
        }

        /// <summary>
        /// returns the section title for the given structure model code, relative to the given doc id (either "true", the sentence id, or the section id)
        /// </summary>
        /// <param name="id"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string getStructuredTitle(string id, string code)
        {
            Hashtable codes = getStructureModelHash(id);
            if (codes.ContainsKey(code))
                return codes[code].ToString();
            // The "????" placeholder is returned when a code is missing, rather than throwing.
            ErrorUtil.ReportSilentMsg("WRITTENFORM WARNING: can't find structured title for " + code);
            return "????";
        }


        /// <summary>
        /// returns the code title hash for the given structure model and the given doc id (usually a sentence id or "true")
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static Hashtable getStructureModelHash(string id)
        {
            if (!structureModelCodeHash.ContainsKey(id))
                structureModelCodeHash.Add(id, new Hashtable());
            return (Hashtable)structureModelCodeHash[id];
        }

        /// <summary>
        /// returns the title code hash for the given structure model and the given doc id (usually a sentence id or "true")
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static Hashtable getStructureModelTitleHash(string id)
        {
            if (!structureModelTitleHash.ContainsKey(id))
                structureModelTitleHash.Add(id, new Hashtable());
            return (Hashtable)structureModelTitleHash[id];
        }

        /// <summary>
        /// loadStructureModel makes sure that the structure title and code information is populated correctly for this ID.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="oid"></param>
        private static void loadStructureModel(string id, string oid)
        {
            // if we already have a structured code --> title mapping, we say that we've already done the work.
            Hashtable codeTitleHash = getStructureModelHash(id);
            // An empty code→title map is the "not yet loaded" marker. A model that loads no
            // entries is therefore reloaded on every call.
            if (codeTitleHash.Count == 0)
            {
                Hashtable titleCodeHash = getStructureModelTitleHash(id);

                XmlDocument xmlDoc = getWrittenForms(id, oid);
                if (xmlDoc != null)
                {

                    if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
                    {
                        foreach (XmlElement ve in xmlDoc.GetElementsByTagName("VocabularyEntry"))
                        {
                            // This assumes every VocabularyEntry has a code and a displayName with
                            // a text child. Otherwise it throws, and the exception propagates out
                            // of loadStructureModel.
                            string code = ve.GetElementsByTagName("code").Item(0).FirstChild.Value;

                            string title = ve.GetElementsByTagName("displayName").Item(0).FirstChild.Value;

                            // Hashtable.Add throws on a duplicate code. Titles, however, may
                            // repeat. Several codes sharing one title are joined with spaces, for
                            // example "A 1" + "2" → "1 2".
                            codeTitleHash.Add(code, title);
                            if (titleCodeHash.Contains(title))
                            {
                                string combo = (string)titleCodeHash[title] + " " + code;
                                titleCodeHash.Remove(title);
                                titleCodeHash.Add(title, combo);
                            }
                            else
                            {
                                titleCodeHash.Add(title, code);
                            }
                        }
                    }
                    else
                    {
                        // This repeats the emptiness check from above. Older servers use the
                        // structure model set embedded in the resources instead of the downloaded
                        // written forms.
                        if (codeTitleHash.Count == 0)
                        {
                            xmlDoc = getDocumentStructureModelSet(id);

                            // Process each Section element.
                            XmlNodeList sections = xmlDoc.SelectNodes("/DocModelModule/DocumentStructureModelSet/Section");
                            foreach (XmlElement se in sections)
                            {
                                string title = se.GetAttribute("title");
                                string code = se.GetAttribute("code");
                                codeTitleHash.Add(code, title);
                                if (titleCodeHash.Contains(title))
                                {
                                    string combo = (string)titleCodeHash[title] + " " + code;
                                    titleCodeHash.Remove(title);
                                    titleCodeHash.Add(title, combo);
                                }
                                else
                                {
                                    titleCodeHash.Add(title, code);
                                }
                            }
                        }
                    }
                }
            }
        }

        public static string getCodesForDefaultCode(string id, string code)
        {
            Hashtable titleHash = getStructureModelTitleHash(id);

            // The structured title of the code is looked up, and all codes sharing that title are
            // returned, joined with spaces. If the title is missing, the code itself is returned.
            string totalTitle = getStructuredTitle(id, code);
            if (titleHash.ContainsKey(totalTitle))
                return (string)titleHash[totalTitle];
            ErrorUtil.ReportSilentMsg("WARNING1: could not find default title for code " + code);
            return code;
        }

        public static string getDefaultCodeForCode(string id, string code)
        {
            Hashtable titleHash = getStructureModelTitleHash(id);

            string totalTitle = getStructuredTitle(id, code);
            if (titleHash.ContainsKey(totalTitle))
            {
                string totalCode = (string)titleHash[totalTitle];
                // The first code listed for the title is taken as the default. That is the first
                // one added while the structure model was loading.
                string[] codeArray = totalCode.Split(' ');
                return codeArray[0];
            }
            ErrorUtil.ReportSilentMsg("WARNING2: could not find default title for code " + code);
            return code;
        }

        /// <summary>
        /// loadWrittenForm makes sure that the title and code information is populated correctly for this ID.
        /// This has to happen for a sentence or a section.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="oid"></param>
        private static void loadWrittenForm(string id, string oid)
        {
            loadStructureModel(id, oid);

            Hashtable titleHash = getTitleHash(id);
            Hashtable codeHash = getCodeHash(id);



            // The written forms can be available in two places, one for default title section ordering(getWrittenForms(id, oid))
            // and another for dictated sections (GetDictatedForms(id, oid)), so that sections can be dictated in a straightforward way.
            // When some of the written forms are newly dictated, they may only be included in the latter list at first.
            // After a while, the default title section list may contain all possible dictatable codes

            // titleHash is empty only when the cache is empty, thereby providing the lazy-evaluation test for whether the file
            // needs its vocabs to be loaded.
            if (titleHash.Keys.Count == 0)
            {
                XmlDocument xmlDoc = getWrittenForms(id, oid);

                // dictated form code --> title
                Hashtable dictatedFormHash = new Hashtable();

                // The tab-separated table embedded in the written forms is parsed only for older
                // servers using the "General" written forms. Otherwise the dictated forms come
                // from the downloaded surface-form files.
                if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420) || ConfigReader.GetValue("WrittenForms", "General") != "General")
                {
                    dictatedFormHash = GetDictatedForms(id, oid);
                }
                else
                {
                    XmlNode dictatedFormTable = xmlDoc.SelectSingleNode("/DocModelModule/DmWrittenFormTable");
                    string dictatedFormHashXml = dictatedFormTable.InnerText;
                    StringReader stringReader = new StringReader(dictatedFormHashXml);
                    string line = stringReader.ReadLine();
                    while (line != null)
                    {
                        if (line.Trim().Length > 0)
                        {
                            // Each non-blank line is tab separated. Column 0 holds the structured
                            // code and column 3 holds the title, so a line with fewer than four
                            // columns throws.
                            string[] contents = line.Split('\t');

                            string title = contents[3];
                            string structuredCode = contents[0];

                            // if there's a title that isn't in the structure model, skip it:
                            // this occurs in the prod environment, as the structure model gets updated new codes before the DocModAPI engine knows about them
                            if (hasStructuredTitle(id, structuredCode))
                            {
                                if (codeHash.Contains(title))
                                {
                                    string combo = (string)codeHash[title] + " " + structuredCode;
                                    codeHash.Remove(title);
                                    codeHash.Add(title, combo);
                                }
                                else
                                {
                                    codeHash.Add(title, structuredCode);
                                }

                                // Titles for one code are joined with "\n", while codes for one
                                // title are joined with " ". The display code relies on the
                                // newline, replacing it with " ; ".
                                if (titleHash.Contains(structuredCode))
                                    titleHash[structuredCode] = titleHash[structuredCode] + "\n" + title;
                                else
                                    titleHash.Add(structuredCode, title);
                            }
                        }
                        line = stringReader.ReadLine();
                    }
                }

                if (xmlDoc == null)
                    return;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                nsmgr.AddNamespace("cds", "urn:cds");

                foreach (XmlElement ve in xmlDoc.GetElementsByTagName("VocabularyEntry"))
                {
                    XmlNode ve_temp_node = ve.SelectSingleNode("cds:code", nsmgr);
                    string code;
                    string title = "";

                    // Entries missing cds:code or cds:displayName are skipped rather than aborting
                    // the whole load.
                    try
                    {
                        code = ve.SelectSingleNode("cds:code", nsmgr).InnerText;
                        title = ve.SelectSingleNode("cds:displayName", nsmgr).InnerText;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    XmlNode relations = ve.SelectSingleNode("cds:codeRelations", nsmgr);

                    // if there's a title that isn't in the structure model, skip it:
                    // this occurs in the prod environment, as the structure model gets updated new codes before the DocModAPI engine knows about them
                    if (hasStructuredTitle(id, code))
                    {
                        if (codeHash.Contains(title))
                        {
                            string combo = (string)codeHash[title] + " " + code;
                            codeHash.Remove(title);
                            codeHash.Add(title, combo);
                        }
                        else
                        {
                            codeHash.Add(title, code);
                        }

                        // the title hash uses newline instead of space as a delimiter.
                        // merge the dictation into the titlehash
                        if (titleHash.Contains(code))
                        {
                            titleHash[code] = titleHash[code] + "\n" + title;
                        }
                        else
                        {
                            titleHash.Add(code, title);
                        }

                        // add any embedded titles
                        try
                        {
                            // Related codes are looked up in the dictated-form table. Their titles
                            // are appended to this code's titles only if not already contained as
                            // a substring. A null relations node throws here, and the catch skips
                            // the embedded titles for that entry.
                            foreach (XmlNode code_node in relations.SelectNodes("cds:codeRelations/cds:relatedCode/cds:code", nsmgr))
                            {
                                string structuredTitle = (string)dictatedFormHash[code_node.InnerText];

                                if (!string.IsNullOrEmpty(structuredTitle))
                                {
                                    if (titleHash.Contains(code))
                                    {
                                        string fullTitle = (string)titleHash[code];
                                        // This is a substring test, so a related title that is
                                        // contained in an existing, longer title is not added.
                                        if (fullTitle.IndexOf(structuredTitle) < 0)
                                        {
                                            titleHash[code] = titleHash[code] + "\n" + structuredTitle;

                                        }
                                    }
                                    else
                                    {
                                        titleHash.Add(code, structuredTitle);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // codeRelations may not exist
                        }
                    }
                }
            }
        }

        public static string getTitlesForCode(string ID, string code)
        {
            if (hasTitlesForCode(ID, code))
                return (string)getTitleHash(ID)[code];
            else
                return "???";
        }

        public static string getCodeFromDisplayTitle(string title)
        {
            // The code is taken as the text after the last ':'. For example, "History : Exam :
            // 55444-0" gives "55444-0".
            string[] titleChunks = title.Split(':');
            return titleChunks[titleChunks.Length - 1].Trim();
        }

        public static string getTitleFromDisplayTitle(string title)
        {
            string[] titleChunks = title.Split(':');
            string t = "";
            // decoding with this combination of the split function and the choice of delimiter
            // allows one instance of the delimiter (":") to appear inside an individual title chunk
            for (int i = 0; i < titleChunks.Length - 1; i++)
            {
                t = t + titleChunks[i];
                if (i < titleChunks.Length - 2)
                    t = t + ":";
            }
            return t;
        }

        /// <summary>
        /// convert the code to a displayable title, either the structured (default) title
        /// or the list of written form titles separated by " ; ", optionally annotated with its code, eg
        /// "Phenomenon : 55444-0"
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="code"></param>
        /// <param name="addCode"></param>
        /// <returns></returns>
        public static string getDisplayCodeTitle(string ID, string code, bool addCode)
        {
            string returnVal;
            // When SHOWDEFAULT is set, the structure-model title is shown. Otherwise all
            // written-form titles are joined with " ; ".
            if (SHOWDEFAULT)
            {
                returnVal = getStructuredTitle(ID, code);
            }
            else
            {
                returnVal = getTitlesForCode(ID, code).Replace("\n", " ; ");
            }
            if (addCode)
                return returnVal + " : " + code;
            else
                return returnVal;
        }

        public static string codes2titles(string ID, string codes)
        {
            string retVal = "";
            string[] codeArray = codes.Split(codeSplitter);
            for (int i = 0; i < codeArray.Length; i++)
            {
                if (hasTitlesForCode(ID, codeArray[i]))
                    retVal += getDisplayCodeTitle(ID, codeArray[i], true);

                // One line is emitted per input code, blank for unknown codes. This keeps the
                // output lines aligned with the input codes. Repeated separators give empty codes,
                // and these produce blank lines.
                retVal += "\n";
            }
            return retVal;
        }

        /// <summary>
        /// Downloads rad section vocab from the MM-LOINC and MM-LOINC-SF code systems for
        /// a specified ObjectId, and, if that fails, try my parent.
        /// Note that MM-LOINC specifies selectable sections and MM-LOINC-SF specifies the titles
        /// that appear in a default title document.
        /// </summary>
        public static void GetWebSectionVocab(Object oidObj)
        {
            ObjectId oid = (ObjectId)oidObj;
            // This serialises downloads across threads. sections_, titles_ and the shared config
            // flags are static and are rewritten by each download.
            lock(synchronizationObject)
            {
                // first, download this level specific stuff
                downloadSpecificSectionVocab(oid);
              
                // then do the same thing, but on higher levels if there is no 
                // lower level stuff
                if (sections_ == null || titles_ == null)
                {
                    // This is the fallback to the parent level. It works by cutting off the OID's
                    // last segment, for example "a.b.c" to "a.b". An OID with no '.' gives
                    // LastIndexOf -1, and Substring then throws.
                    ObjectId parentoid = ObjectIdTools.construct(oid.root.Substring(0, oid.root.LastIndexOf('.')));
                    downloadSpecificSectionVocab(parentoid);
                }
            }
        }

        /// <summary>
        /// Downloads rad section vocab from the MM-LOINC and MM-LOINC-SF code systems for
        /// a specified ObjectId.
        /// Note that MM-LOINC specifies selectable sections and MM-LOINC-SF specifies the titles
        /// that appear in a default title document.
        /// The rad section vocab is downloaded separately for each level in the tree, one level at a time.
        /// </summary>
        private static void downloadSpecificSectionVocab(ObjectId oid)
        {
            if (ServerAccessConfigDialog.getSingleton().getServerAccess().isInternalVersionAtLeast(2420))
            {
                WSVocabularyImplService vocabularyService = ServerAccessConfigDialog.getSingleton().getServerAccess().getVocabularyService();

                // Both arrays are cleared first. A null after the download therefore means this
                // level supplied nothing, which is what GetWebSectionVocab checks before trying
                // the parent.
                sections_ = null;
                titles_ = null;


                string sectionServiceFile = ConfigReader.GetValue("CommonDirectory", "");
                string titleServiceFile = ConfigReader.GetValue("CommonDirectory", "");

                string name = oid.root;
                if (name.Split('.').Length > 7)
                {
                    // OIDs longer than seven segments get a per-level file named after the OID
                    // with the root literal removed. Seven or fewer segments share the plain file
                    // names.
                    sectionServiceFile += "NormalizedForms" + oid.root.Replace("2.16.840.1.113883.3.21", "") + ".xml";
                    titleServiceFile += "SurfaceForms" + oid.root.Replace("2.16.840.1.113883.3.21", "") + ".xml";
                }

                else
                {
                    sectionServiceFile += "NormalizedForms.xml";
                    titleServiceFile += "SurfaceForms.xml";
                }
                Time fcdTime = new Time();
                try
                {
                    using (StreamReader reader = new StreamReader(sectionServiceFile))
                    {
                        VocabularyEntryArray dataArray = new VocabularyEntryArray();
                        XmlSerializer s = new XmlSerializer(typeof(VocabularyEntryArray));
                        dataArray = (VocabularyEntryArray)s.Deserialize(reader);
                        fcdTime.time = dataArray.Time;
                        reader.Close();
                    }
                }
                catch (Exception)
                {
                    // This fallback time applies only when the local file cannot be read or
                    // deserialised. Otherwise fcdTime holds the time stored in the file.
                    fcdTime.time = "19700101120101-0000";
                }


                Time declaredTime = new Time();
                try
                {
                    declaredTime = vocabularyService.getUpdateTime(ObjectIdTools.construct(oid.root), "MM-LOINC");
                    // This clears the stale flag before comparing. It is set back to "true" only
                    // when a download is actually needed, so waiters in the ...WithWait methods
                    // stop polling when nothing is fetched.
                    ConfigReader.Reset("SecVocabCacheStale");
                    ConfigReader.SetValue("SecVocabCacheStale", "false");

                    // A blank local time, or one older than the server's declared update time,
                    // triggers a fresh download of this code system.
                    if (fcdTime.time.Trim().Length <= 0 || fcdTime < declaredTime)
                    {
                        ConfigReader.Reset("SecVocabCacheStale");
                        ConfigReader.SetValue("SecVocabCacheStale", "true");
                        ConfigReader.Reset("DownloadingSecVocab");
                        ConfigReader.SetValue("DownloadingSecVocab", "true");
                        try
                        {
                            ObjectId oidClone = ObjectIdTools.construct(oid.root);
                            sections_ = vocabularyService.getContent(oidClone, "MM-LOINC");
                        }
                        catch (Exception)
                        {
                        }
                        // The downloading flag is cleared even when getContent fails, because its
                        // exception is swallowed above. Otherwise loaders would keep throwing
                        // "vocab not ready".
                        ConfigReader.Reset("DownloadingSecVocab");
                        ConfigReader.SetValue("DownloadingSecVocab", "false");
                    }
                }
                catch (Exception)
                {
                    // If the update-time query itself fails, the content is fetched
                    // unconditionally. This way a service without timestamps still fills the
                    // cache.
                    try
                    {
                        ObjectId oidClone = ObjectIdTools.construct(oid.root);
                        sections_ = vocabularyService.getContent(oidClone, "MM-LOINC");
                    }
                    catch (Exception)
                    {
                    }
                }


                Time TitlefcdTime = new Time();
                try
                {
                    using (StreamReader reader = new StreamReader(titleServiceFile))
                    {
                        VocabularyEntryArray titleDataArray = new VocabularyEntryArray();
                        XmlSerializer titlex = new XmlSerializer(typeof(VocabularyEntryArray));
                        titleDataArray = (VocabularyEntryArray)titlex.Deserialize(reader);
                        TitlefcdTime.time = titleDataArray.Time;
                        reader.Close();
                    }
                }
                catch (Exception)
                {
                    TitlefcdTime.time = "19700101120101-0000";
                }


                Time TitledeclaredTime = new Time();
                try
                {

                    // The surface-form code system gets the same staleness check as the one above,
                    // using its own file and its own declared time.
                    TitledeclaredTime = vocabularyService.getUpdateTime(ObjectIdTools.construct(oid.root), "MM-LOINC-SF");
                    ConfigReader.Reset("SecVocabCacheStale");
                    ConfigReader.SetValue("SecVocabCacheStale", "false");

                    if (TitlefcdTime.time.Trim().Length <= 0 || TitlefcdTime < TitledeclaredTime)
                    {
                        ConfigReader.Reset("SecVocabCacheStale");
                        ConfigReader.SetValue("SecVocabCacheStale", "true");
                        ConfigReader.Reset("DownloadingSecVocab");
                        ConfigReader.SetValue("DownloadingSecVocab", "true");

                        try
                        {
                            ObjectId oidClone = ObjectIdTools.construct(oid.root);
                            titles_ = vocabularyService.getContent(oidClone, "MM-LOINC-SF");
                        }
                        catch (Exception)
                        {
                        }
                        ConfigReader.Reset("DownloadingSecVocab");
                        ConfigReader.SetValue("DownloadingSecVocab", "false");
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        ObjectId oidClone = ObjectIdTools.construct(oid.root);
                        titles_ = vocabularyService.getContent(oidClone, "MM-LOINC-SF");
                    }
                    catch (Exception)
                    {
                    }
                }

                if (sections_ != null)
                {
                    try // try writing to the shared directory
                    {
                        if (!Directory.Exists(ConfigReader.GetValue("CommonDirectory", "")))
                        {
                            Directory.CreateDirectory(ConfigReader.GetValue("CommonDirectory", ""));
                        }

                        using (Stream stream = new FileStream(sectionServiceFile, FileMode.Create, FileAccess.Write))
                        {
                            VocabularyEntryArray dataArray = new VocabularyEntryArray();
                            dataArray.VocabularyEntries = sections_;
                            // The server's declared time is stored with the data. It is the value
                            // a later run would compare against.
                            dataArray.Time = declaredTime.time;
                            XmlSerializer s = new XmlSerializer(typeof(VocabularyEntryArray));
                            s.Serialize(stream, dataArray);
                            stream.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        // The shared-directory error is shown to the user only for the
                        // root-literal OID. Failures at other levels are silently ignored.
                        if (oid.root == "2.16.840.1.113883.3.21")
                        {
                            ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + sectionServiceFile + "\n");
                            TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
                        }
                    }
                }
                if (titles_ != null)
                {

                    try // try writing to the shared directory
                    {
                        if (!Directory.Exists(ConfigReader.GetValue("CommonDirectory", "")))
                        {
                            Directory.CreateDirectory(ConfigReader.GetValue("CommonDirectory", ""));
                        }

                        using (Stream stream = new FileStream(titleServiceFile, FileMode.Create, FileAccess.Write))
                        {
                            VocabularyEntryArray dataArray = new VocabularyEntryArray();
                            dataArray.VocabularyEntries = titles_;
                            dataArray.Time = TitledeclaredTime.time;
                            XmlSerializer s = new XmlSerializer(typeof(VocabularyEntryArray));
                            s.Serialize(stream, dataArray);
                            stream.Close();
                        }
                    }

                    catch (Exception e)
                    {
                        if (oid.root == "2.16.840.1.113883.3.21")
                        {
                            ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + titleServiceFile + "\n");
                            TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
                        }
                    }
                }

                // The flags are reset unconditionally at the end. This releases any thread waiting
                // in the ...WithWait methods, whether or not anything was written.
                ConfigReader.Reset("DownloadingSecVocab");
                ConfigReader.SetValue("DownloadingSecVocab", "false");
                ConfigReader.Reset("SecVocabCacheStale");
                ConfigReader.SetValue("SecVocabCacheStale", "false");
            }
        }

        /// <summary>
        /// loadAllWrittenForms starts with the given id and builds an xml file composed of every level above it in the tree.
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        private static XmlDocument loadAllWrittenForms(ObjectId oid)
        {
            // "DownloadingSecVocab" is set to "true" only while downloadSpecificSectionVocab is
            // fetching content. The exact message text "vocab not ready" is what the ...WithWait
            // callers compare against, so the two must stay identical.
            if (ConfigReader.GetValue("DownloadingSecVocab", "false") == "true")
            {
                // The caller needs to try again, because
                // the Vocab wasn't loaded into the service file yet.
                throw new Exception("vocab not ready");
            }
            XmlDocument result = new XmlDocument();



            // Starting at the passed-in Id, scan up the tree-based OID level by level.
            // The tree-based OID is given as "parentOid.idEndOfChunk".
            string scanOid = oid.root;
            string[] scanParts = scanOid.Split('.');

            // once you get to less than seven segments, you're at the national level and you're done
            while (scanParts.Length >= 7)
            {

                string sectionServiceFile = ConfigReader.GetValue("CommonDirectory", "");
                // File names are made by deleting the root literal from the OID. Root + ".5.9"
                // maps to "NormalizedForms.5.9.xml", and the seven-segment level maps to plain
                // "NormalizedForms.xml". This must match the naming used when
                // downloadSpecificSectionVocab writes the files.
                if (scanParts.Length > 7)
                    sectionServiceFile += "NormalizedForms" + scanOid.Replace("2.16.840.1.113883.3.21", "") + ".xml";
                else
                    sectionServiceFile += "NormalizedForms.xml";
                try // try reading from the shared directory
                {
                    using (StreamReader reader = new StreamReader(sectionServiceFile))
                    {

                        // The first file that loads successfully becomes the base document. Every
                        // later level is merged into its VocabularyEntryArray root.
                        if (result.InnerXml == "")
                        {
                            result.Load(reader);
                        }
                        else
                        {
                            XmlDocument toBeMerged = new XmlDocument();
                            XmlNamespaceManager nsmgr = new XmlNamespaceManager(toBeMerged.NameTable);
                            nsmgr.AddNamespace("hl7", "urn:cds");
                            toBeMerged.Load(reader);
                            XmlNodeList mergeNodes = toBeMerged.SelectNodes("/VocabularyEntryArray/VocabularyEntry");
                            XmlNode parentOfResult = result.SelectSingleNode("/VocabularyEntryArray");
                            // Each entry read from a higher level replaces any entry with the same
                            // code that a lower level already put in the result. In the merged
                            // document, a parent's entry for a code therefore wins over a child's
                            // entry.
                            foreach (XmlNode mergeNode in mergeNodes)
                            {
                                try
                                {
                                    // delete the old code entry before merging this one in
                                    string code = mergeNode.SelectSingleNode("hl7:code", nsmgr).InnerText;
                                    // The code is pasted straight into the XPath literal. A code
                                    // containing a single quote makes the query throw, and the
                                    // empty catch then appends the entry without removing the
                                    // older one.
                                    XmlNode toBeRemoved = parentOfResult.SelectSingleNode("VocabularyEntry[hl7:code='" + code + "']", nsmgr);
                                    if (toBeRemoved != null)
                                        parentOfResult.RemoveChild(toBeRemoved);
                                }
                                catch { }
                                try
                                {
                                    parentOfResult.AppendChild(result.ImportNode(mergeNode, true));
                                }
                                catch { }
                            }
                        }
                        reader.Close();
                    }
                }
                catch (Exception e)
                {
                    if (oid.root == "2.16.840.1.113883.3.21")
                    {
                        ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + sectionServiceFile + "\n");
                        TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);
                    }
                }

                // This drops the last dot-separated segment to move one level up. For example,
                // "a.b.c" becomes "a.b".
                scanOid = "";
                for (int i = 0; i < scanParts.Length - 1; i++)
                    scanOid += scanParts[i] + ".";
                scanOid = scanOid.TrimEnd('.');
                scanParts = scanOid.Split('.');
            }

            return result;
        }

        /// <summary>
        /// loadAllDictatedForms starts with the given id and builds a hashtable of every possible dictated form 
        /// including those that reside not only in the current disease state vocab but also in the parent ones
        /// formCode --> formTitle
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        private static Hashtable loadAllDictatedForms(ObjectId oid)
        {
            // This uses the same flag and message contract as loadAllWrittenForms. The ...WithWait
            // caller matches on the message string.
            if (ConfigReader.GetValue("DownloadingSecVocab", "false") == "true")
            {
                // The caller needs to try again, because
                // the Vocab wasn't loaded into the service file yet.
                throw new Exception("vocab not ready");
            }
            XmlDocument result = new XmlDocument();
            Hashtable hashRes = new Hashtable();

            // Starting at the passed-in Id, scan up the tree-based OID level by level.
            // The tree-based OID is given as "parentOid.idEndOfChunk".
            string scanOid = oid.root;
            string[] scanParts = scanOid.Split('.');

            // once you get to less than seven segments, you're at the national level and you're done
            while (scanParts.Length >= 7)
            {

                string titleServiceFile = ConfigReader.GetValue("CommonDirectory", "");
                if (scanParts.Length > 7)
                    titleServiceFile += "SurfaceForms" + scanOid.Replace("2.16.840.1.113883.3.21", "") + ".xml";
                else
                    titleServiceFile += "SurfaceForms.xml";
                try // try reading from the shared directory
                {
                    using (StreamReader reader = new StreamReader(titleServiceFile))
                    {
                        // add the current set of surface forms to the set of dictatable forms
                        XmlSerializer x = new XmlSerializer(typeof(VocabularyEntryArray));
                        VocabularyEntryArray ve_array = (VocabularyEntryArray)x.Deserialize(reader);
                        reader.Close();
                        VocabularyEntry[] ve_entries = ve_array.VocabularyEntries;
                        foreach (VocabularyEntry ve in ve_entries)
                        {
                            string title = ve.displayName;
                            StringBuilder titleBldr = new StringBuilder(title.Length);
                            // This capitalises the first letter of every space-separated word and
                            // lowercases the rest. For example, "CHEST x-ray" becomes "Chest
                            // X-ray", because letters after a hyphen are lowercased. An empty
                            // displayName throws at title[0], and the outer catch then drops the
                            // rest of that level's file.
                            titleBldr.Append((title[0].ToString().ToUpper()).ToCharArray()[0]);
                            for (int i = 1; i < title.Length; i++)
                            {
                                if (title[i - 1] == ' ')
                                {
                                    titleBldr.Append((title[i].ToString().ToUpper()).ToCharArray()[0]);
                                }
                                else
                                {
                                    titleBldr.Append((title[i].ToString().ToLower()).ToCharArray()[0]);
                                }
                            }
                            title = titleBldr.ToString();
                            // A code already added from a lower level is skipped, so the
                            // first level that supplies a code keeps it.
                            if (!hashRes.ContainsKey(ve.code))
                                hashRes.Add(ve.code, title);
                        }
                    }
                }
                catch (Exception e)
                {
                    if (oid.root == "2.16.840.1.113883.3.21")
                    {
                        ErrorUtil.ReportSilentMsg(e.ToString() + "\nCould not access directory " + titleServiceFile + "\n");
                        TopMostOkMessageBox.Show("Cannot access directory", "The AnyModal Shared Files directory is inaccessible.  Please contact WelreVan for support.", true);

                    }
                }
                scanOid = "";
                for (int i = 0; i < scanParts.Length - 1; i++)
                    scanOid += scanParts[i] + ".";
                scanOid = scanOid.TrimEnd('.');
                scanParts = scanOid.Split('.');
            }
            return hashRes;
        }
    }
}
