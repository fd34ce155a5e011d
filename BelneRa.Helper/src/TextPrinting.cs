/*
 * Builds a receipt-style text layout, 40 columns wide by default, from a header, a main table, a
 * footer, a GST detail table and a last footer. generatePrintText copies these parts into a
 * PrintText, turning each left/centre/right text line into a LineText.
 * PrintText.generatePrintString then produces the final string.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelneRa.Helper
{
    public class TextPrinting
    {
        public int paperwidth { get; set; }
        public Header header { get; set; }
        public TableText table { get; set; }
        public TableText gstdetail { get; set; }
        public Footer footer { get; set; }
        public Footer lastFooter { get; set; }
        public TextPrinting()
        {
            header = new Header();
            table = new TableText();
            footer = new Footer();
            gstdetail = new TableText();
            lastFooter = new Footer();
            paperwidth = 40;
        }
        /// <summary>
        /// Returns null when header, table or footer is null. gstdetail, lastFooter and the
        /// multiTextLines collections are read without checks, so they must be non-null.
        /// </summary>
        public string generatePrintText()
        {
            if (header == null || table == null || footer == null)
            {
                return null;
            }
            PrintText printText = new PrintText();
            printText.paperwidth = paperwidth;
            // Titles, multi-column lines and table objects are passed by reference, not copied.
            printText.headers = header.titles;

            //Lets Set SubHeader Text from Multiline Texts
            List<LineText> subheaders = new List<LineText>();
            // Each side of a line becomes its own SingleText, with width taken from the matching
            // side length rather than the text. For example, left "A" and right "B" with an empty
            // centre give two entries, with alignment 0 and 2.
            foreach (var multiheaderText in header.multiTextLines)
            {
                LineText linetext = new LineText();
                if (!string.IsNullOrEmpty(multiheaderText.leftText))
                {
                    linetext.texts.Add(new SingleText() { text = multiheaderText.leftText, length = multiheaderText.leftlength, alignment = 0 });
                }
                if (!string.IsNullOrEmpty(multiheaderText.centerText))
                {
                    linetext.texts.Add(new SingleText() { text = multiheaderText.centerText, length = multiheaderText.centerlength, alignment = 1 });
                }
                if (!string.IsNullOrEmpty(multiheaderText.rightText))
                {
                    linetext.texts.Add(new SingleText() { text = multiheaderText.rightText, length = multiheaderText.rightlength, alignment = 2 });
                }
                // A line whose three sides are all null or empty is dropped, so the result can
                // have fewer lines than the input.
                if (linetext.texts.Count > 0)
                {
                    subheaders.Add(linetext);
                }

            }
            printText.subheaders = subheaders;
            printText.headerRows = header.multiColumnLines;
            //Set Grid Data
            printText.gridheader = table;
            printText.griddata = table.gridData;
            printText.footerRows = footer.multiColumnLines; 
           
            List<LineText> footers = new List<LineText>();
            // Footer text lines follow exactly the same left/centre/right rules as the subheaders
            // above.
            foreach (var multiheaderText in footer.multiTextLines)
            {
                LineText linetext = new LineText();
                if (!string.IsNullOrEmpty(multiheaderText.leftText))
                {
                    linetext.texts.Add(new SingleText() { text = multiheaderText.leftText, length = multiheaderText.leftlength, alignment = 0 });
                }
                if (!string.IsNullOrEmpty(multiheaderText.centerText))
                {
                    linetext.texts.Add(new SingleText() { text = multiheaderText.centerText, length = multiheaderText.centerlength, alignment = 1 });
                }
                if (!string.IsNullOrEmpty(multiheaderText.rightText))
                {
                    linetext.texts.Add(new SingleText() { text = multiheaderText.rightText, length = multiheaderText.rightlength, alignment = 2 });
                }
                if (linetext.texts.Count > 0)
                {
                    footers.Add(linetext);
                }

            }
            printText.footers = footers;
            //print gstDetails
            printText.gstDetailsHeader = gstdetail;
            printText.gstDetails = gstdetail.gridData;
            //Last Footer
            printText.LastfooterRows = lastFooter.multiColumnLines;
            // All layout and padding are done by PrintText; this method only assembles its inputs.
            return printText.generatePrintString();
        }
    }
}
