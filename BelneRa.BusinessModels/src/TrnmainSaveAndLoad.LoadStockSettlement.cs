/*
 * Loads one stock settlement voucher by its voucher number from the temporary settlement tables
 * and returns it as a TrnMainBaseModel, with each product line filled in from item master data.
 * The header row is read first. Its product rows come next, and then each line runs its own
 * queries for alternate units, overall stock and, when it carries a batch code, batch stock. Every
 * query shares one SqlConnection. Any exception, including a missing voucher or item, is caught
 * and returned as an error FunctionResponse instead of being thrown.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using BelneRa.Models.Models;
using System;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using System.Data;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
      

     
        /// <summary>
        /// queryObject is read dynamically and must expose VCHRNO, or the runtime binder throws and
        /// the caller gets an error response. conUser supplies the connection string and, for batch
        /// lookups, the company id.
        /// </summary>
        public async Task<FunctionResponse> getStockSettlement(Models.ConnectingUser conUser, dynamic  queryObject)
        {
            try
            {
                dynamic qObject = queryObject;
                var voucherNo = "error";
                string connStr = conUser.userConnectionString;
                var sql = @"select TOP(1) [VCHRNO],[DIVISION],[CHALANNO],[TRNDATE],[BSDATE],[TRNTIME],[TOTAMNT],[DCAMNT],[DCRATE],[VATAMNT],[NETAMNT],[ADVANCE],[TRNMODE],[BILLTO],[BILLTOADD],[TRNUSER],[VATBILL],[DELIVERYDATE],[DELIVERYTIME],[ORDERS],[REFORDBILL],[INDDIS],[CREBATE],[CREDIT],[DUEDATE],[TRNAC],[PARAC],[PARTRNAMNT],[RETTO],[REFBILL],[CHEQUENO],[CHEQUEDATE],[REMARKS],[POST],[POSTUSER],[FPOSTUSER],[TERMINAL],[SHIFT],[EXPORT],[CHOLDER],[CARDNO] ,[EditUser],[MEMBERNO],[MEMBERNAME],[EDITED],[TAXABLE],[NONTAXABLE],[VMODE],[BILLTOTEL],[BILLTOMOB],[TRN_DATE],[BS_DATE],[STAX],[TOTALCASH]
                                               ,[TOTALCREDIT],[TOTALCREDITCARD],[TOTALGIFTVOUCHER],[TENDER],[CHANGE],[CardTranID],[ReturnVchrID],[TranID],[VoucherStatus],[PRESCRIBEBY]
                                               ,[DISPENSEBY],[RECEIVEBY],[Edate],[STATUS],[CONFIRMEDBY],[CONFIRMEDTIME],[PhiscalID],[Stamp],[ROUNDOFF],[Customer_Count],[DBUSER],[HOSTID]
                                               ,[VNUM],[TOTALREBATE],[DISVALUE] ,[STAXVALUE],[TOTALFLATDISCOUNT],[TOTALINDDISCOUNT],[TOTALLOYALTY],[TOTALPROMOTION],[NETWITHOUTROUNDOFF],[COSTCENTER]
                                               ,[guid],[JOBNO],[MWAREHOUSE] ,[POSTID],[BRANCH],[COMPANYID],[INVOICETYPE] from STOCK_SETTLEMENT_MAIN_TMP where VCHRNO =@VCHRNO";

                voucherNo = Convert.ToString(qObject.VCHRNO);
                using (SqlConnection con = new SqlConnection(connStr))
                {
                    // Returns null when no header row has this voucher number, which becomes the
                    // "Voucher not Found" error.
                    TrnMainBaseModel res = await con.QueryFirstOrDefaultAsync<TrnMainBaseModel>(sql, new { VCHRNO = voucherNo });
                    if (res == null)
                    {
                        throw new Exception("Voucher not Found");
                    }
                    // The voucher type is fixed here, whatever the stored row holds, and each
                    // product line copies it in the loop below.
                    res.VoucherType = VoucherTypeEnum.LPOInvoice;
                     // The inner join drops any line whose MCODE has no MENUITEM row. Line MRP
                     // falls back to the master MRP only when it is NULL; a zero MRP is handled
                     // later in the loop.
                     sql = @"select [VCHRNO],[CHALANNO],[DIVISION],spt.[MCODE],[UNIT],[Quantity],[RealQty],[AltQty],[RATE],[AMOUNT],spt.[DISCOUNT],spt.[VAT],[REALRATE],[EXPORT],[IDIS],[OPQTY],[REALQTY_IN],[ALTQTY_IN],[WAREHOUSE]
      ,[REFBILLQTY],[SPRICE],[EXPDATE],[REFOPBILL],spt.[ALTUNIT],[TRNAC],[PRATE],[VRATE],[ALTRATE],spt.[VPRATE],spt.[VSRATE],[TAXABLE],[NONTAXABLE],[INVRATE],[EXRATE],[NCRATE],spt.[CRATE],[SNO],[CUSTOM]
      ,[WEIGHT],[DRATE],[CARTON],[INVOICENO],[ISSUENO],[BC],spt.[GENERIC],[BATCH],spt.[MFGDATE],spt.[MANUFACTURER],[SERVICETAX],[BCODEID],spt.[SALESMANID],[PhiscalID],spt.[STAMP],[ITEMDESC]
      ,[DNID],[PROMOTION],[LOYALTY],[INDDISCOUNT],[FLATDISCOUNT],[NETAMOUNT],[ADDTIONALROW],[COSTCENTER],[ISVAT],[PRODCONDITION],[PRODMODE],[ITEMTYPE],[RECEIVEDTYPE],[REMARKS]
      ,[ISSERVICECHARGE],[SCHEMESAPPLIED],[PrimaryDiscount],[SecondaryDiscount],[LiquiditionDiscount],[GSTRATE],[ISSTOCKSETTLEMENTAPPROVAL],[EDITSTAMP],[INVOICETYPE],m.MCODE,m.DESCA,m.MENUCODE, ISNULL(spt.MRP,m.MRP) MRP from STOCK_SETTLEMENT_PROD_TMP  spt inner join MENUITEM m on m.MCODE=spt.MCODE WHERE  spt.VCHRNO =@VCHRNO";
                    var prod = await con.QueryAsync<TrnProd>(sql, new { VCHRNO = voucherNo });
                    // A voucher without product rows gives an empty list, so the loop below does
                    // nothing.
                    res.ProdList = new ObservableCollection<TrnProd>(prod);
                    res.AdditionalObj = new TrnMain_AdditionalInfo();
                 
                        // Each line runs synchronous queries on the already open connection, and a
                        // throw inside the loop ends the whole load with an error response.
                        foreach (var x in res.ProdList)
                        {
                            x.VoucherType = res.VoucherType;

                            // Unions the item's base unit (conversion factor 1, ISDEFAULT 1) with
                            // its active alternate units, where the default alternate unit gets
                            // ISDEFAULT 2 and the rest get 0. For example, a base PCS plus a
                            // default BOX gives two rows flagged 1 and 2.
                            string mcode = "SELECT * FROM(\r\nSELECT MCODE, BASEUNIT ALTUNIT, 1 CONFACTOR, RATE_A RATE, 1 AS ISDEFAULT, BARCODE BRCODE, BASEUNIT BASEUOM FROM MENUITEM WHERE MCODE = @MCODE\r\nUNION ALL\r\nselect MCODE, ALTUNIT, CONFACTOR, RATE, CASE WHEN ISDEFAULT = 1 THEN 2 ELSE 0 END ISDEFAULT, BRCODE, BASEUOM   FROM MULTIALTUNIT WHERE ISDISCONTINUE = 0 AND MCODE = @MCODE\r\n                        ) AS A";
                            // buffered: true reads all rows into memory before the connection is
                            // used for the next query.
                            var altUnit = con.Query<AlternateUnit>(mcode, new { MCODE = x.MCODE }, commandType: CommandType.Text, buffered: true);


                            // RIGHT JOIN keeps the item row even when it has no STOCKSUMMARY rows,
                            // and ISNULL turns the empty sum into 0. Grouping is by item only, so
                            // the single row holds the total across divisions and branches.
                            // For example, branches holding 5 and 3 yield a single row showing 8.
                            sql = @"SELECT TOP 1 M.MCODE,ISNULL(SUM(B.INQTY-B.OUTQTY),0) STOCK,
                                                    M.MENUCODE,  M.DESCA, M.DESCB, M.BARCODE, M.BASEUNIT UNIT, ISNULL(M.PRATE_A,0) PRATE, ISNULL(M.RATE_A,0) RATE, ISNULL(M.VAT,0) ISVAT, ISNULL(M.CRATE,0),M.PTYPE,M.ISUNKNOWN, M.EDATE,M.PARENT,M.MGROUP,M.SUPCODE,ISNULL(M.MRP,0) MRP,ISNULL(M.GST,0) GST,ISNULL(M.GWEIGHT,0) GWEIGHT ,M.MCAT
                                                      FROM DBO.STOCKSUMMARY B
                                                    RIGHT JOIN MENUITEM M ON B.MCODE = M.MCODE
                                                    WHERE      M.MCODE=@MCODE   
                                                  GROUP BY B.MCODE,M.MENUCODE, M.MCODE, M.DESCA, M.DESCB, M.BARCODE, M.BASEUNIT, M.PRATE_A, M.RATE_A,M.VAT,M.CRATE,M.PTYPE,M.ISUNKNOWN, M.EDATE,M.PARENT,M.MGROUP,M.SUPCODE,M.MRP,M.GST,M.GWEIGHT,M.MCAT 
                                                   ";

                            // The result is a dynamic row, and it is null only when MENUITEM has
                            // no row for this code.
                            x.SELECTEDITEM = con.QueryFirstOrDefault(sql, new { MCODE = x.MCODE });
                            if (x.SELECTEDITEM == null)
                            {
                                throw new Exception("Item not Found");
                            }
                            x.SELECTEDITEM.STOCK = x.SELECTEDITEM.STOCK == null ? 0 : x.SELECTEDITEM.STOCK;
                            x.SELECTEDITEM.GST = x.SELECTEDITEM.GST == null ? 0 : x.SELECTEDITEM.GST;
                            x.SELECTEDITEM.GWEIGHT = x.SELECTEDITEM.GWEIGHT == null ? 0 : x.SELECTEDITEM.GWEIGHT;
                            // This is the item's stock across all locations. It is replaced by the
                            // batch's own stock further down when a matching batch is found.
                            x.STOCK = Convert.ToDecimal(x.SELECTEDITEM.STOCK);
                            x.BC = x.SELECTEDITEM.BARCODE;
                            // A stored MRP is kept unless it is zero. For example, a line MRP of 0
                            // with a master MRP of 120 becomes 120.
                            x.MRP = x.MRP == 0 ? x.SELECTEDITEM.MRP : x.MRP;
                            x.ISVAT = x.SELECTEDITEM.ISVAT;
                            x.ITEMDESC = x.SELECTEDITEM.DESCA;



                            x.GSTRATE = Convert.ToDecimal(x.SELECTEDITEM.GST);
                            x.Mcat = x.SELECTEDITEM.MCAT;
                            x.MENUCODE = x.SELECTEDITEM.MENUCODE;
                            x.WEIGHT = Convert.ToDecimal(x.SELECTEDITEM.GWEIGHT);
                            // A null unit or alternate unit falls back to the item's base unit,
                            // and a zero conversion factor becomes 1, so a line with no units
                            // saved reads as base-unit quantities.
                            x.UNIT = x.UNIT==null? x.SELECTEDITEM.UNIT:x.UNIT;
                            x.ALTUNIT = x.ALTUNIT==null?x.SELECTEDITEM.UNIT: x.ALTUNIT;
                            x.CONFACTOR = x.CONFACTOR == 0 ? 1 : x.CONFACTOR;
                            // The Product carries only the code and the alternate units gathered
                            // above.
                            x.Product = new Product() { MCODE = x.MCODE };

                            x.Product.AlternateUnits = new ObservableCollection<AlternateUnit>(altUnit.ToList());

                            // Only lines that carry a batch code look up batch stock.
                            if (!string.IsNullOrEmpty(x.BATCH))
                            {
                                // A batch matches only when its code, expiry, manufacturing date
                                // and cost price all equal the line's values. A stock row with a
                                // NULL COMPANYID passes the company filter for any company. MRP
                                // falls back to the item's RATE_B when the batch MRP is NULL or
                                // zero.
                                sql = @"    SELECT TOP 1 S.MCODE,S.DIVISION,S.WAREHOUSE,S.INQTY - S.OUTQTY STOCK,P.BATCHCODE BATCH, S.BC BCODE
                               , M.DESCA,M.BASEUNIT UNIT, M.RATE_A,M.RATE_B, S.BRANCH,
							P.EXPDATE EXPIRY, P.MFGDATE,S.SCHEME SCHEMENAME, S.SCHEMERATE,S.ISSCHEMEBYAMOUNT ISSCHEMERATEBYAMOUNT,
                              CASE WHEN ISNULL(P.MRP,0)= 0 THEN M.RATE_B ELSE P.MRP END MRP,		
                              M.RATE_A SRATE,
                             M.PRATE_A PRATE,
                             M.CRATE CRATE,
                            S.STAMP
                        FROM DBO.STOCKSUMMARY S INNER JOIN DBO.MENUITEM M ON S.MCODE = M.MCODE
                        INNER JOIN DBO.BATCHPRICE_MASTER P ON P.BCODE = S.BC AND P.MCODE = S.MCODE AND S.BATCH = P.BATCHCODE AND S.EXPDATE=P.EXPDATE AND S.MFGDATE=P.MFGDATE
                        WHERE 
                         ISNULL(S.COMPANYID,@COMPANYID)=@COMPANYID 
                        AND  S.MCODE=@MCODE  AND P.BATCHCODE = @BATCH and P.EXPDATE=@EXPDATE and P.MFGDATE=@MFGDATE and P.COSTPRICE=@PRATE  ORDER BY P.EXPDATE";
                                x.SELECTEDBATCH= con.QueryFirstOrDefault<BatchStock>(sql, new { COMPANYID = conUser.userProfile.CompanyInfo.COMPANYID, MCODE = x.MCODE, BATCH = x.BATCH, EXPDATE = x.EXPDATE, MFGDATE = x.MFGDATE, PRATE = x.PRATE });
                                // When no batch matches, the line keeps its stored batch fields
                                // and the item-level stock.
                                if (x.SELECTEDBATCH != null)
                                {
                                    x.BATCH = x.SELECTEDBATCH.BATCH;
                                    x.BC = x.SELECTEDBATCH.BCODE;
                                    x.MFGDATE = x.SELECTEDBATCH.MFGDATE;
                                    x.EXPDATE = x.SELECTEDBATCH.EXPIRY;
                                    x.STOCK = Convert.ToDecimal(x.SELECTEDBATCH.STOCK);
                                }
                            }

                            





                        }
                      
                       

                    res.AdditionalObj = new TrnMain_AdditionalInfo();

                    // Reached only when the header and every line loaded without an exception.
                    return new FunctionResponse() { status = "ok", result = res };

                }

            }
            catch (Exception ex)
            {
                // Failures come back as status "error" with the message as result.
                return new FunctionResponse() { status = "error", result = ex.Message };
            }



        }
    }


}
