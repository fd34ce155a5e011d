/*
 * Carries one warranty record, linking a customer, IMEINO and MCODE to a sales invoice and date;
 * only the expiry date is nullable.
 */
using System;

namespace BelneRa.BusinessModels
{
    public class WarrantyInfo
    {
        public string CUST_ID { get; set; }
        public string CUSTID { get; set; }
        public string IMEINO { get; set; }
        public string MCODE { get; set; }
        public string SALES_INVOICE_NO { get; set; }
        public DateTime? WARRANTY_EXPIRY_DATE { get; set; }
        public DateTime SALES_DATE { get; set; }
        public int WARRANTY_PERIOD { get; set; }
        public string DIVISION { get; set; }
        public string COMPANYID { get; set; }
    }
}
