/*
 * Saves a stock settlement approval voucher in one SQL Server transaction, using the header and
 * item lists held on the shared Main object. It first stamps the user, company and PCL from the
 * connecting user onto Main. It then copies the voucher keys onto every item, checks each item's
 * ALTRATE, and inserts one invmain header, the invprod rows and the invprod_summary rows with
 * Dapper. When at least one summary row is written, it updates bill sequences and commits. Any
 * exception rolls back and comes back as an error FunctionResponse carrying the exception message,
 * so callers get a status instead of an exception.
 */
using System;
using System.Threading.Tasks;
using BelneRa.DataAccessLayer;
using Dapper;
using System.Data.SqlClient;
using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        public async Task<FunctionResponse> saveStockSettlementApproval(ConnectingUser conUser)
        {
            try
            {
                string constr = conUser.userConnectionString;
                Main.TRNUSER = conUser.user;
                Main.COMPANYID = conUser.userProfile.CompanyInfo.COMPANYID;
                Main.PCL = conUser.userProfile.PCL;
                using (SqlConnection con = new SqlConnection(constr))
                {
                    // The connection has to be open before BeginTransaction can be called on it.
                    await con.OpenAsync();
                    using (SqlTransaction tran = con.BeginTransaction())
                    {
                        try
                        {
                            foreach (var item in Main.ProdList)
                            {
                                item.VCHRNO = Main.VCHRNO;
                                item.DIVISION = Main.DIVISION;
                                item.PhiscalID = Main.PhiscalID;
                                item.CHALANNO = Main.CHALANNO;
                                item.COMPANYID = Main.COMPANYID;
                                // Every invprod row from this method gets the same fixed batch
                                // code.
                                item.BATCH = "SETTLEMENT001";
                                // The first item with ALTRATE zero or below stops the save before
                                // any insert. Items earlier in the list have already had their
                                // fields overwritten on Main. The open transaction is never
                                // committed.
                                if (item.ALTRATE <= 0)
                                { 
                                    FunctionResponse rerror = new FunctionResponse()
                                    {
                                        status = "error",
                                        result = "Item" + item.ITEMDESC + " Rate is invalid. "

                                    };
                                    return rerror;
                                }
                            }

                            // The summary list gets the same voucher keys, but not the fixed batch
                            // or the rate check.
                            foreach (var item in Main.ProdListWithDetailInfo)
                            {
                                item.VCHRNO = Main.VCHRNO;
                                item.DIVISION = Main.DIVISION;
                                item.PhiscalID = Main.PhiscalID;
                                item.CHALANNO = Main.CHALANNO;
                                item.COMPANYID = Main.COMPANYID;
                            }

                            // Doubling single quotes keeps the name inside the quoted SQL literal
                            // below; for example A'B becomes A''B. If VoucherAbbName is null,
                            // interpolation writes nothing between the quotes.
                            string voucherAbbName = Main.VoucherAbbName?.Replace("'", "''");

                            // The header takes VoucherType from the @VoucherAbbName parameter, and
                            // STAMP from the server clock converted to float.
                            string qstrmain = $@"insert into invmain  (
	                                               [VCHRNO],[DIVISION],[CHALANNO],[TRNDATE],[BSDATE],[TRNTIME],[TOTAMNT],[DCAMNT],[DCRATE],[VATAMNT],[NETAMNT],[ADVANCE],[TRNMODE],[BILLTO],[BILLTOADD],[TRNUSER],[VATBILL],[DELIVERYDATE],[DELIVERYTIME],[ORDERS],[REFORDBILL],[INDDIS],[CREBATE],[CREDIT],[DUEDATE],[TRNAC],[PARAC],[PARTRNAMNT],[RETTO],[REFBILL],[CHEQUENO],[CHEQUEDATE],[REMARKS],[POST],[POSTUSER],[FPOSTUSER],[TERMINAL],[SHIFT],[EXPORT],[CHOLDER],[CARDNO] ,[EditUser],[MEMBERNO],[MEMBERNAME],[EDITED],[TAXABLE],[NONTAXABLE],[VMODE],[BILLTOTEL],[BILLTOMOB],[TRN_DATE],[BS_DATE],[STAX],[TOTALCASH]
                                               ,[TOTALCREDIT],[TOTALCREDITCARD],[TOTALGIFTVOUCHER],[TENDER],[CHANGE],[CardTranID],[ReturnVchrID],[TranID],[VoucherStatus],[PRESCRIBEBY]
                                               ,[DISPENSEBY],[RECEIVEBY],[Edate],[STATUS],[CONFIRMEDBY],[CONFIRMEDTIME],[PhiscalID],[ROUNDOFF],[Customer_Count],[DBUSER],[HOSTID]
                                               ,[VNUM],[TOTALREBATE],[DISVALUE] ,[STAXVALUE],[TOTALFLATDISCOUNT],[TOTALINDDISCOUNT],[TOTALLOYALTY],[TOTALPROMOTION],[NETWITHOUTROUNDOFF],[COSTCENTER]
                                               ,[guid],[JOBNO],[MWAREHOUSE] ,[POSTID],[BRANCH],[COMPANYID],[INVOICETYPE],[VoucherType], STAMP, PCL)
                                             VALUES
                                                   (@VCHRNO,@DIVISION,@CHALANNO,@TRNDATE,@BSDATE,@TRNTIME,@TOTAMNT,@DCAMNT,@DCRATE,@VATAMNT,@NETAMNT,@ADVANCE,@TRNMODE,@BILLTO,@BILLTOADD,@TRNUSER,@VATBILL,@DELIVERYDATE,@DELIVERYTIME,@ORDERS,@REFORDBILL,@INDDIS,@CREBATE,@CREDIT,@DUEDATE,@TRNAC,@PARAC,@PARTRNAMNT,@RETTO,@REFBILL,@CHEQUENO,@CHEQUEDATE,@REMARKS,@POST,@POSTUSER,@FPOSTUSER,@TERMINAL,@SHIFT,@EXPORT ,@CHOLDER,@CARDNO,@EditUser,@MEMBERNO
                                                   ,@MEMBERNAME,@EDITED,@TAXABLE,@NONTAXABLE ,@VMODE,@BILLTOTEL,@BILLTOMOB,@TRN_DATE,@BS_DATE,@STAX,@TOTALCASH,@TOTALCREDIT,@TOTALCREDITCARD,@TOTALGIFTVOUCHER,@TENDER,@CHANGE,@CardTranID,@ReturnVchrID,@TranID ,@VoucherStatus,@PRESCRIBEBY,@DISPENSEBY,@RECEIVEBY,@Edate,@STATUS,@CONFIRMEDBY,@CONFIRMEDTIME,@PhiscalID,@ROUNDOFF,@Customer_Count,@DBUSER,@HOSTID,@VNUM,@TOTALREBATE,@DISVALUE
                                                   ,@STAXVALUE,@TOTALFLATDISCOUNT,@TOTALINDDISCOUNT,@TOTALLOYALTY,@TOTALPROMOTION,@NETWITHOUTROUNDOFF,@COSTCENTER,@guid,@JOBNO,@MWAREHOUSE,@POSTID,@BRANCH,@COMPANYID,@INVOICETYPE,@VoucherAbbName, convert(float,GETDATE()), @PCL )";

                            // Unlike the header, this statement and the summary statement put the
                            // escaped voucher name directly into the SQL text as a literal. It is
                            // not passed as a parameter.
                            string qstr = $@"insert into invprod (VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,ECSAMOUNT)
                                             VALUES
                                               (@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'{voucherAbbName}',@SALESMANID,@PhiscalID,convert(float,GETDATE()),@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@ECSAMOUNT)";

                            string qstrsummary = $@"insert into invprod_summary (VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,ECSAMOUNT)
                                                VALUES
                                               (@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'{voucherAbbName}',@SALESMANID,@PhiscalID,convert(float,GETDATE()),@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@ECSAMOUNT)";


                            // Dapper binds each @name to the property of the same name on Main and
                            // runs the header insert inside the transaction.
                            await Dapper.SqlMapper.ExecuteAsync(con, qstrmain, Main, tran);

                            // When given a list, Dapper runs the insert once per element. An empty
                            // ProdList inserts no product rows and does not raise an error here.
                            await Dapper.SqlMapper.ExecuteAsync(con, qstr, Main.ProdList, tran);

                            // For a list, Dapper returns the sum of affected rows across all
                            // executions. Three summary items give 3; an empty list gives 0 and
                            // leads to the else branch.
                            var inserted = await Dapper.SqlMapper.ExecuteAsync(con, qstrsummary, Main.ProdListWithDetailInfo, tran);
                            // If no summary row is inserted, neither the bill sequence update nor
                            // the commit runs, and the method reports an error; the
                            // uncommitted transaction is rolled back when it is disposed.
                            if (inserted > 0)
                            {
                                // updateBillSequencesNew is handed the open transaction and runs
                                // before Commit, so the header, item and summary rows are
                                // committed only if it returns without throwing.
                                GeneralBusinessMethods genBs = new GeneralBusinessMethods();
                                genBs.updateBillSequencesNew(tran, Main.VoucherPrefix, Main.DIVISION, Main.PhiscalID);
                                tran.Commit();
                            }
                            else
                            {
                                // Returning here leaves the header and product inserts
                                // uncommitted.
                                return new FunctionResponse() { status = "error", result = "No summary rows were saved." };
                            }
                        }
                        catch (Exception)
                        {
                            // Rolling back and rethrowing lets the outer catch turn the failure
                            // into an error response. The exception is not swallowed here.
                            tran.Rollback();
                            throw;
                        }
                    }
                    // This line is reached only after Commit, because the else branch and the rate
                    // check both return earlier.
                    return new FunctionResponse() { status = "ok", result = "successfully saved" };

                }
            }
            catch (Exception ex)
            {
                // Connection, open, insert and sequence-update failures all end here as status
                // "error", with the exception message as the result.
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }
    }
  
}
