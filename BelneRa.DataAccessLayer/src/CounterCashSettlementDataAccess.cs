/*
 * Reads and writes counter cash settlement data in SQL Server through Dapper, opening a new
 * connection for each call. The read methods return payment mode names, each user's sales by
 * payment mode, settlement history, the next TID, a terminal's opening cash and its unposted
 * partial settlements. saveCounterCashSettlement stores a CASHFLOWTRAN row and, in the same
 * transaction, marks that terminal's partial settlements for the date as posted, which changes
 * what getPartiallySettledAmnt returns afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using BelneRa.Models;
using Dapper;

namespace BelneRa.DataAccessLayer
{
    public class CounterCashSettlementDataAccess:BaseDataAccess
    {
        /// <summary>
        /// Returns the same PAYMENTMODENAME values that getCounterTerminalSales turns into columns,
        /// so the two can be paired as headers. Dapper buffers results by default, so the result
        /// can still be enumerated after the connection closes.
        /// </summary>
        public IEnumerable<string> getCounterAmountDetailHeader()
        {

            string qry = @"SELECT PAYMENTMODENAME FROM PAYMENTMODES";
           
            using (SqlConnection con = new SqlConnection(ConnStr))
            {
              return con.Query<string>(qry);

            }

        }

        public IEnumerable<object> getCounterTerminalSales(string terminal,DateTime date)
        {

            // Builds the column list at run time: FOR XML PATH joins ',[mode]' for every payment
            // mode, and STUFF drops the leading comma, so Cash and Card give [Cash],[Card]. The
            // pivot then places each user's summed tender for a mode in that mode's column, and
            // TotalDues comes from the per-user sum over all modes. The terminal and date reach
            // the dynamic text as sp_executesql parameters.
            string qry = @"DECLARE @cols AS NVARCHAR(MAX), @query  AS NVARCHAR(MAX)

                             select @cols = STUFF((SELECT ',' + QUOTENAME(PAYMENTMODENAME) 
                                            from (SELECT PAYMENTMODENAME FROM PaymentModes) a   FOR XML PATH(''), TYPE ).value('.', 'NVARCHAR(MAX)') ,1,1,'')

                             set @query = N'SELECT TRNUSER UserName, ' + @cols + N',TOTAL TotalDues from 
                              (
                            select TRNUSER, AMOUNT, TRNMODE, TOTAL
                from(SELECT MA.TRNUSER, AMOUNT, TRNMODE, TOTAL FROM(
(SELECT TM.TRNUSER, sum(BT.AMOUNT) AMOUNT, BT.TRNMODE FROM TRNMAIN TM INNER JOIN RMD_BILLTENDER BT ON TM.VCHRNO = BT.VCHRNO AND TM.DIVISION = BT.DIVISION AND TM.PhiscalID = BT.PHISCALID  WHERE    TM.TERMINAL = @terminal AND TM.TRNDATE = @date Group by TM.TRNUSER, BT.TRNMODE) AS MA  LEFT JOIN(SELECT TM.TRNUSER, sum(BT.AMOUNT) TOTAL FROM TRNMAIN TM INNER JOIN RMD_BILLTENDER BT ON TM.VCHRNO = BT.VCHRNO AND TM.DIVISION = BT.DIVISION AND TM.PhiscalID = BT.PHISCALID WHERE    TM.TERMINAL = @terminal AND TM.TRNDATE = @date  Group by TM.TRNUSER)AS TT ON MA.TRNUSER = TT.TRNUSER) )A  ) x   pivot  ( max(AMOUNT) for TRNMODE in (' + @cols + N')  ) p ' exec sp_executesql @query, N'@terminal NVARCHAR(MAX), @date DATETIME', @terminal = @terminal, @date = @date;";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {
                // The column set depends on the PAYMENTMODES rows, so rows come back as Dapper's
                // dynamic objects rather than as a fixed type.
                return con.Query<object>(qry, new { terminal, date });

            }

        }

        public void saveCounterCashSettlement(CashFlowTran cft)
        {

            string cftqry = @"INSERT INTO CASHFLOWTRAN (TID,FLAG,TRNDATE,TRNBY,TRNFOR,AMOUNT,REMARKS,TRNTIME,EDITUSER,TRNUSER,PUSER,POST,DUEAMNT,CCAMNT,TERMINAL,CCASH,EXSHORTAGE,COPEN,CCLOSE,PRESETTLEMENT,COUNTERCASH,TOTALSALE,DENOSTRING,WITHDRAW,SHIFTID,PAYIN,PhiscalID,division,DBUSER,HOSTID,STAMP,STATUS) values(@TID,@FLAG,@TRNDATE,@TRNBY,@TRNFOR,@AMOUNT,@REMARKS,@TRNTIME,@EDITUSER,@TRNUSER,@PUSER,@POST,@DUEAMNT,@CCAMNT,@TERMINAL,@CCASH,@EXSHORTAGE,@COPEN,@CCLOSE,@PRESETTLEMENT,@COUNTERCASH,@TOTALSALE,@DENOSTRING,@WITHDRAW,@SHIFTID,@PAYIN,@PhiscalID,@division,@DBUSER,@HOSTID,@STAMP,@STATUS)";
            
            string qryPs = @"UPDATE PARTIALSETTLEMENT SET POST=2 WHERE TERMINAL=@TERMINAL AND TRNDATE=@TRNDATE";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {
                
                con.Open();
                SqlTransaction tran = con.BeginTransaction();                

                // Both statements share one transaction: if either fails, both are rolled back and
                // the exception is passed on to the caller.
                try
                {
                    con.Execute(cftqry, cft, tran);
                    // Sets POST to 2 on every partial settlement for this terminal and date, which
                    // drops them from getPartiallySettledAmnt because it sums only POST=0 rows.
                    con.Execute(qryPs, new { cft.TERMINAL, cft.TRNDATE }, tran);

                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
        }

        public IEnumerable<CashFlowTran> getCashFlowTrans(DateTime trndate, string settleby)
        {
            // UNION ALL appends a TOTAL row that sums the same columns. SN is converted to text so
            // that row can hold a blank in the same column.
            string qry = @"SELECT CONVERT(varchar(10),ROW_NUMBER() OVER(ORDER BY TID)) AS SN,ST.NAME TERMINALNAME,CFT.TRNTIME,CFT.COPEN,CFT.DUEAMNT,CFT.AMOUNT,CFT.EXSHORTAGE,CFT.CCLOSE FROM CASHFLOWTRAN CFT JOIN SALESTERMINAL ST ON ST.INITIAL=CFT.TERMINAL  WHERE TRNBY=@settleby AND TRNDATE=@trndate UNION ALL SELECT ' ' SN, 'TOTAL:' TERMINALNAME, ' ' TRNTIME, SUM(COPEN) COPEN, SUM(DUEAMNT) DUEAMNT, SUM(AMOUNT) AMOUNT, SUM(EXSHORTAGE) EXSHORTAGE, SUM(CCLOSE) CCLOSE FROM CASHFLOWTRAN WHERE TRNBY=@settleby AND TRNDATE=@trndate";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {

               return con.Query<CashFlowTran>(qry, new { settleby, trndate });

            }

        }

        public int getMaxTID()
        {
            // The next TID is the current maximum plus one; an empty table gives 0+1 = 1.
            string qry = "SELECT ISNULL(max(TID),0)+1 FROM CASHFLOWTRAN";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {

                return Convert.ToInt32(con.ExecuteScalar(qry));

            }
        }


        public decimal getCounterOpeningAmnt(string TERMINAL)
        {
            // Opening cash is the CCLOSE of the terminal's highest-TID row. When no row exists,
            // ExecuteScalar yields null and Convert.ToDecimal turns that into 0.
            string qry = "SELECT  CCLOSE FROM CASHFLOWTRAN WHERE  TERMINAL=@TERMINAL AND TID=(SELECT MAX(TID) FROM CASHFLOWTRAN WHERE  TERMINAL=@TERMINAL )";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {

                return Convert.ToDecimal(con.ExecuteScalar(qry, new { TERMINAL }));

            }
        }

        public decimal getPartiallySettledAmnt(string TERMINAL,DateTime DATE)
        {

            // ISNULL makes the sum 0 when no unposted rows match.
            string qry = "SELECT ISNULL(SUM(AMOUNT),0) AMOUNT FROM PARTIALSETTLEMENT WHERE  TERMINAL=@TERMINAL AND TRNDATE=@DATE AND POST=0";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {

                return Convert.ToDecimal(con.ExecuteScalar(qry, new { TERMINAL, DATE }));

            }

        }

        public IEnumerable<string> getCashFlowTrnForUsersList(string terminal, DateTime date)
        {

            // Returns one value per settlement row for the terminal and date, duplicates included.
            string qry = @"SELECT TRNFOR FROM CASHFLOWTRAN WHERE TERMINAL=@terminal AND TRNDATE=@date";

            using (SqlConnection con = new SqlConnection(ConnStr))
            {

                return con.Query<string>(qry, new { terminal, date });

            }

        }
    }
}
