using System.Threading.Tasks;
using BelneRa.BusinessModels;
using BelneRa.Helper.Interface;

namespace BelneRa.Models.Masters.Billing
{
    /// <summary>
    /// Billing on the client's own database: the voucher is saved by TrnmainSaveAndLoad.SaveDataAsync
    /// for the connecting user.
    /// </summary>
    public class ClientBilling : IBilling
    {
        private readonly ConnectingUser conUser;

        public ClientBilling(ConnectingUser conUser)
        {
            this.conUser = conUser;
        }

        public async Task<string[]> SaveInventoryAsync(TrnMainBaseModel main)
        {
            TrnmainSaveAndLoad saver = new TrnmainSaveAndLoad(main) { conUser = conUser };
            FunctionResponse res = await saver.SaveDataAsync("", conUser);
            return new string[] { res.status, res.result as string ?? res.message };
        }
    }
}
