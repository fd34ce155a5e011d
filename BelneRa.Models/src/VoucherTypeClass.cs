namespace BelneRa.Models
{
    /// <summary>
    /// The voucher type a where clause is built for (IConnectionDbInfo.generateWhereClause).
    /// </summary>
    public class VoucherTypeClass
    {
    }
}
