/*
 * Holds application configuration as one flat object of public fields and auto-properties with no
 * methods. It stores string values, numeric switches typed byte, short or int, a few bools and
 * decimals, and selections from its nested enums. A few fields carry explicit initializers.
 * Everything else starts at its type's default, so unset byte and int switches read 0, bools read
 * false and strings read null. Whatever creates an instance must assign the rest, because nothing
 * here loads or validates values.
 */
using System;

namespace BelneRa.Models
{
    public class SystemSettings
    {
        /// <summary>
        /// Value 0 is SalesBillWithVatAndAbb, but AppSalesBillType below starts at
        /// SalesBillWithAbbOnly (1), so a new instance does not hold the enum's zero member.
        /// </summary>
        public enum SalesBillTypeEnum
        {
            SalesBillWithVatAndAbb=0,
            SalesBillWithAbbOnly=1,
            SalesBillWithVatOnly=2
        }
        /// <summary>
        /// A public field, not a property, so reflection over properties alone (Type.GetProperties)
        /// does not see it. The same holds for every member down to HasItemTypeInItem.
        /// </summary>
        public SalesBillTypeEnum AppSalesBillType = SalesBillTypeEnum.SalesBillWithAbbOnly;

        /// <summary>
        /// Members are unnumbered, so they take 0 to 3 in declaration order. Inserting one in the
        /// middle shifts the numbers of those after it.
        /// </summary>
        public enum SeveiceTaxTypeEnum
        {
            NoServiceTaxInTableAndCounter, 
            ServiceTaxInTableAndCounter,
            ServiceTaxInTable,
            ServiceTaxInCounter
        }

        /// <summary>
        /// Explicitly set to the zero member, which matches the default it would have anyway.
        /// </summary>
        public SeveiceTaxTypeEnum AppServiceTaxType = SeveiceTaxTypeEnum.NoServiceTaxInTableAndCounter;
        /// <summary>
        /// DivisionWiseSalesBillNo, GblDisplayServiceTax and GblDisplayVAT are set false, their
        /// default anyway. GblVatName has no initializer and starts null.
        /// </summary>
        public bool DivisionWiseSalesBillNo = false;
        public bool GblDisplayServiceTax=false;
        public bool GblDisplayVAT=false;
        public string GblVatName;
        /// <summary>
        /// EnableVoucherSeries and the byte switches after it are set to 0 explicitly, the value
        /// they would hold without an initializer.
        /// </summary>
        public byte EnableVoucherSeries = 0;

        public byte ENABLETOUCHBILLING = 0;
        public byte UserwiseDivision = 0;
        public byte DivisionWiseWarehouse = 0;
        public byte EnableDbUser = 0;
        /// <summary>
        /// SALESTYPE is the only string field given a starting value.
        /// </summary>
        public string SALESTYPE = "Counter Sales";
        public byte directCashCounterSales = 0;
        public byte FORCEDAYEND = 0;
        public byte EnableRepeatedProduct = 0;
        public byte EnableZeroRate = 0;

