/*
 * Models one InventoryType row: its numeric Id, its Description text and a STAMP value.
 */
namespace BelneRa.Models
{
    /// <summary>
    /// An InventoryType row.
    /// </summary>
    public class TInventoryType : BaseModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public double STAMP { get; set; }
    }
}
