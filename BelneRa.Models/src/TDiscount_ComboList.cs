/*
 * Holds one combo discount row: item code, discount id, rate, amount, total discount, quantity and
 * combo id. Each value is kept in a private field and reported through OnPropertyChanged when set.
 * STAMP is the exception: a double with a plain setter that notifies nothing.
 */
namespace BelneRa.Models
{
    public class TDiscount_ComboList : BaseModel
    {
        private int _CID;
        private string _Mcode;
        private int _DisID;
        private decimal _DisRate;
        private decimal _DisAmount;
        private decimal _Discount;
        private string _comboid;
        private int _Quantity;
        /// <summary>
        /// Typed double here, while TDiscount_Rate keeps its STAMP as decimal, so copying one to
        /// the other needs an explicit conversion.
        /// </summary>
        private double _STAMP;
        public int CID
        {
            get { return _CID; }
            // Every setter notifies unconditionally, including when the value is unchanged.
            set { _CID = value; OnPropertyChanged("CID"); }
        }

        public string Mcode
        {
            get { return _Mcode; }
            set { _Mcode = value; OnPropertyChanged("Mcode"); }
        }
        public decimal DisRate
        {
            get { return _DisRate; }
            set { _DisRate = value; OnPropertyChanged("DisRate"); }
        }

        public decimal DisAmount
        {
            get { return _DisAmount; }
            set { _DisAmount = value; OnPropertyChanged("DisAmount"); }
        }
        public int Quantity
        {
            get => _Quantity;
            set
            {
                _Quantity = value;
                OnPropertyChanged("Quantity");
            }
        }
        public decimal Discount
        {
            get { return _Discount; }
            set { _Discount = value; OnPropertyChanged("Discount"); }
        }
        public string comboid
        {
            get => _comboid; set
            {
                _comboid = value; OnPropertyChanged("comboid");
            }
        }
        public int DisID
        {
            get => _DisID;
            set
            {
                _DisID = value; OnPropertyChanged("DisID");
            }
        }
        public double STAMP { get => _STAMP; set { _STAMP = value; } }
    }
}
