/*
 * Keeps a discount as either a rate or an amount, never both positive: a positive value set on one
 * zeroes the other and notifies both names. DiscountType selects among the DisType modes and only
 * stores and notifies.
 */
namespace BelneRa.Models
{
    public class Discount : BaseModel
    {
        decimal _DiscountAmount;
        decimal _DiscountRate;
        DisType _DiscountType;
        /// <summary>
        /// Example: with DiscountAmount 50, setting DiscountRate to 10 leaves amount 0 and rate 10.
        /// Setting the rate to 0 or a negative value leaves the amount untouched.
        /// </summary>
        public decimal DiscountRate
        {
            get { return _DiscountRate; }
            set
            {
                _DiscountRate = value;
                if (value > 0)
                {
                    // The cleared amount is notified too, so a view bound to DiscountAmount
                    // sees it cleared.
                    _DiscountAmount = 0;
                    OnPropertyChanged("DiscountAmount");
                }
                OnPropertyChanged("DiscountRate");
            }
        }
        public decimal DiscountAmount
        {
            get { return _DiscountAmount; }
            set
            {
                _DiscountAmount = value;
                // Mirrors DiscountRate: a positive amount zeroes the rate and notifies the
                // rate.
                if (value > 0)
                {
                    _DiscountRate = 0;
                    OnPropertyChanged("DiscountRate");
                }
                OnPropertyChanged("DiscountAmount");
            }
        }
        public DisType DiscountType
        {
            get { return _DiscountType; }
            set
            {
                _DiscountType = value;
                OnPropertyChanged("DiscountType");
            }
        }
        /// <summary>
        /// The member order fixes the underlying ints 0 to 7. A new Discount therefore starts at
        /// NoDiscountIfSchemeDiscount (0), and reordering the members changes any stored numbers.
        /// </summary>
        public enum DisType
        {
            NoDiscountIfSchemeDiscount,
            DiscountBeforeSchemeDiscount,
            DiscountAfterSchemeDiscount,
            DiscountForAllproductAfterScheme,
            All,
            Amount,
            Offer,
            Voucher
        }
    }
}
