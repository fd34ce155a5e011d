/*
 * Pairs an item code with its unit cost, with no logic.
 */
namespace BelneRa.Models
{
    public class IndividualUnitCost
    {
        public string mcode { get; set; }
        public decimal UnitCost { get; set; }
    }
}
