/*
 * Generates XSLT 2.0 fragments, as strings, that render a table of cda:tr rows holding td or th
 * cells as a monospaced plain-text table, with each output line written as its own
 * WordprocessingML paragraph. GetDynamicTemplates builds a pair of named templates for each filter
 * from a column configuration string and a border style. GetStaticTemplates builds the mm:
 * functions those templates call. At transform time the table template draws a top border and
 * passes each row to mm:buildOutput, which sizes each cell with mm:calculateMaxWidth and splits
 * its text into numbered lines with mm:wrapCell; the recursive outputLine template then prints
 * those lines, with a separator between rows and a bottom border at the end. The static fields
 * _startPara and _startRow are rewritten with a font and size on each GetDynamicTemplates call,
 * and the builders it calls afterwards copy their current values into the generated text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Publish.Xsl
{
    /// <summary>
    /// Each builder returns XSLT markup as one string. The WordprocessingML pieces are wrapped in
    /// CDATA inside xsl:text with disable-output-escaping, so the transform writes them out as tags
    /// rather than as escaped text.
    /// </summary>
    static class PlainTextTables
    {
        /// <summary>
        /// Used only as a parsed column setting. OutputLine turns each value into the name LEFT,
        /// CENTER or RIGHT, which the generated template compares against, so the numeric values
        /// play no part.
        /// </summary>
        internal enum Align { LEFT = 0, CENTER = 1, RIGHT = 2 };
        /// <summary>
        /// Chosen from the type string in GetDynamicTemplates. BORDERLESS and WORD take the same
        /// path in every builder here: no border lines, no vertical characters and a borderWidth of
        /// 0.
        /// </summary>
        internal enum TableType { SPACES = 0, ASCII = 1, FANCY = 2, BORDERLESS = 3, WORD = 4 };

        /// <summary>
        /// Opens a paragraph with no spacing after it, so the stacked text lines of one table sit
        /// together. ^FONT^ and ^SIZE^ are placeholders that GetDynamicTemplates swaps in, and the
        /// size goes into both w:sz and w:szCs.
        /// </summary>
        private static String _startPara = "<w:p><w:pPr><w:spacing w:after=\"0\" w:line=\"240\" w:lineRule=\"auto\"/><w:rPr><w:rFonts w:ascii=\"^FONT^\" w:hAnsi=\"^FONT^\" w:cs=\"^FONT^\"/><w:sz w:val=\"^SIZE^\"/><w:szCs w:val=\"^SIZE^\"/></w:rPr></w:pPr>";
        /// <summary>
        /// Opens a run and its w:rPr but leaves w:rPr open. This lets OutputLine insert w:b, w:i or
        /// w:u for a styled piece of text before _startText closes the properties.
        /// </summary>
        private static String _startRow = "<w:r><w:rPr><w:rFonts w:ascii=\"^FONT^\" w:hAnsi=\"^FONT^\" w:cs=\"^FONT^\"/><w:sz w:val=\"^SIZE^\"/><w:szCs w:val=\"^SIZE^\"/>";
        /// <summary>
        /// Closes the run properties and opens the text element. xml:space="preserve" keeps leading
        /// and trailing spaces in the run, and the padding and alignment depend on those spaces.
        /// </summary>
        private static String _startText = "</w:rPr><w:t xml:space=\"preserve\">";
        /// <summary>
        /// Ends a text run. It is paired with a preceding _startRow and _startText each time, while
        /// _endPara is added only after the last piece of a line.
        /// </summary>
        private static String _endRow = "</w:t></w:r>";
        private static String _endPara = "</w:p>";
        // A cell's column: one past the columns its earlier cells span, capped at the last configured column.
        private static String _cellPos = "<xsl:variable name=\"pos\" select=\"min((1 + sum(for $c in preceding-sibling::*[local-name() = 'td' or local-name() = 'th'] return (if (number($c/@colspan) &gt; 0) then number($c/@colspan) else 1)), count($padding/item)))\"/>";

        /// <summary>
        /// Box-drawing characters for FANCY: double lines on the outer edge and single lines
        /// inside, as in the sample table drawn in PlainTextTableStart.
        /// </summary>
        private static Char FANCY_VERTICAL = '║';
        private static Char FANCY_HORIZONTAL = '═';
        private static Char FANCY_VERTICAL_CENTER = '│';
        private static Char FANCY_HORIZONTAL_CENTER = '─';

        private static Char FANCY_LOWER_LEFT = '╚';
        private static Char FANCY_UPPER_LEFT = '╔';
        private static Char FANCY_UPPER_RIGHT = '╗';
        private static Char FANCY_LOWER_RIGHT = '╝';

        private static Char FANCY_LEFT_CROSS = '╟';
        private static Char FANCY_RIGHT_CROSS = '╢';
        private static Char FANCY_UPPER_CROSS = '╤';
        private static Char FANCY_LOWER_CROSS = '╧';
        private static Char FANCY_CENTER_CROSS = '┼';
        private static Char FANCY_CENTER_T = '┬';
        private static Char FANCY_CENTER_T_INVERSE = '┴';

        /// <summary>
        /// ASCII style. Unlike FANCY, it uses '|' for the lower corners and the side crosses, and
        /// '+' for every crossing inside a border line.
        /// </summary>
        private static Char ASCII_VERTICAL = '|';
        private static Char ASCII_HORIZONTAL = '-';
        private static Char ASCII_VERTICAL_CENTER = '|';
        private static Char ASCII_HORIZONTAL_CENTER = '-';

        /// <summary>
        /// Because the upper corners are spaces, the top line starts and ends blank, while the
        /// bottom line closes with '|' at both ends.
        /// </summary>
        private static Char ASCII_LOWER_LEFT = '|';
        private static Char ASCII_UPPER_LEFT = ' ';
        private static Char ASCII_UPPER_RIGHT = ' ';
        private static Char ASCII_LOWER_RIGHT = '|';

        private static Char ASCII_LEFT_CROSS = '|';
        private static Char ASCII_RIGHT_CROSS = '|';
        private static Char ASCII_UPPER_CROSS = '+';
        private static Char ASCII_LOWER_CROSS = '+';
        private static Char ASCII_CENTER_CROSS = '+';
        private static Char ASCII_CENTER_T = '+';
        private static Char ASCII_CENTER_T_INVERSE = '+';

        /// <summary>
        /// SPACES draws every border with blanks but still sets borderWidth to 1, so its columns
        /// land at the same offsets as in the ASCII and FANCY styles.
        /// </summary>
        private static Char SPACES_VERTICAL = ' ';
        private static Char SPACES_HORIZONTAL = ' ';
        private static Char SPACES_VERTICAL_CENTER = ' ';
        private static Char SPACES_HORIZONTAL_CENTER = ' ';

        private static Char SPACES_LOWER_LEFT = ' ';
        private static Char SPACES_UPPER_LEFT = ' ';
        private static Char SPACES_UPPER_RIGHT = ' ';
        private static Char SPACES_LOWER_RIGHT = ' ';

        private static Char SPACES_LEFT_CROSS = ' ';
        private static Char SPACES_RIGHT_CROSS = ' ';
        private static Char SPACES_UPPER_CROSS = ' ';
        private static Char SPACES_LOWER_CROSS = ' ';
        private static Char SPACES_CENTER_CROSS = ' ';
        private static Char SPACES_CENTER_T = ' ';
        private static Char SPACES_CENTER_T_INVERSE = ' ';

        /// <summary>
        /// Builds the template pair for one table setup. PlainTextTable_{filter} draws the whole
        /// table, and outputLine_{filter} prints one text line of a row. The filter string is used
        /// unchanged as the name suffix, which makes the call inside PlainTextTableStart find its
        /// partner; two setups with the same filter produce templates with the same names. type and
        /// configuration must not be null, since Equals and Split are called on them.
        /// </summary>
        internal static Template GetDynamicTemplates(Output output, string filter, string type, string configuration, Template section)
        {
            // Both fields are reset to the placeholder form on every call. After one substitution
            // the placeholders are gone, so a second Replace on the old value would keep the
            // previous call's font and size.
            _startPara = "<w:p><w:pPr><w:spacing w:after=\"0\" w:line=\"240\" w:lineRule=\"auto\"/><w:rPr><w:rFonts w:ascii=\"^FONT^\" w:hAnsi=\"^FONT^\" w:cs=\"^FONT^\"/><w:sz w:val=\"^SIZE^\"/><w:szCs w:val=\"^SIZE^\"/></w:rPr></w:pPr>";
            _startRow = "<w:r><w:rPr><w:rFonts w:ascii=\"^FONT^\" w:hAnsi=\"^FONT^\" w:cs=\"^FONT^\"/><w:sz w:val=\"^SIZE^\"/><w:szCs w:val=\"^SIZE^\"/>";
            // The section's settings apply only when section is non-null and
            // UseLocalPlainTextSettings is set; otherwise the output's font and size are used.
            if (section != null && section.UseLocalPlainTextSettings)
            {
                _startPara = _startPara.Replace("^FONT^", section.PlainTextTableFont);
                _startPara = _startPara.Replace("^SIZE^", section.PlainTextTableSize);
                _startRow = _startRow.Replace("^FONT^", section.PlainTextTableFont);
                _startRow = _startRow.Replace("^SIZE^", section.PlainTextTableSize);
            }
            else
            {
                _startPara = _startPara.Replace("^FONT^", output.PlainTextTableFont);
                _startPara = _startPara.Replace("^SIZE^", output.PlainTextTableSize);
                _startRow = _startRow.Replace("^FONT^", output.PlainTextTableFont);
                _startRow = _startRow.Replace("^SIZE^", output.PlainTextTableSize);
            }
            // The match is exact and case-sensitive: "space" gives SPACES, "127" gives ASCII,
            // "fancy" gives FANCY and "borderless" gives BORDERLESS. Any other value, "Fancy"
            // included, falls through to WORD.
            TableType tableType;
            if (type.Equals("space"))
            {
                tableType = TableType.SPACES;
            }
            else if (type.Equals("127"))
            {
                tableType = TableType.ASCII;
            }
            else if (type.Equals("fancy"))
            {
                tableType = TableType.FANCY;
            }
            else if (type.Equals("borderless"))
            {
                tableType = TableType.BORDERLESS;
            }
            else
            {
                tableType = TableType.WORD;
            }

            // Yields one TableRow per configured column. Their count fixes how many items the
            // generated maxWidths, padding and alignment lists hold.
            List<TableRow> rows = ParseConfig(configuration);
            Template result = new Template("PlainTextTables_" + filter);
            // Must run after the font and size substitution above, because both builders copy the
            // current values of _startPara and _startRow into the text they return.
            result.AppendLine(PlainTextTableStart(filter, tableType, rows));
            result.AppendLine(OutputLine(filter, tableType, rows));
            return result;
        }

        /// <summary>
        /// Builds the mm: functions shared by every generated table template. None of them reads
        /// the font fields or the table type, so one copy serves all filters. The per-filter
        /// templates call mm:buildOutput, mm:calculateMaxWidth and mm:isColumnMerged;
        /// mm:buildOutput in turn calls mm:wrapCell, which calls mm:shrinkToLastSpace.
        /// </summary>
        internal static Template GetStaticTemplates()
        {
            Template result = new Template("StaticPlainTextTables");
            result.AppendLine(BuildOutput());
            result.AppendLine(WrapCell());
            result.AppendLine(ShrinkToLastSpace());
            result.AppendLine(CalculateMaxWidth());
            result.AppendLine(IsColumnMerged());
            return result;
        }

        /// <summary>
        /// Emits the PlainTextTable_{filter} template. It runs with the element holding thead and
        /// tbody as its context, and takes rows only from those two children, in document order. It
        /// declares the column lists and border characters, draws the top border from the first
        /// row, prints each row through outputLine_{filter} with separators between rows, and draws
        /// the bottom border from the last row.
        /// </summary>
        private static String PlainTextTableStart(string filter, TableType type, List<TableRow> rows)
        {
            StringBuilder result = new StringBuilder();

            //We will start the entire block with a header listing all the pertinent data to help render this table

            //start with the table block
            result.Append("<xsl:template name=\"PlainTextTable_" + filter + "\">");

            //then the variable list
            result.Append("<xsl:variable name=\"maxWidths\">"); //start the list
            // maxWidths holds each column's text width, which is the configured width minus the
            // padding on both sides. A column configured as 12;L;1 gets the item 10.
            for (int i = 0; i < rows.Count; i++)
            {
                result.Append("<item>");
                result.Append(Convert.ToString(rows[i].Width - (rows[i].Padding * 2))); //we are going to remove the actual padding for now for clearity
                result.Append("</item>");
            }
            result.Append("</xsl:variable>"); //close the list

            // padding keeps each column's padding as configured, in the same order, so item n of
            // both lists refers to the same column.
            result.Append("<xsl:variable name=\"padding\">");
            for (int i = 0; i < rows.Count; i++)
            {
                result.Append("<item>");
                result.Append(Convert.ToString(rows[i].Padding));
                result.Append("</item>");
            }
            result.Append("</xsl:variable>");

            // fancy border
            //
            //╔═══════════╤═══════╤═══════╗
            //║ Composers │ Works │ Years ║
            //╟───────────┼───────┼───────╢
            //║ Gershwin  │ Lots  │ 37    ║
            //║ Joplin    │ Rags  │ 31    ║
            //║ Bach      │ 1,080 │ 65    ║
            //╟───────────┼───────┼───────╢
            //║ Total     │ 1,186 │ 133   ║
            //╚═══════════╧═══════╧═══════╝

            if (type == TableType.ASCII)
            {
                // Each border character becomes a variable holding a one-character string literal,
                // so the shared generated code can draw any style by name.
                result.Append("<xsl:variable name=\"TopBottomBar\" select=\"'" + ASCII_HORIZONTAL + "'\"/>");
                result.Append("<xsl:variable name=\"CenterBar\" select=\"'" + ASCII_HORIZONTAL_CENTER + "'\"/>");
                result.Append("<xsl:variable name=\"UpperLeftCorner\" select=\"'" + ASCII_UPPER_LEFT + "'\"/>");
                result.Append("<xsl:variable name=\"LowerLeftCorner\" select=\"'" + ASCII_LOWER_LEFT + "'\"/>");
                result.Append("<xsl:variable name=\"UpperRightCorner\" select=\"'" + ASCII_UPPER_RIGHT + "'\"/>");
                result.Append("<xsl:variable name=\"LowerRightCorner\" select=\"'" + ASCII_LOWER_RIGHT + "'\"/>");
                result.Append("<xsl:variable name=\"BottomCross\" select=\"'" + ASCII_LOWER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"TopCross\" select=\"'" + ASCII_UPPER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"LeftCross\" select=\"'" + ASCII_LEFT_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"RightCross\" select=\"'" + ASCII_RIGHT_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"CenterCross\" select=\"'" + ASCII_CENTER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"CenterT\" select=\"'" + ASCII_CENTER_T + "'\"/>");
                result.Append("<xsl:variable name=\"CenterTInverse\" select=\"'" + ASCII_CENTER_T_INVERSE + "'\"/>");
                // borderWidth is the width of one vertical border character. mm:calculateMaxWidth
                // adds it once for each column boundary that a spanning cell covers.
                result.Append("<xsl:variable name=\"borderWidth\" select=\"1\"/>");
            }
            else if (type == TableType.FANCY)
            {
                result.Append("<xsl:variable name=\"TopBottomBar\" select=\"'" + FANCY_HORIZONTAL + "'\"/>");
                result.Append("<xsl:variable name=\"CenterBar\" select=\"'" + FANCY_HORIZONTAL_CENTER + "'\"/>");
                result.Append("<xsl:variable name=\"UpperLeftCorner\" select=\"'" + FANCY_UPPER_LEFT + "'\"/>");
                result.Append("<xsl:variable name=\"LowerLeftCorner\" select=\"'" + FANCY_LOWER_LEFT + "'\"/>");
                result.Append("<xsl:variable name=\"UpperRightCorner\" select=\"'" + FANCY_UPPER_RIGHT + "'\"/>");
                result.Append("<xsl:variable name=\"LowerRightCorner\" select=\"'" + FANCY_LOWER_RIGHT + "'\"/>");
                result.Append("<xsl:variable name=\"BottomCross\" select=\"'" + FANCY_LOWER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"TopCross\" select=\"'" + FANCY_UPPER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"LeftCross\" select=\"'" + FANCY_LEFT_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"RightCross\" select=\"'" + FANCY_RIGHT_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"CenterCross\" select=\"'" + FANCY_CENTER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"CenterT\" select=\"'" + FANCY_CENTER_T + "'\"/>");
                result.Append("<xsl:variable name=\"CenterTInverse\" select=\"'" + FANCY_CENTER_T_INVERSE + "'\"/>");
                result.Append("<xsl:variable name=\"borderWidth\" select=\"1\"/>");
            }
            else if (type == TableType.SPACES)
            {
                result.Append("<xsl:variable name=\"TopBottomBar\" select=\"'" + SPACES_HORIZONTAL + "'\"/>");
                result.Append("<xsl:variable name=\"CenterBar\" select=\"'" + SPACES_HORIZONTAL_CENTER + "'\"/>");
                result.Append("<xsl:variable name=\"UpperLeftCorner\" select=\"'" + SPACES_UPPER_LEFT + "'\"/>");
                result.Append("<xsl:variable name=\"LowerLeftCorner\" select=\"'" + SPACES_LOWER_LEFT + "'\"/>");
                result.Append("<xsl:variable name=\"UpperRightCorner\" select=\"'" + SPACES_UPPER_RIGHT + "'\"/>");
                result.Append("<xsl:variable name=\"LowerRightCorner\" select=\"'" + SPACES_LOWER_RIGHT + "'\"/>");
                result.Append("<xsl:variable name=\"BottomCross\" select=\"'" + SPACES_LOWER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"TopCross\" select=\"'" + SPACES_UPPER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"LeftCross\" select=\"'" + SPACES_LEFT_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"RightCross\" select=\"'" + SPACES_RIGHT_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"CenterCross\" select=\"'" + SPACES_CENTER_CROSS + "'\"/>");
                result.Append("<xsl:variable name=\"CenterT\" select=\"'" + SPACES_CENTER_T + "'\"/>");
                result.Append("<xsl:variable name=\"CenterTInverse\" select=\"'" + SPACES_CENTER_T_INVERSE + "'\"/>");
                result.Append("<xsl:variable name=\"borderWidth\" select=\"1\"/>");
            }
            else
            {
                // The styles without edges get empty corner and cross strings and no TopBottomBar
                // or CenterBar variable. The code that reads those two variables is emitted only
                // for the bordered styles below.
                result.Append("<xsl:variable name=\"UpperLeftCorner\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"LowerLeftCorner\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"UpperRightCorner\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"LowerRightCorner\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"BottomCross\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"TopCross\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"LeftCross\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"RightCross\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"CenterCross\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"CenterT\" select=\"''\"/>");
                result.Append("<xsl:variable name=\"CenterTInverse\" select=\"''\"/>");
                // With borderWidth 0, a spanning cell's width is just the column widths and
                // paddings it covers, because no vertical character is printed between columns.
                result.Append("<xsl:variable name=\"borderWidth\" select=\"0\"/>");
            }

            //plus the outside header begins

            if (type != TableType.BORDERLESS && type != TableType.WORD)
            {
                // The top border is a single paragraph. It is opened here, filled with bars and
                // crosses by the loop, and closed after the loop with _endRow and _endPara.
                result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startPara + _startRow + _startText + "]]></xsl:text>");
                result.Append("<xsl:value-of select=\"$UpperLeftCorner\"/>");
                //We need to know the widest row we are going to need to render, and it's column span
                //consider: currentMaxWidth(cell width) + padding + padding + border width * max(1, colspan - 1)
                result.Append("<xsl:for-each select=\"((./*[local-name()='tbody' or local-name()='thead']/cda:tr)[1]/*[local-name() = 'td' or local-name() = 'th'])\">"); //check each column
                // Gives this first-row cell's configured column, counting the spans of earlier
                // cells. That column supplies the cell's width and padding.
                result.Append(_cellPos);
                result.Append("<xsl:variable name=\"colSpan\">");
                result.Append("<xsl:choose>");
                result.Append("<xsl:when test=\"number(./@colspan) &gt; 0\">");
                result.Append("<xsl:value-of select=\"number(./@colspan)\"/>");
                result.Append("</xsl:when>");
                result.Append("<xsl:otherwise>");
                result.Append("<xsl:value-of select=\"1\"/>");
                result.Append("</xsl:otherwise>");
                result.Append("</xsl:choose>");
                result.Append("</xsl:variable>");
                // This is the text width of the cell across all the columns it spans, including
                // their padding and borders. The count passed to mm:repeatChar then adds this
                // cell's own padding on both sides.
                result.Append("<xsl:variable name=\"currentMaxWidth\" select=\"mm:calculateMaxWidth($maxWidths, $padding, $borderWidth, $pos, $colSpan, 0)\"/>"); //current width of this cell
                result.Append("<xsl:value-of select=\"mm:repeatChar($TopBottomBar, $currentMaxWidth + ($padding/item[$pos] * 2))\"/>"); //output the correct number of characters
                // A TopCross goes only between neighbouring cells, so the corner characters frame
                // the line without a cross beside them.
                result.Append("<xsl:if test=\"not( position() = last() )\">"); //output the desired seperator
                result.Append("<xsl:value-of select=\"$TopCross\"/>");
                result.Append("</xsl:if>");
                result.Append("</xsl:for-each>");
                result.Append("<xsl:value-of select=\"$UpperRightCorner\"/>");
                result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + _endPara + "]]></xsl:text>");
            }
            //ending of tags and such are handled by the output line template in order to help handle the configuration based
	   	    //spacing

            //now we need to go to each table and process it fully
            result.Append("<xsl:variable name=\"allTRs\" select=\"./*[local-name()='tbody' or local-name()='thead']/cda:tr\"/>");
            // Handles each row in one pass: its cells are wrapped into lines, the lines are
            // printed, and then a separator follows unless this is the last row.
            result.Append("<xsl:for-each select=\"$allTRs\">");

            // These are kept in variables because position() and last() refer to a different
            // sequence inside the nested for-each that draws the separator.
            result.Append("<xsl:variable name=\"rowPos\" select=\"position()\"/>");
            result.Append("<xsl:variable name=\"rowLast\" select=\"last()\"/>");

            //now we need to build the output for this row currently
            //this will tell us how many lines to output per row
            result.Append("<xsl:variable name=\"cellLines\" select=\"mm:buildOutput(. , $maxWidths, $padding, $borderWidth)\"/>");
            //now to find the row height
            result.Append("<xsl:variable name=\"rowHeight\" select=\" max($cellLines/cell/txt/@line)\"/>");
            result.Append("<xsl:call-template name=\"outputLine_" + filter + "\">");
            result.Append("<xsl:with-param name=\"cellLines\" select=\"$cellLines\"/>");
            result.Append("<xsl:with-param name=\"rowHeight\" select=\"$rowHeight\"/>");
            result.Append("<xsl:with-param name=\"padding\" select=\"$padding\"/>");
            result.Append("<xsl:with-param name=\"currentLine\" select=\"1\"/>");
            result.Append("</xsl:call-template>");

            //output the boarder markup
            result.Append("<xsl:if test=\"not( $rowPos = $rowLast )\">");

            // The separator itself is drawn only for bordered styles. The test that skips it after
            // the last row is emitted for every style, so BORDERLESS and WORD get an empty xsl:if.
            if (type != TableType.BORDERLESS && type != TableType.WORD)
            {
                result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startPara + _startRow + _startText + "]]></xsl:text>");
                result.Append("<xsl:value-of select=\"$LeftCross\"/>");
                //only place where we need cols described is the bottom
                result.Append("<xsl:variable name=\"rowContext\" select=\".\"/>");
                // The separator follows the cells of the first row that has the most cda:td
                // children, so it has one bar per column even when the current row merges cells.
                // th cells are not counted when choosing that row.
                result.Append("<xsl:for-each select=\"(($allTRs[count(cda:td) = max($allTRs/count(cda:td))])[1]/*[local-name() = 'td' or local-name() = 'th'])\">");
                // The cell position is capped at the number of configured columns, so extra cells
                // reuse the last column's width and padding.
                result.Append("<xsl:variable name=\"pos\" select=\"if (position() &gt; count($padding/item)) then (count($padding/item)) else (position())\"/>");
                result.Append("<xsl:variable name=\"col\" select=\"position()\"/>"); //which column are we dealing with
                result.Append("<xsl:variable name=\"colSpan\">");
                result.Append("<xsl:choose>");
                //there are times in a cda document when there are not as many columns in an existing row context than another
                result.Append("<xsl:when test=\"count(($rowContext/*[local-name() = 'td' or local-name() = 'th'])[position()]) = 0\">");
                result.Append("<xsl:value-of select=\"0\"/>");
                result.Append("</xsl:when>");
                result.Append("<xsl:when test=\"number(($rowContext/*[local-name() = 'td' or local-name() = 'th'])[position()]/@colspan) &gt; 0\">");
                result.Append("<xsl:value-of select=\"number(($rowContext/*[local-name() = 'td' or local-name() = 'th'])[position()]/@colspan)\"/>");
                result.Append("</xsl:when>");
                result.Append("<xsl:otherwise>");
                result.Append("<xsl:value-of select=\"1\"/>");
                result.Append("</xsl:otherwise>");
                result.Append("</xsl:choose>");
                result.Append("</xsl:variable>");
                result.Append("<xsl:variable name=\"currentMaxWidth\" select=\"$maxWidths/item[$pos]\"/>");//we don't need to do the colspan stuff since we use all the columns available during this row
                // Each bar covers that column's text width plus its padding on both sides. For a
                // width item of 10 with padding 1, mm:repeatChar gets the count 12.
                result.Append("<xsl:value-of select=\"mm:repeatChar($CenterBar, $currentMaxWidth + ($padding/item[$pos] * 2) )\"/>");
                result.Append("<xsl:if test=\"not( position() = last() )\">"); //output the desired seperator
                // Both checks ask whether the cell covering column col has a colspan above 1. One
                // looks at this row and the other at the element that follows it.
                result.Append("<xsl:variable name=\"followingMerged\" select=\"mm:isColumnMerged(($rowContext/following-sibling::*)[1], $col, 1, 1)\"/>"); //is the next row sharing the same space as this one?
                result.Append("<xsl:variable name=\"meMerged\" select=\"mm:isColumnMerged($rowContext, $col, 1, 1)\"/>");
                // Picks the junction after column col. CenterBar is used when both rows are merged
                // there, CenterTInverse when only the next row is, CenterT when only this row is,
                // and CenterCross when neither is. In the ASCII style all three junction
                // characters are '+'.
                result.Append("<xsl:choose>");
                result.Append("<xsl:when test=\"$followingMerged = true() and $meMerged = true()\">");
                result.Append("<xsl:value-of select=\"$CenterBar\"/>"); //both merged
                result.Append("</xsl:when>");
                result.Append("<xsl:when test=\"$followingMerged = true() and $meMerged = false()\">");
                result.Append("<xsl:value-of select=\"$CenterTInverse\"/>"); //only next row is merged
                result.Append("</xsl:when>");
                result.Append("<xsl:when test=\"$followingMerged = false() and $meMerged = true()\">");
                result.Append("<xsl:value-of select=\"$CenterT\"/>"); //only this row is merged
                result.Append("</xsl:when>");
                result.Append("<xsl:otherwise>");
                result.Append("<xsl:value-of select=\"$CenterCross\"/>"); //neither merged
                result.Append("</xsl:otherwise>");
                result.Append("</xsl:choose>");
                result.Append("</xsl:if>");
                result.Append("</xsl:for-each>");
                result.Append("<xsl:value-of select=\"$RightCross\"/>");
                result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + _endPara + "]]></xsl:text>");
            }
            // Closes the not-last-row test, so no separator follows the final row and the bottom
            // border comes straight after its last line.
            result.Append("</xsl:if>"); //end if last row

            result.Append("</xsl:for-each>");

            // Built the same way as the top border, but from the last row, using LowerLeftCorner,
            // BottomCross and LowerRightCorner. If the first and last rows merge different cells,
            // the two border lines place their crosses at different points.
            if (type != TableType.BORDERLESS && type != TableType.WORD)
            {
                result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startPara + _startRow + _startText + "]]></xsl:text>");
                result.Append("<xsl:value-of select=\"$LowerLeftCorner\"/>");
                //We need to know the widest row we are going to need to render, and it's column span
                //consider: currentMaxWidth(cell width) + padding + padding + border width * max(1, colspan - 1)
                result.Append("<xsl:for-each select=\"((./*[local-name()='tbody' or local-name()='thead']/cda:tr)[last()]/*[local-name() = 'td' or local-name() = 'th'])\">"); //check each column
                result.Append(_cellPos);
                result.Append("<xsl:variable name=\"colSpan\">");
                result.Append("<xsl:choose>");
                result.Append("<xsl:when test=\"number(./@colspan) &gt; 0\">");
                result.Append("<xsl:value-of select=\"number(./@colspan)\"/>");
                result.Append("</xsl:when>");
                result.Append("<xsl:otherwise>");
                result.Append("<xsl:value-of select=\"1\"/>");
                result.Append("</xsl:otherwise>");
                result.Append("</xsl:choose>");
                result.Append("</xsl:variable>");
                // Uses the same width calculation as the top border, so a spanning cell in the
                // last row gets one long bar with no cross inside it.
                result.Append("<xsl:variable name=\"currentMaxWidth\" select=\"mm:calculateMaxWidth($maxWidths, $padding, $borderWidth, $pos, $colSpan, 0)\"/>"); //current width of this cell
                result.Append("<xsl:value-of select=\"mm:repeatChar($TopBottomBar, $currentMaxWidth + ($padding/item[$pos] * 2))\"/>"); //output the correct number of characters
                result.Append("<xsl:if test=\"not( position() = last() )\">"); //output the desired seperator
                result.Append("<xsl:value-of select=\"$BottomCross\"/>");
                result.Append("</xsl:if>");
                result.Append("</xsl:for-each>");
                result.Append("<xsl:value-of select=\"$LowerRightCorner\"/>");
                result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + _endPara + "]]></xsl:text>");
            }
            result.Append("</xsl:template>");
            return result.ToString();
        }

        /// <summary>
        /// Emits mm:calculateMaxWidth, which returns the text width of a cell that starts at
        /// columnPosition and spans colSpan columns. It moves one column to the right per call. For
        /// each spanned column it adds the width, both paddings and one borderWidth; for the final
        /// column it adds only the width. cumulativeMaxWidth carries the running total, and callers
        /// pass 0.
        /// </summary>
        private static String CalculateMaxWidth()
        {
            StringBuilder result = new StringBuilder();

            result.Append("<xsl:function name=\"mm:calculateMaxWidth\">");
            result.Append("<xsl:param name=\"maxWidths\"/>");
            result.Append("<xsl:param name=\"padding\"/>");
            result.Append("<xsl:param name=\"borderWidth\"/>");
            result.Append("<xsl:param name=\"columnPosition\"/>"); //current column working with
            result.Append("<xsl:param name=\"colSpan\"/>"); //number of columns we need to work with starting at columnPosition
            result.Append("<xsl:param name=\"cumulativeMaxWidth\"/>"); //current char count out of all the widths so far

            result.Append("<xsl:variable name=\"currentColWidth\">");
            result.Append("<xsl:choose>");
            // Columns past the configured list reuse the last item, so a cell beyond the
            // configuration, or a span that runs off the end, still gets a width.
            result.Append("<xsl:when test=\"$columnPosition &gt; count($maxWidths/item)\">");
            result.Append("<xsl:value-of select=\"$maxWidths/item[last()]\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<xsl:value-of select=\"$maxWidths/item[$columnPosition]\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:variable>");

            result.Append("<xsl:variable name=\"currentColPadding\">");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"$columnPosition &gt; count($padding/item)\">");
            result.Append("<xsl:value-of select=\"$padding/item[last()]\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<xsl:value-of select=\"$padding/item[$columnPosition]\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:variable>");

            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"$colSpan = 1\">"); //finished
            result.Append("<xsl:value-of select=\"$cumulativeMaxWidth + $currentColWidth\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>"); //next col
            // Worked example with maxWidths 18, 8, 6, padding 1 for each column, borderWidth 1,
            // columnPosition 1 and colSpan 2. The first call recurses with 0 + 18 + 2 + 1 = 21,
            // and the second call adds 8 and returns 29. Adding the cell's own padding gives 31,
            // the same as padded column 1 (20), plus one border, plus padded column 2 (10).
            result.Append("<xsl:value-of select=\"mm:calculateMaxWidth($maxWidths, $padding, $borderWidth, $columnPosition + 1, $colSpan -1, $cumulativeMaxWidth + $currentColWidth + ($currentColPadding * 2) + $borderWidth)\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");

            result.Append("</xsl:function>");
            return result.ToString();
        }

        /// <summary>
        /// Emits outputLine_{filter}, which prints one text line of a row as a paragraph and then
        /// calls itself for the next line number. For each cell it writes a border and left
        /// padding, the alignment spaces before the text, the text pieces that mm:wrapCell put on
        /// this line, the alignment spaces after, and right padding. The last cell also adds the
        /// right border and closes the paragraph. The alignment list is fixed from the
        /// configuration when the template is generated.
        /// </summary>
        private static String OutputLine(string filter, TableType type, List<TableRow> rows)
        {
            StringBuilder result = new StringBuilder();

            //currentLine refers to which output line we're on for this row
            result.Append("<xsl:template name=\"outputLine_" + filter + "\">");
            result.Append("<xsl:param name=\"cellLines\"/>");
            result.Append("<xsl:param name=\"rowHeight\"/>");
            result.Append("<xsl:param name=\"padding\"/>");
            result.Append("<xsl:param name=\"currentLine\"/>");
            // Holds one LEFT, CENTER or RIGHT item per configured column, indexed by each cell's
            // pos attribute.
            result.Append("<xsl:variable name=\"alignment\">");
            for (int j = 0; j < rows.Count; j++)
            {
                result.Append("<item>");
                if (rows[j].Alignment == Align.LEFT)
                {
                    result.Append("LEFT");
                }
                else if (rows[j].Alignment == Align.CENTER)
                {
                    result.Append("CENTER");
                }
                else if (rows[j].Alignment == Align.RIGHT)
                {
                    result.Append("RIGHT");
                }
                result.Append("</item>");
            }
            result.Append("</xsl:variable>");
            // Iterates the cell elements built by mm:buildOutput in row order. position() gives
            // the cell's place in the row, while @pos gives the configured column it uses.
            result.Append("<xsl:for-each select=\"$cellLines/cell\">"); // col
            result.Append("<xsl:variable name=\"col\" select=\"position()\"/>"); //which column are we dealing with
            result.Append("<xsl:variable name=\"pos\" select=\"number(./@pos)\"/>");
            result.Append("<xsl:variable name=\"currentMaxWidth\" select=\"./@width\"/>");
            // The total length of all text pieces this cell has on the current line; several
            // styled content pieces can share one line. If the cell has no text on this line, the
            // value is 0 and the alignment spaces make up the whole width.
            result.Append("<xsl:variable name=\"currentLineLength\" select=\"sum($cellLines/cell[$col]/txt[@line=$currentLine]/string-length(@text))\"/>");
            result.Append("<xsl:choose>");
            // The first cell opens the line's paragraph; every other cell continues it with new
            // runs.
            result.Append("<xsl:when test=\"$col = 1\"> <!-- output left border and padding -->");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startPara + _startRow + _startText);
            // Only the bordered styles append a vertical character here. For BORDERLESS and WORD
            // the run holds just the text start.
            if (type == TableType.ASCII)
            {
                result.Append(ASCII_VERTICAL);
            }
            else if (type == TableType.FANCY)
            {
                result.Append(FANCY_VERTICAL);
            }
            else if (type == TableType.SPACES)
            {
                result.Append(SPACES_VERTICAL);
            }
            result.Append("]]></xsl:text>");
            // Writes the left padding of the cell's configured column as spaces after the border
            // character.
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $padding/item[$pos])\"/>"); //padding
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + "]]></xsl:text>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise> <!-- output center borders and padding -->");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startRow + _startText);
            if (type == TableType.ASCII)
            {
                result.Append(ASCII_VERTICAL_CENTER);
            }
            else if (type == TableType.FANCY)
            {
                result.Append(FANCY_VERTICAL_CENTER);
            }
            else if (type == TableType.SPACES)
            {
                result.Append(SPACES_VERTICAL_CENTER);
            }
            result.Append("]]></xsl:text>");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $padding/item[$pos])\"/>"); //padding
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + "]]></xsl:text>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");

            //pad left
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startRow + "]]></xsl:text>");
            // Adds the leading alignment spaces: none for LEFT, half the free space rounded up for
            // CENTER, and all of it for RIGHT.
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startText + "]]></xsl:text>");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"$alignment/item[$pos] = 'LEFT'\"/> <!-- do nothing since left align has no pre text -->");
            result.Append("<xsl:when test=\"$alignment/item[$pos] = 'CENTER'\"> <!-- only do the first half of the center alignment -->");
            // Worked example: a width of 10 and a 3-character line leave 7 free. CENTER puts
            // ceiling(7 div 2) = 4 spaces before the text and floor(7 div 2) = 3 after, so the
            // cell totals 10.
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', ceiling(($currentMaxWidth - $currentLineLength) div 2))\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:when test=\"$alignment/item[$pos] = 'RIGHT'\">");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $currentMaxWidth - $currentLineLength)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<!-- check the last defined column as a default for when there are extra columns in cda -->");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"$alignment/item[count($alignment/item)] = 'LEFT'\"/> <!-- do nothing since left align has no pre text -->");
            result.Append("<xsl:when test=\"$alignment/item[count($alignment/item)] = 'CENTER'\"> <!-- only do the first half of the center alignment -->");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', ceiling(($currentMaxWidth - $currentLineLength) div 2))\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:when test=\"$alignment/item[count($alignment/item)] = 'RIGHT'\">");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $currentMaxWidth - $currentLineLength)\"/>");
            result.Append("</xsl:when>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + "]]></xsl:text>");

            //Output content for this column now
            result.Append("<xsl:variable name=\"tdContext\" select=\".\"/>");
            // Each piece becomes a separate run, so one line can mix the styles of different
            // content elements.
            result.Append("<xsl:for-each select=\"./txt[@line = $currentLine]\">");

            // Empty pieces produce no run at all.
            result.Append("<xsl:if test=\"string-length(./@text) &gt; 0\">"); //Don't output row's that don't have content
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startRow + "]]></xsl:text>");
            // styleCode is upper-cased and padded with spaces so that whole tokens match
            // regardless of case or position. "bold italic" becomes " BOLD ITALIC ", which
            // contains both " BOLD " and " ITALIC ", but a token such as "bolder" matches neither.
            result.Append("<xsl:variable name=\"styleCode\" select=\"concat(' ', upper-case(./@styleCode), ' ')\"/>");
            // These elements land inside the w:rPr that _startRow left open, before _startText
            // closes it.
            result.Append("<xsl:if test=\"contains($styleCode, ' BOLD ')\">");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:b/>]]></xsl:text>");
            result.Append("</xsl:if>");
            result.Append("<xsl:if test=\"contains($styleCode, ' ITALIC ')\">");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:i/>]]></xsl:text>");
            result.Append("</xsl:if>");
            result.Append("<xsl:if test=\"contains($styleCode, ' UNDERLINE ')\">");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[<w:u w:val=\"single\"/>]]></xsl:text>");
            result.Append("</xsl:if>");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startText + "]]></xsl:text>");
            result.Append("<xsl:value-of select=\"./@text\"/>");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + "]]></xsl:text>");
            result.Append("</xsl:if>");
            result.Append("</xsl:for-each>");

            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startRow + "]]></xsl:text>");
            // Adds the trailing alignment spaces: all of the free space for LEFT, the rounded-down
            // half for CENTER, and none for RIGHT. Leading plus trailing spaces come to the width
            // minus the text length.
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startText + "]]></xsl:text>");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"$alignment/item[$pos] = 'LEFT'\">");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $currentMaxWidth - $currentLineLength)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:when test=\"$alignment/item[$pos] = 'CENTER'\"> <!-- only do the last half of the center alignment -->");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', floor(($currentMaxWidth - $currentLineLength) div 2))\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:when test=\"$alignment/item[$pos] = 'RIGHT'\"/> <!-- do nothing since right align has no post text -->");
            result.Append("<xsl:otherwise>");
            result.Append("<!-- check the last defined column as a default for when there are extra columns in cda -->");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"$alignment/item[count($alignment/item)] = 'LEFT'\">");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $currentMaxWidth - $currentLineLength)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:when test=\"$alignment/item[count($alignment/item)] = 'CENTER'\"> <!-- only do the last half of the center alignment -->");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', floor(($currentMaxWidth - $currentLineLength) div 2))\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:when test=\"$alignment/item[count($alignment/item)] = 'RIGHT'\"/> <!-- do nothing since right align has no post text -->");
            result.Append("</xsl:choose>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + "]]></xsl:text>");

            //out pad right
            result.Append("<xsl:choose>");
            // $col = last() marks the final cell of the row. Only there are the right border and
            // the paragraph end written, so each call of this template produces one paragraph.
            result.Append("<xsl:when test=\"$col = last()\">");
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startRow + _startText + "]]></xsl:text>");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $padding/item[$pos])\"/>"); //padding
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[");
            if (type == TableType.ASCII)
            {
                result.Append(ASCII_VERTICAL);
            }
            else if (type == TableType.FANCY)
            {
                result.Append(FANCY_VERTICAL);
            }
            else if (type == TableType.SPACES)
            {
                result.Append(SPACES_VERTICAL);
            }
            result.Append(_endRow + _endPara + "]]></xsl:text>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            // The other cells end with right padding only; the next cell's run begins with the
            // inner vertical character.
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _startRow + _startText + "]]></xsl:text>");
            result.Append("<xsl:value-of select=\"mm:repeatChar(' ', $padding/item[$pos])\"/>"); //padding
            result.Append("<xsl:text disable-output-escaping=\"yes\"><![CDATA[" + _endRow + "]]></xsl:text>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:for-each>");

            // Recurses for the next line while currentLine is below rowHeight. A row whose longest
            // cell wraps to 3 lines produces 3 paragraphs.
            result.Append("<xsl:if test=\"$currentLine &lt; $rowHeight\">");
            result.Append("<xsl:call-template name=\"outputLine_" + filter + "\">");
            result.Append("<xsl:with-param name=\"cellLines\" select=\"$cellLines\"/>");
            result.Append("<xsl:with-param name=\"rowHeight\" select=\"$rowHeight\"/>");
            result.Append("<xsl:with-param name=\"padding\" select=\"$padding\"/>");
            result.Append("<xsl:with-param name=\"currentLine\" select=\"$currentLine + 1\"/>");
            result.Append("</xsl:call-template>");
            result.Append("</xsl:if>");
            result.Append("</xsl:template>");
            return result.ToString();
        }

        /// <summary>
        /// Emits mm:buildOutput, which turns one row into an output element holding one cell
        /// element per td or th. Each cell carries its text width, its configured column and its
        /// text broken into txt elements with line numbers. The row template reads the line count
        /// from this structure, and outputLine reads the pieces.
        /// </summary>
        private static String BuildOutput()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<xsl:function name=\"mm:buildOutput\">");
            result.Append("<xsl:param name=\"rowContext\"/>");
            result.Append("<xsl:param name=\"maxWidths\"/>");
            result.Append("<xsl:param name=\"padding\"/>");
            result.Append("<xsl:param name=\"borderWidth\"/>");
            result.Append("<output>");


            // Cells are visited in document order, so _cellPos can count the spans of earlier
            // siblings.
            result.Append("<xsl:for-each select=\"($rowContext/*[local-name() = 'td' or local-name() = 'th'])\">");
            result.Append("<xsl:variable name=\"colSpan\">");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"number(./@colspan) &gt; 0\">");
            result.Append("<xsl:value-of select=\"number(./@colspan)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<xsl:value-of select=\"1\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:variable>");
            // Declared after colSpan but independent of it; both values feed mm:calculateMaxWidth.
            result.Append(_cellPos);
            result.Append("<xsl:variable name=\"currentMaxWidth\" select=\"mm:calculateMaxWidth($maxWidths, $padding, $borderWidth, $pos, $colSpan, 0)\"/>"); //current width of this cell
            result.Append("<xsl:element name=\"cell\">");
            // outputLine uses width for the alignment spaces and pos to look up padding and
            // alignment.
            result.Append("<xsl:attribute name=\"width\" select=\"$currentMaxWidth\"/>");
            result.Append("<xsl:attribute name=\"pos\" select=\"$pos\"/>");
            // Only cda:content descendants supply text, and any whose styleCode holds the token
            // HIDDEN or BOOKMARK, in any case, are left out. Text in a cell outside every
            // cda:content element is not passed on. Wrapping starts at the first node with nothing
            // consumed, an empty line and line number 1.
            result.Append("<xsl:copy-of select=\"mm:wrapCell( .//cda:content[not(contains(upper-case(concat(' ', @styleCode, ' ')), ' HIDDEN ') or contains(upper-case(concat(' ', @styleCode, ' ')), ' BOOKMARK '))] , 1, $currentMaxWidth, 0, '', 1 )\"/>");
            result.Append("</xsl:element>");
            result.Append("</xsl:for-each>");


            result.Append("</output>");
            result.Append("</xsl:function>");
            return result.ToString();

        }

        /// <summary>
        /// Emits mm:wrapCell, which walks the content nodes recursively and splits their text into
        /// txt elements so that no line's pieces add up to more than maxWidth. Each call handles
        /// the rest of one node. If it fits, the call places it whole on the current line;
        /// otherwise it cuts the text at a space or with a hyphen and continues with the same node
        /// on the next line. Each txt records the line number, the node index and the node's
        /// styleCode.
        /// </summary>
        private static String WrapCell()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<xsl:function name=\"mm:wrapCell\">");
            //this function goes through each piece of content and figures out where to wrap each text portion of content so that each line is the right size
            result.Append("<xsl:param name=\"contentNodes\"/><!-- the content nodes we're tryign to output -->");
            result.Append("<xsl:param name=\"currentContentPosition\"/><!-- The content element that we're on in this recursive method -->");
            result.Append("<xsl:param name=\"maxWidth\"/>");
            result.Append("<xsl:param name=\"currentContentTextConsume\"/>");
            result.Append("<xsl:param name=\"currentLineText\"/>"); // What the line currently says
            result.Append("<xsl:param name=\"currentLineNum\"/>"); //What line number we are on
            result.Append("<!-- The amount of text that has already been accounted for -->");

            // The part of the current node not yet placed: everything after its first
            // currentContentTextConsume characters.
            result.Append("<xsl:variable name=\"currentContentValue\" select=\"substring($contentNodes[$currentContentPosition], $currentContentTextConsume+1, string-length($contentNodes[$currentContentPosition]) - $currentContentTextConsume)\"/>");
            // The length the line would reach if all that remains of this node went onto it.
            // currentLineText is always shorter than maxWidth on entry, because it grows only in
            // the branch where the total stays below maxWidth and is reset to empty otherwise.
            result.Append("<xsl:variable name=\"concatLength\" select=\"(string-length($currentLineText) + string-length($currentContentValue))\"/>");

            result.Append("<xsl:choose>");
            // Ends the recursion by returning nothing. An empty node list also lands here on the
            // first call, giving a cell with no txt at all.
            result.Append("<xsl:when test=\"$currentContentPosition &gt; count($contentNodes)\">");
            result.Append("<!-- went further than we needed -->");
            result.Append("<!-- return what we have -->");
            result.Append("</xsl:when>");
            // The remainder fits with room to spare, so all of it goes on this line. The next node
            // continues on the same line, and currentLineText is extended so its length is
            // counted.
            result.Append("<xsl:when test=\"$concatLength &lt; $maxWidth\">");
            result.Append("<!-- current content fit on same line -->");
            //output text now
            result.Append("<xsl:if test=\"not($currentContentValue = ' ' and $currentContentPosition = count($contentNodes))\">");
            result.Append("<xsl:element name=\"txt\">");
            result.Append("<xsl:attribute name=\"line\" select=\"$currentLineNum\"/>");
            result.Append("<xsl:attribute name=\"contentPos\" select=\"$currentContentPosition\"/>");
            result.Append("<xsl:attribute name=\"styleCode\" select=\"$contentNodes[$currentContentPosition]/@styleCode\"/>");
            result.Append("<xsl:attribute name=\"text\" select=\"$currentContentValue\"/>");
            result.Append("</xsl:element>");
            result.Append("<xsl:copy-of select=\"mm:wrapCell($contentNodes, $currentContentPosition +1, $maxWidth, 0, concat($currentLineText, $currentContentValue), $currentLineNum)\"/>");
            result.Append("</xsl:if>");

            result.Append("</xsl:when>");
            // The remainder fills the line exactly, so the next node starts a new line with an
            // empty currentLineText.
            result.Append("<xsl:when test=\"$concatLength = $maxWidth\">");
            result.Append("<!-- current content filled up the line but did not exceed-->");
            //output text now and new line
            result.Append("<xsl:element name=\"txt\">");
            result.Append("<xsl:attribute name=\"line\" select=\"$currentLineNum\"/>");
            result.Append("<xsl:attribute name=\"contentPos\" select=\"$currentContentPosition\"/>");
            result.Append("<xsl:attribute name=\"styleCode\" select=\"$contentNodes[$currentContentPosition]/@styleCode\"/>");
            result.Append("<xsl:attribute name=\"text\" select=\"$currentContentValue\"/>");
            result.Append("</xsl:element>");
            result.Append("<xsl:copy-of select=\"mm:wrapCell($contentNodes, $currentContentPosition +1, $maxWidth, 0, '', $currentLineNum +1)\"/>");

            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<!-- current content filled up the line and exceeded its length -->");
            // The number of characters left on this line. It is at least 1, because
            // currentLineText is shorter than maxWidth; sub is the part of the remainder that
            // fits.
            result.Append("<xsl:variable name=\"amountConsumed\" select=\"$maxWidth - string-length($currentLineText)\"/>"); //how much space this content node has before it runs past a desired alignment so we don't print it on the new line
            result.Append("<xsl:variable name=\"sub\" select=\"substring($currentContentValue, 1, $amountConsumed)\"/>"); //actual value that we want to render

            result.Append("<!-- find out if we need to hyphenate or not -->");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"substring($currentContentValue, $amountConsumed+1, 1) = ' ' \">");
            result.Append("<!-- check if next char was a space, if so then we don't need to hyphenate -->");
            result.Append("<xsl:element name=\"txt\">");
            result.Append("<xsl:attribute name=\"line\" select=\"$currentLineNum\"/>");
            result.Append("<xsl:attribute name=\"contentPos\" select=\"$currentContentPosition\"/>");
            result.Append("<xsl:attribute name=\"styleCode\" select=\"$contentNodes[$currentContentPosition]/@styleCode\"/>");
            result.Append("<xsl:attribute name=\"text\" select=\"$sub\"/>");
            result.Append("</xsl:element>");
            result.Append("<xsl:copy-of select=\"mm:wrapCell($contentNodes, $currentContentPosition, $maxWidth, $currentContentTextConsume + $amountConsumed +1, '', $currentLineNum +1)\"/>");
            result.Append("</xsl:when>");
            // If sub contains no space, it holds part of a word longer than the room left. Its
            // last character is replaced by '-', so the piece keeps sub's length.
            result.Append("<xsl:when test=\"not( contains($sub, ' ') )\">");
            result.Append("<!-- check if there are no spaces in the amount of text we used. if not then hyphenate -->");
            result.Append("<xsl:element name=\"txt\">");
            result.Append("<xsl:attribute name=\"line\" select=\"$currentLineNum\"/>");
            result.Append("<xsl:attribute name=\"contentPos\" select=\"$currentContentPosition\"/>");
            result.Append("<xsl:attribute name=\"styleCode\" select=\"$contentNodes[$currentContentPosition]/@styleCode\"/>");
            result.Append("<xsl:attribute name=\"text\" select=\"concat(substring($sub, 1, string-length($sub)-1), '-')\"/>"); //consume the current text value in the hyphenated version as well
            result.Append("</xsl:element>");
            result.Append("<xsl:copy-of select=\"mm:wrapCell($contentNodes, $currentContentPosition, $maxWidth, $currentContentTextConsume + $amountConsumed -1, '', $currentLineNum +1)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<!-- need to shrink the substring down to the first space(but remove the space) -->");
            result.Append("<xsl:variable name=\"shrunk\" select=\"mm:shrinkToLastSpace($sub)\"/>");
            result.Append("<xsl:element name=\"txt\">");
            result.Append("<xsl:attribute name=\"line\" select=\"$currentLineNum\"/>");
            result.Append("<xsl:attribute name=\"contentPos\" select=\"$currentContentPosition\"/>");
            result.Append("<xsl:attribute name=\"styleCode\" select=\"$contentNodes[$currentContentPosition]/@styleCode\"/>");
            result.Append("<xsl:attribute name=\"text\" select=\"$shrunk\"/>");
            result.Append("</xsl:element>");
            // Skips the emitted text and the space after it, so the next line starts with the
            // following word.
            result.Append("<xsl:copy-of select=\"mm:wrapCell($contentNodes, $currentContentPosition, $maxWidth, $currentContentTextConsume + string-length($shrunk) +1, '', $currentLineNum +1)\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:function>");
            return result.ToString();
        }

        /// <summary>
        /// Emits mm:isColumnMerged, which reports whether the td or th covering desiredColumn in
        /// rowContext has a colspan above 1. It steps through the cells one call at a time, with
        /// currentColumn as the first column of cell number currentTD; callers start both at 1.
        /// </summary>
        private static String IsColumnMerged()
        {
            StringBuilder result = new StringBuilder();

            result.Append("<xsl:function name=\"mm:isColumnMerged\">");
            result.Append("<xsl:param name=\"rowContext\"/>");
            result.Append("<xsl:param name=\"desiredColumn\"/>");
            result.Append("<xsl:param name=\"currentColumn\"/>");
            result.Append("<xsl:param name=\"currentTD\"/>"); //current td we need to look at
            result.Append("<xsl:variable name=\"additionalColumns\">");
            result.Append("<xsl:choose>");
            // A cell's extra columns are its colspan minus 1. A missing cell, or an absent, zero
            // or non-numeric colspan, counts as 0.
            result.Append("<xsl:when test=\"count($rowContext/*[local-name() = 'td' or local-name() = 'th'][$currentTD]) &gt; 0 and number($rowContext/*[local-name() = 'td' or local-name() = 'th'][$currentTD]/@colspan) &gt; 0\">");
            result.Append("<xsl:value-of select=\"number($rowContext/*[local-name() = 'td' or local-name() = 'th'][$currentTD]/@colspan) -1\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            result.Append("<xsl:value-of select=\"0\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:variable>");

            result.Append("<xsl:choose>");
            // Worked example with cells of colspan 2 and 1. For desiredColumn 1 or 2, the call
            // stops at the first cell, which reaches column 2, and returns true. For desiredColumn
            // 3, it moves on to the second cell at column 3 and returns false.
            result.Append("<xsl:when test=\"($currentColumn + $additionalColumns) &lt; $desiredColumn\">");
            result.Append("<xsl:value-of select=\"mm:isColumnMerged($rowContext, $desiredColumn, $currentColumn + $additionalColumns +1, $currentTD +1)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise>");
            // Past the last cell, each step adds one column with no extra columns, so a column
            // beyond the row's cells gives false. An empty rowContext, when no element follows the
            // row, gives false the same way.
            result.Append("<xsl:value-of select=\"$additionalColumns &gt; 0\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:function>");
            return result.ToString();
        }

        //Because the XML namespace makes it impossible to do this from a builtin XSLT function ( select xpath2:replace(concat($cellData, ' '), '^\s([^\s]+)$', '$1') ), we have to do it programatically
        //A few options exist, but each has its own draws back. having the string copied repeated is terrible for memory(could run into heap space error) and makes it difficult
        //to maintain. Initially we had it copying excessively to remove any trailing whitespaces, but then it would also copy a lot of whitespaces inbetween if userd used multiple spaces for
        //some reason. Using a recursive method will consume ~ one page space per recursive call.
        private static String ShrinkToLastSpace()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<!-- finds the last space and shortens the data so that it includes everything up to (but not including) that space -->");
            // The input must contain a space, as it does at the one place mm:wrapCell calls this
            // function. Each call drops the last character until the string ends with a space,
            // then returns it without that space.
            result.Append("<xsl:function name=\"mm:shrinkToLastSpace\">");
            result.Append("<xsl:param name=\"cellData\"/>");
            result.Append("<xsl:choose>");
            result.Append("<xsl:when test=\"substring($cellData, string-length($cellData)) = ' '  \"> <!-- found it -->");
            result.Append("<xsl:value-of select=\"substring($cellData, 1, string-length($cellData) -1)\"/>");
            result.Append("</xsl:when>");
            result.Append("<xsl:otherwise> <!-- remove a character and look again -->");
            // For "hello wond", successive calls drop d, n, o and w; the call on "hello " then
            // returns "hello".
            result.Append("<xsl:value-of select=\"mm:shrinkToLastSpace(substring($cellData, 1, string-length($cellData) -1))\"/>");
            result.Append("</xsl:otherwise>");
            result.Append("</xsl:choose>");
            result.Append("</xsl:function>");
            return result.ToString();
        }

        //won't need for now as we align cells during the output line, but might need later
        private static String AlignLeft()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<xsl:function name=\"mm:alignLeft\">");
            result.Append("<xsl:param name=\"cellData\"/>");
            result.Append("<xsl:param name=\"currentMaxWidth\"/>");
            result.Append("<xsl:value-of select=\"concat( $cellData , mm:repeatChar(' ', $currentMaxWidth - string-length($cellData)) )\"/>");
            result.Append("</xsl:function>");
            return result.ToString();
        }

        private static String AlignCenter()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<xsl:function name=\"mm:alignCenter\">");
            result.Append("<xsl:param name=\"cellData\"/>");
            result.Append("<xsl:param name=\"currentMaxWidth\"/>");
            result.Append("<xsl:value-of select=\"concat( mm:repeatChar(' ', ceiling(($currentMaxWidth - string-length($cellData)) div 2)) , $cellData , mm:repeatChar(' ', floor(($currentMaxWidth - string-length($cellData)) div 2)) )\"/>");
            result.Append("</xsl:function>");
            return result.ToString();
        }

        private static String AlignRight()
        {
            StringBuilder result = new StringBuilder();
            result.Append("<xsl:function name=\"mm:alignRight\">");
            result.Append("<xsl:param name=\"cellData\"/>");
            result.Append("<xsl:param name=\"currentMaxWidth\"/>");
            result.Append("<xsl:value-of select=\"concat( mm:repeatChar(' ', $currentMaxWidth - string-length($cellData)) , $cellData )\"/>");
            result.Append("</xsl:function>");
            return result.ToString();
        }

        //parse the config into our way of managing the configuration string
        private static List<TableRow> ParseConfig(string configuration)
        {
            // The configuration lists columns separated by '#', each written as
            // width;alignment;padding. For example, "20;L;1#10;R;2" gives two columns: 20 wide,
            // left-aligned with padding 1, and 10 wide, right-aligned with padding 2.
            char colDelim = '#';
            char colConfigDelim = ';';

            List<TableRow> result = new List<TableRow>();
            // An empty string yields one empty column, and a trailing '#' yields an empty last
            // column. Both reach Convert.ToInt16 with an empty string, which throws
            // FormatException.
            string[] cols = configuration.Split(colDelim); //split the configuration string into the columns(colDelim) to keep
            String[] curr;
            TableRow row; //temp row pointer

            foreach (String col in cols)
            {
                // A column with fewer than three parts throws IndexOutOfRangeException on curr[1]
                // or curr[2]. Any parts after the third are ignored.
                curr = (col.Split(colConfigDelim)); //split the current column into its parameters(columns - width, alignment, padding)
                row = new TableRow();
                // Convert.ToInt16 throws FormatException for text that is not an integer and
                // OverflowException for values outside the Int16 range, even though the fields are
                // Int32.
                row.Width = Convert.ToInt16(curr[0]);
                row.Alignment = ParseAlignment(curr[1]);
                row.Padding = Convert.ToInt16(curr[2]);
                result.Add(row);
            }
            return result;
        }

        /// <summary>
        /// Matches "L", "C" or "R" exactly and case-sensitively. Anything else, including "l" or
        /// "Right", yields LEFT.
        /// </summary>
        private static Align ParseAlignment(String align)
        {
            if (align.Equals("L"))
            {
                return Align.LEFT;
            }
            else if (align.Equals("C"))
            {
                return Align.CENTER;
            }
            else if (align.Equals("R"))
            {
                return Align.RIGHT;
            }
            return Align.LEFT;
        }

        /// <summary>
        /// Settings for one configured column. Width holds the configured number unchanged;
        /// PlainTextTableStart subtracts twice the padding when it writes maxWidths.
        /// </summary>
        struct TableRow
        {
            public Int32 Width; //total width of column. We already subtracted away the padding here
            /// <summary>
            /// The number of spaces on each side of a cell's text. The top and bottom border bars
            /// add it on both sides as well.
            /// </summary>
            public Int32 Padding; //currently only applied to horizontal placement.
            public Align Alignment; //alignment of the contents of the cell in column
        }
    }
}