        /// <summary>
        /// Int16, like the short-typed members further down, so assigning an int value needs an
        /// explicit cast.
        /// </summary>
        public Int16 CbmsSyncInterval = 0;
        public byte EnableBillFormatInBilling = 0;
        public bool enableChequeInEntry = false;
        public bool enableSubLedger = false;
        public bool enableBranch = false;
        public byte EnableRoundoff = 0;
        public string DefaultDivision;
        /// <summary>
        /// HasExpiryDateInItem and HasItemTypeInItem have no initializer, so they start at 0, the
        /// same as the fields set to 0 explicitly.
        /// </summary>
        public byte HasExpiryDateInItem;
        public byte HasItemTypeInItem;
        /// <summary>
        /// From here the string auto-properties, SalesAc through OCCAC, have no initializers and
        /// start null, so readers must allow for null until they are assigned.
        /// </summary>
        public string SalesAc
        {
            get; set;
        }
        public string PurchaseAc
        {
            get; set;
        }
        public string CashAc
        {
            get; set;
        }
        public string CASHINHAND_AC
        {
            get; set;
        }
        public string VATAc
        {
            get; set;
        }
        public string DISCOUNTONPURCHASEAC
        {
            get; set;
        }
        public string DiscountAc
        {
            get; set;
        }
        public string DISCOUNTONSALESAC
        {
            get; set;
        }
        public string IMPORTPURCHASEAC
        {
            get; set;
        }
        public string RoundOffAc
        {
            get; set;
        }
        public string ServiceTaxAc
        {
            get; set;
        }
        /// <summary>
        /// The IGST, SGST and CGST payable and receivable members and their _RCM variants are
        /// separate strings, and nothing links one to another.
        /// </summary>
        public string IGST_PAYABLE
        {
            get; set;
        }
        public string SGST_PAYABLE
        {
            get; set;
        }
        public string PurchaseReturnAc
        {
            get; set;
        }
        public string SalesReturnAc
        {
            get; set;
        }
        public string AccountForBalancingOpeningBalance
        {
            get; set;
        }
        public string StockInHand
        {
            get; set;
        }
        public string BANK
        {
            get; set;
        }
        /// <summary>
        /// showConFactorInGrid sits among the string settings but is a byte switch starting at 0.
        /// </summary>
        public byte showConFactorInGrid { get; set; }
        public string SundryDebtors
        {
            get; set;
        }
        public string CGST_PAYABLE
        {
            get; set;
        }
        public string IGST_RECEIVABLE
        {
            get; set;
        }
        public string CGST_RECEIVABLE
        {
            get; set;
        }
        public string SGST_RECEIVABLE
        {
            get; set;
        }
        public string OPENING_STOCK
        {
            get; set;
        }
        public string CLOSING_STOCK
        {
            get; set;
        }
        public string STOCK_IN_HAND
        {
            get; set;
        }
        public string IGST_PAYABLE_RCM
        {
            get; set;
        }
        public string SGST_PAYABLE_RCM
        {
            get; set;
        }
        public string CGST_PAYABLE_RCM
        {
            get; set;
        }
        public string IGST_RECEIVABLE_RCM
        {
            get; set;
        }
        public string CGST_RECEIVABLE_RCM
        {
            get; set;
        }
        public string SGST_RECEIVABLE_RCM
        {
            get; set;
        }
        public string SundryCreditors
        {
            get; set;
        }
        public string TDS_PAYABLE
        {
            get; set;
        }
        public string TDS_RECEIVABLE
        {
            get; set;
        }
        public string CESS_AC
        {
            get; set;
        }
        public string OCCAC
        {
            get; set;
        }

        /// <summary>
        /// The switches from here to CREATE_CPROFILE_AS_MEMBER are int, while others are byte,
        /// short or bool. The declared type decides what casts an assignment needs.
        /// </summary>
        public int ENABLEBANKLIMITVALIDATION
        {
            get; set;
        }
        public int GblEnableMixedTenderMode
        {
            get; set;
        }
        public int RefNoReqInvEntry
        {
            get; set;
        }
        public int ENABLEMULTICURRENCY
        {
            get; set;
        }
        public int SyncToCBMS
        {
            get; set;
        }
        public int PrefixForRefNoInvEntry
        {
            get; set;
        }
        public int ENABLEINTERCOMPANYPARTY
        {
            get; set;
        }
        public int CREATE_CPROFILE_AS_MEMBER
        {
            get; set;
        }
        /// <summary>
        /// EnableMultiFiscalYear is a bool, so it reads false until set, unlike the int switches
        /// around it.
        /// </summary>
        public bool EnableMultiFiscalYear
        {
            get; set;
        }
        /// <summary>
        /// The report font sizes and names are all strings, so a size is not checked as a number
        /// when assigned.
        /// </summary>
        public string REPHEADING_FONTSIZE
        {
            get; set;
        }
        public string REPHEADING_FONTNAME
        {
            get; set;
        }
        public string REPDETAIL_FONTSIZE
        {
            get; set;
        }
        public string REPDETAIL_FONTNAME
        {
            get; set;
        }
        public string REPTOTAL_FONTSIZE
        {
            get; set;
        }
        public string REPTOTAL_FONTNAME
        {
            get; set;
        }


