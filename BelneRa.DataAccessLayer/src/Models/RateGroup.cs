namespace BelneRa.Models
{
    /// <summary>
    /// A RATEGROUP row: a named price level.
    /// </summary>
    public class RateGroup : BaseModel
    {
        public int RID { get; set; }
        public string DESCRIPTION { get; set; }
        public string SHORTNAME { get; set; }
    }
}
