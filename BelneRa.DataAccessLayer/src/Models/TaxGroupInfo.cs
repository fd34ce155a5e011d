namespace BelneRa.Models
{
    /// <summary>
    /// A TAXGROUPINFO row: a tax group with its sales and purchase tax codes.
    /// </summary>
    public class TaxGroupInfo : BaseModel
    {
        public int ID { get; set; }
        public string TAXGROUPNAME { get; set; }
        public string CODE_SALES { get; set; }
        public string CODE_PURCHASE { get; set; }
        public int TAXAPPLY { get; set; }
    }
}
