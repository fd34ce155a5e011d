/*
 * Loads one saved voucher, found by number, division and fiscal year, into a TrnMainBaseModel with
 * its product lines, ledger lines and related extras. One batched query reads the header, the line
 * summaries and the grouped ledger rows, in that order. Further queries then add the foreign
 * currency, the additional cost JSON, per-line nature and barcode details, variants, import
 * details and transporter data. Blank keys fall back to the current Main voucher, and rate-group
 * prices need a conUser with a user profile. Any exception is reported to the error handler and
 * returns null, just as a missing header does.
 */
using Dapper;
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad: BaseDataAccess
    {
        /// <summary>
        /// Table names can be passed in, so the same loader can read other voucher tables with the
        /// same layout. The result is the filled header, or null when no header matches or any step
        /// throws.
        /// </summary>
        public TrnMainBaseModel LoadVoucherReferenceWise(string Vno = "", string Div = "", string fiscalid = "", string TableMain = "RMD_TRNMAIN", string TableProd = "RMD_TRNPROD", string TableProdSummary = "TRNPROD_SUMMARY", string TableTran = "RMD_TRNTRAN", string BARCODE = "", string REFBILL = "", ConnectingUser conUser = null)
        {

            // Each blank key is taken from Main on its own, so a caller can pass only a voucher
            // number and keep Main's division and fiscal year.
            if (string.IsNullOrEmpty(Vno))
                Vno = Main.VCHRNO;

            if (string.IsNullOrEmpty(Div))
                Div = Main.DIVISION;

            if (string.IsNullOrEmpty(fiscalid))
                fiscalid = Main.PhiscalID;
            // Without a conUser argument the class's own conUser is used.
            conUser ??= this.conUser;
            using (IDbConnection db = new SqlConnection(ConnStr))
            {
                try
                {
                    db.Open();
                    // The aliases map VoucherType to VoucherAbbName and INVOICETYPE to
                    // CHALANNOPREFIX, so Dapper fills those model properties by name.
                    string mtclmn = "VCHRNO,DIVISION,CHALANNO,TRNDATE,BSDATE,TRNTIME,TOTAMNT,DCAMNT,DCRATE,VATAMNT,NETAMNT,ADVANCE,TRNMODE,BILLTO,BILLTOADD,TRNUSER,VATBILL,DELIVERYDATE,DELIVERYTIME," +
                   "ORDERS,REFORDBILL,INDDIS,CREBATE,CREDIT,DUEDATE,TRNAC,PARAC,PARTRNAMNT,RETTO,REFBILL,CHEQUENO,CHEQUEDATE,REMARKS,POST,POSTUSER,FPOSTUSER,TERMINAL,SHIFT,EXPORT,CHOLDER,CARDNO," +
                   "EditUser,MEMBERNO,MEMBERNAME,EDITED,TAXABLE,NONTAXABLE,VMODE,BILLTOTEL,BILLTOMOB,TRN_DATE,BS_DATE,STAX,TOTALCASH,TOTALCREDIT,TOTALCREDITCARD,TOTALGIFTVOUCHER,TENDER,CHANGE," +
                   "CardTranID,ReturnVchrID,TranID,VoucherStatus,VoucherType as VoucherAbbName,PRESCRIBEBY,DISPENSEBY,RECEIVEBY,Edate,STATUS,CONFIRMEDBY,CONFIRMEDTIME,PhiscalID,STAMP,ROUNDOFF,Customer_Count,DBUSER,HOSTID,VNUM,TOTALREBATE,DISVALUE,STAXVALUE,TOTALFLATDISCOUNT,TOTALINDDISCOUNT," +
                   "TOTALLOYALTY,TOTALPROMOTION,NETWITHOUTROUNDOFF,COSTCENTER,guid,JOBNO,MWAREHOUSE,POSTID,BRANCH,COMPANYID,INVOICETYPE as CHALANNOPREFIX,CNDN_MODE,FLATDCAMNT,VATBILL,SALESMAN,SalesManID";

                    // ITEMDESC and DESCRIPTION fall back to the menu item's DESCA when null.
                    // PRATE_A and RATE_A come back as PREV_PRATE and SELLRATEBEFORETAX from
                    // MENUITEM.
                    var trnclmn = @"A.[VCHRNO], A.[CHALANNO], A.[DIVISION], A.[MCODE], A.[UNIT],A.[BASEUNIT], A.[Quantity], A.[RealQty], A.[AltQty],A.[BASEQUANTITY],A.[ALTERNATEQUANTIY],A.[ALTCONFACTOR], 
									A.[RATE], A.[AMOUNT], A.[DISCOUNT], A.[VAT], A.[REALRATE], A.[EXPORT], A.[IDIS], A.[OPQTY], A.[REALQTY_IN],A.[guid], 
									A.[ALTQTY_IN], A.[WAREHOUSE], A.[REFBILLQTY], A.[SPRICE], A.[EXPDATE], A.[REFOPBILL], A.[ALTUNIT], A.[TRNAC], 
									A.[PRATE],A.[CRATE],A.[VRATE], A.[ALTRATE], A.[VPRATE], A.[VSRATE], A.[TAXABLE], A.[NONTAXABLE], A.[INVRATE], A.[EXRATE], 
									A.[NCRATE], A.[CRATE], A.[SNO], A.[CUSTOM], A.[WEIGHT], A.[DRATE], A.[CARTON], A.[INVOICENO], A.[ISSUENO], A.[BC], 
									A.[GENERIC], A.[BATCH], A.[MFGDATE], A.[MANUFACTURER], A.[SERVICETAX], A.[BCODEID],  A.[SALESMANID], 
									A.[PhiscalID], A.[STAMP], ISNULL(A.[ITEMDESC], B.[DESCA]) [ITEMDESC], A.[DNID], A.[PROMOTION], A.[LOYALTY], 
									A.[INDDISCOUNT], A.[FLATDISCOUNT], A.[NETAMOUNT], A.[ADDTIONALROW], A.[COSTCENTER], A.[ISVAT], A.[PRODCONDITION],A.isApproved, 
									A.[PRODMODE], A.[ITEMTYPE], A.[RECEIVEDTYPE], A.[REMARKS],A.ISSERVICECHARGE,A.SCHEMESAPPLIED,A.PrimaryDiscount,A.SecondaryDiscount,A.LiquiditionDiscount,
                                  A.GSTRATE,A.INDDISCOUNTRATE,A.COMPANYID,A.MRP,A.CRATE,ISNULL(B.[DESCRIPTION],B.[DESCA])  DESCRIPTION,B.DESCB,B.PRATE_A PREV_PRATE,  B.HASVARIANT, B.Ptype ,B.PTYPE, B.MENUCODE,B.Mcat,B.RATE_A SELLRATEBEFORETAX";

                    string currencysql = "SELECT VCHRNO,DIVISION,PhiscalID,FCurrency,FCurrencyRate from FCurrency  where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;";

                    // This filter is shared by the line query and keeps only lines whose
                    // ADDTIONALROW is null or 0.
                    var groupBy =@"where A.VCHRNO=@VCHRNO AND A.DIVISION = @DIVISION AND A.PHISCALID = @PHISCALID and isnull(ADDTIONALROW,0)=0; ";

                    // Table names are written into the text, while the key values go in as
                    // parameters. The third result set merges ledger rows that share account,
                    // narration, cheque, currency, cost center and fiscal year. For example, two
                    // rows on one account with DRAMNT 100 and 50 become one row of 150, sorted by
                    // their smallest SNO.
                    var sql = "Select " + mtclmn + $" from {TableMain} A " + $" where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID;" + Environment.NewLine +
                            "Select " + trnclmn + $" from {TableProdSummary} A INNER JOIN MENUITEM B ON A.MCODE=B.MCODE " + groupBy + $@"
									" + Environment.NewLine + $@"SELECT * FROM (select VCHRNO,chalanno,division,a_acid,sum(dramnt) DRAMNT, sum(Cramnt) CRAMNT,NARATION,TOACID,NARATION1,CHEQUENO,CHEQUEDATE,FCURRENCY,SUM(FCURAMOUNT) FCURAMOUNT,COSTCENTER,PHISCALID,MIN(SNO) SNO from {TableTran} 
									where VCHRNO=@VCHRNO AND DIVISION = @DIVISION AND PHISCALID = @PHISCALID 
									group by vchrno,chalanno,division,a_acid,naration,toacid,naration1,CHEQUENO,CHEQUEDATE,FCURRENCY,COSTCENTER,PHISCALID) A
									order by sno;";

                    var multi = db.QueryMultiple(sql, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid });

                    // The reads must follow the order of the SELECTs in sql. SingleOrDefault
                    // throws if two headers match, and the catch then turns that into null.
                    var Mn = multi.Read<TrnMainBaseModel>().SingleOrDefault();

                    var ProdList = multi.Read<TrnProd>().ToList();
                    var TranList = multi.Read<TrnTran>().ToList();

                    // Only the first currency row is used and null means none is stored.
                    var fccur = db.Query<TFCurrency>(currencysql, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }, buffered: true).FirstOrDefault();

                    if (Mn != null)
                    {
                        // The stored abbreviation is turned into the enum that later branches
                        // test. The prefix is the first two characters of VCHRNO, so a shorter
                        // number throws and the load returns null.
                        Mn.VoucherType = GlobalClass.GetVoucherType(Mn.VoucherAbbName);
                        Mn.VoucherPrefix = Mn.VCHRNO.Substring(0, 2);
                    }
                    else
                        return null;


                    if (Mn != null && ProdList != null)
                    {
                        // Every line takes the header's voucher type before it is wrapped in the
                        // observable list.
                        ProdList.ForEach(x => x.VoucherType = Mn.VoucherType);
                        Mn.ProdList = new ObservableCollection<TrnProd>(ProdList);
                    }
                    // The ledger lines and the currency row are assigned as LoadVoucher does.
                    TranList.ForEach(x => x.VoucherType = Mn.VoucherType);
                    Mn.TrntranList = new ObservableCollection<TrnTran>(TranList);
                    // The handler is attached after the list is built, so only later edits to the
                    // ledger lines raise it.
                    Mn.TrntranList.CollectionChanged += Mn.TrnTranList_CollectionChanged;
                    if (fccur != null) { Mn.FCurrency = fccur.FCurrency; Mn.EXRATE = fccur.FCurrencyRate; }

                    var ac = db.Query<TAcList>("SELECT RMD_ACLIST.ACNAME,RMD_ACLIST.ACID,RMD_ACLIST.PRICELEVEL,state_master.STATENAME FROM [dbo].[RMD_ACLIST] left join state_master on RMD_ACLIST.state = state_master.StateCode").AsList();

                    if (Mn.VoucherType == VoucherTypeEnum.AdditionalCost)
                    {
                        // This lookup matches on VCHRNO alone. When no row is found,
                        // AdditionalCostJson is left unchanged.
                        var isExist = db.Query("SELECT JSONADDITIONALCOST,PIVCHRNO  FROM ADDITIONALCOST_JSON WHERE VCHRNO=@VCHRNO ", new { VCHRNO = Mn.VCHRNO }).FirstOrDefault();
                        if (isExist != null)
                            Mn.AdditionalCostJson = isExist.JSONADDITIONALCOST;
                    }

                    foreach (var p in Mn.ProdList)
                    {
                        // Only MCODE is set on the new Product, so other product fields stay at
                        // their defaults.
                        p.Product = new Product() { MCODE = p.MCODE };

                        // This second connection is used only for the stored procedure. Dapper
                        // opens it for the call, and the using block disposes it on each pass.
                        using (SqlConnection conn = new SqlConnection(ConnStr))
                        {
                            // Needs conUser (the argument, or else the property) and its
                            // userProfile to be set.
                            var prategrpid = conUser.userProfile.RateGroupId;
                            if (prategrpid > 0)
                            {
                                // The item's alternate-unit rates for the user's division and rate
                                // group are asked for with ALTCONFACTOR 0.
                                var prates = conn.Query<Models.Models.RateGroupDto>("OSP_GetItemAltUnits", new { MCODE = p.MCODE, DIVISION = conUser.userProfile.userDivision, RATEGROUPID = prategrpid, ALTCONFACTOR = 0 }, commandType: CommandType.StoredProcedure);
                                // No row for this MCODE keeps the saved MRP, as a rate group of
                                // zero does. For a VAT line the rate is grossed up: 100 at
                                // VatConRate 1.13 gives 113.
                                var prate = prates.FirstOrDefault(x => x.MCODE == p.MCODE);
                                if (prate != null)
                                {
                                    if (p.ISVAT == 1)
                                        p.MRP = prate.RATE * conUser.systemsettings.VatConRate;
                                    else
                                        p.MRP = prate.RATE;
                                    // Math.Round rounds to whole numbers and sends midpoints to
                                    // the even number by default, so 112.5 becomes 112 and 113.5
                                    // becomes 114.
                                    p.MRP = Math.Round(p.MRP);
                                }
                            }
                        }

                        if (p.PTYPE == 6 || p.PTYPE == 0)
                        {
                            string ptq = "select NATURETYPE from ptype where PTYPEID =@PTYPEID";
                            // Only product types 6 and 0 look up their NATURETYPE. If no ptype row
                            // matches, the result is 0, which skips the detail load.
                            int types = db.ExecuteScalar<int>(ptq, new { PTYPEID = p.PTYPE });
                            p.NATURETYPE = types;
                            if (p.NATURETYPE == 1)
                            {
                                // Each BARCODE_DETAIL row matching the line's barcode becomes one
                                // ProductDetail with Quantity 1. BARCODE is returned as IEMI1 and
                                // VEHICLECHASISNO as IEMI2.
                                var IMEIS = $@"select s.VCHRNO,s.BC,s.MCODE, s.guid,BD.COLOR,1 Quantity,BD.SIZE Volume,BD.BARCODE IEMI1,BD.VEHICLECHASISNO IEMI2  from (
                                                        select ts.VCHRNO,ts.guid,tp.BC,tp.MCODE from {TableProdSummary} ts
                                                        inner join {TableProd} tp on tp.VCHRNO = ts.VCHRNO and tp.MCODE = ts.MCODE and tp.guid = ts.guid
                                                        where ts.VCHRNO =@VCHRNO and tp.guid = @guid and tp.MCODE = @MCODE
                                                         ) s inner join BARCODE_DETAIL BD on s.MCODE = BD.MCODE and s.BC = BD.BARCODE
                                                        ";

                                var dts = db.Query<ProductDetail>(IMEIS, new { VCHRNO = Mn.VCHRNO, MCODE = p.MCODE, guid = p.guid })?.ToList();

                                if (dts is not null)
                                    p.ProductDetails = dts;

                            }
                        }

                        if (p.HASVARIANT == 1)
                        {
                            string qvarin = "SELECT VARIANTDETAIL FROM BARCODE WHERE BCODE=@BCODE and MCODE=@MCODE";
                            // The variant JSON is read from the BARCODE row for this line's
                            // barcode and item.
                            string variantml = db.ExecuteScalar<string>(qvarin, new { BCODE = p.BC, MCODE = p.MCODE });

                            if (!string.IsNullOrEmpty(variantml))
                            {
                                // Without a target type, the JSON becomes a generic Json.NET
                                // token. A line with no stored JSON gets an empty string in
                                // VARIANTLIST.
                                p.VARIANTLIST = JsonConvert.DeserializeObject(variantml);
                            }
                            else
                            {
                                p.VARIANTLIST = "";
                            }
                        }

                        // A zero factor is stored as 1, so unit conversions on the loaded line
                        // multiply or divide by one.
                        if (p.ALTCONFACTOR == 0)
                            p.ALTCONFACTOR = 1;

                    }

                    // This branch runs only for Import vouchers whose CNDN_MODE is 10.
                    if (Mn.VoucherType == VoucherTypeEnum.Import && Mn.CNDN_MODE== 10)
                    {
                        // A missing header rate is taken from the first PURPROD line.
                        if (Mn.EXRATE == 0)
                        {
                            string qeex = "SELECT EXRATE FROM PURPROD WHERE VCHRNO =@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID";
                            // FirstOrDefault on decimals gives 0 when PURPROD has no row, so
                            // EXRATE then stays 0.
                            decimal exrate = db.Query<decimal>(qeex, new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid }).FirstOrDefault();
                            Mn.EXRATE = exrate;
                        }

                        // The import detail columns are aliased onto IMPORTDETAILS property names.
                        // When no row matches, IMPORTDETAILS becomes null.
                        Mn.IMPORTDETAILS = db.QueryFirstOrDefault<IMPORTDETAILS>("SELECT VCHRNO,DIVISION,PPNO as DOCUMENTNO,LCNO LCNUM,SUPPLIER,TAXABLEVALUE TAXABLE,NTAXABLEVALUE NOTAXABLE,VATVALUE VAT,NETVALUE NETAMOUNT,PHISCALID,STAMP,COMPANYID FROM PURMAIN_IMPORTDETAIL WHERE VCHRNO =@VCHRNO AND DIVISION=@DIVISION AND PHISCALID=@PHISCALID", new { VCHRNO = Vno, DIVISION = Div, PHISCALID = fiscalid });
                    }


                    // The transporter row is matched by VCHRNO and COMPANYID only, without
                    // division or fiscal year.
                    Mn.TransporterEway = db.Query<Transporter_Eway>("SELECT * FROM Transporter_Eway WHERE VCHRNO=@VCHRNO AND COMPANYID=@COMPANYID ", new { VCHRNO = Mn.VCHRNO,COMPANYID=Mn.COMPANYID }).FirstOrDefault();

                    return Mn;
                }
                catch (Exception ex)
                {
                    // The error goes to the shared handler with the exception attached. The caller
                    // gets the same null as for a voucher that was not found.
                    VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("LoadVoucher", ex.Message, ex));

                    return null;
                }
            }
        }
    }
}
