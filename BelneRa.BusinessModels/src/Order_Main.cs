namespace BelneRa.BusinessModels
{
    /// <summary>
    /// The order a voucher was raised against (TrnMainBaseModel.Order). Nothing in the tree reads
    /// any of its columns yet.
    /// </summary>
    public class Order_Main
    {
    }
}
