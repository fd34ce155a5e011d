namespace BelneRa.Models
{
    /// <summary>
    /// One enabled column of BARCODE_DETAIL: its name, SQL type and character length (0 when the
    /// type has none).
    /// </summary>
    public class BarcodeDetail : BaseModel
    {
        public string COLUMN_NAME { get; set; }
        public string DATA_TYPE { get; set; }
        public int COL_LENGTH { get; set; }
    }
}
