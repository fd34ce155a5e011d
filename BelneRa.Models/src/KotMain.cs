/*
 * Holds one order header as a change-notifying model: each property setter stores its value and
 * then calls OnPropertyChanged with that property's own name. The header owns its line items
 * through KotProdList, which the constructor creates empty. PrebillStatus and PHISCALID are plain
 * auto-properties with no notification. No logic here links the amounts, so the class only carries
 * values set from outside and computes none.
 */
using System.Collections.ObjectModel;

namespace BelneRa.Models
{
    public class KotMain : BaseModel
    {
        #region Private fields

        /// <summary>
        /// These backing fields are touched only by their matching properties below, so writing a
        /// field directly would store the value without calling OnPropertyChanged.
        /// </summary>
        private int _KOTID;
        private string _TABLENO;
        private DateTime _TRNDATE;
        private string _BSDATE;
        private string _TRNTIME;
        /// <summary>
        /// The amount fields are independent doubles: nothing here derives NETAMNT from TOTAMNT,
        /// DCAMNT, VATAMNT, STAX or ROUNDUP, so code that changes one amount must set the related
        /// ones itself.
        /// </summary>
        private double _TOTAMNT;
        private double _DCAMNT;
        private double _DCRATE;
        private double _VATAMNT;
        private double _NETAMNT;
        private string _WAITER;
        private string _TRNUSER;
        private byte _INDDIS;
        private string _REMARKS;
        private String _TERMINAL;
        private String _EDITUSER;
        private String _BILLNO;
        /// <summary>
        /// DCRATE2 is a string while DCRATE is a double, and the class converts between them
        /// nowhere.
        /// </summary>
        private string _DCRATE2;
        private String _DIVISION;
        private double _STAX;
        private string _MEMID;
        private string _BILLTO;
        private string _BILLTOVAT;
        private byte _FLG;
        private string _BILLTOADD;
        private double _ROUNDUP;
        private int _Pax;
        private ObservableCollection<KotProd> _KotProdList;
        #endregion Private fields

        #region Public propertties

        public int KOTID
        {
            get { return _KOTID; }
            set { _KOTID = value; OnPropertyChanged("KOTID"); }
        }
        public int Pax { get { return _Pax; } set { _Pax = value; OnPropertyChanged("Pax"); } }
        public double ROUNDUP { get { return _ROUNDUP; } set { _ROUNDUP = value; OnPropertyChanged("ROUNDUP"); } }
        public string BILLTOADD { get { return _BILLTOADD; } set { _BILLTOADD = value; OnPropertyChanged("BILLTOADD"); } }
        public byte FLG { get { return _FLG; } set { _FLG = value; OnPropertyChanged("FLG"); } }
        public string BILLTOVAT { get { return _BILLTOVAT; } set { _BILLTOVAT = value; OnPropertyChanged("BILLTOVAT"); } }
        public string BILLTO { get { return _BILLTO; } set { _BILLTO = value; OnPropertyChanged("BILLTO"); } }
        public string MEMID { get { return _MEMID; } set { _MEMID = value; OnPropertyChanged("MEMID"); } }
        public double STAX { get { return _STAX; } set { _STAX = value; OnPropertyChanged("STAX"); } }
        public string DIVISION { get { return _DIVISION; } set { _DIVISION = value; OnPropertyChanged("DIVISION"); } }
        public string DCRATE2 { get { return _DCRATE2; } set { _DCRATE2 = value; OnPropertyChanged("DCRATE2"); } }
        public string BILLNO { get { return _BILLNO; } set { _BILLNO = value; OnPropertyChanged("BILLNO"); } }
        public string EDITUSER { get { return _EDITUSER; } set { _EDITUSER = value; OnPropertyChanged("EDITUSER"); } }
        public string TERMINAL { get { return _TERMINAL; } set { _TERMINAL = value; OnPropertyChanged("TERMINAL"); } }
        public string REMARKS { get { return _REMARKS; } set { _REMARKS = value; OnPropertyChanged("REMARKS"); } }
        public byte INDDIS { get { return _INDDIS; } set { _INDDIS = value; OnPropertyChanged("INDDIS"); } }
        public string TRNUSER { get { return _TRNUSER; } set { _TRNUSER = value; OnPropertyChanged("TRNUSER"); } }
        public string WAITER { get { return _WAITER; } set { _WAITER = value; OnPropertyChanged("WAITER"); } }
        public double NETAMNT { get { return _NETAMNT; } set { _NETAMNT = value; OnPropertyChanged("NETAMNT"); } }
        public double VATAMNT { get { return _VATAMNT; } set { _VATAMNT = value; OnPropertyChanged("VATAMNT"); } }
        public double DCRATE { get { return _DCRATE; } set { _DCRATE = value; OnPropertyChanged("DCRATE"); } }
        public double DCAMNT { get { return _DCAMNT; } set { _DCAMNT = value; OnPropertyChanged("DCAMNT"); } }
        public double TOTAMNT { get { return _TOTAMNT; } set { _TOTAMNT = value; OnPropertyChanged("TOTAMNT"); } }
        public string TRNTIME { get { return _TRNTIME; } set { _TRNTIME = value; OnPropertyChanged("TRNTIME"); } }
        public string BSDATE { get { return _BSDATE; } set { _BSDATE = value; OnPropertyChanged("BSDATE"); } }
        public DateTime TRNDATE { get { return _TRNDATE; } set { _TRNDATE = value; OnPropertyChanged("TRNDATE"); } }
        public string TABLENO { get { return _TABLENO; } set { _TABLENO = value; OnPropertyChanged("TABLENO"); } }

        /// <summary>
        /// An auto-property, so unlike its neighbours, a change here raises no OnPropertyChanged
        /// call.
        /// </summary>
        public byte PrebillStatus { get; set; }

        #endregion Public propertties

        #region Collections

        /// <summary>
        /// The setter signals only when the whole collection is replaced; adding or removing items
        /// goes through the ObservableCollection's own CollectionChanged event, not through this
        /// setter.
        /// </summary>
        public ObservableCollection<KotProd> KotProdList { get { return _KotProdList; } set { _KotProdList = value; OnPropertyChanged("KotProdList"); } }

        #endregion Collections
        public KotMain()
        {

            // Assigning through the property leaves KotProdList non-null after construction, so
            // callers can add items at once; assigning null later is still possible.
            KotProdList = new ObservableCollection<KotProd>();
        }
        /// <summary>
        /// These fields and properties, declared after the constructor, follow the same
        /// store-then-notify pattern as those above.
        /// </summary>
        private int _CID;
        public int CID { get { return _CID; } set { _CID = value; OnPropertyChanged("CID"); } }
        private string _CREMARKS;
        public string CREMARKS { get { return _CREMARKS; } set { _CREMARKS = value; OnPropertyChanged("CREMARKS"); } }
        private string _CUSER;
        public string CUSER { get { return _CUSER; } set { _CUSER = value; OnPropertyChanged("CUSER"); } }
        private byte _MODE;
        public byte MODE { get { return _MODE; } set { _MODE = value; OnPropertyChanged("MODE"); } }

        /// <summary>
        /// Like PrebillStatus, an auto-property with no change notification.
        /// </summary>
        public string PHISCALID { get; set; }
    }
}
