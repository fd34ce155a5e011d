/*
 * Carries a list of RowText rows; rows starts null until a caller assigns it.
 */
using System.Collections.Generic;

namespace BelneRa.Helper
{
    public class GridData 
    {
        public List<RowText> rows { get; set; }

    }

}
