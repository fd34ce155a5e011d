/*
 * Reads lookup lists and purchase orders, and deletes an order after logging it. The read methods
 * run fixed SQL through Dapper, which buffers rows by default, so each returned sequence is
 * complete before its using block disposes the connection. Deletion refuses an order that a
 * transaction still references. Otherwise it runs the activity log, the log copies and the delete
 * in one transaction.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;

namespace BelneRa.BusinessModels
{
    public class PurchaseOrderDataAccess : BaseDataAccess
    {

        public IEnumerable<TMenuitem> getItemGroupWiseComboboxList()
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                cn.Open();
                string Sql = $"select MENUCODE,MCODE,DESCA from menuitem where  parent like 'mi%' order by DESCA";
                return cn.Query<TMenuitem>(Sql);
            }
        }

        public IEnumerable<TCategory> getCatagoryWiseComboboxList()
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                cn.Open();
                string Sql = $"SELECT CNAME CATNAME FROM TERMINALCATEGORY ORDER BY CNAME";
                return cn.Query<TCategory>(Sql);
            }
        }

        public IEnumerable<TrnProd> getSupplierWiseItemSelectionListForNone(string supcode)
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                cn.Open();
                // Returns one row per barcode of the supplier's items. The selling price adds 13
                // percent, rounded to two places, when the item's VAT flag is nonzero, so a RATE_A
                // of 100 gives 113. STOCK is total inward minus total outward quantity and is null
                // for an item with no lines. LastPurchaseDate is the latest date among vouchers
                // starting with PI.
                string Sql = "SELECT BC.BCODE BC, a.mcode, A.menucode,A.desca ITEMDESC, A.Prate_A rate, A.Baseunit  UNIT,A.Mcat,A.MGROUP, CASE WHEN A.VAT = 0 THEN A.RATE_A ELSE ROUND(A.RATE_A * 1.13, 2) END SPRICE, A.VAT ISVAT,(SELECT SUM(REALQTY_IN)-SUM(REALQTY)  FROM RMD_TRNPROD b WHERE b.MCODE=a.MCODE ) STOCK,(SELECT MAX(TRNDATE) FROM RMD_TRNMAIN c INNER JOIN RMD_TRNPROD B ON c.VCHRNO=B.VCHRNO AND c.DIVISION = B.DIVISION AND c.PhiscalID= B.PhiscalID\tWHERE B.MCODE =a.mcode AND c.VCHRNO LIKE 'PI%') LastPurchaseDate  FROM menuitem a JOIN BARCODE BC ON A.MCODE = BC.MCODE where A.SUPCODE=@supcode";
                var TMenuItems = cn.Query<TrnProd>(Sql, new { supcode });
                return TMenuItems;
            }
        }


        public IEnumerable<object> GetVoucherList(VoucherTypeEnum vt)
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                // VNO drops the first two characters, and from the end it drops the division, the
                // fiscal id and two more characters. A 14-character number with a 3-character
                // division and a 4-character fiscal id yields 3 characters, starting at the third.
                // Rows must share the first two characters of the type's default prefix, belong to
                // the current fiscal year and be longer than 7 characters.
                Sql = "SELECT SUBSTRING(VCHRNO, 3, LEN(VCHRNO) - 4- LEN(DIVISION)- LEN(Phiscalid)) VNO, VCHRNO,DIVISION,PhiscalId,TRNDATE,TRNTIME,TOTAMNT,TRNMODE,TRNUSER,TRNAC,BSDATE,POSTUSER,POST,EDITUSER,EDATE FROM RMD_OrderMAIN WHERE LEFT(VCHRNO,2) =left(@Prefix,2) and PhiscalID =@PhiscalId and len(vchrno) > 7";
                return cn.Query<object>(Sql, new { Prefix = GlobalClass.GetVoucherDefaultPrefix(vt).ToString(), PhiscalId = GlobalClass.CurFiscalYear.ToString() });
            }
        }

        /// <summary>
        /// Returns 2 with no change when any transaction's REFORDBILL contains the number anywhere.
        /// It returns 1 when the order header was deleted and 0 when none matched. The log copies
        /// run before the delete, while the rows still exist. An exception before Commit leaves the
        /// transaction to roll back when it is disposed.
        /// </summary>
        public byte DeleteOrder(string VCHRNO, string DIVISION, string PHISCALID, string VNAME)
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                cn.Open();
                var hasDataQry = "SELECT COUNT(*) FROM RMD_TRNMAIN WHERE REFORDBILL LIKE '%' + @VCHRNO + '%'";
                if (cn.ExecuteScalar<int>(hasDataQry, new { VCHRNO }) > 0)
                {
                    return 2;
                }
                using (var tran = cn.BeginTransaction())
                {
                    //Log Table
                    ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, tran, Session.SessionId, VNAME, "DELETE", "", VCHRNO, "");

                    cn.Execute("INSERT INTO LOGPROD_ORDER SELECT *, CONVERT(FLOAT, GETDATE()) FROM RMD_ORDERPROD where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;",
                        new { VCHRNO, DIVISION, PHISCALID }, tran);
                    cn.Execute("INSERT INTO LOGMAIN_ORDER SELECT *, CONVERT(FLOAT, GETDATE()) FROM RMD_ORDERMAIN where Vchrno=@VCHRNO and Division =@DIVISION AND PHISCALID = @PHISCALID;",
                        new { VCHRNO, DIVISION, PHISCALID }, tran);
                    //Delete Main Table
                    bool isDeleted = cn.Execute("DELETE FROM RMD_ORDERMAIN WHERE VCHRNO = @VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID", new { VCHRNO, DIVISION, PHISCALID }, tran) > 0;
                    tran.Commit();
                    return Convert.ToByte(isDeleted);
                }
            }
        }
    }
}
