namespace BelneRa.Helper.Global
{
    /// <summary>
    /// TRNMAIN.CNDN_MODE values. A purchase made from a GRN for an import is stored as 10, the
    /// value the voucher loaders also test as a literal.
    /// </summary>
    public enum CNDN_MODE
    {
        GRN_TO_IMPORT_PURCHASE = 10
    }

    /// <summary>
    /// ptype.NATURETYPE values. Serialized items (serial/IMEI details per unit) are 1.
    /// </summary>
    public enum PTYPE
    {
        SERIALIZED = 1
    }

    /// <summary>
    /// SystemSettings.ENABLE_QUOTATTION_INSO: 0 leaves quotations out of sales orders.
    /// </summary>
    public enum QuotationSOModeEnum : byte
    {
        Disabled = 0
    }
}
