namespace BelneRa.Models
{
    /// <summary>
    /// A kitchen order ticket line (KOTPROD row) of a KotMain.
    /// </summary>
    public class KotProd : BaseModel
    {
    }
}
