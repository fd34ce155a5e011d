namespace BelneRa.Models
{
    /// <summary>
    /// An account (RMD_ACLIST row) as a node of the account tree.
    /// </summary>
    public class Account : BaseModel
    {
        public string ACID { get; set; }
    }
}
