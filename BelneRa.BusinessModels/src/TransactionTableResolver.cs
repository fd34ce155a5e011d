/*
 * Maps each voucher type to the names of the database tables that hold its records, and for saves
 * also decides which parts of the record get written. Table names are string constants grouped per
 * voucher family into a MAIN table, a PROD table and, for most families, a TRAN table.
 * GetPrimaryMain, GetPrimaryProd, GetPrimaryTran and GetPrimaryProdSummary each return one name
 * from a switch and fall back to a fixed default for any type they do not list. GetTablesForSave
 * returns all three names at once for a record about to be saved, and also switches on some of the
 * DoSave flags of that record. Nothing is stored between calls, so results depend only on the
 * voucher type passed in.
 */
using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Holds only constants and static methods, so the lookups read no shared state and can be
    /// called in any order; only GetTablesForSave changes anything, and only on the object it is
    /// given.
    /// </summary>
    public static class TransactionTableResolver
    {
        /// <summary>
        /// Sales family, returned by the lookups for Sales, Return_Sales, SalesChallan, SalesOrder
        /// and TaxInvoice.
        /// </summary>
        public const string TrnMain = "TRNMAIN";
        public const string TrnProd = "TRNPROD";
        public const string TrnTran = "TRNTRAN";

        /// <summary>
        /// Purchase family, returned for Purchase, PurchaseChallan, PurchaseOrder and
        /// Return_Purchase.
        /// </summary>
        public const string PurMain = "PURMAIN";
        public const string PurProd = "PURPROD";
        public const string PurTran = "PURTRAN";

        /// <summary>
        /// Account family, used by BillSundryCR, BillSundryDR, DebitNote, MPayment, PPayment and
        /// SaleReturn, plus OpeningBalance and Settlement when saving.
        /// </summary>
        public const string AccMain = "ACCMAIN";
        public const string AccTran = "ACCTRAN";
        public const string AccProd = "ACCPROD";

        /// <summary>
        /// Inventory family; these three are also the starting values in GetTablesForSave, so a
        /// save case that leaves an output unassigned ends up with the INV name.
        /// </summary>
        public const string InvMain = "INVMAIN";
        public const string InvProd = "INVPROD";
        public const string InvTran = "INVTRAN";
        public const string Stock_Settlement_Main_Tmp = "STOCK_SETTLEMENT_MAIN_TMP";
        public const string Stock_Settlement_Prod_Tmp = "STOCK_SETTLEMENT_PROD_TMP";

        /// <summary>
        /// Journal family, reached only by VoucherTypeEnum.Journal.
        /// </summary>
        public const string SumMain = "SUMMAIN";
        public const string SumProd = "SUMPROD";
        public const string SumTran = "SUMTRAN";

        /// <summary>
        /// Family shared by MoneyReceipt and MSales in every method that lists them.
        /// </summary>
        public const string AbbMain = "ABBMAIN";
        public const string AbbTran = "ABBTRAN";
        public const string AbbProd = "ABBPROD";

        /// <summary>
        /// Returned for OpeningStock, OpeningStock_Free, OpeningStock_UOM and
        /// OpeningStock_UOM_Free.
        /// </summary>
        public const string OpaMain = "AOPMAIN";
        public const string OpaTran = "AOPTRAN";
        public const string OpaProd = "AOPPROD";

        /// <summary>
        /// Returned for OpeningStockNew and OpeningStockNewFree.
        /// </summary>
        public const string OpMain = "OPMAIN";
        public const string OpTran = "OPTRAN";
        public const string OpProd = "OPPROD";

        /// <summary>
        /// GRN and GRNRMD use these in the lookups; GetTablesForSave also sends OutGRNRMD and
        /// OutGRNMFG here.
        /// </summary>
        public const string GrnMain = "GRNMAIN";
        public const string GrnProd = "GRNPROD";

        /// <summary>
        /// Reached only from GetTablesForSave, for the Performa voucher type.
        /// </summary>
        public const string PreMain = "PREMAIN";
        public const string PreProd = "PREPROD";
        public const string PreTran = "PRETRAN";

        public const string PerformaMain = "PERFORMA_MAIN";
        public const string PerformaProd = "PERFORMA_PROD";

        /// <summary>
        /// Summary tables returned only by GetPrimaryProdSummary; each value is a PROD table name
        /// followed by _Summary.
        /// </summary>
        public const string OpeningStockSummaryProd = "OPPROD_Summary";
        public const string TrnProdSummaryProd = "TRNPROD_Summary";
        public const string PurProdSummaryProd = "PURPROD_Summary";
        public const string InvProdSummaryProd = "INVPROD_Summary";
        public const string AbbProdSummaryProd = "ABBPROD_Summary";
        /// <summary>
        /// Quotation family; QUOTATION_SUMMARY is the summary table GetPrimaryProdSummary gives for
        /// Quotation.
        /// </summary>
        public const string QuotationMain = "QUOTATION_MAIN";
        public const string QuotationProd = "QUOTATION_PROD";
        public const string QuotationSummaryProd = "QUOTATION_SUMMARY";
        /// <summary>
        /// Used for VoucherTypeEnum.REQUISITION_ORDER, a separate enum member from
        /// RequisitionOrder, which maps to the INV tables instead.
        /// </summary>
        public const string REQUISITION_ORDERMAIN = "REQUISITION_ORDERMAIN";
        public const string REQUISITION_ORDERPROD = "REQUISITION_ORDERPROD";
        /// <summary>
        /// Holds the same value as GrnProd.
        /// </summary>
        public const string GRNPROD = "GRNPROD";

        /// <summary>
        /// Returns the MAIN table for a voucher type. Any type with no case, such as Performa,
        /// OpeningBalance, Settlement or StockReconsiliation, gets the literal RMD_TRNMAIN, which
        /// has no constant here. Example: StockTransfer gives INVMAIN, WorkOrder gives
        /// RMD_ORDERMAIN and Quotation gives QUOTATION_MAIN.
        /// </summary>
        public static string GetPrimaryMain(VoucherTypeEnum VoucherType, ConnectingUser conUser)
        {
            switch (VoucherType)
            {
                case VoucherTypeEnum.Journal:
                    return SumMain;
                case VoucherTypeEnum.MoneyReceipt:
                case VoucherTypeEnum.MSales:
                    return AbbMain;
                case VoucherTypeEnum.Sales:
                case VoucherTypeEnum.Return_Sales:
                case VoucherTypeEnum.SalesChallan:
                case VoucherTypeEnum.SalesOrder:
                case VoucherTypeEnum.TaxInvoice:
                    return TrnMain;
                case VoucherTypeEnum.Purchase:
                case VoucherTypeEnum.PurchaseChallan:
                case VoucherTypeEnum.PurchaseOrder:
                case VoucherTypeEnum.Return_Purchase:
                    return PurMain;
                // The account types are listed here and in GetPrimaryTran, but GetPrimaryProd has
                // no case for them, so their PROD lookup falls through to RMD_TRNPROD.
                case VoucherTypeEnum.BillSundryCR:
                case VoucherTypeEnum.BillSundryDR:
                case VoucherTypeEnum.DebitNote:
                case VoucherTypeEnum.MPayment:
                case VoucherTypeEnum.PPayment:
                case VoucherTypeEnum.SaleReturn:
                    return AccMain;
                // Every stock-movement type shares the inventory tables; the same list, in the
                // same order, appears in GetPrimaryProd.
                case VoucherTypeEnum.DeliveryNote:
                case VoucherTypeEnum.DeliveryNoteReturn:
                case VoucherTypeEnum.DeliveryOrder:
                case VoucherTypeEnum.Indent:
                case VoucherTypeEnum.MaterialReceipt:
                case VoucherTypeEnum.MaterialReturn:
                case VoucherTypeEnum.OutGRN:
                case VoucherTypeEnum.PhysicalStock:
                case VoucherTypeEnum.RequisitionOrder:
                case VoucherTypeEnum.Sales_Indent:
                case VoucherTypeEnum.ShopOrder:
                case VoucherTypeEnum.StockAdjustment:
                case VoucherTypeEnum.StockConversion:
                case VoucherTypeEnum.StockDamage:
                case VoucherTypeEnum.StockDamageReturn:
                case VoucherTypeEnum.StockIssue:
                case VoucherTypeEnum.StockJournal:
                case VoucherTypeEnum.StockReceive:
                case VoucherTypeEnum.StockSettlement:
                case VoucherTypeEnum.StockTransfer:
                case VoucherTypeEnum.PurDeliveryOrder:
                    return InvMain;
                case VoucherTypeEnum.OpeningStock:
                case VoucherTypeEnum.OpeningStock_Free:
                case VoucherTypeEnum.OpeningStock_UOM:
                case VoucherTypeEnum.OpeningStock_UOM_Free:
                    return OpaMain;
                case VoucherTypeEnum.OpeningStockNew:
                case VoucherTypeEnum.OpeningStockNewFree:
                    return OpMain;
                case VoucherTypeEnum.WorkOrder:
                case VoucherTypeEnum.WorkOrderRetGoods:
                    // Written as a literal rather than a constant; GetPrimaryProd and
                    // GetTablesForSave use matching literals, so renaming the table means editing
                    // all of them.
                    return "RMD_ORDERMAIN";
                case VoucherTypeEnum.GRN:
                case VoucherTypeEnum.GRNRMD:
                    return GrnMain;
                // A separate case with the same result as the inventory list above, so moving
                // these two into that list would not change what is returned.
                case VoucherTypeEnum.Reservation:
                case VoucherTypeEnum.ReservationCancel:
                    return InvMain;
                // Local_Purchase_Request is listed only in this method; GetPrimaryProd and
                // GetPrimaryTran send it to their defaults and GetTablesForSave gives it the INV
                // tables.
                case VoucherTypeEnum.Local_Purchase_Request:
                    return "RMD_INDENTPROD";
                case VoucherTypeEnum.Quotation:
                    return QuotationMain;
                case VoucherTypeEnum.REQUISITION_ORDER:
                    return REQUISITION_ORDERMAIN;
                // Fallback for every enum member not named above, including values outside the
                // named members.
                default:
                    return "RMD_TRNMAIN";
            }
        }

        /// <summary>
        /// Returns the PROD table for a voucher type. Its cases match GetPrimaryMain except that
        /// the account types and Local_Purchase_Request are not listed and so get RMD_TRNPROD.
        /// Example: PurchaseChallan gives PURPROD, OpeningStock_UOM gives AOPPROD.
        /// </summary>
        public static string GetPrimaryProd(VoucherTypeEnum VoucherType, ConnectingUser conUser)
        {
            switch (VoucherType)
            {
                case VoucherTypeEnum.Journal:
                    return SumProd;
                case VoucherTypeEnum.MoneyReceipt:
                case VoucherTypeEnum.MSales:
                    return AbbProd;
                case VoucherTypeEnum.Sales:
                case VoucherTypeEnum.Return_Sales:
                case VoucherTypeEnum.SalesChallan:
                case VoucherTypeEnum.SalesOrder:
                case VoucherTypeEnum.TaxInvoice:
                    return TrnProd;
                case VoucherTypeEnum.Purchase:
                case VoucherTypeEnum.PurchaseChallan:
                case VoucherTypeEnum.PurchaseOrder:
                case VoucherTypeEnum.Return_Purchase:
                    return PurProd;
                case VoucherTypeEnum.DeliveryNote:
                case VoucherTypeEnum.DeliveryNoteReturn:
                case VoucherTypeEnum.DeliveryOrder:
                case VoucherTypeEnum.Indent:
                case VoucherTypeEnum.MaterialReceipt:
                case VoucherTypeEnum.MaterialReturn:
                case VoucherTypeEnum.OutGRN:
                case VoucherTypeEnum.PhysicalStock:
                case VoucherTypeEnum.RequisitionOrder:
                case VoucherTypeEnum.Sales_Indent:
                case VoucherTypeEnum.ShopOrder:
                case VoucherTypeEnum.StockAdjustment:
                case VoucherTypeEnum.StockConversion:
                case VoucherTypeEnum.StockDamage:
                case VoucherTypeEnum.StockDamageReturn:
                case VoucherTypeEnum.StockIssue:
                case VoucherTypeEnum.StockJournal:
                case VoucherTypeEnum.StockReceive:
                case VoucherTypeEnum.StockSettlement:
                case VoucherTypeEnum.StockTransfer:
                case VoucherTypeEnum.PurDeliveryOrder:
                    return InvProd;
                case VoucherTypeEnum.OpeningStock:
                case VoucherTypeEnum.OpeningStock_Free:
                case VoucherTypeEnum.OpeningStock_UOM:
                case VoucherTypeEnum.OpeningStock_UOM_Free:
                    return OpaProd;
                case VoucherTypeEnum.OpeningStockNew:
                case VoucherTypeEnum.OpeningStockNewFree:
                    return OpProd;
                case VoucherTypeEnum.WorkOrder:
                case VoucherTypeEnum.WorkOrderRetGoods:
                    // Literal matching the RMD_ORDERPROD string assigned in GetTablesForSave.
                    return "RMD_ORDERPROD";
                case VoucherTypeEnum.GRN:
                case VoucherTypeEnum.GRNRMD:
                    return GrnProd;
                case VoucherTypeEnum.Reservation:
                case VoucherTypeEnum.ReservationCancel:
                    return InvProd;
                case VoucherTypeEnum.Quotation:
                    return QuotationProd;
                case VoucherTypeEnum.REQUISITION_ORDER:
                    return REQUISITION_ORDERPROD;
                // Reached by BillSundryCR, DebitNote, MPayment, Performa and any other unlisted
                // type.
                default:
                    return "RMD_TRNPROD";
            }
        }
        /// <summary>
        /// Returns the summary PROD table for a voucher type. Only MSales gives ABBPROD_Summary
        /// (MoneyReceipt takes the default), and only OpeningStockNew gives OPPROD_Summary
        /// (OpeningStockNewFree takes the default). Unlisted types such as SalesChallan, SalesOrder
        /// and TaxInvoice fall to TRNPROD_Summary, the same name Sales gets.
        /// </summary>
        public static string GetPrimaryProdSummary(VoucherTypeEnum VoucherType)
        {
            switch (VoucherType)
            {
                case VoucherTypeEnum.OpeningStockNew:
                    return OpeningStockSummaryProd;
                case VoucherTypeEnum.Sales:
                case VoucherTypeEnum.Return_Sales:
                    return TrnProdSummaryProd;
                case VoucherTypeEnum.MSales:
                    return AbbProdSummaryProd;
                case VoucherTypeEnum.Purchase:
                case VoucherTypeEnum.PurchaseOrder:
                case VoucherTypeEnum.PurchaseChallan:
                case VoucherTypeEnum.Return_Purchase:
                    return PurProdSummaryProd;
                case VoucherTypeEnum.StockJournal:
                case VoucherTypeEnum.StockConversion:
                case VoucherTypeEnum.StockAdjustment:
                case VoucherTypeEnum.StockIssue:
                case VoucherTypeEnum.StockTransfer:
                case VoucherTypeEnum.StockSettlement:
                case VoucherTypeEnum.StockReceive:
                // StockReconsiliation appears here and in GetTablesForSave, but GetPrimaryMain and
                // GetPrimaryProd have no case for it and return their RMD_TRN defaults.
                case VoucherTypeEnum.StockReconsiliation:
                case VoucherTypeEnum.Reservation:
                case VoucherTypeEnum.ReservationCancel:
                case VoucherTypeEnum.PhysicalStock:
                case VoucherTypeEnum.Sales_Indent:
                case VoucherTypeEnum.PurDeliveryOrder:
                    return InvProdSummaryProd;
                case VoucherTypeEnum.Quotation:
                    return QuotationSummaryProd;
                // These two return the same PROD table names that GetPrimaryProd gives for
                // REQUISITION_ORDER and GRN, not a _Summary table.
                case VoucherTypeEnum.REQUISITION_ORDER:
                    return REQUISITION_ORDERPROD;
                case VoucherTypeEnum.GRN:
                    return GrnProd;
                default:
                    return TrnProdSummaryProd;
            }
        }

        /// <summary>
        /// Returns the ledger-line table. StockAdjustment, StockIssue and PhysicalStock are not
        /// listed, so they fall to RMD_TRNTRAN.
        /// </summary>
        public static string GetPrimaryTran(VoucherTypeEnum VoucherType, ConnectingUser conUser)
        {
            switch (VoucherType)
            {
                case VoucherTypeEnum.Journal:
                    return SumTran;
                case VoucherTypeEnum.MoneyReceipt:
                case VoucherTypeEnum.MSales:
                    return AbbTran;
                case VoucherTypeEnum.Sales:
                case VoucherTypeEnum.Return_Sales:
                case VoucherTypeEnum.SalesChallan:
                case VoucherTypeEnum.SalesOrder:
                case VoucherTypeEnum.TaxInvoice:
                    return TrnTran;
                case VoucherTypeEnum.Purchase:
                case VoucherTypeEnum.PurchaseChallan:
                case VoucherTypeEnum.PurchaseOrder:
                case VoucherTypeEnum.Return_Purchase:
                    return PurTran;
                case VoucherTypeEnum.BillSundryCR:
                case VoucherTypeEnum.BillSundryDR:
                case VoucherTypeEnum.DebitNote:
                case VoucherTypeEnum.MPayment:
                case VoucherTypeEnum.PPayment:
                case VoucherTypeEnum.SaleReturn:
                    return AccTran;
                case VoucherTypeEnum.DeliveryNote:
                case VoucherTypeEnum.DeliveryNoteReturn:
                case VoucherTypeEnum.DeliveryOrder:
                case VoucherTypeEnum.Indent:
                case VoucherTypeEnum.MaterialReceipt:
                case VoucherTypeEnum.MaterialReturn:
                case VoucherTypeEnum.OutGRN:
                case VoucherTypeEnum.RequisitionOrder:
                // Reservation is listed but ReservationCancel is not, so ReservationCancel returns
                // RMD_TRNTRAN here while it gets INVMAIN and INVPROD from the other lookups.
                case VoucherTypeEnum.Reservation:
                case VoucherTypeEnum.ShopOrder:
                case VoucherTypeEnum.StockConversion:
                case VoucherTypeEnum.StockDamage:
                case VoucherTypeEnum.StockDamageReturn:
                case VoucherTypeEnum.StockJournal:
                case VoucherTypeEnum.StockReceive:
                case VoucherTypeEnum.StockSettlement:
                case VoucherTypeEnum.StockTransfer:
                    return InvTran;
                case VoucherTypeEnum.OpeningStock:
                case VoucherTypeEnum.OpeningStock_Free:
                case VoucherTypeEnum.OpeningStock_UOM:
                case VoucherTypeEnum.OpeningStock_UOM_Free:
                    return OpaTran;
                case VoucherTypeEnum.OpeningStockNew:
                case VoucherTypeEnum.OpeningStockNewFree:
                    return OpTran;
                // Also reached by GRN, GRNRMD, WorkOrder, Quotation, REQUISITION_ORDER, Performa
                // and Local_Purchase_Request, none of which has a case in this method.
                default:
                    return "RMD_TRNTRAN";
            }
        }

        /// <summary>
        /// Sets the MAIN, PROD and TRAN table names for saveMain's voucher type and switches on the
        /// matching DoSave flags on saveMain itself. Each case overwrites only the names it
        /// assigns, so a skipped name keeps its INV default. Flags are only ever set to true here,
        /// never cleared, so a flag that is already true on saveMain stays true. The out values are
        /// assigned before saveMain.Main is read, but a null saveMain or Main still throws
        /// NullReferenceException at the switch.
        /// </summary>
        public static void GetTablesForSave(TrnmainSaveAndLoad saveMain, out string tableTrnmain, out string tableTrnprod, out string tableTrntran, string extraCondition = "")
        {
            // C# requires every out parameter to be assigned on every path; these defaults cover
            // the cases below that set only one or two names.
            tableTrnmain = InvMain;
            tableTrnprod = InvProd;
            tableTrntran = InvTran;

            switch (saveMain.Main.VoucherType)
            {
                // Journal gets SUMMAIN, SUMPROD and SUMTRAN with both DoSaveProd and DoSaveTran
                // on.
                case VoucherTypeEnum.Journal:
                    tableTrnmain = SumMain;
                    tableTrnprod = SumProd;
                    tableTrntran = SumTran;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveTran = true;
                    break;
                case VoucherTypeEnum.MoneyReceipt:
                case VoucherTypeEnum.MSales:
                    tableTrnmain = AbbMain;
                    tableTrnprod = AbbProd;
                    tableTrntran = AbbTran;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveTran = true;
                    break;
                case VoucherTypeEnum.Sales:
                case VoucherTypeEnum.SalesOrder:
                    tableTrnmain = TrnMain;
                    tableTrnprod = TrnProd;
                    tableTrntran = TrnTran;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveTran = true;
                    break;
                // Same tables and flags as Sales and SalesOrder, kept as its own case.
                case VoucherTypeEnum.TaxInvoice:
                    tableTrnmain = TrnMain;
                    tableTrnprod = TrnProd;
                    tableTrntran = TrnTran;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveTran = true;
                    break;
                // These two get all three sales tables but only DoSaveTran, so DoSaveProd keeps
                // whatever value saveMain already had.
                case VoucherTypeEnum.Return_Sales:
                case VoucherTypeEnum.SalesChallan:
                    tableTrnmain = TrnMain;
                    tableTrntran = TrnTran;
                    tableTrnprod = TrnProd;
                    saveMain.DoSaveTran = true;
                    break;
                case VoucherTypeEnum.Purchase:
                case VoucherTypeEnum.PurchaseOrder:
                    tableTrnmain = PurMain;
                    tableTrnprod = PurProd;
                    tableTrntran = PurTran;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveTran = true;
                    break;
                // Mirror of the Return_Sales case for purchases: all three PUR tables, only
                // DoSaveTran.
                case VoucherTypeEnum.Return_Purchase:
                case VoucherTypeEnum.PurchaseChallan:
                    tableTrnmain = PurMain;
                    tableTrntran = PurTran;
                    tableTrnprod = PurProd;
                    saveMain.DoSaveTran = true;
                    break;
                // These types keep INVPROD as the PROD name and do not set DoSaveProd; this is the
                // only case that sets DoSaveRmdJournal.
                case VoucherTypeEnum.BillSundryCR:
                case VoucherTypeEnum.OpeningBalance:
                case VoucherTypeEnum.SaleReturn:
                case VoucherTypeEnum.Settlement:
                    tableTrnmain = AccMain;
                    tableTrntran = AccTran;
                    saveMain.DoSaveTran = true;
                    saveMain.DoSaveRmdJournal = true;
                    break;
                // Same tables as the case above but without DoSaveRmdJournal. Example: DebitNote
                // gives (ACCMAIN, INVPROD, ACCTRAN) and sets only DoSaveTran.
                case VoucherTypeEnum.BillSundryDR:
                case VoucherTypeEnum.DebitNote:
                case VoucherTypeEnum.MPayment:
                case VoucherTypeEnum.PPayment:
                    tableTrnmain = AccMain;
                    tableTrntran = AccTran;
                    saveMain.DoSaveTran = true;
                    break;
                case VoucherTypeEnum.DeliveryNote:
                case VoucherTypeEnum.ShopOrder:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.DeliveryNoteReturn:
                case VoucherTypeEnum.MaterialReturn:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                // INVTRAN is assigned explicitly here though it is already the default; only
                // DoSaveProd is switched on, as in the StockConversion case below.
                case VoucherTypeEnum.StockJournal:
                case VoucherTypeEnum.StockAdjustment:
                case VoucherTypeEnum.Indent:
                case VoucherTypeEnum.PurDeliveryOrder:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    tableTrntran = InvTran;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.StockConversion:
                case VoucherTypeEnum.MaterialReceipt:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    tableTrntran = InvTran;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.OutGRN:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.DeliveryOrder:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.StockTransfer:
                case VoucherTypeEnum.RequisitionOrder:
                case VoucherTypeEnum.StockReceive:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.StockDamage:
                case VoucherTypeEnum.StockDamageReturn:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.StockSettlement:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                // The TRAN name stays INVTRAN from the defaults; only DoSaveProd is switched on.
                case VoucherTypeEnum.GRN:
                case VoucherTypeEnum.OutGRNRMD:
                case VoucherTypeEnum.GRNRMD:
                case VoucherTypeEnum.OutGRNMFG:
                    tableTrnmain = GrnMain;
                    tableTrnprod = GrnProd;
                    saveMain.DoSaveProd = true;
                    break;
                // No flag is set and the PROD name stays INVPROD. Example: OpeningStock_Free gives
                // (AOPMAIN, INVPROD, AOPTRAN) and leaves saveMain's flags as they were.
                case VoucherTypeEnum.OpeningStock_UOM:
                case VoucherTypeEnum.OpeningStock_UOM_Free:
                case VoucherTypeEnum.OpeningStock_Free:
                case VoucherTypeEnum.OpeningStock:
                   
                    tableTrnmain = OpaMain;
                    tableTrntran = OpaTran;
                   
                    break;
                // Unlike the older opening-stock types above, these use a PROD table and set
                // DoSaveProd, while the TRAN name stays INVTRAN.
                case VoucherTypeEnum.OpeningStockNew:
                case VoucherTypeEnum.OpeningStockNewFree:
                    tableTrnmain = OpMain;
                    tableTrnprod = OpProd;
                    saveMain.DoSaveProd = true;
                    break;
                // WorkOrderManual shares the order tables here but has no case in GetPrimaryMain
                // or GetPrimaryProd, which return RMD_TRNMAIN and RMD_TRNPROD for it.
                case VoucherTypeEnum.WorkOrder:
                case VoucherTypeEnum.WorkOrderRetGoods:
                case VoucherTypeEnum.WorkOrderManual:
                    tableTrnmain = "RMD_ORDERMAIN";
                    tableTrnprod = "RMD_ORDERPROD";
                    saveMain.DoSaveProd = true;
                    break;
                // PRETRAN is assigned as the TRAN name, yet only DoSaveProd is switched on.
                case VoucherTypeEnum.Performa:
                    tableTrnmain = PreMain;
                    tableTrnprod = PreProd;
                    tableTrntran = PreTran;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.Reservation:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.ReservationCancel:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.Quotation:
                    tableTrnmain = QuotationMain;
                    tableTrnprod = QuotationProd;
                    saveMain.DoSaveProd = true;
                    break;
                case VoucherTypeEnum.REQUISITION_ORDER:
                    tableTrnmain = REQUISITION_ORDERMAIN;
                    tableTrnprod = REQUISITION_ORDERPROD;
                    saveMain.DoSaveProd = true;
                    break;
                // The only case that sets DoSaveProdSummary, alongside DoSaveProd.
                case VoucherTypeEnum.Sales_Indent:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveProdSummary = true;
                    break;
                case VoucherTypeEnum.Purchase_Indent:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                // StockIssue is the one inventory type here that sets DoSaveTran instead of
                // DoSaveProd.
                case VoucherTypeEnum.StockIssue:
                    tableTrnmain = InvMain;
                    tableTrntran = InvTran;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveTran = true;
                    break;
                case VoucherTypeEnum.StockReconsiliation:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    saveMain.DoSaveProd = true;
                    break;
                // Any type without a case, for example PhysicalStock or Local_Purchase_Request,
                // gets all three INV tables and has both DoSaveProd and DoSaveTran switched on.
                default:
                    tableTrnmain = InvMain;
                    tableTrnprod = InvProd;
                    tableTrntran = InvTran;
                    saveMain.DoSaveProd = true;
                    saveMain.DoSaveTran = true;
                    break;
            }
        }
    }
}
