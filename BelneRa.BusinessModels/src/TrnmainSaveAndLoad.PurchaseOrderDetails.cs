/*
 * Handles the purchase-order side of a voucher on the shared Main model. SavePOdetailsToDatabase
 * runs inside the caller's connection and transaction. It builds one delivery row per line of
 * Main.ProdList against the referenced order (Main.REFORDBILL), and it can set that order's status
 * to 10 before replacing its rows in RMD_ORDER_DELIVERY. LoadVoucher_barcode_PiWise opens its own
 * connection and reads a voucher's header, summarized product lines, grouped ledger lines and
 * currency from the named tables. It then enriches each product line with rate-group prices,
 * serialized details, variants and import or transport data, and returns a new model instead of
 * changing Main.
 */
using System;

using BelneRa.Models;
using System.Collections.ObjectModel;
using System.Data;
using Dapper;
using System.Linq;
using BelneRa.DataAccessLayer;
using System.Data.SqlClient;
using Newtonsoft.Json;
using BelneRa.Models.Models;
using BelneRa.Helper.Global;
using BelneRa.Helper;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Writes through the caller's connection and transaction and never commits, so the caller
        /// owns commit and rollback. It returns "ok" with the affected-row count, returns an
        /// "error" response when there is no reference or no lines, and throws when the insert
        /// affects nothing.
        /// </summary>
        public virtual FunctionResponse SavePOdetailsToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran,
    ConnectingUser conUser, string mode)
        {
            try
            {
                // REFORDBILL becomes the VCHRNO of every delivery row, so nothing can be saved
                // without it. The voucher's own number goes into REF_PINO instead.
                if (string.IsNullOrEmpty(Main.REFORDBILL))
                    return new FunctionResponse()
                    { status = "error", result = "Reference no could not be null." };
                var SqlQuery = string.Empty;
                // The list is rebuilt on each call, so earlier contents are dropped. It gets one
                // entry per product line, and two lines with the same MCODE give two rows.
                Main.PODetailList = new ObservableCollection<PODetails>();
                foreach (var item in Main.ProdList)
                {
                    Main.PODetailList.Add(new PODetails()
                    {
                        DIVISION = Main.DIVISION,
                        COMPANYID = Main.COMPANYID,
                        PHISCALID = Main.PhiscalID,
                        VCHRNO = Main.REFORDBILL,
                        REF_PINO = Main.VCHRNO,
                        REF_PIDATE = Main.TRNDATE,
                        STAMP = Main.STAMP,
                        MCODE = item.MCODE,
                        DELIVERQTY = item.Quantity,
                        UNIT = item.UNIT
                    });
                }
                // && binds tighter than ||, so the order is marked in any of six cases. These are:
                // delivery mode 1 with a purchase whose CNDN_MODE is 0; delivery mode 1 with a
                // purchase return; a stock-out; import mode 1 with a GRN-to-import purchase;
                // SO-in-transit enabled with a return; or quotation-in-SO not disabled with a
                // QUOTATIONINSO voucher.
                if ((conUser.systemsettings.PODELIVERYMODE == 1 && Main.VoucherType == VoucherTypeEnum.Purchase
                    && Main.CNDN_MODE == 0) || (Main.VoucherType == VoucherTypeEnum.PurchaseReturn &&
                    conUser.systemsettings.PODELIVERYMODE == 1) || (Main.VoucherType == VoucherTypeEnum.StockOut
                    && !string.IsNullOrEmpty(Main.REFORDBILL))
                    || (conUser.systemsettings.IMPORTPOBILLMODE == 1 && Main.VoucherType == VoucherTypeEnum.Purchase
                    && Main.CNDN_MODE == (int)CNDN_MODE.GRN_TO_IMPORT_PURCHASE || (conUser.systemsettings.ENABLE_SOINTI == 1
                    && Main.VoucherType == VoucherTypeEnum.Return) || ((QuotationSOModeEnum)conUser.systemsettings.ENABLE_QUOTATTION_INSO !=
                    QuotationSOModeEnum.Disabled && Main.VoucherType == VoucherTypeEnum.QUOTATIONINSO)))
                {
                    // The order is matched by number, division and company only, not by fiscal
                    // year.
                    var sql = @"UPDATE RMD_ORDERMAIN SET STATUS = 10 WHERE VCHRNO = @VCHRNO AND DIVISION = @DIVISION 
                                    AND COMPANYID  = @COMPANYID";
                    SaveCon.Execute(sql, new
                    {
                        VCHRNO = Main.REFORDBILL,
                        Main.DIVISION,
                        Main.COMPANYID
                    }, SaveTran);
                }
                // With an empty ProdList the method returns an error below, but any status update
                // above has already run inside the caller's transaction.
                if (Main.PODetailList.Count() > 0)
                {
                    // The comparison is exact and case-sensitive. Deleting first keeps a re-save
                    // from duplicating delivery rows.
                    if (mode == "EDIT")
                    {
                        var Sqlquery = "DELETE FROM RMD_ORDER_DELIVERY where VCHRNO = @VCHRNO and DIVISION=@DIVISION";
                        // Dapper runs the delete once per list element. All elements carry the
                        // same VCHRNO and DIVISION, so the first run removes the rows and later
                        // runs match nothing.
                        SaveCon.Execute(Sqlquery, Main.PODetailList
                              , SaveTran);
                    }
                    // The model's DELIVERQTY is written to the QTY column.
                    SqlQuery = @"insert into RMD_ORDER_DELIVERY
                                        (VCHRNO,DIVISION,PHISCALID,COMPANYID,REF_PINO,REF_PIDATE,MCODE,QTY,UNIT)
                                        VALUES(@VCHRNO,@DIVISION,@PHISCALID,@COMPANYID,@REF_PINO,@REF_PIDATE,@MCODE,@DELIVERQTY,@UNIT)";
                    // With a list argument, Dapper runs the insert once per element and sums the
                    // affected rows. For example, three product lines return 3.
                    var IResult = SaveCon.Execute(SqlQuery, Main.PODetailList, SaveTran);
                    if (IResult == 0)
                    {
                        // Throwing rather than returning an error response sends the failure up
                        // through the rethrow below, so the caller can roll back its transaction.
                        throw new Exception("Purchase Order Detail is not saved");
                    }
                    return new FunctionResponse() { status = "ok", result = IResult.ToString() + " rows effected" };
                }
                return new FunctionResponse()
                { status = "error", result = "could not found detail list. " };
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace and no handling here.
                throw;
            }
        }
        /// <summary>
        /// The table names are spliced into the SQL text, not passed as parameters, so they must be
        /// plain table names. The method returns null when no header row exists or when any step
        /// throws.
        /// </summary>
        public TrnMainBaseModel LoadVoucher_barcode_PiWise(string Vno = "", string Div = "", string fiscalid = "", string TableMain = "RMD_TRNMAIN",
            string TableProd = "RMD_TRNPROD", string TableProdSummary = "TRNPROD_SUMMARY", string TableTran = "RMD_TRNTRAN", string BARCODE = "",
            string REFBILL = "", ConnectingUser conUser = null)
        {
            // Blank arguments fall back to the voucher currently held in Main.
            if (string.IsNullOrEmpty(Vno)) { Vno = Main.VCHRNO; }
            if (string.IsNullOrEmpty(Div)) { Div = Main.DIVISION; }
            if (string.IsNullOrEmpty(fiscalid)) { fiscalid = Main.PhiscalID; }
            // Without a conUser argument the class's own conUser is used.
            conUser ??= this.conUser;

            // Uses its own connection from ConnStr, outside any transaction a caller may hold.
            using (var SqlCon = new SqlConnection(ConnStr))
            {
                try
                {
                    SqlCon.Open();

                    string queryString = "", queryStringfc, query;
                    // The aliases make Dapper fill VoucherAbbName and CHALANNOPREFIX from the
                    // VoucherType and INVOICETYPE columns.
                    string columnname1 = "VCHRNO,DIVISION,CHALANNO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,ADVANCE,TRNMODE,BILLTO,BILLTOADD,TRNUSER,VATBILL,DELIVERYDATE,DELIVERYTIME,ORDERS,REFORDBILL,INDDIS,CREBATE,CREDIT,DUEDATE,TRNAC,PARAC,PARTRNAMNT,RETTO,REFBILL,CHEQUENO,CHEQUEDATE,REMARKS,POST,POSTUSER,FPOSTUSER,TERMINAL,SHIFT,EXPORT,CHOLDER,CARDNO,EditUser,MEMBERNO,MEMBERNAME,EDITED,TAXABLE,NONTAXABLE,VMODE,BILLTOTEL,BILLTOMOB,TRN_DATE,BS_DATE,STAX,TOTALCASH,TOTALCREDIT,TOTALCREDITCARD,TOTALGIFTVOUCHER,TENDER,CHANGE,CardTranID,ReturnVchrID,TranID,VoucherStatus,VoucherType as VoucherAbbName,PRESCRIBEBY,DISPENSEBY,RECEIVEBY,Edate,STATUS,CONFIRMEDBY,CONFIRMEDTIME,PhiscalID,STAMP,ROUNDOFF,Customer_Count,DBUSER,HOSTID,VNUM,TOTALREBATE,DISVALUE,STAXVALUE,TOTALFLATDISCOUNT,TOTALINDDISCOUNT,TOTALLOYALTY,TOTALPROMOTION,NETWITHOUTROUNDOFF,COSTCENTER,guid,JOBNO,MWAREHOUSE,POSTID,BRANCH,COMPANYID,INVOICETYPE as CHALANNOPREFIX,CNDN_MODE,FLATDCAMNT,VATBILL,SALESMAN,SalesManID";
                    // BC is the menu item's barcode, or the joined active barcode when that is
                    // null. ITEMDESC and DESCRIPTION fall back to the menu item's DESCA.
                    string columnname2 = "B.[IN_RATE_A] MRP, A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], \n" +
                                        "A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], \n" +
                                        "A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], \n" +
                                        "A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], \n" +
                                        "A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], ISNULL(b.BARCODE,bcs.BCODE) BC, \n" +
                                        "A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], \n" +
                                        "A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA]) [ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], \n" +
                                        "A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION],A.isApproved, \n" +
                                        "A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,\n " +
                                        "A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.CRATE,ISNULL(B.[DESCRIPTION],B.[DESCA])  DESCRIPTION,B.DESCB,B.PRATE_A PREV_PRATE,  B.HASVARIANT, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX";
                    queryStringfc = "SELECT VCHRNO,DIVISION,PhiscalID,FCurrency,FCurrencyRate from FCurrency " +
                        " where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;";
                    // ROW_NUM=1 keeps only the earliest-stamped active barcode per MCODE, so each
                    // summary line appears once. Because BCS is an inner join, items with no
                    // active barcode row are left out. Additional rows are excluded.
                    var wherestatement = "where ROW_NUM=1 AND A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0; ";
                    // The three result sets must stay in this order: header, product lines, then
                    // ledger lines, matching the reads below. Ledger rows are grouped per account
                    // and narration with summed amounts, ordered by their lowest SNO. For example,
                    // debits of 100 and 50 on one account become one row of 150.
                    query = "Select " + columnname1 + " from " + TableMain + " A  where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;" + Environment.NewLine +
                                    "Select " + columnname2 + " from " + TableProdSummary + " A INNER JOIN MENUITEM B ON A.MCODE=B.MCODE JOIN (select   ROW_NUMBER() OVER(PARTITION BY mcode ORDER BY stamp asc) AS ROW_NUM,mcode,BCODE from  BARCODE WHERE ISDEACTIVE=0) BCS ON B.MCODE = BCS.MCODE " + wherestatement + @"
									" + Environment.NewLine +
                                    "SELECT * FROM (select VCHRNO,chalanno,division,a_acid,sum(dramnt) DRAMNT, sum(Cramnt) CRAMNT,NARATION,TOACID,NARATION1,CHEQUENO,CHEQUEDATE,FCURRENCY,SUM(FCURAMOUNT) FCURAMOUNT,COSTCENTER,PHISCALID,MIN(SNO) SNO from " + TableTran + @" 
									where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID 
									group by vchrno,chalanno,division,a_acid,naration,toacid,naration1,CHEQUENO,CHEQUEDATE,FCURRENCY,COSTCENTER,PHISCALID) A
									order by sno;";

                    var records = SqlCon.QueryMultiple(query, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }, null, null, null);
                    // SingleOrDefault throws if the header query returns more than one row; the
                    // catch below then logs the error and returns null.
                    TrnMainBaseModel Mn = records.Read<TrnMainBaseModel>().SingleOrDefault();
                    var Pd = records.Read<TrnProd>().ToList();
                    var Tr = records.Read<TrnTran>().ToList();
                    // The currency row is read in a separate round trip on the same connection,
                    // and only its first row is used.
                    var FC = SqlCon.Query<TFCurrency>(queryStringfc, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }, null, true, null, null).FirstOrDefault();
                    if (Mn != null)
                    {
                        Mn.VoucherType = GlobalClass.GetVoucherType(Mn.VoucherAbbName);
                        // The prefix is the first two characters of VCHRNO. A shorter number makes
                        // Substring throw, which ends in the logged null return.
                        Mn.VoucherPrefix = Mn.VCHRNO.Substring(0, 2);
                    }
                    else
                    {
                        // A missing header returns null without logging anything.
                        return null;
                    }
                    if (Mn != null)
                    {
                        if (Pd != null)
                        {
                            Pd.ForEach(x => x.VoucherType = Mn.VoucherType);
                            Mn.ProdList = new ObservableCollection<TrnProd>(Pd);
                        }
                        // The ledger lines and the currency row are assigned as LoadVoucher does.
                        Tr.ForEach(x => x.VoucherType = Mn.VoucherType);
                        Mn.TrntranList = new ObservableCollection<TrnTran>(Tr);
                        // The handler is attached after the list is filled, so the initial items
                        // do not raise it.
                        Mn.TrntranList.CollectionChanged += Mn.TrnTranList_CollectionChanged;
                        if (FC != null) { Mn.FCurrency = FC.FCurrency; Mn.EXRATE = FC.FCurrencyRate; }
                    }
                    queryString = "SELECT RMD_ACLIST.ACNAME,RMD_ACLIST.ACID,RMD_ACLIST.PRICELEVEL,state_master.STATENAME FROM [dbo].[RMD_ACLIST] left join state_master on RMD_ACLIST.state = state_master.StateCode";
                    SqlCon.Query<TAcList>(queryString, null, null, true, null, null);

                    // For debit notes the stored JSON is copied as a raw string, without being
                    // parsed.
                    if (Mn.VoucherType == VoucherTypeEnum.DebitNote)
                    {
                        var Sqlquery = "SELECT JSONADDITIONALCOST,PIVCHRNO  FROM ADDITIONALCOST_JSON WHERE VCHRNO=@VCHRNO ";
                        // The lookup is for the voucher being loaded (Mn), not the one on Main.
                        var AdditionalCostJson = SqlCon.Query(Sqlquery, new { Mn.VCHRNO }).FirstOrDefault();
                        if (AdditionalCostJson != null)
                        {
                            // When no row exists for the voucher, AdditionalCostJson is left
                            // unchanged.
                            Mn.AdditionalCostJson = AdditionalCostJson.JSONADDITIONALCOST;
                        }
                    }
                    // Each line gets a Product carrying only its MCODE, and then the lookups
                    // below.
                    foreach (var item in Mn.ProdList)
                    {
                        item.Product = new Product() { MCODE = item.MCODE };
                        // The rate lookup runs on a new connection for each line, separate from
                        // SqlCon.
                        using (var sqlConn = new SqlConnection(ConnStr))
                        {
                            // conUser (the argument, or else the property) is dereferenced for
                            // every line, so one of them must be set.
                            var rateGroupId = conUser.userProfile.RateGroupId;
                            // A rate group of zero or less leaves every MRP as read from the
                            // summary table.
                            if (rateGroupId > 0)
                            {
                                // The stored procedure is filtered by MCODE, the user's division
                                // and the rate group, with IsDisabledMRP fixed at 0.
                                var productList = sqlConn.Query<RateGroupDto>("OSP_GetItemAltUnits", param: new { MCODE = item.MCODE, DIVISION = conUser.userProfile.userDivision, RateGroupId = rateGroupId, IsDisabledMRP = 0 }, commandType: CommandType.StoredProcedure);
                                var groupRate = productList.FirstOrDefault(x => x.MCODE == item.MCODE);
                                // No row for this MCODE keeps the saved MRP, as a rate group of
                                // zero does.
                                if (groupRate != null)
                                {
                                    if (item.ISVAT == 1)
                                    {
                                        // The group rate comes from the stored procedure. For VAT
                                        // items it is scaled by VatConRate and then rounded to a whole
                                        // number. For example, a rate of 100 with VatConRate 1.13
                                        // gives 113.
                                        item.MRP = ((groupRate.RATE) * conUser.systemsettings.VatConRate);
                                    }
                                    else
                                    {
                                        item.MRP = (groupRate.RATE);

                                    }
                                    // Math.Round without a mode rounds halves to even. For
                                    // example, 112.5 becomes 112 and 113.5 becomes 114.
                                    item.MRP = Math.Round(item.MRP);
                                }
                            }

                        }

                        // The nature type is looked up only for PTYPE 6 or 0. Other lines keep the
                        // NATURETYPE they were read with.
                        if (item.PTYPE == 6 || item.PTYPE == 0)
                        {
                            var sql1 = "select NATURETYPE from ptype where PTYPEID =@PTYPEID";
                            var val = SqlCon.ExecuteScalar<int>(sql1, new { PTYPEID = item.PTYPE });
                            item.NATURETYPE = val;
                            if (item.NATURETYPE == (int)PTYPE.SERIALIZED)
                            {
                                // The summary and detail tables are joined on voucher, MCODE and
                                // guid, which pins the line's barcode. Each matching
                                // BARCODE_DETAIL row becomes one unit with Quantity 1, carrying
                                // its colour, size and two identifiers.
                                var serializedProdQuery = $@"select s.VCHRNO,s.BC,s.MCODE, s.guid,BD.COLOR,1 Quantity,BD.SIZE Volume,BD.BARCODE IEMI1,BD.VEHICLECHASISNO IEMI2  from (
                                                        select ts.VCHRNO,ts.guid,tp.BC,tp.MCODE from {TableProdSummary} ts
                                                        inner join {TableProd} tp on tp.VCHRNO = ts.VCHRNO and tp.MCODE = ts.MCODE and tp.guid = ts.guid
                                                        where ts.VCHRNO =@VCHRNO and tp.guid = @guid and tp.MCODE = @MCODE
                                                         ) s inner join BARCODE_DETAIL BD on s.MCODE = BD.MCODE and s.BC = BD.BARCODE
                                                        ";
                                var temp = SqlCon.Query<ProductDetail>(serializedProdQuery, new { VCHRNO = Mn.VCHRNO, MCODE = item.MCODE, guid = item.guid });
                                if (temp != null)
                                {
                                    item.ProductDetails = temp.ToList();
                                }
                            }
                        }
                        // Variant JSON is found by the line's barcode and MCODE. It is
                        // deserialized into an untyped object, and an empty string is stored when
                        // there is none.
                        if (item.HASVARIANT == 1)
                        {

                            var varsql = $"SELECT VARIANTDETAIL FROM BARCODE WHERE BCODE=@BCODE and MCODE=@MCODE";
                            var result = SqlCon.ExecuteScalar<string>(varsql, new { BCODE = item.BC, item.MCODE });
                            if (!string.IsNullOrEmpty(result))
                            {
                                item.VARIANTLIST = JsonConvert.DeserializeObject(result);
                            }
                            else
                            {
                                item.VARIANTLIST = "";
                            }
                        }
                        // A zero conversion factor is stored on the line as 1; non-zero factors
                        // are left as saved.
                        if (item.ALTCONFACTOR == 0)
                        {
                            item.ALTCONFACTOR = 1;
                        }

                    }

                    // Only purchases in GRN-to-import mode load an exchange-rate fallback and
                    // import details.
                    if (Mn.VoucherType == VoucherTypeEnum.Purchase && Mn.CNDN_MODE == (int)CNDN_MODE.GRN_TO_IMPORT_PURCHASE)
                    {
                        // When the header has no exchange rate, it is taken from PURPROD.
                        if (Mn.EXRATE == 0)
                        {
                            string sql = @"SELECT EXRATE FROM PURPROD WHERE VCHRNO =@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID";
                            // FirstOrDefault gives 0 when PURPROD has no row, so EXRATE stays 0.
                            // When there are several rows, the first row's rate is used.
                            var EXRATE = SqlCon.Query<decimal>(sql, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }, null, true, null, null).FirstOrDefault();
                            Mn.EXRATE = EXRATE;
                        }
                        // IMPORTDETAILS is null when the voucher has no import detail row.
                        Mn.IMPORTDETAILS = SqlCon.QueryFirstOrDefault<IMPORTDETAILS>(@"SELECT VCHRNO,DIVISION,PPNO as DOCUMENTNO,LCNO LCNUM,SUPPLIER,TAXABLEVALUE TAXABLE,NTAXABLEVALUE NOTAXABLE,VATVALUE VAT,NETVALUE NETAMOUNT,PHISCALID,STAMP,COMPANYID FROM PURMAIN_IMPORTDETAIL WHERE VCHRNO =@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID", new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid });
                    }

                    // Transport details are matched by voucher number and company, not division,
                    // and are null when no row exists.
                    Mn.TransporterEway = SqlCon.Query<Transporter_Eway>("SELECT * FROM Transporter_Eway WHERE VCHRNO=@VCHRNO AND COMPANYID=@COMPANYID ", new { Mn.VCHRNO, Mn.COMPANYID }).FirstOrDefault();
                    return Mn;
                }
                catch (Exception er)
                {
                    // Every failure is logged under the name "LoadVoucher" and returns null. A
                    // caller therefore sees the same result for a missing voucher and for an
                    // error.
                    VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("LoadVoucher", er.Message, er), null);
                    return null;
                }
            }
        }
    }
}
