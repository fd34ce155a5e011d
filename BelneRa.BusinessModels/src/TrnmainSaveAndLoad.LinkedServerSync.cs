/*
 * Writes batch price rows for purchase-type transaction lines, triggers a linked-server sync
 * procedure, and re-applies tax figures to a bill through stored procedures.
 * SaveBatchToBatchPriceMaster_Pdilite runs entirely on the caller's open transaction. For each
 * line it derives cost and price fields from the VoucherType on Main, takes the next id from
 * MASTER_TABLE_SEQUENCES, merges the row and then advances the counter. syncDataToLinkedServer
 * opens its own connection from the user's connection string. UpdateBills reads tax rows for a
 * book header and feeds them, one row at a time, into update procedures chosen by its flags,
 * reusing one growing parameter set, and reports failure through the returned FunctionResponse
 * instead of throwing.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using BelneRa.Models.Models;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {

        /// <summary>
        /// Processes lines in order and throws at the first line with a missing required date,
        /// leaving rollback to the owner of savetran. Lines are changed in place: BATCHID receives
        /// the generated id, and for Purchase and PurchaseReturn SELLRATEBEFORETAX is overwritten
        /// with SPRICE. The parac value is stored as LANDINGPARTYTYPE. Returns true whenever it
        /// finishes without throwing.
        /// </summary>
        public bool SaveBatchToBatchPriceMaster_Pdilite(IDbTransaction savetran, IEnumerable<TrnProd> prodlist, ConnectingUser conUser, string parac)
        {
            // Rows are matched on branch, item, batch code, both dates and cost price; a match
            // only refreshes MRP and PRICEID, while no match inserts the full row. Each @ name is
            // filled from the same-named property of the BatchPrice_Master object built below.
            string instQry = @"
MERGE INTO BATCHPRICE_MASTER AS TARGET 
USING (SELECT @BCODE as BCODE,@MCODE AS MCODE,@BATCHCODE AS BATCHCODE,@MFGDATE AS MFGDATE,@EXPDATE AS EXPDATE,@COSTPRICE AS COSTPRICE) AS SOURCE 
ON (TARGET.MCODE =SOURCE.MCODE AND TARGET.BCODE=SOURCE.BCODE AND TARGET.BATCHCODE=SOURCE.BATCHCODE AND TARGET.MFGDATE=SOURCE.MFGDATE AND TARGET.EXPDATE=SOURCE.EXPDATE AND TARGET.COSTPRICE=SOURCE.COSTPRICE) 
 WHEN MATCHED THEN UPDATE SET TARGET.MRP=@MRP,TARGET.PRICEID=@PRICEID
   WHEN NOT MATCHED THEN
INSERT (MCODE,BATCHCODE,MRP,LSP,SELLRATEBEFORETAX,STATUS,STAMP,CreateBy,UpdatedBy,BCODE,MFGDATE,EXPDATE,SELFLIFE,APPLYFROMDATE,UPTODATE,ID,PCL,STATE,LANDINGCOST,LANDINGPARTYTYPE,COSTPRICE,DCRATE,DCAMOUNT,NETRATE,SUPCODE,W_SELLRATEBEFORETAX,W_MRP,PRICEID,COMPANYID,BatchCreateVoucher,BATCHCREATEDATE) 
VALUES(@MCODE,@BATCHCODE,@MRP,@LSP,@SELLRATEBEFORETAX,@STATUS,@STAMP,@CreateBy,@UpdatedBy,@BCODE,@MFGDATE,@EXPDATE,@SELFLIFE,@APPLYFROMDATE,@UPTODATE,@ID,@PCL,@STATE,@LANDINGCOST,@LANDINGPARTYTYPE,@COSTPRICE,@DCRATE,@DCAMOUNT,@NETRATE,@SUPCODE,@W_SELLRATEBEFORETAX,@W_MRP,@PRICEID,@COMPANYID,@BatchCreateVoucher,@BATCHCREATEDATE);";

            foreach (var item in prodlist)
            {
                // These start at zero for each line, so a branch that does not assign one stores
                // zero.
                decimal landingcost = 0M;
                decimal batchmrp = 0M;
                decimal costprice = 0M;
                decimal w_sellpriceaftertax = 0;
                // Both dates are required only when the item has REQEXPDATE of 1; any other value
                // skips both checks.
                if (item.REQEXPDATE == 1)
                {
                    if (!item.MFGDATE.HasValue)
                    {
                        throw new Exception("Invalid MFGDATE of Itemcode :" + item.MENUCODE + ", name: " + item.ITEMDESC);
                    }
                }
                if (item.REQEXPDATE == 1)
                {
                    if (!item.EXPDATE.HasValue)
                    {
                        throw new Exception("Invalid Expiry Date of Item :" + item.MENUCODE + ", name: " + item.ITEMDESC);
                    }
                }
                // Sample, ordinary and challan purchases all take the entered RATE as both landing
                // cost and cost price.
                if (this.Main.VoucherType == VoucherTypeEnum.SamplePurchaseVoucher)
                {
                    landingcost = item.RATE;
                    costprice = item.RATE;
                }
                else if (this.Main.VoucherType == VoucherTypeEnum.Purchase || this.Main.VoucherType == VoucherTypeEnum.PurchaseChallan)
                {
                    landingcost = item.RATE;
                    costprice = item.RATE;
                }
                else if (this.Main.VoucherType == VoucherTypeEnum.PurchaseReturn || this.Main.VoucherType == VoucherTypeEnum.PurchaseReturnChallan)
                {
                    // For returns the unit cost is the taxable amount spread over the quantity,
                    // e.g. TAXABLE 500 over Quantity 4 gives 125; a zero or negative quantity
                    // leaves both at zero and avoids dividing by zero.
                    if (item.Quantity > 0)
                    {
                        landingcost = item.TAXABLE / item.Quantity;
                        costprice = item.TAXABLE / item.Quantity;
                    }
                }
                else
                {
                    // Any other voucher type falls back to the line's CRATE.
                    landingcost = item.CRATE;
                    costprice = item.CRATE;
                }
                if (this.Main.VoucherType == VoucherTypeEnum.PurchaseReturn)
                {
                    item.SELLRATEBEFORETAX = item.SPRICE;
                }
                // For Purchase, batchmrp and w_sellpriceaftertax both end as VPRATE when
                // ENABLEWSALESRATEBILLING is non-zero and as W_MRP otherwise, because the second
                // pair of assignments sets both.
                if (this.Main.VoucherType == VoucherTypeEnum.Purchase)
                {
                    if (conUser.systemsettings.ENABLEWSALESRATEBILLING != 0)
                    {
                        batchmrp = item.VSRATE;
                    }
                    else
                    {
                        batchmrp = item.W_MRP;
                    }

                    if (conUser.systemsettings.ENABLEWSALESRATEBILLING != 0)
                    {
                        w_sellpriceaftertax = batchmrp = item.VPRATE;
                    }
                    else
                    {
                        w_sellpriceaftertax = batchmrp = item.W_MRP;
                    }

                    item.SELLRATEBEFORETAX = item.SPRICE;
                }
                else
                {
                    // Other voucher types copy the line's own wholesale MRP and wholesale sell
                    // rate unchanged.
                    batchmrp = item.W_MRP;
                    w_sellpriceaftertax = item.W_SELLRATEBEFORETAX;
                }
                // Only a purchase return challan can carry an existing batch id from the line; for
                // every other type nid stays null and a new batch row is written.
                string nid = null;
                if(this.Main.VoucherType==VoucherTypeEnum.PurchaseReturnChallan && !string.IsNullOrEmpty(item.BATCHID))
                {
                    nid = item.BATCHID;
                }
                // A carried batch id skips the insert unless CNDN_MODE is 10, which forces a new
                // row and a new id even for a challan line that already had one.
                if (nid == null || this.Main.CNDN_MODE == 10)
                {
                    string nid1 = "";
                    // The company id is read for each line inside savetran, so the queries see the
                    // transaction's own earlier changes; an empty or missing value aborts the
                    // save.
                    var companyid = savetran.Connection.ExecuteScalar<string>("SELECT COMPANYID FROM COMPANY", transaction: savetran);
                    if(string.IsNullOrEmpty(companyid))
                    {
                        throw new Exception("Company Id not found");
                    }
                    // The sequence row yields an id made of the company id, a hyphen and the
                    // current counter, e.g. company C1 with CURNO 5 gives C1-5.
                    string nid11 = savetran.Connection.ExecuteScalar<string>("SELECT TOP (1) CONCAT(COMPANYID,'-',CURNO) CODE FROM MASTER_TABLE_SEQUENCES WHERE TABLENAME='BATCHPRICE_MASTER' AND COMPANYID=@companyid", new { companyid }, transaction: savetran);
                    // With no sequence row yet, one is created at 1 and the id is built locally as
                    // C1-1; the increment after the merge then moves CURNO to 2 for the next line.
                    if (string.IsNullOrEmpty(nid11))
                    {
                        savetran.Connection.Execute("INSERT INTO MASTER_TABLE_SEQUENCES(TABLENAME,COMPANYID,CURNO) VALUES('BATCHPRICE_MASTER',@companyid,1)", new { companyid }, transaction: savetran);
                        nid1 = companyid + "-1";
                        item.BATCHID = nid1;
                    }
                    else
                    {
                        nid1 = nid11;
                        item.BATCHID = nid1;
                    }
                    // MFGDATE and EXPDATE are bound as null. SELLRATEBEFORETAX uses SPRICE for
                    // Purchase and PurchaseReturn and the line's own value otherwise, and the
                    // supplier is the voucher party PARAC for purchase returns and the line's
                    // SUPCODE for every other type.
                    var batchprice = new BatchPrice_Master() 
                    {
                        BCODE = item.BC,
                        MCODE = item.MCODE,
                        BATCHCODE = item.BATCH,
                        MRP = item.MRP,
                        COMPANYID=Main.COMPANYID,
                        LSP = 0M,
                        SELLRATEBEFORETAX = this.Main.VoucherType == VoucherTypeEnum.PurchaseReturn || this.Main.VoucherType == VoucherTypeEnum.Purchase ? item.SPRICE : item.SELLRATEBEFORETAX,
                        W_MRP = batchmrp,
                        STATUS = 1,
                        STAMP = GlobalClass.GetServerDateTime(),
                        CreateBy = conUser.user,
                        NETRATE = item.CRATE,
                        DCRATE = item.INDDISCOUNTRATE,
                        DCAMOUNT = item.INDDISCOUNT,
                        MFGDATE = null,
                        EXPDATE = null,
                        APPLYFROMDATE = GlobalClass.GetServerDate(),
                        ID = nid1,
                        WAREHOUSE = item.WAREHOUSE,
                        LANDINGCOST = landingcost,
                        LANDINGPARTYTYPE = parac,
                        COSTPRICE = costprice,
                        SUPCODE = this.Main.VoucherType == VoucherTypeEnum.PurchaseReturn ? this.Main.PARAC : item.SUPCODE,
                        W_SELLRATEBEFORETAX = w_sellpriceaftertax,
                        PRICEID = item.MANUFACTURER,
                        BatchCreateVoucher = item.VCHRNO,
                        BATCHCREATEDATE = GlobalClass.GetServerDateTime(),
                        PCL = conUser.userProfile.PCL
                    };
                    // Dapper's third positional argument is the transaction, so the merge runs
                    // inside savetran.
                    savetran.Connection.Execute(instQry, batchprice, savetran);
                    // The counter moves on only after the merge, so the id read above is used
                    // first and the next line reads the new value; the returned number is not
                    // used.
                    savetran.Connection.ExecuteScalar<int>("UPDATE MASTER_TABLE_SEQUENCES SET CURNO=CURNO+1 output inserted.CURNO WHERE TABLENAME='BATCHPRICE_MASTER' AND COMPANYID=@companyid", new { companyid }, transaction: savetran);
                }
            }
            return true;
        }

        public async Task syncDataToLinkedServer(ConnectingUser conUser, string action = "E", string syncname = "",object filterJson=null,IDbTransaction tran=null)
        {
            using SqlConnection con = new SqlConnection(conUser.userConnectionString);
            // A newly constructed connection is closed, so this opens it before the procedure
            // call.
            if (con.State == ConnectionState.Closed)
                await con.OpenAsync();
            DynamicParameters parameters = new DynamicParameters();
            parameters.Add("@syncName", syncname);
            
            parameters.Add("@action", action);
            if(filterJson!=null)
            parameters.Add("@filterJson", filterJson);
            string storedProcedureName = "proc_sync_on_linked_server";

            await con.ExecuteAsync(storedProcedureName, parameters, transaction: tran, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        /// Does its work only when data.TRANMODE is null or empty; with any other TRANMODE it
        /// returns a response with HasError false and runs no query. The Do flags choose which
        /// update groups run, in the fixed order journal GST, item rates, transaction and journal
        /// lines, then header.
        /// </summary>
        public async Task<FunctionResponse> UpdateBills(IDbConnection _sqlCon, ConnectingUser conUser, dynamic data,
            bool DoUpdateTrnMain = false, bool DoUpdateItemRate = false, bool DoUpdateTrnTran = false,
            bool DoUpdateRmdJournal = false, bool DoUpdateJournalGst = false, string extraCondition = "")
        {
            // The defaults describe a successful result; only the catch block sets HasError and
            // fills the error fields.
            FunctionResponse fres = new FunctionResponse();
            fres.FunctionName = "Update Bill With New Tax %";
            fres.AddDet = false;
            fres.DeleteDet = false;
            fres.UpdateDet = false;
            fres.StackTrace = "";
            fres.ExMessage = "";
            fres.ErrorDesc = "";
            fres.HasError = false;
            fres.RedirectLink = "";
            fres.Flag = 'B';
            fres.ErrorOnColumn = 'Z';
            try
            {
                string? bhid = data.TRANMODE;

                // bhid starts as WSB-R and is switched by direction: a debit on WSB-R uses WSB/C,
                // a credit on WSB/C uses WSB-R, and every other pairing keeps WSB-R.
                if (string.IsNullOrEmpty(bhid))
                {
                    bhid = "WSB-R";
                    if (data.CRDR == 'D' && data.BOOKCODE == "WSB-R")
                    {
                        bhid = "WSB/C";
                    }
                    else if (data.CRDR == 'C' && data.BOOKCODE == "WSB/C")
                    {
                        bhid = "WSB-R";
                    }
                    // The caller's connection is opened only if it is closed, and it is not closed
                    // again here.
                    if (_sqlCon.State == ConnectionState.Closed)
                        _sqlCon.Open();
                    // This single parameter set is shared by every later call. Dapper's Add
                    // replaces an existing name, so each loop row overwrites the previous row's
                    // values, and each later procedure receives all names added so far, starting
                    // with @bhid.
                    DynamicParameters parameters = new DynamicParameters();
                    parameters.Add("@bhid", bhid);
                    string storedProcedureName = "int_tax_header_wise"; ;

                    // These rate rows for the header feed the item-rate updates below.
                    var invRateDetails = await _sqlCon.QueryAsync(storedProcedureName, parameters, commandType: CommandType.StoredProcedure);
                    // Debit and credit vouchers read line tax from their own procedures; for any
                    // other VTYPE the name is left unchanged and int_tax_header_wise runs a second
                    // time.
                    if (data.VTYPE == VoucherTypeEnum.Debit)
                    {
                        storedProcedureName = "proc_int_tax_D_IT";
                    }
                    else if (data.VTYPE == VoucherTypeEnum.Credit)
                    {
                        storedProcedureName = "proc_int_tax_C";
                    }
                    var rmdTaxDetails = await _sqlCon.QueryAsync(storedProcedureName, parameters, commandType: CommandType.StoredProcedure);
                    // Each total row is written back through proc_update_tax_int_tax_tot, keyed by
                    // its AUTO value and carrying that row's CGST, SGST and IGST.
                    if (DoUpdateJournalGst)
                    {

                        storedProcedureName = "proc_int_tax_int_tax_tot";
                        var journalTaxDetails = await _sqlCon.QueryAsync(storedProcedureName, parameters, commandType: CommandType.StoredProcedure);
                        if (journalTaxDetails != null && journalTaxDetails.Count() > 0)
                        {
                            decimal totalcgst = 0M, totalsgst = 0M, totaligst = 0M;
                            foreach (var tx in journalTaxDetails)
                            {
                                totalcgst = tx.CGST;
                                totalsgst = tx.SGST;
                                totaligst = tx.IGST;
                                parameters.Add("@totalcgst", totalcgst);
                                parameters.Add("@totalsgst", totalsgst);
                                parameters.Add("@totaligst", totaligst);
                                parameters.Add("@auto", tx.AUTO);
                                storedProcedureName = "proc_update_tax_int_tax_tot";
                                await _sqlCon.ExecuteAsync(storedProcedureName, parameters, commandType: CommandType.StoredProcedure);
                            }
                        }

                    }


                    if (DoUpdateItemRate)
                    {
                        if (invRateDetails != null && invRateDetails.Count() > 0)
                        {
                            // These are declared outside the loop, so on a row whose CRDR is
                            // neither D nor C they keep the previous row's values, or zero on the
                            // first row.
                            decimal cgst = 0M, sgst = 0M, igst = 0M,bohtax=0M,totaltax=0M;
                            foreach (var item in invRateDetails)
                            {
                                // Debit bills take the CF columns from the rate row, and credit
                                // bills take the DCF and DF columns.
                                if (data.CRDR == 'D')
                                {
                                    cgst = item.CGSTCF;
                                    sgst = item.SGSTCF;
                                    igst = item.IGSTCF;
                                    bohtax = item.BOHTAXCF;
                                    totaltax = item.TOTALTAXCF;
                                }
                                else if (data.CRDR == 'C')
                                {
                                    cgst = item.CGSTDCF;
                                    sgst = item.SGSTDCF;
                                    igst = item.IGSTDCF;
                                    bohtax = item.BOHTAXDF;
                                    totaltax = item.TOTALTAXDF;
                                }
                                parameters.Add("@cgst", cgst);
                                parameters.Add("@sgst", sgst);
                                parameters.Add("@igst", igst);
                                parameters.Add("@totaltax", totaltax);
                                parameters.Add("@price_id", item.PRICEID);
                                storedProcedureName = "proc_update_price_master_tax";
                                await _sqlCon.ExecuteAsync(storedProcedureName, parameters, commandType: CommandType.StoredProcedure);
                                // BATCHWISE mode updates ITEM_ADDITIONAL_BATCHWISE_TAX by id. OS
                                // debits, SR credits and SO debits with SPLITVOUCHER 6 write the
                                // CGST, SGST and IGST columns, VP debits and VPR credits write the
                                // SUP columns, and any other combination runs nothing.
                                if(conUser.systemsettings.BILLTAXTRACKMODE=="BATCHWISE")
                                {
                                    string itemadditionalbatchwisetaxqry = "";
                                    if (data.CRDR == 'D' && data.BOOKTYPE == "OS")
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE ITEM_ADDITIONAL_BATCHWISE_TAX SET CGST=@cgst,SGST=@sgst,IGST=@igst WHERE ID=@price_id	";
                                    }
                                    else if (data.CRDR == 'C' && data.BOOKTYPE == "SR")
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE ITEM_ADDITIONAL_BATCHWISE_TAX SET CGST=@cgst,SGST=@sgst,IGST=@igst WHERE ID=@price_id	";
                                    }
                                    else if(data.CRDR=='D' && data.BOOKTYPE=="VP")
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE ITEM_ADDITIONAL_BATCHWISE_TAX SET SUPCGST=@cgst,SUPSGST=@sgst,SUPIGST=@igst WHERE ID=@price_id	";
                                    }
                                    else if(data.CRDR=='C' && data.BOOKTYPE=="VPR")
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE ITEM_ADDITIONAL_BATCHWISE_TAX SET SUPCGST=@cgst,SUPSGST=@sgst,SUPIGST=@igst WHERE ID=@price_id	";
                                    }
                                    else if(data.CRDR=='D' && data.BOOKTYPE=="SO" && data.SPLITVOUCHER==6)
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE ITEM_ADDITIONAL_BATCHWISE_TAX SET CGST=@cgst,SGST=@sgst,IGST=@igst WHERE ID=@price_id	";
                                    }
                                    if (!string.IsNullOrEmpty(itemadditionalbatchwisetaxqry))
                                    {
                                        // The query's @cgst, @sgst, @igst and @price_id values are
                                        // the ones added to the parameters above for this row.
                                        await _sqlCon.ExecuteAsync(itemadditionalbatchwisetaxqry, parameters);
                                    }

                                }
                                else if(conUser.systemsettings.BILLTAXTRACKMODE=="BILLWISE")
                                {
                                    // In BILLWISE mode only debit VP and debit VPR choose a
                                    // statement, against PURCHASE_ADDITIONALTAX and
                                    // PURCHASERETURN_ADDITIONALTAX respectively; other
                                    // combinations run nothing.
                                    string itemadditionalbatchwisetaxqry = "";
                                     if (data.CRDR == 'D' && data.BOOKTYPE == "VP")
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE PURCHASE_ADDITIONALTAX SET CGST=@cgst,SGST=@sgst,IGST=@igst WHERE PRICEID=@price_id	";
                                    }
                                    else if (data.CRDR=='D' && data.BOOKTYPE=="VPR")
                                    {
                                        itemadditionalbatchwisetaxqry = "UPDATE PURCHASERETURN_ADDITIONALTAX SET SUPCGST=@cgst,SUPSGST=@sgst,SUPIGST=@igst,SPRICEID=@price_id	";
                                    }   
                                    if (!string.IsNullOrEmpty(itemadditionalbatchwisetaxqry))
                                    {
                                        await _sqlCon.ExecuteAsync(itemadditionalbatchwisetaxqry, parameters);
                                    }
                                }
                               
                            }
                        }
                    }

                    // Either flag runs the same per-line update through
                    // proc_update_tax_trntran_rmd.
                    if (DoUpdateTrnTran || DoUpdateRmdJournal)
                    {
                        if (rmdTaxDetails != null && rmdTaxDetails.Count() > 0)
                        {
                            decimal totalcgst = 0M, totalsgst = 0M, totaligst = 0M;
                            foreach (var rmd in rmdTaxDetails)
                            {
                                // Bill-level amounts are used when any bill percentage is
                                // positive. For example, BCGSTPER 9 with BSGSTPER and BIGSTPER at
                                // 0 still takes all three B amount columns; otherwise the line's
                                // CGST, SGST and IGST are used.
                                if(rmd.BCGSTPER>0 || rmd.BSGSTPER>0 || rmd.BIGSTPER>0)
                                {
                                    totalcgst = rmd.BCGSTAMNT;
                                    totalsgst = rmd.BSGSTAMNT;
                                    totaligst = rmd.BIGSTAMNT;
                                }
                                else 
                                {
                                    totalcgst = rmd.CGST;
                                    totalsgst = rmd.SGST;
                                    totaligst = rmd.IGST;
                                }
                                parameters.Add("@totalcgst", totalcgst);
                                parameters.Add("@totalsgst", totalsgst);
                                parameters.Add("@totaligst", totaligst);
                                parameters.Add("@auto", rmd.AUTO);
                                storedProcedureName = "proc_update_tax_trntran_rmd";
                                await _sqlCon.ExecuteAsync(storedProcedureName, parameters, commandType: CommandType.StoredProcedure);
                            }
                        }
                    }

                    // Closing stock is refreshed before party tax, and both calls get the
                    // accumulated parameter set.
                    if (DoUpdateTrnMain)
                    {
                        await _sqlCon.ExecuteAsync("USP_UPDATE_TRNMAIN_CLOSINGSTOCK", parameters, commandType: CommandType.StoredProcedure);
                        await _sqlCon.ExecuteAsync("USP_UPDATE_TRNMAIN_PARTYTAX", parameters, commandType: CommandType.StoredProcedure);
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are caught and reported rather than rethrown, so callers must check
                // HasError; updates already run on _sqlCon before the failure are not undone here.
                fres.HasError = true;
                fres.Data = ex.Data;
                fres.StackTrace = ex.StackTrace;
                fres.HelpLink = ex.HelpLink;
                fres.ExMessage = ex.Message;
            }
            return fres;

        }
    }
}
