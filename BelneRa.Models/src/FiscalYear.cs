/*
 * A fiscal year record with begin and end dates, holding no logic besides ToString.
 */
using System;

namespace BelneRa.Models
{
    public class FiscalYear
    {
        public string PhiscalID { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public double STAMP { get; set; }
        public int FiscalYearAcEnd { get; set; }


        /// <summary>
        /// Returns PhiscalID, so lists and combo boxes show the id; a null PhiscalID yields null.
        /// </summary>
        public override string ToString()
        {
            return this.PhiscalID;
        }
    }
}
