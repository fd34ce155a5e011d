/*
 * Holds one location or warehouse row as plain auto-properties with no change notification.
 */
namespace BelneRa.Models
{
    /// <summary>
    /// A LOCATION / RMD_WAREHOUSE row.
    /// </summary>
    public class TLocation : BaseModel
    {
        public string NAME { get; set; }
        public string DESCRIPTION { get; set; }
        public string ADDRESS { get; set; }
        public string PHONE { get; set; }
        public string REMARKS { get; set; }
        /// <summary>
        /// ISDEFAULT is an int here, whereas TWarehouse holds the RMD_WAREHOUSE column as bool, so
        /// code copying between the two must convert it.
        /// </summary>
        public int ISDEFAULT { get; set; }
        public int IsAdjustment { get; set; }
        public string AdjustmentAcc { get; set; }
        public int ISVIRTUAL { get; set; }
        public string VIRTUAL_PARENT { get; set; }
        public string DIVISION { get; set; }
        public int ISDELWARE { get; set; }
        public string PARENT { get; set; }
        public string TYPE { get; set; }
        public string WAREHOUSE { get; set; }
    }
}
