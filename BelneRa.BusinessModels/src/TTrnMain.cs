/*
 * Keeps the header values of one voucher as a bindable object with no logic of its own. Each
 * property stores into its private field and then calls the inherited OnPropertyChanged with its
 * name as a string literal, on every assignment, even when the new value equals the old one. No
 * property reads or updates another, so totals, dates and their text forms stay exactly as the
 * caller last set them. Fields never assigned keep their type's default: null for text and
 * nullable dates, 0 for numbers, DateTime.MinValue for TRNDATE and TRN_DATE.
 */
using BelneRa.Models;
using System;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Voucher header columns (one TRNMAIN-style row). Every setter raises a change event with
    /// its own name; TrnMainBaseModel listens for EXRATE, TOTAMNT and INDDIS.
    /// </summary>
    public class TTrnMain : BaseModel
    {
        #region Private fields
        /// <summary>
        /// Each field is the store behind the like-named property below. Writing a field directly
        /// from inside this class changes the value without the change notification, so a listener
        /// that recomputes on it, or a bound view, would keep working from the old value.
        /// </summary>
        private string _VCHRNO;
        private string _CHALANNO;
        private string _DIVISION;
        private string _PhiscalID;
        private string _TRNMODE;
        private string _TRNUSER;
        private string _TRNAC;
        private string _PARAC;
        private string _REFBILL;
        private string _REFORDBILL;
        private string _BILLTO;
        private string _BILLTOADD;
        private string _BILLTOTEL;
        private string _BILLTOMOB;
        private string _MWAREHOUSE;
        private string _FCurrency;
        private string _CHEQUENO;
        private string _COSTCENTER;
        private string _REMARKS;
        private string _SHIFT;
        private string _MEMBERNO;
        private string _MEMBERNAME;
        private string _VoucherAbbName;
        private string _VoucherName;
        private string _VoucherPrefix;
        private string _guid;
        /// <summary>
        /// TRNDATE and TRN_DATE are plain DateTime, so an unset header holds DateTime.MinValue
        /// rather than null; code that must tell an unset date apart has to compare against that
        /// value.
        /// </summary>
        private DateTime _TRNDATE;
        private DateTime _TRN_DATE;
        /// <summary>
        /// CHEQUEDATE here, and the nullable dates further down, stay null until assigned, which
        /// lets a caller tell an absent date from a set one.
        /// </summary>
        private DateTime? _CHEQUEDATE;
        /// <summary>
        /// Held as int, not as the CNDN_MODE enum of the global helpers, so the import-purchase
        /// value from a GRN is stored and compared as 10. Setting it from the enum needs an
        /// explicit cast such as (int)CNDN_MODE.GRN_TO_IMPORT_PURCHASE, and inside this class the
        /// enum must be written with its namespace because the property name hides it.
        /// </summary>
        private int _CNDN_MODE;
        /// <summary>
        /// VATBILL and INDDIS are bytes, so they hold 0 to 255 and an int from a query or setting
        /// must be cast before it is assigned; in an unchecked context (byte)256 wraps to 0, in a
        /// checked one it throws OverflowException.
        /// </summary>
        private byte _VATBILL;
        private byte _INDDIS;
        /// <summary>
        /// IsTable is a bool, so unlike the byte flags it holds only false, its default, or true.
        /// </summary>
        private bool _IsTable;
        /// <summary>
        /// The money fields are decimal, so sums such as TAXABLE plus NONTAXABLE add in base 10
        /// without binary rounding error; none of them is derived here, and NETAMNT keeps its value
        /// when TOTAMNT, DCAMNT or VATAMNT change.
        /// </summary>
        private decimal _TOTAMNT;
        private decimal _DCAMNT;
        private decimal _NETAMNT;
        private decimal _VATAMNT;
        private decimal _TAXABLE;
        private decimal _NONTAXABLE;
        private decimal _ROUNDOFF;
        private decimal _NETWITHOUTROUNDOFF;
        private decimal _ServiceCharge;
        private decimal _STAX;
        private decimal _EXRATE;
        private VoucherTypeEnum _VoucherType;
        private VoucherTypeEnum _reverseVouchertype;
        /// <summary>
        /// BSDATE and TRNTIME are text with no parsing or format check, so whatever string is set
        /// is what listeners and the save see.
        /// </summary>
        private string _BSDATE;
        private string _TRNTIME;
        #endregion Private fields

        #region Public properties
        /// <summary>
        /// Pattern shared by every property: store first, then notify, so a handler reading VCHRNO
        /// during the event already sees the new value. The literal must match the property name
        /// exactly; a rename that misses it leaves listeners waiting on a name that is never
        /// raised.
        /// </summary>
        public string VCHRNO { get { return _VCHRNO; } set { _VCHRNO = value; OnPropertyChanged("VCHRNO"); } }
        public string CHALANNO { get { return _CHALANNO; } set { _CHALANNO = value; OnPropertyChanged("CHALANNO"); } }
        public string DIVISION { get { return _DIVISION; } set { _DIVISION = value; OnPropertyChanged("DIVISION"); } }
        /// <summary>
        /// Spelled PhiscalID, the same as TFCurrency.PhiscalID, while TBillPendingInfo spells it
        /// PHISCALID, so code copying between them must name both spellings.
        /// </summary>
        public string PhiscalID { get { return _PhiscalID; } set { _PhiscalID = value; OnPropertyChanged("PhiscalID"); } }
        public string TRNMODE { get { return _TRNMODE; } set { _TRNMODE = value; OnPropertyChanged("TRNMODE"); } }
        public string TRNUSER { get { return _TRNUSER; } set { _TRNUSER = value; OnPropertyChanged("TRNUSER"); } }
        public string TRNAC { get { return _TRNAC; } set { _TRNAC = value; OnPropertyChanged("TRNAC"); } }
        public string PARAC { get { return _PARAC; } set { _PARAC = value; OnPropertyChanged("PARAC"); } }
        public string REFBILL { get { return _REFBILL; } set { _REFBILL = value; OnPropertyChanged("REFBILL"); } }
        public string REFORDBILL { get { return _REFORDBILL; } set { _REFORDBILL = value; OnPropertyChanged("REFORDBILL"); } }
        public string BILLTO { get { return _BILLTO; } set { _BILLTO = value; OnPropertyChanged("BILLTO"); } }
        public string BILLTOADD { get { return _BILLTOADD; } set { _BILLTOADD = value; OnPropertyChanged("BILLTOADD"); } }
        public string BILLTOTEL { get { return _BILLTOTEL; } set { _BILLTOTEL = value; OnPropertyChanged("BILLTOTEL"); } }
        public string BILLTOMOB { get { return _BILLTOMOB; } set { _BILLTOMOB = value; OnPropertyChanged("BILLTOMOB"); } }
        public string MWAREHOUSE { get { return _MWAREHOUSE; } set { _MWAREHOUSE = value; OnPropertyChanged("MWAREHOUSE"); } }
        /// <summary>
        /// FCurrency has the same name and type as TFCurrency.FCurrency, and VCHRNO, DIVISION and
        /// PhiscalID match that class too, so those four values can be copied across one to one.
        /// </summary>
        public string FCurrency { get { return _FCurrency; } set { _FCurrency = value; OnPropertyChanged("FCurrency"); } }
        public string CHEQUENO { get { return _CHEQUENO; } set { _CHEQUENO = value; OnPropertyChanged("CHEQUENO"); } }
        public string COSTCENTER { get { return _COSTCENTER; } set { _COSTCENTER = value; OnPropertyChanged("COSTCENTER"); } }
        public string REMARKS { get { return _REMARKS; } set { _REMARKS = value; OnPropertyChanged("REMARKS"); } }
        public string SHIFT { get { return _SHIFT; } set { _SHIFT = value; OnPropertyChanged("SHIFT"); } }
        public string MEMBERNO { get { return _MEMBERNO; } set { _MEMBERNO = value; OnPropertyChanged("MEMBERNO"); } }
        public string MEMBERNAME { get { return _MEMBERNAME; } set { _MEMBERNAME = value; OnPropertyChanged("MEMBERNAME"); } }
        /// <summary>
        /// VoucherAbbName, VoucherName and VoucherPrefix are independent text values; none is built
        /// from the others here.
        /// </summary>
        public string VoucherAbbName { get { return _VoucherAbbName; } set { _VoucherAbbName = value; OnPropertyChanged("VoucherAbbName"); } }
        public string VoucherName { get { return _VoucherName; } set { _VoucherName = value; OnPropertyChanged("VoucherName"); } }
        public string VoucherPrefix { get { return _VoucherPrefix; } set { _VoucherPrefix = value; OnPropertyChanged("VoucherPrefix"); } }
        public string guid { get { return _guid; } set { _guid = value; OnPropertyChanged("guid"); } }
        /// <summary>
        /// TRNDATE and TRN_DATE are two separate stores: setting one leaves the other unchanged and
        /// raises only its own name, so code that needs them equal must set both.
        /// </summary>
        public DateTime TRNDATE { get { return _TRNDATE; } set { _TRNDATE = value; OnPropertyChanged("TRNDATE"); } }
        public DateTime TRN_DATE { get { return _TRN_DATE; } set { _TRN_DATE = value; OnPropertyChanged("TRN_DATE"); } }
        public DateTime? CHEQUEDATE { get { return _CHEQUEDATE; } set { _CHEQUEDATE = value; OnPropertyChanged("CHEQUEDATE"); } }
        public int CNDN_MODE { get { return _CNDN_MODE; } set { _CNDN_MODE = value; OnPropertyChanged("CNDN_MODE"); } }
        public byte VATBILL { get { return _VATBILL; } set { _VATBILL = value; OnPropertyChanged("VATBILL"); } }
        public byte INDDIS { get { return _INDDIS; } set { _INDDIS = value; OnPropertyChanged("INDDIS"); } }
        public bool IsTable { get { return _IsTable; } set { _IsTable = value; OnPropertyChanged("IsTable"); } }
        /// <summary>
        /// Assigning TOTAMNT raises its notification even when the same total is set again, so a
        /// listener that recalculates on it runs once per assignment, not once per actual change; a
        /// loop setting it line by line triggers that work each time.
        /// </summary>
        public decimal TOTAMNT { get { return _TOTAMNT; } set { _TOTAMNT = value; OnPropertyChanged("TOTAMNT"); } }
        public decimal DCAMNT { get { return _DCAMNT; } set { _DCAMNT = value; OnPropertyChanged("DCAMNT"); } }
        public decimal NETAMNT { get { return _NETAMNT; } set { _NETAMNT = value; OnPropertyChanged("NETAMNT"); } }
        public decimal VATAMNT { get { return _VATAMNT; } set { _VATAMNT = value; OnPropertyChanged("VATAMNT"); } }
        public decimal TAXABLE { get { return _TAXABLE; } set { _TAXABLE = value; OnPropertyChanged("TAXABLE"); } }
        public decimal NONTAXABLE { get { return _NONTAXABLE; } set { _NONTAXABLE = value; OnPropertyChanged("NONTAXABLE"); } }
        /// <summary>
        /// ROUNDOFF and NETWITHOUTROUNDOFF are kept apart from NETAMNT and nothing here ties them:
        /// setting NETWITHOUTROUNDOFF to 99.60 and ROUNDOFF to 0.40 leaves NETAMNT at whatever was
        /// last assigned, not 100.00.
        /// </summary>
        public decimal ROUNDOFF { get { return _ROUNDOFF; } set { _ROUNDOFF = value; OnPropertyChanged("ROUNDOFF"); } }
        public decimal NETWITHOUTROUNDOFF { get { return _NETWITHOUTROUNDOFF; } set { _NETWITHOUTROUNDOFF = value; OnPropertyChanged("NETWITHOUTROUNDOFF"); } }
        public decimal ServiceCharge { get { return _ServiceCharge; } set { _ServiceCharge = value; OnPropertyChanged("ServiceCharge"); } }
        public decimal STAX { get { return _STAX; } set { _STAX = value; OnPropertyChanged("STAX"); } }
        /// <summary>
        /// EXRATE starts at 0, not 1, so an amount multiplied by an unset rate comes out 0, as 250
        /// times 0 does, and an amount divided by it throws DivideByZeroException, as decimal
        /// division does.
        /// </summary>
        public decimal EXRATE { get { return _EXRATE; } set { _EXRATE = value; OnPropertyChanged("EXRATE"); } }
        public VoucherTypeEnum VoucherType { get { return _VoucherType; } set { _VoucherType = value; OnPropertyChanged("VoucherType"); } }
        /// <summary>
        /// The lower-case start of reverseVouchertype is part of the name raised and bound, so it
        /// must stay as written in both places.
        /// </summary>
        public VoucherTypeEnum reverseVouchertype { get { return _reverseVouchertype; } set { _reverseVouchertype = value; OnPropertyChanged("reverseVouchertype"); } }
        public string BSDATE { get { return _BSDATE; } set { _BSDATE = value; OnPropertyChanged("BSDATE"); } }
        public string TRNTIME { get { return _TRNTIME; } set { _TRNTIME = value; OnPropertyChanged("TRNTIME"); } }
        // Further header columns that the save statements bind by name (RMD_TRNMAIN, RMD_ORDERMAIN, INVMAIN).
        private double _STAMP; public double STAMP { get { return _STAMP; } set { _STAMP = value; OnPropertyChanged("STAMP"); } }
        /// <summary>
        /// NextNumber is an int that starts at 0; nothing here increments it, so each value comes
        /// from whoever sets it.
        /// </summary>
        private int _NextNumber; public int NextNumber { get { return _NextNumber; } set { _NextNumber = value; OnPropertyChanged("NextNumber"); } }
        private string _PCL; public string PCL { get { return _PCL; } set { _PCL = value; OnPropertyChanged("PCL"); } }
        private string _VNUM; public string VNUM { get { return _VNUM; } set { _VNUM = value; OnPropertyChanged("VNUM"); } }
        /// <summary>
        /// SalesManID and SALESMAN are separate stores, as are ROUTE and ROUTENAME; setting one of
        /// a pair does not fill the other.
        /// </summary>
        private string _SalesManID; public string SalesManID { get { return _SalesManID; } set { _SalesManID = value; OnPropertyChanged("SalesManID"); } }
        private string _SALESMAN; public string SALESMAN { get { return _SALESMAN; } set { _SALESMAN = value; OnPropertyChanged("SALESMAN"); } }
        private string _ROUTE; public string ROUTE { get { return _ROUTE; } set { _ROUTE = value; OnPropertyChanged("ROUTE"); } }
        private string _ROUTENAME; public string ROUTENAME { get { return _ROUTENAME; } set { _ROUTENAME = value; OnPropertyChanged("ROUTENAME"); } }
        /// <summary>
        /// EditUser and EDITTIME are independent too; setting the user does not stamp the time.
        /// </summary>
        private string _EditUser; public string EditUser { get { return _EditUser; } set { _EditUser = value; OnPropertyChanged("EditUser"); } }
        private string _TERMINAL; public string TERMINAL { get { return _TERMINAL; } set { _TERMINAL = value; OnPropertyChanged("TERMINAL"); } }
        private string _POSTUSER; public string POSTUSER { get { return _POSTUSER; } set { _POSTUSER = value; OnPropertyChanged("POSTUSER"); } }
        private string _FPOSTUSER; public string FPOSTUSER { get { return _FPOSTUSER; } set { _FPOSTUSER = value; OnPropertyChanged("FPOSTUSER"); } }
        private string _CHOLDER; public string CHOLDER { get { return _CHOLDER; } set { _CHOLDER = value; OnPropertyChanged("CHOLDER"); } }
        private string _CARDNO; public string CARDNO { get { return _CARDNO; } set { _CARDNO = value; OnPropertyChanged("CARDNO"); } }
        private string _DBUSER; public string DBUSER { get { return _DBUSER; } set { _DBUSER = value; OnPropertyChanged("DBUSER"); } }
        private string _HOSTID; public string HOSTID { get { return _HOSTID; } set { _HOSTID = value; OnPropertyChanged("HOSTID"); } }
        private string _JOBNO; public string JOBNO { get { return _JOBNO; } set { _JOBNO = value; OnPropertyChanged("JOBNO"); } }
        private string _POSTID; public string POSTID { get { return _POSTID; } set { _POSTID = value; OnPropertyChanged("POSTID"); } }
        private string _BRANCH; public string BRANCH { get { return _BRANCH; } set { _BRANCH = value; OnPropertyChanged("BRANCH"); } }
        private string _INVOICETYPE; public string INVOICETYPE { get { return _INVOICETYPE; } set { _INVOICETYPE = value; OnPropertyChanged("INVOICETYPE"); } }
        private string _ORDERS; public string ORDERS { get { return _ORDERS; } set { _ORDERS = value; OnPropertyChanged("ORDERS"); } }
        private string _RETTO; public string RETTO { get { return _RETTO; } set { _RETTO = value; OnPropertyChanged("RETTO"); } }
        private string _DELIVERYTIME; public string DELIVERYTIME { get { return _DELIVERYTIME; } set { _DELIVERYTIME = value; OnPropertyChanged("DELIVERYTIME"); } }
        private string _DELIVERYMITI; public string DELIVERYMITI { get { return _DELIVERYMITI; } set { _DELIVERYMITI = value; OnPropertyChanged("DELIVERYMITI"); } }
        private string _ORDERNO; public string ORDERNO { get { return _ORDERNO; } set { _ORDERNO = value; OnPropertyChanged("ORDERNO"); } }
        private string _ORDEXPMITI; public string ORDEXPMITI { get { return _ORDEXPMITI; } set { _ORDEXPMITI = value; OnPropertyChanged("ORDEXPMITI"); } }
        private string _ISSUEWARE; public string ISSUEWARE { get { return _ISSUEWARE; } set { _ISSUEWARE = value; OnPropertyChanged("ISSUEWARE"); } }
        private string _BATCHNO; public string BATCHNO { get { return _BATCHNO; } set { _BATCHNO = value; OnPropertyChanged("BATCHNO"); } }
        private string _ADJWARE; public string ADJWARE { get { return _ADJWARE; } set { _ADJWARE = value; OnPropertyChanged("ADJWARE"); } }
        private string _BATCHNAME; public string BATCHNAME { get { return _BATCHNAME; } set { _BATCHNAME = value; OnPropertyChanged("BATCHNAME"); } }
        private string _DPSNO; public string DPSNO { get { return _DPSNO; } set { _DPSNO = value; OnPropertyChanged("DPSNO"); } }
        private string _DELIVERYADDRESS; public string DELIVERYADDRESS { get { return _DELIVERYADDRESS; } set { _DELIVERYADDRESS = value; OnPropertyChanged("DELIVERYADDRESS"); } }
        private string _MOBILENO; public string MOBILENO { get { return _MOBILENO; } set { _MOBILENO = value; OnPropertyChanged("MOBILENO"); } }
        private string _LONGITUDE; public string LONGITUDE { get { return _LONGITUDE; } set { _LONGITUDE = value; OnPropertyChanged("LONGITUDE"); } }
        private string _LATITUDE; public string LATITUDE { get { return _LATITUDE; } set { _LATITUDE = value; OnPropertyChanged("LATITUDE"); } }
        private string _PRESCRIBEBY; public string PRESCRIBEBY { get { return _PRESCRIBEBY; } set { _PRESCRIBEBY = value; OnPropertyChanged("PRESCRIBEBY"); } }
        private string _DISPENSEBY; public string DISPENSEBY { get { return _DISPENSEBY; } set { _DISPENSEBY = value; OnPropertyChanged("DISPENSEBY"); } }
        private string _RECEIVEBY; public string RECEIVEBY { get { return _RECEIVEBY; } set { _RECEIVEBY = value; OnPropertyChanged("RECEIVEBY"); } }
        private string _CONFIRMEDBY; public string CONFIRMEDBY { get { return _CONFIRMEDBY; } set { _CONFIRMEDBY = value; OnPropertyChanged("CONFIRMEDBY"); } }
        private string _CardTranID; public string CardTranID { get { return _CardTranID; } set { _CardTranID = value; OnPropertyChanged("CardTranID"); } }
        private string _ReturnVchrID; public string ReturnVchrID { get { return _ReturnVchrID; } set { _ReturnVchrID = value; OnPropertyChanged("ReturnVchrID"); } }
        private string _TranID; public string TranID { get { return _TranID; } set { _TranID = value; OnPropertyChanged("TranID"); } }
        private string _VoucherStatus; public string VoucherStatus { get { return _VoucherStatus; } set { _VoucherStatus = value; OnPropertyChanged("VoucherStatus"); } }
        /// <summary>
        /// BS_DATE is a second text date beside BSDATE, with its own field and notification; they
        /// differ only by the underscore, so a binder matching names exactly treats them as two
        /// columns.
        /// </summary>
        private string _BS_DATE; public string BS_DATE { get { return _BS_DATE; } set { _BS_DATE = value; OnPropertyChanged("BS_DATE"); } }
        /// <summary>
        /// These nullable dates stay null until assigned; reading .Value on an unset one throws
        /// InvalidOperationException, so readers test HasValue or use GetValueOrDefault.
        /// </summary>
        private DateTime? _EDATE; public DateTime? EDATE { get { return _EDATE; } set { _EDATE = value; OnPropertyChanged("EDATE"); } }
        private DateTime? _DELIVERYDATE; public DateTime? DELIVERYDATE { get { return _DELIVERYDATE; } set { _DELIVERYDATE = value; OnPropertyChanged("DELIVERYDATE"); } }
        private DateTime? _DUEDATE; public DateTime? DUEDATE { get { return _DUEDATE; } set { _DUEDATE = value; OnPropertyChanged("DUEDATE"); } }
        private DateTime? _ORDEXPDATE; public DateTime? ORDEXPDATE { get { return _ORDEXPDATE; } set { _ORDEXPDATE = value; OnPropertyChanged("ORDEXPDATE"); } }
        private DateTime? _EDITTIME; public DateTime? EDITTIME { get { return _EDITTIME; } set { _EDITTIME = value; OnPropertyChanged("EDITTIME"); } }
        private DateTime? _CONFIRMEDTIME; public DateTime? CONFIRMEDTIME { get { return _CONFIRMEDTIME; } set { _CONFIRMEDTIME = value; OnPropertyChanged("CONFIRMEDTIME"); } }
        /// <summary>
        /// DCRATE is decimal here as in BatchPrice_Master.DCRATE, so a value copied between them
        /// keeps its precision without conversion.
        /// </summary>
        private decimal _DCRATE; public decimal DCRATE { get { return _DCRATE; } set { _DCRATE = value; OnPropertyChanged("DCRATE"); } }
        private decimal _ADVANCE; public decimal ADVANCE { get { return _ADVANCE; } set { _ADVANCE = value; OnPropertyChanged("ADVANCE"); } }
        private decimal _CREBATE; public decimal CREBATE { get { return _CREBATE; } set { _CREBATE = value; OnPropertyChanged("CREBATE"); } }
        private decimal _CREDIT; public decimal CREDIT { get { return _CREDIT; } set { _CREDIT = value; OnPropertyChanged("CREDIT"); } }
        private decimal _PARTRNAMNT; public decimal PARTRNAMNT { get { return _PARTRNAMNT; } set { _PARTRNAMNT = value; OnPropertyChanged("PARTRNAMNT"); } }
        private decimal _TOTALCASH; public decimal TOTALCASH { get { return _TOTALCASH; } set { _TOTALCASH = value; OnPropertyChanged("TOTALCASH"); } }
        private decimal _TOTALCREDIT; public decimal TOTALCREDIT { get { return _TOTALCREDIT; } set { _TOTALCREDIT = value; OnPropertyChanged("TOTALCREDIT"); } }
        private decimal _TOTALCREDITCARD; public decimal TOTALCREDITCARD { get { return _TOTALCREDITCARD; } set { _TOTALCREDITCARD = value; OnPropertyChanged("TOTALCREDITCARD"); } }
        private decimal _TOTALGIFTVOUCHER; public decimal TOTALGIFTVOUCHER { get { return _TOTALGIFTVOUCHER; } set { _TOTALGIFTVOUCHER = value; OnPropertyChanged("TOTALGIFTVOUCHER"); } }
        /// <summary>
        /// TENDER and CHANGE are both stored, not derived from each other or from NETAMNT; with 500
        /// tendered on a 430 net, CHANGE is 70 only if a caller computes and sets it.
        /// </summary>
        private decimal _TENDER; public decimal TENDER { get { return _TENDER; } set { _TENDER = value; OnPropertyChanged("TENDER"); } }
        private decimal _CHANGE; public decimal CHANGE { get { return _CHANGE; } set { _CHANGE = value; OnPropertyChanged("CHANGE"); } }
        private decimal _TOTALREBATE; public decimal TOTALREBATE { get { return _TOTALREBATE; } set { _TOTALREBATE = value; OnPropertyChanged("TOTALREBATE"); } }
        private decimal _DISVALUE; public decimal DISVALUE { get { return _DISVALUE; } set { _DISVALUE = value; OnPropertyChanged("DISVALUE"); } }
        private decimal _STAXVALUE; public decimal STAXVALUE { get { return _STAXVALUE; } set { _STAXVALUE = value; OnPropertyChanged("STAXVALUE"); } }
        private decimal _FLATDCAMNT; public decimal FLATDCAMNT { get { return _FLATDCAMNT; } set { _FLATDCAMNT = value; OnPropertyChanged("FLATDCAMNT"); } }
        private decimal _EXTRACHARGE; public decimal EXTRACHARGE { get { return _EXTRACHARGE; } set { _EXTRACHARGE = value; OnPropertyChanged("EXTRACHARGE"); } }
        /// <summary>
        /// STATUS, POST, EDITED and VMODE are plain ints starting at 0; nothing here limits them to
        /// particular values.
        /// </summary>
        private int _STATUS; public int STATUS { get { return _STATUS; } set { _STATUS = value; OnPropertyChanged("STATUS"); } }
        private int _POST; public int POST { get { return _POST; } set { _POST = value; OnPropertyChanged("POST"); } }
        private int _EDITED; public int EDITED { get { return _EDITED; } set { _EDITED = value; OnPropertyChanged("EDITED"); } }
        private int _VMODE; public int VMODE { get { return _VMODE; } set { _VMODE = value; OnPropertyChanged("VMODE"); } }
        private int _Customer_Count; public int Customer_Count { get { return _Customer_Count; } set { _Customer_Count = value; OnPropertyChanged("Customer_Count"); } }
        /// <summary>
        /// EXPORT is an int here but a string on the voucher line type, so a value moved between
        /// header and line must be converted, for example 1 to "1".
        /// </summary>
        private int _EXPORT; public int EXPORT { get { return _EXPORT; } set { _EXPORT = value; OnPropertyChanged("EXPORT"); } }
        #endregion Public properties
    }
}
