/*
 * Holds one discount rule as a set of bindable properties. These cover group, parent and item
 * codes with matching DESCA_ text, rate and amount, priorities, schedule and scheme fields, amount
 * bounds, quantities, a combo id with a ComboList collection, active and type flags, and start,
 * end and entry dates. Almost every setter stores its value and then calls OnPropertyChanged with
 * the property name; MCAT and STAMP only store. The class computes nothing and enforces no
 * relation between its fields, so callers must keep bounds and dates consistent themselves.
 */
using System.Collections.ObjectModel;

namespace BelneRa.Models
{
    public class TDiscount_Rate : BaseModel
    {
        private int _DisID;
        private string _Mgroup;
        private string _Parent;
        private string _Mcode;
        private decimal _DisRate;
        private decimal _DisAmount;
        /// <summary>
        /// Declared without a modifier, so it is private like the other backing fields.
        /// </summary>
        string _GiftVoucher;
        public string GiftVoucher
        {
            get { return _GiftVoucher; }
            set { _GiftVoucher = value; OnPropertyChanged("GiftVoucher"); }
        }
        /// <summary>
        /// DisID is an int and is 0 on a new instance; no uniqueness is checked here.
        /// </summary>
        public int DisID
        {
            get { return _DisID; }
            set { _DisID = value; OnPropertyChanged("DisID"); }
        }

        public string Mgroup
        {
            get { return _Mgroup; }
            set { _Mgroup = value; OnPropertyChanged("Mgroup"); }
        }

        public string Parent
        {
            get { return _Parent; }
            set { _Parent = value; OnPropertyChanged("Parent"); }
        }

        public string Mcode
        {
            get { return _Mcode; }
            set { _Mcode = value; OnPropertyChanged("Mcode"); }
        }

        /// <summary>
        /// DisRate and DisAmount are stored side by side with no rule here about which one applies
        /// or that only one is set; both start at 0.
        /// </summary>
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
        private int _ReceipeID;

        public int ReceipeID
        {
            get { return _ReceipeID; }
            set { _ReceipeID = value; OnPropertyChanged("ReceipeID"); }
        }
        /// <summary>
        /// Priority, CardPriority, isIndividual and VAT are bytes, so each holds 0 to 255.
        /// Assigning a wider int needs an explicit cast; unchecked, (byte)300 becomes 44, and in a
        /// checked context it throws.
        /// </summary>
        private byte _Priority;

        public byte Priority
        {
            get { return _Priority; }
            set { _Priority = value; OnPropertyChanged("Priority"); }
        }

        private byte _CardPriority;
        public byte CardPriority
        {
            get => _CardPriority; set
            {
                _CardPriority = value; OnPropertyChanged("CardPriority");
            }
        }
        private int _ScheduleID;
        private string _SchemeName;
        public string SchemeName
        {
            get => _SchemeName;
            set
            {
                _SchemeName = value;
                OnPropertyChanged("SchemeName");
            }
        }
        public int ScheduleID
        {
            get => _ScheduleID;
            set
            {
                _ScheduleID = value;
                OnPropertyChanged("ScheduleID");
            }
        }
        /// <summary>
        /// GreaterThan and LessThan are independent decimals that both start at 0; nothing here
        /// rejects GreaterThan 500 with LessThan 100.
        /// </summary>
        private decimal _GreaterThan;
        public decimal GreaterThan
        {
            get => _GreaterThan;
            set
            {
                _GreaterThan = value;
                OnPropertyChanged("GreaterThan");
            }
        }
        private decimal _LessThan;
        public decimal LessThan
        {
            get => _LessThan;
            set
            {
                _LessThan = value;
                OnPropertyChanged("LessThan");
            }
        }
        private string _ComboId;
        public string ComboId
        {
            get => _ComboId;
            set
            {
                _ComboId = value;
                OnPropertyChanged("ComboId");
            }
        }
        /// <summary>
        /// Not created in the constructor, so ComboList is null until a caller assigns a
        /// collection, and reading its Count on a new instance throws NullReferenceException.
        /// </summary>
        private ObservableCollection<ComboList> _ComboList;
        public ObservableCollection<ComboList> ComboList
        {
            get => _ComboList;
            set
            {
                _ComboList = value;
                OnPropertyChanged("ComboList");
            }
        }

        private string _ScheduleName;

