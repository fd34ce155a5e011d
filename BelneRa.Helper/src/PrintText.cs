/*
 * Builds a fixed-width plain-text printout, such as a receipt, from layout objects and row data,
 * one character per column. generatePrintString joins the sections in a fixed order: headers,
 * subheaders, header rows, the main grid with its heading and footer rows, footer rows, footers,
 * the GST grid with its heading and footer rows, and last footer rows. Headers and subheader lines
 * are placed against paperwidth by setAlignment. Every table-like section goes through
 * printColumns, which wraps each cell with splitToMultiLine and then pads or cuts it to its own
 * column length. Grid rows are read by column name, either from JObject keys or from public
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BelneRa.Helper
{
    public class PrintText
    {
        /// <summary>
        /// Line width in characters for headers and subheader or footer lines. Table sections
        /// ignore it and use the sum of their own column lengths instead.
        /// </summary>
        public int paperwidth { get; set; }
        public ObservableCollection<SingleText> headers { get; set; }
        public List<LineText> subheaders { get; set; }
        public TableText gridheader { get; set; }
        /// <summary>
        /// Enumerated row by row in printGrid. Each row is either a JObject or an object whose
        /// public properties are named like the grid header columns.
        /// </summary>
        public dynamic griddata { get; set; }
        public List<LineText> footers { get; set; }
        public ObservableCollection<TextRow> headerRows { get; set; }
        public ObservableCollection<TextRow> footerRows { get; set; }
        public TableText gstDetailsHeader { get; set; }
        public dynamic gstDetails { get; set; }
        public ObservableCollection<TextRow> LastfooterRows { get; set; }

        /// <summary>
        /// Creates empty collections for the common sections so items can be added to them
        /// directly. griddata, gstDetailsHeader, gstDetails and LastfooterRows stay null, and the
        /// methods that print them return an empty string while they are null.
        /// </summary>
        public PrintText()
        {
            this.headers = new ObservableCollection<SingleText>();
            this.subheaders = new List<LineText>();
            this.gridheader = new TableText();
            this.footers = new List<LineText>();
            this.headerRows = new ObservableCollection<TextRow>();
            this.footerRows = new ObservableCollection<TextRow>();
        }
        public string generatePrintString()
        {
            // The order of concatenation is the top-to-bottom order on paper. Each section ends
            // its own lines with Environment.NewLine, so nothing needs to be inserted between
            // sections.
            string printString = printHeaders() + printSubHeaders() + printHeaderRows() + printGridHeader() + printGrid() + printFooterRows() + printFooters() + printGstGridHeader() + printGstGrid() + printLastFooterRows();
            return printString;
        }
        private string printHeaders()
        {
            string printString = "";
            foreach (SingleText header in headers)
            {
                // The two checks are exclusive, so each header gives either wrapped lines or one
                // line. A single-line header wider than paperwidth is not cut: setAlignment
                // returns it trimmed and unpadded.
                if (header.multiline)
                {
                    // A header no longer than paperwidth comes back as one aligned line.
                    List<string> blocks = splitToMultiLine(header, this.paperwidth, header.alignment);
                    foreach (string block in blocks)
                    {
                        printString = printString + block + Environment.NewLine;
                    }
                }
                if (!header.multiline)
                {
                    string printText = setAlignment(header.text, this.paperwidth, header.alignment);
                    printString = printString + printText + Environment.NewLine;
                }
            }
            return printString;
        }
        private string printSubHeaders()
        {
            string printString = "";
            foreach (LineText subheader in subheaders)
            {
                // Each subheader becomes exactly one printed line, built from its left, centre and
                // right parts.
                string printText = textsToLine(subheader.texts);
                printString = printString + printText + Environment.NewLine;
            }
            return printString;
        }
        private string printFooters()
        {
            string printString = "";
            if(footers == null)
            {
                return "";
            }
            foreach (LineText footer in footers)
            {
                string printText = textsToLine(footer.texts);
                printString = printString + printText + Environment.NewLine;
            }
            return printString;
        }
        /// <summary>
        /// Merges one left, one centre and one right text into a single line. Each part is first
        /// placed on its own across the full paperwidth, then they are overlaid from left to right,
        /// and each later part cuts whatever runs into its start column. If several texts share an
        /// alignment, the last one wins, and alignments other than 0, 1 and 2 are ignored.
        /// </summary>
        private string textsToLine(List<SingleText> texts)
        {
            if(texts == null)
            {
                return "";
            }

            string printString = "";
            string middle = "";
            string right = "";

            foreach (SingleText text in texts)
            {
                if (text.alignment == 0)
                {
                    // A length above zero caps the text at that many characters, and zero or less
                    // leaves it whole. Left text is used untrimmed, while setAlignment trims
                    // centre and right text.
                    if (text.length > 0 && text.text.Length > text.length)
                    {
                        printString = text.text.Substring(0, text.length);
                    }
                    else
                    {
                        printString = text.text;
                    }
                }
                if (text.alignment == 1)
                {
                    if (text.length > 0 && text.text.Length > text.length)
                    {
                        string tempText = text.text.Substring(0, text.length);
                        middle = setAlignment(tempText, this.paperwidth, 1);
                    }
                    else
                    {
                        middle = setAlignment(text.text, this.paperwidth, 1);
                    }
                }
                if (text.alignment == 2)
                {
                    if (text.length > 0 && text.text.Length > text.length)
                    {
                        string tempText = text.text.Substring(0, text.length);
                        right = setAlignment(tempText, this.paperwidth, 2);
                    }
                    else
                    {
                        right = setAlignment(text.text, this.paperwidth, 2);
                    }
                }
            }
            // This is the column where the centred text starts. Left text is cut there so it never
            // runs into the centre text. Example: paperwidth 32 and centre "TOTAL" give 13 leading
            // spaces, so a 16-character left text keeps its first 13 characters. A line without a
            // centre part takes the line so far as its centre, so the cut and append keep it as is.
            if (middle == "") middle = printString;
            // Continuing the example, the centre text starts at column 13. A 4-character left text
            // such as "Date" is kept whole and followed by the tail of middle from column 4, which
            // is 9 spaces and then TOTAL.
            int widthMiddle = middle.Trim() == "" ? printString.Length : middle.IndexOf(middle.Trim());
            if (printString.Length > widthMiddle)
            {
                printString = printString.Substring(0, widthMiddle);
            }
            printString += middle.Length > printString.Length ? middle.Substring(printString.Length) : "";

            // The same cut against the right text. With paperwidth 32 and right text "99.00", the
            // right text starts at column 27, and anything already placed is cut back to 27
            // characters. A line without a right part is kept as is in the same way.
            if (right == "") right = printString;
            int widthRight = right.Trim() == "" ? printString.Length : right.IndexOf(right.Trim());
            if (printString.Length > widthRight)
            {
                printString = printString.Substring(0, widthRight);
            }
            // The right part is appended from the current end, so when right text is present and
            // fits, the line is exactly paperwidth long, e.g. 27 characters plus "99.00" for
            // paperwidth 32.
            printString += right.Length > printString.Length ? right.Substring(printString.Length) : "";
            return printString;
        }
        /// <summary>
        /// Word-wraps text at single spaces and aligns each line within width. Words are appended
        /// to block one at a time, and any overflow is caught on the next pass. Example with width
        /// 10 and "AAA BBB CCCC DD": the block grows to " AAA BBB CCCC" (13 characters), so " AAA
        /// BBB" is emitted and "CCCC DD" becomes the last line. A word longer than width gets its
        /// own line and is not cut, so such a line can exceed width.
        /// </summary>
        private List<string> splitToMultiLine(SingleText header, int width, int alignment)
        {
            List<string> blocks = new List<string>();
            if (header.text.Length > width)
            {
                string[] words = header.text.Split(' ');
                string block = "";
                block = block + " " + words[0];
                string printText = "";
                for (int i = 1; i < words.Length; i++)
                {
                    // The block has just grown past width, so the word added last is taken off
                    // again. The line before it is emitted, and that word starts the next line.
                    // A first word that alone overflows has no line before it, so none is emitted.
                    if (block.Length > width && block.Length > words[i - 1].Length + 1)
                    {
                        block = block.Substring(0, block.Length - words[i - 1].Length - 1);
                        printText = setAlignment(block, width, alignment);
                        blocks.Add(printText);
                        block = words[i - 1];
                    }
                    block = block + " " + words[i];
                }
                if (block != "")
                {
                    // The final append can overflow too. In that case the last word is split onto
                    // its own line, unless it is the only word.
                    if (block.Length > width && block.Length > words[words.Length - 1].Length + 1)
                    {
                        block = block.Substring(0, block.Length - words[words.Length - 1].Length - 1);
                        printText = setAlignment(block, width, alignment);
                        blocks.Add(printText);
                        block = words[words.Length - 1];
                    }
                    printText = setAlignment(block, width, alignment);
                    blocks.Add(printText);
                }
            }
            else
            {
                // Text that already fits is returned as one aligned line.
                blocks.Add(setAlignment(header.text, width, alignment));
            }
            return blocks;
        }
        /// <summary>
        /// Copies each column with alignment forced to centre, so heading cells are centred while
        /// the original columns keep the alignment that printGrid uses for data cells. underline is
        /// not copied to the heading.
        /// </summary>
        private string printGridHeader()
        {
            if (gridheader == null)
            {
                return "";
            }
            ObservableCollection<SingleText> columns = new ObservableCollection<SingleText>();
            foreach (SingleText header in gridheader.headercolumns)
            {
                SingleText newColumn = new SingleText();
                newColumn.text = header.text;
                newColumn.alignment = 1;
                newColumn.name = header.name;
                newColumn.length = header.length;
                newColumn.multiline = header.multiline;
                columns.Add(newColumn);
            }
            return printColumns(columns, true, 1);
        }
        private string printGstGridHeader()
        {
            if (gstDetailsHeader == null)
            {
                return "";
            }
            ObservableCollection<SingleText> columns = new ObservableCollection<SingleText>();
            foreach (SingleText header in gstDetailsHeader.headercolumns)
            {
                SingleText newColumn = new SingleText();
                newColumn.text = header.text;
                newColumn.alignment = 1;
                newColumn.name = header.name;
                newColumn.length = header.length;
                newColumn.multiline = header.multiline;
                columns.Add(newColumn);
            }
            return printColumns(columns, true, 1);
        }
        
        /// <summary>
        /// Lays out one logical row whose cells may wrap onto several printed lines. cols holds one
        /// RowText per printed line, each with one string per column. A cell wraps at its own
        /// length and fills the lines below it, and cells with fewer lines leave empty strings
        /// there, which are padded to spaces.
        /// </summary>
        private string printColumns(ObservableCollection<SingleText> columns, bool IsHeading = false, int printMultiLine = 0, int doUnderLine = 0)
        {
            string printString = "";
            // The early return also covers an empty list, which matters because newArr below needs
            // at least one column.
            if (columns == null || columns.Count < 1)
            {
                return "";
            }
            int width = 0;
            List<RowText> cols = new List<RowText>();
            int colIndex = 0;
            int rowIndex = 0;
            // Gives Count empty strings: Count-1 spaces split on ' ' yield Count parts, e.g. 3
            // columns give two spaces and three empty strings. Each new RowText takes its own copy
            // through ToList, so rows don't share one list.
            string[] newArr = new string(' ', columns.Count-1).Split(' ');
            
            foreach (SingleText header in columns)
            {
                // Wraps within the column's length, centred. setAlignment below trims each wrapped
                // line and re-aligns it with the cell's own alignment.
                List<string> blocks = splitToMultiLine(new SingleText() { text = header.text, alignment = 1, length = header.length }, header.length, 1);
                // The table grows to as many printed lines as its tallest cell needs.
                if (blocks.Count > cols.Count)
                {
                    for (int j = cols.Count; j < blocks.Count; j++)
                    {
                        cols.Add(new RowText() { cols = newArr.ToList() });
                    }
                }
                rowIndex = 0;
                foreach (string block in blocks)
                {
                    string col = block;
                    col = setAlignment(col, header.length, header.alignment);
                    cols[rowIndex].cols[colIndex] = col;
                    rowIndex++;
                }
                // An underlined cell gets a row of dashes, its own length wide, beneath its text.
                // The row is added only if no earlier cell has added it already.
                if (header.underline == 1)
                {
                    if (cols.Count <= rowIndex) cols.Add(new RowText() { cols = newArr.ToList() });
                    string col = new string('-', header.length);
                    cols[rowIndex].cols[colIndex] = col;
                }
                // Total width is the sum of column lengths and sets the length of the dash lines.
                width += header.length;
                colIndex++;
            }
            // A heading is framed by dash lines of the full table width, one above and one below.
            if (IsHeading)
            {
                printString = new string('-', width) + Environment.NewLine;
            }
            foreach (RowText block in cols)
            {
                string printText = "";
                string col = "";
                colIndex = 0;
                ObservableCollection<SingleText> temp = columns;
                foreach (string colBlock in block.cols)
                {
                    col = colBlock;
                    // Each cell is padded with spaces and then cut to exactly its column length,
                    // so a cell wider than its column loses its tail. In a heading, the last
                    // character of each cell is replaced by a '|' separator, e.g. a length-8 cell
                    // shows 7 characters and a bar.
                    col += new string(' ', temp[colIndex].length);
                    if (IsHeading)
                    {
                        col = col.Substring(0, temp[colIndex].length - 1);
                        col += "|";
                    }
                    else
                    {
                        col = col.Substring(0, temp[colIndex].length);
                    }

                    printText += col;
                    colIndex++;
                }
                printString = printString + printText + Environment.NewLine;
            }
            if (IsHeading)
            {
                printString = printString + new string('-', width) + Environment.NewLine;
            }
            // Non-heading rows get a closing dash line only when doUnderLine is 1.
            if(!IsHeading && doUnderLine == 1)
            {
                printString = printString + new string('-', width) + Environment.NewLine;
            }
            return printString;
        }
        /// <summary>
        /// Prints each data row through printColumns, using the grid header's column names,
        /// lengths, alignments and underline flags, then appends the grid footer rows. A column
        /// whose value is not found is left out of that row, whether that is a missing JObject key
        /// or no such property. Later cells then move left into its place, each keeping its own
        /// length.
        /// </summary>
        private string printGrid()
        {
            string printString = "";
            if (griddata == null)
            {
                return "";
            }

            foreach (dynamic row in griddata)
            {
                ObservableCollection<SingleText> columns = new ObservableCollection<SingleText>();
                foreach (SingleText header in gridheader.headercolumns)
                {
                    // The check is on the exact runtime type. JObject rows are read by key, and
                    // any other row is read by reflection.
                    if (row.GetType() == typeof(Newtonsoft.Json.Linq.JObject))
                    {
                        string newText = null;
                        dynamic cell = row.GetValue(header.name);
                        if (cell != null)
                        {
                            newText = cell.ToString();
                        }
                        if (newText != null)
                        {
                            columns.Add(new SingleText() { text = newText, alignment = header.alignment, length = header.length, name = header.name, underline = header.underline });
                        }
                    }
                    else
                    {
                        // Only public properties whose names match the column names are read. A
                        // property whose value is null prints as an empty cell.
                        dynamic cell = row.GetType().GetProperty(header.name);
                        if (cell != null)
                        {
                            string newText = Convert.ToString((object)cell.GetValue(row, null));
                            columns.Add(new SingleText() { text = newText, alignment = header.alignment, length = header.length,name = header.name, underline = header.underline });
                        }
                        
                    }
                }
                string printText = printColumns(columns, false, gridheader.isMultiLineGrid);
                printString += printText;
            }
            // Grid footers follow the data rows directly, before the general footer rows.
            printString += printGridFooterRows();
            return printString;
        }
        /// <summary>
        /// Reads and lays out the GST details in the same way as printGrid, using the GST header's
        /// columns and followed by the GST header's own footer rows.
        /// </summary>
        private string printGstGrid()
        {
            string printString = "";
            if (gstDetails == null)
            {
                return "";
            }

            foreach (dynamic row in gstDetails)
            {
                ObservableCollection<SingleText> columns = new ObservableCollection<SingleText>();
                foreach (SingleText header in gstDetailsHeader.headercolumns)
                {
                    if (row.GetType() == typeof(Newtonsoft.Json.Linq.JObject))
                    {
                        string newText = null;
                        dynamic cell = row.GetValue(header.name);
                        if (cell != null)
                        {
                            newText = cell.ToString();
                        }
                        if (newText != null)
                        {
                            columns.Add(new SingleText() { text = newText, alignment = header.alignment, length = header.length, name = header.name, underline = header.underline });
                        }
                    }
                    else
                    {
                        dynamic cell = row.GetType().GetProperty(header.name);
                        if (cell != null)
                        {
                            string newText = Convert.ToString((object)cell.GetValue(row, null));
                            columns.Add(new SingleText() { text = newText, alignment = header.alignment, length = header.length, name = header.name, underline = header.underline });
                        }
                        
                    }
                }
                string printText = printColumns(columns, false, gstDetailsHeader.isMultiLineGrid);
                printString += printText;
            }
            printString += printGstGridFooterRows();
            return printString;
        }
        /// <summary>
        /// Each footer row is printed like a table row with its own column lengths. An underLine of
        /// 1 adds a dash line of that row's total width after it.
        /// </summary>
        private string printFooterRows()
        {
            string printString = "";
            if (footerRows == null)
            {
                return "";
            }

            foreach (TextRow row in footerRows)
            {
                string printText = printColumns(row.cols, false, row.isMultiLine, row.underLine);
                printString += printText;
            }

            return printString;
        }
        /// <summary>
        /// Printed last of all sections, with the same layout as the other row sections.
        /// </summary>
        private string printLastFooterRows()
        {
            string printString = "";
            if (LastfooterRows == null)
            {
                return "";
            }

            foreach (TextRow row in LastfooterRows)
            {
                string printText = printColumns(row.cols, false, row.isMultiLine, row.underLine);
                printString += printText;
            }

            return printString;
        }
        /// <summary>
        /// Header rows come after the subheaders and before the grid heading. Each row is laid out
        /// by printColumns.
        /// </summary>
        private string printHeaderRows()
        {
            string printString = "";
            if (headerRows == null)
            {
                return "";
            }

            foreach (TextRow row in headerRows)
            {
                string printText = printColumns(row.cols, false, row.isMultiLine, row.underLine);
                printString += printText;
            }

            return printString;
        }
        /// <summary>
        /// Relies on gridheader being set, since printGrid has already read its columns by the time
        /// this runs.
        /// </summary>
        private string printGridFooterRows()
        {
            string printString = "";
            if (gridheader.gridFooters == null)
            {
                return "";
            }

            foreach (TextRow row in gridheader.gridFooters)
            {
                string printText = printColumns(row.cols, false, row.isMultiLine, row.underLine);
                printString += printText;
            }

            return printString;
        }
        private string printGstGridFooterRows()
        {
            string printString = "";
            // The header itself is also checked, since the constructor does not create
            // gstDetailsHeader.
            if (gstDetailsHeader == null || gstDetailsHeader.gridFooters == null)
            {
                return "";
            }

            foreach (TextRow row in gstDetailsHeader.gridFooters)
            {
                string printText = printColumns(row.cols, false, row.isMultiLine, row.underLine);
                printString += printText;
            }

            return printString;
        }
        /// <summary>
        /// Trims the text, then pads on the left only. Centre alignment puts half the spare width
        /// before the text, rounding down, and right alignment puts all of it there. With width 32
        /// and "TOTAL", centre gives 13 spaces and right gives 27. Text wider than width comes back
        /// trimmed, unpadded and uncut, and any alignment other than 1 or 2 is treated as left.
        /// </summary>
        private string setAlignment(string Text, int width, int alignment) //0  left, 1  center, 2 right
        {
            Text = Text.Trim();
            string printText = "";
            if (alignment == 1)
            {
                int leftSpace = ((width - Text.Length) < 0) ? 0 : (width - Text.Length) / 2;
                printText = (new string(' ', leftSpace)) + Text;
            }
            else if (alignment == 2)
            {
                int leftSpace = ((width - Text.Length) < 0) ? 0 : (width - Text.Length);
                printText = (new string(' ', leftSpace)) + Text;
            }
            else
            {
                printText = Text;
            }
            return printText;
        }
    }
}
