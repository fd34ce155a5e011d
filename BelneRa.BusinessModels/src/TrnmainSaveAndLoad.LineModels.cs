/*
 * Plain data models for transaction lines. BatchWiseStockForSplit, PODetails, IMPORTDETAILS with
 * its IMPORT_DETAILS_PROD rows, BatchSelect, ReverseQty, TrnProdDetail and TrnSchemeApplied only
 * hold values and contain no logic. TrnProd extends TTrnProd: many of its setters store a value
 * and then call OnPropertyChanged with a name, while others are plain auto-properties that raise
 * nothing. Its F-prefixed members derive foreign-currency amounts from the base amounts and EXRATE
 * each time they are read. Clone gives a shallow copy.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using BelneRa.Models.Models;
using System;
using System.Collections.Generic;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
    }

    #region ModelClasses
    public class BatchWiseStockForSplit
    {
        public string ID { get; set; }
        public decimal LANDINGCOST { get; set; }
        public string MCODE { get; set; }
        public decimal STOCK { get; set; }
        public string BATCH { get; set; }
        public string BC { get; set; }
        public decimal SELLRATEBEFORETAX { get; set; }
        /// <summary>
        /// Both dates are nullable, so a batch with no expiry or manufacture date keeps null rather
        /// than DateTime.MinValue.
        /// </summary>
        public DateTime? EXPDATE { get; set; }
        public DateTime? MFGDATE { get; set; }
        public decimal COSTPRICE { get; set; }
        public bool IsOccupied { get; set; }
    }
    #region ForPurchase
    public class PODetails
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PHISCALID { get; set; }
        public string COMPANYID { get; set; }
        public string REF_PINO { get; set; }
        /// <summary>
        /// REF_PIDATE is a non-nullable DateTime, so a row that never sets it reads
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime REF_PIDATE { get; set; }
        public string MCODE { get; set; }
        public decimal DELIVERQTY { get; set; }
        public string UNIT { get; set; }
        public double STAMP { get; set; }
    }
    public class IMPORTDETAILS
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string SUPPLIER { get; set; }
        public string VOUCHERETYPE { get; set; }
        public string PHISCALID { get; set; }
        public double STAMP { get; set; }
        public string COMPANYID { get; set; }
        public string DOCUMENTNO { get; set; }
        public string LCNUM { get; set; }
        public decimal TAXABLE { get; set; }
        /// <summary>
        /// NONTAXABLE is the only storage. NOTAXABLE reads and writes it, so setting NOTAXABLE to
        /// 50 makes NONTAXABLE 50, and the reverse also holds.
        /// </summary>
        public decimal NONTAXABLE { get; set; }
        // The loaders read the column NTAXABLEVALUE as NOTAXABLE, here and in IMPORT_DETAILS_PROD.
        public decimal NOTAXABLE { get { return NONTAXABLE; } set { NONTAXABLE = value; } }
        public decimal VAT { get; set; }
        public decimal NETAMOUNT { get; set; }

        /// <summary>
        /// prodList has no initializer, so it is null until assigned and must be set before items
        /// are added.
        /// </summary>
        public List<IMPORT_DETAILS_PROD> prodList { get; set; }
    }
    public class IMPORT_DETAILS_PROD
    {
        public string ITEMNAME { get; set; }
        public decimal QUANTITY { get; set; }
        public decimal TAXABLE { get; set; }
        public decimal NONTAXABLE { get; set; }
        /// <summary>
        /// Same alias as in IMPORTDETAILS: NOTAXABLE and NONTAXABLE share one value.
        /// </summary>
        public decimal NOTAXABLE { get { return NONTAXABLE; } set { NONTAXABLE = value; } }
        public decimal VAT { get; set; }
        public decimal NETAMOUNT { get; set; }
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string DOCUMENTNO { get; set; }
        public string LCNUM { get; set; }
        public string SUPPLIER { get; set; }
        public string PHISCALID { get; set; }
        public string COMPANYID { get; set; }
        public string VOUCHERETYPE { get; set; }
    }
    #endregion
    public class BatchSelect
    {
        public string MCODE { get; set; }
        public string BATCH { get; set; }
        public decimal STOCK { get; set; }
    }
    public class ReverseQty
    {
        public decimal InQty { get; set; }
        public decimal OutQty { get; set; }
    }
    /// <summary>
    /// Line model built on TTrnProd. Setters written out in full notify on change, while
    /// auto-properties such as ALTMRP, PTYPE or OUTQTY raise nothing, so UI bound to them will not
    /// refresh by itself.
    /// </summary>
    public class TrnProd : TTrnProd, ICloneable
    {
        private int _Ptype;

        /// <summary>
        /// A public field rather than a property, so assigning it raises no change notification.
        /// </summary>
        public decimal INDIVIDUALDISCOUNT_WITHVAT;

        /// <summary>
        /// Ptype and PTYPE further down are separate members with separate storage, because C#
        /// names are case-sensitive. Only Ptype notifies.
        /// </summary>
        public int Ptype
        {
            get { return _Ptype; }
            set { _Ptype = value; OnPropertyChanged("Ptype"); }
        }
        private string _DESCRIPTION = "";
        public string DESCRIPTION
        {
            get { return _DESCRIPTION; }
            set { _DESCRIPTION = value; OnPropertyChanged("DESCRIPTION"); }
        }
        /// <summary>
        /// Starts as an empty string, so reads give "" rather than null until something else is
        /// assigned.
        /// </summary>
        public string SalesMan { get; set; } = string.Empty;
        private string _Supplier;
        public string Supplier
        {
            get { return _Supplier; }
            set { _Supplier = value; OnPropertyChanged("Supplier"); }
        }
        DataAccessLayer.Product _Product;
        /// <summary>
        /// Assigning a product also copies its MCODE into the line, and a null product sets MCODE
        /// to null through the ?. operator. The "Product" notification fires before MCODE is
        /// updated, so a handler reacting to it still sees the old code.
        /// </summary>
        public DataAccessLayer.Product Product
        {
            get { return _Product; }
            set
            {
                _Product = value;
                OnPropertyChanged("Product");
                this.MCODE = value?.MCODE;
            }
        }
        Discount _IndividualDiscount;
        public Discount IndividualDiscount
        {
            get { return _IndividualDiscount; }
            set
            {
                _IndividualDiscount = value;
                OnPropertyChanged("IndividualDiscount");
            }
        }
        UnitAndQty _unitQty;
        public UnitAndQty unitQty
        {
            get { return _unitQty; }
            set { _unitQty = value; OnPropertyChanged("unitQty"); }
        }

        string _SalesManNames;
        public string SalesManNames
        {
            get { return _SalesManNames; }
            set { _SalesManNames = value; OnPropertyChanged("SalesManNames"); }
        }
        #region Underlying Properties
        /// <summary>
        /// The backing field _MRP is declared further down. Member order does not matter in C#.
        /// </summary>
        public decimal MRP { get { return _MRP; } set { _MRP = value; OnPropertyChanged("MRP"); } }
        public decimal ALTMRP { get; set; }
        public int HasMulitplePrice { get; set; }
        public bool IsApproveStockSettlement { get; set; }
        public int REQEXPDATE { get; set; }
        public string SUPCODE { get; set; }
        public int WARRANTY { get; set; }
        public int ENABLEITEMWISEBATCH { get; set; }
        public int isApproved { get; set; }

        public string COMMENTS { get; set; }

        /// <summary>
        /// No initializer, so the list is null until assigned.
        /// </summary>
        public List<VoucherEdit> BatchWiseEditList { get; set; }
        public int HASVARIANT { get; set; }
        decimal _MRP;
        private string _MGROUP;
        public string MGROUP
        {
            get { return _MGROUP; }
            set { _MGROUP = value; OnPropertyChanged("MGROUP"); }
        }
        private string _Mcat;
        public string Mcat
        {
            get { return _Mcat; }
            set { _Mcat = value; OnPropertyChanged("Mcat"); }
        }

        decimal _QUANTITY2;
        public decimal QUANTITY2
        {
            get { return _QUANTITY2; }
            set { _QUANTITY2 = value; OnPropertyChanged("QUANTITY2"); }
        }


        bool _RowChecked;
        public bool RowChecked
        {
            get { return _RowChecked; }
            set { _RowChecked = value; OnPropertyChanged("RowChecked"); }
        }

        decimal _QuantityDifference;
        public decimal QuantityDifference
        {
            get { return _QuantityDifference; }
            set { _QuantityDifference = value; OnPropertyChanged("QuantityDifference"); }
        }

        decimal _STOCK;
        public decimal STOCK
        {
            get { return _STOCK; }
            set { _STOCK = value; OnPropertyChanged("STOCK"); }
        }

        string _LastPurchaseDate;
        public string LastPurchaseDate
        {
            get { return _LastPurchaseDate; }
            set { _LastPurchaseDate = value; OnPropertyChanged("LastPurchaseDate"); }
        }

        public int PTYPE { get; set; }
        public int UPC { get; set; }
        public string HS_Code { get; set; }
        public string PRICEID { get; set; }
        public decimal EDITABLEQTY { get; set; }
        public decimal TOTALOUTWARDSTOCK { get; set; }
        public decimal BILLEDQTY { get; set; }
        #endregion

        public int NATURETYPE { get; set; }
        public string guid { get; set; }
        public string PCL { get; set; }
        public int SNO { get; set; }

        /// <summary>
        /// The setter notifies only when the whole collection is replaced. Adding or removing
        /// vehicles is reported by the ObservableCollection itself.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Vehicle> _VehicleDetails;
        public System.Collections.ObjectModel.ObservableCollection<Vehicle> VehicleDetails
        {
            get { return _VehicleDetails; }
            set { _VehicleDetails = value; OnPropertyChanged("VehicleDetails"); }
        }

        public object VARIANTLIST { get; set; }
        public object VaraintDetailS { get; set; }
        public bool isDisabled { get; set; }


        List<ProductDetail> _ProdDetails;
        public List<ProductDetail> ProductDetails
        {
            get { return _ProdDetails; }
            set { _ProdDetails = value; OnPropertyChanged("ProdDetails"); }
        }

        public decimal OUTQTY { get; set; }

        /// <summary>
        /// The override forwards get and set straight to the base member, so any logic in the base
        /// accessors still runs.
        /// </summary>
        public override decimal Quantity
        {
            get { return base.Quantity; }
            set
            {
                base.Quantity = value;
            }
        }
        /// <summary>
        /// An auto-property override has its own storage, so any logic in the base RATE accessors
        /// is not reached through this type.
        /// </summary>
        public override decimal RATE { get; set; }
        public BatchStock SELECTEDBATCH { get; set; }
        /// <summary>
        /// Each F-value divides the stored amount by EXRATE, with 0 treated as 1 to avoid division
        /// by zero. Example: AMOUNT 1000 with EXRATE 125 gives FAMOUNT 8, and with EXRATE 0 it
        /// gives 1000. These are computed on every read and raise no notifications.
        /// </summary>
        public decimal FAMOUNT { get { return AMOUNT / (EXRATE == 0 ? 1 : EXRATE); } }
        public decimal FDISCOUNT { get { return DISCOUNT / (EXRATE == 0 ? 1 : EXRATE); } }
        public decimal FNETAMOUNT { get { return NETAMOUNT / (EXRATE == 0 ? 1 : EXRATE); } }
        public decimal FSERVICETAX { get { return SERVICETAX / (EXRATE == 0 ? 1 : EXRATE); } }
        public decimal FVAT { get { return VAT / (EXRATE == 0 ? 1 : EXRATE); } }
        /// <summary>
        /// GENERIC is a string, so it is converted with GParse.ToDecimal, divided the same way as
        /// the other F-values, and turned back into a string.
        /// </summary>
        public string FGENERIC { get { return (GParse.ToDecimal(GENERIC) / (EXRATE == 0 ? 1 : EXRATE)).ToString(); } }
        public string FROMCOMPANYID { get; set; }
        /// <summary>
        /// Forwards both accessors to the base IDIS unchanged.
        /// </summary>
        public override string IDIS
        {
            get { return base.IDIS; }
            set
            {
                base.IDIS = value;
            }
        }
        /// <summary>
        /// The backing field _TAKEAWAY is declared below the property.
        /// </summary>
        public byte TAKEAWAY
        {
            get { return _TAKEAWAY; }
            set { _TAKEAWAY = value; OnPropertyChanged("TAKEAWAY"); }
        }

        public string StartTime { get; set; }
        public string EndTime { get; set; }
        byte _TAKEAWAY;
        string _RECEIPES;
        public string RECEIPES
        {
            get { return _RECEIPES; }
            set { _RECEIPES = value; OnPropertyChanged("RECEIPES"); }
        }

        /// <summary>
        /// Declared dynamic, so member access on it is bound at run time and mistakes only surface
        /// when that code runs.
        /// </summary>
        public dynamic SELECTEDITEM { get; set; }

        public List<PriceRate> PClist { get; set; }
        public Rates ProductRates { get; set; }

        List<ReceipeProd> _ReceipeList;

        /// <summary>
        /// Unlike RECEIPES, this setter raises no change notification.
        /// </summary>
        public List<ReceipeProd> ReceipeList
        {
            get { return _ReceipeList; }
            set { _ReceipeList = value; }
        }
        public string ADJUSTMENTNEWRATE { get; set; }
        public decimal DIFFERENCEAMOUNT { get; set; }
        public bool inputMode { get; set; }
        public decimal EXCESSSTOCK { get; set; }
        public decimal SHORTAGESTOCK { get; set; }
        public decimal COUNTED_NOTINSTOCK { get; set; }
        public decimal INSTOCK_NOTCOUNTED { get; set; }
        public string FIXEDWAREHOUSE { get; set; }

        public int index { get; set; }
        public decimal INDDISCOUNTRATE { get; set; }
        #region Old Properties
        public decimal NWEIGHT { get; set; }
        #endregion
        /// <summary>
        /// MemberwiseClone copies fields one level deep. Reference members such as Product,
        /// IndividualDiscount, unitQty, VehicleDetails, ProductDetails and ReceipeList stay shared
        /// between the clone and the original, so changing a list through one changes it for both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        decimal _SELLRATEBEFORETAX;
        /// <summary>
        /// These rate properties keep explicit backing fields but, unlike MRP, raise no
        /// notification when set.
        /// </summary>
        public decimal SELLRATEBEFORETAX 
        { 
            get { return _SELLRATEBEFORETAX; } 
            set { _SELLRATEBEFORETAX = value; } 
        }
        decimal _W_SELLRATEBEFORETAX;

        public decimal W_SELLRATEBEFORETAX
        {
            get { return _W_SELLRATEBEFORETAX; }
            set { _W_SELLRATEBEFORETAX = value; }
        }
        decimal _W_MRP;

        public decimal W_MRP
        {
            get { return _W_MRP; }
            set { _W_MRP = value; }
        }
    }
    /// <summary>
    /// REALQTY and REALQTY_IN are stored separately per SNO line. Nothing here derives one from the
    /// other.
    /// </summary>
    public class TrnProdDetail
    {
        public string VCHRNO { get; set; }
        public string Division { get; set; }
        public string PHISCALID { get; set; }
        public string COMPANYID { get; set; }
        public string MCODE { get; set; }
        public decimal REALQTY { get; set; }
        public decimal REALQTY_IN { get; set; }
        public int SNO { get; set; }
        public string BATCHCODE { get; set; }
        public string BARCODE { get; set; }
        public string WAREHOUSE { get; set; }
    }
    /// <summary>
    /// SchemePercent, BUDGET and DISTRIBUTORBUDGET are double while the amounts are decimal, so
    /// arithmetic mixing them needs an explicit cast.
    /// </summary>
    public class TrnSchemeApplied
    {
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public string PhiscalID { get; set; }
        public string SchemeNo { get; set; }
        public double SchemePercent { get; set; }
        public decimal discountamount{ get; set; }
        public string CompanyId { get; set; }
        public double BUDGET { get; set; }
        public double DISTRIBUTORBUDGET { get; set; }
        public int SNO { get; set; }
        public string MCODE { get; set; }
        public int RETAILERLEVELSCHEME { get; set; }
        public decimal PrimarySchemeAmount { get; set; }
        public string PrimarySchemeNo { get; set; }
        public string SchemeSlab { get; set; }
    }
    #endregion
}
