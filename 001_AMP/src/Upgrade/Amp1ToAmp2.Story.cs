using System;
using System.Collections;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;

namespace AMP.Upgrade
{
    // The other half of Amp1ToAmp2: one story's AMP1 bookmarks become AMP2 elements, and the AMP1
    // document variables become attributes of the AMP node.
    //
    // An AMP1 template marks each section with a bookmark over its paragraphs; the first paragraph
    // is the section title, the paragraphs up to the first inner bookmark are its body. Bookmarks
    // inside a section mark its subsections (three levels at most), and every level is numbered.
    // The document-wide settings are document variables whose names start with "AMP".
    partial class Amp1ToAmp2
    {
        public static readonly string AMP1_VARIABLE_PREFIX     = "AMP";
        public static readonly string AMP1_VAR_VERSION         = "AMPVersion";
        public static readonly string AMP1_VAR_SECTIONORDERING = "AMPSectionOrdering";
        public static readonly string AMP1_VAR_HIDE_TITLE      = "AMPHideEmptyTitle";
        public static readonly string AMP1_VAR_HIDE_BODY       = "AMPHideEmptyBody";
        public static readonly string AMP1_VAR_PARA_AS_LINEBREAK = "AMPParagraphAsLinebreak";

        private static readonly string[] SECTION_LEVELS = new string[] { WordTools.ELEM_SECTION, WordTools.ELEM_SUBSECTION, WordTools.ELEM_SUBSUBSECTION };

        /// <summary>
        /// A section found in the AMP1 template: its bookmark, the range to tag, its level (1 to 3)
        /// and its title text.
        /// </summary>
        private class Amp1Section
        {
            public Word.Bookmark bookmark;
            public Word.Range range;
            public int level;
            public string title;
            public Word.XMLNode node;
        }

        /// <summary>
        /// Orders sections by start; of those sharing a start the longer one comes first, so it
        /// becomes the parent.
        /// </summary>
        private class SectionOrder : IComparer
        {
            public int Compare(object x, object y)
            {
                Amp1Section a = (Amp1Section)x;
                Amp1Section b = (Amp1Section)y;
                if (a.range.Start != b.range.Start)
                    return a.range.Start.CompareTo(b.range.Start);
                return b.range.End.CompareTo(a.range.End);
            }
        }

        /// <summary>
        /// A document of the old version: it has the AMP1 version variable and no AMP element in
        /// its main story.
        /// </summary>
        public static bool isAmp1Document(Document amp1Doc)
        {
            return WordTools.GetVariable(amp1Doc, AMP1_VAR_VERSION, null) != null
                && WordTools.GetMainDocumentAmpNode(amp1Doc) == null;
        }

        /// <summary>
        /// Converts one story: the AMP1 fields are replaced by their results, the story is tagged
        /// with AMP, every usable section bookmark becomes a Section, SubSection or SubSubSection
        /// with a TitleFormat and a BodyFormat, the lower levels get their enumeration, and hidden
        /// characters are shown. Bookmarks that cannot be converted are counted in Errors and left
        /// in place. Returns true; a story that cannot be tagged throws to upgrade().
        /// </summary>
        private bool upgradeStoryRange(Microsoft.Office.Interop.Word.Range storyRange)
        {
            RemoveFields(storyRange);

            ArrayList sections = analyseBookmarks(storyRange);

            Microsoft.Office.Interop.Word.Range wholeStory = storyRange.Duplicate;
            wholeStory.WholeStory();
            addStoryNode(storyRange, WordTools.ELEM_AMP, wholeStory);

            // sections, parents before their children
            progressDlg.secProgress.Value = 0;
            progressDlg.secProgress.Maximum = Math.Max(1, sections.Count);
            Hashtable sectionEnums = new Hashtable();
            foreach (Amp1Section sec in sections)
            {
                progressDlg.secLabel.Text = sec.title;
                if (progressDlg.secProgress.Value < progressDlg.secProgress.Maximum)
                    progressDlg.secProgress.Value += 1;
                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();

                sec.node = addStoryNode(storyRange, SECTION_LEVELS[sec.level - 1], sec.range);
                WordTools.SetAttribute(sec.node, WordTools.ATTR_FILTER, sec.title);
                WordTools.SetAttribute(sec.node, WordTools.ATTR_FILTER_IS_CODE, "false");
                sectionEnums.Add(sec.node, "list number " + sec.level);
            }

            RepairSectionTagFormat(storyRange);

            foreach (Amp1Section sec in sections)
            {
                addTitleAndBody(storyRange, sec);
            }

            progressDlg.secPostProcess.Value = 0;
            progressDlg.secPostProcess.Maximum = Math.Max(1, storyRange.XMLNodes.Count + sectionEnums.Count);

            UpdateSectionFormatTagText(storyRange);
            AddSectionAndBodyEnumeration(storyRange, sectionEnums);

            RemoveHiddenCharacters(storyRange);

            // the AMP2 elements take the place of the converted bookmarks
            foreach (Amp1Section sec in sections)
            {
                sec.bookmark.Delete();
            }

            return true;
        }

