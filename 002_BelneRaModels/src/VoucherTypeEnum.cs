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
        /// The code "CN" is also used by CreditNote and ReceiveVoucher, so a lookup from code back
        /// to type cannot tell these three apart.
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

        [StringValue("Branch Transfer In")]
        [StringAbbValue("TR")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        BranchTransferIn = 7,

        [StringValue("Branch Transfer Out")]
        [StringAbbValue("TO")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        BranchTransferOut = 8,

        [StringValue("Stock Settlement")]
        [StringAbbValue("DM")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        StockSettlement = 9,

        [StringValue("Stock Adjustment")]
        [StringAbbValue("SA")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Stockadjustment = 10,

        [StringValue("Receipe")]
        [StringAbbValue("RC")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Receipe = 11,

        //Voucher type of accounting
        [StringValue("Journal")]
        [StringAbbValue("JV")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Journal = 12,

        [StringValue("Delivery")]
        [StringAbbValue("DL")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        Delivery = 13,

        [StringValue("Tax Invoice")]
        [StringAbbValue("TI")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        TaxInvoice = 14,

        [StringValue("Credit Note")]
        [StringAbbValue("CN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        CreditNote = 15,

        [StringValue("Debit Note")]
        [StringAbbValue("DN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        DebitNote = 16,

        [StringValue("Payment Voucher")]
        [StringAbbValue("PV")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PaymentVoucher = 17,

        [StringValue("Receive Voucher")]
        [StringAbbValue("CN")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        ReceiveVoucher = 18,

        [StringValue("Purchase Order")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        [StringAbbValue("PO")]
        PurchaseOrder = 19,

        [StringValue("Sales Order")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        [StringAbbValue("SO")]
        SalesOrder = 20,

        [StringValue("Delivery Return")]
        [StringAbbValue("DR")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        DeliveryReturn = 21,

        [StringValue("Account Balance Opening ")]
        [StringAbbValue("OB")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        AccountOpeningBalance = 22,

        // For Party Opening
        [StringValue("Party Balance Opening")]
        [StringAbbValue("AO")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PartyOpeningBalance = 23,

        [StringValue("Stock Opening")]
        [StringAbbValue("OP")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        OpeningStockBalance = 24,

        [StringValue("Sub Ledger Opening")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        SubLedgerOpeningBalance = 25,
        /// <summary>
        /// Carries no attributes, so it has no display name, code or reverse kind; the same holds
        /// for every bare member below.
        /// </summary>
        InterCompanySales = 26,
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
        Damage = 29,

        [StringValue("Additional Cost")]
        [StringAbbValue("AC")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        AddtionalCost = 30,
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
        AbbSumSale = 34,
        Estimate = 35,
        GoodReceiveReturn = 36,
        ReversePurchase = 37,
        /// <summary>
        /// Most kinds above name ReverseSalesReturn as their reverse kind, so changing this number
        /// changes the reverse of all of them.
        /// </summary>
        ReverseSalesReturn = 38,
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
        ReverseEntry = 56,

        /// <summary>
        /// Names itself as its own reverse kind, as CancelProforma, RequestIndent and
        /// CancelPreDebitNote also do.
        /// </summary>
        [StringValue("ProformaReverse")]
        [StringAbbValue("RP")]
        [ReverseVoucherType(VoucherTypeEnum.ProformaReverse)]
        ProformaReverse = 90,

        [StringValue("CancelProforma")]
        [StringAbbValue("PQ")]
        [ReverseVoucherType(VoucherTypeEnum.CancelProforma)]
        CancelProforma = 73,

        [StringValue("Performa sales invoice")]
        [StringAbbValue("PP")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSales)]
        PerformaSalesInvoice = 57,

        [StringValue("Purchase Order Cancel")]
        [StringAbbValue("PC")]
        PurchaseOrderCancel = 58,

        [StringValue("Request Indent")]
        [ReverseVoucherType(VoucherTypeEnum.RequestIndent)]
        [StringAbbValue("RI")]
        RequestIndent = 59,

        [StringValue("Tax Invoice Cancel")]
        [StringAbbValue("SC")]
        TaxInvoiceCancel = 61,

        [StringValue("Sales Return Cancel")]
        [StringAbbValue("RR")]
        SalesReturnCancel = 63,

        [StringValue("Contra Voucher")]
        [StringAbbValue("CE")]
        ContraVoucher = 62,
        [StringValue("Quotation")]
        [StringAbbValue("QT")]
        Quotation=64,
        /// <summary>
        /// Shares "RP" with ProformaReverse and RequisitionEntry.
        /// </summary>
        [StringValue("Repack")]
        [StringAbbValue("RP")]
        Repack=74,

        [StringValue("RequisitionEntry")]
        [StringAbbValue("RP")]
        RequisitionEntry=80,

        [StringValue("ProductionEntry")]
        [StringAbbValue("PD")]
        ProductionEntry=88,

        [StringValue("BatchAdjustment")]
        [StringAbbValue("BA")]
        BatchAdjustment=89,
        [StringValue("Stock Sample")]
        [StringAbbValue("SS")]
        StockSample=71,
        /// <summary>
        /// 99 and 98 are the highest numbers in use.
        /// </summary>
        [StringValue("PreDebitNote")]
        [StringAbbValue("DD")]
        [ReverseVoucherType(VoucherTypeEnum.ReverseSalesReturn)]
        PreDebitNote=99,
        
        [StringValue("CancelPreDebitNote")]
        [StringAbbValue("DQ")]
        [ReverseVoucherType(VoucherTypeEnum.CancelPreDebitNote)]
        CancelPreDebitNote=98,
    }

    #endregion
}
