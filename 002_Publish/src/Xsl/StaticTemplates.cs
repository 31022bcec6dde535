/*
 * Builds pieces of an XSLT 2.0 stylesheet as text, for turning CDA clinical documents into
 * WordprocessingML output. Each static method creates a Template, appends the lines of one named
 * template or mm: function, and returns it. The methods share no state and can be called in any
 * order. CdaSectionOrdering loops over the top-level sections and calls output_Sections with a
 * fixed set of parameters. Paragraph, List and Table pass that same set on to
 * output_Sections_Bodies, changing only Type and the position values. The remaining helpers
 * produce list labels, repeated characters or tabs, line breaks, date strings, and filter or title
 * tests.
 */
namespace Publish.Xsl
{
    /// <summary>
    /// Holds only factory methods, and every XSLT string is built the same way each time.
    /// CdaSectionOrdering is the only method that changes its output based on its arguments.
    /// </summary>
    static class StaticTemplates
    {
        /// <summary>
        /// Generates the root template that picks which body sections are written out and numbers
        /// them. The two flags only change the predicate that decides which sections are kept, and
        /// the four flag combinations give three different rules. A section is never kept when its
        /// own code is 9001.
        /// </summary>
        internal static Template CdaSectionOrdering(bool requiresBody, bool requiresTitle)
        {
            Template template = new Template("CdaSectionOrdering");

            // Matches and calls the template by the same name, so the stylesheet can apply it or
            // call it directly.
            template.AppendLine("<xsl:template name=\"CdaSectionOrdering\" match=\"cda:ClinicalDocument\">");

            // Both strings start empty, so with one flag set only that condition is added to the
            // section predicate.
            string BodyRequirement = "";
            string TitleRequirement = "";

            // Body means visible text: a cda:content text node inside the section's own cda:text,
            // or inside any child component whose section code is not 9001. Content whose
            // styleCode contains the whole token HIDDEN or BOOKMARK is skipped. Padding with
            // spaces and upper-casing makes the test work per token: "Bold hidden" becomes " BOLD
            // HIDDEN " and matches, but "Hiddenish" does not.
            if( requiresBody)
            {
                BodyRequirement = " and (string-length(string-join(cda:text//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0 or " +
                    "string-length(string-join(cda:component[not(cda:section/cda:code/@code='9001')]//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0)";
            }
            // When both flags are true, the two " and (...)" pieces are joined, so a section needs
            // both visible body text and a non-blank title.
            if (requiresTitle)
            {
                // The comparison is written as &gt; because it ends up inside an XML attribute in
                // the generated stylesheet.
                TitleRequirement = " and (string-length(normalize-space(cda:title)) &gt; 0)";
            }
            // With neither flag set, the two strings are built so they join into " and ((body) or
            // (title))". A section is then kept if it has either visible text or a title. The
            // opening double parenthesis in the body string is closed by the trailing extra
            // parenthesis in the title string, so these two strings must be changed together.
            if (!requiresBody && !requiresTitle)
            {
                BodyRequirement = " and ((string-length(string-join(cda:text//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0 or " +
                    "string-length(string-join(cda:component[not(cda:section/cda:code/@code='9001')]//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0)";
                TitleRequirement = " or (string-length(normalize-space(cda:title)) &gt; 0))";
            }


            // The predicate filters sections before the loop runs, so position() and last() below
            // count only the kept sections. A dropped section uses up no number.
            template.AppendLine("<xsl:for-each select=\"./cda:ClinicalDocument/cda:component/cda:structuredBody/cda:component/cda:section[not(cda:code/@code='9001') " + BodyRequirement+ TitleRequirement +  "]\">");
            template.AppendLine("<xsl:call-template name=\"output_Sections\">");
            template.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            // A blank or missing title becomes the string '0'; any other title is
            // whitespace-normalised and upper-cased. For example, " Allergies  list " becomes
            // "ALLERGIES LIST". FilterCode on the next line uses the same rule for the code
            // attribute.
            template.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"if (string(normalize-space(./cda:title/text())) = '') then ('0') else (upper-case(normalize-space(./cda:title/text())))\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"if (string(./cda:code/@code) = '') then ('0') else (upper-case(./cda:code/@code))\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"0\"/>");
            template.AppendLine("<xsl:with-param name=\"Filterless\" select=\"true()\"/>");
            // The index is "Filterless." followed by the section's position among the kept
            // sections. For example, the third kept section gets "Filterless.3".
            template.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"concat('Filterless', '.', string(position()))\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"position()\"/>");
            // Is true only for the last kept section, so a section that the predicate drops never
            // counts as last.
            template.AppendLine("<xsl:with-param name=\"LastSection\" select=\"position() = last()\"/>");
            template.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"false()\"/>");
            template.AppendLine("</xsl:call-template>");
            template.AppendLine("</xsl:for-each>");
            template.AppendLine("</xsl:template>");

            return template;
        }
        /// <summary>
        /// Generates the template for cda:paragraph. It declares the full parameter set and passes
        /// every value through unchanged, except Context and Type.
        /// </summary>
        internal static Template Paragraph()
        {
            Template template = new Template("Paragraph");

            template.AppendLine("<xsl:template name=\"Paragraph\" match=\"cda:paragraph\">");
            template.AppendLine("<xsl:param name=\"Context\" />");
            template.AppendLine("<xsl:param name=\"FilterTitle\" />");
            template.AppendLine("<xsl:param name=\"FilterCode\" />");
            template.AppendLine("<xsl:param name=\"SectionDepth\" />");
            template.AppendLine("<xsl:param name=\"Type\" />");
            template.AppendLine("<xsl:param name=\"ListDepth\" />");
            template.AppendLine("<xsl:param name=\"trNum\" />");
            template.AppendLine("<xsl:param name=\"tdNum\" />	");
            template.AppendLine("<xsl:param name=\"Filterless\" />	");
            template.AppendLine("<xsl:param name=\"Format\" />	");
            template.AppendLine("<xsl:param name=\"SectionIndex\" />	");
            template.AppendLine("<xsl:param name=\"SectionPosition\" />	");
            template.AppendLine("<xsl:param name=\"LastSection\" />	");
            template.AppendLine("<xsl:param name=\"ParentLastSection\" />	");
            template.AppendLine("<xsl:call-template name=\"output_Sections_Bodies\">");
            // The context becomes the paragraph's cda:content children, so the body template gets
            // the content elements and not the paragraph itself. This step does no hidden or
            // bookmark filtering.
            template.AppendLine("<xsl:with-param name=\"Context\" select=\"./cda:content\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"$FilterTitle\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"$FilterCode\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            template.AppendLine("<xsl:with-param name=\"Type\" select=\"'paragraph'\"/>");
            template.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            template.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
            template.AppendLine("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
            template.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            template.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            template.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            template.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            template.AppendLine("</xsl:call-template>");
            template.AppendLine("</xsl:template>");

            return template;
        }
        /// <summary>
        /// Generates the template for cda:list. It calls the body template once for each item that
        /// has visible content, one list level deeper.
        /// </summary>
        internal static Template List()
        {
            Template template = new Template("List");

            template.AppendLine("<xsl:template name=\"List\" match=\"cda:list\">");
            template.AppendLine("<xsl:param name=\"Context\" />");
            template.AppendLine("<xsl:param name=\"FilterTitle\" />");
            template.AppendLine("<xsl:param name=\"FilterCode\" />");
            template.AppendLine("<xsl:param name=\"SectionDepth\" />");
            template.AppendLine("<xsl:param name=\"Type\" />");
            template.AppendLine("<xsl:param name=\"ListDepth\" />");
            template.AppendLine("<xsl:param name=\"trNum\" />");
            template.AppendLine("<xsl:param name=\"tdNum\" />	");
            template.AppendLine("<xsl:param name=\"Filterless\" />	");
            template.AppendLine("<xsl:param name=\"Format\" />	");
            template.AppendLine("<xsl:param name=\"SectionIndex\" />	");
            template.AppendLine("<xsl:param name=\"SectionPosition\" />	");
            template.AppendLine("<xsl:param name=\"LastSection\" />	");
            template.AppendLine("<xsl:param name=\"ParentLastSection\" />	");
            // Items with no visible text are dropped before the loop runs, using the same HIDDEN
            // and BOOKMARK token test as section ordering. As a result, an all-hidden item takes
            // no number.
            template.AppendLine("<xsl:for-each select=\"./cda:item[string-length(string-join(.//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))]/text(),''))>0]\">");
            template.AppendLine("<xsl:call-template name=\"output_Sections_Bodies\">");
            template.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"$FilterTitle\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"$FilterCode\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            template.AppendLine("<xsl:with-param name=\"Type\" select=\"'list'\"/>");
            // Nesting is counted here: a list inside a list item that reaches this template again
            // receives a ListDepth that is one higher.
            template.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth+1\"/>");
            template.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trNum\"/>");
            template.AppendLine("<xsl:with-param name=\"tdNum\" select=\"$tdNum\"/>");
            template.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            template.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            template.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            template.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            // position() counts among the kept items only. For example, in a four-item list whose
            // second item is hidden, the remaining items get 1, 2 and 3.
            template.AppendLine("<xsl:with-param name=\"ListItemIndex\" select=\"position()\"/>");
            // last() gives the number of kept items, such as 3 in that example, not a true or
            // false value. This differs from LastSection, which is passed as a comparison.
            template.AppendLine("<xsl:with-param name=\"ListItemLast\" select=\"last()\"/>");
            template.AppendLine("</xsl:call-template>");
            template.AppendLine("</xsl:for-each>");
            template.AppendLine("</xsl:template>");

            return template;
        }
        /// <summary>
        /// Generates the template for cda:table. It calls the body template once for every cell,
        /// along with its row and column position.
        /// </summary>
        internal static Template Table()
        {
            Template template = new Template("Table");

            template.AppendLine("<xsl:template name=\"Table\" match=\"cda:table\">");
            template.AppendLine("<xsl:param name=\"Context\" />");
            template.AppendLine("<xsl:param name=\"FilterTitle\" />");
            template.AppendLine("<xsl:param name=\"FilterCode\" />");
            template.AppendLine("<xsl:param name=\"SectionDepth\" />");
            template.AppendLine("<xsl:param name=\"Type\" />");
            template.AppendLine("<xsl:param name=\"ListDepth\" />");
            template.AppendLine("<xsl:param name=\"trNum\" />");
            template.AppendLine("<xsl:param name=\"tdNum\" />	");
            template.AppendLine("<xsl:param name=\"Filterless\" />	");
            template.AppendLine("<xsl:param name=\"Format\" />	");
            template.AppendLine("<xsl:param name=\"SectionIndex\" />	");
            template.AppendLine("<xsl:param name=\"SectionPosition\" />	");
            template.AppendLine("<xsl:param name=\"LastSection\" />	");
            template.AppendLine("<xsl:param name=\"ParentLastSection\" />	");

            // Rows are taken from both thead and tbody children and counted as one run in document
            // order. The elements are matched by local name, so this step does not depend on their
            // namespace prefix.
            template.AppendLine("<xsl:for-each select=\"(./*[local-name()='tbody' or local-name()='thead']/cda:tr)\">");
            // The row position and last-row flag are stored before the inner loop starts. Inside
            // the cell loop, position() and last() refer to cells instead of rows.
            template.AppendLine("<xsl:variable name=\"trCur\" select=\"position()\"/>");
            template.AppendLine("<xsl:variable name=\"trEnd\" select=\"position()=last()\"/>");
            // Both td and th cells are included. tdNum restarts at 1 for every row, while trNum
            // keeps counting across thead and tbody.
            template.AppendLine("<xsl:for-each select=\"(./*[local-name() = 'td' or local-name() = 'th'])\">");
            template.AppendLine("<xsl:call-template name=\"output_Sections_Bodies\">");
            template.AppendLine("<xsl:with-param name=\"Context\" select=\".\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterTitle\" select=\"$FilterTitle\"/>");
            template.AppendLine("<xsl:with-param name=\"FilterCode\" select=\"$FilterCode\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionDepth\" select=\"$SectionDepth\"/>");
            template.AppendLine("<xsl:with-param name=\"Type\" select=\"'table'\"/>");
            template.AppendLine("<xsl:with-param name=\"ListDepth\" select=\"$ListDepth\"/>");
            template.AppendLine("<xsl:with-param name=\"trNum\" select=\"$trCur\"/>");
            template.AppendLine("<xsl:with-param name=\"tdNum\" select=\"position()\"/>");
            // trLast and tdLast are passed only here. The paragraph and list templates pass
            // neither one.
            template.AppendLine("<xsl:with-param name=\"trLast\" select=\"$trEnd\"/>");
            template.AppendLine("<xsl:with-param name=\"tdLast\" select=\"position()=last()\"/>");
            template.AppendLine("<xsl:with-param name=\"Filterless\" select=\"$Filterless\"/>");
            template.AppendLine("<xsl:with-param name=\"Format\" select=\"$Format\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionIndex\" select=\"$SectionIndex\"/>");
            template.AppendLine("<xsl:with-param name=\"SectionPosition\" select=\"$SectionPosition\"/>");
            template.AppendLine("<xsl:with-param name=\"LastSection\" select=\"$LastSection\"/>");
            template.AppendLine("<xsl:with-param name=\"ParentLastSection\" select=\"$ParentLastSection\"/>");
            template.AppendLine("</xsl:call-template>");
            template.AppendLine("</xsl:for-each>");
            template.AppendLine("</xsl:for-each>");
            template.AppendLine("</xsl:template>");

            return template;
        }
        /// <summary>
        /// Generates mm:TestForSectionMatch, which checks one level of a filter path against a
        /// section's title and code. Each string parameter holds levels separated by the literal
        /// "-MMT-".
        /// </summary>
        internal static Template TestForSectionMatch()
        {
            Template template = new Template("TestForSectionMatch");

            template.AppendLine("<xsl:function name=\"mm:TestForSectionMatch\">");
            template.AppendLine("<xsl:param name=\"filterTitles\"/>");
            template.AppendLine("<xsl:param name=\"filterCodes\"/>");
            template.AppendLine("<xsl:param name=\"test\"/>");
            template.AppendLine("<xsl:param name=\"testDepth\"/>");
            // tokenize splits the string and [$testDepth] picks one level, counting from 1.
            // string() turns a missing token into ''. For example, filterTitles "A-MMT-B" at depth
            // 2 gives "B", and at depth 3 it gives ''.
            template.AppendLine("<xsl:variable name=\"titleToken\" select=\"string(tokenize($filterTitles, '-MMT-')[$testDepth])\"/>");
            template.AppendLine("<xsl:variable name=\"codeToken\" select=\"string(tokenize($filterCodes, '-MMT-')[$testDepth])\"/>");
            template.AppendLine("<xsl:variable name=\"testToken\" select=\"string(tokenize($test, '-MMT-')[$testDepth])\"/>");

            template.AppendLine("<xsl:choose>");
            // An empty test token matches anything. This covers a blank level and a depth deeper
            // than the test string has levels.
            template.AppendLine("<xsl:when test=\"$testToken=''\">");
            template.AppendLine("<xsl:sequence select=\"true()\"/>");
            template.AppendLine("</xsl:when>");
            // Otherwise the test token has to equal the title token or the code token exactly at
            // the same depth; letter case is not changed here.
            template.AppendLine("<xsl:when test=\"$testToken=$titleToken\">");
            template.AppendLine("<xsl:sequence select=\"true()\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$testToken=$codeToken\">");
            template.AppendLine("<xsl:sequence select=\"true()\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:otherwise>");
            template.AppendLine("<xsl:sequence select=\"false()\"/>");
            template.AppendLine("</xsl:otherwise>");
            template.AppendLine("</xsl:choose>");

            template.AppendLine("</xsl:function>");

            return template;
        }
        /// <summary>
        /// Generates the outputText template, which writes text and turns its line breaks into Word
        /// breaks.
        /// </summary>
        internal static Template OutputText()
        {
            Template template = new Template("OutputText");

            template.AppendLine("<xsl:template name=\"outputText\">");
            template.AppendLine("<xsl:param name=\"text\"/>");

            // The entities are decoded when the generated stylesheet is parsed, so the regex
            // splits on a line feed, the literal text "<br/>" or the literal text "<br>".
            template.AppendLine("<xsl:variable name=\"split\" select=\"tokenize($text, '(&#xA;)|(&lt;br/&gt;)|(&lt;br&gt;)')\"/>");
            template.AppendLine("<xsl:for-each select=\"$split\">");
            template.AppendLine("<xsl:if test=\"not(position()=1)\">");
            // Before every piece except the first, the template closes the current text element,
            // writes a break and opens a new text element that keeps spaces. For example,
            // "a<br/>b" becomes a</w:t><w:br/><w:t xml:space="preserve">b. This only forms valid
            // markup if the caller has already opened a w:t element.
            template.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[</w:t><w:br/><w:t xml:space=\"preserve\">]]></xsl:text>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("<xsl:value-of select=\".\"/>");
            template.AppendLine("</xsl:for-each>");
            template.AppendLine("</xsl:template>");

            return template;
        }
        /// <summary>
        /// Generates mm:outputListItem, which turns a positive item number into a letter or
        /// roman-numeral label. A Type with no matching branch, or an Index below 1, produces no
        /// output.
        /// </summary>
        internal static Template OutputListItem()
        {
            Template template = new Template("OutputListItem");

            template.AppendLine("<xsl:function name=\"mm:outputListItem\">");
            template.AppendLine("<xsl:param name=\"Index\"/>");
            template.AppendLine("<xsl:param name=\"Type\"/>");
            template.AppendLine("<xsl:choose>");

            template.AppendLine("<xsl:when test=\"$Type = 'letter'\">");
            // Worked case: Index 3 gives C. Index 28 gives count 2 and letter 2, so B is written
            // and then the function recurses with 2, giving BB. The letter position is taken from
            // (Index - 1) mod 26 plus 1, as substring is 1-based.
            template.AppendLine("<xsl:variable name=\"count\" select=\"floor(($Index - 1) div 26) +1\"/>");
            template.AppendLine("<xsl:variable name=\"letter\" select=\"(($Index - 1) mod 26) + 1\"/>");
            template.AppendLine("<xsl:value-of select=\"substring('ABCDEFGHIJKLMNOPQRSTUVWXYZ', $letter, 1)\"/>");
            template.AppendLine("<xsl:if test=\"$count &gt; 1\">");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 26, 'letter')\"/>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("</xsl:when>");

            // Matches the upper-case letter branch, using a lower-case alphabet.
            template.AppendLine("<xsl:when test=\"$Type = 'letterSmall'\">");
            template.AppendLine("<xsl:variable name=\"count\" select=\"floor(($Index - 1) div 26) +1\"/>");
            template.AppendLine("<xsl:variable name=\"letter\" select=\"(($Index - 1) mod 26) + 1\"/>");
            template.AppendLine("<xsl:value-of select=\"substring('abcdefghijklmnopqrstuvwxyz', $letter, 1)\"/>");
            template.AppendLine("<xsl:if test=\"$count &gt; 1\">");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 26, 'letterSmall')\"/>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("</xsl:when>");

            // Builds the numeral greedily, from the largest value down, and never uses subtractive
            // pairs. For example, 4 gives IIII, 9 gives VIIII and 14 gives XIIII. Each step
            // recurses with what is left, and the chain stops when the remainder is 0, because
            // then no branch matches.
            template.AppendLine("<xsl:when test=\"$Type = 'roman'\">");
            template.AppendLine("<xsl:choose>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 1000\">");
            template.AppendLine("<xsl:value-of select=\"'M'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 1000, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 500\">");
            template.AppendLine("<xsl:value-of select=\"'D'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 500, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 100\">");
            template.AppendLine("<xsl:value-of select=\"'C'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 100, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 50\">");
            template.AppendLine("<xsl:value-of select=\"'L'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 50, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 10\">");
            template.AppendLine("<xsl:value-of select=\"'X'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 10, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 5\">");
            template.AppendLine("<xsl:value-of select=\"'V'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 5, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 1\">");
            template.AppendLine("<xsl:value-of select=\"'I'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 1, 'roman')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("</xsl:choose>");
            template.AppendLine("</xsl:when>");

            // Follows the same greedy steps as the roman branch, using lower-case letters.
            template.AppendLine("<xsl:when test=\"$Type = 'romanSmall'\">");
            template.AppendLine("<xsl:choose>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 1000\">");
            template.AppendLine("<xsl:value-of select=\"'m'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 1000, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 500\">");
            template.AppendLine("<xsl:value-of select=\"'d'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 500, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 100\">");
            template.AppendLine("<xsl:value-of select=\"'c'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 100, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 50\">");
            template.AppendLine("<xsl:value-of select=\"'l'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 50, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 10\">");
            template.AppendLine("<xsl:value-of select=\"'x'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 10, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 5\">");
            template.AppendLine("<xsl:value-of select=\"'v'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 5, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("<xsl:when test=\"$Index &gt;= 1\">");
            template.AppendLine("<xsl:value-of select=\"'i'\"/>");
            template.AppendLine("<xsl:value-of select=\"mm:outputListItem($Index - 1, 'romanSmall')\"/>");
            template.AppendLine("</xsl:when>");
            template.AppendLine("</xsl:choose>");
            template.AppendLine("</xsl:when>");


            template.AppendLine("</xsl:choose>");
            template.AppendLine("</xsl:function>");

            return template;
        }
        /// <summary>
        /// Generates mm:repeatChar, which joins char with itself amount times through recursion.
        /// For example, '-' with amount 3 gives "---".
        /// </summary>
        internal static Template RepeatChar()
        {
            Template template = new Template("RepeatChar");

            template.AppendLine("<xsl:function name=\"mm:repeatChar\">");
            template.AppendLine("<xsl:param name=\"char\"/>");
            template.AppendLine("<xsl:param name=\"amount\"/>");
            // [1] uses only the first item when amount is a sequence. An amount of 0 or less ends
            // the recursion and adds nothing.
            template.AppendLine("<xsl:if test=\"$amount[1] > 0\">");
            template.AppendLine("<xsl:value-of select=\"concat( $char , mm:repeatChar($char, $amount[1] - 1) )\"/>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("</xsl:function>");

            return template;
        }
        /// <summary>
        /// Generates the repeatTab template, which writes one tab element per unit of amount by
        /// calling itself with amount minus 1.
        /// </summary>
        internal static Template RepeatTab()
        {
            Template template = new Template("repeatTab");

            template.AppendLine("<xsl:template name=\"repeatTab\">");
            template.AppendLine("<xsl:param name=\"amount\"/>");
            template.AppendLine("<xsl:if test=\"$amount[1] > 0\">");
            // The tab is written as raw markup with escaping turned off, so it becomes a real
            // element in the output and not text. This requires an open run at the point where the
            // template is called.
            template.AppendLine("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:tab/>]]></xsl:text>");
            template.AppendLine("<xsl:call-template name=\"repeatTab\">");
            template.AppendLine("<xsl:with-param name=\"amount\" select=\"$amount[1] - 1\"/>");
            template.AppendLine("</xsl:call-template>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("</xsl:template>");

            return template;
        }

        /// <summary>
        /// Generates mm:cdaToDateTime, which expands a compact CDA timestamp into
        /// year-month-dayThh:mm:ss form.
        /// </summary>
        internal static Template CdaToDateTime()
        {
            Template template = new Template("CdaToDateTime");

            template.AppendLine("<xsl:function name=\"mm:cdaToDateTime\">");
            template.AppendLine("<xsl:param name=\"cdaDate\"/>");
            // Fields are read by position: characters 1–4 are the year, 5–6 the month, 7–8 the
            // day, 9–10 the hour, 11–12 the minutes and 13–14 the seconds. A year of 0000 becomes
            // 0001, and a month or day of 00 becomes 01. An empty value gives 0001-01-01T00:00:00.
            // A value of exactly four characters gives that year with -01-01T00:00:00. A value of
            // eight characters or fewer gets time 00:00:00, and a value of twelve characters or
            // fewer gets seconds 00. Hour and minute are copied as they are.
            template.AppendLine("<xsl:value-of select=\"if (string-length($cdaDate) &gt; 0) then (concat(if (substring($cdaDate,1,4)='0000') then ('0001') else (substring($cdaDate,1,4)) , if (string-length($cdaDate) &gt; 4) then (concat('-' , if (substring($cdaDate,5,2)='00') then ('01') else (substring($cdaDate,5,2)), '-' , if (substring($cdaDate,7,2)='00') then ('01')else substring($cdaDate,7,2), 'T' , if (string-length($cdaDate) &gt; 8) then (concat(substring($cdaDate,9,2) , ':' , substring($cdaDate,11,2) , ':' , if (string-length($cdaDate) &gt; 12) then (substring($cdaDate,13,2)) else ('00'))) else ('00:00:00'))) else ('-01-01T00:00:00'))) else ('0001-01-01T00:00:00')\"/>");
            template.AppendLine("</xsl:function>");

            return template;
        }

        /// <summary>
        /// Generates mm:GetSiblings, which collects a run of sections by recursion, starting from
        /// the first node in Context.
        /// </summary>
        internal static Template GetSiblings()
        {
            Template template = new Template("GetSiblings");

            template.AppendLine("<xsl:function name=\"mm:GetSiblings\">");
            template.AppendLine("<xsl:param name=\"Root\"/>");
            template.AppendLine("<xsl:param name=\"Context\"/>");
            template.AppendLine("<xsl:param name=\"First\"/>");
            // Recursion ends on an empty sequence. This happens when a section's parent has no
            // following sibling holding a cda:section.
            template.AppendLine("<xsl:if test=\"count($Context)>0\">");
            template.AppendLine("<xsl:if test=\"$First or not(mm:TestForSectionMatch($Root, $Context[1]))\">");
            // Returns the current section, followed by whatever the recursive call returns for the
            // sections under its parent's following siblings. First is true only on the outer
            // call, so the starting section is always included, and later sections are added only
            // while the match test is false.
            template.AppendLine("<xsl:sequence select=\"$Context[1], mm:GetSiblings($Root, $Context[1]/../following-sibling::*/cda:section, false())\"/>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("</xsl:if>");
            template.AppendLine("</xsl:function>");

            return template;
        }

        /// <summary>
        /// Generates mm:GetTitle, which returns the title as given unless it is empty or contains
        /// only whitespace.
        /// </summary>
        internal static Template GetTitle()
        {
            Template template = new Template("GetTitle");

            template.AppendLine("<xsl:function name=\"mm:GetTitle\">");
            template.AppendLine("<xsl:param name=\"title\"/>");
            template.AppendLine("<xsl:choose>");
            // An empty branch returns nothing for a blank title, so callers get an empty result
            // and not whitespace. Non-blank titles are returned without normalising their spaces.
            template.AppendLine("<xsl:when test=\"normalize-space($title) = ''\"/>");
            template.AppendLine("<xsl:otherwise>");
            template.AppendLine("<xsl:value-of select=\"$title\"/>");
            template.AppendLine("</xsl:otherwise>");
            template.AppendLine("</xsl:choose>");
            template.AppendLine("</xsl:function>");

            return template;
        }
    }
}
