namespace BelneRa.Models
{
    /// <summary>
    /// An ADDITIONAL_INFO row: a note on a party account (DESCRIPTION = VALUE) and the vouchers
    /// (purchase, sales, debit note, credit note) on which its MESSAGE is shown.
    /// </summary>
    public class Creditlist : BaseModel
    {
        public string ACID { get; set; }
        public string DESCRIPTION { get; set; }
        public string VALUE { get; set; }
        public int PURCHASE { get; set; }
        public int SALES { get; set; }
        public int DEBITNOTE { get; set; }
        public int CREDITNOTE { get; set; }
        public string MESSAGE { get; set; }
    }
}
