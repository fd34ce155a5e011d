using System.Threading.Tasks;
using BelneRa.BusinessModels;

namespace BelneRa.Helper.Interface
{
    /// <summary>
    /// Saves an inventory voucher and answers with a message pair: [0] the status ("ok" or
    /// "error"), [1] the message to show, or null.
    /// </summary>
    public interface IBilling
    {
        Task<string[]> SaveInventoryAsync(TrnMainBaseModel main);
    }
}
