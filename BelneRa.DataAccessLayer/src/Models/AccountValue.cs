namespace BelneRa.Models
{
    /// <summary>
    /// One named amount of a day-end report (a total or a tender mode of a shift); SNo orders the
    /// lines.
    /// </summary>
    public class AccountValue : BaseModel
    {
        public string AccountName { get; set; }
        public decimal Value { get; set; }
        public int SNo { get; set; }
        public string ShiftID { get; set; }
    }
}
