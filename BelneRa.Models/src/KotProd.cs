/*
 * Holds one kitchen order ticket line as observable properties. Each setter stores the value in
 * its backing field, then raises PropertyChanged through BaseModel with the property's own name,
 * so a bound view refreshes just that field. No setter checks whether the value changed or
 * recomputes another field, so assigning Quantity leaves AMOUNT, NAMNT and VAT as they were until
 * the caller sets them too. Quantities, rates and amounts are double here, not decimal.
 */
namespace BelneRa.Models
{
    /// <summary>
    /// A kitchen order ticket line (KOTPROD row) of a KotMain.
    /// </summary>
    public class KotProd : BaseModel
    {
        // The RMD_KOTPROD columns, as the KOT inserts bind them.
        private int _KOTID;
        /// <summary>
        /// The name string passed to OnPropertyChanged must match the property name exactly; a
        /// rename that misses the string leaves bindings to the new name without updates.
        /// </summary>
        public int KOTID { get { return _KOTID; } set { _KOTID = value; OnPropertyChanged("KOTID"); } }
        private string _TABLENO;
        public string TABLENO { get { return _TABLENO; } set { _TABLENO = value; OnPropertyChanged("TABLENO"); } }
        private DateTime _TRNDATE;
        /// <summary>
        /// TRNDATE is a DateTime, while KOTTIME and DispatchTime are strings, so whatever format
        /// those carry is set by the caller and not checked here.
        /// </summary>
        public DateTime TRNDATE { get { return _TRNDATE; } set { _TRNDATE = value; OnPropertyChanged("TRNDATE"); } }
        private string _MCODE;
        public string MCODE { get { return _MCODE; } set { _MCODE = value; OnPropertyChanged("MCODE"); } }
        private string _UNIT;
        public string UNIT { get { return _UNIT; } set { _UNIT = value; OnPropertyChanged("UNIT"); } }
        private double _Quantity;
        /// <summary>
        /// Quantity, RealQty and AltQty are three separately stored values; setting one does not
        /// convert into or copy to the others, so Quantity = 2 leaves RealQty at whatever it held
        /// (0 on a new line).
        /// </summary>
        public double Quantity { get { return _Quantity; } set { _Quantity = value; OnPropertyChanged("Quantity"); } }
        private double _RealQty;
        public double RealQty { get { return _RealQty; } set { _RealQty = value; OnPropertyChanged("RealQty"); } }
        private double _AltQty;
        public double AltQty { get { return _AltQty; } set { _AltQty = value; OnPropertyChanged("AltQty"); } }
        private double _RATE;
        public double RATE { get { return _RATE; } set { _RATE = value; OnPropertyChanged("RATE"); } }
        private double _AMOUNT;
        /// <summary>
        /// AMOUNT is not derived from Quantity and RATE here: for 2 × 250 the caller must assign
        /// 500 itself.
        /// </summary>
        public double AMOUNT { get { return _AMOUNT; } set { _AMOUNT = value; OnPropertyChanged("AMOUNT"); } }
        private double _DISCOUNT;
        public double DISCOUNT { get { return _DISCOUNT; } set { _DISCOUNT = value; OnPropertyChanged("DISCOUNT"); } }
        private double _VAT;
        public double VAT { get { return _VAT; } set { _VAT = value; OnPropertyChanged("VAT"); } }
        private double _REALRATE;
        public double REALRATE { get { return _REALRATE; } set { _REALRATE = value; OnPropertyChanged("REALRATE"); } }
        private string _IDIS;
        public string IDIS { get { return _IDIS; } set { _IDIS = value; OnPropertyChanged("IDIS"); } }
        private string _ALTUNIT;
        public string ALTUNIT { get { return _ALTUNIT; } set { _ALTUNIT = value; OnPropertyChanged("ALTUNIT"); } }
        private string _WAREHOUSE;
        public string WAREHOUSE { get { return _WAREHOUSE; } set { _WAREHOUSE = value; OnPropertyChanged("WAREHOUSE"); } }
        private int _KOT;
        public int KOT { get { return _KOT; } set { _KOT = value; OnPropertyChanged("KOT"); } }
        private int _SNO;
        /// <summary>
        /// SNO has no uniqueness check here; numbering the lines within a ticket is left to the
        /// code that fills them.
        /// </summary>
        public int SNO { get { return _SNO; } set { _SNO = value; OnPropertyChanged("SNO"); } }
        private string _ItemDesc;
        public string ItemDesc { get { return _ItemDesc; } set { _ItemDesc = value; OnPropertyChanged("ItemDesc"); } }
        private string _DIVISION;
        public string DIVISION { get { return _DIVISION; } set { _DIVISION = value; OnPropertyChanged("DIVISION"); } }
        private double _SERVICETAX;
        public double SERVICETAX { get { return _SERVICETAX; } set { _SERVICETAX = value; OnPropertyChanged("SERVICETAX"); } }
        private double _NAMNT;
        public double NAMNT { get { return _NAMNT; } set { _NAMNT = value; OnPropertyChanged("NAMNT"); } }
        private string _KOTTIME;
        public string KOTTIME { get { return _KOTTIME; } set { _KOTTIME = value; OnPropertyChanged("KOTTIME"); } }
        private byte _KitchenDispatch;
        /// <summary>
        /// KitchenDispatch, ISBOT and TAKEAWAY are bytes; each assignment raises PropertyChanged
        /// even when the same value is set again.
        /// </summary>
        public byte KitchenDispatch { get { return _KitchenDispatch; } set { _KitchenDispatch = value; OnPropertyChanged("KitchenDispatch"); } }
        private string _DispatchTime;
        public string DispatchTime { get { return _DispatchTime; } set { _DispatchTime = value; OnPropertyChanged("DispatchTime"); } }
        private string _DispatchUser;
        public string DispatchUser { get { return _DispatchUser; } set { _DispatchUser = value; OnPropertyChanged("DispatchUser"); } }
        private string _Remarks;
        public string Remarks { get { return _Remarks; } set { _Remarks = value; OnPropertyChanged("Remarks"); } }
        private byte _ISBOT;
        public byte ISBOT { get { return _ISBOT; } set { _ISBOT = value; OnPropertyChanged("ISBOT"); } }
        private string _ComboItem;
        public string ComboItem { get { return _ComboItem; } set { _ComboItem = value; OnPropertyChanged("ComboItem"); } }
        private double _ComboItemQty;
        /// <summary>
        /// ComboItemQty is a double kept apart from Quantity; setting either leaves the other
        /// untouched.
        /// </summary>
        public double ComboItemQty { get { return _ComboItemQty; } set { _ComboItemQty = value; OnPropertyChanged("ComboItemQty"); } }
        private string _WaiterName;
        public string WaiterName { get { return _WaiterName; } set { _WaiterName = value; OnPropertyChanged("WaiterName"); } }
        private int _REFSNO;
        public int REFSNO { get { return _REFSNO; } set { _REFSNO = value; OnPropertyChanged("REFSNO"); } }
        private string _RECEIPES;
        public string RECEIPES { get { return _RECEIPES; } set { _RECEIPES = value; OnPropertyChanged("RECEIPES"); } }
        private byte _TAKEAWAY;
        public byte TAKEAWAY { get { return _TAKEAWAY; } set { _TAKEAWAY = value; OnPropertyChanged("TAKEAWAY"); } }
    }
}
