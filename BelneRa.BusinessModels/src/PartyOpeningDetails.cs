/*
 * Carries one opening reference row for an account, with amounts, cleared and due values, dates,
 * division and fiscal id, and no logic. Unset dates stay DateTime.MinValue and unset decimals stay
 * zero.
 */
using System;

namespace BelneRa.BusinessModels
{
    public class PartyOpeningDetails
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string VOUCHERNO { get; set; }
        public string ACID { get; set; }
        public DateTime REFDATE { get; set; }
        public decimal AMOUNT { get; set; }
        public decimal CLRAMOUNT { get; set; }
        public decimal DUEAMT { get; set; }
        public DateTime DUEDATE { get; set; }
        public int REFSNO { get; set; }
        public string PHISCALID { get; set; }
        public DateTime STAMP { get; set; }
    }
}
