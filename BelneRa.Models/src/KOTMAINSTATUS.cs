namespace BelneRa.Models
{
    /// <summary>
    /// The status row of a kitchen order ticket (RMD_KOTMAIN_STATUS): ACTIVE, BILLED or SPLIT.
    /// </summary>
    public class KOTMAINSTATUS
    {
        public int KOTID { get; set; }
        public string TABLENO { get; set; }
        public string STATUS { get; set; }
        public string REMARKS { get; set; }
    }
}
