namespace BelneRa.Models
{
    /// <summary>
    /// A PTYPE row: a product type and its nature.
    /// </summary>
    public class ProductType : BaseModel
    {
        public int PTYPEID { get; set; }
        public string NATURETYPE { get; set; }
        public string PTYPENAME { get; set; }
    }
}
