/*
 * Builds the product and ledger lines for reversal and return vouchers from an earlier voucher,
 * the reference bill, and checks them against stock. Every method reads and writes the shared Main
 * header of the voucher being saved, and each query runs on the caller's connection and
 * transaction. The loaders read the reference bill's lines, give them the new voucher's number,
 * company, fiscal year, division and challan, and move each quantity between the out columns
 * (RealQty/AltQty) and the in columns (REALQTY_IN/ALTQTY_IN). allReverseEntryManager does the same
 * move on lines the caller supplies, checks them against the bill and stock, and reloads the
 * bill's ledger rows into Main.TrntranList with debit and credit swapped.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Net stock is the sum of in quantities minus the sum of out quantities for the line's
        /// MCODE, PhiscalID and DIVISION. For example, 50 in and 30 out gives 20, so a request for
        /// 15 returns "ok" with 20 as the result, and a request for 25 returns "error". Failures
        /// come back as an error response rather than an exception.
        /// </summary>
        public FunctionResponse checkStock(TrnProd trnprod,IDbTransaction tran, string TableProd= "RMD_TRNPROD")
        {
            try
            {  
                // The table name is joined into the SQL text, while the item, year and division go
                // in as parameters.
                string stockQuery= "select sum(realqty_in)-sum(realqty) from "+ TableProd + " where mcode=@MCODE  and PhiscalID=@PhiscalID and division =@DIVISION";
                var qty = tran.Connection.ExecuteScalar<decimal>(stockQuery, new { MCODE = trnprod.MCODE, PhiscalID = trnprod.PhiscalID, DIVISION = trnprod.DIVISION }, tran );
                // Equality passes, so a line may use up the whole remaining stock.
                if(qty>=trnprod.Quantity)
                {
                    return new FunctionResponse() { status = "ok", result =qty };
                }
                else
                {
                    return new FunctionResponse() { status = "error", result ="Product "+ trnprod.ITEMDESC+" exceeds the stock quantity "};
                }
                
            }
            catch(Exception ex)
            {
                // Any database or conversion failure becomes an error response carrying the
                // exception message.
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }

        /// <summary>
        /// Turns the supplied lines into reversal lines for the voucher type held in
        /// Main.VoucherType and checks each one against the reference bill in
        /// Main.AdditionalObj.CREFBILL. Purchase returns also go through stock checks. The first
        /// failure stops the whole call with an exception.
        /// </summary>
        public ObservableCollection<TrnProd> allReverseEntryManager(ObservableCollection<TrnProd> rawProductList,IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                // The reference is needed before anything else, because its first two characters
                // pick the product table and it is the key for every lookup below.
                if (string.IsNullOrEmpty(Main.AdditionalObj.CREFBILL)) { throw new Exception("Ref No can not  be null"); }
                string tableProd = "RMD_TRNPROD";
                string trantable = "RMD_TRNTRAN";
                decimal sellqty = 0;
                decimal stockQty = 0;

                // The prod table comes from the voucher type of the reference prefix and replaces
                // the starting value. The ledger table stays RMD_TRNTRAN.
                tableProd =TransactionTableResolver.GetPrimaryProd(GlobalClass.GetVoucherType(Main.AdditionalObj.CREFBILL.Substring(0, 2)),cnUser);
                foreach ( TrnProd prod in rawProductList)
                {
                    // Purchase returns and debit notes send goods back out. The incoming quantity
                    // moves to the out columns, so a line with REALQTY_IN 10 ends as RealQty 10
                    // and REALQTY_IN 0.
                    if (Main.VoucherType==VoucherTypeEnum.PurchaseReturn || Main.VoucherType==VoucherTypeEnum.DebitNote)
                    {
                        prod.RealQty = prod.REALQTY_IN;
                        prod.AltQty = prod.ALTQTY_IN;
                        prod.REALQTY_IN = 0;
                        prod.ALTQTY_IN = 0;
                    }
                    else if(Main.VoucherType == VoucherTypeEnum.SalesReturnAdmin  || Main.VoucherType == VoucherTypeEnum.SalesReturn || Main.VoucherType == VoucherTypeEnum.ReverseDebitNote )
                    {
                        // Sales returns and reverse debit notes bring goods back in, so the out
                        // quantity moves to the in columns.
                        prod.REALQTY_IN = prod.RealQty;
                        prod.ALTQTY_IN = prod.AltQty;
                        prod.RealQty = 0;
                        prod.AltQty = 0;
                    }
                    // Reads the quantity in and the quantity out for this item on the reference
                    // bill.
                    string querySell = "select REALQTY_IN InQty, RealQty OutQty from "+ tableProd + " where VCHRNO = @REFBILL and MCODE = @MCODE";
                    var y = SaveCon.Query<ReverseQty>(querySell, new { REFBILL = Main.AdditionalObj.CREFBILL, MCODE = prod.MCODE },transaction:tran, true);
                    // Only the first row found for the item is used when the bill holds the item
                    // on several lines.
                    ReverseQty rev =  y?.FirstOrDefault();

                    if(rev==null)
                    {
                        throw new Exception("Item is not Found in bill ");
                    }
                    // Total stock of the item in the user's warehouse, division and fiscal year,
                    // summed over all batches.
                    string queryStock = @"select  SUM(ISNULL(stock,0)) from Stocksummary where mcode =@MCODE  and
                                              warehouse=@warehouse and division=@division  and PhiscalID=@PhiscalID
                                              group by mcode  
                                              ";
                    // Only purchase returns are checked against stock, because only they take
                    // goods out of the warehouse here.
                    if (Main.VoucherType == VoucherTypeEnum.PurchaseReturn)
                    {
                         // Zero or negative stock stops the return at once.
                         stockQty = SaveCon.ExecuteScalar<decimal>(queryStock, new { PhiscalID = cnUser.userProfile.PhiscalYearInfo.PhiscalID, warehouse = cnUser.userProfile.userWarehouse, division = cnUser.userProfile.userDivision, MCODE = prod.MCODE },transaction:tran);
                        if (stockQty <= 0)
                        {
                            throw new Exception("Item is out of Stock");
                        }
                        string queryStock1 = @"select  SUM(ISNULL(stock,0)) from Stocksummary where mcode =@MCODE  and batch=@BATCH and
                                              warehouse=@warehouse and division=@division  and PhiscalID=@PhiscalID
                                              group by mcode  
                                              ";
                         // Same sum limited to the line's batch, so a return cannot draw on stock
                         // held in other batches.
                         sellqty = SaveCon.ExecuteScalar<decimal>(queryStock1, new { PhiscalID = cnUser.userProfile.PhiscalYearInfo.PhiscalID, warehouse = cnUser.userProfile.userWarehouse, division = cnUser.userProfile.userDivision, MCODE = prod.MCODE, BATCH = prod.BATCH }, transaction: tran);
                        if (sellqty <= 0)
                        {
                            throw new Exception("Item is out of Stock");
                        }
                    }

                    // The quantity, already moved to RealQty above, must stay within three limits.
                    // With 10 bought, 8 in stock and 5 in the batch, returning 6 passes the first
                    // two checks and fails on the batch.
                    if (Main.VoucherType == VoucherTypeEnum.PurchaseReturn)
                    {
                        if (prod.RealQty > rev.InQty)
                        {
                            throw new Exception("Quantity is greater then Purhcase Stock");
                        }
                        if (prod.RealQty > stockQty)
                        {
                            throw new Exception("Quantity is greater then Stock");
                        }
                        if (prod.RealQty > sellqty)
                        {
                            throw new Exception("Batch Wise Item is out of Stock");
                        }
                    }

                    // Loads the reference bill's ledger rows with debit, credit and foreign
                    // currency amounts summed per group, ordered by serial number, for the year
                    // and division in Main.
                    string sql = @"select VCHRNO,chalanno,division,a_acid,B_ACID, sum(dramnt) DRAMNT, sum(Cramnt) CRAMNT,NARATION,TOACID,NARATION1,CHEQUENO,
                                        CHEQUEDATE,FCURRENCY,SUM(FCURAMOUNT) FCURAMOUNT,COSTCENTER,PHISCALID,MIN(SNO) SNO from " + trantable + @" 
                                    where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID 
									group by vchrno,chalanno,division,a_acid,naration,toacid,naration1,CHEQUENO,CHEQUEDATE,FCURRENCY,COSTCENTER,PHISCALID,SNO,B_ACID 
									order by sno";
                    IEnumerable<TrnTran> tr = SaveCon.Query<TrnTran>(sql, new
                    {
                        VCHRNO = Main.AdditionalObj.CREFBILL,
                        PhiscalID = Main.PhiscalID,
                        DIVISION = Main.DIVISION
                    }, transaction: tran, true);

                    if (tr.Count() < 0)
                    {
                        throw new Exception("Transaction List is not Found");
                    }
                    // This sits inside the product loop, so the list is reloaded from the database
                    // and flipped once on each pass. An empty product list leaves Main.TrntranList
                    // untouched.
                    Main.TrntranList = new ObservableCollection<TrnTran>(tr);
                    foreach (TrnTran i in Main.TrntranList)
                    {
                        // Swaps sides so the new voucher reverses the original entry. A row with
                        // DRAMNT 500 becomes CRAMNT 500 and DRAMNT 0. Rows with both amounts zero
                        // stay as they are.
                        if (i.DRAMNT > 0)
                        {
                            i.CRAMNT = i.DRAMNT;
                            i.DRAMNT = 0;
                        }
                        else if (i.CRAMNT > 0)
                        {
                            i.DRAMNT = i.CRAMNT;
                            i.CRAMNT = 0;
                        }
                    }
                }
                // The same collection that came in is returned, with its items changed in place.
                return rawProductList;
                    
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message, without the
                // original exception type or stack trace.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Builds tax-invoice lines from the lines of the INVPROD/INVMAIN voucher named in
        /// Main.REFBILL, keeping only lines that had an incoming quantity.
        /// </summary>
        public List<TrnProd> getRealProdForFullPerfromaInTI(ObservableCollection<TrnProd> rawProductList, IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try
            {
                // REFBILL is the only key of the query, so an empty value stops the call before
                // any database access.
                if (string.IsNullOrEmpty(Main.REFBILL))
                {
                    throw new Exception("Ref bill can not be null");
                }
                // The join matches lines to their header on voucher, fiscal year and division, but
                // the filter uses only the voucher number. ITEMDESC falls back to the menu item's
                // description when the line has none.
                string sqlString = @"select     A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
                                    A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
									A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
									A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
									A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
									A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
									A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA])[ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
									A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION], 
									A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                    A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.Mcat,B.RATE_A SELLRATEBEFORETAX,A.PrimaryDiscountRate,A.FREEQTY,A.BATCHID,A.PrimarySchemeNo,A.SecondarySchemeNo
									    from INVPROD  
                                    A INNER JOIN MENUITEM B ON A.MCODE = B.MCODE
									    inner join INVMAIN c on a.VCHRNO = c.VCHRNO and A.REALQTY_IN>0
									    and a.PhiscalID = c.PhiscalID and a.DIVISION = c.DIVISION
                                    where c.VCHRNO =@REFBILL ";
                List<TrnProd> prod = SaveCon.Query<TrnProd>(sqlString, new { REFBILL = Main.REFBILL }, transaction: tran, true).ToList();

                if (prod.Count() < 0 || prod == null)
                {
                    throw new Exception("Prod list can not be null");
                }
                // Keeps only lines with a positive in quantity.
                prod = prod.Where(x => x.REALQTY_IN > 0).ToList();
                // Each line takes the new voucher's header values from Main. Its in quantity moves
                // to the out columns, so REALQTY_IN 12 becomes RealQty 12 and REALQTY_IN 0.
                foreach (TrnProd j in prod)
                {
                    j.VCHRNO = Main.VCHRNO;
                    j.COMPANYID = Main.COMPANYID;
                    j.PhiscalID = Main.PhiscalID;
                    j.DIVISION = Main.DIVISION;
                    j.COMPANYID = Main.COMPANYID;
                    j.CHALANNO = Main.CHALANNO;
                    j.VoucherType = VoucherTypeEnum.TaxInvoice;
                    j.RealQty = j.REALQTY_IN;
                    j.AltQty = j.ALTQTY_IN;
                    // The warehouse stays as it was loaded from the source line.
                    j.WAREHOUSE = j.WAREHOUSE;
                    j.REALQTY_IN = 0;
                    j.ALTQTY_IN = 0;
                      
                }
                return  prod;
            }
            catch (Exception ex)
            {
                // A bare throw passes the original exception and stack trace on to the caller.
                throw;
            }
        }


        /// <summary>
        /// Builds credit-note lines that bring back every line of the bill in Main.REFBILL. Out
        /// quantities become in quantities.
        /// </summary>
        public List<TrnProd> getRealProdForFullCreditNote(ObservableCollection<TrnProd> rawProductList, IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try {
                string maintable = "TRNMAIN";
                string producttable = "TRNPROD";
                if (string.IsNullOrEmpty(Main.REFBILL))
                {
                    throw new Exception("Ref bill can not be null");
                }
                // A reference starting with "SI" is read from the ABBMAIN/ABBPROD tables. Any
                // other prefix is read from TRNMAIN/TRNPROD.
                if(Main.REFBILL.Substring(0,2) == "SI")
                {
                    maintable = "ABBMAIN";
                    producttable = "ABBPROD";

                }
                // The table names are placed into the SQL text, and the reference goes in as a
                // parameter. The join also requires the line's warehouse to match the header's
                // MWAREHOUSE.
                string sqlString = $@"select     A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE],A.[BATCHID], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
                                    A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
									A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
									A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
									A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
									A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
									A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA])[ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
									A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION], 
									A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                    A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.Mcat,B.RATE_A SELLRATEBEFORETAX ,A.PrimaryDiscountRate,A.PrimarySchemeNo,A.SecondarySchemeNo,A.HS_Code
									    from {producttable}  
                                    A INNER JOIN MENUITEM B ON A.MCODE = B.MCODE
									    inner join {maintable} c on a.VCHRNO = c.VCHRNO and a.WAREHOUSE = c.MWAREHOUSE
									    and a.PhiscalID = c.PhiscalID and a.DIVISION = c.DIVISION
                                    where c.VCHRNO =@REFBILL ";
                List<TrnProd> prod = SaveCon.Query<TrnProd>(sqlString, new { REFBILL = Main.REFBILL }, transaction: tran, true).ToList();

                if (prod.Count() < 0 || prod == null)
                {
                    throw new Exception("Prod list can not be null");
                }
                // Each line is stamped from Main, except the division, which comes from the user's
                // profile. RealQty 4 becomes REALQTY_IN 4 and RealQty 0.
                foreach (TrnProd j in prod)
                {
                    j.VCHRNO = Main.VCHRNO;
                    j.COMPANYID = Main.COMPANYID;
                    j.PhiscalID = Main.PhiscalID;
                    j.DIVISION = cnUser.userProfile.userDivision;
                    j.COMPANYID = Main.COMPANYID;
                    j.CHALANNO = Main.CHALANNO;
                    j.VoucherType = VoucherTypeEnum.CrediteNote;
                    j.REALQTY_IN = j.RealQty;
                    j.ALTQTY_IN = j.AltQty;
                    // When the sales-return setting equals 1, goods go back to the header
                    // warehouse. Any other value sends them to the user's own warehouse.
                    j.WAREHOUSE = cnUser.systemsettings.ISDMS_ENABLESALESRETURNTYPE==1?Main.MWAREHOUSE:cnUser.userProfile.userWarehouse;
                    j.RealQty = 0;
                    j.AltQty = 0;

                }
                return prod;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds debit-note lines that send back every line of the TRNPROD bill named in CREFBILL.
        /// In quantities become out quantities, and every line uses the header warehouse.
        /// </summary>
        public List<TrnProd> getRealProdForFullReverseCreditNote(ObservableCollection<TrnProd> rawProductList, IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            try {
                // There is no prefix check here, so both tables stay fixed at TRNMAIN/TRNPROD.
                string maintable = "TRNMAIN";
                string producttable = "TRNPROD";
                if (string.IsNullOrEmpty(Main.AdditionalObj.CREFBILL))
                {
                    throw new Exception("Ref bill can not be null");
                }

                string sqlString = $@"select     A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE],A.[BATCHID], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
                                    A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
									A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
									A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
									A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
									A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
									A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA])[ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
									A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION], 
									A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                    A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.Mcat,B.RATE_A SELLRATEBEFORETAX 
									    from {producttable}  
                                    A INNER JOIN MENUITEM B ON A.MCODE = B.MCODE
									    inner join {maintable} c on a.VCHRNO = c.VCHRNO and a.WAREHOUSE = c.MWAREHOUSE
									    and a.PhiscalID = c.PhiscalID and a.DIVISION = c.DIVISION
                                    where c.VCHRNO =@CREFBILL ";
                // Unlike the other loaders, this one keys on the CREFBILL reference. The check
                // above requires that this reference exists.
                List<TrnProd> prod = SaveCon.Query<TrnProd>(sqlString, new { CREFBILL = Main.AdditionalObj.CREFBILL }, transaction: tran, true).ToList();

                if (prod.Count() < 0 || prod == null)
                {
                    throw new Exception("Prod list can not be null");
                }
                // The division comes from the user's profile. REALQTY_IN 7 becomes RealQty 7 and
                // REALQTY_IN 0.
                foreach (TrnProd j in prod)
                {
                    j.VCHRNO = Main.VCHRNO;
                    j.COMPANYID = Main.COMPANYID;
                    j.PhiscalID = Main.PhiscalID;
                    j.DIVISION = cnUser.userProfile.userDivision;
                    j.COMPANYID = Main.COMPANYID;
                    j.CHALANNO = Main.CHALANNO;
                    j.VoucherType = VoucherTypeEnum.DebitNote;
                    j.RealQty = j.REALQTY_IN;
                    j.AltQty = j.ALTQTY_IN;
                    j.REALQTY_IN = 0;
                    j.ALTQTY_IN = 0;
                    // Every line goes to the header warehouse, whatever warehouse it had on the
                    // source bill.
                    j.WAREHOUSE = Main.MWAREHOUSE;

                }
                return prod;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
          

        /// <summary>
        /// Copies each summary line's guid onto every product line with the same MCODE. If several
        /// summary lines share an MCODE, the last one wins. A null or empty summary list returns
        /// the product list unchanged. The list is changed in place and the same instance is
        /// returned.
        /// </summary>
        public ObservableCollection<TrnProd> AssignSummaryGuidtoProdList(ObservableCollection<TrnProd> prodList, ObservableCollection<TrnProd> summaryList)
        {
            if (summaryList?.Count > 0)
            {
                foreach (TrnProd i in summaryList)
                {
                    foreach (TrnProd j in prodList)
                    {
                        if (j.MCODE == i.MCODE)
                        {
                            j.guid = i.guid;
                        }

                    }
                }
                return prodList;
            }
            return prodList;
        }




            /// <summary>
            /// Builds tax-invoice lines from the TRNPROD rows of the bill in CREFBILL. Issued
            /// quantities are copied into the in column, and the out column is cleared.
            /// </summary>
            public List<TrnProd> getProdListForRerseTaxinvoice(ObservableCollection<TrnProd> rawProductList, IDbConnection SaveCon, IDbTransaction tran, ConnectingUser cnUser)
        {
            // The query reads TRNPROD by voucher number alone, with no fiscal year or division
            // filter.
            try
            {
                if (string.IsNullOrEmpty(Main.AdditionalObj.CREFBILL))
                {
                    throw new Exception("Ref bill can not be null");
                }
                string sqlString = @"select A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
                                    A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
									A.[ALTQTY_IN], A.[WAREHOUSE],A.[BATCHID], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
									A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
									A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
									A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
									A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA])[ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
									A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION], 
									A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                  A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.DESCA DESCRIPTION, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX,A.FREEQTY from TRNPROD
                                   A INNER JOIN MENUITEM B ON A.MCODE = B.MCODE
                                   where VCHRNO =@CREFBILL ";
                // Also reads menu description, type and menu code, along with FREEQTY, which
                // decides the warehouse below.
                List<TrnProd> prod = SaveCon.Query<TrnProd>(sqlString, new { CREFBILL = Main.AdditionalObj.CREFBILL }, transaction: tran, true).ToList();

                if (prod.Count() < 0 || prod == null)
                {
                    throw new Exception("Prod list can not be null");
                }
                foreach (TrnProd j in prod)
                {
                    // Header values come from Main, and the division comes from the user's
                    // profile.
                    j.VCHRNO = Main.VCHRNO;
                    j.COMPANYID = Main.COMPANYID;
                    j.PhiscalID = Main.PhiscalID;
                    j.DIVISION = cnUser.userProfile.userDivision;
                    j.COMPANYID = Main.COMPANYID;
                    j.CHALANNO = Main.CHALANNO;
                    j.VoucherType = VoucherTypeEnum.TaxInvoice;
                    j.REALQTY_IN = j.RealQty;
                    j.ALTQTY_IN = j.AltQty;
                    j.RealQty = 0;
                    j.AltQty = 0;
                    // Lines with a positive free quantity go to the warehouse named "Free
                    // Warehouse". All other lines go to the user's warehouse, so FREEQTY 2 selects
                    // the free warehouse and FREEQTY 0 does not.
                    j.WAREHOUSE = j.FREEQTY>0?"Free Warehouse": cnUser.userProfile.userWarehouse;
                   
                }
                return prod;
            }
            catch (Exception ex)
            {
                // The original exception is rethrown unchanged.
                throw;
            }
        }


    }
}
