namespace BelneRa.BusinessModels
{
    /// <summary>
    /// One raw material of a line's recipe: its item code, base unit and quantity per unit sold.
    /// </summary>
    public class ReceipeProd
    {
        public string RMCODE { get; set; }
        public string BASEUNIT { get; set; }
        public decimal QTY { get; set; }
    }
}
