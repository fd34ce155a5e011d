namespace BelneRa.Models
{
    /// <summary>
    /// An RMD_TAXCHARGES_CONFIG row with the name and id of the account it posts to.
    /// </summary>
    public class TaxChargesSetting : BaseModel
    {
        public int ID { get; set; }
        public string PARTICULARS { get; set; }
        public string Caption { get; set; }
        public decimal RATE { get; set; }
        public string TRNAC { get; set; }
        public string TYPEFLAG { get; set; }
        public string DEFAULT_TRNAC { get; set; }
        public string ACNAME { get; set; }
        public string ACID { get; set; }
    }
}
