/*
 * Keeps the values of one voucher line as a bindable object: each property writes its private
 * field and then raises the inherited change notification under its own name, on every assignment.
 * For an overriding line type, the base setter of Quantity, RATE or IDIS, with its field and its
 * notification, runs only when the override calls base. Nothing is computed here: amounts,
 * discounts, taxes, quantities in other units and conversion factors keep exactly the values
 * callers set, and unset ones keep the defaults of their types.
 */
using BelneRa.Models;
using System;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Voucher line columns (one TRNPROD-style row). Every setter raises a change event with its
    /// own name. Quantity, RATE and IDIS are virtual: TrnProd overrides them.
    /// </summary>
    public class TTrnProd : BaseModel
    {
        #region Private fields
        /// <summary>
        /// Each field backs the property of the same name; only the base accessors can reach these
        /// private fields, so a subclass, including one that overrides Quantity, RATE or IDIS,
        /// reads and writes them through base.Quantity, base.RATE and base.IDIS.
        /// </summary>
        private string _MCODE;
        private string _ITEMDESC;
        private string _MENUCODE;
        private string _BC;
        private string _BATCH;
        private string _PBATCH;
        private string _ADJUSTBATCH;
        private string _UNIT;
        private string _ALTUNIT;
        private string _BASEUNIT;
        private string _PUNIT;
        private string _PMCODE;
        private string _PDESCA;
        private string _WAREHOUSE;
        private string _VCHRNO;
        private string _CHALANNO;
        private string _DIVISION;
        private string _PhiscalID;
        private string _RowMode;
        private string _GENERIC;
        private string _SCHEMESAPPLIED;
        /// <summary>
        /// _IDIS is text while the other discount values are decimal, so any arithmetic on it needs
        /// a parse first; StringExtensions.ToDecimal would turn null, empty or non-numeric text
        /// into 0.
        /// </summary>
        private string _IDIS;
        private VoucherTypeEnum _VoucherType;
        /// <summary>
        /// _STAMP is a double, as on the header and on TBillPendingInfo, while
        /// BatchPrice_Master.STAMP is a DateTime, so a stamp cannot be assigned between them
        /// without conversion.
        /// </summary>
        private double _STAMP;
        /// <summary>
        /// These quantity and rate fields start at 0, so a line never given a CONFACTOR carries 0,
        /// and 5 multiplied by that unset factor gives 0.
        /// </summary>
        private decimal _Quantity;
        private decimal _RATE;
        private decimal _RealQty;
        private decimal _REALQTY_IN;
        private decimal _AltQty;
        private decimal _ALTQTY_IN;
        private decimal _ALTERNATEQUANTIY;
        private decimal _ROUTQTY;
        private decimal _ALTRATE;
        private decimal _PRATE;
        private decimal _CRATE;
        private decimal _NCRATE;
        private decimal _ALTCONFACTOR;
        private decimal _CONFACTOR;
        private decimal _AMOUNT;
        private decimal _DISCOUNT;
        private decimal _INDDISCOUNT;
        private decimal _FLATDISCOUNT;
        private decimal _PROMOTION;
        private decimal _LOYALTY;
        private decimal _PrimaryDiscount;
        private decimal _SecondaryDiscount;
        private decimal _LiquiditionDiscount;
        private decimal _SERVICETAX;
        private decimal _TAXABLE;
        private decimal _NONTAXABLE;
        private decimal _VAT;
        private decimal _NETAMOUNT;
        private decimal _ECSAMOUNT;
        private decimal _GSTRATE;
        private decimal _EXRATE;
        private decimal _WEIGHT;
        private decimal _FREEQTY;
        /// <summary>
        /// ISVAT, ISSERVICECHARGE and HASECSCHARGE are bytes, not bools: they default to 0, take
        /// any value up to 255, and are read by numeric comparison rather than as true or false.
        /// </summary>
        private byte _ISVAT;
        private byte _ISSERVICECHARGE;
        private byte _HASECSCHARGE;
        private string _TRANTYPE;
        /// <summary>
        /// MFGDATE and EXPDATE are nullable, so a line without batch dates keeps null rather than
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _MFGDATE;
        private DateTime? _EXPDATE;
        #endregion Private fields

        #region Public properties
        /// <summary>
        /// Setter pattern for every property of the line: the field is written before the
        /// notification, so a handler sees the new MCODE; there is no equality check, so setting
        /// the same code again raises the event again.
        /// </summary>
        public string MCODE { get { return _MCODE; } set { _MCODE = value; OnPropertyChanged("MCODE"); } }
        public string ITEMDESC { get { return _ITEMDESC; } set { _ITEMDESC = value; OnPropertyChanged("ITEMDESC"); } }
        public string MENUCODE { get { return _MENUCODE; } set { _MENUCODE = value; OnPropertyChanged("MENUCODE"); } }
        public string BC { get { return _BC; } set { _BC = value; OnPropertyChanged("BC"); } }
        public string BATCH { get { return _BATCH; } set { _BATCH = value; OnPropertyChanged("BATCH"); } }
        public string PBATCH { get { return _PBATCH; } set { _PBATCH = value; OnPropertyChanged("PBATCH"); } }
        public string ADJUSTBATCH { get { return _ADJUSTBATCH; } set { _ADJUSTBATCH = value; OnPropertyChanged("ADJUSTBATCH"); } }
        public string UNIT { get { return _UNIT; } set { _UNIT = value; OnPropertyChanged("UNIT"); } }
        public string ALTUNIT { get { return _ALTUNIT; } set { _ALTUNIT = value; OnPropertyChanged("ALTUNIT"); } }
        public string BASEUNIT { get { return _BASEUNIT; } set { _BASEUNIT = value; OnPropertyChanged("BASEUNIT"); } }
        public string PUNIT { get { return _PUNIT; } set { _PUNIT = value; OnPropertyChanged("PUNIT"); } }
        public string PMCODE { get { return _PMCODE; } set { _PMCODE = value; OnPropertyChanged("PMCODE"); } }
        public string PDESCA { get { return _PDESCA; } set { _PDESCA = value; OnPropertyChanged("PDESCA"); } }
        public string WAREHOUSE { get { return _WAREHOUSE; } set { _WAREHOUSE = value; OnPropertyChanged("WAREHOUSE"); } }
        /// <summary>
        /// VCHRNO, DIVISION and PhiscalID on the line have the same names and types as on TTrnMain
        /// but are separate stores, so a line is tied to a header only by the values a caller
        /// copies in.
        /// </summary>
        public string VCHRNO { get { return _VCHRNO; } set { _VCHRNO = value; OnPropertyChanged("VCHRNO"); } }
        public string CHALANNO { get { return _CHALANNO; } set { _CHALANNO = value; OnPropertyChanged("CHALANNO"); } }
        public string DIVISION { get { return _DIVISION; } set { _DIVISION = value; OnPropertyChanged("DIVISION"); } }
        public string PhiscalID { get { return _PhiscalID; } set { _PhiscalID = value; OnPropertyChanged("PhiscalID"); } }
        /// <summary>
        /// RowMode is free text; nothing here checks its value.
        /// </summary>
        public string RowMode { get { return _RowMode; } set { _RowMode = value; OnPropertyChanged("RowMode"); } }
        public string GENERIC { get { return _GENERIC; } set { _GENERIC = value; OnPropertyChanged("GENERIC"); } }
        public string SCHEMESAPPLIED { get { return _SCHEMESAPPLIED; } set { _SCHEMESAPPLIED = value; OnPropertyChanged("SCHEMESAPPLIED"); } }
        /// <summary>
        /// IDIS is virtual: an override replaces both accessors, and the field and the "IDIS"
        /// notification here are touched only if it calls base.IDIS.
        /// </summary>
        public virtual string IDIS { get { return _IDIS; } set { _IDIS = value; OnPropertyChanged("IDIS"); } }
        public VoucherTypeEnum VoucherType { get { return _VoucherType; } set { _VoucherType = value; OnPropertyChanged("VoucherType"); } }
        public double STAMP { get { return _STAMP; } set { _STAMP = value; OnPropertyChanged("STAMP"); } }
        /// <summary>
        /// Because the backing field is private, an override of Quantity that stores the value
        /// elsewhere leaves _Quantity, and any reader of base.Quantity, at the old value.
        /// </summary>
        public virtual decimal Quantity { get { return _Quantity; } set { _Quantity = value; OnPropertyChanged("Quantity"); } }
        public virtual decimal RATE { get { return _RATE; } set { _RATE = value; OnPropertyChanged("RATE"); } }
        /// <summary>
        /// RealQty, REALQTY_IN, AltQty, ALTQTY_IN, ALTERNATEQUANTIY and BASEQUANTITY are
        /// independent stores; setting one never updates another, so a caller that changes a
        /// quantity must set each related value itself.
        /// </summary>
        public decimal RealQty { get { return _RealQty; } set { _RealQty = value; OnPropertyChanged("RealQty"); } }
        public decimal REALQTY_IN { get { return _REALQTY_IN; } set { _REALQTY_IN = value; OnPropertyChanged("REALQTY_IN"); } }
        public decimal AltQty { get { return _AltQty; } set { _AltQty = value; OnPropertyChanged("AltQty"); } }
        public decimal ALTQTY_IN { get { return _ALTQTY_IN; } set { _ALTQTY_IN = value; OnPropertyChanged("ALTQTY_IN"); } }
        /// <summary>
        /// The spelling ALTERNATEQUANTIY appears in the property and its literal alike, and binding
        /// is by name, so both must keep the same spelling as the column.
        /// </summary>
        public decimal ALTERNATEQUANTIY { get { return _ALTERNATEQUANTIY; } set { _ALTERNATEQUANTIY = value; OnPropertyChanged("ALTERNATEQUANTIY"); } }
        public decimal ROUTQTY { get { return _ROUTQTY; } set { _ROUTQTY = value; OnPropertyChanged("ROUTQTY"); } }
        public decimal ALTRATE { get { return _ALTRATE; } set { _ALTRATE = value; OnPropertyChanged("ALTRATE"); } }
        public decimal PRATE { get { return _PRATE; } set { _PRATE = value; OnPropertyChanged("PRATE"); } }
        /// <summary>
        /// PRATE, CRATE and NCRATE are independent of RATE; an override of RATE does not reach
        /// them.
        /// </summary>
        public decimal CRATE { get { return _CRATE; } set { _CRATE = value; OnPropertyChanged("CRATE"); } }
        public decimal NCRATE { get { return _NCRATE; } set { _NCRATE = value; OnPropertyChanged("NCRATE"); } }
        /// <summary>
        /// ALTCONFACTOR and CONFACTOR are stored only, never applied here: with Quantity 2 and
        /// CONFACTOR 12, nothing on this object becomes 24 unless a caller sets it.
        /// </summary>
        public decimal ALTCONFACTOR { get { return _ALTCONFACTOR; } set { _ALTCONFACTOR = value; OnPropertyChanged("ALTCONFACTOR"); } }
        public decimal CONFACTOR { get { return _CONFACTOR; } set { _CONFACTOR = value; OnPropertyChanged("CONFACTOR"); } }
        /// <summary>
        /// AMOUNT, the discount fields, TAXABLE, NONTAXABLE, VAT and NETAMOUNT do not recompute one
        /// another; a change to DISCOUNT leaves NETAMOUNT as it was until the caller sets it.
        /// </summary>
        public decimal AMOUNT { get { return _AMOUNT; } set { _AMOUNT = value; OnPropertyChanged("AMOUNT"); } }
        public decimal DISCOUNT { get { return _DISCOUNT; } set { _DISCOUNT = value; OnPropertyChanged("DISCOUNT"); } }
        public decimal INDDISCOUNT { get { return _INDDISCOUNT; } set { _INDDISCOUNT = value; OnPropertyChanged("INDDISCOUNT"); } }
        public decimal FLATDISCOUNT { get { return _FLATDISCOUNT; } set { _FLATDISCOUNT = value; OnPropertyChanged("FLATDISCOUNT"); } }
        public decimal PROMOTION { get { return _PROMOTION; } set { _PROMOTION = value; OnPropertyChanged("PROMOTION"); } }
        public decimal LOYALTY { get { return _LOYALTY; } set { _LOYALTY = value; OnPropertyChanged("LOYALTY"); } }
        public decimal PrimaryDiscount { get { return _PrimaryDiscount; } set { _PrimaryDiscount = value; OnPropertyChanged("PrimaryDiscount"); } }
        public decimal SecondaryDiscount { get { return _SecondaryDiscount; } set { _SecondaryDiscount = value; OnPropertyChanged("SecondaryDiscount"); } }
        /// <summary>
        /// LiquiditionDiscount keeps this spelling in name and literal; the binding and any
        /// listener rely on it.
        /// </summary>
        public decimal LiquiditionDiscount { get { return _LiquiditionDiscount; } set { _LiquiditionDiscount = value; OnPropertyChanged("LiquiditionDiscount"); } }
        public decimal SERVICETAX { get { return _SERVICETAX; } set { _SERVICETAX = value; OnPropertyChanged("SERVICETAX"); } }
        public decimal TAXABLE { get { return _TAXABLE; } set { _TAXABLE = value; OnPropertyChanged("TAXABLE"); } }
        public decimal NONTAXABLE { get { return _NONTAXABLE; } set { _NONTAXABLE = value; OnPropertyChanged("NONTAXABLE"); } }
        public decimal VAT { get { return _VAT; } set { _VAT = value; OnPropertyChanged("VAT"); } }
        public decimal NETAMOUNT { get { return _NETAMOUNT; } set { _NETAMOUNT = value; OnPropertyChanged("NETAMOUNT"); } }
        public decimal ECSAMOUNT { get { return _ECSAMOUNT; } set { _ECSAMOUNT = value; OnPropertyChanged("ECSAMOUNT"); } }
        /// <summary>
        /// GSTRATE and EXRATE start at 0 like every decimal here; an amount multiplied by an unset
        /// EXRATE becomes 0.
        /// </summary>
        public decimal GSTRATE { get { return _GSTRATE; } set { _GSTRATE = value; OnPropertyChanged("GSTRATE"); } }
        public decimal EXRATE { get { return _EXRATE; } set { _EXRATE = value; OnPropertyChanged("EXRATE"); } }
        public decimal WEIGHT { get { return _WEIGHT; } set { _WEIGHT = value; OnPropertyChanged("WEIGHT"); } }
        public decimal FREEQTY { get { return _FREEQTY; } set { _FREEQTY = value; OnPropertyChanged("FREEQTY"); } }
        public byte ISVAT { get { return _ISVAT; } set { _ISVAT = value; OnPropertyChanged("ISVAT"); } }
        public byte ISSERVICECHARGE { get { return _ISSERVICECHARGE; } set { _ISSERVICECHARGE = value; OnPropertyChanged("ISSERVICECHARGE"); } }
        public byte HASECSCHARGE { get { return _HASECSCHARGE; } set { _HASECSCHARGE = value; OnPropertyChanged("HASECSCHARGE"); } }
        public string TRANTYPE { get { return _TRANTYPE; } set { _TRANTYPE = value; OnPropertyChanged("TRANTYPE"); } }
        /// <summary>
        /// MFGDATE and EXPDATE have the same DateTime? type as BatchPrice_Master.MFGDATE and
        /// EXPDATE, so they copy across with null preserved.
        /// </summary>
        public DateTime? MFGDATE { get { return _MFGDATE; } set { _MFGDATE = value; OnPropertyChanged("MFGDATE"); } }
        public DateTime? EXPDATE { get { return _EXPDATE; } set { _EXPDATE = value; OnPropertyChanged("EXPDATE"); } }
        // Further line columns that the save statements bind by name (RMD_TRNPROD and its variants).
        private string _ADDITIONAL_SCHEME; public string ADDITIONAL_SCHEME { get { return _ADDITIONAL_SCHEME; } set { _ADDITIONAL_SCHEME = value; OnPropertyChanged("ADDITIONAL_SCHEME"); } }
        /// <summary>
        /// ADDITIONAL_SCHEME and ADDITIONAL_SCHEME_NO, like PrimarySchemeNo and SecondarySchemeNo
        /// further down, are separate text values with no link between them here.
        /// </summary>
        private string _ADDITIONAL_SCHEME_NO; public string ADDITIONAL_SCHEME_NO { get { return _ADDITIONAL_SCHEME_NO; } set { _ADDITIONAL_SCHEME_NO = value; OnPropertyChanged("ADDITIONAL_SCHEME_NO"); } }
        private string _BATCHID; public string BATCHID { get { return _BATCHID; } set { _BATCHID = value; OnPropertyChanged("BATCHID"); } }
        private string _BCODEID; public string BCODEID { get { return _BCODEID; } set { _BCODEID = value; OnPropertyChanged("BCODEID"); } }
        /// <summary>
        /// COSTCENTER here is the line's own value, separate from TTrnMain.COSTCENTER; setting the
        /// header's does not change it.
        /// </summary>
        private string _COSTCENTER; public string COSTCENTER { get { return _COSTCENTER; } set { _COSTCENTER = value; OnPropertyChanged("COSTCENTER"); } }
        private string _CUSTOM; public string CUSTOM { get { return _CUSTOM; } set { _CUSTOM = value; OnPropertyChanged("CUSTOM"); } }
        private string _INVOICENO; public string INVOICENO { get { return _INVOICENO; } set { _INVOICENO = value; OnPropertyChanged("INVOICENO"); } }
        private string _ISSUENO; public string ISSUENO { get { return _ISSUENO; } set { _ISSUENO = value; OnPropertyChanged("ISSUENO"); } }
        private string _ITEMTYPE; public string ITEMTYPE { get { return _ITEMTYPE; } set { _ITEMTYPE = value; OnPropertyChanged("ITEMTYPE"); } }
        private string _MANUFACTURER; public string MANUFACTURER { get { return _MANUFACTURER; } set { _MANUFACTURER = value; OnPropertyChanged("MANUFACTURER"); } }
        private string _SecondarySchemeNo; public string SecondarySchemeNo { get { return _SecondarySchemeNo; } set { _SecondarySchemeNo = value; OnPropertyChanged("SecondarySchemeNo"); } }
        private string _PRODCONDITION; public string PRODCONDITION { get { return _PRODCONDITION; } set { _PRODCONDITION = value; OnPropertyChanged("PRODCONDITION"); } }
        private string _PRODMODE; public string PRODMODE { get { return _PRODMODE; } set { _PRODMODE = value; OnPropertyChanged("PRODMODE"); } }
        private string _RECEIVEDTYPE; public string RECEIVEDTYPE { get { return _RECEIVEDTYPE; } set { _RECEIVEDTYPE = value; OnPropertyChanged("RECEIVEDTYPE"); } }
        private string _REFOPBILL; public string REFOPBILL { get { return _REFOPBILL; } set { _REFOPBILL = value; OnPropertyChanged("REFOPBILL"); } }
        private string _REMARKS; public string REMARKS { get { return _REMARKS; } set { _REMARKS = value; OnPropertyChanged("REMARKS"); } }
        private string _SALESMANID; public string SALESMANID { get { return _SALESMANID; } set { _SALESMANID = value; OnPropertyChanged("SALESMANID"); } }
        /// <summary>
        /// TRNAC on the line is likewise independent of the header's TRNAC.
        /// </summary>
        private string _TRNAC; public string TRNAC { get { return _TRNAC; } set { _TRNAC = value; OnPropertyChanged("TRNAC"); } }
        private string _DEFAULTPRICES; public string DEFAULTPRICES { get { return _DEFAULTPRICES; } set { _DEFAULTPRICES = value; OnPropertyChanged("DEFAULTPRICES"); } }
        /// <summary>
        /// EXPORT is a string on the line but an int on TTrnMain, so copying one to the other needs
        /// a conversion, such as int.Parse or ToString.
        /// </summary>
        private string _EXPORT; public string EXPORT { get { return _EXPORT; } set { _EXPORT = value; OnPropertyChanged("EXPORT"); } }
        private decimal _ALTRATE2; public decimal ALTRATE2 { get { return _ALTRATE2; } set { _ALTRATE2 = value; OnPropertyChanged("ALTRATE2"); } }
        /// <summary>
        /// BASEQUANTITY is its own store beside Quantity; overriding Quantity does not touch it.
        /// </summary>
        private decimal _BASEQUANTITY; public decimal BASEQUANTITY { get { return _BASEQUANTITY; } set { _BASEQUANTITY = value; OnPropertyChanged("BASEQUANTITY"); } }
        private decimal _CARTON; public decimal CARTON { get { return _CARTON; } set { _CARTON = value; OnPropertyChanged("CARTON"); } }
        private decimal _DRATE; public decimal DRATE { get { return _DRATE; } set { _DRATE = value; OnPropertyChanged("DRATE"); } }
        /// <summary>
        /// The rate fields INVRATE, REALRATE, SPRICE, VPRATE, VRATE, VSRATE, SellingPrice and the
        /// ALTRATE pair each hold what was last set, and none is derived from RATE.
        /// </summary>
        private decimal _INVRATE; public decimal INVRATE { get { return _INVRATE; } set { _INVRATE = value; OnPropertyChanged("INVRATE"); } }
        private decimal _OPQTY; public decimal OPQTY { get { return _OPQTY; } set { _OPQTY = value; OnPropertyChanged("OPQTY"); } }
        private decimal _PrimaryDiscountRate; public decimal PrimaryDiscountRate { get { return _PrimaryDiscountRate; } set { _PrimaryDiscountRate = value; OnPropertyChanged("PrimaryDiscountRate"); } }
        private decimal _REALRATE; public decimal REALRATE { get { return _REALRATE; } set { _REALRATE = value; OnPropertyChanged("REALRATE"); } }
        private decimal _REFBILLQTY; public decimal REFBILLQTY { get { return _REFBILLQTY; } set { _REFBILLQTY = value; OnPropertyChanged("REFBILLQTY"); } }
        private decimal _SPRICE; public decimal SPRICE { get { return _SPRICE; } set { _SPRICE = value; OnPropertyChanged("SPRICE"); } }
        private decimal _VPRATE; public decimal VPRATE { get { return _VPRATE; } set { _VPRATE = value; OnPropertyChanged("VPRATE"); } }
        private decimal _VRATE; public decimal VRATE { get { return _VRATE; } set { _VRATE = value; OnPropertyChanged("VRATE"); } }
        private decimal _VSRATE; public decimal VSRATE { get { return _VSRATE; } set { _VSRATE = value; OnPropertyChanged("VSRATE"); } }
        private decimal _SellingPrice; public decimal SellingPrice { get { return _SellingPrice; } set { _SellingPrice = value; OnPropertyChanged("SellingPrice"); } }
        /// <summary>
        /// ADDTIONALROW is an int starting at 0, spelled the same in its property name and its
        /// literal.
        /// </summary>
        private int _ADDTIONALROW; public int ADDTIONALROW { get { return _ADDTIONALROW; } set { _ADDTIONALROW = value; OnPropertyChanged("ADDTIONALROW"); } }
        /// <summary>
        /// COMPANYID has the same name and string type as BatchPrice_Master.COMPANYID, as do MCODE
        /// and WAREHOUSE, so these values copy across directly.
        /// </summary>
        private string _COMPANYID; public string COMPANYID { get { return _COMPANYID; } set { _COMPANYID = value; OnPropertyChanged("COMPANYID"); } }
        private string _PrimarySchemeNo; public string PrimarySchemeNo { get { return _PrimarySchemeNo; } set { _PrimarySchemeNo = value; OnPropertyChanged("PrimarySchemeNo"); } }
        #endregion Public properties
    }
}
