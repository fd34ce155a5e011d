/*
 * Allocates voucher numbers from the RMD_SEQUENCES table, computes bill totals and loads the
 * SETTING row together with its mapped accounts. Numbering takes two steps. A read method returns
 * the current CURNO for a sequence, creating the row at 1 if it is absent, and builds the voucher
 * strings. A separate update method later adds one to CURNO. Static methods use the
 * Core.ConnectionDbInfo connection string or a caller's command and fill an empty division or
 * fiscal id from COMPANY. Instance methods run on a caller's SqlTransaction through Dapper and
 * reject an empty division or fiscal id.
 */
using System;
using System.Data;
using System.Linq;
using Dapper;
using System.Data.SqlClient;
using BelneRa.Models;
using BelneRa.DataAccessLayer;
using Newtonsoft.Json;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Static members serve the ADO.NET command path. Instance members serve the transactional
    /// Dapper path. The class declares no fields, so calls share no state through it.
    /// </summary>
    public class GeneralBusinessMethods
    {
        #region Old
        /// <summary>
        /// Fills VCHRNO, CHALANNO and VNUM on Main from the current sequence value without
        /// advancing it, on a connection it opens itself. The prefix decides which sequence row is
        /// read. Vname only ends up in VOUCHERNAME when that row has to be created. The prefix
        /// falls back to Main.VoucherPrefix only when the series prefix is null, not when it is
        /// empty.
        /// </summary>
        public static void GetNextNumber(TrnMainBaseModel Main, VoucherSeries Vseries = null)
        {
            string Vname = "";


            using (SqlConnection conn = new SqlConnection(Core.ConnectionDbInfo.ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    string vno = "";
                    string Chalanno = "";
                    string NextNumber = string.Empty;

                    if (Vseries != null)
                    {
                        if (!string.IsNullOrEmpty(Vseries.VoucherName))
                            Vname = Vseries.VoucherName;
                        else
                            Vname = Main.VoucherName;
                        // With a series given, the sequence is the series' name and prefix, and
                        // the returned counter is discarded.
                        GetBillSequences(cmd, Main.VoucherAbbName, Vname, Vseries.Prefix ?? Main.VoucherPrefix, ref vno, ref Chalanno, ref NextNumber, Main.DIVISION);
                    }
                    else
                    {
                        // Only this branch stores the counter in Main.NextNumber. With a series,
                        // NextNumber keeps whatever value it had before.
                        Main.NextNumber = GetBillSequences(cmd, Main.VoucherAbbName, Main.VoucherName, Main.VoucherPrefix, ref vno, ref Chalanno, ref NextNumber, Main.DIVISION);
                    }

                    // These are the strings after GlobalClass.CreateVchrno has rewritten them, not
                    // the raw prefix plus number.
                    Main.VCHRNO = vno;
                    Main.CHALANNO = Chalanno;
                    Main.VNUM = NextNumber;

                }
            }
        }


        /// <summary>
        /// Overload that opens its own connection for a single read. The number it returns is not
        /// reserved, because nothing here increments CURNO.
        /// </summary>
        public static int GetBillSequences(string VoucherType, string VoucherName, string Series, ref string Vno, ref string Chalanno, ref string Vnum, string LDivision = "", string PhiscalID = "")
        {
            using (SqlConnection conn = new SqlConnection(Core.ConnectionDbInfo.ConnectionString))
            using (SqlCommand cmd = conn.CreateCommand())
            {
                conn.Open();
                return GetBillSequences(cmd, VoucherType, VoucherName, Series, ref Vno, ref Chalanno, ref Vnum, LDivision, PhiscalID);
            }
        }

        /// <summary>
        /// Reads CURNO for the sequence chosen by Series, fiscal id and division and returns it as
        /// the number to use. UpdateBillSequences must run later to advance it. The command needs
        /// an open connection. Vno and Chalanno first become Series plus the number: Series "SI"
        /// with CURNO 41 gives "SI41". All three ref strings are then replaced by the results of
        /// GlobalClass.CreateVchrno.
        /// </summary>
        public static int GetBillSequences(IDbCommand Cmd, string VoucherType, string VoucherName, string Series, ref string Vno, ref string Chalanno, ref string Vnum, string LDivision = "", string PhiscalID = "")
        {
            // An empty division or fiscal id is filled from COMPANY, taking the first column of
            // the first row that ExecuteScalar returns.
            if (string.IsNullOrEmpty(LDivision))
            {
                Cmd.CommandText = "SELECT INITIAL FROM COMPANY";
                LDivision = Cmd.ExecuteScalar().ToString();
            }

            if (string.IsNullOrEmpty(PhiscalID))
            {
                Cmd.CommandText = "select phiscalid from COMPANY";
                PhiscalID = Cmd.ExecuteScalar().ToString();
            }
            
            try
            {
                int i;
                var Vname = GlobalClass.getVname(Series);
                // ISNULL turns a stored null CURNO into 0. A missing row makes ExecuteScalar
                // return null, which selects the insert branch. Division is compared with LIKE, so
                // % or _ in the value act as wildcards.
                Cmd.CommandText = "SELECT ISNULL(CURNO, 0) CURNO FROM RMD_SEQUENCES WHERE VNAME = @vname AND PhiscalID = @PhiscalID AND division LIKE @LDivision";
                SqlParameter parameter = new SqlParameter("@vname", SqlDbType.VarChar);
                parameter.Value = Vname;
                Cmd.Parameters.Add(parameter);

                SqlParameter _PhiscalID = new SqlParameter("@PhiscalID", SqlDbType.VarChar);
                _PhiscalID.Value = PhiscalID;
                Cmd.Parameters.Add(_PhiscalID);

                SqlParameter _LDivision = new SqlParameter("@LDivision", SqlDbType.VarChar);
                _LDivision.Value = LDivision;
                Cmd.Parameters.Add(_LDivision);

                var curNo = Cmd.ExecuteScalar();
                if (curNo != null)
                {
                    i = Convert.ToInt32(curNo);
                    Vno = Series + Convert.ToString(i);
                    Chalanno = Vno;

                }
                else
                {
                    // A new sequence starts at CURNO 1, with both DIV and DIVISION set to the
                    // division. The @vname, @LDivision and @PhiscalID parameters added for the
                    // SELECT are still on the command and are reused here. Only @VoucherType and
                    // @VoucherName are added.
                    Cmd.CommandText = "INSERT INTO RMD_SEQUENCES(VNAME, CURNO, DIV, DIVISION, VoucherType, VOUCHERNAME, PhiscalID) VALUES(@vname, 1, @LDivision, @LDivision, @VoucherType, @VoucherName, @PhiscalID)";
                    SqlParameter _VoucherType = new SqlParameter("@VoucherType", SqlDbType.VarChar);
                    _VoucherType.Value = VoucherType;
                    Cmd.Parameters.Add(_VoucherType);

                    SqlParameter _VoucherName = new SqlParameter("@VoucherName", SqlDbType.VarChar);
                    _VoucherName.Value = VoucherName;
                    Cmd.Parameters.Add(_VoucherName);

                    Cmd.ExecuteNonQuery();
                    // The first number handed out is 1, matching the stored CURNO, so the later
                    // increment moves the row to 2.
                    i = 1;
                    Vno = Series + Convert.ToString(i);
                    Chalanno = Vno;
                }
                (Vnum, Vno, Chalanno) = GlobalClass.CreateVchrno(Vno, LDivision, PhiscalID);
                return i;
            }
            catch (Exception ex)
            {
                // Any failure in the lookup or insert is rethrown as the exception
                // GlobalClass.GetRootException returns for it.
                throw GlobalClass.GetRootException(ex);
            }

        }


        /// <summary>
        /// Adds one to CURNO for the sequence chosen by Series, fiscal id and division, and stamps
        /// LastTransactionDate with the server's current date. It is the second half of the read in
        /// GetBillSequences and needs a command with an open connection. When no row matches, the
        /// UPDATE changes nothing and raises no error.
        /// </summary>
        public static string UpdateBillSequences(IDbCommand Cmd, string VoucherType, string VoucherName, string Series, string LDivision = "", string PhiscalID = "", string terminal = "")
        {
            string VN = "";
            string Vname = GlobalClass.getVname(Series);

            try
            {
                if (string.IsNullOrEmpty(LDivision))
                {
                    Cmd.CommandText = "SELECT INITIAL FROM COMPANY";
                    LDivision = Cmd.ExecuteScalar().ToString();
                }

                if (string.IsNullOrEmpty(PhiscalID))
                {
                    Cmd.CommandText = "select phiscalid from COMPANY";
                    PhiscalID = Cmd.ExecuteScalar().ToString();
                }

                Cmd.CommandText = "Update RMD_SEQUENCES set Curno = Curno + 1, LastTransactionDate = CONVERT(DATE, GETDATE()) where VNAME = @vname and PhiscalID = @PhiscalID and division like @LDivision";
                // Clearing first drops the @vname, @PhiscalID and @LDivision parameters that a
                // GetBillSequences call on the same command leaves behind. Otherwise they would be
                // added a second time.
                Cmd.Parameters.Clear();
                Cmd.Parameters.Add(new SqlParameter("@vname", SqlDbType.VarChar) { Value = Vname });
                Cmd.Parameters.Add(new SqlParameter("@PhiscalID", SqlDbType.VarChar) { Value = PhiscalID });
                Cmd.Parameters.Add(new SqlParameter("@LDivision", SqlDbType.VarChar) { Value = LDivision });
                // ExecuteScalar gives null when the statement returns no result set. The ?. then
                // keeps this from throwing and leaves VN equal to Series alone, e.g. "SI".
                VN = Series + Cmd.ExecuteScalar()?.ToString();
                return VN;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Distributor

        /// <summary>
        /// Reads the current counter and builds the voucher strings inside the caller's
        /// transaction. The number is consumed only when updateBillSequencesNew runs on the same
        /// transaction. An empty division or fiscal id throws before any query runs. The prefix is
        /// both the key looked up through getVname and the text placed before the number.
        /// </summary>
        public int getBillSequenceNew(SqlTransaction tran, string voucherPrefix, string division, string phiscalid, string vouchername, ref string Vno, ref string Chalanno, ref string Vnum, ConnectingUser conUser)
        {
            try
            {
                var Vname = getVname(voucherPrefix);
                if (String.IsNullOrEmpty(division))
                {
                    throw new Exception("Division Empty Detected...");
                }
                if (String.IsNullOrEmpty(phiscalid))
                {
                    throw new Exception("Fiscal Year Empty detected...");
                }
                // UPDLOCK with HOLDLOCK keeps the matching row, or its key range when the row is
                // missing, locked until the transaction ends. A second transaction reading the
                // same sequence therefore waits instead of receiving the same number.
                string query = "SELECT isnull(CURNO,0) CURNO FROM RMD_SEQUENCES WITH (UPDLOCK, HOLDLOCK) WHERE VNAME = @vname and PhiscalID = @phiscalid and division like @division";
                // Dapper returns 0 for ExecuteScalar<int> when no row matches, so an absent
                // sequence takes the insert branch.
                int i = tran.Connection.ExecuteScalar<int>(query, new
                {
                    vname = Vname,
                    phiscalid = phiscalid,
                    division = division
                }, tran);
                if (i == 0)
                {
                    // The prefix is stored as VoucherType. The new row starts at CURNO 1, which is
                    // also the number returned.
                    query = $"INSERT INTO RMD_SEQUENCES (VNAME, CURNO, DIV, DIVISION, VoucherType, VOUCHERNAME, PhiscalID) VALUES (@vname, 1, @division, @division, @voucherPrefix, @vouchername, @phiscalid)";
                    tran.Connection.Execute(query, new
                    {
                        vname = Vname,
                        division = division,
                        voucherPrefix = voucherPrefix,
                        vouchername = vouchername,
                        phiscalid = phiscalid
                    }, tran);
                    i = 1;
                }
                Chalanno = voucherPrefix + i.ToString();
                Vnum = voucherPrefix + i.ToString();
                // Example: prefix "SI", number 7, division "D1" and fiscal id "F1" give Chalanno
                // and Vnum "SI7". Vno becomes "SI7-D1-F1", or "SI7-D1-F1-T" when isLive is 0.
                string _Vno  = voucherPrefix + i.ToString() + "-" + division + "-" + phiscalid;
                Vno = conUser.systemsettings.isLive== 0 ? _Vno + "-T" : _Vno;
                return i;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Recomputes each line's AMOUNT and NETAMOUNT, then sums the lines into the header totals,
        /// changing TM in place and returning the same object. An empty ProdList gives zero for
        /// every total and for the round-off.
        /// </summary>
        public TrnMainBaseModel BillCalcu(TrnMainBaseModel TM, ConnectingUser conUser)
        {
            foreach (TrnProd p in TM.ProdList)
            {
                p.AMOUNT = p.Quantity * p.ALTRATE;
                // A line's net adds taxable, non-taxable, service charge and VAT. AMOUNT (quantity
                // times ALTRATE) does not feed into it.
                p.NETAMOUNT = (p.TAXABLE + p.NONTAXABLE + p.SERVICETAX + (p.VAT));
            }
            TM.TOTAMNT = TM.ProdList.Sum(x => x.AMOUNT);
            TM.TOTALINDDISCOUNT = TM.ProdList.Sum(x => x.INDDISCOUNT);
            TM.TOTALLOYALTY = TM.ProdList.Sum(x => x.LOYALTY);
            TM.TOTALPROMOTION = TM.ProdList.Sum(x => x.PROMOTION);
            // DCAMNT and TOTALDISCOUNT both receive the same DISCOUNT sum.
            TM.DCAMNT = TM.ProdList.Sum(x => x.DISCOUNT);
            TM.ServiceCharge = TM.ProdList.Sum(x => x.SERVICETAX);
            TM.TAXABLE = TM.ProdList.Sum(x => x.TAXABLE);
            TM.NONTAXABLE = TM.ProdList.Sum(x => x.NONTAXABLE);
            TM.VATAMNT = TM.ProdList.Sum(x => x.VAT);
            TM.NETWITHOUTROUNDOFF = TM.ProdList.Sum(x => x.NETAMOUNT);
            TM.TOTALDISCOUNT = TM.ProdList.Sum(x => x.DISCOUNT);
            // Math.Round without a mode rounds halves to even. 1234.60 gives 1235 with ROUNDOFF
            // 0.40, and 1234.30 gives 1234 with ROUNDOFF -0.30. 1234.50 gives 1234, while 1235.50
            // gives 1236.
            decimal RoundNetAmount = TM.NETAMNT = Math.Round(TM.NETWITHOUTROUNDOFF);
            TM.ROUNDOFF = TM.NETAMNT - TM.NETWITHOUTROUNDOFF;
            return TM;
        }

        /// <summary>
        /// Adds one to CURNO and sets LastTransactionDate to the current date on the caller's
        /// transaction, after getBillSequenceNew has read the row there. When both run on the same
        /// transaction, the update lock from that read is still held, so no other transaction can
        /// take the number in between. A missing row changes nothing and raises no error.
        /// </summary>
        public void updateBillSequencesNew(SqlTransaction tran, string voucherPrefix, string division, string phiscalid)
        {
            try
            {
                var Vname = getVname(voucherPrefix);
                if (String.IsNullOrEmpty(division))
                {
                    throw new Exception("Division Empty Detected...");
                }
                if (String.IsNullOrEmpty(phiscalid))
                {
                    throw new Exception("Fiscal Year Empty detected...");
                }
                string query = "Update RMD_SEQUENCES  set Curno=Curno +1, LastTransactionDate = CONVERT(DATE, GETDATE())  where VNAME=@vname and PhiscalID=@phiscalid and division like @division";
                tran.Connection.Execute(query, new
                {
                    vname = Vname,
                    phiscalid = phiscalid,
                    division = division
                }, tran);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }


        /// <summary>
        /// Maps a two-letter voucher prefix to the VNAME used in RMD_SEQUENCES, e.g. "SI" to
        /// "Sales". Any other value is returned unchanged. A null Series falls to the default and
        /// returns null.
        /// </summary>
        public string getVname(string Series)
        {
            switch (Series)
            {
                case "AI":
                    return "AbbSumSales";
                case "SI":
                    return "Sales";
                case "TI":
                    return "VAT";
                case "PI":
                    return "Purchase";
                case "JV":
                    return "Journal";
                case "CN":
                    return "VatReturn";
                case "DN":
                    return "DebitNote";
                case "RE":
                    return "SALESREVERSE";
                case "IC":
                    return "ICSales";
                case "IR":
                    return "ICSReturn";
                case "IS":
                    return "Issue";
                case "DM":
                    return "StockSettlement";
                case "SA":
                    return "Stockadjustment";
                case "RC":
                    return "Receipe";
                case "TR":
                    return "BTransferIn";
                case "TO":
                    return "BranchTransfer";
                case "DL":
                    return "Delivery";
                case "DR":
                    return "DReturn";
                case "PV":
                    return "EXPENSE";
                case "RV":
                    return "INCOME";
                case "SO":
                    return "SalesOrder";
                case "PO":
                    return "SupplierOrder";
                case "OB":
                    return "AcOPBill";
                case "AO":
                    return "PartyOB";
                case "OP":
                    return "OPBILL";
                case "GR":
                    return "GoodsReceived";
                case "ES":
                    return "Estimate";
                case "PP":
                    return "PerformaInvoice";
                case "PD":
                    return "ProductionEntry";
                case "RL":
                    return "RecurringLog";
                case "BT":
                    return "BatchIDTransfer";
                default:
                    return Series;
            }
        }


        /// <summary>
        /// Reads the settings row with its mapped accounts into a SystemSettings through Dapper.
        /// Dapper opens the closed connection itself and maps columns to properties by name, so the
        /// aliases decide which property receives each value.
        /// </summary>
        public SystemSettings getSettingFromDB(string conString)
        {
            using (SqlConnection myConnection = new SqlConnection(conString))
            {

                // Derived table A pivots rmd_taxcharges_config into one row, each column holding
                // the TRNAC whose PARTICULARS matches. max gives null when there is no match and
                // picks the largest when several rows match. An aggregate without GROUP BY always
                // yields exactly one row, so the cross join keeps one row per SETTING row. With
                // ISVATINPERCENTAGE set and decimal values, a stored 13 gives VATCONRATE
                // (100+13)/100 = 1.13 and VATRate 0.13. Without it, a stored 1.13 is kept and
                // VATRate is 0.13.
                string oString = $@"
					 SELECT ISNULL(ShowPrintPreview,1)ShowPrintPreview,PERFOMASOBILLMODE,EnableProperExpTracking, EnableNonTaxableSales,ShowTiRefNOInCN, INVBASEPROFORMA,  ISNULL(DISPLAY,0) DISPLAY,EnableBatch,enableCostCenter,REFBILLCOMPULSORINCNOTE,CASE WHEN ISNULL(ISVATINPERCENTAGE,0)=0 THEN VATCONRATE   ELSE (100+VATCONRATE)/100 END as VATCONRATE,EnableServiceCharge,NBATCHWISEPRICE BATCHWISEPRICE,BILLINGMODE,VatExcludingRate,ENABLE_ECS,ECSRATE,EnableTelcomDevices,REFBILLCOMPULSORINDNOTE,EnableBillFormatInBilling,APPTYPE,ENABLEOFFLINESALE,BarcodeBaseBilling GblBarcodeWiseBilling,SaveMemberInCustomerProfile,printermode PRINTERMODE,SyncToCBMS,
CASE WHEN ISNULL(ISVATINPERCENTAGE,0)=0 THEN VATCONRATE - 1  ELSE VATCONRATE/100 END as VATRate, RefNoReqInvEntry,CompanyType,'pc001' as PCL,MANUALCODE,DUPLICATEITEM,ENABLE_COLOR_GROUP_MAPPING,CREATE_CPROFILE_AS_MEMBER,REPHEADING_FONTNAME,REPHEADING_FONTSIZE,REPDETAIL_FONTNAME,REPDETAIL_FONTSIZE,REPTOTAL_FONTNAME,REPTOTAL_FONTSIZE,EnableMembershipModule,PrefixForRefNoInVEntry,ENABLEMULTISPRINTFORMAT,ENABLE_SALESMAN_ROUTE,CentralDatabase CentralDb,EnableAmdinSB,EnableCentralMasterCreation,PODELIVERYMODE,ENABLEDEFAULTEXPIRYDATEENTRY,
OPENINGBULKCOLUMN,ENABLEOFFLINEPRINT,HALTSPRICECHAGEDASKED,ENABLEWSALESRATEBILLING,ENABLEEXTRACATEGORY, EnableAcBaseBranchTransfer,
ENABLEWARRANTYPERIOD ,ENABLE_LOYALTY_APP,EnableBatchWisePrice,centralizeddbmode,UserwiseDivision,EnableBackendBilling,ITEMGROUPCODELEVEL,enableDayWiseMfgEXPDate,EnableVariantCategory,showConFactorInGrid,enableTransferOutApproval,ENABLE_GRN_IN_PI,DIVISIONWISEACLISTING,ISUSEDFORDMS,IMPORTPOBILLMODE,ENABLE_QUOTATTION_INSO,ENABLEPOAPPROVAL,DISACCOUNTINGINSBILLING,ENABLE_WSRATE_INSORDER,ENABLE_VTEXCLUDINGRATE_INSORDER,SHOWTRNDATE,RATECHANGE_IN_POBASEPI,ENABLE_NETAMOUNT_EDIT,ENABLERATEGROUP,EnableMixedTenderMode GblEnableMixedTenderMode,DEFAULT_ALL_DIV_INREPORT,ENABLEMANUALSALESRETURN,EnableCommissionCalculation,EnableRecurringItem,NBarcodeBaseBilling,SOREFERENCE_REQUIRED,EnableMenucodeGenerationInEdit,ShowStockInProductMaster,EnableMultiFiscalYear,
EnableProductWiseAccMapping,HASANOTHER_PCL,EnableWSRateGroup,ABBlimit,EnablePIReferenceInTransferOut,EnableCompanyWiseNotification,DisableDuplicateItemEntry,CheckSaleableQtyInSO,AllowPurchaseWithoutVATNO,EnableContractPrice,ENABLETAXCATEGORY,DefaultFilterIndex,EnableInDisCalculationInTi,EnableStockAdjustment,HideServiceItemsInPI,DMS_PURCHASERETURN_APPROVAL,ISDMS_ENABLESALESRETURNTYPE,ISDMSMASTER,IS_FREEQTY,ALLOWCOUNTERSALES, COMPANYNAME,BKLOC,isnull(isLIVE,0) isLIVE,isnull(ENABLE_SOINTI,0) ENABLE_SOINTI,enablePriceMaster,AUTOCODEMODE,BUSINESSTYPE,TakeDefaultDate,enablePurchaseOrder,ISNULL(IsCalnevioDMS,0) IsCalnevioDMS,compulsoryhscodeinput,ISNULL(IsNordeTorDMS,0) IsNordeTorDMS,CompanyName as [CompanyNameForPCL],EnableRoundoff,OpeningEditLockDate,A.* FROM SETTING,(select 
        max(case when PARTICULARS = 'SalesAc' then TRNAC end) as SalesAc,
		 max(case when PARTICULARS = 'PurchaseAc' then TRNAC end) as PurchaseAc,
		  max(case when PARTICULARS = 'CashAc' then TRNAC end) as CashAc,
		   max(case when PARTICULARS = 'VATAc' then TRNAC end) as VATAc,
		   max(case when PARTICULARS = 'DiscountAc' then TRNAC end) as DiscountAc,
		    max(case when PARTICULARS = 'RoundOffAc' then TRNAC end) as RoundOffAc,
			 max(case when PARTICULARS = 'ServiceTaxAc' then TRNAC end) as ServiceTaxAc,
			  max(case when PARTICULARS = 'IGST PAYABLE' then TRNAC end) as [IGST_PAYABLE],
			   max(case when PARTICULARS = 'SGST PAYABLE' then TRNAC end) as [SGST_PAYABLE],
			    max(case when PARTICULARS = 'PurchaseReturnAc' then TRNAC end) as PurchaseReturnAc,
				 max(case when PARTICULARS = 'SalesReturnAc' then TRNAC end) as SalesReturnAc,
				  max(case when PARTICULARS = 'AccountForBalancingOpeningBalance' then TRNAC end) as AccountForBalancingOpeningBalance,
				   max(case when PARTICULARS = 'BANK' then TRNAC end) as BANK,
				    max(case when PARTICULARS = 'SundryDebtors' then TRNAC end) as SundryDebtors,
					 max(case when PARTICULARS = 'CGST PAYABLE' then TRNAC end) as CGST_PAYABLE,
					  max(case when PARTICULARS = 'IGST RECEIVABLE' then TRNAC end) as IGST_RECEIVABLE,
					   max(case when PARTICULARS = 'CGST RECEIVABLE' then TRNAC end) as CGST_RECEIVABLE,
					    max(case when PARTICULARS = 'SGST RECEIVABLE' then TRNAC end) as SGST_RECEIVABLE,
						 max(case when PARTICULARS = 'OPENING STOCK' then TRNAC end) as OPENING_STOCK,
						  max(case when PARTICULARS = 'CLOSING STOCK' then TRNAC end) as CLOSING_STOCK,
						   max(case when PARTICULARS = 'STOCK IN HAND' then TRNAC end) as [STOCK_IN_HAND],
						    max(case when PARTICULARS = 'IGST PAYABLE RCM' then TRNAC end) as [IGST_PAYABLE_RCM],
			                  max(case when PARTICULARS = 'SGST PAYABLE RCM' then TRNAC end) as [SGST_PAYABLE_RCM],
			                   max(case when PARTICULARS = 'CGST PAYABLE RCM' then TRNAC end) as CGST_PAYABLE_RCM,
					             max(case when PARTICULARS = 'IGST RECEIVABLE RCM' then TRNAC end) as IGST_RECEIVABLE_RCM,
					               max(case when PARTICULARS = 'CGST RECEIVABLE RCM' then TRNAC end) as CGST_RECEIVABLE_RCM,
					                 max(case when PARTICULARS = 'SGST RECEIVABLE RCM' then TRNAC end) as SGST_RECEIVABLE_RCM,
                                       max(case when PARTICULARS = 'SundryCreditors' then TRNAC end) as SundryCreditors,
                                        max(case when PARTICULARS = 'TDS_PAYABLE' THEN  TRNAC end) as TDS_PAYABLE,
                                            max(case when PARTICULARS = 'TDS_RECEIVABLE' THEN  TRNAC end) as TDS_RECEIVABLE,
                                              max(case when PARTICULARS = 'Vat_Purchase' THEN  TRNAC end) as Vat_Purchase,
                                               max(case when PARTICULARS = 'Vat_Sales' THEN  TRNAC end) as Vat_Sales,
                                                 max(case when PARTICULARS = 'BRANCHTRANSFERIN' THEN  TRNAC end) as BranchTransferInAc,
                                                  max(case when PARTICULARS = 'BRANCHTRANSFEROUT' THEN  TRNAC end) as BranchTransferOutAc,   
                                                    max(case when PARTICULARS = 'CASHINHAND_AC' THEN  TRNAC end) as CASHINHAND_AC ,
                                                  max(case when PARTICULARS = 'IMPORTPURCHASEAC' THEN  TRNAC end) as IMPORTPURCHASEAC,
                                                  max(case when PARTICULARS = 'DISCOUNTONSALESAC' THEN  TRNAC end) as DISCOUNTONSALESAC 
                     FROM rmd_taxcharges_config) A";
                // Returns the first row when SETTING holds several, and null when it holds none.
                return myConnection.QueryFirstOrDefault<SystemSettings>(oString);
            }

        }
        #endregion
    }
}
