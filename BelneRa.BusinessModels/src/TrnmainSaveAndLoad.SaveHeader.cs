/*
 * Saves a transaction header and its related records through a caller-supplied connection and
 * transaction, then keeps product master rates in line with the saved lines. SaveTrnmainToDatabase
 * rejects a GUID that is already stored and inserts the header into either the order table or the
 * given main table. It reads back the server-generated stamp into Main.STAMP, then writes
 * hold-bill removals, additional info, currency, transporter and import rows. The rate and barcode
 * methods read Main.VCHRNO, DIVISION, PhiscalID and STAMP, so they rely on the header save having
 * set STAMP first. Every statement runs through Dapper on the same transaction, so the caller
 * commits or rolls back the whole save as one unit.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BelneRa.Core;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Main POS Transaction Load and Save Methods with Data Retrieval
    /// </summary>
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// SaveTrnmainToDatabase() Query to save trn main to database method
        /// </summary>
        public virtual bool SaveTrnmainToDatabase(IDbConnection Savecon, IDbTransaction Savetran, string TableTrnmain = "RMD_TRNMAIN", ConnectingUser cnUser = null)
        {
            // The catch rethrows unchanged, so any database error reaches the caller, which owns
            // the transaction and decides whether to roll back.
            try
            {
                // sSqlstr holds the header insert; sSql1 to sSql4 are column and parameter
                // fragments that stay empty unless the dealer-code setting applies, leaving the
                // additional-info insert with only its base columns.
                string sSqlstr = string.Empty, sSql1 = "", sSql2 = "", sSql3 = "", sSql4 = "";
				// PCL is copied onto Main so the header insert's @PCL parameter binds it; cnUser
				// is dereferenced here, so a non-null cnUser is required even though the parameter
				// has a default.
				Main.PCL = cnUser.userProfile.PCL;
				#region PREVENTION from duplicate Transaction 
                // The lookup runs inside the same transaction against the target table;
                // ExecuteScalar returns null when no row matches, so only an existing GUID stops
                // the save.
                if (!string.IsNullOrEmpty(Savecon.ExecuteScalar<string>($@"select GUID from {TableTrnmain} where GUID =@guid ", new { guid = Main.guid},
		            transaction: Savetran)))
                {
                    // Throwing here stops the save before any insert has been issued.
                    throw new Exception("Cannot save duplicate Transaction!");
                }
                #endregion

                #region PREPARING INSERT QUERY

                // ORDER SAVE QUERY SEG
                if (TableTrnmain == "RMD_ORDERMAIN") 
                    sSqlstr = @"INSERT INTO RMD_ORDERMAIN
									(VCHRNO, DIVISION, CHALANNO, TRNDATE, BSDATE, TRNTIME, TOTAMNT, DCAMNT, VATAMNT, NETAMNT, ADVANCE, DCRATE, TRNMODE, TRNUSER, 
									DELIVERYDATE, DELIVERYMITI, ORDERNO, TRNAC, REMARKS, POST, POSTUSER, FPOSTUSER, EDITED, EDITUSER, EDITTIME, DPSNO, EXTRACHARGE, 
									ISSUEWARE, BATCHNO, EDATE, ADJWARE, BATCHNAME, PhiscalID, DELIVERYTIME, DELIVERYADDRESS, MOBILENO, LONGITUDE, LATITUDE, STAMP,INDDIS,REFBILL,INVOICETYPE,COMPANYID,PCL,BILLTO,BILLTOADD,BILLTOTEL,STATUS,ORDEXPDATE,ORDEXPMITI,CNDN_MODE,REFORDBILL,MWAREHOUSE,TRN_DATE,BS_DATE,SALESMAN,SALESMANID,FLATDCAMNT,guid,COSTCENTER) 
                                    output inserted.stamp
									VALUES
									(@VCHRNO, @DIVISION, @CHALANNO, @TRNDATE, @BSDATE, convert(varchar(5), getdate(),108), @TOTAMNT, @DCAMNT, @VATAMNT, @NETAMNT, @ADVANCE, @DCRATE, @TRNMODE, 
									@TRNUSER, @DELIVERYDATE, @DELIVERYMITI, @ORDERNO, @PARAC, @REMARKS, @POST, @POSTUSER, @FPOSTUSER, @EDITED, @EDITUSER, @EDITTIME, 
									@DPSNO, @EXTRACHARGE, @ISSUEWARE, @BATCHNO, @EDATE, @ADJWARE, @BATCHNAME, @PhiscalID, @DELIVERYTIME, @DELIVERYADDRESS, 
									@MOBILENO, @LONGITUDE, @LATITUDE, CONVERT(FLOAT, GETDATE()),@INDDIS, @REFBILL,@INVOICETYPE,@COMPANYID,@PCL,@BILLTO,@BILLTOADD,@BILLTOTEL,0,@ORDEXPDATE,@ORDEXPMITI,@CNDN_MODE,@REFORDBILL,@MWAREHOUSE,@TRN_DATE,@BS_DATE,@SALESMAN,@SalesManID,@FLATDCAMNT,@guid,@COSTCENTER)";
                else
                    sSqlstr = @" declare @NewStamp TABLE(stamp float); insert into " + TableTrnmain + @"  (VCHRNO, DIVISION, CHALANNO, TRNDATE, BSDATE, TRNTIME
                            ,TOTAMNT, DCAMNT, DCRATE, 
                            VATAMNT, 
                            NETAMNT, ADVANCE, 
                            TRNMODE, BILLTO, BILLTOADD, TRNUSER, VATBILL, DELIVERYDATE, DELIVERYTIME, ORDERS, REFORDBILL, INDDIS, CREBATE, CREDIT, DUEDATE, 
                            TRNAC, PARAC, PARTRNAMNT, RETTO, REFBILL, CHEQUENO, CHEQUEDATE, REMARKS, POST, POSTUSER, FPOSTUSER, TERMINAL, SHIFT, EXPORT, CHOLDER, CARDNO, EditUser
                            , MEMBERNO, MEMBERNAME, EDITED, TAXABLE, NONTAXABLE, VMODE, BILLTOTEL, BILLTOMOB
                            , TRN_DATE, BS_DATE, STAX, TOTALCASH, TOTALCREDIT, TOTALCREDITCARD, TOTALGIFTVOUCHER
                            , TENDER, CHANGE, CardTranID, ReturnVchrID, TranID, VoucherStatus, VoucherType
                            , PRESCRIBEBY, DISPENSEBY, RECEIVEBY, Edate, STATUS, CONFIRMEDBY, CONFIRMEDTIME, PhiscalID, Stamp,ROUNDOFF, Customer_Count, DBUSER
                            , VNUM,TOTALREBATE,DISVALUE,STAXVALUE,TOTALFLATDISCOUNT,TOTALINDDISCOUNT,TOTALLOYALTY,TOTALPROMOTION,NETWITHOUTROUNDOFF 
                            ,COSTCENTER,guid,JOBNO,MWAREHOUSE,POSTID,BRANCH, COMPANYID,INVOICETYPE,PCL,FLATDCAMNT,CNDN_MODE,SALESMANID,SALESMAN,ROUTECODE,ROUTENAME,SETTLEMENTMODE
							,TOTALPRIMARYDISCOUNT,TOTALSECONDARYDISCOUNT,TOTALLIQUIDATIONDISCOUNT
                            )
                            output inserted.stamp into @NewStamp Values(@VCHRNO,@DIVISION,@CHALANNO,@TRNDATE,@BSDATE,convert(varchar(5), getdate(),108)
                            ,@TOTAMNT,@DCAMNT,@DCRATE,@VATAMNT,@NETAMNT,@ADVANCE,@TRNMODE,@BILLTO,@BILLTOADD,@TRNUSER,@VATBILL,@DELIVERYDATE,@DELIVERYTIME
                            ,@ORDERS,@REFORDBILL,@INDDIS
							,@CREBATE,@CREDIT,@DUEDATE,@TRNAC,@PARAC,@PARTRNAMNT,@RETTO,@REFBILL,@CHEQUENO,@CHEQUEDATE
							,@REMARKS,@POST,@POSTUSER,@FPOSTUSER,'AAA',@SHIFT,@EXPORT,@CHOLDER,@CARDNO,@EditUser,@MEMBERNO,@MEMBERNAME,@EDITED,@TAXABLE,@NONTAXABLE,@VMODE,@BILLTOTEL,@BILLTOMOB
							,@TRN_DATE,@BS_DATE,@STAX,@TOTALCASH,@TOTALCREDIT,@TOTALCREDITCARD,@TOTALGIFTVOUCHER
							,@TENDER,@CHANGE,@CardTranID,@ReturnVchrID,@TranID,@VoucherStatus,@VoucherAbbName
							,@PRESCRIBEBY,@DISPENSEBY,@RECEIVEBY,@Edate,@STATUS,@CONFIRMEDBY,@CONFIRMEDTIME,@PhiscalID,convert(float,getdate()), @ROUNDOFF,@Customer_Count,@DBUSER
                            ,@VNUM,@TOTALREBATE,@DISVALUE,@STAXVALUE,@TOTALFLATDISCOUNT,@TOTALINDDISCOUNT,@TOTALLOYALTY,@TOTALPROMOTION,@NETWITHOUTROUNDOFF
                            ,@COSTCENTER,@guid,@JOBNO,@MWAREHOUSE,@POSTID,@BRANCH, @COMPANYID,@INVOICETYPE,@PCL,@FLATDCAMNT,@CNDN_MODE,@SalesManID,@SALESMAN,@ROUTE,@ROUTENAME,@SETTLEMENTMODE
							,@TOTALPRIMARYDISCOUNT,@TOTALSECONDARYDISCOUNT,@TOTALLIQUIDATIONDISCOUNT
                            )   SELECT * FROM @NewStamp";

                // Setting NULL 'TrnAc' when it is blank
                if (String.IsNullOrWhiteSpace(Main.TRNAC))
                    Main.TRNAC = null;

                #endregion

                #region EXECUTING INSERT QUERY

                // Executing the Insert queries 
                dynamic r = Savecon.Query(sSqlstr, Main, transaction: Savetran).FirstOrDefault();

                #endregion

                #region Update HoldBill

                // A positive HOLDBILLID means the voucher was completed from a held bill, so the
                // held copy is removed within the same transaction.
                if (Main.HOLDBILLID > 0)
                {
                    // Product rows are removed before the main row, both keyed by SNO equal to the
                    // held bill id.
                    Savecon.Execute("DELETE FROM HOLDBILL_PROD WHERE SNO=@HOLDBILLID", new { Main.HOLDBILLID }, transaction: Savetran);
                    Savecon.Execute("DELETE FROM HOLDBILL_MAIN WHERE SNO=@HOLDBILLID", new { Main.HOLDBILLID }, transaction: Savetran);
                }

                #endregion

                #region Store Additional Field

                // r is the first row returned by the header insert and carries the new stamp; when
                // no row comes back, nothing further is written and false is returned without
                // throwing.
                if (r != null)
                {
                    // Additional Field
                    if (Main.AdditionalObj != null)
                    {
                        #region DIRECTDEALERCODE

                        // For the Calnevio DMS setting, the dealer code column is added for every
                        // voucher type, while the approval columns are added only for sales
                        // returns and issue outs; each column fragment and its matching parameter
                        // fragment must be appended at the same position in the insert.
                        if (cnUser.systemsettings.IsCalnevioDMS == 1)
                        {
                            // Only sales returns and issue outs get the approval columns; every
                            // voucher type gets the dealer code when the setting is on.
                            if (Main.VoucherType == VoucherTypeEnum.SalesReturn || Main.VoucherType == VoucherTypeEnum.IssueOut)
                            {
                                // Example: for a sales return with the setting on, the column list
                                // ends with partyNAME,DirectDealerCode,isApproved,ApprovedBy and
                                // the values end with
                                // @partyNAME,@DirectDealerCode,@isApproved,@ApprovedBy.
                                sSql1 = ",isApproved,ApprovedBy";
                                sSql3 = ",@isApproved,@ApprovedBy";
                            }

                            // sSql2 is a value fragment and sSql4 its matching column fragment;
                            // the insert places them before the approval pair so both lists keep
                            // the same order.
                            sSql2 = ",@DirectDealerCode";
                            sSql4 = ",DirectDealerCode";
                        }

                        #endregion
                        #region WELLERO TYPE
                        // sSql5 and sSql6 stay empty unless both the setting is on and the target
                        // table is exactly TRNMAIN.
                        string sSql5 = "";
                        string sSql6 = "";
                        // The Wellero type column is added only when saving to the plain TRNMAIN
                        // table, not to the default RMD_TRNMAIN or the order table.
                        if (cnUser.systemsettings.IsWelleroBreweryDMS == 1 && TableTrnmain == "TRNMAIN")
                        {
                            sSql5 = ",WELLERO_TYPE";
                            sSql6 = ",@WELLERO_TYPE";
                        }

                        #endregion
                        // Any existing additional-info row for this voucher and company is deleted
                        // first, so saving the same VCHRNO again replaces the row instead of
                        // adding a second one.
                        Savecon.Execute(@"DELETE FROM RMD_TRNMAIN_ADDITIONALINFO WHERE VCHRNO=@VCHRNO AND COMPANYID=@COMPANYID ",
                        new { Main.VCHRNO,Main.COMPANYID },
                            transaction: Savetran);

                        // Column and value fragments are spliced in the same order, dealer code
                        // then approval then Wellero type, so columns and parameters line up.
                        string sqlstr = $@"INSERT INTO RMD_TRNMAIN_ADDITIONALINFO (VCHRNO,STAMP,SHIPNAME,CFORM,PAYMENTTYPE,RETURNMODE,PAYMENTMODE,PAYMENTTERMS,INVNO, 
                            INVDATE,TOTALGST,TOTALEXTRACESS,FREIGHT, INVAMOUNT,CREDITDAYS,SOSTOCKSTATUS,INVOICETYPE,COUPONBALANCE,TRNTYPE,COMPANYID,BILLFORMATS,BILLUNITS,CREMARKS,CREFBILL,REFORDID,TOTDiscountPercentage,partyAC,partyNAME{sSql4}{sSql1}{sSql5} ) 
                            values (@VCHRNO,@STAMP,@SHIPNAME,@CFORM,@PAYMENTTYPE,@RETURNMODE,@PAYMENTMODE,@PAYMENTTERMS,@INVNO, 
                            getDate(),@TOTALGST,@TOTALEXTRACESS,@FREIGHT, @INVAMOUNT,@CREDITDAYS,@SOSTOCKSTATUS,@INVOICETYPE,@COUPONBALANCE,@TRNTYPE,@COMPANYID,@BILLFORMATS,@BILLUNITS,@CREMARKS,@CREFBILL,@REFORDID,@TOTDiscountPercentage,@partyAC,@partyNAME{sSql2}{sSql3}{sSql6} )";

                        // The additional row is keyed to the header by overwriting its COMPANYID
                        // and VCHRNO with Main's values before binding.
                        Main.AdditionalObj.COMPANYID = Main.COMPANYID;
                        Main.AdditionalObj.VCHRNO = Main.VCHRNO;
                        // All parameters, including STAMP, come from AdditionalObj itself, not
                        // from the stamp just returned by the header insert.
                        Savecon.Execute(sqlstr, Main.AdditionalObj, transaction: Savetran);
					} 

                    // update stamp value to Main
                    Main.STAMP = (double)r.stamp;

                    #region Currency Rate Update

                    // For import purchases the currency master's EXRATE for Main.FCurrency is
                    // overwritten with this voucher's rate.
                    if (Main.VoucherType == VoucherTypeEnum.Purchasebill && Main.AdditionalObj?.tag == "IMPORT_PURCHASE")
                    {
                        var query = "UPDATE TBLCURRENCY SET EXRATE = @EXRATE where CURNAME = @CURNAME";
                        var queryResult = Savecon.Query(query, new { EXRATE = Main.EXRATE, CURNAME = Main.FCurrency }, transaction: Savetran).FirstOrDefault();
                    }
                    // Only a rate above 1 records a currency row for the voucher; a rate of 1 or
                    // less writes nothing. Example: EXRATE 132.5 stores FCurrencyRate 132.5 with
                    // the new Main.STAMP.
                    if (Main.EXRATE > 1)
                    {
                        var query = "INSERT INTO FCURRENCY(VCHRNO,DIVISION,PhiscalID,guid,stamp,FCurrency,FCurrencyRate) values (@VCHRNO,@DIVISION,@PhiscalID,@guid,@stamp,@FCurrency,@FCurrencyRate)";
                        var queryResult = Savecon.Execute(query,new { VCHRNO = Main.VCHRNO,DIVISION= Main.DIVISION,PhiscalID = Main.PhiscalID,Main.guid,stamp = Main.STAMP,FCurrency = Main.FCurrency,FCurrencyRate = Main.EXRATE }, transaction: Savetran);
                    }

                    #endregion

                    #region Transport Save seg

                    // A transporter row is written only when the object exists and TRANSPORTER is
                    // non-empty; its STAMP is the server time, not Main.STAMP.
                    if (Main.TransporterEway != null)
                        if (!string.IsNullOrEmpty(Main.TransporterEway.TRANSPORTER))
                        {
                            var sSqlstrTrn = @"INSERT INTO Transporter_Eway (VCHRNO,TRANSPORTER,DRIVERNAME,PERSON,VEHICLENAME,DRIVERNO,TOTALBOX,MODE, 
                            LRNO,LRDATE,STAMP,DISTANCE, EWAYNO,TOTALWEIGHT,COMPANYID,VEHICLENO,TRANSPORTERID) 
                            values (@VCHRNO,@TRANSPORTER,@DRIVERNAME,@PERSON,@VEHICLENAME,@DRIVERNO,@TOTALBOX,@MODE, 
                            @LRNO,@LRDATE,GETDATE(),@DISTANCE, @EWAYNO,@TOTALWEIGHT,@COMPANYID,@VEHICLENO,@TRANSPORTERID)";

                            // The transporter row binds its own columns, keyed to this voucher.
                            Main.TransporterEway.VCHRNO = Main.VCHRNO;
                            var Result = Savecon.Query(sSqlstrTrn, Main.TransporterEway, transaction: Savetran).FirstOrDefault();
                        }

                    #endregion

                    #region Import Details Save Seg

                    // Import details need all four conditions: a purchase bill, the
                    // IMPORT_PURCHASE tag, a details object and a product list.
                    if (Main.VoucherType == VoucherTypeEnum.Purchasebill && Main.AdditionalObj?.tag == "IMPORT_PURCHASE" && Main.IMPORTDETAILS != null && Main.IMPORTDETAILS.prodList != null)
                    {
                        // In edit mode the current import rows are first copied to the log table
                        // and then deleted, so the inserts below replace them; the upper-case
                        // compare accepts "edit" in any case, and a null Mode skips this step.
                        if (Main.Mode?.ToUpper() == "EDIT")
                        {
                            string log = @"insert into LOG_PURMAIN_IMPORTDETAIL(VCHRNO, DIVISION, PPNO, LCNO, SUPPLIER, TAXABLEVALUE, NTAXABLEVALUE, VATVALUE, NETVALUE, VOUCHERETYPE, PHISCALID, STAMP, COMPANYID, ITEMNAME, QUANTITY)
                                                        select VCHRNO, DIVISION, PPNO, LCNO, SUPPLIER, TAXABLEVALUE, NTAXABLEVALUE, VATVALUE, NETVALUE, VOUCHERETYPE, PHISCALID, STAMP, COMPANYID, ITEMNAME, QUANTITY from PURMAIN_IMPORTDETAIL 
                                                        where VCHRNO =@VCHRNO";
                            // The log copy must come before the delete, otherwise there would be
                            // no rows left to copy.
                            int logResult = Savecon.Execute(log, new { Main.VCHRNO }, transaction: Savetran);

                            string delete = "Delete from PURMAIN_IMPORTDETAIL where VCHRNO=@VCHRNO";
                            int deleteResult = Savecon.Execute(delete, new { Main.VCHRNO }, transaction: Savetran);
                        }

                        // Parameter names differ from columns: DOCUMENTNO fills PPNO, LCNUM fills
                        // LCNO, TAXABLE fills TAXABLEVALUE, NONTAXABLE fills NTAXABLEVALUE, VAT
                        // fills VATVALUE and NETAMOUNT fills NETVALUE; STAMP is server time.
                        string sSqlstrIMPORTDETAILS = @"INSERT INTO PURMAIN_IMPORTDETAIL (QUANTITY,ITEMNAME,VCHRNO,DIVISION,PPNO,LCNO,SUPPLIER,TAXABLEVALUE,NTAXABLEVALUE,VATVALUE,NETVALUE,PHISCALID,STAMP,COMPANYID, VOUCHERETYPE) 
                                                VALUES (@QUANTITY,@ITEMNAME,@VCHRNO,@DIVISION,@DOCUMENTNO,@LCNUM,@SUPPLIER,@TAXABLE,@NONTAXABLE,@VAT,@NETAMOUNT,@PHISCALID,CONVERT(FLOAT, GETDATE()),@COMPANYID, @VOUCHERETYPE)";

                        // Each product row takes the header keys, uses PARAC as its supplier,
                        // takes the header-level LC and document numbers, and gets VOUCHERETYPE
                        // set to "PI", so the per-row insert binds fully.
                        Main.IMPORTDETAILS.prodList.ForEach(x =>
                        {
                            x.VCHRNO = Main.VCHRNO;
                            x.DIVISION = Main.DIVISION;
                            x.SUPPLIER = Main.PARAC;
                            x.PHISCALID = Main.PhiscalID;
                            x.COMPANYID = Main.COMPANYID;
                            x.LCNUM = Main.IMPORTDETAILS.LCNUM;
                            x.DOCUMENTNO = Main.IMPORTDETAILS.DOCUMENTNO;
                            x.VOUCHERETYPE = "PI";
                        });
                        // removing non-existing rows and if all rows are removed do nothing
                        Main.IMPORTDETAILS.prodList = Main.IMPORTDETAILS.prodList.Where(x => x.ITEMNAME != "" && !string.IsNullOrEmpty(x.ITEMNAME)).ToList();
                        // Dapper runs the insert once per list element and returns the total rows
                        // affected.
                        var ResultIMPORTDETAILS = Savecon.Execute(sSqlstrIMPORTDETAILS, Main.IMPORTDETAILS.prodList, transaction: Savetran);
                    }

                    #endregion
                }
                else
                {
                    // Unable to update the query
                    return false;
                }
                // Reaching here means the header and every applicable related record were written
                // within the transaction.
                return true;
                #endregion
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// SavePurchaseInfoinMenuitem() Update purchase rate information of products method
        /// </summary>
        public virtual int SavePurchaseInfoinMenuitem(IDbConnection SaveCon, IDbTransaction SaveTran, string TableProd = "RMD_TRNPROD")
        {
            try
            {
                // Only product codes whose line RATE differs from the master PRATE_A are
                // collected, and this must happen before the update below, because once the rates
                // match the comparison would find none.
                string[] mCodes = SaveCon.Query<string>(@"SELECT A.MCODE FROM " + TableProd + @" A JOIN MENUITEM B ON A.MCODE = B.MCODE WHERE A.VCHRNO = @VCHRNO AND A.DIVISION = @DIVISION AND A.PhiscalID = @PHISCALID AND A.RATE <> b.PRATE_A", Main, SaveTran).ToArray();
                foreach (var mCode in mCodes)
                {
                    // Single quotes are doubled so that a code containing a quote still forms a
                    // valid literal in the logged condition text.
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MENUITEM", ActivityLog.LogActionType.Update, " MCODE = '" + mCode?.Replace("'", "''") + "'", SaveTran);
                    // Each changed product also gets a user activity entry tagged as a purchase
                    // rate change.
                    ActivityLog.SetUserActivityLog(this.TrnUser, SaveTran, Session.SessionId, "Product Master", "Rate Change - Purchase", "", mCode, "");
                }
                // Every product on the voucher is updated, not only the logged ones: CRATE and
                // PRATE_A take the line rate, and LPDATE keeps the later of its value and the
                // header TRNDATE. Example: LPDATE on the 10th and TRNDATE on the 5th leaves the
                // 10th. The header is always joined from RMD_TRNMAIN, whatever TableProd is.
                string sSql = @"update A set crate= b.RATE,
					                    LPDATE=CASE WHEN C.TRNDATE <=LPDATE THEN LPDATE ELSE C.TRNDATE END,STAMP=@STAMP, A.PRATE_A = B.RATE, A.TRNUSER = C.TRNUSER
					from menuitem A inner join (select * from " + TableProd
                    + @" where vchrno=@VCHRNO AND DIVISION=@DIVISION AND PhiscalID = @PHISCALID ) as b on a.mcode=b.mcode INNER JOIN RMD_TRNMAIN C ON B.VCHRNO=C.VCHRNO AND B.DIVISION=C.DIVISION AND B.PhiscalID=C.PhiscalID";
                // The return value is the number of product master rows updated.
                return SaveCon.Execute(sSql, new { Main.VCHRNO, Main.DIVISION, Main.PhiscalID, Main.STAMP }, transaction: SaveTran);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// SaveBarcodeToDatabase() Save barcode information to database method
        /// </summary>
        public virtual int SaveBarcodeToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, IList<TBarcode> BcodeList)
        {
            // A null or empty list returns 0 without touching the database.
            if (BcodeList == null || BcodeList.Count == 0) { return 0; }

            //Passed stamp of RMD_TRNMAIN table
            BcodeList.ToList().ForEach(x => x.STAMP = Main.STAMP);

            // The merge matches on barcode plus product code; an existing pair updates only
            // supplier, expiry, date and invoice number, keeping its original unit, rate, batch
            // and stamp, while a new pair is inserted with every field.
            string sSql = @"merge dbo.barcode as Barcode
					using (select @bcode as bcode,@mcode as mcode ) as New_bcode 
					on barcode.bcode=new_bcode.bcode and barcode.mcode=new_bcode.mcode
					when matched then
					update  set supcode=@supcode,expiry =@expiry,edate= @Edate,invno=@INVNO 
					when not matched then
					insert 
					(BCODE,MCODE,UNIT,ISSUENO,EDATE,SUPCODE,EXPIRY,DIV,FYEAR,SRATE,INVNO,BATCHNO,REMARKS,STAMP)
					 values
					 ( @BCODE,@MCODE,@UNIT,@ISSUENO,@EDATE,@SUPCODE,@EXPIRY,@DIV,@FYEAR,@SRATE,@INVNO,@BATCHNO,@REMARKS,@STAMP);";

            // Dapper executes the merge once per barcode and returns the summed affected count.
            return SaveCon.Execute(sSql, BcodeList, transaction: SaveTran);
        }

        /// <summary>
        /// UpdateDivisioWiseRate() Save division wise product rates to database method
        /// </summary>
        public virtual int UpdateDivisioWiseRate(IDbConnection SaveCon, IDbTransaction SaveTran, string TableProd = "RMD_TRNPROD")
        {
            try
            {
                // The source is the current master PRATE_A and CRATE of each product on the
                // voucher, tagged with the voucher's division. A matched row is updated only when
                // either rate differs, so an unchanged row keeps its old stamp. A missing product
                // and division pair is inserted.
                string sSql = @"merge MENUITEM_DIVISIONWISE_RATE as A
						using(select mcode,prate_a,crate,@DIVISION division from menuitem where mcode in (select mcode from " + TableProd + @" where vchrno = @VCHRNO and division =@DIVISION and phiscalid= @PHISCALID)) as B
						on a.mcode=b.mcode and a.division = b.division
						when matched AND (A.PRATE <> B.PRATE_A OR A.CRATE <> B.CRATE)
						then
						UPDATE  SET PRATE = B.PRATE_A,CRATE = B.CRATE ,STAMP=@STAMP
						when not matched
						then
						insert(DIVISION,MCODE,CRATE,PRATE,STAMP)
						VALUES(b.division,b.mcode,b.crate,b.prate_a,@STAMP);
						";

                // The return value counts the inserted and updated rows together.
                return SaveCon.Execute(sSql, new { Main.VCHRNO, Main.DIVISION, Main.PhiscalID, Main.STAMP }, transaction: SaveTran);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies stored recipe costs into the product master for every recipe that uses any of
        /// this voucher's products as a raw material.
        /// </summary>
        public virtual int UpdateNONINVENTORYCOST(IDbConnection SaveCon, IDbTransaction SaveTran, string TableProd = "RMD_TRNPROD")
        {
            try
            {
                // The path runs from voucher MCODEs to matching RMCODEs in RECEIPEPROD, then to
                // distinct ENOs, then to RECEIPECOST rows, and finally to MENUITEM by MCODE. CRATE
                // is copied as stored in RECEIPECOST, not recalculated here.
                string sSql = @"UPDATE A SET A.CRATE=B.CRATE ,STAMP=@STAMP FROM  MENUITEM A INNER JOIN (SELECT A.ENO,b.MCODE,B.CRATE FROM (
							SELECT DISTINCT ENO FROM RECEIPEPROD  WHERE RMCODE IN (SELECT MCODE FROM " + TableProd + @" WHERE VCHRNO = @VCHRNO AND DIVISION =@DIVISION AND PhiscalID=@PHISCALID) 
							) AS A INNER JOIN RECEIPECOST B ON A.ENO=B.ENO) AS B ON A.MCODE=B.MCODE";
                // The return value is the number of product master rows updated, and STAMP is set
                // to the header's stamp.
                return SaveCon.Execute(sSql, new { Main.VCHRNO, Main.DIVISION, Main.PhiscalID, Main.STAMP }, transaction: SaveTran);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
