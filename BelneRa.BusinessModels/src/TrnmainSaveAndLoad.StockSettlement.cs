/*
 * Writes stock settlement and approval vouchers into the INVMAIN and INVPROD voucher tables,
 * either from the STOCK_SETTLEMENT_*_TMP staging tables or from objects the caller supplies. All
 * methods read the class's shared Main header and its ProdList items, which the caller must fill
 * before calling. saveApprovalTransaction also writes user, company and key fields back into Main
 * and its items. editValueSaveStockSettlement rewrites staged item rows and flags them.
 * saveStockSettlement copies staged rows into the live tables, updateStockSettlement replaces a
 * live voucher and flags its staged rows, and saveApprovalTransaction builds a new voucher from
 * the items of a referenced one. Each method runs its writes in a single SqlTransaction and
 * reports any failure as a FunctionResponse with status "error" instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using BelneRa.Models;
using BelneRa.Helper;
using BelneRa.DataAccessLayer;
using Newtonsoft.Json;


namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Builds voucher Main.VCHRNO from the INVPROD items of voucher Main.REFORDBILL and applies
        /// the approval flags the caller sent in Main.ProdList. It then writes the header, the
        /// merged items and a summary copy of the submitted items, links the referenced voucher to
        /// the new one and advances the IS sequence. It returns "ok" only after all of this has
        /// been committed.
        /// </summary>
        public async Task<FunctionResponse> saveApprovalTransaction(ConnectingUser conUser)
        {
            try
            {
                string connectionString = conUser.userConnectionString;
                string Vno = string.Empty;
                string chalanno = string.Empty;
                string Vnum = string.Empty;
                // These header fields come from the connecting user and the server clock and
                // overwrite whatever the caller put in Main; the stamp is copied onto every item
                // further down. A missing user profile throws here, and the outer catch returns it
                // as an error.
                Main.TRNUSER = conUser.user;
                Main.COMPANYID = conUser.userProfile.CompanyInfo.COMPANYID;
                Main.STAMP = GlobalClass.getServerDateTimeIntoFloat();
                Main.PCL = conUser.userProfile.PCL;
                // The voucher number is checked before any database work, so an empty number ends
                // the call without opening a connection.
                if (string.IsNullOrEmpty(Main.VCHRNO) == true)
                    return new FunctionResponse() { status = "error", result = "voucher no can not be null" };
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    // The submitted list supplies the approval flags and the invprod_summary rows;
                    // an empty or null list is rejected before INVPROD is queried.
                    if (Main.ProdList == null || Main.ProdList.Count() == 0)
                    {
                        return new FunctionResponse() { status = "error", result = "Prod List coud not be null" };
                    }
                    // Loads every item of the referenced voucher in the same division and fiscal
                    // year. These rows, not the submitted ones, become the new voucher's INVPROD
                    // items. Dapper opens the still-closed connection for this query and closes it
                    // again, so the read runs outside the transaction below.
                    var actualProdList = con.Query<TrnProd>(@"select  VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,
                                                                        DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,
                                                                        ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,
                                                                        INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,isApproved,BATCHID from 
                                                                        INVPROD where VCHRNO=@REFORDBILL and DIVISION=@DIVISION and PHISCALID=@PhiscalID",
                                                                                new { REFORDBILL = Main.REFORDBILL, DIVISION = Main.DIVISION, PhiscalID = Main.PhiscalID }).ToList();
                    // A referenced voucher with no items in this division and fiscal year ends the
                    // call with an error, and nothing has been written yet.
                    if (actualProdList.Count() == 0 || actualProdList == null)
                    {
                        return new FunctionResponse() { status = "error", result = "Actual product List is null" };
                    }
                    // Re-keys the submitted items to the new voucher so that the invprod_summary
                    // insert files them under Main.VCHRNO, whatever keys they arrived with.
                    foreach (var item in Main.ProdList)
                    {
                        item.VCHRNO = Main.VCHRNO;
                        item.DIVISION = Main.DIVISION;
                        item.PhiscalID = Main.PhiscalID;
                        item.CHALANNO = Main.CHALANNO;
                        item.COMPANYID = Main.COMPANYID;
                        item.STAMP = Main.STAMP;
                    }
                    // Each source row is re-keyed to the new voucher and then matched against the
                    // submitted items. A row with no match keeps the quantities, warehouse and
                    // isApproved it had in INVPROD.
                    foreach (var item in actualProdList)
                    {
                        item.VCHRNO = Main.VCHRNO;
                        item.DIVISION = Main.DIVISION;
                        item.PhiscalID = Main.PhiscalID;
                        item.CHALANNO = Main.CHALANNO;
                        item.COMPANYID = Main.COMPANYID;
                        item.STAMP = Main.STAMP;
                        foreach (var item1 in Main.ProdList)
                        {
                            // Rows match on both MCODE and BATCH, so the same code in another
                            // batch is a separate row. Every matching item is applied in turn:
                            // with duplicates the last one decides isApproved, and each unapproved
                            // match swaps the quantities again, so two such matches leave them as
                            // loaded.
                            if (item.MCODE == item1.MCODE && item.BATCH == item1.BATCH)
                            {
                                item.isApproved = item1.isApproved;
                                // Unapproved item: RealQty and REALQTY_IN trade places before a
                                // warehouse is chosen. For example, RealQty 0 and REALQTY_IN 5
                                // become RealQty 5 and REALQTY_IN 0, which sends the row to
                                // "Temporary Warehouse". RealQty 5 and REALQTY_IN 0 become 0 and
                                // 5, which sends it to Main.BILLTO.
                                if (item1.isApproved != 1)
                                {
                                    var qty = item.RealQty;
                                    item.RealQty = item.REALQTY_IN;
                                    item.REALQTY_IN = qty;
                                    // The warehouse is chosen from the swapped RealQty. A negative
                                    // RealQty matches neither branch and keeps the WAREHOUSE
                                    // loaded from INVPROD.
                                    if (item.RealQty == 0)
                                    {
                                        item.WAREHOUSE = Main.BILLTO;
                                    }
                                    else if (item.RealQty > 0)
                                    {
                                        item.WAREHOUSE = "Temporary Warehouse";
                                    }
                                }
                                else if (item1.isApproved == 1)
                                {
                                    // Approved item: the quantities stay as loaded. RealQty 0 with
                                    // REALQTY_IN 5 goes to Main.BILLTOADD (not BILLTO as in the
                                    // branch above), RealQty 5 goes to "Temporary Warehouse", and
                                    // a negative RealQty keeps the loaded warehouse.
                                    if (item.RealQty == 0)
                                    {
                                        item.WAREHOUSE = Main.BILLTOADD;
                                    }
                                    else if (item.RealQty > 0)
                                    {
                                        item.WAREHOUSE = "Temporary Warehouse";
                                    }
                                }

                            }
                        }
                    }
                    // The connection must be open before BeginTransaction. All writes below pass
                    // t, so they commit or roll back as one unit.
                    await con.OpenAsync();
                    using (SqlTransaction t = con.BeginTransaction())
                    {
                        try
                        {
                            // Binds Main's properties by name. STATUS is written as the literal 1,
                            // TRNTIME as the server's current hh:mm (style 108 cut to five
                            // characters) and Stamp as the server time converted to float. The
                            // VoucherType column takes Main.VoucherAbbName.
                            var data = $@"insert into invmain (VCHRNO, DIVISION, CHALANNO, TRNDATE, BSDATE, TRNTIME,TOTAMNT, DCAMNT, DCRATE,  VATAMNT,  NETAMNT,ADVANCE,  TRNMODE, BILLTO, BILLTOADD, TRNUSER, VATBILL, DELIVERYDATE, DELIVERYTIME, ORDERS, REFORDBILL, INDDIS, CREBATE, CREDIT, DUEDATE, TRNAC, PARAC, PARTRNAMNT, RETTO, REFBILL, CHEQUENO, CHEQUEDATE, REMARKS, POST, POSTUSER, FPOSTUSER, TERMINAL, SHIFT, EXPORT, CHOLDER, CARDNO, EditUser, MEMBERNO, MEMBERNAME, EDITED, TAXABLE, NONTAXABLE, VMODE, BILLTOTEL, BILLTOMOB, TRN_DATE, BS_DATE, STAX, TOTALCASH, TOTALCREDIT, TOTALCREDITCARD, TOTALGIFTVOUCHER, TENDER, CHANGE, CardTranID, ReturnVchrID, TranID, VoucherStatus, VoucherType, PRESCRIBEBY, DISPENSEBY, RECEIVEBY, Edate, STATUS, CONFIRMEDBY, CONFIRMEDTIME, PhiscalID, Stamp,ROUNDOFF, Customer_Count, DBUSER, VNUM,TOTALREBATE,DISVALUE,STAXVALUE,TOTALFLATDISCOUNT,TOTALINDDISCOUNT,TOTALLOYALTY,TOTALPROMOTION,NETWITHOUTROUNDOFF,COSTCENTER,guid,JOBNO,MWAREHOUSE,POSTID,BRANCH, COMPANYID,INVOICETYPE,PCL,FLATDCAMNT,CNDN_MODE,SALESMANID,SALESMAN)
                        Values(@VCHRNO,@DIVISION,@CHALANNO,@TRNDATE,@BSDATE,convert(varchar(5), getdate(),108),@TOTAMNT,@DCAMNT,@DCRATE,@VATAMNT,@NETAMNT,@ADVANCE,@TRNMODE,@BILLTO,@BILLTOADD,@TRNUSER,@VATBILL,@DELIVERYDATE,@DELIVERYTIME,@ORDERS,@REFORDBILL,@INDDIS,@CREBATE,@CREDIT,@DUEDATE,@TRNAC,@PARAC,@PARTRNAMNT,@RETTO,@REFBILL,@CHEQUENO,@CHEQUEDATE,@REMARKS,@POST,@POSTUSER,@FPOSTUSER,@TERMINAL,@SHIFT,@EXPORT,@CHOLDER,@CARDNO,@EditUser,@MEMBERNO,@MEMBERNAME,@EDITED,@TAXABLE,@NONTAXABLE,@VMODE,@BILLTOTEL,@BILLTOMOB,@TRN_DATE,@BS_DATE,@STAX,@TOTALCASH,@TOTALCREDIT,@TOTALCREDITCARD,@TOTALGIFTVOUCHER,@TENDER,@CHANGE,@CardTranID,@ReturnVchrID,@TranID,@VoucherStatus,@VoucherAbbName,@PRESCRIBEBY,@DISPENSEBY,@RECEIVEBY,@Edate,1,@CONFIRMEDBY,@CONFIRMEDTIME,@PhiscalID,convert(float,getdate()),@ROUNDOFF,@Customer_Count,@DBUSER,@VNUM,@TOTALREBATE,@DISVALUE,@STAXVALUE,@TOTALFLATDISCOUNT,@TOTALINDDISCOUNT,@TOTALLOYALTY,@TOTALPROMOTION,@NETWITHOUTROUNDOFF,@COSTCENTER,@guid,@JOBNO,@MWAREHOUSE,@POSTID,@BRANCH, @COMPANYID,@INVOICETYPE,@PCL,@FLATDCAMNT,@CNDN_MODE,@SalesManID,@SALESMAN)";
                            // With a single object as the parameter, Dapper runs the header insert
                            // once.
                            con.Execute(data, Main, t);
                            // The voucher type name is placed into the SQL text as a literal, with
                            // each single quote doubled so that the name stays one literal. STAMP
                            // again comes from the server clock, not from the item.
                            var main1 = $@"insert into invprod (VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,isApproved,BATCHID)
                                                VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'{Main.VoucherAbbName?.Replace("'", "''")}',@SALESMANID,@PhiscalID,convert(float,GETDATE()),@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@isApproved,@BATCHID)";
                            // Passing a list makes Dapper run the insert once per row and return
                            // the total number of affected rows. Any return before Commit leaves t
                            // uncommitted, and disposing it at the end of the using rolls back the
                            // header insert.
                            var res = con.Execute(main1, actualProdList, t);
                            if (res == 0)
                            {
                                return new FunctionResponse() { status = "error", result = "could not save approved Data" };
                            }

                            // The summary table receives the submitted items (Main.ProdList),
                            // which carry only the new keys. Their quantities, warehouse and
                            // isApproved go in as the caller sent them, not as merged above.
                            var B = $@"insert into invprod_summary (VCHRNO,CHALANNO,DIVISION,MCODE,UNIT,BASEUNIT,Quantity,RealQty,AltQty,RATE,AMOUNT,DISCOUNT,VAT,REALRATE,EXPORT,IDIS,OPQTY,REALQTY_IN,ALTQTY_IN,WAREHOUSE,REFBILLQTY,SPRICE,EXPDATE,REFOPBILL,ALTUNIT,TRNAC,PRATE,VRATE,ALTRATE,VPRATE,VSRATE,TAXABLE,NONTAXABLE,INVRATE,EXRATE,NCRATE,CRATE,SNO,CUSTOM,WEIGHT,DRATE,CARTON,INVOICENO,ISSUENO,BC,GENERIC,BATCH,MFGDATE,MANUFACTURER,SERVICETAX,BCODEID,VoucherType,SALESMANID,PhiscalID,STAMP,ITEMDESC,ADDTIONALROW,COSTCENTER,ISVAT,PROMOTION,LOYALTY,INDDISCOUNT,FLATDISCOUNT,NETAMOUNT,PRODCONDITION,PRODMODE, ITEMTYPE, RECEIVEDTYPE, REMARKS,SCHEMESAPPLIED,PrimaryDiscount,SecondaryDiscount,LiquiditionDiscount,GSTRATE,INDDISCOUNTRATE,COMPANYID,MRP,BASEQUANTITY,ALTERNATEQUANTIY,ALTCONFACTOR,guid,isApproved,BATCHID)
                                                VALUES(@VCHRNO,@CHALANNO,@DIVISION,@MCODE,@UNIT,@BASEUNIT,@Quantity,@RealQty,@AltQty,@RATE,@AMOUNT,@DISCOUNT,@VAT,@REALRATE,@EXPORT,@IDIS,@OPQTY,@REALQTY_IN,@ALTQTY_IN,@WAREHOUSE,@REFBILLQTY,@SPRICE,@EXPDATE,@REFOPBILL,@ALTUNIT,@TRNAC,@PRATE,@VRATE,@ALTRATE,@VPRATE,@VSRATE,@TAXABLE,@NONTAXABLE,@INVRATE,@EXRATE,@NCRATE,@CRATE,@SNO,@CUSTOM,@WEIGHT,@DRATE,@CARTON,@INVOICENO,@ISSUENO,@BC,@GENERIC,@BATCH,@MFGDATE,@MANUFACTURER,@SERVICETAX,@BCODEID,'{Main.VoucherAbbName?.Replace("'", "''")}',@SALESMANID,@PhiscalID,convert(float,GETDATE()),@ITEMDESC,@ADDTIONALROW,@COSTCENTER,@ISVAT,@PROMOTION,@LOYALTY,@INDDISCOUNT,@FLATDISCOUNT,@NETAMOUNT,@PRODCONDITION,@PRODMODE, @ITEMTYPE, @RECEIVEDTYPE, @REMARKS,@SCHEMESAPPLIED,@PrimaryDiscount,@SecondaryDiscount,@LiquiditionDiscount,@GSTRATE,@INDDISCOUNTRATE,@COMPANYID,@MRP,@BASEQUANTITY,@ALTERNATEQUANTIY,@ALTCONFACTOR,@guid,@isApproved,@BATCHID)";
                            // Runs once per submitted item; zero total rows rolls back both
                            // earlier inserts through the same undisposed transaction.
                            var aassss = con.Execute(B, Main.ProdList, t);
                            if (aassss == 0)
                            {
                                return new FunctionResponse() { status = "error", result = "could not save approved Data" };
                            }

                            if (res == 0)
                            {
                                return new FunctionResponse() { status = "error", result = "could not save approved Data" };
                            }
                            // Sets the referenced voucher's STATUS to 1 and stores the new voucher
                            // number in its REFORDBILL, so the old voucher points to the new one.
                            // If the reference matches no header in this division and fiscal year,
                            // zero rows change and the whole save is undone.
                            var statusUpdate = con.Execute(@"update invmain set status=1 , REFORDBILL=@VCHRNO where vchrno =@REFORDBILL and DIVISION=@DIVISION and PhiscalId=@PhiscalID ", new { VCHRNO = Main.VCHRNO, DIVISION = Main.DIVISION, PhiscalID = Main.PhiscalID, REFORDBILL = Main.REFORDBILL }, t);
                            if (statusUpdate == 0)
                            {
                                return new FunctionResponse() { status = "error", result = "status is not update" };
                            }
                            GeneralBusinessMethods generalMethods = new GeneralBusinessMethods();
                            // The sequence helper receives the open transaction and the three
                            // locals by reference, with voucher type IS and the header's division
                            // and fiscal year.
                            generalMethods.getBillSequenceNew(t, "IS", Main.DIVISION, Main.PhiscalID, "", ref Vno, ref chalanno, ref Vnum, conUser);
                            // Advances the IS counter by one for this division and fiscal year. It
                            // runs in the same transaction, so a later failure also undoes the
                            // increment.
                            con.Execute("update RMD_SEQUENCES set CURNO=CURNO+1 where VOUCHERTYPE ='IS' and DIVISION=@DIVISION and PhiscalId=@PhiscalID ", new { DIVISION = Main.DIVISION, PhiscalID = Main.PhiscalID }, t);
                            // Commit is the only path that keeps the header, items, summary rows,
                            // status link and sequence increment.
                            t.Commit();
                        }
                        catch (Exception ex)
                        {
                            // Any exception thrown by the writes rolls back everything done since
                            // BeginTransaction, and its message is returned to the caller.
                            t.Rollback();
                            return new FunctionResponse() { status = "error", result = ex.Message };
                        }
                    }

                    // Reached only after Commit, because every error path inside the using returns
                    // earlier.
                    return new FunctionResponse() { status = "ok", result = "successfully saved" };
                }
            }
            catch (Exception ex)
            {
                // Catches failures that happen before the transaction, such as the INVPROD query
                // or a failed connection, and returns them as an error response.
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }
        /// <summary>
        /// Copies the staged header and items of the settlement in Main (by VCHRNO) from the _TMP
        /// tables into INVMAIN and INVPROD. Rows already copied are not copied again, so a second
        /// call adds nothing.
        /// </summary>
        public async Task<FunctionResponse> saveStockSettlement(ConnectingUser conUser)
        {
            try
            {
                var connectionString = conUser.userConnectionString;
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    // Opened synchronously; the commands below reuse this connection and
                    // transaction.
                    con.Open();
                    using (SqlTransaction tran = con.BeginTransaction())
                    {
                        try
                        {
                            //===============================================================INMAIN========
                            var txt = $@"insert into INVMAIN  select [VCHRNO],[DIVISION] ,[CHALANNO],[TRNDATE],[BSDATE],[TRNTIME] ,[TOTAMNT],[DCAMNT],[DCRATE],[VATAMNT],[NETAMNT],[ADVANCE],[TRNMODE] ,[BILLTO] ,[BILLTOADD],[TRNUSER]
                                       ,[VATBILL],[DELIVERYDATE],[DELIVERYTIME],[ORDERS],[REFORDBILL],[INDDIS] ,[CREBATE],[CREDIT],[DUEDATE],[TRNAC],[PARAC],[PARTRNAMNT],[RETTO],[REFBILL],[CHEQUENO],[CHEQUEDATE]
                                       ,[REMARKS],[POST],[POSTUSER],[FPOSTUSER],[TERMINAL],[SHIFT],[EXPORT],[CHOLDER],[CARDNO],[EditUser],[MEMBERNO],[MEMBERNAME],[EDITED],[TAXABLE],[NONTAXABLE]
                                       ,[VMODE],[BILLTOTEL],[BILLTOMOB] ,[TRN_DATE] ,[BS_DATE],[STAX],[TOTALCASH],[TOTALCREDIT],[TOTALCREDITCARD],[TOTALGIFTVOUCHER],[TENDER],[CHANGE],[CardTranID],[ReturnVchrID]
                                       ,[TranID],[VoucherStatus],[VoucherType],[PRESCRIBEBY],[DISPENSEBY],[RECEIVEBY],[Edate],[STATUS],[CONFIRMEDBY],[CONFIRMEDTIME],[PhiscalID],[Stamp],[ROUNDOFF],[Customer_Count],[DBUSER]
                                       ,[HOSTID],[VNUM],[TOTALREBATE],[DISVALUE],[STAXVALUE],[TOTALFLATDISCOUNT],[TOTALINDDISCOUNT],[TOTALLOYALTY],[TOTALPROMOTION],[NETWITHOUTROUNDOFF],[COSTCENTER],[guid],[JOBNO],[MWAREHOUSE],[POSTID],[BRANCH]
                                       ,[COMPANYID] from STOCK_SETTLEMENT_MAIN_TMP";
                            //================================================================PROD==========
                            var txt1 = $@"insert into INVPROD	 select  [VCHRNO],[CHALANNO],[DIVISION],[MCODE],[UNIT],[Quantity],[RealQty],[AltQty],[RATE],[AMOUNT],[DISCOUNT],[VAT],[REALRATE],[EXPORT],[IDIS],[OPQTY],[REALQTY_IN],[ALTQTY_IN],[WAREHOUSE]
                                       ,[REFBILLQTY],[SPRICE],[EXPDATE],[REFOPBILL],[ALTUNIT],[TRNAC],[PRATE],[VRATE],[ALTRATE],[VPRATE],[VSRATE],[TAXABLE],[NONTAXABLE],[INVRATE],[EXRATE],[NCRATE]
                                       ,[CRATE],[SNO],[CUSTOM] ,[WEIGHT],[DRATE],[CARTON],[INVOICENO],[ISSUENO],[BC],[GENERIC],[BATCH],[MFGDATE],[MANUFACTURER],[SERVICETAX],[BCODEID],[VoucherType],[SALESMANID],[PhiscalID]
                                       ,[STAMP],[ITEMDESC],[DNID],[PROMOTION],[LOYALTY],[INDDISCOUNT],[FLATDISCOUNT],[NETAMOUNT],[ADDTIONALROW],[COSTCENTER],[ISVAT],[PRODCONDITION],[PRODMODE],[ITEMTYPE],[RECEIVEDTYPE]
                                       ,[REMARKS],[ISSERVICECHARGE],[SCHEMESAPPLIED],[PrimaryDiscount],[SecondaryDiscount],[LiquiditionDiscount]  from STOCK_SETTLEMENT_PROD_TMP";
                            // The WHERE clause is appended to the SELECT from the staging table.
                            // Because the INSERT has no column list, columns map by position, so
                            // the select order must match INVMAIN's column order and count
                            // exactly. The NOT EXISTS test matches VCHRNO alone, across every
                            // division and fiscal year.
                            var cmd = new SqlCommand(txt + " where VCHRNO=@VCHRNO and not exists (select 1 from INVMAIN where VCHRNO=@VCHRNO)", con, tran);
                            // The two guards are independent. If INVMAIN already holds the header
                            // but INVPROD has no items for that number, the items are still
                            // copied, and the reverse also holds. As above, the select list must
                            // follow INVPROD's column order.
                            var cmd1 = new SqlCommand(txt1 + " where VCHRNO=@VCHRNO and not exists (select 1 from INVPROD where VCHRNO=@VCHRNO)", con, tran);
                            // Both commands bind the same Main.VCHRNO, which is used both to pick
                            // staged rows and in the existence test.
                            cmd.Parameters.AddWithValue("@VCHRNO", Main.VCHRNO);
                            cmd1.Parameters.AddWithValue("@VCHRNO", Main.VCHRNO);
                            // The header is copied before the items, and both run in tran, so a
                            // failure in the item copy also removes the header copy.
                            await cmd.ExecuteNonQueryAsync();
                            await cmd1.ExecuteNonQueryAsync();
                            // Commits only after both inserts succeed, even if either one copied
                            // zero rows.
                            tran.Commit();
                        }
                        catch (Exception)
                        {
                            // Rolls back and rethrows; the outer catch turns the exception into an
                            // error response with its message.
                            tran.Rollback();
                            throw;
                        }
                    }
                    // Returns "ok" whether rows were copied or not, for example when nothing was
                    // staged under this number or everything was already present.
                    return new FunctionResponse() { status = "ok", result = "successfully saved" };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }

        //New Edit Operation For Stock Seetlement
        public async Task<FunctionResponse> editValueSaveStockSettlement(ConnectingUser conUser)
        {
            try
            {
                var connectionString = conUser.userConnectionString;
                // Sets the acting user on the shared Main before the update.
                Main.TRNUSER = conUser.user;
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    // The transaction needs an open connection; both updates below share it.
                    await con.OpenAsync();
                    using (SqlTransaction tran = con.BeginTransaction())
                    {
                        try
                        {
                            //================================================================PROD==========
                            var txt = $@"UPDATE  STOCK_SETTLEMENT_PROD_TMP  set  [CHALANNO]=@CHALANNO,[DIVISION]=@DIVISION,[MCODE]=@MCODE,[UNIT]=@UNIT,[Quantity]=@Quantity,[RealQty]=@RealQty,[AltQty]=@AltQty,[RATE]=@RATE,[AMOUNT]=@AMOUNT,[DISCOUNT]=@DISCOUNT,[VAT]=@VAT,[REALRATE]=@REALRATE,[EXPORT]=@EXPORT,[IDIS]=@IDIS,[OPQTY]=@OPQTY,[REALQTY_IN]=@REALQTY_IN,[ALTQTY_IN]=@ALTQTY_IN,[WAREHOUSE]=@WAREHOUSE
                                              ,[REFBILLQTY]=@REFBILLQTY,[SPRICE]=@SPRICE,[EXPDATE]=@EXPDATE,[REFOPBILL]=@REFOPBILL,[ALTUNIT]=@ALTUNIT,[TRNAC]=@TRNAC,[PRATE]=@PRATE,[VRATE]=@VRATE,[ALTRATE]=@ALTRATE,[VPRATE]=@VPRATE,[VSRATE]=@VSRATE,[TAXABLE]=@TAXABLE,[NONTAXABLE]=@NONTAXABLE,[INVRATE]=@INVRATE,[EXRATE]=@EXRATE,[NCRATE]=@NCRATE,[CRATE]=@CRATE,[SNO]=@SNO,[CUSTOM]=@CUSTOM
                                              ,[WEIGHT]=@WEIGHT,[DRATE]=@DRATE,[CARTON]=@CARTON,[INVOICENO]=@INVOICENO,[ISSUENO]=@ISSUENO,[BC]=@BC,[GENERIC]=@GENERIC,[BATCH]=@BATCH,[MFGDATE]=@MFGDATE,[MANUFACTURER]=@MANUFACTURER,[SERVICETAX]=@SERVICETAX,[BCODEID]=@BCODEID,[VoucherType]=@VoucherType,[SALESMANID]=@SALESMANID,[PhiscalID]=@PhiscalID,[STAMP]=@STAMP,[ITEMDESC]=@ITEMDESC
                                              ,[PROMOTION]=@PROMOTION,[LOYALTY]=@LOYALTY,[INDDISCOUNT]=@INDDISCOUNT,[FLATDISCOUNT]=@FLATDISCOUNT,[NETAMOUNT]=@NETAMOUNT,[ADDTIONALROW]=@ADDTIONALROW,[COSTCENTER]=@COSTCENTER,[ISVAT]=@ISVAT,[PRODCONDITION]=@PRODCONDITION,[PRODMODE]=@PRODMODE,[ITEMTYPE]=@ITEMTYPE,[RECEIVEDTYPE]=@RECEIVEDTYPE,[REMARKS]=@REMARKS
                                              ,[ISSERVICECHARGE]=@ISSERVICECHARGE,[SCHEMESAPPLIED]=@SCHEMESAPPLIED,[PrimaryDiscount]=@PrimaryDiscount,[SecondaryDiscount]=@SecondaryDiscount,[LiquiditionDiscount]=@LiquiditionDiscount,[GSTRATE]=@GSTRATE    where [VCHRNO]=@VCHRNO";
                            // Dapper runs the UPDATE once for each item in Main.ProdList, binding
                            // that item's properties, and sums the affected rows. The WHERE clause
                            // matches on VCHRNO alone, so each run touches every staged row with
                            // the item's voucher number.
                            if ((await con.ExecuteAsync(txt, Main.ProdList, tran)) > 0)
                            {
                                // The flag is set only when at least one staged row changed. It is
                                // written as the string '1' for the VCHRNO of each item, again
                                // once per item.
                                var txt2 = $@"UPDATE STOCK_SETTLEMENT_PROD_TMP set ISSTOCKSETTLEMENTAPPROVAL='1' where  [VCHRNO]=@VCHRNO ";
                                await con.ExecuteAsync(txt2, Main.ProdList, tran);
                            }
                            // Commits even when no staged row matched; in that case nothing
                            // changes and the method still returns "ok".
                            tran.Commit();
                        }
                        catch (Exception)
                        {
                            // Rolls back both updates and rethrows, so the outer catch reports the
                            // message.
                            tran.Rollback();
                            throw;
                        }
                    }
                    return new FunctionResponse() { status = "ok", result = "successfully saved" };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }

        // Code For Update Stock Stettlenemt
        public async Task<FunctionResponse> updateStockSettlement(ConnectingUser conUser, TrnMainBaseModel main)
        {
            // Replaces the live voucher keyed by main's VCHRNO, DIVISION and PhiscalID: deletes
            // its items and header, inserts the header from main and the items from main.ProdList,
            // then flags the staged rows of the class's Main.REFORDBILL with '3'. All of this
            // happens in one transaction.
            try
            {
                var connectionString = conUser.userConnectionString;

                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    // Opened before the transaction; every statement below passes t.
                    await con.OpenAsync();
                    using (SqlTransaction t = con.BeginTransaction())
                    {
                        try
                        {
                            // Items are deleted before their header. Neither delete count is
                            // checked, so a voucher missing from INVPROD or INVMAIN is simply
                            // inserted fresh.
                            var txt1 = $@"delete from INVPROD where VCHRNO = @VCHRNO AND DIVISION=@DIVISION  AND PHISCALID=@PhiscalID";
                            await con.ExecuteAsync(txt1, new { VCHRNO = main.VCHRNO, DIVISION = main.DIVISION, PhiscalID = main.PhiscalID }, t);
                            var txt2 = $@"delete from INVMAIN where VCHRNO = @VCHRNO AND DIVISION=@DIVISION  AND PHISCALID=@PhiscalID";
                            await con.ExecuteAsync(txt2, new { VCHRNO = main.VCHRNO, DIVISION = main.DIVISION, PhiscalID = main.PhiscalID }, t);
                            // Unlike saveApprovalTransaction, this header insert takes every value
                            // from main as given, including TRNTIME, Stamp and STATUS. Nothing is
                            // computed on the server.
                            var txtVoucher = $@"INSERT INTO [INVMAIN]
(
                                  [VCHRNO]
                                   ,[DIVISION]
                                   ,[CHALANNO]
                                   ,[TRNDATE]
                                   ,[TRNTIME]
                                   ,[TOTAMNT]
                                   ,[DCAMNT]
                                   ,[DCRATE]
                                   ,[VATAMNT]
                                   ,[NETAMNT]
                                   ,[TRNMODE]
                                   ,[BILLTO]
                                   ,[BILLTOADD]
                                   ,[TRNUSER]
                                   ,[ADVANCE]
                                   ,[VATBILL]
                                       ,[DELIVERYDATE]
                                       ,[DELIVERYTIME]
                                       ,[ORDERS]
                                       ,[REFORDBILL]
                                       ,[INDDIS]
                                       ,[CREBATE]
                                       ,[CREDIT]
                                       ,[DUEDATE]
                                       ,[TRNAC]
                                       ,[PARAC]
                                       ,[PARTRNAMNT]
                                       ,[RETTO]
                                       ,[REFBILL]
                                       ,[CHEQUENO]
                                       ,[CHEQUEDATE]
                                       ,[REMARKS]
                                       ,[POST]
                                       ,[POSTUSER]
                                       ,[FPOSTUSER]
                                       ,[TERMINAL]
                                       ,[SHIFT]
                                       ,[EXPORT]
                                       ,[CHOLDER]
                                       ,[CARDNO]
                                       ,[EditUser]
                                       ,[MEMBERNO]
                                       ,[MEMBERNAME]
                                       ,[EDITED]
                                       ,[BSDATE]
                                       ,[BILLTOTEL]
                                       ,[BILLTOMOB]
                                       ,[TAXABLE]
                                       ,[NONTAXABLE]
                                       ,[VMODE]
                                       ,[TRN_DATE]
                                       ,[BS_DATE]
                                       ,[STAX]
                                       ,[TOTALCASH]
                                       ,[TOTALCREDIT]
                                       ,[TOTALCREDITCARD]
                                       ,[TOTALGIFTVOUCHER]
                                       ,[TENDER]
                                       ,[CHANGE]
                                       ,[CardTranID]
                                       ,[ReturnVchrID]
                                       ,[TranID]
                                       ,[VoucherStatus]
                                       ,[VoucherType]
                                       ,[PRESCRIBEBY]
                                       ,[DISPENSEBY]
                                       ,[RECEIVEBY]
                                       ,[Edate]
                                       ,[CONFIRMEDBY]
                                       ,[CONFIRMEDTIME]
                                       ,[PhiscalID]
                                       ,[Stamp]
                                       ,[STATUS]
                                       ,[ROUNDOFF]
                                       ,[Customer_Count]
                    ,[DBUSER]
                    ,[VNUM]
                    ,[TOTALREBATE]
                    ,[DISVALUE]
                    ,[STAXVALUE]
                    ,[TOTALFLATDISCOUNT]
                    ,[TOTALINDDISCOUNT]
                    ,[TOTALLOYALTY]
                    ,[TOTALPROMOTION]
                    ,[NETWITHOUTROUNDOFF]
                    ,[COSTCENTER]
                    ,[guid]
                    ,[JOBNO]
                    ,[MWAREHOUSE]
                    ,[POSTID]
                    ,[BRANCH]
                    ,[COMPANYID]
                ) VALUES (
                                   @VCHRNO,
                                   @DIVISION,
                                   @CHALANNO,
                                   @TRNDATE,
                                   @TRNTIME,
                                   @TOTAMNT,
                                   @DCAMNT,
                                   @DCRATE,
                                   @VATAMNT,
                                   @NETAMNT,
                                   @TRNMODE,
                                   @BILLTO,
                                   @BILLTOADD,
                                   @TRNUSER,
                                   @ADVANCE,
                                   @VATBILL,
                                   @DELIVERYDATE,
                                   @DELIVERYTIME,
                                   @ORDERS,
                                   @REFORDBILL,
                                   @INDDIS,
                                   @CREBATE,
                                   @CREDIT,
                                   @DUEDATE,
                                   @TRNAC,
                                   @PARAC,
                                   @PARTRNAMNT,
                                   @RETTO,
                                   @REFBILL,
                                   @CHEQUENO,
                                   @CHEQUEDATE,
                                   @REMARKS,
                                   @POST,
                                   @POSTUSER,
                                   @FPOSTUSER,
                                   @TERMINAL,
                                   @SHIFT,
                                   @EXPORT,
                                   @CHOLDER,
                                   @CARDNO,
                                   @EditUser,
                                   @MEMBERNO,
                                   @MEMBERNAME,
                                   @EDITED,
                                   @BSDATE,
                                   @BILLTOTEL,
                                   @BILLTOMOB,
                                   @TAXABLE,
                                   @NONTAXABLE,
                                   @VMODE,
                                   @TRN_DATE,
                                   @BS_DATE,
                                   @STAX,
                                   @TOTALCASH,
                                   @TOTALCREDIT,
                                   @TOTALCREDITCARD,
                                   @TOTALGIFTVOUCHER,
                                   @TENDER,
                                   @CHANGE,
                                   @CardTranID,
                                   @ReturnVchrID,
                                   @TranID,
                                   @VoucherStatus,
                                   @VoucherType,
                                   @PRESCRIBEBY,
                                   @DISPENSEBY,
                                   @RECEIVEBY,
                                   @Edate,
                                   @CONFIRMEDBY,
                                   @CONFIRMEDTIME,
                                   @PhiscalID,
                                   @Stamp,
                                   @STATUS,
                                   @ROUNDOFF,
                                   @Customer_Count,
                                   @DBUSER,
                                   @VNUM,
                                   @TOTALREBATE,
                                   @DISVALUE,
                                   @STAXVALUE,
                                   @TOTALFLATDISCOUNT,
                                   @TOTALINDDISCOUNT,
                                   @TOTALLOYALTY,
                                   @TOTALPROMOTION,
                                   @NETWITHOUTROUNDOFF,
                                   @COSTCENTER,
                                   @guid,
                                   @JOBNO,
                                   @MWAREHOUSE,
                                   @POSTID,
                                   @BRANCH,
                                   @COMPANYID

                              );";

                            // Runs once with main's properties bound by name.
                            await con.ExecuteAsync(txtVoucher, main, t);
                            var txtVoucherProd = $@"INSERT INTO [INVPROD]
           (
                                   [COMPANYID]
                                   ,[VCHRNO]
                                   ,[CHALANNO]
                                   ,[DIVISION]
                                   ,[MCODE]
                                   ,[UNIT]
                                   ,[Quantity]
                                   ,[RealQty]
                                   ,[AltQty]
                                   ,[RATE]
                                   ,[AMOUNT]
                                   ,[DISCOUNT]
                                   ,[VAT]
                                   ,[REALRATE]
                                   ,[EXPORT]
                                   ,[IDIS]
                                   ,[OPQTY]
                                   ,[REALQTY_IN]
                                   ,[ALTQTY_IN]
                                   ,[WAREHOUSE]
                                   ,[REFBILLQTY]
                                   ,[SPRICE]
                                   ,[EXPDATE]
                                   ,[REFOPBILL]
                                   ,[ALTUNIT]
                                   ,[TRNAC]
                                   ,[PRATE]
                                   ,[VRATE]
                                   ,[ALTRATE]
                                   ,[VPRATE]
                                   ,[VSRATE]
                                   ,[TAXABLE]
                                   ,[NONTAXABLE]
                                   ,[INVRATE]
                                   ,[EXRATE]
                                   ,[NCRATE]
                                   ,[CRATE]
                                   ,[SNO]
                                   ,[CUSTOM]
                                   ,[WEIGHT]
                                   ,[DRATE]
                                   ,[CARTON]
                                   ,[INVOICENO]
                                   ,[ISSUENO]
                                   ,[BC]
                                   ,[GENERIC]
                                   ,[BATCH]
                                   ,[MFGDATE]
                                   ,[MANUFACTURER]
                                   ,[SERVICETAX]
                                   ,[BCODEID]
                                   ,[VoucherType]
                                   ,[SALESMANID]
                                   ,[PhiscalID]
                                   ,[STAMP]
                                   ,[ITEMDESC]
                                   ,[ADDTIONALROW]
                                   ,[COSTCENTER]
                                   ,[ISVAT]
                                   ,[PROMOTION]
                                   ,[LOYALTY]
                                   ,[INDDISCOUNT]
                                   ,[FLATDISCOUNT]
                                   ,[NETAMOUNT]
                                   ,[PRODCONDITION]
                                   ,[PRODMODE]
                                   ,[ITEMTYPE]
                                   ,[RECEIVEDTYPE]
                                   ,[REMARKS]
                                   ,[SCHEMESAPPLIED]
                                   ,[PrimaryDiscount]
                                   ,[SecondaryDiscount]
                                   ,[LiquiditionDiscount]
                                   ,[GSTRATE]
                                   ,[INDDISCOUNTRATE]
           ) VALUES (
                                   @COMPANYID,
                                   @VCHRNO,
                                   @CHALANNO,
                                   @DIVISION,
                                   @MCODE,
                                   @UNIT,
                                   @Quantity,
                                   @RealQty,
                                   @AltQty,
                                   @RATE,
                                   @AMOUNT,
                                   @DISCOUNT,
                                   @VAT,
                                   @REALRATE,
                                   @EXPORT,
                                   @IDIS,
                                   @OPQTY,
                                   @REALQTY_IN,
                                   @ALTQTY_IN,
                                   @WAREHOUSE,
                                   @REFBILLQTY,
                                   @SPRICE,
                                   @EXPDATE,
                                   @REFOPBILL,
                                   @ALTUNIT,
                                   @TRNAC,
                                   @PRATE,
                                   @VRATE,
                                   @ALTRATE,
                                   @VPRATE,
                                   @VSRATE,
                                   @TAXABLE,
                                   @NONTAXABLE,
                                   @INVRATE,
                                   @EXRATE,
                                   @NCRATE,
                                   @CRATE,
                                   @SNO,
                                   @CUSTOM,
                                   @WEIGHT,
                                   @DRATE,
                                   @CARTON,
                                   @INVOICENO,
                                   @ISSUENO,
                                   @BC,
                                   @GENERIC,
                                   @BATCH,
                                   @MFGDATE,
                                   @MANUFACTURER,
                                   @SERVICETAX,
                                   @BCODEID,
                                   @VoucherType,
                                   @SALESMANID,
                                   @PhiscalID,
                                   @STAMP,
                                   @ITEMDESC,
                                   @ADDTIONALROW,
                                   @COSTCENTER,
                                   @ISVAT,
                                   @PROMOTION,
                                   @LOYALTY,
                                   @INDDISCOUNT,
                                   @FLATDISCOUNT,
                                   @NETAMOUNT,
                                   @PRODCONDITION,
                                   @PRODMODE,
                                   @ITEMTYPE,
                                   @RECEIVEDTYPE,
                                   @REMARKS,
                                   @SCHEMESAPPLIED,
                                   @PrimaryDiscount,
                                   @SecondaryDiscount,
                                   @LiquiditionDiscount,
                                   @GSTRATE,
                                   @INDDISCOUNTRATE
                           );";
                            // Runs once per item in main.ProdList. Each item's own VCHRNO,
                            // DIVISION, PhiscalID and STAMP are written as given, because nothing
                            // here copies them from main.
                            await con.ExecuteAsync(txtVoucherProd, main.ProdList, t);
                            // This flag update reads the class's Main field, not the main
                            // parameter, so Main must hold the source voucher's REFORDBILL,
                            // DIVISION and PhiscalID. The VCHRNO value is passed but not used by
                            // this SQL. If no staged row matches, the method returns before
                            // Commit, and disposing t rolls back the deletes and inserts.
                            if (con.Execute("UPDATE STOCK_SETTLEMENT_PROD_TMP set ISSTOCKSETTLEMENTAPPROVAL='3' where VCHRNO=@REFORDBILL and DIVISION=@DIVISION and PhiscalID=@PhiscalID ", new { VCHRNO = Main.VCHRNO, REFORDBILL = Main.REFORDBILL, DIVISION = Main.DIVISION, PhiscalID = Main.PhiscalID }, t) <= 0)
                            {
                                return new FunctionResponse() { status = "error", result = "successfully error" };
                            }
                            // Commit makes the delete, the reinsert and the staging flag permanent
                            // together.
                            t.Commit();
                        }
                        catch (Exception ex)
                        {
                            // Any failure in the statements above rolls all of them back and
                            // returns the message instead of rethrowing.
                            t.Rollback();
                            return new FunctionResponse() { status = "error", result = ex.Message };
                        }
                    }

                    // Reached only after Commit.
                    return new FunctionResponse() { status = "ok", result = "successfully saved" };
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the transaction, such as opening the connection.
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }
    }
}
