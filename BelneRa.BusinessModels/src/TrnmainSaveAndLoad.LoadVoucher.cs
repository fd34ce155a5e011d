/*
 * Loads one voucher by number, division and fiscal id into a TrnMainBaseModel, with its item lines
 * and ledger rows, for the order table or any other main table. A single Dapper QueryMultiple
 * batch returns three result sets: header, item lines and grouped ledger rows. They are read back
 * in that same order. Later queries on the same connection fill in currency, account names, party
 * opening details, additional info and per-line extras, depending on the voucher type and the
 * VCHRNO prefix. Any exception is passed to the error handler and the method returns null.
 */
using BelneRa.Core;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

using System.Data.Common;

using System.Collections.ObjectModel;
using BelneRa.Helper;
using Dapper;
using Newtonsoft.Json;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Empty key arguments fall back to the current Main voucher. The table arguments are
        /// concatenated into the SQL text, not bound as parameters. BARCODE narrows the lines to
        /// one batch (non-order tables only). REFBILL selects the line column set and join.
        /// WAREHOUSE is used only for SO vouchers when lines are split by stock.
        /// </summary>
        public TrnMainBaseModel LoadVoucher(string Vno = "", string Div = "", string fiscalid = "", string TableMain = "RMD_TRNMAIN", string TableProd = "RMD_TRNPROD", string TableProdSummary = "TRNPROD_SUMMARY", string TableTran = "RMD_TRNTRAN", string BARCODE = "", string REFBILL = "", string WAREHOUSE = "")
        {
            // Each of the three keys defaults on its own, so a caller can pass only Div and still
            // reuse Main's voucher number and fiscal id.
            if (string.IsNullOrEmpty(Vno)) { Vno = Main.VCHRNO; }
            if (string.IsNullOrEmpty(Div)) { Div = Main.DIVISION; }
            if (string.IsNullOrEmpty(fiscalid)) { fiscalid = Main.PhiscalID; }
            // Receives the out message from the stock split for SO vouchers; it stays empty for
            // all other vouchers.
            string QUANTITYFROMRESERVEDSTOCK = "";
            // The using statement wraps the try, so the connection is disposed on both the return
            // paths and the catch path.
            using (DbConnection con = new SqlConnection(ConnStr))
            try
            {
                con.Open();
                string par_main = "", par_currency = "", par_prod = "", wh_filter = "";
                string qry = "", COL_MASTER = "", outputStatusColumn = "", outerJoinCFWarehouse = "";
                // Order vouchers get their own header, line and ledger SQL; every other main table
                // shares the generic branch below.
                if (TableMain == "RMD_ORDERMAIN")
                {
                    string fieldsSalesManRoute = ",M.SALESMAN,M.ROUTENAME";
                    string routeJoinSalesMan = "";
                    // With this setting on, salesman and route names come from the SALESMAN and
                    // ROUTE_MASTER joins instead of the columns stored on the order header.
                    if (conUser.systemsettings.IsCalnevioDMS == 1)
                    {
                        fieldsSalesManRoute = ",S.NAME SALESMAN,RM.RouteName ROUTENAME";
                        routeJoinSalesMan = @"LEFT JOIN ROUTE_MASTER RM ON M.RouteCode = RM.RouteCode
									LEFT JOIN SALESMAN S ON S.SALESMANID = M.SALESMANID AND S.COMPANYID = M.COMPANYID";
                    }
                    // WEIGHT is the item's gross weight times quantity times conversion factor,
                    // with a missing factor taken as 1. For example, GWEIGHT 0.5, QUANTITY 4 and
                    // CONFACTOR 12 give 24. NETAMOUNT is AMOUNT plus VAT minus INDDISCOUNT.
                    COL_MASTER = @"A.[VCHRNO],C.UPC, A.[DIVISION], A.[MCODE], A.[UNIT], A.[Quantity],ISNULL(A.ALTERNATEQUANTIY,QUANTITY) ALTERNATEQUANTIY, A.[RealQty], A.[AltQty], A.ALTRATE as RATE, A.[AMOUNT], A.[REALRATE], A.[REALQTY_IN],A.ALTCONFACTOR, B.DESCA ItemDesc, B.MENUCODE,A.ISVAT,A.INVRATE,A.INDDISCOUNT,A.INDDISCOUNTRATE,
									A.[ALTQTY_IN],  A.[ALTUNIT],A.[DISCOUNT], A.ALTRATE2  [ALTRATE], A.[EXRATE], A.[SNO],  A.[BC], A.[PhiscalID], A.[STAMP], A.[REMARKS],B.DESCA,A.ALTRATE2,ISNULL(A.CONFACTOR,1) CONFACTOR,A.GSTRATE,A.MRP,A.VAT,B.VAT ISVAT, cast(B.GWEIGHT as float)*A.QUANTITY*ISNULL(A.CONFACTOR,1) [WEIGHT],
                                    A.AMOUNT+A.VAT-A.INDDISCOUNT NETAMOUNT, B.REQEXPDATE,B.RATE_A SELLRATEBEFORETAX,B.RATE_A W_SELLRATEBEFORETAX,   B.PRATE_A PREV_PRATE, B.BASEUNIT,A.RMKS REMARKS,B.HASECSCHARGE, B.ECSRATE,C.UPC,B.HSNCode HS_Code";
                    // The currency query is not part of the batch; it runs on its own once the
                    // batch has been read.
                    par_currency = "SELECT VCHRNO,DIVISION,PhiscalID,FCurrency,FCurrencyRate from FCurrency  where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;";
                    // The three statements must stay in header, lines, ledger order to match the
                    // three Read calls. Lines flagged ADDTIONALROW are skipped. Ledger rows are
                    // summed per account and narration, but SNO is part of the grouping here, so
                    // rows with different SNO stay separate.
                    qry = $@"SELECT M.VCHRNO,M.DIVISION,M.CHALANNO,M.TRNDATE,M.BSDATE,M.TRNTIME,M.TOTAMNT,M.DCAMNT,M.DCRATE,M.VATAMNT,M.NETAMNT,M.ADVANCE,M.TRNMODE,M.TRNUSER,M.DELIVERYDATE,M.DELIVERYTIME,M.CNDN_MODE,M.MWAREHOUSE,M.DCRATE,M.FLATDCAMNT,
                                    M.INDDIS,M.TRNAC,M.REMARKS,M.POST,M.POSTUSER,M.FPOSTUSER,M.EditUser,M.EDITED,M.Edate,M.PhiscalID,M.STAMP,M.REFBILL,LEFT(M.VCHRNO, 2) VoucherAbbName,A.CRPERIOD CREDITDAYS,M.INVOICETYPE,A.ACNAME BILLTO,A.ADDRESS BILLTOADD,M.BILLTOTEL,M.STATUS,M.ORDEXPDATE,M.ORDEXPMITI,M.DELIVERYMITI,M.TRN_DATE,M.BS_DATE,M.SALESMANID,M.REFORDBILL,M.COSTCENTER,M.ROUTECODE ROUTE,A.CUS_Remote_Discount {fieldsSalesManRoute}
                                     FROM RMD_ORDERMAIN M
                                    LEFT JOIN RMD_ACLIST A ON M.TRNAC = A.ACID {routeJoinSalesMan}  where M.VCHRNO=@VCHRNO AND M.DIVISION = @DIVISION AND M.PHISCALID = @PHISCALID;
									{Environment.NewLine}Select {COL_MASTER} from {TableProd} A INNER JOIN MENUITEM B ON A.MCODE=B.MCODE LEFT JOIN MULTIALTUNIT C ON A.MCODE=C.MCODE 
									where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0;
									{Environment.NewLine}SELECT * FROM (select VCHRNO,chalanno,division,a_acid,sum(dramnt) DRAMNT, sum(Cramnt) CRAMNT,NARATION,TOACID,NARATION1,CHEQUENO,CHEQUEDATE,FCURRENCY,SUM(FCURAMOUNT) FCURAMOUNT,COSTCENTER,PHISCALID,SNO from {TableTran} 
									where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID 
									group by vchrno,chalanno,division,a_acid,naration,toacid,naration1,CHEQUENO,CHEQUEDATE,FCURRENCY,COSTCENTER,PHISCALID,SNO) A
									order by sno;";
                }

                else
                {
                    // Header columns for non-order tables. VoucherType is aliased to
                    // VoucherAbbName, which later drives the VoucherType lookup. INVOICETYPE is
                    // aliased to CHALANNOPREFIX.
                    string COL_SALE_MASTER = "VCHRNO,DIVISION,CHALANNO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,ADVANCE,TRNMODE,BILLTO,BILLTOADD,TRNUSER,VATBILL,DELIVERYDATE,DELIVERYTIME,ORDERS,REFORDBILL,INDDIS,CREBATE,CREDIT,DUEDATE,TRNAC,PARAC,PARTRNAMNT,RETTO,REFBILL,CHEQUENO,CHEQUEDATE,REMARKS,POST,POSTUSER,FPOSTUSER,TERMINAL,SHIFT,EXPORT,CHOLDER,CARDNO,EditUser,MEMBERNO,MEMBERNAME,EDITED,TAXABLE,NONTAXABLE,VMODE,BILLTOTEL,BILLTOMOB,TRN_DATE,BS_DATE,STAX,TOTALCASH,TOTALCREDIT,TOTALCREDITCARD,TOTALGIFTVOUCHER,TENDER,CHANGE,CardTranID,ReturnVchrID,TranID,VoucherStatus,VoucherType as VoucherAbbName,PRESCRIBEBY,DISPENSEBY,RECEIVEBY,Edate,STATUS,CONFIRMEDBY,CONFIRMEDTIME,PhiscalID,STAMP,ROUNDOFF,Customer_Count,DBUSER,HOSTID,VNUM,TOTALREBATE,DISVALUE,STAXVALUE,TOTALFLATDISCOUNT,TOTALINDDISCOUNT,TOTALLOYALTY,TOTALPROMOTION,NETWITHOUTROUNDOFF,COSTCENTER,guid,JOBNO,MWAREHOUSE,POSTID,BRANCH,COMPANYID,INVOICETYPE as CHALANNOPREFIX,CNDN_MODE,FLATDCAMNT,VATBILL,SALESMAN,SalesManID,ROUTECODE ROUTE,ROUTENAME,SETTLEMENTMODE,TOTALLIQUIDATIONDISCOUNT";
                    // The DNFROMNOTIFICATION marker is excluded here, so it always gets the
                    // default column set; it is handled separately further down.
                    if (!string.IsNullOrEmpty(REFBILL) && REFBILL != "DNFROMNOTIFICATION")
                    {
                        // Only the first two characters of REFBILL decide which column set is
                        // used.
                        if (REFBILL.Substring(0, 2) == "DN" || REFBILL.Substring(0, 2) == "DD")
                        {
                            // For DN and DD references, the quantity columns (Quantity,
                            // BASEQUANTITY, REALQTY_IN, ALTQTY_IN) all come from the summary row's
                            // REALQTY_IN. BATCH comes from its BARCODE. Most other line columns
                            // come from the PURPROD row TR, which only exists through the join
                            // built further down.
                            COL_MASTER = $@"	TR.[VCHRNO], TR.[CHALANNO], TR.[DIVISION], TR.[MCODE], TR.[UNIT],A.REALQTY_IN [Quantity], TR.[RealQty], TR.[AltQty],A.REALQTY_IN [BASEQUANTITY],A.[ALTERNATEQUANTIY], 
										TR.[RATE], TR.[AMOUNT], TR.[DISCOUNT], TR.[VAT], TR.[REALRATE], TR.[EXPORT], TR.[IDIS], TR.[OPQTY],A.REALQTY_IN  [REALQTY_IN],A.[guid], 
										A.REALQTY_IN [ALTQTY_IN], TR.[WAREHOUSE], TR.[REFBILLQTY], TR.[SPRICE], TR.[EXPDATE], TR.[REFOPBILL], TR.[ALTUNIT], TR.[TRNAC], 
										TR.[PRATE], TR.[VRATE], TR.[ALTRATE], TR.[VPRATE], TR.[VSRATE], TR.[TAXABLE], TR.[NONTAXABLE], TR.[INVRATE], TR.[EXRATE], 
										TR.[NCRATE], TR.[CRATE], TR.[SNO], TR.[CUSTOM], TR.[WEIGHT], TR.[DRATE], TR.[CARTON], TR.[INVOICENO], TR.[ISSUENO], TR.[BC], 
										TR.[GENERIC], A.BARCODE [BATCH], TR.[MFGDATE], TR.[MANUFACTURER], TR.[SERVICETAX], TR.[BCODEID],  TR.[SALESMANID], 
										TR.[PhiscalID], TR.[STAMP], ISNULL(TR.[ITEMDESC], B.[DESCA]) [ITEMDESC], TR.[DNID], TR.[PROMOTION], TR.[LOYALTY], 
										TR.[INDDISCOUNT], TR.[FLATDISCOUNT], TR.[NETAMOUNT], TR.[ADDTIONALROW], TR.[COSTCENTER], TR.[ISVAT], TR.[PRODCONDITION], 
										TR.[PRODMODE], TR.[ITEMTYPE], TR.[RECEIVEDTYPE], TR.[REMARKS],TR.ISSERVICECHARGE,TR.SCHEMESAPPLIED,TR.PrimaryDiscount,TR.SecondaryDiscount,TR.LiquiditionDiscount,
                                      TR.GSTRATE,TR.INDDISCOUNTRATE,TR.COMPANYID,TR.MRP,B.DESCA DESCRIPTION, B.Ptype ,B.MENUCODE,B.Mcat";
                        }
                        else
                        {
                            // Other references read every line column from the summary table. This
                            // list omits BATCHID, UPC, FREEQTY and the scheme columns that the
                            // default list includes.
                            COL_MASTER = $@"A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
										A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
										A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
										A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
										A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
										A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
										A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA]) [ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
										A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION],A.isApproved, 
										A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                      A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,B.DESCA  DESCRIPTION,B.PRATE_A PREV_PRATE,  B.HASVARIANT, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX";
                        }

                    }
                    else
                    {
                        // The default list also exposes PRODMODE a second time as ADJUSTBATCH, and
                        // M2.UPC from the MULTIALTUNIT join.
                        COL_MASTER = $@"A.BATCHID,A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
										A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
										A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
										A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
										A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
										A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
										A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA]) [ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
										A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION],A.isApproved, 
										A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                      A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,M2.UPC,B.DESCA  DESCRIPTION,B.PRATE_A PREV_PRATE,  B.HASVARIANT, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX, B.HASECSCHARGE, B.ECSRATE, A.[PRODMODE] AS ADJUSTBATCH,A.FREEQTY,A.PrimaryDiscountRate,A.PrimarySchemeNo,A.SecondarySchemeNo,B.HSNCode HS_Code";
                    }
                    // Same currency lookup as the order branch, keyed on the voucher, division and
                    // fiscal id.
                    par_currency = "SELECT VCHRNO,DIVISION,PhiscalID,FCurrency,FCurrencyRate from FCurrency  where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;";
                    // A barcode takes priority over REFBILL when building the filter. It limits
                    // lines to that BATCH, and this filter has no ORDER BY.
                    if (!string.IsNullOrEmpty(BARCODE))
                    {
                        wh_filter = "where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and BATCH=@BATCH and isnull(ADDTIONALROW,0)=0; ";
                    }
                    else if (!string.IsNullOrEmpty(REFBILL) && REFBILL != "DNFROMNOTIFICATION")
                    {
                        // DN and DD references add the join to PURPROD whose TR columns they
                        // select.
                        if (REFBILL.Substring(0, 2) == "DN" || REFBILL.Substring(0, 2) == "DD")
                        {
                            // Matches PURPROD rows on item code and voucher number only, so each
                            // line pairs with every PURPROD row of that item on the voucher.
                            wh_filter = @"inner join PURPROD TR on
					            TR.MCODE = A.MCODE and TR.VCHRNO = A.VCHRNO 
                                where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0; ";
                        }
                        else
                        {
                            // Same filter as the default case but without its ORDER BY.
                            wh_filter = "where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0; ";
                        }
                    }
                    else
                    {
                        // Lines come back sorted by item, and within one item by ascending
                        // FREEQTY.
                        wh_filter = "where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0 ORDER BY A.MCODE,A.FREEQTY ASC; ";
                    }
                    // In this branch the line statement reads TableProdSummary, not TableProd. The
                    // ledger statement takes MIN(SNO) per group instead of grouping by SNO, so
                    // rows that differ only in SNO merge into one.
                    qry = "Select " + COL_SALE_MASTER + " from " + TableMain + " A  where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;"
                      + Environment.NewLine + "Select " + COL_MASTER + " from " + TableProdSummary + " A INNER JOIN MENUITEM B ON A.MCODE=B.MCODE left join PTYPE p on b.PTYPE = p.PTYPEID  left join MULTIALTUNIT M2 on A.MCODE = M2.MCODE " + wh_filter
                    + Environment.NewLine + "SELECT * FROM (select VCHRNO,chalanno,division,a_acid,sum(dramnt) DRAMNT, sum(Cramnt) CRAMNT,NARATION,TOACID,NARATION1,CHEQUENO,CHEQUEDATE,FCURRENCY,SUM(FCURAMOUNT) FCURAMOUNT,COSTCENTER,PHISCALID,MIN(SNO) SNO from " + TableTran + " " +
                      @"where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID 
					group by vchrno,chalanno,division,a_acid,naration,toacid,naration1,CHEQUENO,CHEQUEDATE,FCURRENCY,COSTCENTER,PHISCALID) A
					order by sno;";
                }


                // BATCH is always bound; the SQL only references it when the barcode filter was
                // chosen.
                var resultset = con.QueryMultiple(qry, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid, BATCH = BARCODE });
                // SingleOrDefault throws if the header statement returns more than one row; that
                // exception lands in the catch and the method returns null.
                TrnMainBaseModel Mn = resultset.Read<TrnMainBaseModel>(true).SingleOrDefault();


                // The grids must be read in statement order; the ledger grid can only be read
                // after this one.
                List<TrnProd> ProdList = resultset.Read<TrnProd>(true).ToList();


                //Re arrange the product as per warehouse because stock may be distributed in different warehouses
                if (Mn.VCHRNO.Substring(0, 2) == "SO")
                {
                    // The split can change the list of lines; a non-empty out message is attached
                    // to the header as STOCKMESSAGE.
                    ProdList = GetQuantitySplitStockWise_Refactor(ProdList, WAREHOUSE, out QUANTITYFROMRESERVEDSTOCK);
                    if (!string.IsNullOrEmpty(QUANTITYFROMRESERVEDSTOCK))
                    {
                        Mn.STOCKMESSAGE = QUANTITYFROMRESERVEDSTOCK;
                    }

                }

                // Third grid: the grouped ledger rows, ordered by SNO.
                List<TrnTran> TrnList = resultset.Read<TrnTran>(true).ToList();
                // If there is no FCurrency row, fs is null and the header keeps the EXRATE from
                // its own columns.
                TFCurrency fs = con.Query<TFCurrency>(par_currency, new { VCHRNO = Vno , DIVISION=Div , PHISCALID= fiscalid}, null,true).FirstOrDefault();

                // VoucherPrefix is always the first two characters of VCHRNO, whatever
                // VoucherAbbName holds.
                if (Mn != null) { Mn.VoucherType = GlobalClass.GetVoucherType(Mn.VoucherAbbName); Mn.VoucherPrefix = Mn.VCHRNO.Substring(0, 2); }
                else { return null; }
                // A currency row overrides the header's exchange rate with FCurrencyRate.
                if (fs != null) { Mn.FCurrency = fs.FCurrency; Mn.EXRATE = fs.FCurrencyRate; }


                if (Mn != null && ProdList != null)
                {
                    // Lines get the header's voucher type before they are wrapped in a collection.
                    // The handler is attached after construction, so the initial items raise no
                    // CollectionChanged event.
                    ProdList.ForEach(x => x.VoucherType = Mn.VoucherType);
                    Mn.ProdList = new ObservableCollection<TrnProd>(ProdList);
                    Mn.ProdList.CollectionChanged += Mn.TrnProdList_CollectionChanged;
                }

                if (Mn != null && TrnList != null)
                {
                    TrnList.ForEach(x => x.VoucherType = Mn.VoucherType);
                    // Payment and credit note vouchers keep only debit rows; receipt and debit
                    // note vouchers keep only credit rows. For example, a cash payment with a
                    // party debit of 500 and a cash credit of 500 keeps only the debit row.
                    if (Mn.VoucherType == VoucherTypeEnum._CASH_PAYMENT || Mn.VoucherType == VoucherTypeEnum._CREDIT_NOTE)
                    {
                        Mn.TrntranList = new ObservableCollection<TrnTran>(TrnList.Where(a => a.DRAMNT != 0));
                    }
                    else if (Mn.VoucherType == VoucherTypeEnum._CASH_RECEIPT || Mn.VoucherType == VoucherTypeEnum._DEBIT_NOTE)
                    {
                        Mn.TrntranList = new ObservableCollection<TrnTran>(TrnList.Where(a => a.CRAMNT != 0));
                    }
                    else
                    {
                        Mn.TrntranList = new ObservableCollection<TrnTran>(TrnList);
                    }

                    // Later adds and removes on the ledger rows are routed to the header's
                    // handler.
                    Mn.TrntranList.CollectionChanged += Mn.TrnTranList_CollectionChanged;
                }


                // All accounts are fetched once and matched in memory, for both the ledger rows
                // and the header party.
                var acs = con.Query<TAcList>("SELECT RMD_ACLIST.ACNAME,RMD_ACLIST.ACID,RMD_ACLIST.PRICELEVEL,state_master.STATENAME FROM [dbo].[RMD_ACLIST] left join state_master on RMD_ACLIST.state = state_master.StateCode", param: null, transaction: null, buffered: true);
                if (Mn != null)
                {
                    int ind = 0;
                    // Each ledger row costs one PARTYOPENING_DETAIL query keyed on the voucher and
                    // that row's A_ACID. ind tracks the element being iterated, so AccountItem
                    // lands on the same row as tran.
                    foreach (var tran in Mn.TrntranList)
                    {
                        var PartyYearDetail = con.Query<PartyOpeningDetails>("SELECT REFVNO as VOUCHERNO,* from PARTYOPENING_DETAIL where VCHRNO=@VCHRNO and acid=@A_ACID ", new { VCHRNO = Mn.VCHRNO, A_ACID = tran.A_ACID }).ToList();
                        Mn.TrntranList[ind++].AccountItem = acs.FirstOrDefault(x => x.ACID == tran.A_ACID);

                        tran.PartyDetails = new ObservableCollection<PartyOpeningDetails>(PartyYearDetail);
                    }

                    // Opening balance vouchers drop rows posted to the configured balancing
                    // account, so only the real opening entries remain.
                    if (Mn.VoucherType == VoucherTypeEnum._OPENINGBALANCE || Mn.VoucherType == VoucherTypeEnum._OPENINGBALANCE_YEARDETAIL)
                    {
                        Mn.TrntranList = new ObservableCollection<TrnTran>(Mn.TrntranList.Where(x => x.A_ACID != conUser.systemsettings.AccountForBalancingOpeningBalance).ToList());

                    }

                    // The header party's name and its PRICELEVEL (as PARTY_ORG_TYPE) are taken
                    // from the account list; an unknown TRNAC leaves both unset.
                    var acitem = acs.FirstOrDefault(x => x.ACID == Mn.TRNAC);
                    if (acitem != null) { Mn.TRNACName = acitem.ACNAME; Mn.PARTY_ORG_TYPE = acitem.PRICELEVEL; }

                    string OpeingApprovedColumn = string.Empty;
                    string OpeingApprovedTable = string.Empty;
                    // Opening vouchers under this setting also read the approval status from
                    // OPMAIN_APPROVAL as isOpeningApproved.
                    if(conUser.systemsettings.IsNordeTorDMS==1 && Mn.VoucherType== VoucherTypeEnum._OPENING)
                    {
                        OpeingApprovedColumn = " ,o.STATUS isOpeningApproved";
                        OpeingApprovedTable = " left join OPMAIN_APPROVAL o ON A.VCHRNO = o.VCHRNO ";
                    }    
                    // TOP (1) keeps one additional-info row even if several share the voucher
                    // number. SHIPNAMEVIEW resolves the ship-to account id to its name.
                    var sql = $"select TOP (1) A.*,R.ACNAME AS SHIPNAMEVIEW {OpeingApprovedColumn} from RMD_TRNMAIN_ADDITIONALINFO A LEFT JOIN RMD_ACLIST R ON A.SHIPNAME=R.ACID {OpeingApprovedTable} where A.VCHRNO =@VCHRNO ";
                    Mn.AdditionalObj = con.QueryFirstOrDefault<TrnMain_AdditionalInfo>(sql, new { VCHRNO = Mn.VCHRNO });
                }
                // For SO vouchers, AdditionalObj is replaced by an object holding only the
                // customer's remote discount as TOTDiscountPercentage, discarding the row loaded
                // just above.
                if (Mn.VCHRNO.Substring(0, 2) == "SO")
                {
                    var sql = "select CUS_Remote_Discount [TOTDiscountPercentage] from rmd_Aclist where ACID =@ACID ";
                    Mn.AdditionalObj = con.QueryFirstOrDefault<TrnMain_AdditionalInfo>(sql, new { ACID = Mn.TRNAC });
                }

                // Goods-receipt approvals carry their additional costs as stored JSON text, read
                // through an untyped Dapper row.
                if (Mn.VoucherType == VoucherTypeEnum._GRAPPROVAL)
                {
                    var sql = "SELECT JSONADDITIONALCOST,PIVCHRNO  FROM ADDITIONALCOST_JSON WHERE VCHRNO=@VCHRNO ";
                    // The lookup is for the voucher being loaded (Mn), not the one on Main.
                    var json = con.Query(sql, new { VCHRNO = Mn.VCHRNO }, null, true).FirstOrDefault();
                    if (json != null)
                        Mn.AdditionalCostJson = json.JSONADDITIONALCOST;
                }
                // A transfer-in opened from a notification is shown against the DN Warehouse label
                // on the header; each line gets the same label in the loop below.
                if (Mn.VoucherType == VoucherTypeEnum._TRANSFERIN && REFBILL == "DNFROMNOTIFICATION")
                {
                    Mn.MWAREHOUSE = "DN Warehouse";
                }

                // Every line may trigger up to four extra queries: nature type, serial details,
                // production parent and variant detail.
                foreach (var item in Mn.ProdList)
                {
                    // The product is a stub carrying only MCODE.
                    item.Product = new Product { MCODE = item.MCODE };
                    // Purchase-side vouchers show the selling price in ALTRATE2; sales-side
                    // vouchers show the purchase rate in the same field.
                    if (Mn.VoucherType == VoucherTypeEnum._PURCHASE || Mn.VoucherType == VoucherTypeEnum._DEBIT_NOTE)
                    {
                        item.ALTRATE2 = item.SPRICE;
                    }
                    else if (Mn.VoucherType == VoucherTypeEnum._SALES || Mn.VoucherType == VoucherTypeEnum._CREDIT_NOTE)
                    {
                        item.ALTRATE2 = item.PRATE;

                        // Grosses the individual discount up by the line's GST rate to give the
                        // discount including VAT.
                        item.INDIVIDUALDISCOUNT_WITHVAT = item.INDDISCOUNT * (1 + item.GSTRATE / 100);

                    }
                    // Only PTYPE 6 or 0 looks up NATURETYPE; if no ptype row exists, ExecuteScalar
                    // yields 0.
                    if (item.PTYPE == 6 || item.PTYPE == 0)
                    {
                        var qry1 = "select NATURETYPE from ptype where PTYPEID =@PTYPEID";
                        int NATURETYPE = con.ExecuteScalar<int>(qry1, new { PTYPEID = item.PTYPE });
                        item.NATURETYPE = NATURETYPE;
                        // Nature type 1 loads one ProductDetail per serial-tracked unit. Each has
                        // Quantity 1, with colour, size and the two identifiers from
                        // BARCODE_DETAIL, matched to this line by guid and barcode.
                        if (item.NATURETYPE == 1)
                        {
                            string sqlproductdetail = $@"select s.VCHRNO,s.BC,s.MCODE, s.guid,BD.COLOR,1 Quantity,BD.SIZE Volume,BD.BARCODE IEMI1,BD.VEHICLECHASISNO IEMI2  from (
                                                        select ts.VCHRNO,ts.guid,tp.BC,tp.MCODE from {TableProdSummary} ts
                                                        inner join {TableProd} tp on tp.VCHRNO = ts.VCHRNO and tp.MCODE = ts.MCODE and tp.guid = ts.guid
                                                        where ts.VCHRNO =@VCHRNO and tp.guid = @guid and tp.MCODE = @MCODE
                                                         ) s inner join BARCODE_DETAIL BD on s.MCODE = BD.MCODE and s.BC = BD.BARCODE
                                                        ";
                            var res = con.Query<ProductDetail>(sqlproductdetail, new { VCHRNO = Mn.VCHRNO, MCODE = item.MCODE, guid = item.guid }, null, true);
                            if (res != null)
                            {
                                item.ProductDetails = res.ToList();
                            }
                        }
                    }
                    // A stock settlement whose BILLTOADD equals the company INITIAL has its real
                    // and alternate quantities zeroed on every line.
                    if (Mn.BILLTOADD == conUser.userProfile.CompanyInfo.INITIAL && Mn.VoucherType == VoucherTypeEnum._STOCK_SETTLEMENT)
                    {
                        item.RealQty = 0;
                        item.AltQty = 0;
                    }
                    // Production lines take the parent item's description, unit, quantity and code
                    // from the first matching RMD_TRNPROD_STATUS row.
                    if (Mn.VoucherType == VoucherTypeEnum._PRODUCTION)
                    {
                        var qry2 = "select PDESCA,PUNIT,ROUTQTY,PMCODE from RMD_TRNPROD_STATUS where MCODE =@MCODE and guid=@guid and VCHRNO=@VCHRNO";
                        var a = con.Query<PraentsDesc>(qry2, new { MCODE = item.MCODE, VCHRNO = item.VCHRNO, guid = item.guid }, null, true).FirstOrDefault();
                        if (a != null)
                        {
                            item.PDESCA = a.PDESCA;
                            item.PUNIT = a.PUNIT;
                            item.ROUTQTY = a.ROUTQTY;
                            item.PMCODE = a.PMCODE;
                        }
                    }
                    if (Mn.VoucherType == VoucherTypeEnum._TRANSFERIN && REFBILL == "DNFROMNOTIFICATION")
                    {
                        item.WAREHOUSE = "DN Warehouse";
                    }

                    // The variant JSON becomes an untyped object from JsonConvert; a missing or
                    // empty value leaves VARIANTLIST as an empty string instead.
                    if (item.HASVARIANT == 1)
                    {
                        string variantcsv = con.ExecuteScalar<string>("SELECT VARIANTDETAIL FROM BARCODE WHERE BCODE=@BCODE and MCODE=@MCODE", new { BCODE = item.BC, MCODE = item.MCODE });
                        if (!string.IsNullOrEmpty(variantcsv))
                        {
                            item.VARIANTLIST = JsonConvert.DeserializeObject(variantcsv);
                        }
                        else
                        {
                            item.VARIANTLIST = "";
                        }
                    }
                    // A zero alternate conversion factor is treated as 1, so alternate and base
                    // units count one for one.
                    if (item.ALTCONFACTOR == 0)
                    {
                        item.ALTCONFACTOR = 1;
                    }
                }
                if (Mn.VoucherType == VoucherTypeEnum._PURCHASE && Mn.CNDN_MODE == 10)
                {
                    // For an import purchase (CNDN_MODE 10) with no currency row, the rate falls
                    // back to the first line's EXRATE.
                    if (Mn.EXRATE == 0)
                    {
                        // Takes EXRATE from the first PURPROD row; if there are no rows,
                        // FirstOrDefault leaves the rate at 0.
                        string sQuery1 = "SELECT EXRATE FROM PURPROD WHERE VCHRNO =@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID";
                        decimal fiscalexRate = con.Query<decimal>(sQuery1, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }, null, true).FirstOrDefault();
                        Mn.EXRATE = fiscalexRate;
                    }
                    // Import detail rows come from PURMAIN_IMPORTDETAIL keyed like the batch, by
                    // voucher, division and fiscal id.
                    Mn.IMPORTDETAILS = new IMPORTDETAILS();
                    Mn.IMPORTDETAILS.prodList = new List<IMPORT_DETAILS_PROD>();
                    Mn.IMPORTDETAILS.prodList = con.Query<IMPORT_DETAILS_PROD>("SELECT QUANTITY, ITEMNAME, VCHRNO,DIVISION,PPNO as DOCUMENTNO,LCNO LCNUM,SUPPLIER,TAXABLEVALUE TAXABLE,NTAXABLEVALUE NOTAXABLE,VATVALUE VAT,NETVALUE NETAMOUNT,PHISCALID,STAMP,COMPANYID FROM PURMAIN_IMPORTDETAIL WHERE VCHRNO =@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID", new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }, null, true).ToList();
                    // LCNUM and DOCUMENTNO are copied from the first import row onto the import
                    // header; with no rows both stay unset.
                    if (Mn.IMPORTDETAILS.prodList.Count() > 0)
                    {
                        Mn.IMPORTDETAILS.LCNUM = Mn.IMPORTDETAILS.prodList.FirstOrDefault().LCNUM;
                        Mn.IMPORTDETAILS.DOCUMENTNO = Mn.IMPORTDETAILS.prodList.FirstOrDefault().DOCUMENTNO;
                    }
                }
                // Transport details match on VCHRNO and the loaded COMPANYID; with no match
                // TransporterEway is null.
                Mn.TransporterEway = con.Query<Transporter_Eway>("SELECT * FROM Transporter_Eway WHERE VCHRNO=@VCHRNO AND COMPANYID=@COMPANYID ", new { VCHRNO = Mn.VCHRNO, COMPANYID = Mn.COMPANYID }, null, true).FirstOrDefault();

                return Mn;
            }
            catch (Exception ex)
            {
                // The error is reported under the method name, so callers get the same null for a
                // failed load as for a missing voucher.
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("LoadVoucher", ex.Message, ex), null);
                return null;
            }

        }

    }

}
