/*
 * Holds pricing, margin, product-detail, recurring-charge and commission data as plain property
 * bags. Only PriceRate computes anything. Its Value reads a numeric constant or, when that is
 * empty, evaluates a PriceFormula whose two operands are PriceRate objects themselves. Formulas
 * therefore nest into a tree that is evaluated recursively from the leaves up.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Per-item rate, discount and landing-price figures stored as doubles; nothing in this class
    /// derives one from another.
    /// </summary>
    public class Rates
    {
        public string mcode { get; set; }
        public double MRP { get; set; }
        public double RetailSellingRate { get; set; }
        public double DistributorSellingRate { get; set; }
        public double SuperDistributorSellingRate { get; set; }
        public double SuperDistributorLandingRate { get; set; }
        public double PrimaryDiscount { get; set; }
        public double SecondaryDiscount { get; set; }
        public double LiquidationDiscount { get; set; }
        public double akckLandingRate { get; set; }
        public double primaryDiscountAmount { get; set; }
        public double secondaryDiscountAmount { get; set; }
        public double liquidationDiscountAmount { get; set; }
        public double superStockistLandingPrice { get; set; }
        public double subStockistlandingPrice { get; set; }
        public double pmsLandingRate { get; set; }

    }
    /// <summary>
    /// Price and stock figures for one item batch; DCRATE is a double while the other amounts are
    /// decimal, and QTY is held as text.
    /// </summary>
    public class BatchWisePrice
    {
        public string MCODE { get; set; }
        public string BATCH { get; set; }
        public double DCRATE { get; set; }
        public decimal NETRATE { get; set; }
        public decimal DCAMOUNT { get; set; }
        public decimal RATE { get; set; }
        public string QTY { get; set; }
        public string DESCA { get; set; }
        public decimal STOCK { get; set; }
        public string MENUCODE { get; set; }
    }

    public class PriceRate
    {
        public string PriceFormulaType { get; set; }
        public string FromParty { get; set; }
        public string ToParty { get; set; }
        public string RateType { get; set; }
        public int ColNo { get; set; }
        public string ColName { get; set; }
        public string Constant { get; set; }
        public string FormulaDescription { get; set; }
        public string FormulaString { get; set; }
        public PriceFormula Formula { get; set; }
        public string ColType { get; set; }
        /// <summary>
        /// A non-empty Constant wins over Formula. With no Constant, a missing Formula gives 0.
        /// Otherwise both operands are evaluated first and combined by the trimmed operator, and
        /// any other operator gives 0. Example: operands with constants 100 and 1.13 under "*" give
        /// 113. A zero divisor yields infinity or NaN rather than an exception. c1 and c2 are read
        /// without a null check, and a formula that contains itself would recurse without end.
        /// </summary>
        public double Value
        {
            get
            {
                if (string.IsNullOrEmpty(Constant))
                {
                    if (Formula == null)
                        return 0;
                    var o1 = Formula.c1.Value;
                    var o2 = Formula.c2.Value;
                    switch (Formula.Operator.Trim())
                    {
                        case "*":
                            return o1 * o2;
                        case "+":
                            return o1 + o2;
                        case "-":
                            return o1 - o2;
                        case "/":
                            return o1 / o2;
                        default:
                            return 0;
                    }
                }

                double value;
                // TryParse uses the current culture and sets value to 0 when the text does not
                // parse, so a malformed constant reads as 0.
                double.TryParse(Constant, out value);
                return value;
            }
        }

    }
    /// <summary>
    /// Margin of an item and batch for a party type, held as a percentage, with the margin types
    /// kept as text.
    /// </summary>
    public class ProductMargin
    {
        public string Mcode { get; set; }
        public string BatchCode { get; set; }
        public string PartyType { get; set; }

        public double MarginPercent { get; set; }
        public string MarginType { get; set; }
        public string ProductMarginType { get; set; }

    }
    /// <summary>
    /// MRP of one item batch in one state.
    /// </summary>
    public class ProductBatchPrice
    {
        public string State { get; set; }
        public string Mcode { get; set; }
        public string BatchCode { get; set; }
        public double MRP { get; set; }
    }
    /// <summary>
    /// One binary step of a price formula; each operand may carry a constant or a further formula.
    /// </summary>
    public class PriceFormula
    {
        public PriceRate c1 { get; set; }
        public PriceRate c2 { get; set; }
        public string Operator { get; set; }
    }
    public class ProductDetail
    {
        public string VCHRNO { get; set; }
        public string MCODE { get; set; }
        public string guid { get; set; }
        public string color { get; set; }
        public string Volume { get; set; }
        public string IEMI1 { get; set; }
        public string IEMI2 { get; set; }
        public int SNO { get; set; }
        public int Quantity { get; set; }
        public DateTime Stamp { get; set; }
    }
    public class PraentsDesc
    {
        public string PDESCA { get; set; }
        public string PUNIT { get; set; }
        public decimal ROUTQTY { get; set; }
        public string PMCODE { get; set; }

    }
    /// <summary>
    /// A recurring charge entry. STAMP wraps a private field with no extra logic, so it behaves
    /// like an auto-property. LAST_RECUR_DATE is nullable while RECURRING_DATE is not.
    /// </summary>
    public class RecurringItems
    {
        // Field
        private double _STAMP;

        // Properties
        public string ENTRYNO { get; set; }
        public string NAME { get; set; }
        public string MCODE { get; set; }
        public string PARENT_NAME { get; set; }
        public string PARENT_MCODE { get; set; }
        public string CATEGORY { get; set; }
        public decimal AMOUNT { get; set; }
        public DateTime RECURRING_DATE { get; set; }
        public string VENDOR { get; set; }
        public string VENDOR_NAME { get; set; }
        public string REMARKS { get; set; }
        public DateTime? LAST_RECUR_DATE { get; set; }
        public int RECURRING_MONTH { get; set; }
        public int STATUS { get; set; }
        public string REFNO { get; set; }
        public string DIVISION { get; set; }
        public string PHISCALID { get; set; }
        public string COMPANYID { get; set; }
        public DateTime TRNDATE { get; set; }
        public string TRNAC { get; set; }
        public double STAMP
        {
            get
            {
                return _STAMP;
            }
            set
            {
                _STAMP = value;
            }
        }
    }
    /// <summary>
    /// A commission entry. COMMISSION_AMOUNT is stored alongside DEAL_AMOUNT and
    /// COMMISSION_PERCENTAGE and is not computed from them here. STAMP is a plain field-backed
    /// property, like the one in RecurringItems.
    /// </summary>
    public class CommissionChargeItems
    {
        // Field
        private double _STAMP;

        // Properties
        public string ENTRYNO { get; set; }
        public string NAME { get; set; }
        public string MCODE { get; set; }
        public string SALESMAN { get; set; }
        public string SALESMANNAME { get; set; }
        public decimal DEAL_AMOUNT { get; set; }
        public decimal COMMISSION_PERCENTAGE { get; set; }
        public decimal COMMISSION_AMOUNT { get; set; }
        public string REMARKS { get; set; }
        public int STATUS { get; set; }
        public DateTime TRNDATE { get; set; }
        public string TRNAC { get; set; }
        public string REFNO { get; set; }
        public string DIVISION { get; set; }
        public string PHISCALID { get; set; }
        public string COMPANYID { get; set; }
        public double STAMP
        {
            get
            {
                return _STAMP;
            }
            set
            {
                _STAMP = value;
            }
        }
    }

}
