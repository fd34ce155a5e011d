namespace BelneRa.Models
{
    /// <summary>
    /// A new selling price entered for a product in one unit while purchasing: the current rate
    /// (CRATE_A), the new retail rate (NRATE_A) and the new wholesale rate (WNRATE_A).
    /// </summary>
    public class AltSellingPrice : BaseModel
    {
        public string MCODE { get; set; }
        public string UNIT { get; set; }
        public decimal CRATE_A { get; set; }
        public decimal NRATE_A { get; set; }
        public decimal WNRATE_A { get; set; }
    }
}
