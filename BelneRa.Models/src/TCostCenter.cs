/*
 * Holds one cost center row as three settable text properties; none raises PropertyChanged.
 */
namespace BelneRa.Models
{
    /// <summary>
    /// A COSTCENTER row.
    /// </summary>
    public class TCostCenter : BaseModel
    {
        public string CostCenterName { get; set; }
        public string DIVISION { get; set; }
        public string Parent { get; set; }
    }
}
