/*
 * Holds one line's SingleText items in a list created empty by the constructor.
 */
using System.Collections.Generic;

namespace BelneRa.Helper
{
    public class LineText 
    {
        public List<SingleText> texts { get; set; }
        public LineText()
        {
            texts = new List<SingleText>();
        }
    }

}
