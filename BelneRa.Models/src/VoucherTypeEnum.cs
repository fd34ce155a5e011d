/*
 * Gives every voucher kind a fixed number, and gives many kinds a display name, a two-letter code
 * and a reversing kind through field attributes. The numbered members come first, and the closing
 * alias block only adds more names for numbers already taken, so it creates no new kinds. Because
 * one number can carry several names, turning a value back into a name may yield any of them, and
 * an alias field carries none of the attributes of the member it copies. Stored numbers identify
 * kinds, so existing numbers must stay as they are.
 */
using System;

namespace BelneRa.Models
{
    #region Enums



    /// <summary>
    /// Voucher Type Enum defines the voucher type
    /// </summary>
    public enum VoucherTypeEnum
    {
        /// <summary>
        /// Default is 0, so an unset or uninitialised voucher type reads as Default rather than as
        /// any real voucher kind.
        /// </summary>
        [StringValue("default")]
        [StringAbbValue("")]
        Default = 0,
        //Voucher types of sales
        [StringValue("Abbreviate Sales Invoice")]
        [StringAbbValue("SI")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSales)]
        Sales = 1,

        /// <summary>
        /// The code "CN" is also used by CreditNote, ReceiveVoucher and VatReturn, so a lookup from
        /// code back to type cannot tell these four apart.
        /// </summary>
        [StringValue("Sales Return")]
        [StringAbbValue("CN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        SalesReturn = 2,

        //Voucher types of purchase

        [StringValue("Purchase Invoice")]
        [StringAbbValue("PI")]
        [ReverseVoucherType(VoucherTypeEnum.ReversePurchase)]
        Purchase = 3,

        /// <summary>
        /// Shares "DN" with DebitNote; its reverse kind is ReverseSalesReturn, not
        /// ReversePurchaseReturn.
        /// </summary>
        [StringValue("Debit Note Itemwise")]
        [StringAbbValue("DN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PurchaseReturn = 4,

        //Voucher types of inventory
        [StringValue("Stock Issue")]
        [StringAbbValue("IS")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        StockIssue = 5,

        /// <summary>
        /// Has no StringAbbValue, so any code lookup for this kind finds no abbreviation attribute.
        /// </summary>
        [StringValue("Stock Receive")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        StockReceive = 6,

        /// <summary>
        /// Numbered 81 although placed among the 5 to 8 values; numbers, not order, identify the
        /// kind, so keep each number fixed.
        /// </summary>
        [StringValue("Stock Issue Return")]
        [StringAbbValue("IR")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        StockIssueReturn = 81,

        /// <summary>
        /// Its code is "TR" while BranchTransferOut's is "TO"; BranchIn, BTransferIn,
        /// Branchtransferin and _TRANSFERIN are all aliases of this value, 7.
        /// </summary>
        [StringValue("Branch Transfer In")]
        [StringAbbValue("TR")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        BranchTransferIn = 7,

        /// <summary>
        /// BranchTransfer and BranchOut are aliases of 8, so a bare "BranchTransfer" name means
        /// transfer out.
        /// </summary>
        [StringValue("Branch Transfer Out")]
        [StringAbbValue("TO")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        BranchTransferOut = 8,

        /// <summary>
        /// StockSettlementIn and _STOCK_SETTLEMENT are aliases of 9, so settlement in and
        /// settlement share one number.
        /// </summary>
        [StringValue("Stock Settlement")]
        [StringAbbValue("DM")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        StockSettlement = 9,

        /// <summary>
        /// Spelled with a lower-case "a"; the alias StockAdjustment further down gives the usual
        /// spelling the same value, 10.
        /// </summary>
        [StringValue("Stock Adjustment")]
        [StringAbbValue("SA")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Stockadjustment = 10,

        /// <summary>
        /// The display name keeps this spelling, so a lookup by exact display text must use it.
        /// </summary>
        [StringValue("Receipe")]
        [StringAbbValue("RC")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Receipe = 11,

        //Voucher type of accounting
        [StringValue("Journal")]
        [StringAbbValue("JV")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Journal = 12,

        /// <summary>
        /// Has no alias; DeliveryNote (119) and DeliveryChallan_Receive (232) are separate numbers
        /// and do not read as this kind.
        /// </summary>
        [StringValue("Delivery")]
        [StringAbbValue("DL")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Delivery = 13,

        /// <summary>
        /// VAT and VatSalesInvoice are aliases of 14, while TaxInvoiceCancel (61) and
        /// ReverseTaxInvoice (43) are separate kinds with their own codes.
        /// </summary>
        [StringValue("Tax Invoice")]
        [StringAbbValue("TI")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        TaxInvoice = 14,

        /// <summary>
        /// Its reverse kind is ReverseSalesReturn, not ReverseCreditNote (41); Credit, CrediteNote
        /// and _CREDIT_NOTE are aliases of 15.
        /// </summary>
        [StringValue("Credit Note")]
        [StringAbbValue("CN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        CreditNote = 15,

        /// <summary>
        /// Shares "DN" with PurchaseReturn; Debit and _DEBIT_NOTE are aliases of 16, and no
        /// attribute names ReverseDebitNote (40).
        /// </summary>
        [StringValue("Debit Note")]
        [StringAbbValue("DN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        DebitNote = 16,

        /// <summary>
        /// EXPENSE, Expense and _CASH_PAYMENT are aliases of 17; Payment (171), ChequePayment and
        /// BankPayemnt are separate numbers.
        /// </summary>
        [StringValue("Payment Voucher")]
        [StringAbbValue("PV")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PaymentVoucher = 17,

        /// <summary>
        /// Its code is "CN", the code of the credit-note kinds; Income, INCOME, ReceiptVoucher,
        /// Receive and _CASH_RECEIPT are aliases of 18, but Receipt is an alias of RequestIndent.
        /// </summary>
        [StringValue("Receive Voucher")]
        [StringAbbValue("CN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        ReceiveVoucher = 18,

        /// <summary>
        /// The order of attributes on a field has no effect, so this member reads like the others;
        /// SupplierOrder and PurchasesOrder are aliases of 19.
        /// </summary>
        [StringValue("Purchase Order")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        [StringAbbValue("PO")]
        PurchaseOrder = 19,

        /// <summary>
        /// SaleOrder is an alias of 20; DeliveryOrder, ShopOrder and InvoiceOrder are separate
        /// kinds.
        /// </summary>
        [StringValue("Sales Order")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        [StringAbbValue("SO")]
        SalesOrder = 20,

        /// <summary>
        /// DReturn and DeliveryReturnNote are aliases of 21, while DeliveryNoteReturn (120) and
        /// DeliveryChalanReturn (162) have other numbers.
        /// </summary>
        [StringValue("Delivery Return")]
        [StringAbbValue("DR")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        DeliveryReturn = 21,

        /// <summary>
        /// The display name ends with a space, so a match on exact display text has to include it;
        /// AcOPBill, OpeningBalance and _OPENINGBALANCE are aliases of 22.
        /// </summary>
        [StringValue("Account Balance Opening ")]
        [StringAbbValue("OB")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        AccountOpeningBalance = 22,

        // For Party Opening
        [StringValue("Party Balance Opening")]
        [StringAbbValue("AO")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PartyOpeningBalance = 23,

        /// <summary>
        /// OPBILL, OpeningStock, OPStock, Opening and _OPENING all read as 24, so a plain "Opening"
        /// means stock opening, not account opening.
        /// </summary>
        [StringValue("Stock Opening")]
        [StringAbbValue("OP")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        OpeningStockBalance = 24,

        /// <summary>
        /// Has a display name and a reverse kind but no code.
        /// </summary>
        [StringValue("Sub Ledger Opening")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        SubLedgerOpeningBalance = 25,
        /// <summary>
        /// Carries no attributes, so it has no display name, code or reverse kind; the same holds
        /// for every bare member below.
        /// </summary>
        InterCompanySales = 26,
        /// <summary>
        /// ICSales is an alias of InterCompanySales only; this return kind has no other name.
        /// </summary>
        InterCompanySalseReturn = 27,

        // For ReverseSale Invoice
        [StringValue("Reverse Taxinvoice")]
        [StringAbbValue("RE")]
        ReverseTaxInvoice = 43,
        /// <summary>
        /// ReverseSales is the reverse kind named by Sales and PerformaSalesInvoice.
        /// </summary>
        [StringValue("Sales Reverse")]
        [StringAbbValue("ZS")]
        ReverseSales = 28,
        /// <summary>
        /// StockDamage is its only alias, and StockDamageReturn (137) is a separate kind.
        /// </summary>
        Damage = 29,

        /// <summary>
        /// Addtionalcost, AdditionalCostVoucher and AdditionalCost are aliases of 30, and no
        /// attribute names ReverseAdditionalCost (42).
        /// </summary>
        [StringValue("Additional Cost")]
        [StringAbbValue("AC")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        AddtionalCost = 30,
        /// <summary>
        /// Has a display name and a code but no reverse kind; GoodsReceivedNote and GRN are aliases
        /// of 31.
        /// </summary>
        [StringValue("Good Received Note")]
        [StringAbbValue("GR")]
        GoodsReceived = 31,

        // Reverse Vouchers
        ReverseDelivery = 32,
        /// <summary>
        /// Values 32 to 56 skip 43, which ReverseTaxInvoice already holds; a new member must not
        /// reuse a taken number.
        /// </summary>
        SalesVoucher = 33,
        /// <summary>
        /// AbbrSaleInvoice, SalesAbbr and Abbreviated are aliases of 34, so the abbreviated-sale
        /// names all share this bare kind.
        /// </summary>
        AbbSumSale = 34,
        Estimate = 35,
        GoodReceiveReturn = 36,
        /// <summary>
        /// Purchase names this as its reverse kind; PURCHASEREVERSE is an alias of 37.
        /// </summary>
        ReversePurchase = 37,
        /// <summary>
        /// Most kinds above name ReverseSalesReturn as their reverse kind, so changing this number
        /// changes the reverse of all of them.
        /// </summary>
        ReverseSalesReturn = 38,
        /// <summary>
        /// No attribute in this enum names 39 as a reverse kind.
        /// </summary>
        ReversePurchaseReturn = 39,
        ReverseDebitNote = 40,
        ReverseCreditNote = 41,
        ReverseAdditionalCost = 42,
        ReversePayment = 44,
        ReverseReceipt = 45,
        ReverseDeliveryReturn = 46,
        ReverseBranchTransferIn = 47,
        ReverseBranchTransferOut = 48,
        ReverseStockIssue = 49,
        ReverseStockReceive = 50,
        ReverseGoodReceive = 51,
        ReverseGoodReceiveReturn = 52,
        ReverseAccountOpening = 53,
        ReversePartyOpening = 54,
        ReverseOpeningStock = 55,
        /// <summary>
        /// 56 ends the bare reverse block and 57 belongs to PerformaSalesInvoice, so a new kind
        /// needs a number that is not yet taken.
        /// </summary>
        ReverseEntry = 56,

        /// <summary>
        /// Names itself as its own reverse kind, as CancelProforma, RequestIndent and
        /// CancelPreDebitNote also do.
        /// </summary>
        [StringValue("ProformaReverse")]
        [StringAbbValue("RP")]
        [ReverseVoucherType(VoucherTypeEnum.ProformaReverse)]
        ProformaReverse = 90,

        /// <summary>
        /// Numbered 73 though placed after 90; PurchaseOrderQsq is an alias of it.
        /// </summary>
        [StringValue("CancelProforma")]
        [StringAbbValue("PQ")]
        [ReverseVoucherType(VoucherTypeEnum.CancelProforma)]
        CancelProforma = 73,

        /// <summary>
        /// PerformaInvoice, PerformaSales, Performa, ProForma, ProformaInvoice and
        /// SalesProformaInvoice are aliases of 57.
        /// </summary>
        [StringValue("Performa sales invoice")]
        [StringAbbValue("PP")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSales)]
        PerformaSalesInvoice = 57,

        /// <summary>
        /// ProjectSales is an alias of 58, so that name reads as a purchase order cancel.
        /// </summary>
        [StringValue("Purchase Order Cancel")]
        [StringAbbValue("PC")]
        PurchaseOrderCancel = 58,

        /// <summary>
        /// RoyaltyInvoice and Receipt are aliases of 59, so a kind named Receipt is this one and
        /// not ReceiveVoucher.
        /// </summary>
        [StringValue("Request Indent")]
        [ReverseVoucherType(VoucherTypeEnum.RequestIndent)]
        [StringAbbValue("RI")]
        RequestIndent = 59,

        /// <summary>
        /// 61, 63 and 62 are listed out of numeric order; the number, not the position, identifies
        /// the kind.
        /// </summary>
        [StringValue("Tax Invoice Cancel")]
        [StringAbbValue("SC")]
        TaxInvoiceCancel = 61,

        /// <summary>
        /// CPReturn and ICReturn2 are aliases of 63, while ICReturn and ICSReturn are aliases of
        /// StockIssueReturn.
        /// </summary>
        [StringValue("Sales Return Cancel")]
        [StringAbbValue("RR")]
        SalesReturnCancel = 63,

        /// <summary>
        /// CNCExpense and CashAtSource are aliases of 62.
        /// </summary>
        [StringValue("Contra Voucher")]
        [StringAbbValue("CE")]
        ContraVoucher = 62,
        /// <summary>
        /// SaleQuotation is an alias of 64; QuotationPur (234), SalesRunningQuotation and
        /// QUOTATIONINSO are separate kinds.
        /// </summary>
        [StringValue("Quotation")]
        [StringAbbValue("QT")]
        Quotation=64,
        /// <summary>
        /// Shares "RP" with ProformaReverse and RequisitionEntry.
        /// </summary>
        [StringValue("Repack")]
        [StringAbbValue("RP")]
        Repack=74,

        /// <summary>
        /// RequisitionOrder (130) and REQUISITION_ORDER (131) are separate bare kinds, not aliases
        /// of this one.
        /// </summary>
        [StringValue("RequisitionEntry")]
        [StringAbbValue("RP")]
        RequisitionEntry=80,

        /// <summary>
        /// PurchaseDebitNote, Production, ProductionVoucher and _PRODUCTION are aliases of 88, so
        /// PurchaseDebitNote reads as this kind while PurchaseDN (175) is a different one.
        /// </summary>
        [StringValue("ProductionEntry")]
        [StringAbbValue("PD")]
        ProductionEntry=88,

        /// <summary>
        /// BatchIdTransfer is an alias of 89.
        /// </summary>
        [StringValue("BatchAdjustment")]
        [StringAbbValue("BA")]
        BatchAdjustment=89,
        /// <summary>
        /// Numbered 71 though placed after 89; StockEntrFIFO is its alias, while StockEntrFIFOQ
        /// belongs to CancelPreDebitNote.
        /// </summary>
        [StringValue("Stock Sample")]
        [StringAbbValue("SS")]
        StockSample=71,
        /// <summary>
        /// 99 and 98 are the highest numbers of the kinds above; the kinds added below start at 100.
        /// </summary>
        [StringValue("PreDebitNote")]
        [StringAbbValue("DD")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PreDebitNote=99,
        
        /// <summary>
        /// DDQRoyalty is an alias of PreDebitNote and StockEntrFIFOQ is an alias of this kind.
        /// </summary>
        [StringValue("CancelPreDebitNote")]
        [StringAbbValue("DQ")]
        [ReverseVoucherType(VoucherTypeEnum.CancelPreDebitNote)]
        CancelPreDebitNote=98,

        // Names of the voucher code tables (HelperStaticClass, GlobalClass) for kinds this enum lacked. VatReturn, AcOPBill1 and
        // PurchaseReturnNote stand beside CreditNote/SalesReturn, AcOPBill and PurchaseReturn as case labels of one switch, so they are kinds of
        // their own.
        [StringValue("VatReturn")]
        [StringAbbValue("CN")]
        VatReturn = 100,
        /// <summary>
        /// Shares "OB" with AccountOpeningBalance and has no display name; OPBILL2 is an alias of
        /// 101, while AcOPBill is an alias of 22.
        /// </summary>
        [StringAbbValue("OB")]
        AcOPBill1 = 101,
        /// <summary>
        /// Its code is "PR", unlike PurchaseReturn's "DN"; Return_Purchase and
        /// PurchaseReturnInvoice are aliases of PurchaseReturn, not of this kind.
        /// </summary>
        [StringAbbValue("PR")]
        PurchaseReturnNote = 102,
        /// <summary>
        /// Advance, AdvancePayment (189) and AdvanceReceipt (190) are three separate kinds.
        /// </summary>
        [StringAbbValue("AD")]
        Advance = 103,
        [StringAbbValue("RQ")]
        PURCHASEREQSQ = 104,
        /// <summary>
        /// BranchReceipt and JobworkOut are aliases of 105, while Jobwork (186) and JobworkIn (187)
        /// are separate kinds.
        /// </summary>
        [StringAbbValue("RD")]
        JobWorkIssue = 105,
        [StringAbbValue("PX")]
        PosTransfer = 106,
        /// <summary>
        /// These two bare kinds are separate from CreditNote and DebitNote and carry no code.
        /// </summary>
        ExportCreditNote = 107,
        ExportDebitNote = 108,
        // Kinds named by TransactionTableResolver.
        MoneyReceipt = 109,
        /// <summary>
        /// MSales, OnlineSales, SalesZero and SalesTDS have numbers of their own and are not
        /// aliases of Sales.
        /// </summary>
        MSales = 110,
        SalesChallan = 111,
        PurchaseChallan = 112,
        BillSundryCR = 113,
        BillSundryDR = 114,
        MPayment = 115,
        PPayment = 116,
        /// <summary>
        /// SaleReturn is 117, a kind apart from SalesReturn (2); Return_Sales, Sales_Return,
        /// SalseReturn and SalesReturnVoucher are aliases of SalesReturn, not of this kind.
        /// </summary>
        SaleReturn = 117,
        Settlement = 118,
        DeliveryNote = 119,
        DeliveryNoteReturn = 120,
        DeliveryOrder = 121,
        Indent = 122,
        MaterialReceipt = 123,
        MaterialReturn = 124,
        OutGRN = 125,
        OutGRNRMD = 126,
        OutGRNMFG = 127,
        GRNRMD = 128,
        PhysicalStock = 129,
        RequisitionOrder = 130,
        /// <summary>
        /// Differs from RequisitionOrder only in spelling, yet it has its own number, 131.
        /// </summary>
        REQUISITION_ORDER = 131,
        Sales_Indent = 132,
        Purchase_Indent = 133,
        Local_Purchase_Request = 134,
        ShopOrder = 135,
        StockConversion = 136,
        StockDamageReturn = 137,
        StockJournal = 138,
        StockTransfer = 139,
        StockReconsiliation = 140,
        PurDeliveryOrder = 141,
        OpeningStock_Free = 142,
        OpeningStock_UOM = 143,
        OpeningStock_UOM_Free = 144,
        /// <summary>
        /// OpeningStockNew and its free and UOM kinds are separate from OpeningStockBalance and
        /// from its aliases OpeningStock and OPStock.
        /// </summary>
        OpeningStockNew = 145,
        OpeningStockNewFree = 146,
        WorkOrder = 147,
        WorkOrderRetGoods = 148,
        WorkOrderManual = 149,
        Reservation = 150,
        ReservationCancel = 151,
        // Kinds named by TransactionValidator.
        PurchaseReturnChalan = 152,
        GoodsReturnNote = 153,
        WarehouseIn = 154,
        WarehouseOut = 155,
        WarehouseReceive = 156,
        WarehouseReturn = 157,
        DWarehouseReturn = 158,
        DFOrder = 159,
        DispatchOrder = 160,
        DispatchReturn = 161,
        DeliveryChalanReturn = 162,
        SalesRunningQuotation = 163,
        InvoiceOrder = 164,
        ReverseChalan = 165,
        PurchaseOrderIn = 166,
        // Kinds named by TrnMainBaseModel.
        BillOfMaterial = 167,
        DebitNoteInvoice = 168,
        CreditNoteInvoice = 169,
        PostDatedCheque = 170,
        /// <summary>
        /// Payment (171) is not PaymentVoucher (17); the cash payment aliases point to 17.
        /// </summary>
        Payment = 171,
        ConsumptionofGoods = 172,
        // Kinds named by TrnmainSaveAndLoad.CHeckMenuRight.
        OnlineSales = 173,
        PreviousOrderChallan = 174,
        PurchaseDN = 175,
        ChequePayment = 176,
        ChequeReceipt = 177,
        BankPayemnt = 178,
        BankReceipt = 179,
        ChurnOut = 180,
        ChurnIn = 181,
        AssignOut = 182,
        AssignIn = 183,
        StockSwap = 184,
        Service = 185,
        Jobwork = 186,
        JobworkIn = 187,
        SubIndent = 188,
        AdvancePayment = 189,
        AdvanceReceipt = 190,
        Receivable = 191,
        CreditCreate = 192,
        DueInformation = 193,
        SchemeAccount = 194,
        AcConfiscation = 195,
        BSAccount = 196,
        AcReconcile = 197,
        FixedAssets = 198,
        Payable = 199,
        Material = 200,
        Wastage = 201,
        CashRetentionOut = 202,
        CashRetentionIn = 203,
        NetOutstandingMaterial = 204,
        WeightRetentionIn = 205,
        WeightRetentionOut = 206,
        ConsolidatedIssue = 207,
        TaxPayment = 208,
        MachineOut = 209,
        MachineIn = 210,
        Atesuwa = 211,
        AtesuwaOut = 212,
        AtesuwaIn = 213,
        Finish = 214,
        SalesZero = 215,
        PaymentTDS = 216,
        ReceiptTDS = 217,
        SalesTDS = 218,
        PurchaseTDS = 219,
        PurchaseFixedAssets = 220,
        PurchaseExpenses = 221,
        OrderBooking = 222,
        ProductionLot = 223,
        // Kinds named by the other TrnmainSaveAndLoad pieces.
        LPOInvoice = 224,
        WoDC = 225,
        PURCHASERETURNWODC = 226,
        SalesReturnWODC = 227,
        Expiry = 228,
        KotOrder = 229,
        POSKotOrder = 230,
        VehiclePurchaseExcel = 231,
        DeliveryChallan_Receive = 232,
        PBInvoice = 233,
        QuotationPur = 234,
        TakawayV = 235,
        Sales_Exchange = 236,
        /// <summary>
        /// The alias _OPENINGBALANCE is AccountOpeningBalance (22), whereas this kind is 237.
        /// </summary>
        _OPENINGBALANCE_YEARDETAIL = 237,
        _GRAPPROVAL = 238,
        SalesReturnAdmin = 239,
        OtherSalesChallan = 240,
        SalesReturnRevert = 241,
        DirectSalesReturn = 242,
        VehiclePurchase = 243,
        SalesVehiclePurchase = 244,
        VehicleDelivery = 245,
        StockOut = 246,
        /// <summary>
        /// Return (247) is its own kind and not an alias of SalesReturn or PurchaseReturn.
        /// </summary>
        Return = 247,
        QUOTATIONINSO = 248,
        Import = 249,
        SamplePurchaseVoucher = 250,
        HotelBillingVoucher = 251,
        SplitBeforeBilling = 252,
        /// <summary>
        /// 253 is the highest number in the enum, so a new kind can take 254.
        /// </summary>
        CreditCorrection = 253,

        // Other names of the kinds above, so that a value set under one name is read under another. By two-letter code in the code tables:
        AbbrSaleInvoice = AbbSumSale, SalesAbbr = AbbSumSale, Abbreviated = AbbSumSale, SalesInvoice = Sales,
        /// <summary>
        /// Each alias is a second name for the number of the member it names, so Enum.Parse of
        /// "PurchaseInvoice" gives Purchase, 3.
        /// </summary>
        PurchaseInvoice = Purchase, Issue = StockIssue, ICSReturn = StockIssueReturn, ICReturn = StockIssueReturn,
        StockSettlementIn = StockSettlement, BTransferIn = BranchTransferIn, BranchTransfer = BranchTransferOut,
        /// <summary>
        /// EXPENSE and Expense differ only in case; C# keeps them as two names of 17.
        /// </summary>
        DReturn = DeliveryReturn, VAT = TaxInvoice, EXPENSE = PaymentVoucher, Expense = PaymentVoucher,
        SupplierOrder = PurchaseOrder, AcOPBill = AccountOpeningBalance, OPBILL2 = AcOPBill1, PartyOB = PartyOpeningBalance,
        /// <summary>
        /// Reverse goes to ReverseTaxInvoice (43), while SALESREVERSE and zSales go to ReverseSales
        /// (28).
        /// </summary>
        OPBILL = OpeningStockBalance, Reverse = ReverseTaxInvoice, SALESREVERSE = ReverseSales, zSales = ReverseSales,
        BranchReceipt = JobWorkIssue, Addtionalcost = AddtionalCost, CPReturn = SalesReturnCancel, ICReturn2 = SalesReturnCancel,
        PerformaInvoice = PerformaSalesInvoice, PerformaSales = PerformaSalesInvoice, RoyaltyInvoice = RequestIndent,
        /// <summary>
        /// Receipt gives RequestIndent (59), not ReceiveVoucher, and PurchaseOrderQsq gives
        /// CancelProforma (73).
        /// </summary>
        Receipt = RequestIndent, CNCExpense = ContraVoucher, CashAtSource = ContraVoucher, PurchaseOrderQsq = CancelProforma,
        SaleQuotation = Quotation, RoyaltyPayable = Repack, PurchaseDebitNote = ProductionEntry,
        BatchIdTransfer = BatchAdjustment, StockEntrFIFO = StockSample, DDQRoyalty = PreDebitNote,
        /// <summary>
        /// Null is a second name for 0 beside Default, so an unset value may also read back as
        /// Null.
        /// </summary>
        StockEntrFIFOQ = CancelPreDebitNote, ProjectSales = PurchaseOrderCancel, Null = Default,
        // By name, spelling or role (GlobalClass's GetDefaultVoucherName gives Income, GoodsReceived, Addtionalcost and DeliveryReturn these full names):
        Income = ReceiveVoucher, INCOME = ReceiveVoucher, ReceiptVoucher = ReceiveVoucher, Receive = ReceiveVoucher,
        GoodsReceivedNote = GoodsReceived, GRN = GoodsReceived, AdditionalCostVoucher = AddtionalCost,
        AdditionalCost = AddtionalCost, DeliveryReturnNote = DeliveryReturn, ICSales = InterCompanySales,
        PURCHASEREVERSE = ReversePurchase, DELIVERYREVERSE = ReverseDelivery, DebitNoteMatching = ReverseDebitNote,
        SalesBill = Sales, SaleInvoice = Sales, BillingVoucher = Sales, _SALES = Sales, PurchaseBill = Purchase,
        Purchasebill = Purchase, PurchasesInvoice = Purchase, PurchaseVoucher = Purchase, _PURCHASE = Purchase,
        Return_Sales = SalesReturn, Sales_Return = SalesReturn, SalseReturn = SalesReturn, SalesReturnVoucher = SalesReturn,
        /// <summary>
        /// SalesReturnInvoice gives VatReturn (100), not SalesReturn (2).
        /// </summary>
        SalesReturnInvoice = VatReturn, Return_Purchase = PurchaseReturn, PurchaseReturnInvoice = PurchaseReturn,
        SaleOrder = SalesOrder, PurchasesOrder = PurchaseOrder, VatSalesInvoice = TaxInvoice, JournalVoucher = Journal,
        GeneralJournal = Journal, BranchIn = BranchTransferIn, Branchtransferin = BranchTransferIn,
        /// <summary>
        /// StockAdjustment here is only an alias of Stockadjustment (10), so both spellings parse
        /// to the same value.
        /// </summary>
        _TRANSFERIN = BranchTransferIn, BranchOut = BranchTransferOut, IssueOut = StockIssue, StockAdjustment = Stockadjustment,
        StockDamage = Damage, _STOCK_SETTLEMENT = StockSettlement, Credit = CreditNote, CrediteNote = CreditNote,
        _CREDIT_NOTE = CreditNote, Debit = DebitNote, _DEBIT_NOTE = DebitNote, _CASH_PAYMENT = PaymentVoucher,
        _CASH_RECEIPT = ReceiveVoucher, OpeningBalance = AccountOpeningBalance, _OPENINGBALANCE = AccountOpeningBalance,
        OpeningStock = OpeningStockBalance, OPStock = OpeningStockBalance, Opening = OpeningStockBalance,
        _OPENING = OpeningStockBalance, Performa = PerformaSalesInvoice, ProForma = PerformaSalesInvoice,
        ProformaInvoice = PerformaSalesInvoice, SalesProformaInvoice = PerformaSalesInvoice, Production = ProductionEntry,
        /// <summary>
        /// SalesChalan and SalseChallan give SalesChallan (111); JobworkOut gives JobWorkIssue
        /// (105).
        /// </summary>
        ProductionVoucher = ProductionEntry, _PRODUCTION = ProductionEntry, JobworkOut = JobWorkIssue, SalesChalan = SalesChallan,
        SalseChallan = SalesChallan, PurchaseChalan = PurchaseChallan, Purchase_chalan = PurchaseChallan,
        PurchaseReturnChallan = PurchaseReturnChalan, GoodsReturn = GoodsReturnNote,
    }

    #endregion
}
