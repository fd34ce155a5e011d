/*
 * Writes a voucher's ledger side using the caller's open connection and transaction, and loads a
 * voucher from tables chosen by voucher type. Each save method reads the shared Main voucher
 * model. SaveTrantranToDatabase may first rewrite Main.TrntranList for multi-sales setups, then
 * validates it and inserts ledger lines, their subledger lines and any addition lines.
 * SaveRMDJournalToDatabase condenses the same list into one journal row per entry serial number,
 * so calling it after SaveTrantranToDatabase changes what it receives.
 * UpdateNONINVENTORYDIVISIONWISERATE refreshes division rates for recipe items that use the
 * voucher's products. Errors propagate to the caller, which decides commit or rollback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using BelneRa.Helper;
using BelneRa.Models;
using BelneRa.DataAccessLayer;


namespace BelneRa.BusinessModels
{
    public partial class TrnmainSaveAndLoad : BaseDataAccess
    {
        /// <summary>
        /// Upserts into MENUITEM_DIVISIONWISE_RATE the cost rate of each recipe whose raw-material
        /// codes appear among this voucher's rows in TableProd, keyed by item code and the
        /// voucher's division. An existing row is updated only when its rate differs, a missing one
        /// is inserted, and the return is the affected-row count. TableProd is placed into the SQL
        /// text directly rather than bound as a parameter.
        /// </summary>
        public virtual int UpdateNONINVENTORYDIVISIONWISERATE(IDbConnection SaveCon, IDbTransaction SaveTran, string TableProd = "RMD_TRNPROD")
        {
            try
            {
                // The inner query picks distinct recipe numbers (ENO) from RECEIPEPROD whose
                // RMCODE is a product on this voucher, division and fiscal year, then joins
                // RECEIPECOST for each recipe's MCODE and CRATE; the source division is the
                // voucher's own @DIVISION.
                var query = @"merge MENUITEM_DIVISIONWISE_RATE as A
					using(SELECT A.ENO,b.MCODE,B.CRATE,@DIVISION DIVISION FROM (
					SELECT DISTINCT ENO FROM RECEIPEPROD  WHERE RMCODE IN (SELECT MCODE FROM " + TableProd + @" 
							WHERE VCHRNO = @VCHRNO AND DIVISION =@DIVISION AND PhiscalID=@PHISCALID) 
					) AS A INNER JOIN RECEIPECOST B ON A.ENO=B.ENO) as B
					on a.mcode=b.mcode and a.division = b.division
					when matched AND (A.CRATE <> B.CRATE)
					then
					UPDATE  SET CRATE = B.CRATE,STAMP=@STAMP
					when not matched
					then
					insert(DIVISION,MCODE,CRATE,STAMP)
					VALUES(b.division,b.mcode,b.crate,@STAMP);";

                // Runs on the caller's transaction, so the rate change commits or rolls back
                // together with the rest of the voucher.
                return SaveCon.Execute(query, new { Main.VCHRNO, Main.DIVISION, Main.PhiscalID, Main.STAMP }, SaveTran);
            }
            catch (Exception)
            {
                throw;
            }
        }

      

        /// <summary>
        /// Inserts Main.TrntranList into TableTran, followed by subledger lines and
        /// Main.AdditionTranList. Throws on an empty list, unbalanced debits and credits, a cheque
        /// number reused on the same PA account in another voucher, a blank A_ACID or B_ACID, or an
        /// opening balance already entered for the account. Returns the affected-row count of the
        /// last insert that ran, not a sum over all inserts.
        /// </summary>
        public virtual int SaveTrantranToDatabase(System.Data.IDbConnection SaveCon, System.Data.IDbTransaction SaveTran, string TableTran = "RMD_TRNTRAN", ConnectingUser conUser = null)
        {

            // With multi-sales on, the single sales-account line of a sales, return or exchange
            // voucher is replaced by one line per product sales account, so the sales amount is
            // split by each product's account.
            if (conUser != null && conUser.systemsettings.MultiSales > 0)
            {
                if (Main.VoucherType == VoucherTypeEnum.Sales || Main.VoucherType == VoucherTypeEnum.Sales_Return || Main.VoucherType == VoucherTypeEnum.Sales_Exchange)
                {
                    List<TrnTran> _tl = new List<TrnTran>();

                    foreach (TrnProd _p in Main.ProdList)
                    {

                        var _pd = new DataAccessLayer.Product(_p.MCODE);
                        var _ttr = new TrnTran();
                        // A sale credits each product's SAC account with the line
                        // amount; a return or exchange debits the SRAC account instead.
                        if (Main.VoucherType == VoucherTypeEnum.Sales)
                        {
                            _ttr.VCHRNO = Main.VCHRNO;
                            _ttr.DIVISION = Main.DIVISION;
                            _ttr.PhiscalID = Main.PhiscalID;
                            _ttr.A_ACID = _pd.SAC;
                            _ttr.CRAMNT = _p.AMOUNT;
                            _ttr.COMPANYID = Main.COMPANYID;
                        }
                        else
                        {
                            _ttr.VCHRNO = Main.VCHRNO;
                            _ttr.DIVISION = Main.DIVISION;
                            _ttr.PhiscalID = Main.PhiscalID;
                            _ttr.A_ACID = _pd.SRAC;
                            _ttr.DRAMNT = _p.AMOUNT;
                            _ttr.COMPANYID = Main.COMPANYID;
                        }
                        _tl.Add(_ttr);
                    }

                    // Lines sharing an account are merged; e.g. products on SAC S1 for 100 and 50
                    // and one on S2 for 30 give S1 credit 150 and S2 credit 30. Each group keeps
                    // only the account and sums, and the remaining fields are copied from the
                    // sales line below.
                    var ngl = _tl.GroupBy(X => X.A_ACID).Select(grp => new TrnTran()
                    {
                        A_ACID = grp.Key,
                        CRAMNT = grp.Sum(amt => amt.CRAMNT),
                        DRAMNT = grp.Sum(at => at.DRAMNT)
                    });


                    // SingleOrDefault throws if more than one line uses the configured SalesAc;
                    // that line's header fields, including B_ACID and narration, are copied onto
                    // every new line.
                    var _st = Main.TrntranList.Where(p => p.A_ACID == conUser.systemsettings.SalesAc).SingleOrDefault();

                    foreach (var T in ngl)
                    {
                        T.VCHRNO = _st.VCHRNO;
                        T.DIVISION = _st.DIVISION;
                        T.PhiscalID = _st.PhiscalID;
                        T.CHALANNO = _st.CHALANNO;
                        T.CostCenter = _st.CostCenter;
                        T.NARATION = _st.NARATION;
                        T.B_ACID = _st.B_ACID;
                        T.COMPANYID = _st.COMPANYID;
                        Main.TrntranList.Add(T);
                    }

                    // The original sales-account line is dropped so that only the per-product
                    // lines carry the sales amount.
                    Main.TrntranList.Remove(_st);
                }


            }


            if (Main.TrntranList == null || Main.TrntranList.Count == 0)
            {
                throw new Exception("Tranlist is empty");
            }
            #region Validations
            // Allows a difference up to 0.0000001 for decimal rounding; e.g. total debit 500.00
            // against credit 499.99 throws.
            if (Math.Abs(Main.TrntranList.Sum(dramnt => dramnt.DRAMNT) - Main.TrntranList.Sum(cramnt => cramnt.CRAMNT)) > 0.0000001M)
            {
                throw new Exception("Debit Amount and Credit Amount do not match");
            }
            foreach (TrnTran _t in Main.TrntranList)
            {
              
                if (string.IsNullOrEmpty(_t.ChequeNo) == false)
                {
                    // Only accounts whose code starts with PA, in either case, are checked for
                    // reused cheques; the lookup reads TRNTRAN, not TableTran, and excludes this
                    // voucher so re-saving it does not match its own rows.
                    if (_t.A_ACID.Substring(0, 2).ToUpper() == "PA")
                    {
                        string chqno = SaveCon.ExecuteScalar<string>("SELECT VCHRNO FROM TRNTRAN WHERE CHEQUENO =@ChequeNo and vchrno !=@VCHRNO and a_acid=@A_ACID and a_acid like 'pa%'", new { _t.ChequeNo, Main.VCHRNO, _t.A_ACID }, SaveTran);
                        if (string.IsNullOrEmpty(chqno) == false)
                        {
                            throw new Exception("Duplicate Cheque Number Detected : " + _t.ChequeNo);
                        }
                    }
                }
                if (string.IsNullOrEmpty(_t.A_ACID))
                {
                    throw new Exception("Transaction Account(A_ACID) is not properly set of:" + _t.B_ACID);
                }
                if (string.IsNullOrEmpty(_t.B_ACID))
                {
                    throw new Exception("Transaction Account(B_ACID) is not properly set " + _t.A_ACID);
                }
                #region CheckOpeningBalance is already Existed
                // For OB and AO vouchers each account may hold an opening balance on one voucher
                // only; the balancing account from system settings is exempt from this check.
                if (Main.VoucherAbbName == "OB" || Main.VoucherAbbName == "AO")
                {
                    var ps=  SaveCon.ExecuteScalar<string>("SELECT VCHRNO FROM TRNTRAN WHERE " +
                        "A_ACID=@A_ACID AND VOUCHERTYPE IN ('OB','AO') AND VCHRNO!=@VCHRNO AND a_acid !=@BalancingAcid", new { _t.A_ACID, _t.VCHRNO, BalancingAcid = conUser.systemsettings.AccountForBalancingOpeningBalance }, SaveTran);
                    if (!string.IsNullOrEmpty(ps))
                    {
                        throw new Exception("Opening Balance is already Entered for Account id:" + _t.A_ACID + " on Voucher Number: " + ps);
                    }
                }
                #endregion
            }
            #endregion
            try
            {
                // Every line gets the voucher's STAMP before the insert because the statement
                // binds @STAMP from each line.
                Main.TrntranList.ToList().ForEach(X => X.STAMP = Main.STAMP);
                // VoucherType is written as Main.VoucherAbbName spliced into the SQL text, not
                // taken from each line; all other columns bind from line properties.
                string insqry = "Insert into " + TableTran + "(VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO,STAMP,COMPANYID)values(@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,@NARATION1,\'" + Main.VoucherAbbName + "\',@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@PhiscalID,@SNO,@STAMP,@COMPANYID)";

                // Dapper runs the insert once per element of the list and returns the total rows
                // affected across them.
                var a34 = SaveCon.Execute(insqry, Main.TrntranList, SaveTran);
                foreach (TrnTran _t in Main.TrntranList)
                {
                    // Subledger rows are written only for lines whose account item is loaded and
                    // flagged HASSUBLEDGER; they receive the voucher's STAMP and guid before being
                    // inserted.
                    if (_t.AccountItem != null)
                    {
                        if (_t.AccountItem.HASSUBLEDGER != 0)
                        {
                            if (_t.SubledgerTranList != null && _t.SubledgerTranList.Count > 0)
                            {
                                _t.SubledgerTranList.ToList().ForEach(X => X.STAMP = Main.STAMP);
                                _t.SubledgerTranList.ToList().ForEach(X => X.guid = Main.guid);
                                insqry = "insert into RMD_SUBLEDGERTRAN(VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,VoucherType,PhiscalID,SNO,STAMP,guid)VALUES(@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,'" + Main.VoucherAbbName + "',@PhiscalID,@SNO,@STAMP,@guid)";
                                a34 = SaveCon.Execute(insqry, _t.SubledgerTranList, SaveTran);
                            }
                        }
                    }
                }
                if (Main.AdditionTranList != null)
                {
                    if (Main.AdditionTranList.Count >= 1)
                    {
                        Main.AdditionTranList.ToList().ForEach(X => X.STAMP = Main.STAMP);
                        // Addition lines go to the same table but without COMPANYID, and their
                        // subledger rows bind MultiJournalSNo instead of SNO and guid.
                        insqry = "Insert into " + TableTran + "(VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,NARATION1,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,PhiscalID,SNO,STAMP)values(@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,@NARATION1,\'" + Main.VoucherAbbName + "\',@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@PhiscalID,@SNO,@STAMP)";
                        a34 = SaveCon.Execute(insqry, Main.AdditionTranList, SaveTran);
                        foreach (TrnTran _t in Main.AdditionTranList)
                        {
                            if (_t.AccountItem.HASSUBLEDGER != 0)
                            {
                                if (_t.SubledgerTranList != null && _t.SubledgerTranList.Count > 0)
                                {
                                    _t.SubledgerTranList.ToList().ForEach(X => X.STAMP = Main.STAMP);
                                    insqry = "insert into RMD_SUBLEDGERTRAN(VCHRNO,CHALANNO,DIVISION,A_ACID,DRAMNT,CRAMNT,B_ACID,NARATION,TOACID,VoucherType,PhiscalID,MultiJournalSNo,STAMP)VALUES(@VCHRNO,@CHALANNO,@DIVISION,@A_ACID,@DRAMNT,@CRAMNT,@B_ACID,@NARATION,@TOACID,\'" + Main.VoucherAbbName + "\',@PhiscalID,@MultiJournalSNo,@STAMP)";
                                    a34 = SaveCon.Execute(insqry, _t.SubledgerTranList, SaveTran);
                                }
                            }
                        }
                    }
                }
                // a34 holds the count from whichever Execute ran last.
                return a34;
            }
            catch (Exception x)
            {
                throw x;
            }
        }
        /// <summary>
        /// Writes one RMD_JOURNAL row per EntrySNo in Main.TrntranList and returns the rows
        /// inserted, or returns 0 without touching the database when the list is null or empty.
        /// </summary>
        public virtual int SaveRMDJournalToDatabase(IDbConnection SaveCon, IDbTransaction SaveTran, string TableTran = "RMD_TRNTRAN")
        {

            if (Main.TrntranList == null || Main.TrntranList.Count == 0)
            {
                return 0;
            }
            // Grouping by EntrySNo merges the lines of one entry; e.g. EntrySNo 3 with debits 100
            // and 20 becomes one row with DRAMNT 120, while unsummed fields such as ACID and
            // ChequeNo come from the group's first line.
            var glist = (from p in (Main.TrntranList) group p by p.EntrySNo into g select g).ToArray();
            IEnumerable<TRmdJournal> _TRJ = from g in glist
                                            select new TRmdJournal()
                                            {
                                                DRAMNT = g.ToList().Sum(x => x.DRAMNT),
                                                CRAMNT = g.ToList().Sum(x => x.CRAMNT),
                                                VCHRNO = g.FirstOrDefault().VCHRNO,
                                                ACID = g.FirstOrDefault().A_ACID,
                                                ChequeDate = g.FirstOrDefault().ChequeDate,
                                                ChequeNo = g.FirstOrDefault().ChequeNo,
                                                CostCenter = g.FirstOrDefault().CostCenter,
                                                DIVISION = g.FirstOrDefault().DIVISION,
                                                FCurAmount = g.FirstOrDefault().FCurAmount,
                                                FCurrency = g.FirstOrDefault().FCurrency,
                                                MultiJournalSno = g.FirstOrDefault().MultiJournalSno,
                                                NARRATION = g.FirstOrDefault().NARATION,
                                                SNO = g.FirstOrDefault().EntrySNo,
                                                VoucherType = g.FirstOrDefault().VoucherType,
                                                PhiscalID = g.FirstOrDefault().PhiscalID,
                                                STAMP =Main.STAMP,
                                                guid  =Main.guid
                                            };
            try
            {


                // The VoucherType column again receives Main.VoucherAbbName literally, so the
                // VoucherType set on each journal object is not written; FILONO and the Opp
                // columns bind whatever the TRmdJournal objects hold, since the projection above
                // does not set them.
                string insqry = "Insert into RMD_JOURNAL (VCHRNO,ACID,FILONO,DIVISION,DRAMNT,CRAMNT,SNO,NARRATION,VoucherType,ChequeNo,ChequeDate,FCurrency,FCurAmount,CostCenter,MultiJournalSno,OppAcid,OppRemarks,OppChequeNo,OppChequeDate,OppCostCenter,PhiscalID,STAMP,guid)values(@VCHRNO,@ACID,@FILONO,@DIVISION,@DRAMNT,@CRAMNT,@SNO,@NARRATION,\'" + Main.VoucherAbbName + "\',@ChequeNo,@ChequeDate,@FCurrency,@FCurAmount,@CostCenter,@MultiJournalSno,@OppAcid,@OppRemarks,@OppChequeNo,@OppChequeDate,@OppCostCenter,@PhiscalID,@STAMP,@guid)";
                // _TRJ is a deferred query, so the projection runs here as Dapper enumerates it.
                return SaveCon.Execute(insqry, _TRJ, SaveTran);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Finds the main, product, summary and ledger tables for the voucher type and user, then
        /// loads the voucher from them. A given user becomes the class's conUser, which the loader
        /// reads.
        /// </summary>
        public TrnMainBaseModel LoadVoucher(VoucherTypeEnum vt, string Vno = "", string Div = "", string fiscalid = "", ConnectingUser conUser = null)
        {
            conUser = conUser ?? this.conUser;
            this.conUser = conUser;
            // The product-summary table is resolved from the voucher type alone; the last argument
            // is the user's warehouse, or null when there is no user or profile.
            return LoadVoucher(Vno, Div, fiscalid, TransactionTableResolver.GetPrimaryMain(vt,conUser),
                TransactionTableResolver.GetPrimaryProd(vt,conUser), TransactionTableResolver.GetPrimaryProdSummary(vt), TransactionTableResolver.GetPrimaryTran(vt,conUser), "",
                "", conUser?.userProfile?.userWarehouse);
        }

    }

}
