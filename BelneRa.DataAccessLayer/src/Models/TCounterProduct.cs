namespace BelneRa.Models
{
    /// <summary>
    /// A COUNTERPRODUCT row (counter and product code) with the product's name.
    /// </summary>
    public class TCounterProduct : CounterProduct
    {
        public string DESCA { get; set; }
    }
}
