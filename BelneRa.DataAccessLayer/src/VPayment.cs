namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// The voucher kind a menu entry opens its screen for, stored in MENU.DATACONTEXT_VTYPE as a
    /// byte (0 = the entry names none).
    /// </summary>
    public enum VPayment : byte
    {
        CreditNoteAccountBase = 1,
        Sales,
        IncomeVoucher,
        ExpensesVoucher,
        LocalPurchaseInvoice,
        DebitNoteAccountBase,
        BranchTransferOut,
        BranchTransferIn,
        DeliveryOut,
        DeliveryReturn,
        DeliveryIn,
        AccountInput1,
        StockInput1
    }
}
