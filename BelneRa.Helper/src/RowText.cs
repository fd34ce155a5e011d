/*
 * Holds one row's column strings, starting empty, plus an integer underline value.
 */
using System.Collections.Generic;

namespace BelneRa.Helper
{
    public class RowText
    {
        public List<string> cols { get; set; }
        public int underline { get; set; }

        public RowText()
        {
            cols = new List<string>();
        }
    }
}