        public int REFBILLCOMPULSORINCNOTE
        {
            get; set;
        }

        public int DIVISIONWISEACLISTING
        {
            get; set;
        }
        public int ITEMGROUPCODELEVEL
        {
            get; set;
        }
        public int EnableContractPrice
        {
            get; set;
        }

        public int ShowTiRefNOInCN
        {
            get; set;
        }
        public byte EnableInDisCalculationInTi { get; set; }

        public byte EnableCompanyWiseNotification { get; set; }
        public int NBarcodeBaseBilling
        {
            get; set;
        }
        public byte ENABLEMANUALSALESRETURN
        {
            get; set;
        }
        public byte ENABLE_NETAMOUNT_EDIT
        {
            get; set;
        }
        public int EnableProperExpTracking
        {
            get; set;
        }
        public int PERFOMASOBILLMODE
        {
            get; set;
        }
        public byte INVBASEPROFORMA
        {
            get; set;
        }
        public int ENABLE_SOINTI
        {
            get; set;
        }
        public int ENABLEPOAPPROVAL
        {
            get; set;
        }
        public byte ENABLE_QUOTATTION_INSO
        {
            get; set;
        }
        public byte ISUSEDFORDMS
        {
            get; set;
        }
        public string AppBuildNo
        {
            get; set;
        }
        public byte enableDayWiseMfgEXPDate
        {
            get; set;
        }
        public int EnableBatchWisePrice
        {
            get; set;
        }
        public string OPENINGBULKCOLUMN
        {
            get; set;
        }
        public int ENABLEOFFLINESALE
        {
            get; set;
        }
        public int ENABLEDEFAULTEXPIRYDATEENTRY
        {
            get; set;
        }
        public int EnableMembershipModule
        {
            get; set;
        }
        public int ENABLEWSALESRATEBILLING
        {
            get; set;
        }
        /// <summary>
        /// centralizeddbmode is a byte switch, separate from CentralDb and
        /// EnableCentralMasterCreation further down.
        /// </summary>
        public byte centralizeddbmode
        {
            get; set;
        }
        public byte EnableAcBaseBranchTransfer
        {
            get; set;
        }
        public int EnableAmdinSB
        {
            get; set;
        }
        /// <summary>
        /// VatConRate is decimal, like CESS_PER, ECSRATE, ServiceTaxRate and VATRate below, so no
        /// conversion to double happens here.
        /// </summary>
        public decimal VatConRate
        {
            get; set;
        }
        public string ConsumptionAccount
        {
            get; set;
        }
        public string Parent_Code_Of_RMD_ACLIST_For_SalesTerminal
        {
            get; set;
        }
        public string BranchTransferOutAc
        {
            get; set;
        }
        public string BranchTransferAc
        {
            get; set;
        }
        public string BranchTransferInAc
        {
            get; set;
        }
        public byte GblCentralMembership
        {
            get; set;
        }
        public string BKLOC
        {
            get; set;
        }

        /// <summary>
        /// This nested enum hides the namespace-level BelneRa.Models.RoundingMode inside this
        /// class. Both have Normal = 0 and ToNearestFiveOrZero = 2, but they are distinct types, so
        /// moving a value between them needs a cast.
        /// </summary>
        public enum RoundingMode
        {
            Normal = 0,
            ToNearestFiveOrZero = 2
        }
        /// <summary>
        /// Resolves to the nested RoundingMode, not the namespace-level one, and its initializer
        /// starts it at Normal.
        /// </summary>
        public RoundingMode RMode { get; set; } = RoundingMode.Normal;
        public int GblCreateTerminalAccount
        {
            get; set;
        }
        public int GblTerminalWiseItemMapping
        {
            get; set;
        }
        public byte GblSplitTrnTables
        {
            get; set;
        }
        public int EnableSChargeInTakeAway
        {
            get; set;
        }
        public byte AppWithServiceTax
        {
            get; set;
        }
        public int EnableCompulsoryBarcode
        {
            get; set;
        }
        public int GblMemberShipMode
        {
            get; set;
        }
        public byte EnableSuffix
        {
            get; set;
        }
        public int GblCheckStockOnSales
        {
            get; set;
        }
        public string DeliveryWarehouse
        {
            get; set;
        }
        public short enableCostCenter
        {
            get; set;
        }
        public short GblBarcodeWiseBilling
        {
            get; set;
        }
        /// <summary>
        /// PRINTERMODE, a short with a public setter, is a separate member from PrinterMode further
        /// down, a byte with a private setter, because C# treats the differing case as different
        /// names.
        /// </summary>
        public short PRINTERMODE
        {
            get; set;
        }
        public decimal CESS_PER
        {
            get; set;
        }

