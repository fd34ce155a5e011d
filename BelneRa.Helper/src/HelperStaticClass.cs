/*
 * Shared static helpers: a dictionary key-removal extension, three readers of the SQL Server
 * clock, and lookups between two-letter voucher series codes, voucher names and VoucherTypeEnum
 * values. Each clock reader opens a fresh SqlConnection from the given string and runs getdate(),
 * so it reports server time rather than this machine's. GetVoucherType and GetVoucherDefaultPrefix
 * are near inverses, but several codes share one enum value, so a round trip can change the code,
 * e.g. "RE" gives SALESREVERSE, which gives back "ZS".
 */
using Dapper;
using BelneRa.Models;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System;

namespace BelneRa.Helper
{
    public static class HelperStaticClass
    {

        /// <summary>
        /// Removes every key equal to the given string. The matches are copied with ToList first,
        /// because removing from a dictionary while enumerating its Keys throws
        /// InvalidOperationException. Matching uses each key's own Equals against a string, so for
        /// non-string key types the result depends on how that type compares itself to a string.
        /// </summary>
        public static void RemoveAll<TKey, TValue>(this IDictionary<TKey, TValue> dict, string key)
        {
            foreach (var k in dict.Keys.Where(k => k.Equals(key)).ToList())
      dict.Remove(k);
        }
        /// <summary>
        /// Returns the server's current date and time; Dapper opens the closed connection for the
        /// query and the using block disposes it.
        /// </summary>
        public static DateTime GetServerDateTime(string ConnectionString)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                