        public string ScheduleName
        {
            get => _ScheduleName;
            set
            {
                _ScheduleName = value;
                OnPropertyChanged("ScheduleName");
            }
        }
        /// <summary>
        /// Description strings are kept apart from Mgroup, Parent and Mcode, so changing a code
        /// does not update its description.
        /// </summary>
        private string _Desca_MGROUP;
        private string _Desca_PARENT;
        private string _Desca_ITEM;
        public string DESCA_MGROUP
        {
            get => _Desca_MGROUP;
            set
            {
                _Desca_MGROUP = value;
                OnPropertyChanged("DESCA_MGROUP");
            }
        }
        public string DESCA_PARENT
        {
            get => _Desca_PARENT;
            set
            {
                _Desca_PARENT = value;
                OnPropertyChanged("DESCA_PARENT");
            }
        }
        public string DESCA_ITEM
        {
            get => _Desca_ITEM;
            set
            {
                _Desca_ITEM = value;
                OnPropertyChanged("DESCA_ITEM");
            }
        }
        private byte _isIndividual;
        public byte isIndividual
        {
            get => _isIndividual;
            set
            {
                _isIndividual = value;
                OnPropertyChanged("isIndividual");
            }
        }
        private string _DIVISIONS;
        public string DIVISIONS
        {
            get => _DIVISIONS;
            set
            {
                _DIVISIONS = value;
                OnPropertyChanged("DIVISIONS");
            }
        }
        private byte _VAT;
        public byte VAT
        {
            get { return _VAT; }
            set
            {
                _VAT = value;
                OnPropertyChanged("VAT");
            }
        }
        /// <summary>
        /// A new instance starts inactive, since bool defaults to false.
        /// </summary>
        bool _IsActive;
        public bool IsActive
        {
            get { return _IsActive; }
            set
            {
                _IsActive = value;
                OnPropertyChanged("IsActive");
            }
        }
        /// <summary>
        /// DiscountType and SchemeType accept any text, including null or empty, without checking.
        /// </summary>
        string _DiscountType;
        public string DiscountType
        {
            get => _DiscountType;
            set
            {
                _DiscountType = value;
                OnPropertyChanged("DiscountType");
            }
        }
        /// <summary>
        /// These one-line properties use backing fields declared just below; C# does not care about
        /// member order within a class.
        /// </summary>
        public int DiscountQuantity { get => _DiscountQuantity; set { _DiscountQuantity = value; OnPropertyChanged("DiscountQuantity"); } }
        public int Quantity { get => _Quantity; set { _Quantity = value; OnPropertyChanged("Quantity"); } }
        public string SchemeType { get => _SchemeType; set { _SchemeType = value; OnPropertyChanged("SchemeType"); } }
        /// <summary>
        /// Rate_A is a decimal stored as given; zero or negative values are not rejected.
        /// </summary>
        public decimal Rate_A { get => _Rate_A; set { _Rate_A = value; OnPropertyChanged("Rate_A"); } }
        public string DiscountItem_Mgroup { get => _DiscountItem_Mgroup; set { _DiscountItem_Mgroup = value; OnPropertyChanged("DiscountItem_Mgroup"); } }
        private string _DiscountItem_Mgroup;
        private int _Quantity;
        private int _DiscountQuantity;
        string _SchemeType;
        private decimal _Rate_A;

        /// <summary>
        /// Dates stay at DateTime.MinValue until set. DateStart is never compared with DateEnd, so
        /// an end date before the start is stored as given.
        /// </summary>
        private System.DateTime _DateStart;

        public System.DateTime DateStart
        {
            get { return _DateStart; }
            set { _DateStart = value; OnPropertyChanged("DateStart"); }
        }
        private System.DateTime _DateEnd;


        public System.DateTime DateEnd
        {
            get { return _DateEnd; }
            set { _DateEnd = value; OnPropertyChanged("DateEnd"); }
        }
        private System.DateTime _TrnDate;

        public System.DateTime TrnDate
        {
            get { return _TrnDate; }
            set { _TrnDate = value; OnPropertyChanged("TrnDate"); }
        }
        private System.DateTime _EDate;

        public System.DateTime EDate
        {
            get { return _EDate; }
            set { _EDate = value; OnPropertyChanged("EDate"); }
        }
        /// <summary>
        /// MCAT and STAMP set their fields without OnPropertyChanged, so bound views are not told
        /// when code changes them.
        /// </summary>
        private string _MCAT;
        public string MCAT { get => _MCAT; set { _MCAT = value; } }
        private decimal _STAMP;
        public decimal STAMP { get => _STAMP; set { _STAMP = value; } }
    }
}
