/*
 * Describes discount schemes as nested objects. A Scheme holds a Schedule and a DiscountType, and
 * a DiscountType can point to a ComboItems with its ComboList lines, or to a DiscountInTotals that
 * carries a TMenuitem. The BaseModel classes keep each value in a private field, and most setters
 * call OnPropertyChanged with the property name after the field is assigned. None of these classes
 * validates or calculates anything. SchemeDiscountWithBatch and its SchemeRange list are plain
 * auto-property records with no notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelneRa.Models
{
    /// <summary>
    /// Nested form of a scheme. ScheduleID holds a Schedule object rather than an id number despite
    /// its name.
    /// </summary>
    public class Scheme : BaseModel
    {
        private int _DisID;
        private string _SchemeName;
        private Schedule _ScheduleID;
        private string _SchemeType;
        private DiscountType _Discount;
        /// <summary>
        /// The setter does not compare the old and new values, so every assignment calls
        /// OnPropertyChanged, even when it writes the same id again. The field is written first, so
        /// anything reading DisID during the call already sees the new value.
        /// </summary>
        public int DisID
        {
            get =>_DisID;set
            {
                _DisID = value;
                OnPropertyChanged("DisID");
            }
        }
        public string SchemeName
        {
            get =>_SchemeName;set
            {
                _SchemeName = value;
                OnPropertyChanged("SchemeName");
            }
        }
        /// <summary>
        /// Assigning a different Schedule reports "ScheduleID". Changes made inside the Schedule
        /// instance already held here do not pass through this setter.
        /// </summary>
        public Schedule ScheduleID
        {
            get => _ScheduleID;set
            {
                _ScheduleID = value;
                OnPropertyChanged("ScheduleID");
            }
        }
        /// <summary>
        /// Like ScheduleID, only replacing the whole DiscountType goes through this setter. Editing
        /// DisRate or ComboItem on the existing object notifies from that object instead.
        /// </summary>
        public DiscountType Discount 
        { get => _Discount;set
            {
                _Discount = value;OnPropertyChanged("Discount");
            }
        }

    }
    /// <summary>
    /// Only one discount shape is expected to be filled: item target rates, ComboItem, or
    /// DiscountInTotals.
    /// </summary>
    public class DiscountType : BaseModel
    {
        /// <summary>
        /// The code fields stay null until set, so readers that compare them must allow for null.
        /// </summary>
        private string _Mgroup;
        private string _Parent;
        private string _Mcode;
        private decimal _DisRate;
        private decimal _DisAmount;
        private ComboItems _ComboItem;
        private DiscountInTotals _DiscountInTotals;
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
        /// A decimal defaults to 0, so a rate that was never set reads the same as an explicit zero
        /// rate.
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
        /// <summary>
        /// ComboItem and DiscountInTotals are both null until assigned. Code that reaches
        /// ComboItem.ComboList must check both levels, because ComboItems creates no list either.
        /// </summary>
        public ComboItems ComboItem
        {
            get { return _ComboItem; }
            set { _ComboItem = value; OnPropertyChanged("ComboItem"); }
        }
        public DiscountInTotals DiscountInTotals
        {
            get { return _DiscountInTotals; }
            set { _DiscountInTotals = value; OnPropertyChanged("DiscountInTotals"); }
        }


    }

    public class ComboItems : BaseModel
    {
        private string _ComboId;
        private ObservableCollection<ComboList> _ComboList;
        private decimal _DisRate;
        private decimal _DisAmount;
        private bool _VAT;
        private decimal _Rate_A;

        /// <summary>
        /// The lowercase literal "comboid" repeats the property name exactly, so renaming the
        /// property means changing this string too.
        /// </summary>
        public string comboid
        {
            get => _ComboId;
            set
            {
                _ComboId = value;
                OnPropertyChanged("comboid");
            }
        }

        /// <summary>
        /// Replacing the collection reports "ComboList". Adding or removing lines in the existing
        /// ObservableCollection bypasses this setter; the collection raises its own
        /// CollectionChanged event instead.
        /// </summary>
        public ObservableCollection<ComboList> ComboList
        {
            get => _ComboList;
            set
            {
                _ComboList = value;
                OnPropertyChanged("ComboList");
            }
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

        /// <summary>
        /// bool here, byte on ComboList and DiscountInTotals.
        /// </summary>
        public bool VAT
        {
            get { return _VAT; }
            set { _VAT = value; OnPropertyChanged("VAT"); }
        }

        /// <summary>
        /// Rate_A is a decimal here, matching ComboList.Rate_A.
        /// </summary>
        public decimal Rate_A { get => _Rate_A; set { _Rate_A = value; OnPropertyChanged("Rate_A"); } }

    }

    /// <summary>
    /// Bill-total discount. GreaterThan and LessThan bound the total, and either DisAmount or
    /// DisRate gives the discount.
    /// </summary>
    public class DiscountInTotals : BaseModel
    {
        private decimal _GreaterThan;
        private decimal _LessThan;
        private decimal _DisAmount;
        private decimal _DisRate;
        private TMenuitem _Menu;
        public TMenuitem Menu
        {
            get { return _Menu; }
            set { _Menu = value; OnPropertyChanged("Menu"); }
        }

        /// <summary>
        /// The setters accept any value and never compare the two bounds. For example, GreaterThan
        /// 500 with LessThan 100 is stored as given, and both bounds start at 0.
        /// </summary>
        public decimal GreaterThan
        {
            get { return _GreaterThan; }
            set { _GreaterThan = value; OnPropertyChanged("GreaterThan"); }
        }

        public decimal LessThan
        {
            get { return _LessThan; }
            set { _LessThan = value; OnPropertyChanged("LessThan"); }
        }

        public decimal DisAmount
        {
            get { return _DisAmount; }
            set { _DisAmount = value; OnPropertyChanged("DisAmount"); }
        }

        public decimal DisRate
        {
            get { return _DisRate; }
            set { _DisRate = value; OnPropertyChanged("DisRate"); }
        }
        /// <summary>
        /// Fields with no access modifier are private in C#, just like the explicitly private ones
        /// above.
        /// </summary>
        string _GiftVoucher;
        public string GiftVoucher
        {
            get { return _GiftVoucher; }
            set { _GiftVoucher = value; OnPropertyChanged("GiftVoucher"); }
        }
        byte _VAT;
        /// <summary>
        /// As a byte, VAT holds 0 to 255. The bool VAT on ComboItems needs an explicit conversion
        /// to match.
        /// </summary>
        public byte VAT { get => _VAT; set { _VAT = value;OnPropertyChanged("VAT"); } }
    }

    /// <summary>
    /// Combo member line used for display. Discount holds the figure worked out for the line, kept
    /// apart from the configured DisRate and DisAmount.
    /// </summary>
    public class ComboList : BaseModel
    {
        private int _CID;
        private string _DESCA;
        private decimal _DisRate;
        private decimal _DisAmount;
        /// <summary>
        /// Quantity is an int, while SchemeDiscountWithBatch.MinQty and SchemeRange.Quantity are
        /// doubles.
        /// </summary>
        private int _Quantity;
        private decimal _Discount;
        private string _comboid;
        private int _DisID;
        private string _MCODE;
        private decimal _Rate_A;
        private byte _VAT;
        private decimal _STAMP;
        /// <summary>
        /// No change notification is raised for STAMP.
        /// </summary>
        public decimal STAMP { get => _STAMP; set { _STAMP = value; } }
        public int CID
        {
            get { return _CID; }
            set { _CID = value; OnPropertyChanged("CID"); }
        }

        public string DESCA
        {
            get { return _DESCA; }
            set { _DESCA = value; OnPropertyChanged("DESCA"); }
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

        /// <summary>
        /// Setting DisRate or DisAmount does not update Discount, and setting Discount does not
        /// update them. Each is stored and reported on its own.
        /// </summary>
        public decimal Discount
        {
            get { return _Discount; }
            set { _Discount = value; OnPropertyChanged("Discount"); }
        }
        /// <summary>
        /// This shares its name with ComboItems.comboid, but nothing in these classes keeps the two
        /// values equal; whoever builds the line sets both.
        /// </summary>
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
        public string MCODE
        {
            get => _MCODE; set
            {
                _MCODE = value; OnPropertyChanged("MCODE");
            }
        }
        public decimal Rate_A
        {
            get { return _Rate_A; }
            set
            {
                _Rate_A = value; OnPropertyChanged("Rate_A");
            }
        }
        /// <summary>
        /// The byte VAT matches DiscountInTotals.VAT rather than the bool on ComboItems.
        /// </summary>
        public byte VAT { get => _VAT; set { _VAT = value;OnPropertyChanged("VAT"); } }
    }

    /// <summary>
    /// Bulk scheme row. Quantity is the count bought and DiscountQuantity the count that receives
    /// DisRate.
    /// </summary>
    public class BulkItem : BaseModel
    {
        string _MCODE;
        string _DESCA;
        int _Quantity;
        /// <summary>
        /// Nothing here keeps DiscountQuantity at or below Quantity. For example, Quantity 2 with
        /// DiscountQuantity 5 is stored without complaint.
        /// </summary>
        int _DiscountQuantity;
        decimal _DisRate;
        public string MCODE
        {
            get => _MCODE;
            set
            {
                _MCODE = value;
                OnPropertyChanged("MCODE");
            }
        }

        public string DESCA
        {
            get => _DESCA;
            set
            {
                _DESCA = value;
                OnPropertyChanged("DESCA");
            }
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

        public int DiscountQuantity
        {
            get => _DiscountQuantity;
            set
            {
                _DiscountQuantity = value;
                OnPropertyChanged("DiscountQuantity");
            }
        }
        /// <summary>
        /// DisRate is decimal, like the rates on the other BaseModel classes.
        /// </summary>
        public decimal DisRate { get => _DisRate; set { _DisRate = value; OnPropertyChanged("DisRate"); } }
    }

    /// <summary>
    /// Total-range discount entry for a discount that applies if any items are bought.
    /// </summary>
    public class Discount_IfAnyItemsList : BaseModel
    {
        private decimal _DisAmount;
        private decimal _GreaterThan;
        private decimal _LessThan;
        private decimal _DisRate;
        string _GiftVoucher;
        public string GiftVoucher
        {
            get { return _GiftVoucher; }
            set { _GiftVoucher = value; OnPropertyChanged("GiftVoucher"); }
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

        public decimal GreaterThan
        {
            get { return _GreaterThan; }
            set { _GreaterThan = value; OnPropertyChanged("GreaterThan"); }
        }

        public decimal LessThan
        {
            get { return _LessThan; }
            set { _LessThan = value; OnPropertyChanged("LessThan"); }
        }
        /// <summary>
        /// Here STAMP is a double, while ComboList.STAMP is a decimal, so moving a value between
        /// them needs an explicit cast.
        /// </summary>
        private double _STAMP;

        /// <summary>
        /// Unlike the other properties, it raises no change notification.
        /// </summary>
        public double STAMP { get => _STAMP; set => _STAMP = value; }
    }
    /// <summary>
    /// Plain scheme record with no change notification, used for batch-aware discounts. Divisions,
    /// Branches and Batches are single strings, so several values have to be packed into one
    /// string.
    /// </summary>
    public class SchemeDiscountWithBatch
    {
        /// <summary>
        /// Plain auto-properties start at their defaults: 0 for numbers and null for strings. A
        /// record that is never filled in has SchemeID 0 and Priority 0.
        /// </summary>
        public int SchemeID { get; set; }
        public string Mcode { get; set; }
        /// <summary>
        /// These rates and amounts are doubles, while the BaseModel classes use decimal. C# needs
        /// an explicit cast in both directions, and converting a double to decimal can throw
        /// OverflowException for values outside decimal's range.
        /// </summary>
        public double SchemeDisRate { get; set; }
        public double SchemeDisAmount { get; set; }
        public string ComboId { get; set; }
        public string SchemeName { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// MinQty is a double, so a threshold such as 2.5 can be stored.
        /// </summary>
        public double MinQty { get; set; }

        public string SchemeType { get; set; }
        public string Divisions { get; set; }
        public string Branches { get; set; }

        /// <summary>
        /// These are int codes here, while SchemeRange uses DiscountRateTypeEnum for the rate type.
        /// </summary>
        public int DiscountType { get; set; }

        public int DiscountRateType { get; set; }
        /// <summary>
        /// CapAmount and CapQty both default to 0, so an unset cap cannot be told apart from a cap
        /// of zero.
        /// </summary>
        public double CapAmount { get; set; }
        public double CapQty { get; set; }

        /// <summary>
        /// Batches is a single string like Divisions and Branches. Splitting it into separate
        /// values is left to the code that reads it.
        /// </summary>
        public string Batches { get; set; }

        /// <summary>
        /// This is null until it is assigned, because no initialiser creates the list.
        /// </summary>
        public List<SchemeRange> Ranges { get; set; }

    }

    public class SchemeRange
    {
        /// <summary>
        /// Mcode and batch tie a range to an item and a batch. Both are null unless the creator
        /// sets them.
        /// </summary>
        public string Mcode { get; set; }
        public string batch { get; set; }
        public double Rate { get; set; }
        /// <summary>
        /// An enum property defaults to the member with value 0 of DiscountRateTypeEnum when the
        /// creator does not set it.
        /// </summary>
        public DiscountRateTypeEnum RateType { get; set; }
        /// <summary>
        /// Quantity is a double and starts at 0.
        /// </summary>
        public double Quantity { get; set; }
        /// <summary>
        /// Defaults to "byQty" when the source leaves it unset.
        /// </summary>
        public string RangeType { get; set; } = "byQty";
    }
}
