namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One JobLevel row, read by its level id.
    /// </summary>
    public class JobLevel
    {
        public string LEVELID { get; set; }
    }
}