        /// <summary>
        /// Finds the sections of a story among its bookmarks while the analysis dialog shows. Empty
        /// bookmarks, bookmarks interleaved with another one, bookmarks with the same start and end
        /// as their parent, and a fourth level are counted in Errors and left out.
        /// </summary>
        private ArrayList analyseBookmarks(Microsoft.Office.Interop.Word.Range storyRange)
        {
            ArrayList found = new ArrayList();
            foreach (Word.Bookmark bm in storyRange.Bookmarks)
            {
                if (bm.Start == bm.End)
                {
                    errors++;
                    continue;
                }
                Amp1Section sec = new Amp1Section();
                sec.bookmark = bm;
                sec.range = adjustForFirstLineBreak(bm.Range.Duplicate);
                // a section takes its paragraphs whole
                if (!EndsWithLineBreak(sec.range))
                {
                    Object unit = Word.WdUnits.wdParagraph;
                    Object count = 1;
                    sec.range.MoveEnd(ref unit, ref count);
                }
                string text = sec.range.Text;
                int cr = text.IndexOf('\r');
                sec.title = (cr < 0 ? text : text.Substring(0, cr)).Trim();
                found.Add(sec);
            }
            found.Sort(new SectionOrder());

            checkWait.uiProgressBar1.Value = 0;
            checkWait.uiProgressBar1.Maximum = Math.Max(1, found.Count);
            checkWait.Show();
            checkWait.Update();

            progressDlg.bmProgress.Value = 0;
            progressDlg.bmProgress.Maximum = Math.Max(1, found.Count);

            ArrayList sections = new ArrayList();
            ArrayList parents = new ArrayList();
            foreach (Amp1Section sec in found)
            {
                progressDlg.bmLabel.Text = sec.bookmark.Name;
                if (progressDlg.bmProgress.Value < progressDlg.bmProgress.Maximum)
                    progressDlg.bmProgress.Value += 1;
                if (checkWait.uiProgressBar1.Value < checkWait.uiProgressBar1.Maximum)
                    checkWait.uiProgressBar1.Value += 1;
                progressDlg.Update();
                System.Windows.Forms.Application.DoEvents();

                // leave the sections that end before this one starts
                while (parents.Count > 0 && ((Amp1Section)parents[parents.Count - 1]).range.End <= sec.range.Start)
                    parents.RemoveAt(parents.Count - 1);

                if (parents.Count > 0)
                {
                    Amp1Section parent = (Amp1Section)parents[parents.Count - 1];
                    bool interleaved = sec.range.End > parent.range.End;
                    bool sameAsParent = sec.range.Start == parent.range.Start && sec.range.End == parent.range.End;
                    if (interleaved || sameAsParent || parents.Count == SECTION_LEVELS.Length)
                    {
                        errors++;
                        continue;
                    }
                }

                sec.level = parents.Count + 1;
                sections.Add(sec);
                parents.Add(sec);
            }

            checkWait.Hide();
            return sections;
        }

        /// <summary>
        /// Tags the first paragraph of a section as its TitleFormat and the paragraphs up to its
        /// first child section as its BodyFormat, both without their closing line break.
        /// </summary>
        private void addTitleAndBody(Microsoft.Office.Interop.Word.Range storyRange, Amp1Section sec)
        {
            Microsoft.Office.Interop.Word.Range title = adjustForFirstLineBreak(sec.node.Range.Duplicate);
            int cr = title.Text.IndexOf('\r');
            if (cr >= 0)
                title.End = title.Start + cr;
            while (title.End > title.Start && EndsWithLineBreak(title))
                title.End = title.End - 1;
            addStoryNode(storyRange, WordTools.ELEM_TITLE_FORMAT, title);

            Microsoft.Office.Interop.Word.Range body = sec.node.Range.Duplicate;
            body.Start = title.End + 1;
            if (sec.level < SECTION_LEVELS.Length)
            {
                Microsoft.Office.Interop.Word.XMLNode child = WordTools.GetChild(sec.node, SECTION_LEVELS[sec.level]);
                if (child != null)
                    body.End = child.Range.Start;
            }
            while (body.End > body.Start && EndsWithLineBreak(body))
                body.End = body.End - 1;
            if (body.End > body.Start && body.Text.Trim().Length > 0)
                addStoryNode(storyRange, WordTools.ELEM_BODY_FORMAT, body);
        }

        /// <summary>
        /// Moves the AMP1 settings from the document variables to the attributes of the main
        /// story's AMP node, which also gets the AMP2 version.
        /// </summary>
        private void ConvertGlobalSettings()
        {
            Microsoft.Office.Interop.Word.XMLNode amp = WordTools.GetMainDocumentAmpNode(doc);
            if (amp == null)
                return;

            WordTools.SetAttribute(amp, WordTools.ATTR_VERSION, WordTools.AmpXsdVersion);
            WordTools.SetAttribute(amp, WordTools.ATTR_PLUGIN_VERSION, Assembly.GetExecutingAssembly().GetName().Version.ToString(4));

            foreach (Variable var in doc.Variables)
            {
                if (var.Name == AMP1_VAR_SECTIONORDERING)
                    WordTools.SetAttribute(amp, WordTools.ATTR_SECTION_ORDERING, var.Value.ToLower());
                else if (var.Name == AMP1_VAR_HIDE_TITLE)
                    WordTools.SetAttribute(amp, WordTools.ATTR_HIDETITLE, Convert.ToString(getVariableValueAsBoolean(var)));
                else if (var.Name == AMP1_VAR_HIDE_BODY)
                    WordTools.SetAttribute(amp, WordTools.ATTR_HIDEBODY, Convert.ToString(getVariableValueAsBoolean(var)));
                else if (var.Name == AMP1_VAR_PARA_AS_LINEBREAK)
                    WordTools.SetAttribute(amp, WordTools.ATTR_PARA_AS_LINEBREAK, Convert.ToString(getVariableValueAsBoolean(var)));
            }
        }

        /// <summary>
        /// Removes the AMP1 document variables; the AMP2 ones (mm_...) stay.
        /// </summary>
        private void RemoveVariables()
        {
            ArrayList amp1Vars = new ArrayList();
            foreach (Variable var in doc.Variables)
            {
                if (var.Name.StartsWith(AMP1_VARIABLE_PREFIX))
                    amp1Vars.Add(var);
            }
            foreach (Variable var in amp1Vars)
            {
                var.Delete();
            }
        }
    }
}
