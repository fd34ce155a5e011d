/*
 * Carries one row's values as text auto-properties; unlike the ledger row, setting them raises no
 * change event.
 */
namespace BelneRa.Models
{
    /// <summary>
    /// A SALESMAN row.
    /// </summary>
    public class SalesMan : BaseModel
    {
        public string SALESMANID { get; set; }
        public string NAME { get; set; }
        public string ADDRESS { get; set; }
        public string TELNO { get; set; }
        public string MOBILE { get; set; }
    }
}
