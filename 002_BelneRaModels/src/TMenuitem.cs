namespace BelneRa.Models
{
    /// <summary>
    /// A MENUITEM row: a product or product group.
    /// </summary>
    public class TMenuitem : BaseModel
    {
    }
}
