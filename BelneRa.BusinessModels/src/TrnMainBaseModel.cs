/*
 * Holds one voucher: its header totals, item lines, tenders and discounts, and it turns those
 * totals into double-entry ledger rows in TrntranList. PrepareTranList stores the system settings
 * and calls one builder, chosen by VoucherType and settings flags. The sales, purchase, return and
 * branch-transfer builders start from a new, empty TrntranList and post through AddInTran, which
 * appends a debit row and its matching credit row. The journal, payment and receive builders first
 * read the rows already entered in TrntranList, then rebuild it through AddInTran1. The
 * FlatDiscountPercent and FlatDiscountValue setters feed SetFlatDiscount, which sets
 * TOTALFLATDISCOUNT either directly or after a yes/no answer arrives through VELLENOErrorHandler.
 * The constructors hook ProdList so that added lines take the voucher's keys, and a module
 * initializer adjusts Dapper's column mapping for this type and TrnProd.
 */
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Adds item lines, posting rows, tenders, discount state and printing details to the TTrnMain
    /// header. Clone uses MemberwiseClone, which is a shallow copy, so a clone shares ProdList,
    /// TrntranList, TenderList and every other collection and object with the original.
    /// </summary>
    public class TrnMainBaseModel : TTrnMain, ICloneable
    {
        public string Mode { get; set; }
        public int DOFULLRETURN { get; set; }
        public int DOMANUALSALESRETURN { get; set; }
        // The member who referred MEMBERNO; referral points are messaged to this member.
        public string REFERMEMBERNO { get; set; }
        // The points message of the last loyalty calculation or return on this bill.
        public Models.Models.MemPointMessageBody MemPointMessageBody { get; set; }
        public string STOCKMESSAGE { get; set; }
        private string _NextVno;
        public string NextVno
        {
            get { return _NextVno; }
            set
            {
                _NextVno = value;
                OnPropertyChanged("NextVno");
            }
        }

        private bool _showBsDate = false;


        private decimal _TOTALPROMOTION;
        private byte _ReplaceIndividualWithFlatDiscount;

        private decimal _TOTALINDDISCOUNT;


        private decimal _TOTALLOYALTY;

        private decimal _TOTALFLATDISCOUNT;

        /// <summary>
        /// PurchaseTranList, PurchaseReturnTranList and ImportPurchaseTranList fill these with
        /// TOTAMNT, VATAMNT, DCAMNT and NETAMNT when settings.EnablePurchaseBillCorrection is 1.
        /// </summary>
        private decimal EvatAmount;
        private decimal EnetAmount;
        private decimal EdisAmount;
        private decimal EtotAmount;

        private ObservableCollection<TrnProd> _AdditionProdList;
        private ObservableCollection<TrnTran> _AdditionTranList;

        private ObservableCollection<TrnProd> _ProdList;

        /// <summary>
        /// Only the constructors attach TrnProdList_CollectionChanged. A collection assigned
        /// through this setter gets no handler, so lines added to it later are not stamped with
        /// VCHRNO, DIVISION and PhiscalID. CombineEditedBatchListWithProd assigns its result here
        /// in this way.
        /// </summary>
        public ObservableCollection<TrnProd> ProdList
        {
            get { return _ProdList; }
            set
            {
                _ProdList = value;
                OnPropertyChanged("ProdList");
            }
        }

        private ObservableCollection<TrnProd> _NProdList;

        public List<TrnProd> ConsumptionProdList { get; set; }

        /// <summary>
        /// Backed by _NProdList. TrnProdList_CollectionChanged replaces it with a new, empty
        /// collection on every change to the hooked ProdList, so whatever was placed here is
        /// dropped when a line is added or removed.
        /// </summary>
        public ObservableCollection<TrnProd> FProdList
        {
            get { return _NProdList; }
            set
            {
                _NProdList = value;
                OnPropertyChanged("FProdList");
            }
        }
        private ObservableCollection<TrnProd> _DetailProdList;
        public ObservableCollection<TrnProd> DetailProdList
        {
            get { return _DetailProdList; }
            set
            {
                _DetailProdList = value;
                OnPropertyChanged("DetailProdList");
            }
        }

        private ObservableCollection<TrnProd> _MissedProdList;
        public ObservableCollection<TrnProd> MissedProdList
        {
            get { return _MissedProdList; }
            set
            {
                _MissedProdList = value;
                OnPropertyChanged("MissedProdList");
            }
        }
        /// <summary>
        /// The builders write their posting rows here. For Journal, PostDatedCheque, Receive,
        /// Payment and account-based credit notes, this collection must already hold the
        /// user-entered rows, because those builders read it before replacing it.
        /// </summary>
        public ObservableCollection<TrnTran> TrntranList { get; set; }

        
        public ObservableCollection<TrnProd> AdditionProdList
        {
            get { return _AdditionProdList; }
            set
            {
                _AdditionProdList = value;
                OnPropertyChanged("AdditionProdList");
            }
        }

        public ObservableCollection<TrnProd> ProdListWithDetailInfo { get; set; }

        public ObservableCollection<TrnTran> AdditionTranList
        {
            get { return _AdditionTranList; }
            set
            {
                _AdditionTranList = value;
                OnPropertyChanged("AdditionTranList");
            }
        }
        public ObservableCollection<PODetails> PODetailList { get; set; }
        public List<RecurringItems> RecurringItemList { get; set; }
        public List<CommissionChargeItems> CommissionItemList { get; set; }

        public IMPORTDETAILS IMPORTDETAILS { get; set; }
        public string BranchTransferAc { get; set; }
        public ObservableCollection<TrnSchemeApplied> DmsSchemesApplied { get; set; }
        public byte ReplaceIndividualWithFlatDiscount
        {
            get { return _ReplaceIndividualWithFlatDiscount; }
            set
            {
                _ReplaceIndividualWithFlatDiscount = value;
                OnPropertyChanged("ReplaceIndividualWithFlatDiscount");
            }
        }
        public decimal TOTALINDDISCOUNT
        {
            get { return _TOTALINDDISCOUNT; }
            set
            {
                _TOTALINDDISCOUNT = value;
                OnPropertyChanged("TOTALINDDISCOUNT");
            }
        }
    
        public decimal TOTALLOYALTY
        {
            get { return _TOTALLOYALTY; }
            set
            {
                _TOTALLOYALTY = value;
                OnPropertyChanged("TOTALLOYALTY");
            }
        }

        public decimal TOTALPROMOTION
        {
            get { return _TOTALPROMOTION; }
            set
            {
                _TOTALPROMOTION = value;
                OnPropertyChanged("TOTALPROMOTION");
            }
        }

        public SalesMan SalesPerson { get; set; }

        private ShippingInfo _Shipping;

        /// <summary>
        /// The getter creates an empty ShippingInfo on first read, and again after null was
        /// assigned, so a read never returns null. That lazy creation raises no change
        /// notification.
        /// </summary>
        public ShippingInfo Shipping
        {
            get
            {
                if (_Shipping == null)
                {
                    _Shipping = new ShippingInfo();
                }
                return _Shipping;
            }
            set
            {
                _Shipping = value;
                OnPropertyChanged("Shipping");
            }
        }

        public decimal TOTALDISCOUNT { get; set; }
        public decimal TOTALSECONDARYDISCOUNT { get; set; }
        public decimal TOTALPRIMARYDISCOUNT { get; set; }
        public decimal TOTALLIQUIDATIONDISCOUNT { get; set; }
        public decimal TOTALSQTY { get; set; }
        public string COMPANYID { get; set; }
        /// <summary>
        /// A plain auto-property that raises no change notification. SetFlatDiscount, the answer
        /// handler for its question and the FlatDiscountByPercent setter write it.
        /// </summary>
        public decimal TOTALFLATDISCOUNT { get; set; }
        public string tag { get; set; }
        public string NETAMOUNTINWORD { get; set; }
        public string GSTINWORD { get; set; }
        public BelneRa.Models.ShipToDetail shipToDetail { get; set; }
        public BelneRa.Models.WareHouseDetail warehouseDetail { get; set; }
        public List<object> OpeningBalanceBillDetail { get; set; }
        /// <summary>
        /// The posting builders, PrepareBatch for sales returns, createProdObject and AddInTran all
        /// read this, so it must be assigned first. PrepareTranList and
        /// CombineEditedBatchListWithProd assign it from their argument.
        /// </summary>
        public BelneRa.Models.SystemSettings settings { get; set; }
        public string HS_Code { get; set; }
        public string GEO { get; set; }
        private TCustomerProfile _BillCustomer;

        /// <summary>
        /// A non-null customer copies its name, address, PANNO and mobile number into the BILLTO
        /// fields, with PANNO going into BILLTOTEL. Assigning null keeps the BILLTO values already
        /// there. The notification is raised before the copy.
        /// </summary>
        public TCustomerProfile BillCustomer
        {
            get { return _BillCustomer; }
            set
            {
                _BillCustomer = value;
                OnPropertyChanged("BillCustomer");
                if (value != null)
                {
                    this.BILLTO = value.CUSTNAME;
                    this.BILLTOADD = value.ADDRESS;
                    this.BILLTOTEL = value.PANNO;
                    this.BILLTOMOB = value.MOBILENO;

                }
            }
        }

        /// <summary>
        /// The three discount objects start as new instances, so they are non-null until a caller
        /// assigns null.
        /// </summary>
        private Discount _BillDiscount = new Discount();

        public Discount BillDiscount
        {
            get { return _BillDiscount; }
            set { _BillDiscount = value; OnPropertyChanged("BillDiscount"); }
        }
        private Discount _FoodDiscount = new Discount();

        public Discount FoodDiscount
        {
            get { return _FoodDiscount; }
            set { _FoodDiscount = value; OnPropertyChanged("FoodDiscount"); }
        }

        private Discount _BeverageDiscount = new Discount();

        public Discount BeverageDiscount
        {
            get { return _BeverageDiscount; }
            set { _BeverageDiscount = value; OnPropertyChanged("BeverageDiscount"); }
        }



        private Order_Main _Order;

        public Order_Main Order
        {
            get { return _Order; }
            set
            {
                _Order = value;
                OnPropertyChanged("Order");
            }
        }

        public bool ShowBsDate
        {
            get { return _showBsDate; }
            set { _showBsDate = value; OnPropertyChanged("ShowBsDate"); }
        }

        private ObservableCollection<TBillTender> _TenderList;

        public ObservableCollection<TBillTender> TenderList
        {
            get { return _TenderList; }
            set { _TenderList = value; OnPropertyChanged("TenderList"); }
        }

        public ObservableCollection<TBillPendingInfo> BillPendingInfoList { get; set; }

        public TVchrRemark VoucherRemark { get; set; }


        public bool isDeliveryOrder { get; set; }
        public bool isVehicleSales { get; set; }


        public string PARTY_ORG_TYPE { get; set; }

        public string FROMCOMPANYID { get; set; }

        private Customer _Member;

        /// <summary>
        /// A non-null member copies MemberNo and MemberName into MEMBERNO and MEMBERNAME. Null
        /// keeps the previous values. The notification is raised after the copy.
        /// </summary>
        public Customer Member
        {
            get { return _Member; }
            set
            {
                _Member = value;
                if (value != null)
                {
                    this.MEMBERNO = value.MemberNo;
                    this.MEMBERNAME = value.MemberName;
                }
                OnPropertyChanged("Member");
            }
        }

        public bool isSelfBill { get; set; }
        public KotMain MainKotAfterSplit { get; set; }
        public KotMain TempKotAfterSplit { get; set; }
        public bool IsComplimentary { get; set; }
        public bool IsWholesale { get; set; }
        public int IsOffline { get; set; }
        private string _AdditionalCostJson;


        /// <summary>
        /// Converts the flat discount text into the voucher's foreign currency by dividing by
        /// EXRATE, and by 1 when EXRATE is zero. For example, a value of 50 with EXRATE 2 gives 25.
        /// This property raises no notification of its own; the flat discount setters raise
        /// "FFlatDiscountValue" for it.
        /// </summary>
        public string FFlatDiscountValue
        {
            get
            {
                if (this.EXRATE != 0)
                {
                    return (FlatDiscountValue.ToDecimal() / this.EXRATE).ToString();
                }
                return (FlatDiscountValue.ToDecimal() / 1).ToString();
            }
        }

        public int HOLDBILLID { get; set; }
        public bool IsMultiCurrencyModel { get; set; }

        private TFCurrency _MultiCurrency;
        public TFCurrency MultiCurrency
        {
            get { return _MultiCurrency; }
            set { _MultiCurrency = value; }
        }

        public bool IsAccountBase { get; set; }

        public string AdditionalCostJson
        {
            get { return _AdditionalCostJson; }
            set { _AdditionalCostJson = value; }
        }

        public string UnitCotsJson
        { get; set; }

        public bool SaveUnitCost { get; set; }

        public List<IndividualUnitCost> IndividualUnitCosts { get; set; }
        public List<RMD_JOURNAL_GST> JournalGstList { get; set; }
        public List<RMD_JOURNAL_ITCR> gstItcReversalList { get; set; }
        public string TRNACName { get; set; }

        /// <summary>
        /// Leaves voucher names, dates and prefix at their base defaults. It hooks ProdList so that
        /// added lines take the voucher keys, and it hooks the model's own PropertyChanged so that
        /// INDDIS, TOTAMNT and EXRATE changes are handled.
        /// </summary>
        public TrnMainBaseModel()
        {
            ProdList = new ObservableCollection<TrnProd>();
            ProdList.CollectionChanged += TrnProdList_CollectionChanged;
            this.PropertyChanged += TrnMainBaseModel_PropertyChanged;
        }

        /// <summary>
        /// The savers write the voucher's two-letter code (VoucherAbbName) into the column
        /// VoucherType, which the enum property cannot take. Vouchers read whole (select *: the day
        /// end, the import) take that column as VoucherAbbName, as the print loader reads it; their
        /// lines, which have no such property, leave it.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ReadVoucherCodeColumn()
        {
            // For each type, the byName map is built before the custom map is installed. Columns
            // other than VoucherType therefore still resolve through Dapper's default name
            // matching, and an unknown column yields a null property through the ?. operator.
            foreach (var type in new[] { typeof(TrnMainBaseModel), typeof(TrnProd) })
            {
                var byName = new Dapper.DefaultTypeMap(type);
                Dapper.SqlMapper.SetTypeMap(type, new Dapper.CustomPropertyTypeMap(type, (t, column) =>
                    string.Equals(column, "VoucherType", StringComparison.OrdinalIgnoreCase) ? t.GetProperty("VoucherAbbName") : byName.GetMember(column)?.Property));
            }
        }


        /// <summary>
        /// Sets both dates to today and takes VoucherAbbName, VoucherName, VoucherPrefix and
        /// reverseVouchertype from GlobalClass.GetDefaultVoucherName. The comparison is against "",
        /// so passing null as the prefix replaces the default prefix with null. A null division
        /// keeps DIVISION as it was.
        /// </summary>
        public TrnMainBaseModel(VoucherTypeEnum vouchertype, string voucherPrifix = "", string division = null)
        {
            TRNDATE = DateTime.Today;
            TRN_DATE = DateTime.Today;
            ProdList = new ObservableCollection<TrnProd>();
            ProdList.CollectionChanged += TrnProdList_CollectionChanged;
            this.VoucherType = vouchertype;
            string abbName;
            string name;
            string preFix;
            VoucherTypeEnum rverseVouchertype;
            (abbName, name, preFix, rverseVouchertype) = GlobalClass.GetDefaultVoucherName(vouchertype, VCHRNO);

            VoucherAbbName = abbName;
            VoucherName = name;
            VoucherPrefix = preFix;
            this.reverseVouchertype = rverseVouchertype;

            if (voucherPrifix != "")
            {
                VoucherPrefix = voucherPrifix;
            }

            if (division != null)
            {
                DIVISION = division;
            }


            ProdList.CollectionChanged += TrnProdList_CollectionChanged;
            this.PropertyChanged += TrnMainBaseModel_PropertyChanged;
        }



        /// <summary>
        /// Re-derives the four voucher names for a type. It overwrites any prefix the constructor
        /// took from its voucherPrifix argument.
        /// </summary>
        public void SetDefaultVoucherName(VoucherTypeEnum voucherType)
        {
            string abbName;
            string name;
            string preFix;
            VoucherTypeEnum rverseVouchertype;
            (abbName, name, preFix, rverseVouchertype) = GlobalClass.GetDefaultVoucherName(voucherType, VCHRNO);

            VoucherAbbName = abbName;
            VoucherName = name;
            VoucherPrefix = preFix;
            this.reverseVouchertype = rverseVouchertype;


        }

        public string SETTLEMENTMODE { get; set; }

        /// <summary>
        /// Each new line copies VCHRNO, DIVISION and PhiscalID as they are at the moment of adding;
        /// a later change to the voucher number is not pushed to lines already in the list. A Clear
        /// raises a Reset event whose OldItems is null, so cleared lines keep their
        /// tpod_PropertyChanged subscription.
        /// </summary>
        public void TrnProdList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.FProdList = new ObservableCollection<TrnProd>();
            if (e.NewItems != null)
            {
                foreach (TrnProd item in e.NewItems)
                {
                    item.VCHRNO = VCHRNO;
                    item.DIVISION = DIVISION;
                    item.PhiscalID = PhiscalID;
                    item.PropertyChanged += tpod_PropertyChanged;
                }
            }


            if (e.OldItems != null)
            {

                foreach (TrnProd item in e.OldItems)
                {
                    item.PropertyChanged -= tpod_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Because of the else-if, a Replace event, which carries both NewItems and OldItems, hooks
        /// the new rows but does not unhook the replaced ones.
        /// </summary>
        public void TrnTranList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TrnTran item in e.NewItems)
                {
                    item.VCHRNO = VCHRNO;
                    item.DIVISION = DIVISION;
                    item.PhiscalID = PhiscalID;
                    item.PropertyChanged += TTran_PropertyChanged;
                }
            }
            else if (e.OldItems != null)
            {
                foreach (TrnTran item in e.OldItems)
                {
                    item.PropertyChanged -= TTran_PropertyChanged;
                }
            }
        }

        private void TTran_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        public void tpod_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Reacts to the model's own notifications. INDDIS recomputes the flat discount. TOTAMNT
        /// re-raises "total" and "Ftotal" for bound views. EXRATE pushes the new rate to every
        /// line. SetFlatDiscount raises only "FlatDiscountValue", which is not handled here, so the
        /// recompute does not loop back.
        /// </summary>
        private void TrnMainBaseModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            if (e.PropertyName == "INDDIS")
            {

                SetFlatDiscount();
            }

            if (e.PropertyName == "TOTAMNT")
            {
                OnPropertyChanged("total");
                OnPropertyChanged("Ftotal");
            }

            if (e.PropertyName == "EXRATE")
            {
                // ToList takes a snapshot before the loop, so the loop walks the lines present at
                // this moment.
                ProdList.ToList().ForEach(x =>
                {
                    x.EXRATE = this.EXRATE;
                });
            }
        }


        /// <summary>
        /// The flat discount is kept twice. The string fields hold text as typed or formatted, and
        /// the decimal fields hold the numbers SetFlatDiscount actually uses.
        /// </summary>
        private string _FlatDiscountValue;
        public decimal _FlatDiscountValueDecimal = 0;
        private string _FlatDiscountPercent;
        public decimal _FlatDiscountPercentDecimal = 0;

        /// <summary>
        /// Write-only. It stores the percent text and notifies, but unlike FlatDiscountPercent it
        /// leaves _FlatDiscountPercentDecimal and TOTALFLATDISCOUNT as they were. The next
        /// SetFlatDiscount call sees non-empty text and applies whichever decimal percent was last
        /// parsed.
        /// </summary>
        public virtual string SetFlatDiscountPercent
        {
            set
            {
                this._FlatDiscountPercent = value;
                OnPropertyChanged("FlatDiscountPercent");
            }
        }
        /// <summary>
        /// Parses the text into _FlatDiscountPercentDecimal and recomputes through SetFlatDiscount.
        /// For example, lines whose GENERIC values sum to 2000 with a percent of "5" give a flat
        /// discount of 100. The setter writes the field behind FlatDiscountByPercent directly, so
        /// that property raises no notification and does not recompute.
        /// </summary>
        public string FlatDiscountPercent
        {
            get { return _FlatDiscountPercent; }

            set
            {
                this._FlatDiscountPercent = value;
                _FlatDiscountPercentDecimal = value.ToDecimal();
                _FlatDiscountByPercent = false;

                SetFlatDiscount();

                OnPropertyChanged("FlatDiscountPercent");
                OnPropertyChanged("FlatDiscountValue");
                OnPropertyChanged("FFlatDiscountValue");
            }
        }
        public string FlatDiscountValue
        {
            get
            {

                if (_FlatDiscountValue.ToDecimal() > 0)
                {
                    return $"{_FlatDiscountValue:#0.00}";
                }

                return _FlatDiscountValue;
            }

            // Text that is still being typed is stored without recalculation, so that a bound text
            // box keeps the typed characters. Only complete values reach _FlatDiscountValueDecimal
            // and SetFlatDiscount.
            set
            {

                // Null and the bare fractions ".0", ".00" and ".000" are stored as text only.
                if (value == null || value == ".0" || value == ".00" || value == ".000")
                {
                    _FlatDiscountValue = value;
                    OnPropertyChanged("FlatDiscountValue");
                    return;
                }

                // Text with more than one dot is dropped without notification, and the previous
                // value stays.
                if (value.ToCharArray().Count(c => c == '.') > 1) return;

                var splltValue = value.Split('.');
                if (splltValue.Length > 1)
                {
                    // A trailing dot, as in "12.", is kept as text so that typing can continue.
                    if (splltValue[1].Length == 0)
                    {
                        _FlatDiscountValue = value;
                        OnPropertyChanged("FlatDiscountValue");
                        return;
                    }


                    // A fraction ending in zero, such as "12.50" or "12.0", is stored as text
                    // only, and the decimal keeps its earlier value. Typing "12.5" and then
                    // "12.50" leaves the discount at 12.5.
                    if (splltValue[1].EndsWith("0"))
                    {
                        _FlatDiscountValue = value;
                        OnPropertyChanged("FlatDiscountValue");
                        return;
                    }
                }
                // SetFlatDiscount then overwrites the text with the formatted decimal. When
                // percent text is set, the amount is recomputed from the percent instead: with a
                // percent of "5" and GENERIC summing to 2000, typing "300" yields 100.
                this._FlatDiscountValueDecimal = value.ToDecimal();
                SetFlatDiscount();

                OnPropertyChanged("FlatDiscountValue");
                OnPropertyChanged("FFlatDiscountValue");
            }
        }


        /// <summary>
        /// Starts as true. The FlatDiscountPercent setter clears this field directly.
        /// </summary>
        private bool _FlatDiscountByPercent = true;

        public bool FlatDiscountByPercent
        {
            get { return _FlatDiscountByPercent; }

            // A zero _FlatDiscountValueDecimal leaves TOTALFLATDISCOUNT untouched. With true, the
            // decimal is a percent of NETAMNT: 10 on a NETAMNT of 5000 gives 500, and a value over
            // 100 shows a message, is reset to 0 and gives a discount of 0. With false, the
            // decimal is taken as the amount.
            set
            {
                _FlatDiscountByPercent = value;
                OnPropertyChanged("FlatDiscountByPercent");
                if (this._FlatDiscountValueDecimal != 0)
                {
                    if (value)
                    {
                        if (this._FlatDiscountValueDecimal > 100)
                        {
                            VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("Discount % cannot be greater than 100.So its default to zero", "Information"), null);
                            _FlatDiscountValueDecimal = 0;
                            this.OnPropertyChanged("FlatDiscountValue");
                        }
                        TOTALFLATDISCOUNT = (this.NETAMNT) * _FlatDiscountValueDecimal / 100;
                    }
                    else
                    {
                        TOTALFLATDISCOUNT = _FlatDiscountValueDecimal;
                    }
                }
            }
        }


        /// <summary>
        /// Sums each line's GENERIC value as the base for a percent discount, then stores the
        /// decimal as text with "##.###". That format drops trailing zeros and turns zero into an
        /// empty string, so 100 becomes "100" and 0 becomes "". The method needs a non-null
        /// ProdList, which both constructors create.
        /// </summary>
        public void SetFlatDiscount()
        {
            var totalAmountQty = ProdList.Sum(i => i.GENERIC.ToDecimal());

            if (!String.IsNullOrEmpty(this._FlatDiscountPercent))
            {
                this._FlatDiscountValueDecimal = (totalAmountQty * _FlatDiscountPercentDecimal) / 100;
            }
            this._FlatDiscountValue = _FlatDiscountValueDecimal.ToString("##.###");

            // When any line already has an individual discount, TOTALFLATDISCOUNT is not set here.
            // It is set later in VELLENOErrorHandler_VellenoRecevieMessageHandler, once the yes/no
            // answer arrives.
            if (ProdList.Any(x => x.INDDISCOUNT > 0))
            {
                // Removing the handler before adding it keeps at most one subscription from this
                // model, even if SetFlatDiscount runs again before an answer comes.
                VELLENOErrorHandler.VellenoRecevieMessageHandler -= VELLENOErrorHandler_VellenoRecevieMessageHandler;
                VELLENOErrorHandler.VellenoRecevieMessageHandler += VELLENOErrorHandler_VellenoRecevieMessageHandler;
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("Confirmation", "There is individual discount.Do you want to override the individual discount or continue with further discount?")
                { VellenoMessageType = VellenoExceptionArgs.MessageType.Question, YesNoCancel = VellenoExceptionArgs.MessageBoxEnum.YesNo }, null);
            }
            else
            {
                this.TOTALFLATDISCOUNT = this._FlatDiscountValueDecimal;
            }
            OnPropertyChanged("FlatDiscountValue");
        }

        /// <summary>
        /// Unsubscribes first, so the handler runs once per question. Both answers set the same
        /// TOTALFLATDISCOUNT; Yes also sets every line's INDDISCOUNT to zero, and No keeps the
        /// individual discounts alongside the flat one.
        /// </summary>
        void VELLENOErrorHandler_VellenoRecevieMessageHandler(object sender, VellenoExceptionArgs e)
        {
            VELLENOErrorHandler.VellenoRecevieMessageHandler -= VELLENOErrorHandler_VellenoRecevieMessageHandler;
            if (e.VellenoAnswer == VellenoExceptionArgs.AnwserType.Yes)
            {
                foreach (TrnProd item in ProdList)
                {
                    item.INDDISCOUNT = 0;
                }
                TOTALFLATDISCOUNT = _FlatDiscountValueDecimal;
            }
            else
            {
                TOTALFLATDISCOUNT = _FlatDiscountValueDecimal;
            }

        }

        /// <summary>
        /// Voucher types not listed in the switch leave TrntranList as it is. Every posting builder
        /// reads settings, so assigning it first is required; it also stays on the model for later
        /// calls to PrepareBatch and AddInTran.
        /// </summary>
        public void PrepareTranList(BelneRa.Models.SystemSettings settings, string extraCondition = "")
        {
            this.settings = settings;
            switch (this.VoucherType)
            {
                case VoucherTypeEnum.SalesInvoice:

                // SalesInvoice falls through to the same branch as sales orders, bills of material
                // and proforma invoices; only a sales invoice can take the tender split.
                case VoucherTypeEnum.SalesOrder:
                case VoucherTypeEnum.BillOfMaterial:
                case VoucherTypeEnum.SalesProformaInvoice:
                    TrntranList = new ObservableCollection<TrnTran>();
                    // The tender split applies only when there are tenders; without them the
                    // invoice takes the ordinary sales postings.
                    if (this.VoucherType == VoucherTypeEnum.SalesInvoice && settings.GblEnableMixedTenderMode == 1 && this.TenderList?.Count > 0)
                    {
                        SalesTranListForAbbTender();
                    }
                    else
                    {
                        SalesTranList();
                    }

                    break;
                case VoucherTypeEnum.PurchaseInvoice:
                    TrntranList = new ObservableCollection<TrnTran>();
                    // CNDN_MODE 10 routes the purchase to the import purchase account instead of
                    // settings.PurchaseAc.
                    if (this.CNDN_MODE == 10)
                    {
                        ImportPurchaseTranList();
                    }
                    else
                    {
                        PurchaseTranList();
                    }

                    break;
                case VoucherTypeEnum.SalesReturnInvoice:

                    this.TrntranList = new ObservableCollection<TrnTran>();
                    this.SalesReturnTranList();
                    break;
                case VoucherTypeEnum.DebitNoteInvoice:
                    // With no party account and a REFBILL starting with "SI", the debit note posts
                    // through SalesReturnTranListFroB2C against TRNAC; otherwise it takes the
                    // sales-return postings.
                    if (String.IsNullOrEmpty(PARAC) && this.REFBILL != null && this.REFBILL.StartsWith("SI"))
                    {
                        this.TrntranList = new ObservableCollection<TrnTran>();
                        this.SalesReturnTranListFroB2C();
                    }
                    else
                    {
                        this.TrntranList = new ObservableCollection<TrnTran>();
                        this.SalesReturnTranList();
                    }
                    break;
                case VoucherTypeEnum.PurchaseReturnInvoice:

                    this.TrntranList = new ObservableCollection<TrnTran>();
                    this.PurchaseReturnTranList();
                    break;
                case VoucherTypeEnum.CreditNoteInvoice:
                    // The account-based path keeps the existing TrntranList, because
                    // ReceiveTranList reads the entered rows from it before rebuilding it.
                    if (extraCondition == "accountbase" || tag == "accountbase")
                    {
                        ReceiveTranList();
                    }
                    else
                    {
                        this.TrntranList = new ObservableCollection<TrnTran>();
                        this.PurchaseReturnTranList();
                    }
                    break;
                case VoucherTypeEnum.BranchTransferOut:
                    this.TrntranList = new ObservableCollection<TrnTran>();
                    this.BranchTransferOutTranList();
                    break;
                case VoucherTypeEnum.BranchTransferIn:
                    this.TrntranList = new ObservableCollection<TrnTran>();
                    this.BranchTransferInTranList();
                    break;
                case VoucherTypeEnum.Journal:
                case VoucherTypeEnum.PostDatedCheque:
                    // Journal and post-dated cheque vouchers are rebuilt from the rows already in
                    // TrntranList, so that collection must be non-null here.
                    this.JournalTranList();
                    break;
                case VoucherTypeEnum.Receive:
                    this.ReceiveTranList();
                    break;
                case VoucherTypeEnum.Payment:
                    this.PaymentTranList();
                    break;

            }

        }
        /// <summary>
        /// Item-wise batches use the voucher number without dashes. Otherwise isCalnevio 0 uses the
        /// item code and any other value the voucher number.
        /// </summary>
        public void PrepareItemCodeAsBatch(int isCalnevio)
        {
            foreach (TrnProd item in this.ProdList)
            {
                if (item.ENABLEITEMWISEBATCH == 1)
                {
                    // Dashes are removed, so a VCHRNO of "A-12" gives the batch "A12".
                    item.BATCH = VCHRNO.Replace("-", "");
                }
                else
                {
                    item.BATCH = isCalnevio == 0 ? item.MCODE : this.VCHRNO;
                }

            }
        }
        /// <summary>
        /// Inbound stock vouchers give each line without a batch the voucher number without dashes.
        /// These are opening stock, purchase, branch transfer in, consumption, and sales returns
        /// when a reference bill is not compulsory or manual returns are enabled. Every other type
        /// overwrites all batches with VCHRNO, "-" and CRATE, so "P-7" with CRATE 3 gives "P-7-3".
        /// settings is read only when the type is a sales return.
        /// </summary>
        public void PrepareBatch()
        {
            if (this.VoucherType == VoucherTypeEnum.OPStock || this.VoucherType == VoucherTypeEnum.PurchaseInvoice || this.VoucherType == VoucherTypeEnum.Branchtransferin || this.VoucherType == VoucherTypeEnum.ConsumptionofGoods || (this.VoucherType == VoucherTypeEnum.SalesReturnInvoice && (settings.REFBILLCOMPULSORINCNOTE == 0 || settings.ENABLEMANUALSALESRETURN == 1)))
            {
                foreach (TrnProd item in ProdList)
                {
                    if (this.VoucherType == VoucherTypeEnum.ConsumptionofGoods && !string.IsNullOrEmpty(item.PBATCH))
                    {
                        // For consumption lines that carry a PBATCH, the batches "-1", "-2" and
                        // "-3" are kept, compared ignoring case. Any other batch is cleared, so
                        // the next step gives it the voucher-number batch.
                        string[] exceptedProdBatch = new string[] { "-1", "-2", "-3" };
                        if (!exceptedProdBatch.Any(x => x.Equals(item.BATCH, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            item.BATCH = "";
                        }
                    }
                    if (string.IsNullOrEmpty(item.BATCH))
                    {
                        item.BATCH = VCHRNO.Replace("-", "");
                    }
                }
            }
            else
            {
                foreach (TrnProd item in ProdList)
                {
                    item.BATCH = VCHRNO.ToString() + "-" + item.CRATE; ;
                }
            }
        }

        /// <summary>
        /// Splits each line that has a BatchWiseEditList into one line per batch with a positive
        /// quantity, plus an unbatched remainder line when the batches invoice less than the line
        /// quantity. The originals are then removed and the new lines appended at the end. For
        /// example, a quantity of 10 with batches invoicing 4 and 3 gives lines of 3 (no batch), 4
        /// and 3, and previousBatchListLength is 3.
        /// </summary>
        public void CombineEditedBatchListWithProd(BelneRa.Models.SystemSettings settings)
        {
            this.settings = settings;
            var removalList = new List<TrnProd>(ProdList);

            var createList = new List<TrnProd>();
            foreach (var item in ProdList)
            {
                if (item.BatchWiseEditList != null)
                {
                    decimal totalInvoiceQuantity = item.BatchWiseEditList.Sum(x => x.INVOICEQTY);
                    decimal diffQty = item.Quantity - totalInvoiceQuantity;
                    // The line's individual discount is shared by the batch lines and the
                    // unbatched remainder line, when there is one.
                    int previousBatchListLength = item.BatchWiseEditList.Count + (diffQty > 0 ? 1 : 0);

                    if (diffQty > 0)
                    {
                        TrnProd newprod = createProdObject(item, "", diffQty, previousBatchListLength);
                        createList.Add(newprod);
                    }

                    foreach (var batchItem in item.BatchWiseEditList)
                    {
                        decimal batch_qty = 0; ;
                        // When the batches together invoice more than the line quantity and the
                        // batch is editable, its ADJUSTQTY is used instead of INVOICEQTY. A line
                        // of 5 with batches invoicing 7 takes each batch's ADJUSTQTY.
                        if (batchItem.EDITABLEQTY == 0 || item.Quantity - totalInvoiceQuantity >= 0)
                        {
                            batch_qty = batchItem.INVOICEQTY;
                        }
                        else
                        {
                            batch_qty = batchItem.ADJUSTQTY;
                        }
                        if (batch_qty > 0)
                        {
                            TrnProd newprod = createProdObject(item, batchItem.BATCH, batch_qty, previousBatchListLength);
                            createList.Add(newprod);
                        }
                    }
                }
            }

            // Grouping the new lines by BC, MCODE, RATE and HASVARIANT yields one key per original
            // product, and each key is used to remove that original.
            var distinctProdInfo = createList.GroupBy(x => new { x.BC, x.MCODE, x.RATE, x.HASVARIANT }).Select(x => new TrnProd() { MCODE = x.Key.MCODE, BC = x.Key.BC, HASVARIANT = x.Key.HASVARIANT, RATE = x.Key.RATE });

            if (distinctProdInfo.Count() > 0)
            {
                foreach (TrnProd innerItem in distinctProdInfo)
                {
                    // Variant items also match on BC, others only on MCODE and RATE. Only the
                    // first matching original is removed per key, and a key with no match removes
                    // nothing, because List.Remove with null returns false.
                    if (innerItem.HASVARIANT == 1)
                        removalList.Remove(ProdList.FirstOrDefault(x => x.MCODE == innerItem.MCODE && x.RATE == innerItem.RATE && x.BC == innerItem.BC));
                    else
                        removalList.Remove(ProdList.FirstOrDefault(x => x.MCODE == innerItem.MCODE && x.RATE == innerItem.RATE));
                }
            }
            removalList.AddRange(createList);
            ProdList = new ObservableCollection<TrnProd>(removalList);
        }



        /// <summary>
        /// Copies an original line into a new line for one batch. A quantity entered in the
        /// alternate unit is converted to the base unit: 2 boxes with ALTCONFACTOR 12 give RealQty
        /// and Quantity 24 and AltQty 2. AMOUNT is RATE times that base quantity.
        /// </summary>
        public TrnProd createProdObject(TrnProd item, string BATCH, decimal qty, int previousBatchListLength)
        {

            decimal realQty = qty;
            if (item.ALTUNIT != item.BASEUNIT)
            {
                realQty = qty * item.ALTCONFACTOR;
            }
            var newprod = new TrnProd()
            {
                BATCH = BATCH,
                INDDISCOUNT = (item.INDDISCOUNTRATE == 0 && item.INDDISCOUNT > 0) ? (item.INDDISCOUNT / previousBatchListLength) : item.INDDISCOUNT,
                INDDISCOUNTRATE = item.INDDISCOUNTRATE,
                RATE = item.RATE,
                PRATE = item.RATE,
                ALTRATE = item.ALTRATE,
                HASVARIANT = item.HASVARIANT,
                UNIT = item.UNIT,
                BASEUNIT = item.BASEUNIT,
                ALTUNIT = item.ALTUNIT,
                ITEMDESC = item.ITEMDESC,
                Mcat = item.Mcat,
                MFGDATE = item.MFGDATE,
                EXPDATE = item.EXPDATE,
                VCHRNO = item.VCHRNO,
                CHALANNO = item.CHALANNO,
                DIVISION = item.DIVISION,
                MCODE = item.MCODE,
                VoucherType = item.VoucherType,
                PhiscalID = item.PhiscalID,
                STAMP = item.STAMP,
                WAREHOUSE = item.WAREHOUSE,
                guid = item.guid,
                MRP = item.MRP,
                BC = item.BC,
                RealQty = realQty,
                Quantity = realQty,
                AltQty = qty,
                RowMode = item.RowMode

                

            };
            newprod.AMOUNT = (newprod.RATE * newprod.Quantity);

            // A rate-based individual discount is recomputed on the new amount. An amount-based
            // one (rate 0) was split evenly in the initializer, so a discount of 30 over 3 lines
            // gives 10 each.
            if (item.INDDISCOUNTRATE > 0)
                newprod.INDDISCOUNT = (newprod.AMOUNT + newprod.ECSAMOUNT) * newprod.INDDISCOUNTRATE / 100;
            newprod.DISCOUNT = newprod.INDDISCOUNT;






            // VATRate is applied as a fraction, with no division by 100. With AMOUNT 240, a
            // discount of 10, no ECSAMOUNT or SERVICETAX, and a VATRate of 0.13, the taxable value
            // is 230, VAT is 29.9 and NETAMOUNT is 259.9.
            decimal IGST = ((newprod.AMOUNT + newprod.ECSAMOUNT - newprod.DISCOUNT + newprod.SERVICETAX) * settings.VATRate);


            // Non-VAT lines put the whole value after discount into NONTAXABLE, with zero TAXABLE
            // and VAT.
            if (item.ISVAT == 1)
            {
                newprod.TAXABLE = (newprod.AMOUNT + newprod.ECSAMOUNT - newprod.DISCOUNT + newprod.SERVICETAX);
                newprod.VAT = IGST;
            }
            else
            {
                newprod.TAXABLE = 0;
                newprod.VAT = 0;
                newprod.NONTAXABLE = (newprod.AMOUNT + newprod.ECSAMOUNT - newprod.DISCOUNT + newprod.SERVICETAX);
            }
            newprod.NETAMOUNT = (newprod.TAXABLE + newprod.NONTAXABLE + newprod.VAT + newprod.SERVICETAX);
            return newprod;

        }

        /// <summary>
        /// Debits the import purchase account with the value after discount, credited to TRNAC.
        /// TRNMODE must be non-null, because it is upper-cased whenever there is VAT.
        /// </summary>
        private void ImportPurchaseTranList()
        {
            if (settings.EnablePurchaseBillCorrection == 1)
            {
                this.EtotAmount = this.TOTAMNT;
                this.EvatAmount = this.VATAMNT;
                this.EdisAmount = this.DCAMNT;
                this.EnetAmount = this.NETAMNT;
                this.VATAMNT = this.EvatAmount;
                this.NETAMNT = this.EnetAmount;
            }

            this.AddInTran(settings.IMPORTPURCHASEAC, (this.TOTAMNT - this.DCAMNT), TRNAC, COSTCENTER);

            #region  ServiceCharge
            if (ServiceCharge > 0)
            {
                this.AddInTran(settings.ServiceTaxAc, this.ServiceCharge, this.TRNAC, COSTCENTER);
            }
            #endregion

            if (VATAMNT > 0)
            {
                // For a cash import, VAT is debited to the party account against TRNAC and the
                // method returns, so Vat_Purchase receives nothing.
                if (TRNMODE.ToUpper() == "CASH")
                {
                    this.AddInTran(this.PARAC, this.VATAMNT, this.TRNAC, COSTCENTER);
                    return;
                }
                this.AddInTran(settings.Vat_Purchase, VATAMNT, TRNAC, COSTCENTER);
            }

        }

        /// <summary>
        /// B2B posts by TRNMODE: credit purchases go against TRNAC, cash purchases against the
        /// party. Modes other than CASH and CREDIT post nothing in B2B. The purchase account
        /// takes the goods value after discount, taxable and non-taxable alike.
        /// </summary>
        private void PurchaseTranList()
        {
            if (settings.CompanyType?.ToUpper() == "B2B")
            {
                if (this.TRNMODE.ToUpper() == "CREDIT")
                {
                    AddInTran(this.settings.PurchaseAc, this.TOTAMNT - this.DCAMNT, this.TRNAC, COSTCENTER);
                    #region  ServiceCharge
                    if (ServiceCharge > 0)
                    {
                        AddInTran(this.settings.ServiceTaxAc, this.ServiceCharge, this.TRNAC, COSTCENTER);
                    }
                    #endregion
                    if (this.VATAMNT > 0)
                    {
                        this.AddInTran(this.settings.Vat_Purchase, this.VATAMNT, this.TRNAC, COSTCENTER);
                    }
                }
                if (this.TRNMODE.ToUpper() == "CASH")
                {
                    AddInTran(this.settings.PurchaseAc, this.TOTAMNT - this.DCAMNT, this.PARAC, COSTCENTER);
                    #region  ServiceCharge
                    if (ServiceCharge > 0)
                    {
                        AddInTran(this.settings.ServiceTaxAc, this.ServiceCharge, this.PARAC, COSTCENTER);
                    }
                    #endregion
                    if (this.VATAMNT > 0)
                    {
                        this.AddInTran(this.settings.Vat_Purchase, this.VATAMNT, this.PARAC, COSTCENTER);

                    }


                    // The reversal debits the party with TOTAMNT plus VATAMNT and credits cash in
                    // hand, so the party credits from the rows above are offset by a cash payment.
                    this.AddInTran(this.PARAC, (this.TOTAMNT + this.VATAMNT), this.settings.CASHINHAND_AC, COSTCENTER, "", "", "CASH PURCHASE REVERSED");
                }
            }
            else
            {
                // Outside B2B, every mode posts against TRNAC.
                if (settings.EnablePurchaseBillCorrection == 1)
                {
                    this.EtotAmount = this.TOTAMNT;
                    this.EvatAmount = this.VATAMNT;
                    this.EdisAmount = this.DCAMNT;
                    this.EnetAmount = this.NETAMNT;
                    this.VATAMNT = this.EvatAmount;
                    this.NETAMNT = this.EnetAmount;
                }

                AddInTran(this.settings.PurchaseAc, this.TOTAMNT - this.DCAMNT, this.TRNAC, COSTCENTER);
                #region  ServiceCharge
                if (ServiceCharge > 0)
                {
                    AddInTran(this.settings.ServiceTaxAc, this.ServiceCharge, this.TRNAC, COSTCENTER);
                }
                #endregion
                if (this.VATAMNT > 0)
                {
                    this.AddInTran(this.settings.Vat_Purchase, this.VATAMNT, this.TRNAC, COSTCENTER);

                }
            }

        }

        /// <summary>
        /// Mirrors the purchase postings. TRNAC or the party is debited, and the purchase-return,
        /// service-tax and purchase-VAT accounts are credited. In B2B the goods row uses the full
        /// TOTAMNT, with no discount subtracted.
        /// </summary>
        private void PurchaseReturnTranList()
        {
            if (settings.CompanyType?.ToUpper() == "B2B")
            {

                if (this.TRNMODE.ToUpper() == "CREDIT")
                {
                    AddInTran(this.TRNAC, this.TOTAMNT, this.settings.PurchaseReturnAc, COSTCENTER);
                    #region  ServiceCharge
                    if (ServiceCharge > 0)
                    {
                        AddInTran(this.TRNAC, this.ServiceCharge, this.settings.ServiceTaxAc, COSTCENTER);
                    }
                    #endregion
                    if (this.VATAMNT > 0)
                    {
                        this.AddInTran(this.TRNAC, this.VATAMNT, this.settings.Vat_Purchase, COSTCENTER);
                    }
                }
                if (this.TRNMODE.ToUpper() == "CASH")
                {
                    AddInTran(this.PARAC, TOTAMNT, this.settings.PurchaseReturnAc, COSTCENTER);
                    #region  ServiceCharge
                    if (ServiceCharge > 0)
                    {
                        AddInTran(this.PARAC, this.ServiceCharge, this.settings.ServiceTaxAc, COSTCENTER);
                    }
                    #endregion
                    if (VATAMNT > 0)
                    {
                        this.AddInTran(this.PARAC, VATAMNT, this.settings.Vat_Purchase, COSTCENTER);
                    }
                    // A cash return then moves TOTAMNT plus VATAMNT from the party to cash in
                    // hand.
                    this.AddInTran(this.settings.CASHINHAND_AC, this.TOTAMNT + this.VATAMNT, this.PARAC, COSTCENTER, "", "", "CASH PURCHASE REVERSED");
                }
            }
            else
            {
                if (settings.EnablePurchaseBillCorrection == 1)
                {
                    this.EtotAmount = this.TOTAMNT;
                    this.EvatAmount = this.VATAMNT;
                    this.EdisAmount = this.DCAMNT;
                    this.EnetAmount = this.NETAMNT;
                    this.VATAMNT = this.EvatAmount;
                    this.NETAMNT = this.EnetAmount;
                }

                // With the separate-discount setting off, the return account is credited with the
                // value after discount. With it on, the gross TOTAMNT is credited, a non-empty
                // SHIFT replaces PurchaseReturnAc as the credited account, and DCAMNT is posted on
                // its own row: DiscountAc is debited and TRNAC is credited.
                if (settings.GblSaveSeperateDiscountAccountInPurchase == 0)
                {
                    AddInTran(this.TRNAC, (this.TOTAMNT - this.DCAMNT), this.settings.PurchaseReturnAc, COSTCENTER);
                }
                else
                {
                    AddInTran(this.TRNAC, TOTAMNT, String.IsNullOrEmpty(SHIFT) ? this.settings.PurchaseReturnAc : SHIFT, COSTCENTER);
                    if (DCAMNT > 0)
                    {
                        AddInTran(this.settings.DiscountAc, DCAMNT, this.TRNAC, COSTCENTER);
                    }
                }
                #region  ServiceCharge
                if (ServiceCharge > 0)
                {
                    AddInTran(this.TRNAC, this.ServiceCharge, this.settings.ServiceTaxAc, COSTCENTER);
                }
                #endregion
                if (VATAMNT > 0)
                {
                    this.AddInTran(this.TRNAC, this.VATAMNT, this.settings.Vat_Purchase, COSTCENTER);
                }
            }
        }

        /// <summary>
        /// Setting 1 credits the branch-transfer-out account from the settings, 2 or higher credits
        /// the voucher's BranchTransferAc, and 0 or less posts nothing. The party is always the
        /// debited side.
        /// </summary>
        private void BranchTransferOutTranList()
        {
            if (settings.EnableAcBaseBranchTransfer == 1)
                this.AddInTran(PARAC, TOTAMNT, this.settings.BranchTransferOutAc, COSTCENTER);
            else if (settings.EnableAcBaseBranchTransfer >= 2)
            {
                this.AddInTran(this.PARAC, this.TOTAMNT, this.BranchTransferAc, COSTCENTER);
            }
        }

        /// <summary>
        /// Mirrors the transfer out. The branch-transfer-in account, or BranchTransferAc at setting
        /// 2 or higher, is debited and the party credited.
        /// </summary>
        private void BranchTransferInTranList()
        {
            if (settings.EnableAcBaseBranchTransfer == 1)
                this.AddInTran(this.settings.BranchTransferInAc, this.TOTAMNT, this.PARAC, COSTCENTER);
            else if (settings.EnableAcBaseBranchTransfer >= 2)
            {
                this.AddInTran(this.BranchTransferAc, this.TOTAMNT, this.PARAC, COSTCENTER);
            }
        }

        /// <summary>
        /// Splits a sales invoice across its tenders. Each tender's account takes the sales,
        /// service charge and VAT in proportion to its share of the tendered total.
        /// </summary>
        public void SalesTranListForAbbTender()
        {
            if (this.settings.GblEnableMixedTenderMode == 1)
            {
                if (this.TenderList?.Count > 0)
                {
                    // Both sides are rounded with Math.Round's default to-even rule before
                    // comparison, so 999.5 rounds to 1000 and 1000.5 also rounds to 1000. Tenders
                    // summing to zero pass only when NETAMNT rounds to zero or less, and the ratio
                    // below then throws DivideByZeroException.
                    if (Math.Round(this.TenderList.Sum(x => x.AMOUNT)) < Math.Round(this.NETAMNT))
                    {
                        throw new Exception($"Tender amount ({this.TenderList.Sum(x => x.AMOUNT)}) is less than bill amount ({Math.Round(this.NETAMNT)})");
                    }
                    foreach (var item in this.TenderList)
                    {
                        if (String.IsNullOrEmpty(item.ACCOUNT))
                            throw new Exception($"Tender {item.TRNMODE} Account not found for amount:{item.AMOUNT}");
                        // This tender's share of the total tendered. For example, tenders of 600 and 400 on
                        // a 1000 bill give 0.6 and 0.4, so sales of 900 post as 540 and 360.
                        var amountRatio = (item.AMOUNT / this.TenderList.Sum(x => x.AMOUNT));

                        // Shares are not rounded, and this method posts no round-off or
                        // discount-account rows.
                        AddInTran(item.ACCOUNT, ((this.TOTAMNT - this.DCAMNT) * amountRatio), this.settings.SalesAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);
                        if (ServiceCharge > 0)
                        {
                            if (String.IsNullOrEmpty(settings.ServiceTaxAc))
                                throw new Exception($"Service Tax Account not found.Cotact to admin");

                            this.AddInTran(item.ACCOUNT, (ServiceCharge * amountRatio), settings.ServiceTaxAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 2);
                        }
                        if (this.VATAMNT > 0)
                        {
                            this.AddInTran(item.ACCOUNT, (this.VATAMNT * amountRatio), this.settings.Vat_Sales, COSTCENTER);

                        }
                    }
                }
                else
                {
                    SalesTranList();
                }
            }
        }

        /// <summary>
        /// Checks for the sales and VAT accounts before posting anything, even when VATAMNT is
        /// zero. In the sales builders, SNO tags the row kind: 1 is sales, 2 service charge, 3 VAT,
        /// 4 discount, 5 round-off and 6 the cash adjustment, though some VAT rows pass none.
        /// </summary>
        public void SalesTranList()
        {


            if (string.IsNullOrEmpty(settings.SalesAc))
                throw new Exception("Sales Account not found.Contact to admin..");

            if (string.IsNullOrEmpty(settings.Vat_Sales))
                throw new Exception("Vat Account not found.Contact to admin..");


            // With mixed tenders, the sales, service and VAT values are split by each tender's
            // share, as in SalesTranListForAbbTender. A B2B sale with a party account posts every
            // share against the party; any other sale posts against each tender's own account.
            if (this.settings.GblEnableMixedTenderMode == 1 && this.TenderList?.Count > 0)
            {
                if (Math.Round(this.TenderList.Sum(x => x.AMOUNT)) < Math.Round(this.NETAMNT))
                {
                    throw new Exception($"Tender amount ({this.TenderList.Sum(x => x.AMOUNT)}) is less than bill amount ({Math.Round(this.NETAMNT)})");
                }
                foreach (var item in this.TenderList)
                {
                    if (String.IsNullOrEmpty(item.ACCOUNT))
                        throw new Exception($"Tender {item.TRNMODE} Account not found for amount:{item.AMOUNT}");
                    var amountRatio = item.AMOUNT / this.TenderList.Sum(x => x.AMOUNT);

                    // The tender accounts are checked above even in this branch, although the
                    // shares post to the party.
                    if (settings.CompanyType?.ToUpper() == "B2B" && !string.IsNullOrEmpty(PARAC))
                    {
                        AddInTran(this.PARAC, ((this.TOTAMNT - this.DCAMNT) * amountRatio), this.settings.SalesAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);
                        if (ServiceCharge > 0)
                        {
                            AddInTran(this.PARAC, (ServiceCharge * amountRatio), this.settings.ServiceTaxAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 2);
                        }
                        if (this.VATAMNT > 0)
                        {
                            this.AddInTran(this.PARAC, (this.VATAMNT * amountRatio), this.settings.Vat_Sales, COSTCENTER, "", "", "", 3);

                        }
                        // This sits inside the tender loop, so each tender moves its own share
                        // of NETAMNT.
                        if (TRNMODE.ToUpper() == "CASH" && settings.ALLOWCOUNTERSALES == 0)
                        {
                            AddInTran(this.settings.CASHINHAND_AC, this.NETAMNT * amountRatio, this.PARAC, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), "CASH SALES ADJUSTED WITH PARTY A/C", 6);
                        }
                    }
                    else
                    {

                        AddInTran(item.ACCOUNT, ((this.TOTAMNT - this.DCAMNT) * amountRatio), this.settings.SalesAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);
                        if (ServiceCharge > 0)
                        {
                            if (String.IsNullOrEmpty(settings.ServiceTaxAc))
                                throw new Exception($"Service Tax Account not found.Cotact to admin");

                            this.AddInTran(item.ACCOUNT, (ServiceCharge * amountRatio), settings.ServiceTaxAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 2);
                        }
                        if (this.VATAMNT > 0)
                        {
                            this.AddInTran(item.ACCOUNT, (this.VATAMNT * amountRatio), this.settings.Vat_Sales, COSTCENTER);

                        }
                    }
                }
            }
            else
            {
                // Without tenders, B2B counter cash sales (CASH with ALLOWCOUNTERSALES 1) debit
                // cash in hand directly. Any other sale debits the party, and a cash sale without
                // counter sales then moves the whole NETAMNT from the party to cash.
                if (settings.CompanyType?.ToUpper() == "B2B")
                {
                    if (TRNMODE.ToUpper() == "CASH" && settings.ALLOWCOUNTERSALES == 1)
                    {
                        AddInTran(this.settings.CASHINHAND_AC, this.TOTAMNT - this.DCAMNT, this.settings.SalesAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);

                    }
                    else
                    {
                        AddInTran(this.PARAC, this.TOTAMNT - this.DCAMNT, this.settings.SalesAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);
                    }
                    if (ServiceCharge > 0)
                    {
                        AddInTran((TRNMODE.ToUpper() == "CASH" && settings.ALLOWCOUNTERSALES == 1) ? this.settings.CASHINHAND_AC : this.PARAC, ServiceCharge, this.settings.ServiceTaxAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 2);
                    }
                    if (this.VATAMNT > 0)
                    {
                        if (TRNMODE.ToUpper() == "CASH" && settings.ALLOWCOUNTERSALES == 1)
                        {

                            AddInTran(this.settings.CASHINHAND_AC, this.VATAMNT, this.settings.Vat_Sales, COSTCENTER, "", "", "", 3);

                        }
                        else
                        {
                            this.AddInTran(this.PARAC, this.VATAMNT, this.settings.Vat_Sales, COSTCENTER, "", "", "", 3);
                        }
                    }
                    if (TRNMODE.ToUpper() == "CASH" && settings.ALLOWCOUNTERSALES == 0)
                    {
                        AddInTran(this.settings.CASHINHAND_AC, this.NETAMNT, this.PARAC, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), "CASH SALES ADJUSTED WITH PARTY A/C", 6);
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(settings.SalesAc))
                        throw new Exception("Sales Account not found.Contact to admin..");

                    if (string.IsNullOrEmpty(settings.RoundOffAc))
                        throw new Exception("Round Off  Account not found.Contact to admin..");

                    // Outside B2B, TRNAC is debited for sales after discount, service charge, VAT
                    // and round-off.
                    AddInTran(this.TRNAC, this.TOTAMNT - this.DCAMNT, this.settings.SalesAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);
                    if (ServiceCharge > 0)
                    {
                        this.AddInTran(this.TRNAC, this.ServiceCharge, this.settings.ServiceTaxAc, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 2);
                    }
                    if (VATAMNT > 0)
                    {
                        this.AddInTran(this.TRNAC, this.VATAMNT, this.settings.Vat_Sales, COSTCENTER, "", "", "", 3);
                    }
                    // Round-off is posted for any nonzero value, so a negative ROUNDOFF gives a
                    // negative debit on TRNAC and a negative credit on the round-off account.
                    if (ROUNDOFF != 0)
                    {
                        this.AddInTran(this.TRNAC, this.ROUNDOFF, this.settings.RoundOffAc, COSTCENTER, "", "", "", 5);
                    }

                    // With discount accounting on, the discount is debited to its own account and
                    // credited to sales, so sales carries the gross amount. For TOTAMNT 1000 and
                    // DCAMNT 100, sales is credited 900 plus 100, TRNAC is debited 900 and the
                    // discount account 100.
                    if (settings.DISACCOUNTINGINSBILLING == 1)
                    {
                        if (string.IsNullOrEmpty(settings.DISCOUNTONSALESAC))
                            throw new Exception("Discount Account not found.Contact to admin..");

                        if (DCAMNT > 0)
                        {

                            this.AddInTran(settings.DISCOUNTONSALESAC, this.DCAMNT, this.settings.SalesAc, COSTCENTER, "", "", "", 4);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the sales postings. The sales-return, service-tax and VAT accounts are debited
        /// and the party or TRNAC credited. This B2B test compares CompanyType with "B2B"
        /// case-sensitively, unlike the other builders, and it applies only to CREDIT mode; other
        /// B2B modes take the TRNAC branch.
        /// </summary>
        private void SalesReturnTranList()
        {
            if (settings.CompanyType == "B2B" && this.TRNMODE.ToUpper() == "CREDIT")
            {
                AddInTran(this.settings.SalesReturnAc, (TOTAMNT - DCAMNT), this.PARAC, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 1);
                if (ServiceCharge > 0)
                {
                    AddInTran(this.settings.ServiceTaxAc, ServiceCharge, this.PARAC, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), REMARKS, 2);
                }
                if (this.VATAMNT > 0)
                {
                    this.AddInTran(this.settings.Vat_Sales, this.VATAMNT, this.PARAC, COSTCENTER, "", "", "", 3);
                }


                if (this.TRNMODE.ToUpper() == "CASH")
                {
                    this.AddInTran(this.PARAC, this.NETAMNT, this.settings.CASHINHAND_AC, COSTCENTER, CHEQUENO, CHEQUEDATE == null ? null : CHEQUEDATE.Value.ToString("MM/dd/yyyy"), "CASH SALES ADJUSTED WITH PARTY A/C", 6);
                }
            }
            else
            {
                AddInTran(this.settings.SalesReturnAc, this.TOTAMNT - this.DCAMNT, this.TRNAC, COSTCENTER);
                if (ServiceCharge > 0)
                {
                    AddInTran(this.settings.ServiceTaxAc, ServiceCharge, this.TRNAC, COSTCENTER);
                }

                if (VATAMNT > 0)
                {
                    this.AddInTran(this.settings.Vat_Sales, this.VATAMNT, this.TRNAC, COSTCENTER, "", "", "", 3);
                }

                // With discount accounting on, the sales-return account is debited again with
                // DCAMNT, against the discount account, so it carries the gross TOTAMNT.
                if (settings.DISACCOUNTINGINSBILLING == 1)
                {
                    if (string.IsNullOrEmpty(settings.DISCOUNTONSALESAC))
                        throw new Exception("Discount Account not found.Contact to admin..");

                    if (DCAMNT > 0)
                    {

                        this.AddInTran(this.settings.SalesReturnAc, this.DCAMNT, settings.DISCOUNTONSALESAC, COSTCENTER, "", "", "", 4);

                    }
                }
            }
        }

        /// <summary>
        /// Posts the same rows as the TRNAC branch of SalesReturnTranList: sales return after
        /// discount, service charge, VAT, and the discount row when discount accounting is on.
        /// </summary>
        private void SalesReturnTranListFroB2C()
        {
            this.AddInTran(this.settings.SalesReturnAc, this.TOTAMNT - this.DCAMNT, this.TRNAC, COSTCENTER);

            if (ServiceCharge > 0)
            {
                this.AddInTran(this.settings.ServiceTaxAc, ServiceCharge, this.TRNAC, COSTCENTER);
            }

            if (this.VATAMNT > 0)
            {
                this.AddInTran(this.settings.Vat_Sales, this.VATAMNT, this.TRNAC, COSTCENTER, "", "", "", 3);

            }

            if (settings.DISACCOUNTINGINSBILLING == 1)
            {
                if (string.IsNullOrEmpty(settings.DISCOUNTONSALESAC))
                    throw new Exception("Discount Account not found.Contact to admin..");

                if (DCAMNT > 0)
                {

                    this.AddInTran(this.settings.SalesReturnAc, this.DCAMNT, settings.DISCOUNTONSALESAC, COSTCENTER, "", "", "", 4);

                }
            }
        }







        /// <summary>
        /// Rebuilds the journal from the rows already entered, which are those with an account and
        /// a nonzero side. EntrySNo and SNO both number them 1 to n in entry order. Rows without an
        /// AccountItem are numbered but left out of the posted pairs.
        /// </summary>
        public void JournalTranList()
        {
            var DramtTranAcList = TrntranList.Where(x => !String.IsNullOrEmpty(x.A_ACID) && (x.DRAMNT > 0 || x.CRAMNT > 0)).ToList();

            int i = 0;
            foreach (var item in DramtTranAcList)
            {
                i++;
                item.EntrySNo = i;
            }
            int sno = 0;
            foreach (var item in DramtTranAcList)
            {
                sno++;
                item.SNO = sno;
            }

            var totalamnt = DramtTranAcList.Sum(x => x.DRAMNT);
            var multiSubledgerJournalSno = 0;

            List<TrnTran> drTranAcList = DramtTranAcList.Where(x => x.DRAMNT != 0 && x.AccountItem != null).ToList();
            List<TrnTran> CrTranAcList = DramtTranAcList.Where(x => x.CRAMNT != 0 && x.AccountItem != null).ToList();
            TrntranList = new ObservableCollection<TrnTran>();
            // With more than one debit and more than one credit, no pairing can be derived. The
            // entered row objects themselves are re-added unchanged, except that each row's B_ACID
            // and its subledger rows point to its own account.
            if (drTranAcList.Count > 1 && CrTranAcList.Count > 1)

            {
                foreach (var item in DramtTranAcList)
                {
                    item.B_ACID = item.A_ACID;
                    if (item.SubledgerTranList != null)
                    {
                        foreach (TSubLedgerTran item1 in item.SubledgerTranList)
                        {
                            item1.B_ACID = item.A_ACID;
                            item1.SNO = item.SNO;
                        }
                    }
                    TrntranList.Add(item);
                }
            }
            else
            {
                // Otherwise each debit is paired with each credit, and the pair amount is the
                // credit times that debit's share of total debits. For debits 300 and 700 against
                // one credit of 1000, this gives pairs of 300 and 700; for one debit of 1000
                // against credits 400 and 600, it gives 400 and 600.
                foreach (var drItem in drTranAcList)
                {
                    decimal perFinalDrAmt = drItem.DRAMNT / totalamnt;

                    foreach (var crItem in CrTranAcList)
                    {
                        ObservableCollection<TSubLedgerTran> subledgerTranCrList = new ObservableCollection<TSubLedgerTran>();
                        ObservableCollection<TSubLedgerTran> subledgerTranDrList = new ObservableCollection<TSubLedgerTran>();

                        decimal _drAmount = crItem.CRAMNT * perFinalDrAmt;

                        // A subledgered account's subledger rows are rescaled to the pair amount
                        // by their share of the account's subledger total. Rows of 200 and 800
                        // under a pair of 500 become 100 and 400. Each subledgered side increments
                        // multiSubledgerJournalSno, which groups those rows with the pair.
                        if (drItem.AccountItem.HASSUBLEDGER == 1)
                        {
                            multiSubledgerJournalSno++;
                            var totalSubLedgerAmount = drItem.SubledgerTranList.Sum(x => x.DRAMNT);
                            foreach (var subledgerTranTranRow in drItem.SubledgerTranList)
                            {
                                if (subledgerTranTranRow.SubledgerItem != null && subledgerTranTranRow.DRAMNT != 0)
                                {
                                    subledgerTranCrList.Add(new TSubLedgerTran() { VCHRNO = VCHRNO, DIVISION = DIVISION, PhiscalID = PhiscalID, VoucherType = VoucherType, ACNAME = subledgerTranTranRow.ACNAME, A_ACID = subledgerTranTranRow.A_ACID, CRAMNT = subledgerTranTranRow.CRAMNT, DRAMNT = subledgerTranTranRow.DRAMNT / totalSubLedgerAmount * _drAmount, B_ACID = drItem.A_ACID, CHALANNO = subledgerTranTranRow.CHALANNO, NARATION = subledgerTranTranRow.NARATION, SubledgerItem = subledgerTranTranRow.SubledgerItem, TOACID = subledgerTranTranRow.TOACID, MultiJournalSno = multiSubledgerJournalSno, SNO = drItem.SNO });

                                }
                            }

                        }

                        AddInTran1(drItem.AccountItem, drItem.A_ACID, _drAmount, 0, drItem.NARATION1, drItem.NARATION, crItem.A_ACID, drItem.CostCenter, subledgerTranCrList, drItem.ChequeNo, drItem.ChequeDate, multiSubledgerJournalSno, (int)drItem.SNO, EntrySno: drItem.EntrySNo, drItem.TDSLIST?.ToList());

                        if (crItem.AccountItem.HASSUBLEDGER == 1)
                        {
                            multiSubledgerJournalSno++;
                            var totalSubLedgerAmount = crItem.SubledgerTranList.Sum(x => x.CRAMNT);
                            foreach (TSubLedgerTran subledgerTranTranRow in crItem.SubledgerTranList)
                            {
                                if (subledgerTranTranRow.SubledgerItem != null && subledgerTranTranRow.CRAMNT != 0)
                                {

                                    subledgerTranDrList.Add(new TSubLedgerTran() { VCHRNO = VCHRNO, DIVISION = DIVISION, PhiscalID = PhiscalID, VoucherType = VoucherType, ACNAME = subledgerTranTranRow.ACNAME, A_ACID = subledgerTranTranRow.A_ACID, DRAMNT = subledgerTranTranRow.DRAMNT, CRAMNT = subledgerTranTranRow.CRAMNT / totalSubLedgerAmount * _drAmount, B_ACID = crItem.A_ACID, CHALANNO = subledgerTranTranRow.CHALANNO, NARATION = subledgerTranTranRow.NARATION, SubledgerItem = subledgerTranTranRow.SubledgerItem, TOACID = subledgerTranTranRow.TOACID, MultiJournalSno = multiSubledgerJournalSno, SNO = crItem.SNO });
                                }
                            }
                        }
                        AddInTran1(crItem.AccountItem, crItem.A_ACID, 0, _drAmount, crItem.NARATION1, crItem.NARATION, drItem.A_ACID, crItem.CostCenter, subledgerTranDrList, crItem.ChequeNo, crItem.ChequeDate, multiSubledgerJournalSno, (int)crItem.SNO, crItem.EntrySNo, crItem.TDSLIST?.ToList());

                    }
                }
            }
        }

        /// <summary>
        /// Takes each entered row with an account and a positive debit. The row's account is
        /// debited and TRNAC is credited by the same amount, and the two resulting rows point at
        /// each other through B_ACID. Subledger rows keep their entered debit amounts without
        /// rescaling.
        /// </summary>
        public void PaymentTranList()
        {

            var paymentTranAccList = TrntranList.Where(x => !String.IsNullOrEmpty(x.A_ACID) && x.DRAMNT > 0).ToList();
            int i = 0;
            // TRNAC is wrapped in a TAcList that carries only ACID, so the credit rows have no
            // other account details.
            TAcList TRNACITEM = new TAcList() { ACID = this.TRNAC };
            int sno = 0;
            foreach (var item in paymentTranAccList)
            {
                i++;
                item.EntrySNo = i;
                sno++;
                item.SNO = sno;
            }
            TrntranList = new ObservableCollection<TrnTran>();

            var multiSubledgerJournalSno = 0;
            var paymentTranAcList = paymentTranAccList.Where(x => x.DRAMNT != 0 && x.AccountItem != null).ToList();

            foreach (var paymentTranAcItem in paymentTranAcList)
            {
                ObservableCollection<TSubLedgerTran> subledgerTranDrList = new ObservableCollection<TSubLedgerTran>();

                decimal _drAmount = paymentTranAcItem.DRAMNT;

                if (paymentTranAcItem.AccountItem.HASSUBLEDGER == 1)
                {
                    multiSubledgerJournalSno++;
                    foreach (var subledgerTranTranRow in paymentTranAcItem.SubledgerTranList)
                    {
                        if (subledgerTranTranRow.SubledgerItem != null && subledgerTranTranRow.DRAMNT != 0)
                        {
                            subledgerTranDrList.Add(new TSubLedgerTran() { VCHRNO = VCHRNO, DIVISION = DIVISION, PhiscalID = PhiscalID, VoucherType = VoucherType, ACNAME = subledgerTranTranRow.ACNAME, A_ACID = subledgerTranTranRow.A_ACID, CRAMNT = 0, DRAMNT = subledgerTranTranRow.DRAMNT, B_ACID = paymentTranAcItem.A_ACID, CHALANNO = subledgerTranTranRow.CHALANNO, NARATION = subledgerTranTranRow.NARATION, SubledgerItem = subledgerTranTranRow.SubledgerItem, TOACID = subledgerTranTranRow.TOACID, MultiJournalSno = multiSubledgerJournalSno, SNO = paymentTranAcItem.SNO });
                        }
                    }
                }

                AddInTran1(paymentTranAcItem.AccountItem, paymentTranAcItem.A_ACID, _drAmount, 0, paymentTranAcItem.NARATION1, paymentTranAcItem.NARATION, TRNACITEM.ACID, paymentTranAcItem.CostCenter, subledgerTranDrList, paymentTranAcItem.ChequeNo, paymentTranAcItem.ChequeDate, multiSubledgerJournalSno, (int)paymentTranAcItem.SNO, EntrySno: paymentTranAcItem.EntrySNo);

                AddInTran1(TRNACITEM, TRNACITEM.ACID, 0, _drAmount, paymentTranAcItem.NARATION1, paymentTranAcItem.NARATION, paymentTranAcItem.A_ACID, paymentTranAcItem.CostCenter, null, paymentTranAcItem.ChequeNo, paymentTranAcItem.ChequeDate, multiSubledgerJournalSno, (int)paymentTranAcItem.SNO, paymentTranAcItem.EntrySNo);

            }
        }


        /// <summary>
        /// Mirrors PaymentTranList for receipts. Each entered row with a positive credit keeps its
        /// credit, and TRNAC is debited by the same amount. Subledger rows keep their entered
        /// credit amounts.
        /// </summary>
        public void ReceiveTranList()
        {
            var receiveTranAccList = TrntranList.Where(x => !String.IsNullOrEmpty(x.A_ACID) && x.CRAMNT > 0).ToList();

            int i = 0;
            var mainAcList = new TAcList() { ACID = TRNAC };
            int sno = 0;
            foreach (var item in receiveTranAccList)
            {
                i++;
                item.EntrySNo = i;
                sno++;
                item.SNO = sno;
            }
            TrntranList = new ObservableCollection<TrnTran>();

            var multiSubledgerJournalSno = 0;
            var receiveTranAccList1 = receiveTranAccList.Where(x => x.CRAMNT != 0 && x.AccountItem != null).ToList();

            foreach (var receiveTranAcItem in receiveTranAccList1)
            {
                ObservableCollection<TSubLedgerTran> subledgerTranCrList = new ObservableCollection<TSubLedgerTran>();

                decimal _cramount = receiveTranAcItem.CRAMNT;
                if (receiveTranAcItem.AccountItem.HASSUBLEDGER == 1)
                {
                    multiSubledgerJournalSno++;
                    foreach (var subledgerTranTranRow in receiveTranAcItem.SubledgerTranList)
                    {
                        if (subledgerTranTranRow.SubledgerItem != null && subledgerTranTranRow.CRAMNT != 0)
                        {

                            subledgerTranCrList.Add(new TSubLedgerTran() { VCHRNO = VCHRNO, DIVISION = DIVISION, PhiscalID = PhiscalID, VoucherType = VoucherType, ACNAME = subledgerTranTranRow.ACNAME, A_ACID = subledgerTranTranRow.A_ACID, CRAMNT = subledgerTranTranRow.CRAMNT, DRAMNT = 0, B_ACID = receiveTranAcItem.A_ACID, CHALANNO = subledgerTranTranRow.CHALANNO, NARATION = subledgerTranTranRow.NARATION, SubledgerItem = subledgerTranTranRow.SubledgerItem, TOACID = subledgerTranTranRow.TOACID, MultiJournalSno = multiSubledgerJournalSno, SNO = receiveTranAcItem.SNO });
                        }
                    }
                }
                AddInTran1(receiveTranAcItem.AccountItem, receiveTranAcItem.A_ACID, 0, _cramount, receiveTranAcItem.NARATION1, receiveTranAcItem.NARATION, mainAcList.ACID, receiveTranAcItem.CostCenter, subledgerTranCrList, receiveTranAcItem.ChequeNo, receiveTranAcItem.ChequeDate, multiSubledgerJournalSno, (int)receiveTranAcItem.SNO, EntrySno: receiveTranAcItem.EntrySNo);

                AddInTran1(mainAcList, mainAcList.ACID, _cramount, 0, receiveTranAcItem.NARATION1, receiveTranAcItem.NARATION, receiveTranAcItem.A_ACID, receiveTranAcItem.CostCenter, null, receiveTranAcItem.ChequeNo, receiveTranAcItem.ChequeDate, multiSubledgerJournalSno, (int)receiveTranAcItem.SNO, EntrySno: receiveTranAcItem.EntrySNo);
            }
        }


        /// <summary>
        /// Appends a single debit row whose B_ACID is its own account. An EXRATE above 1 converts
        /// the amount to local currency while FCurAmount keeps the amount as given, so 10 at EXRATE
        /// 130 posts 1300 with FCurAmount 10. An EXRATE of 1 or less posts the amount unchanged.
        /// </summary>
        public void AddDebitInTran(string aacid, decimal dramnt, string costceter, string ChequenNo = "", string ChequeDate = "", string narration = "", decimal sno = 0)
        {
            TrntranList.Add(new TrnTran()
            {
                VCHRNO = this.VCHRNO,
                DIVISION = this.DIVISION,
                PhiscalID = PhiscalID,
                A_ACID = aacid,
                DRAMNT = this.EXRATE > 1 ? (EXRATE * dramnt) : dramnt,
                CRAMNT = 0,
                CHALANNO = this.CHALANNO,
                CostCenter = costceter,
                AccountItem = new TAcList() { ACID = aacid },
                B_ACID = aacid,
                VoucherType = VoucherType,
                ChequeNo = ChequenNo,
                ChequeDate = ChequeDate,
                NARATION = narration,
                SNO = sno,
                FCurrency = this.FCurrency,
                FCurAmount = dramnt
            });
        }

        /// <summary>
        /// The credit counterpart of AddDebitInTran, with the same EXRATE conversion and the same
        /// self-referencing B_ACID.
        /// </summary>
        public void AddCreditInTran(string aacid, decimal cramnt, string costceter, string ChequenNo = "", string ChequeDate = "", string narration = "", decimal sno = 0)
        {
            TrntranList.Add(new TrnTran()
            {
                VCHRNO = this.VCHRNO,
                DIVISION = this.DIVISION,
                PhiscalID = this.PhiscalID,
                A_ACID = aacid,
                DRAMNT = 0,
                CRAMNT = (this.EXRATE > 1) ? (cramnt * this.EXRATE) : cramnt,
                CHALANNO = this.CHALANNO,
                CostCenter = costceter,
                AccountItem = new TAcList()
                {
                    ACID = aacid
                },
                B_ACID = aacid,
                VoucherType = this.VoucherType,
                ChequeNo = ChequenNo,
                ChequeDate = ChequeDate,
                NARATION = narration,
                SNO = sno,
                FCurrency = this.FCurrency,
                FCurAmount = cramnt
            });
        }

        /// <summary>
        /// Appends two rows that balance each other: aacid is debited and bacid credited with the
        /// same amount, and each row names the other account in B_ACID. No EXRATE conversion is
        /// applied. Only the debit row carries the cheque details and SNO. TrntranList must be
        /// non-null, and settings must be set for the CompanyType read below.
        /// </summary>
        public void AddInTran(string aacid, decimal dramnt, string bacid, string costceter, string ChequenNo = "", string ChequeDate = "", string narration = "", decimal sno = 0)
        {
            TrntranList.Add(new TrnTran()
            {
                VCHRNO = this.VCHRNO,
                DIVISION = this.DIVISION,
                PhiscalID = this.PhiscalID,
                A_ACID = aacid,
                DRAMNT = dramnt,
                CRAMNT = 0,
                CHALANNO = this.CHALANNO,
                CostCenter = costceter,
                AccountItem = new TAcList() { ACID = aacid },
                B_ACID = bacid,
                VoucherType = VoucherType,
                ChequeNo = ChequenNo,
                ChequeDate = ChequeDate,
                NARATION = narration,
                SNO = sno,
                FCurrency = this.FCurrency,
                FCurAmount = dramnt
            });
            // Only the credit row gets TOCAID "R" for B2B companies and an empty string otherwise.
            TrntranList.Add(new TrnTran()
            {
                VCHRNO = this.VCHRNO,
                DIVISION = this.DIVISION,
                PhiscalID = this.PhiscalID,
                TOACID = settings.CompanyType == "B2B" ? "R" : string.Empty,
                A_ACID = bacid,
                CRAMNT = dramnt,
                B_ACID = aacid,
                DRAMNT = 0,
                CHALANNO = this.CHALANNO,
                CostCenter = costceter,
                AccountItem = new TAcList() { ACID = bacid },
                VoucherType = VoucherType,
                FCurrency = this.FCurrency,
                FCurAmount = dramnt,
                NARATION = narration

            });
        }

        /// <summary>
        /// Appends one row with explicit debit and credit amounts, as the journal, payment and
        /// receive builders need. FCurAmount takes whichever side is nonzero, and a null TDS list
        /// becomes an empty collection so TDSLIST is never null.
        /// </summary>
        public void AddInTran1(TAcList acListObj, string a_acid, decimal drAmnt, decimal crAmnt, string naration1, string naration, string b_acid, string costceter, ObservableCollection<TSubLedgerTran> subledgerList, string chequeNo, string chequeDate, int multijournalsno, int sno, int EntrySno, List<TDSLIST> tdslIst = null)
        {

            TrntranList.Add(new TrnTran()
            {
                VCHRNO = this.VCHRNO,
                CHALANNO = this.CHALANNO,
                DIVISION = this.DIVISION,
                PhiscalID = this.PhiscalID,
                VoucherType = this.VoucherType,
                NARATION = naration,
                NARATION1 = naration1,
                CostCenter = costceter,
                SubledgerTranList = subledgerList,
                AccountItem = acListObj,
                ChequeNo = chequeNo,
                ChequeDate = chequeDate,
                MultiJournalSno = multijournalsno,
                SNO = sno,
                A_ACID = a_acid,
                B_ACID = b_acid,
                DRAMNT = drAmnt,
                CRAMNT = crAmnt,
                EntrySNo = EntrySno,
                FCurrency = this.FCurrency,
                FCurAmount = drAmnt == 0 ? crAmnt : drAmnt,
                TDSLIST = new ObservableCollection<TDSLIST>(tdslIst ?? new List<TDSLIST>())

            });
        }



        public TrnMainBaseModel GetObject()
        {
            return this;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }


        /// <summary>
        /// Returns the next line serial number: 1 for an empty list or when the highest SNO is 0,
        /// otherwise the highest plus one, so SNOs 1, 2 and 5 give 6.
        /// </summary>
        public int GetSno()
        {
            int Sno = 0;
            if (ProdList.Count() == 0)
            {
                return Sno = 1;
            }
            Sno = ProdList.Max(X => X.SNO);

            if (Sno == 0)
            {
                return 1;
            }

            return Sno + 1;
        }


        public TrnMain_AdditionalInfo AdditionalObj { get; set; }
        public List<BillTrack> BillTrackedList { get; set; }
        public Transporter_Eway TransporterEway { get; set; }
        public int isVoucherLatePostEnable { get; set; }
        public AdvanceAdjustmentParam AdvanceAdjustmentObj { get; set; }
    }
}