                    return connection.ExecuteScalar<DateTime>("select getdate()");

            }
        }

        /// <summary>
        /// Returns only the date part of the server clock, e.g. 14:35:10 on some day becomes
        /// midnight of that day. FirstOrDefault would give DateTime.MinValue if no row came back.
        /// </summary>
        public static DateTime GetServerDate(string ConnectionString)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {


                var rdate = connection.Query<DateTime>("select getdate()").FirstOrDefault();
                return rdate.Date;

            }
        }
        /// <summary>
        /// Returns the server's time of day as a 24-hour string, e.g. 2:05:09 PM becomes
        /// "14:05:09".
        /// </summary>
        public static string GetServerTime(string ConnectionString)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {


                var rdate = connection.Query<DateTime>("select getdate()").FirstOrDefault();
                return rdate.ToString("HH:mm:ss");

            }
        }
        /// <summary>
        /// Maps a series code to a voucher name. The match is case-sensitive, unlike
        /// GetVoucherType, and any unlisted code, including lower-case input such as "si", comes
        /// back unchanged. This map and GetVoucherType cover different code sets: "GN" appears only
        /// here, while "SR", "GR" and others appear only there.
        /// </summary>
        public static string getVname(string Series)
        {
            switch (Series)
            {
               
                case "AI":
                    return "AbbSumSales";
                case "SI":
                    return "Sales";
                case "TI":
                    return "VAT";
                case "PI":
                    return "Purchase";
                case "JV":
                    return "Journal";
                case "CN":
                    return "VatReturn";
                case "DN":
                    return "DebitNote";
                case "RE":
                    return "SALESREVERSE";
                case "IC":
                    return "ICSales";
                case "IR":
                    return "ICSReturn";
                case "IS":
                    return "Issue";
                case "DM":
                    return "StockSettlement";
                case "SA":
                    return "Stockadjustment";
                case "RC":
                    return "Receipe";
                case "TR":
                    return "BTransferIn";
                case "TO":
                    return "BranchTransfer";
                case "DL":
                    return "Delivery";
                case "DR":
                    return "DReturn";
                case "PV":
                    return "EXPENSE";
                case "RV":
                    return "INCOME";
                case "SO":
                    return "SalesOrder";
                case "PO":
                    return "SupplierOrder";
                case "OB":
                    return "AcOPBill";
                case "AO":
                    return "PartyOB";
                case "OP":
                    return "OPBILL";
                case "GN":
                    return "GoodsReceived";
                case "ES":
                    return "Estimate";
                case "PP":
                    return "PerformaInvoice";
                default:
                    return Series;
            }
        }
        /// <summary>
        /// Maps a series code to VoucherTypeEnum after upper-casing it, so "si" and "SI" both give
        /// SalesInvoice; a null code throws on ToUpper. Unlisted codes give VoucherTypeEnum.Null
        /// rather than an exception, so callers need to check for it.
        /// </summary>
        public static VoucherTypeEnum GetVoucherType(string vtype)
        {
            switch (vtype.ToUpper())
            {
                case "AI":
                    return VoucherTypeEnum.AbbrSaleInvoice;
                case "SI":
                    return VoucherTypeEnum.SalesInvoice;
                
                
                case"PI":
                    return VoucherTypeEnum.PurchaseInvoice;
               
                case "IS":
                    return VoucherTypeEnum.Issue;
                case "IR":
                    return VoucherTypeEnum.ICSReturn;
                case"IC":
                    return VoucherTypeEnum.ICSales;
                case "DM":
                    return VoucherTypeEnum.StockSettlement;
                case "SA":
                    return VoucherTypeEnum.Stockadjustment;
                case "RC":
                    return VoucherTypeEnum.Receipe;
                case "TR":
                    return VoucherTypeEnum.BTransferIn;
                case "TO":
                    return VoucherTypeEnum.BranchTransfer;
                case "DL":
                    return VoucherTypeEnum.Delivery;
                case "DR":
                    return VoucherTypeEnum.DReturn;
                case "TI":
                    return VoucherTypeEnum.VAT;
                case "CN":
                    return VoucherTypeEnum.VatReturn;
                case "DN":
                    return VoucherTypeEnum.DebitNote;
                case "PV":
                    return VoucherTypeEnum.EXPENSE;
                case "RV":
                    return VoucherTypeEnum.INCOME;
                case "JV":
                    return VoucherTypeEnum.Journal;
                case "SO":
                    return VoucherTypeEnum.SalesOrder;
                case "PO":
                    return VoucherTypeEnum.SupplierOrder;
                case "OB":
                    return VoucherTypeEnum.AcOPBill;
                case "AO":
                    return VoucherTypeEnum.PartyOB;
                case "OP":
                    return VoucherTypeEnum.OPBILL;
                // Both "RE" and "ZS" map to SALESREVERSE; GetVoucherDefaultPrefix turns that value
                // back into "ZS".
                case "RE":
                    return VoucherTypeEnum.SALESREVERSE;
                case "SR":
                    return VoucherTypeEnum.CreditNote;
                case "RD":
                    return VoucherTypeEnum.BranchReceipt;
                case "GR":
                    return VoucherTypeEnum.GoodsReceived;
                case "ES":
                    return VoucherTypeEnum.Estimate;
                case "AD":
                    return VoucherTypeEnum.Advance;
                case "ZS":
                    return VoucherTypeEnum.SALESREVERSE;
                case "ZP":
                    return VoucherTypeEnum.PURCHASEREVERSE;
                // ZC and RR fall through to the same result, CPReturn, whose default prefix is
                // "RR".
                case "ZC":
                case "RR":
                    return VoucherTypeEnum.CPReturn;
                case "ZD":
                    return VoucherTypeEnum.DELIVERYREVERSE;
                case "PP":
                    return VoucherTypeEnum.PerformaInvoice;
                case "RI":
                    return VoucherTypeEnum.Receipt;
                case "CE":
                    return VoucherTypeEnum.CashAtSource;
                default:
                    return VoucherTypeEnum.Null;
            }
        }
       /// <summary>
       /// Gives the default two-letter prefix for a voucher type, the reverse of GetVoucherType for
       /// most values. Unlisted types return an empty string, so callers get an empty prefix rather
       /// than an error.
       /// </summary>
       public static string GetVoucherDefaultPrefix(VoucherTypeEnum vouchertype)
        {
            switch (vouchertype)
            {
                case VoucherTypeEnum.AbbrSaleInvoice:
                    return "AI";
                case VoucherTypeEnum.SalesInvoice:
                    return "SI";
                case VoucherTypeEnum.CreditNote:
                    return "SR";
                
                
                case VoucherTypeEnum.PurchaseInvoice:
                    return "PI";
                // PR here and PC below are not among GetVoucherType's cases, so passing them back
                // there yields VoucherTypeEnum.Null.
                case VoucherTypeEnum.PurchaseReturnNote:
                    return "PR";
                case VoucherTypeEnum.Issue:
                    return "IS";
               
                case VoucherTypeEnum.StockSettlement:
                    return "DM";
                case VoucherTypeEnum.Stockadjustment:
                    return "SA";
                case VoucherTypeEnum.Receipe:
                    return "RC";
                case VoucherTypeEnum.BTransferIn:
                    return "TR";
                case VoucherTypeEnum.BranchTransfer:
                    return "TO";
                case VoucherTypeEnum.Delivery:
                    return "DL";
                case VoucherTypeEnum.DReturn:
                    return "DR";
                case VoucherTypeEnum.VAT:
                    return "TI";
                case VoucherTypeEnum.VatReturn:
                    return "CN";
                case VoucherTypeEnum.DebitNote:
                    return "DN";
                case VoucherTypeEnum.EXPENSE:
                    return "PV";
                case VoucherTypeEnum.INCOME:
                    return "RV";
                case VoucherTypeEnum.Journal:
                    return "JV";
                case VoucherTypeEnum.SalesOrder:
                    return "SO";
                case VoucherTypeEnum.SupplierOrder:
                    return "PO";
                case VoucherTypeEnum.AcOPBill:
                    return "OB";
                case VoucherTypeEnum.PartyOB:
                    return "AO";
                case VoucherTypeEnum.OPBILL:
                    return "OP";
                
                // OPBILL2 shares "OB" with AcOPBill, so GetVoucherType maps "OB" back to AcOPBill
                // only.
                case VoucherTypeEnum.OPBILL2:
                    return "OB";
                case VoucherTypeEnum.ICSales:
                    return "IC";
                case VoucherTypeEnum.ICSReturn:
                    return "IR";
               
                case VoucherTypeEnum.SALESREVERSE:
                    return "ZS";
              
                case VoucherTypeEnum.GoodsReceived:
                    return "GR";

                case VoucherTypeEnum.Advance:
                    return "AD";
                case VoucherTypeEnum.CPReturn:
                    return "RR";

                case VoucherTypeEnum.PURCHASEREVERSE:
                    return "ZP";
                case VoucherTypeEnum.DELIVERYREVERSE:
                    return "ZD";
                case VoucherTypeEnum.PerformaInvoice:
                    return "PP";
                case VoucherTypeEnum.PurchaseReturn:
                    return "PC";
                default:
                    return "";
            }



        }

    }
}