        /// <summary>
        /// A plain int with no range check, so negative or zero values are kept as assigned.
        /// </summary>
        public int AccountBackEntryDays
        {
            get; set;
        }
        public byte GblSaveSeperateDiscountAccountInPurchase
        {
            get; set;
        }
        public int DefaulQtyForBarcodeBilling
        {
            get; set;
        }
        public int ShowPrintPreview
        {
            get; set;
        }
        /// <summary>
        /// REFBILLCOMPULSORINDNOTE and REFBILLCOMPULSORINCNOTE above are separate int members, and
        /// setting one leaves the other unchanged.
        /// </summary>
        public int REFBILLCOMPULSORINDNOTE
        {
            get; set;
        }
        public byte AllowAutoPiSi
        {
            get; set;
        }

        /// <summary>
        /// These one-line auto-properties behave the same as the expanded get; set; blocks above.
        /// </summary>
        public byte EnableRefno { get; set; }
        public int SHOWTRNDATE { get; set; }
        public int RATECHANGE_IN_POBASEPI { get; set; }
        public int DISPLAY { get; set; }
        public int EnableBatch { get; set; }

        public byte EnableNonTaxableSales
        {
            get; set;
        }

        /// <summary>
        /// GblEnableServiceCharge (byte) and EnableServiceCharge (int) are separate members, and
        /// setting one leaves the other unchanged.
        /// </summary>
        public byte GblEnableServiceCharge { get; set; }
        public int EnableBackendBilling { get; set; }
        public int EnableVariantCategory { get; set; }

        public byte ENABLE_ECS { get; set; }
        public decimal ECSRATE { get; set; }
        public decimal ServiceTaxRate
        {
            get; set;
        }
        public decimal VATRate
        {
            get; set;
        }
        public string Vat_Purchase
        {
            get; set;
        }
        public string Vat_Sales
        {
            get; set;
        }
        public int enableTransferOutApproval { get; set; }
        public byte DISACCOUNTINGINSBILLING
        {
            get; set;
        }
        public byte EnablePurchaseBillCorrection { get; set; }
        public bool GblShowBSDate { get; set; }
        public int IMPORTPOBILLMODE { get; set; }
        public string CurrencySymbol { get; set; }
        public byte MultiSales { get; set; }
        public int ENABLE_WSRATE_INSORDER { get; set; }
        public int ENABLE_VTEXCLUDINGRATE_INSORDER { get; set; }
        public byte EnableCentralMasterCreation { get; set; }
        public string CentralDb { get; set; }
        public byte ENABLE_LOYALTY_APP { get; set; }
        public int MANUALCODE { get; set; }


        public int GblEnableRateDiscount { get; set; }
        public int ENABLERATEGROUP { get; set; }
        public byte DUPLICATEITEM { get; set; }
        public int DEFAULT_ALL_DIV_INREPORT { get; set; }
        public int EnableRecurringItem { get; set; }
        public int ENABLE_COLOR_GROUP_MAPPING { get; set; }
        public int ENABLE_GRN_IN_PI { get; set; }
        public int ALLOWCOUNTERSALES { get; set; }

