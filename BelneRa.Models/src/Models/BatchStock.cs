/*
 * Carries one batch-level stock row with quantities, several rates and costs, scheme and discount
 * settings, and dates. It has no logic: every member is a plain auto-property, so each value is
 * whatever the code filling it assigns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BelneRa.Models.Models
{
    public class BatchStock
    {
        public string MCODE { get; set; }
        public string BCODE { get; set; }
        public double RATE_A { get; set; }
        public double RATE_B { get; set; }
        public string BATCH { get; set; }
        public DateTime? EXPIRY { get; set; }
        public string UNIT { get; set; }
        public double PRATE { get; set; }
        public double RATE { get; set; }
        public double CRATE { get; set; }
        public double STOCK { get; set; }
        public string SCHEMENAME { get; set; }
        public double SCHEMERATE { get; set; }
        /// <summary>
        /// Typed with the enums declared in SharedInsConstants. Unset values read as byPercent and
        /// byIndividualDiscount, the zero members.
        /// </summary>
        public DiscountRateTypeEnum SchemeRateType { get; set; }
        public DiscountTypeEnum DiscountType { get; set; }
        public string WAREHOUSE { get; set; }
        public string SUPPLIER { get; set; }
        /// <summary>
        /// Nests rows of the same type, so a free-item entry can itself carry FREEITEMS. The list
        /// starts null, not empty.
        /// </summary>
        public List<BatchStock> FREEITEMS { get; set; }
        public string MANUFACTURER { get; set; }
        public DateTime? MFGDATE { get; set; }
        public double MRP { get; set; }
        public double SRATE { get; set; }
        public string BRANCH { get; set; }
        /// <summary>
        /// STAMP is non-nullable, unlike EXPIRY, MFGDATE and EXPDATE, so an unset STAMP reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime STAMP { get; set; }
        public string WAREHOUSETYPE { get; set; }
        public List<SchemeRange> Ranges { get; set; }
        public double CapAmount { get; set; }
        public double CapQty { get; set; }
        public double COSTPRICE { get; set; }
        public string ID { get; set; }
        public int UPC { get; set; }
        public string BATCHID { get; set; }
        public DateTime? EXPDATE { get; set; }
        public double IMPLANDINGCOST { get; set; }
        public double CaseLandingCost { get; set; }
        public double IMPSELLINGPRICE { get; set; }
        public double CaseImpSellingCost { get; set; }
        public int CASE { get; set; }
        public int EACH { get; set; }
    }
}
