namespace BelneRa.Models
{
    /// <summary>
    /// A TBLUSERRIGHTS row: a right granted on the menu whose MENUINDEX is MID.
    /// </summary>
    public class MenuRight : BaseModel
    {
        public string MID { get; set; }
    }
}
