namespace BelneRa.Models
{
    /// <summary>
    /// A CUSTOMERPROFILE row. Saved through BaseDataAccess.SaveInDatabase, so every property is a
    /// column.
    /// </summary>
    public class TCustomerProfile : BaseModel
    {
        public string CUSTID { get; set; }
        public string CUSTNAME { get; set; }
        public string ADDRESS { get; set; }
        public string PANNO { get; set; }
        public string PHONE { get; set; }
        public string EMAIL { get; set; }
        public string MOBILENO { get; set; }
        public string CUSTACCOUNT { get; set; }
        public string MEMBERNO { get; set; }
        public string BARCODE { get; set; }
    }
}
