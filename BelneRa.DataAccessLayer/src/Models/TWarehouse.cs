namespace BelneRa.Models
{
    /// <summary>
    /// An RMD_WAREHOUSE row. Saved through BaseDataAccess.SaveInDatabase, so every property is a
    /// column.
    /// </summary>
    public class TWarehouse : BaseModel
    {
        public string WID { get; set; }
        public string NAME { get; set; }
        public string ADDRESS { get; set; }
        public string DIVISION { get; set; }
        public string PHONE { get; set; }
        public string REMARKS { get; set; }
        public bool ISDEFAULT { get; set; }
        public int IsAdjustment { get; set; }
        public string AdjustmentAcc { get; set; }
        public int ISVIRTUAL { get; set; }
        public string VIRTUAL_PARENT { get; set; }
        public int ISDELWARE { get; set; }
    }
}
