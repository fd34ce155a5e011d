namespace BelneRa.Models
{
    /// <summary>
    /// A SETTLEMENTMODE row. The cache loads it whole (select *); no column of it is read by name.
    /// </summary>
    public class TSettlementMode : BaseModel
    {
    }
}
