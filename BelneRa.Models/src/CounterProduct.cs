/*
 * Pairs a counter name with a product name as two plain strings.
 */
namespace BelneRa.Models
{
    public class CounterProduct
    {
        public string COUNTER { get; set; }
        public string PRODUCT { get; set; }
    }


}
