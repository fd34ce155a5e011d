namespace BelneRa.Models
{
    /// <summary>
    /// A DIVISION row. INITIAL is the code that transactions, users and sequences refer to.
    /// </summary>
    public class TDivision : BaseModel
    {
        public string INITIAL { get; set; }
        public string NAME { get; set; }
        public string COMADD { get; set; }
        public string TYPE { get; set; }
        public string MAIN { get; set; }
        public string ID { get; set; }
        public string ACID { get; set; }
    }
}
