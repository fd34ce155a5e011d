/*
 * Per-user counter totals for cash, credit and card sales plus dues, as plain decimal properties
 * with no logic.
 */
namespace BelneRa.Models
{
    public class CounterAmountDetail
    {
        public string UserName { get; set; }
        public decimal CashSales { get; set; }
        public decimal CreditSales { get; set; }
        public decimal CardSales { get; set; }
        public decimal TotalDues { get; set; }
    }

}
