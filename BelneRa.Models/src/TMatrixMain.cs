namespace BelneRa.Models
{
    /// <summary>
    /// A MATRIXMAIN row: the variant matrix header.
    /// </summary>
    public class TMatrixMain : BaseModel
    {
        public string ID { get; set; }
        public string DESCRIPTION { get; set; }
        public int PREFIXCHAR { get; set; }
        public int ROWCHAR { get; set; }
        public int COLCHAR { get; set; }
        public string SEPARATER { get; set; }
    }
}
