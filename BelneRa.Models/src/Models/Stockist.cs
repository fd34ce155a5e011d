/*
 * Wraps a single integer stockistId, which is zero on a new instance.
 */
namespace BelneRa.Models.Models
{
    public class Stockist
    {
        public int stockistId { get; set; }
    }

}