        public int ENABLEMULTISPRINTFORMAT { get; set; }
        public int ENABLEOFFLINEPRINT { get; set; }
        public int HALTSPRICECHAGEDASKED { get; set; }
        public int ENABLEEXTRACATEGORY { get; set; }
        public int EnableServiceCharge { get; set; }


        public int EnableCommissionCalculation { get; set; }
        public int EnableProductWiseAccMapping { get; set; }
        public int SOREFERENCE_REQUIRED { get; set; }
        public int EnableMenucodeGenerationInEdit { get; set; }
        public int EnableCompulsoryPartyInTransaction { get; set; }
        public int DeliveryWarehouseTransaction { get; set; }
        public byte PODELIVERYMODE { get; set; }
        public int ShowStockInProductMaster { get; set; }
        public int EnableWSRateGroup { get; set; }
        public int ENABLEWARRANTYPERIOD { get; set; }
        /// <summary>
        /// ABBlimit is an int, so fractional limits cannot be stored.
        /// </summary>
        public int ABBlimit { get; set; }
        public int DisableDuplicateItemEntry { get; set; }
        public int CheckSaleableQtyInSO { get; set; }
        public int DefaultFilterIndex { get; set; }
        public int EnableStockAdjustment { get; set; }
        public int HideServiceItemsInPI { get; set; }
        /// <summary>
        /// ISDMSMASTER, IS_FREEQTY and BATCHWISEPRICE are int switches. BATCHWISEPRICE is separate
        /// from EnableBatchWisePrice above.
        /// </summary>
        public int ISDMSMASTER { get; set; }
        public int IS_FREEQTY { get; set; }
        public int BATCHWISEPRICE { get; set; }
        public int DMS_PURCHASERETURN_APPROVAL { get; set; }
        public int ISDMS_ENABLESALESRETURNTYPE { get; set; }
        public string COMPANYNAME { get; set; }
         public int isLive { get; set; }
        public int enablePriceMaster { get; set; }
        public int AUTOCODEMODE { get; set; }
        public string BUSINESSTYPE { get; set; }
        public int ENABLETAXCATEGORY { get; set; }
        /// <summary>
        /// TakeDefaultDate is an int switch, not a date.
        /// </summary>
        public int TakeDefaultDate { get; set; }
        public int enablePurchaseOrder { get; set; }
        public byte HASANOTHER_PCL { get; set; }
        public int SaveMemberInCustomerProfile { get; set; }
        public string CompanyType { get; set; }
        public string PCL { get; set; }
        public byte EnableTelcomDevices { get; set; }
        /// <summary>
        /// The setter is private, so code outside SystemSettings can read ComplimentaryAccount but
        /// cannot assign it through the property. The same applies to PrinterMode, ISABBSALE,
        /// HASVEHICLESALE, ItemWiseSchargeApply and ItemWiseDisplaySettingInBilling.
        /// </summary>
        public string ComplimentaryAccount
        { 
            get;
            private set;
        }
        public byte PrinterMode { get; private set; }
        public byte ISABBSALE { get; private set; }
        public byte HASVEHICLESALE { get; private set; }
        public byte ItemWiseSchargeApply { get; private set; }
        public bool ItemWiseDisplaySettingInBilling { get; private set; }
        /// <summary>
        /// From here setters are public again.
        /// </summary>
        public byte EnableGroupBrowsingInBilling{ get; set; }
        public int compulsoryhscodeinput { get; set; }
        public int DisableRefnoOnCreditNote { get; set; }
        public int AllowPurchaseWithoutVATNO { get; set; }

        /// <summary>
        /// These three int switches are independent, and nothing prevents more than one from being
        /// non-zero.
        /// </summary>
        public int IsCalnevioDMS { get; set; }
        public int IsNordeTorDMS { get; set; }
        public int IsWelleroBreweryDMS { get; set; }
        /// <summary>
        /// How additional tax is tracked: "BATCHWISE" or "BILLWISE".
        /// </summary>
        public string BILLTAXTRACKMODE { get; set; }
        public string CompanyNameForPCL { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset lock date reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime OpeningEditLockDate { get; set; }
    }




}
