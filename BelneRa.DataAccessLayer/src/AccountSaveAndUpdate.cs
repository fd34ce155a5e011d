/*
 * Writes, edits, reads and deletes account rows in RMD_ACLIST with Dapper over SQL Server, and
 * writes credit-list rows in ADDITIONAL_INFO. Each save opens its own connection and transaction
 * and takes a new ACID from a counter table: RMD_SEQUENCES for SaveAccount, tblMasterSequences for
 * ledger and party accounts. It inserts the row through SaveNewAccount, and only then advances the
 * counter and commits, so a failed insert leaves the counter unchanged. Edits share the
 * UpdateAccount(IDbTransaction, Account) core, and deletes are gated by checks on child accounts
 * and transaction rows. The account and CRList fields, set by the constructor, feed the
 * parameterless methods.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Helper;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    public class AccountSaveAndUpdate:BaseDataAccess
    {
        /// <summary>
        /// Account that the parameterless save, update, delete and validation methods act on;
        /// SaveAccount also writes the generated ACID, parent and level back into it.
        /// </summary>
        public Account account;
        /// <summary>
        /// Credit-list row used as the parameter source by SaveNewCreditList and UpdateCreditList;
        /// only the two-argument constructor sets it.
        /// </summary>
        private Creditlist CRList;
        /// <summary>
        /// A call with no arguments binds here rather than to the optional-parameter constructor,
        /// so both fields stay null.
        /// </summary>
        public AccountSaveAndUpdate()
        {
        }
        public AccountSaveAndUpdate(Account _Account = null, Creditlist _CRList = null)
        {
            account = _Account;
            CRList = _CRList;
        }
        /// <summary>
        /// Saves the account field as a new party account using ConnStr; any exception reaches the
        /// caller, and because Commit is never reached the transaction is rolled back when it is
        /// disposed.
        /// </summary>
        public FunctionResponse SaveAccount()
        {
            try
            {
                using (var Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    using (SqlTransaction trans = Conn.BeginTransaction())
                    {

                        // The new ID is "PA" plus one above the stored counter: with CurNo at 7 it
                        // becomes "PA8", and when no 'Party' row exists MAX gives NULL, ISNULL
                        // turns it into 0, and the ID is "PA1".
                        account.ACID = "PA" + Conn.ExecuteScalar<int>("SELECT ISNULL(MAX(CurNo), 0) + 1 FROM RMD_SEQUENCES WHERE VNAME = 'Party'", null, trans);

                        // "PA1" only comes out when no 'Party' counter row exists yet, so the row
                        // is created here before it is incremented after the insert.
                        if (account.ACID == "PA1")
                        {
                            Conn.Execute("INSERT INTO RMD_SEQUENCES (VNAME, CurNo) VALUES ('Party', 1)", null, trans);
                        }

                        // First throws when PARENT_CODE matches no row, which aborts the save
                        // before anything is inserted.
                        account.Parent = Conn.Query<Account>("SELECT ACID, ACNAME, LEVELS, PATH FROM RMD_ACLIST WHERE ACID = @ACID", new { ACID = account.PARENT_CODE }, trans, true).First();

                        // The parent's own parent is not read from the database; a fixed root with
                        // ACID "PA" is attached instead.
                        account.Parent.Parent = new Account { ACNAME = "Party List", ACID = "PA" };
                        // Depth is one below the parent: a parent at LEVELS 2 gives the new
                        // account LEVELS 3.
                        account.LEVELS = ((Account)account.Parent).LEVELS + 1;

                        var save = SaveNewAccount(account, trans, Conn);
                        if (save)
                        {
                            // The counter is advanced only after a successful insert and in the
                            // same transaction, so the ID and the counter commit or roll back
                            // together.
                            Conn.Execute("UPDATE RMD_SEQUENCES SET CurNo = CurNo + 1 WHERE VNAME = 'Party'", null, trans);
                            ActivityLog.SetUserActivityLog(TrnUser, trans, Session.SessionId, "Account", "New", "", account.ACID);
                            trans.Commit();
                            return new FunctionResponse { status = "ok" };
                        }

                        throw new Exception("Account could not be saved");
                    }
                }
                    
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as SaveAccount() but for a passed-in account on the user's own connection
        /// string, and the activity log entry carries a JSON text with the action, ACID and ACNAME
        /// instead of the plain "New".
        /// </summary>
        public FunctionResponse SaveAccount( Account account,ConnectingUser connectingUser)
        {
            try
            {
                using (var Conn = new SqlConnection(connectingUser.userConnectionString))
                {
                    Conn.Open();
                    using (SqlTransaction trans = Conn.BeginTransaction())
                    {

                        account.ACID = "PA" + Conn.ExecuteScalar<int>("SELECT ISNULL(MAX(CurNo), 0) + 1 FROM RMD_SEQUENCES WHERE VNAME = 'Party'", null, trans);

                        if (account.ACID == "PA1")
                        {
                            Conn.Execute("INSERT INTO RMD_SEQUENCES (VNAME, CurNo) VALUES ('Party', 1)", null, trans);
                        }

                        account.Parent = Conn.Query<Account>("SELECT ACID, ACNAME, LEVELS, PATH FROM RMD_ACLIST WHERE ACID = @ACID", new { ACID = account.PARENT_CODE }, trans, true).First();

                        account.Parent.Parent = new Account { ACNAME = "Party List", ACID = "PA" };
                        account.LEVELS = ((Account)account.Parent).LEVELS + 1;

                        var save = SaveNewAccount(account, trans, Conn);
                        if (save)
                        {
                            Conn.Execute("UPDATE RMD_SEQUENCES SET CurNo = CurNo + 1 WHERE VNAME = 'Party'", null, trans);
                            ActivityLog.SetUserActivityLog(connectingUser.user, trans, Session.SessionId, "Account",
                                $"{{\"Action\":\"New\",\"Acid\":\"{account.ACID}\",\"Acname\":\"{account.ACNAME}\"}}" , "", account.ACID);
                            trans.Commit();
                            return new FunctionResponse { status = "ok" };
                        }

                        throw new Exception("Account could not be saved");
                    }
                }


            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Saves a ledger account with an ID from tblMasterSequences under VNAME 'LedgerAccount',
        /// using the DataAccess helper's sequence methods on a command bound to this transaction;
        /// on any error the transaction is rolled back and the exception rethrown.
        /// </summary>
        public bool SaveLedgerAccount(Account LAccount)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {
                    using (var commandd = new SqlCommand())
                    using (DataAccess da = new DataAccess())
                    {


                    commandd.Connection = conn;
                    commandd.Transaction = trans;
                    // Without a parent the ID starts with "NA"; with one it takes the first two
                    // characters of PARENT_CODE, plus "G" for a group, so a group under "LA12"
                    // gets "LAG". PARENT_CODE must then hold at least two characters or Substring
                    // throws.
                    var prefix = "NA";
                    if (LAccount.Parent != null)
                    {
                        prefix = LAccount.PARENT_CODE.Substring(0, 2);

                        prefix = LAccount.IsGroup ? prefix + "G" : prefix;
                    }
                    // The loop skips IDs already in RMD_ACLIST: if the candidate exists, the
                    // counter is raised and its new value is returned (above 0), so another
                    // candidate is drawn; if it is free, the UPDATE does not run, no row comes
                    // back and Dapper reads that as 0, ending the loop. Example: counter 5 gives
                    // "NA5"; if that is taken, the counter becomes 6 and "NA6" is tried.
                    do
                    {
                        LAccount.ACID = da.GetMasterSequence("LedgerAccount", commandd, prefix).ToString();

                    }
                    while (conn.ExecuteScalar<int>("IF EXISTS (SELECT * FROM RMD_ACLIST WHERE ACID = @ACID) UPDATE TBLMASTERSEQUENCES SET Curno=CurNo+1 OUTPUT INSERTED.CURNO WHERE VNAME = 'LedgerAccount'", LAccount, trans) > 0);

                    var save = SaveNewAccount(LAccount, trans, conn);
                    if (save)
                    {
                    
                        // The counter is raised once more after the insert, so the ID just used is
                        // not handed out again.
                        da.SetMasterSequence("LedgerAccount", commandd);
                        trans.Commit();
                        return save;
                    }

                    throw new Exception("Ledger Account cannto be saved");
                    
                    }
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same as the other SaveLedgerAccount but on the user's connection string and with this
        /// class's own GetMasterSequence and SetMasterSequence.
        /// </summary>
        public bool SaveLedgerAccount(Account LAccount, ConnectingUser connectingUser)
        {
            using (var conn = new SqlConnection(connectingUser.userConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {
                    using (var commandd = new SqlCommand())
                    {

                        commandd.Connection = conn;
                        commandd.Transaction = trans;
                        var prefix = "NA";
                        if (LAccount.Parent != null)
                        {
                            prefix = LAccount.PARENT_CODE.Substring(0, 2);

                            prefix = LAccount.IsGroup ? prefix + "G" : prefix;
                        }
                        do
                        {
                            LAccount.ACID = GetMasterSequence("LedgerAccount", commandd, prefix).ToString();

                        }
                        while (conn.ExecuteScalar<int>("IF EXISTS (SELECT * FROM RMD_ACLIST WHERE ACID = @ACID) UPDATE TBLMASTERSEQUENCES SET Curno=CurNo+1 OUTPUT INSERTED.CURNO WHERE VNAME = 'LedgerAccount'", LAccount, trans) > 0);

                        var save = SaveNewAccount(LAccount, trans, conn);
                        if (save)
                        {

                            SetMasterSequence("LedgerAccount", commandd);
                            trans.Commit();
                            return save;
                        }

                        throw new Exception("Ledger Account cannto be saved");

                    }
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
        }


        /// <summary>
        /// Saves a party account with an ID from the 'PartyMaster' sequence on
        /// ConnectionDbInfo.ConnectionString, following the same collision loop and post-insert
        /// counter step as SaveLedgerAccount.
        /// </summary>
        public bool SavePartyAccount(Account LAccount)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {
                    using (var commandd = new SqlCommand())
                    using (DataAccess da = new DataAccess())
                    {


                        commandd.Connection = conn;
                        commandd.Transaction = trans;
                        do
                        {
                            // TYPE "A" gives the prefix "PA"; any other TYPE, including null,
                            // gives "PAG".
                            LAccount.ACID = da.GetMasterSequence("PartyMaster", commandd, LAccount.TYPE == "A" ? "PA" : "PAG").ToString();

                        }
                        while (conn.ExecuteScalar<int>("IF EXISTS (SELECT * FROM RMD_ACLIST WHERE ACID = @ACID) UPDATE TBLMASTERSEQUENCES SET Curno=CurNo+1 OUTPUT INSERTED.CURNO WHERE VNAME = 'PartyMaster'", LAccount, trans) > 0);

                        var save = SaveNewAccount(LAccount, trans, conn);
                        if (save)
                        {

                            da.SetMasterSequence("PartyMaster", commandd);
                            trans.Commit();
                            return save;
                        }

                        throw new Exception("Ledger Account cannto be saved");


                    }
                }
                catch
                {
                    trans.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Shared insert for every save path; it runs on the caller's connection and transaction,
        /// so committing or rolling back stays with the caller. True means at least one row was
        /// inserted.
        /// </summary>
        private bool SaveNewAccount(Account LAccount, SqlTransaction trans, SqlConnection Conn)
        {
            var Comm = @"INSERT INTO RMD_ACLIST(ACID, ACNAME, PARENT, TYPE, OPBAL, MAPID, IsBasicAc, ADDRESS, PHONE, FAX, EMAIL, VATNO, PType, CRLIMIT, CRPERIOD, 
                                                SALEREF, ACCODE, LEVELS, FLGNEW, COMMON, PATH, INITIAL, EDATE, DISMODE, MCAT, HASSUBLEDGER, RATETYPE, INVCHECK, LEADTIME,ISACTIVE,ACTYPE)
                                                VALUES(
                                                @ACID, @ACNAME, @PARENT, @TYPE, @OPBAL, @MAPID, @IsBasicAc, @ADDRESS, @PHONE, @FAX, @EMAIL, @VATNO, @PType, @CRLIMIT, @CRPERIOD,
                                                @SALEREF, @ACCODE, @LEVELS, @FLGNEW, @COMMON, @PATH, @INITIAL, @EDATE, @DISMODE, @MCAT, @HASSUBLEDGER, @RATETYPE, @INVCHECK,@LEADTIME,@ISACTIVE,@ACTYPE)";

            // The parameter object comes from GlobalClass.GetParamters rather than from the
            // Account itself.
            return Conn.Execute(Comm, GlobalClass.GetParamters(LAccount), trans) >= 1;
        }

        /// <summary>
        /// Edits the account field through the shared UpdateAccount core and logs an "Edit"
        /// activity in the same transaction. Unlike the save methods, errors come back as an error
        /// response with the exception message instead of being thrown.
        /// </summary>
        public FunctionResponse UpdateAccount()
        {
            try
            {
                using (var Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    using (SqlTransaction trans = Conn.BeginTransaction())
                    {

                        if (UpdateAccount(trans, account))
                        {
                            ActivityLog.SetUserActivityLog(TrnUser, trans, Session.SessionId, "Account", "Edit", "", account.ACID);
                            trans.Commit();
                            return new FunctionResponse { status = "ok" };
                        }
                        else
                        {
                            // When no row has this ACID, nothing is committed; disposing the
                            // transaction rolls it back.
                            return new FunctionResponse { status = "error", result = "Account could not be edited" };
                        }

                    }
                }
                    
            }
            catch (Exception ex)
            {

                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
        /// <summary>
        /// The ConnStr and account parameters hide the inherited ConnStr and the account field, so
        /// this overload works only on what it is given; logging still uses TrnUser and Session.
        /// </summary>
        public FunctionResponse UpdateAccount(string ConnStr, Account account)
        {
            try
            {
                using (var Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    using (SqlTransaction trans = Conn.BeginTransaction())
                    {

                        if (UpdateAccount(trans, account))
                        {
                            ActivityLog.SetUserActivityLog(TrnUser, trans, Session.SessionId, "Account", "Edit", "", account.ACID);
                            trans.Commit();
                            return new FunctionResponse { status = "ok" };
                        }
                        else
                        {
                            return new FunctionResponse { status = "error", result = "Account could not be edited" };
                        }

                    }
                }

            }
            catch (Exception ex)
            {

                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
        /// <summary>
        /// Runs the update on GlobalClass.DataConnectionString without any activity log; returns
        /// false after a rollback when no row matched, and rethrows other errors after rolling
        /// back.
        /// </summary>
        public bool UpdateLedgerAccount()
        {
            using (var conn = new SqlConnection(GlobalClass.DataConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {


                    if (UpdateAccount(trans, account))
                    {
                        trans.Commit();

                    }
                    else
                    {
                        trans.Rollback();
                        return false;
                    }

                    return true;

                }
                catch (Exception)
                {
                    trans.Rollback();
                    throw;
                }
            }
        }
        /// <summary>
        /// Core update keyed on ACID: every listed column is overwritten from the parameters built
        /// for the account, and STAMP gets the server's current time as a float. Runs on the
        /// transaction's own connection and returns true when a row changed.
        /// </summary>
        public bool UpdateAccount(IDbTransaction Tran, Account account)
        {
                var Comm = @"UPDATE RMD_ACLIST SET ACNAME = @ACNAME, PARENT = @PARENT, TYPE = @TYPE, OPBAL = @OPBAL, MAPID = @MAPID, IsBasicAc = @IsBasicAc, 
                                    ADDRESS = @ADDRESS, PHONE = @PHONE, FAX = @FAX, EMAIL = @EMAIL, VATNO = @VATNO, PType = @PType, CRLIMIT = @CRLIMIT, 
                                    CRPERIOD = @CRPERIOD, SALEREF = @SALEREF, ACCODE = @ACCODE, LEVELS = @LEVELS, FLGNEW = @FLGNEW, COMMON = @COMMON, PATH = @PATH, 
                                    INITIAL = @INITIAL, EDATE = @EDATE, DISMODE = @DISMODE, MCAT = @MCAT, HASSUBLEDGER = @HASSUBLEDGER, RATETYPE = @RATETYPE, ACTYPE=@ACTYPE,
                                    INVCHECK = @INVCHECK, LEADTIME = @LEADTIME,ISACTIVE=@ISACTIVE, STAMP = CONVERT(FLOAT, GETDATE())
                                    WHERE ACID = @ACID";
                return Tran.Connection.Execute(Comm, GlobalClass.GetParamters(account),Tran) >= 1;

        }

        /// <summary>
        /// Proposes the next free party code: the count of non-null ACCODE values plus one,
        /// prefixed "P00". With 12 codes it tries "P0013" and, if that is taken, "P0014". Dapper
        /// opens the closed connection for each query itself.
        /// </summary>
        public FunctionResponse GeneratePartyCode()
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    object result = conn.ExecuteScalar("SELECT COUNT(ACCODE) + 1 as code FROM RMD_ACLIST");
                    // When that code is already taken, the number is raised until a free code is found.
                    while (conn.ExecuteScalar<int>("SELECT COUNT(*) FROM RMD_ACLIST WHERE ACCODE = @ACCODE", new { ACCODE = "P00" + result.ToString() }) > 0)
                    {
                        // Convert is needed because the first value is the object returned by
                        // ExecuteScalar; after the first step it holds a boxed int.
                        result = Convert.ToInt32(result) + 1;
                    }
                    return new FunctionResponse { status = "ok", result = "P00" + result.ToString() };
                }

            }

            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }
        /// <summary>
        /// Reads every RMD_ACLIST row with just the columns needed to build the tree; Dapper
        /// buffers the rows by default, so the list is complete before the connection is disposed.
        /// </summary>
        public IEnumerable<Account> LoadPartyTree()
        {
            using (SqlConnection con = new SqlConnection(ConnStr))
            {
                var List = con.Query<Account>("SELECT ACID,ACNAME,PARENT,TYPE,PType,MAPID,LEVELS FROM RMD_ACLIST");


                return List;
            }
        }
        /// <summary>
        /// Loads the detail columns for the ACID carried by the dynamic argument; an unknown ACID
        /// still returns "ok" with a null result, and a null HASSUBLEDGER comes back as 0.
        /// </summary>
        public FunctionResponse ATreePropertyChange(dynamic selectedacc)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {

                    string acid = selectedacc.ACID;
                    Account partyy = conn.Query<Account>("SELECT  ACID,ACNAME,ACCODE,[ADDRESS],CRLIMIT,CRPERIOD,EMAIL,FAX,ISNULL(HASSUBLEDGER,0) HASSUBLEDGER,LEVELS,MCAT, PARENT,[TYPE], PHONE, SALEREF, VATNO, PTYPE FROM RMD_ACLIST WHERE ACID = @ACID", new { ACID = acid }).FirstOrDefault();
                    return new FunctionResponse { status = "ok", result = partyy };

                }

            }

            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }

        }
        /// <summary>
        /// Returns the next SERIAL for RMD_ACLIST: one above the current maximum, or 1 on an empty
        /// table, so a maximum of 41 yields 42. A 0 from GParse.ToInteger is also mapped to 1, so a
        /// 0 from this method only means the query failed and the error was passed to the handler.
        /// </summary>
        public int getSERIAL()
        {
            using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                using (SqlCommand comm = new SqlCommand())
                {
                    try
                    {
                        con.Open();
                        comm.Connection = con;
                        comm.CommandText = "SELECT CASE WHEN MAX(SERIAL) IS NULL THEN 1 ELSE MAX(SERIAL) + 1  END SERIAL FROM RMD_ACLIST order by SERIAL desc";

                        var SERIAL = GParse.ToInteger(comm.ExecuteScalar());
                        if (SERIAL == 0)
                        {
                            SERIAL = 1;
                        }

                        return SERIAL;
                    }
                    catch (Exception ex)
                    {
                        VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("getSerial", ex.Message, ex), null);

                        return 0;
                    }
                }
            }
        }
        /// <summary>
        /// Reads the basic fields of one account by ID; returns null both when no row matches and
        /// on any error.
        /// </summary>
        public Account getPartyParent(string parentID)
        {
            
            try
            {
                using (SqlConnection con = new SqlConnection(ConnStr))
                {
                    var party = con.Query<Account>("SELECT  ACID,ACNAME,LEVELS,PARENT,[TYPE] FROM RMD_ACLIST WHERE ACID  = @ACID", new { ACID = parentID }).FirstOrDefault();

                    return party;
                    
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Inserts the CRList field as one ADDITIONAL_INFO row on the caller's transaction, leaving
        /// the commit to the caller.
        /// </summary>
        public bool SaveNewCreditList(IDbTransaction tran)
        {

            var Comm = @"INSERT INTO ADDITIONAL_INFO(ACID, DESCRIPTION, VALUE, PURCHASE, SALES, DEBITNOTE, CREDITNOTE, MESSAGE)
                                VALUES(@ACID, @DESCRIPTION, @VALUE, @PURCHASE, @SALES, @DEBITNOTE, @CREDITNOTE, @MESSAGE)";
            return tran.Connection.Execute(Comm, GlobalClass.GetParamters(CRList), tran) >= 1;

        }

        /// <summary>
        /// Updates the ADDITIONAL_INFO row matched by both DESCRIPTION and ACID, so that pair acts
        /// as the key; false when no row matched.
        /// </summary>
        public bool UpdateCreditList(IDbTransaction tran)
        {

            var Comm = @"UPDATE ADDITIONAL_INFO SET VALUE = @VALUE, PURCHASE = @PURCHASE, SALES = @SALES, DEBITNOTE = @DEBITNOTE, CREDITNOTE = @CREDITNOTE, MESSAGE = @MESSAGE WHERE DESCRIPTION = @DESCRIPTION AND ACID = @ACID";
            return tran.Connection.Execute(Comm, GlobalClass.GetParamters(CRList), tran) > 0;

        }

        /// <summary>
        /// Deletes the account field's row after two checks that run on their own connections
        /// before the transaction opens. If either check finds a match, the method throws and the
        /// catch turns that into an error response with the message. The delete and its activity
        /// log entry commit together.
        /// </summary>
        public FunctionResponse DeleteAccount()
        {
            try
            {
                if (CheckAccountInTransaction(account.ACID))
                {
                    throw new Exception("Account already have transactions");
                }

                if (HasChildren(account.ACID))
                {
                    throw new Exception("Account Group already have children.You must delete the children first ");
                }


                using (var Conn = new SqlConnection(ConnStr))
                {
                    Conn.Open();
                    using (SqlTransaction trans = Conn.BeginTransaction())
                    {
                        // Dapper binds @ACID from the account object's ACID property.
                        Conn.Execute("DELETE FROM RMD_ACLIST WHERE ACID = @ACID", account, trans);

                        ActivityLog.SetUserActivityLog(TrnUser, trans, Session.SessionId, "Account", "Delete", "", account.ACID);
                        trans.Commit();

                        return new FunctionResponse { status = "ok" };
                    }
                }
                    
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }
        /// <summary>
        /// True when any account names Acid as its PARENT; errors are passed to the error handler
        /// and reported as false.
        /// </summary>
        public bool HasChildren(string Acid)
        {
            try
            {
                using (var Conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    dynamic result = Conn.Query("select * from RMD_ACLIST where parent = @Acid", new { Acid }).FirstOrDefault();
                    if (result != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("HasChildren", ex.Message, ex), null);

                return false;
            }
        }
        /// <summary>
        /// True when Acid appears as A_ACID or B_ACID in rmd_trntran; errors are passed to the
        /// error handler and reported as false. It does not look at RMD_TRNMAIN, which
        /// ValidateAccountForDeleteApi also checks.
        /// </summary>
        public bool CheckAccountInTransaction(string Acid)
        {
            try
            {
                using (var Conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    dynamic result = Conn.Query("select a_acid from rmd_trntran where a_acid = @Acid or B_ACID = @Acid", new { Acid }).FirstOrDefault();
                    if (result != null)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("CheckAccountInTransaction", ex.Message, ex), null);

                return false;
            }
        }

        /// <summary>
        /// Checks the account field against four columns in two tables without deleting anything.
        /// The count adds up matches from all four, so any single reference makes the account
        /// undeletable, and the message names it by ACNAME and ACCODE.
        /// </summary>
        public FunctionResponse ValidateAccountForDeleteApi()
        {
            try
            {
                using (var conn = new SqlConnection(ConnStr))
                {
                    var hastransaction = conn.ExecuteScalar<int>(@"SELECT COUNT(*) FROM
(
SELECT TRNAC FROM RMD_TRNMAIN WHERE TRNAC = @ACID
UNION ALL
SELECT PARAC FROM RMD_TRNMAIN WHERE PARAC = @ACID
UNION ALL
SELECT A_ACID FROM RMD_TRNTRAN WHERE A_ACID = @ACID
UNION ALL
SELECT B_ACID FROM RMD_TRNTRAN WHERE B_ACID = @ACID
) A",account);

                    if (hastransaction > 0)
                    {
                        return new FunctionResponse { status = "error", result = $"Account {account.ACNAME}({account.ACCODE}) has been linked to transactions. Thus cannot be deleted" };
                    }
                }
            

                return new FunctionResponse { status = "ok", result = "" };

            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }

        /// <summary>
        /// Returns ACID and ACCODE for the codes in aCodeList that already exist; Dapper expands
        /// the list into one parameter per item for the IN clause, and codes with no match are
        /// simply absent.
        /// </summary>
        public FunctionResponse GetExistingAccount(List<string> aCodeList)
        {
            try
            {
                using (var Conn = new SqlConnection(ConnStr))
                {
                    var List = Conn.Query<Account>("SELECT ACID, ACCODE FROM RMD_ACLIST WHERE ACCODE IN @ACCODES", new { ACCODES = aCodeList });
                    return new FunctionResponse { status = "ok", result = List };
                }

            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };

            }
        }
        /// <summary>
        /// Reads the current counter for VNAME without changing it, creating the row with 1 when it
        /// is absent, and returns Prefix plus that number. Advancing the counter is left to
        /// SetMasterSequence after a successful insert. The command is reused, so its parameters
        /// are cleared first and a null VNAME is sent as an empty string.
        /// </summary>
        public string GetMasterSequence( string VNAME, SqlCommand cmd,string Prefix ="")
        {
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@VNAME", VNAME ?? string.Empty);
            // The MERGE update sets curno to itself only so that OUTPUT returns the existing
            // value; for a new name it returns the inserted 1.
            cmd.CommandText = @"Merge into tblMasterSequences as T
                        using (select @VNAME VNAME,1 CurNo) as S
                        on (T.Vname = S.Vname)
                        when matched  then
                        update  set curno = t.Curno
                        when not matched by target then
                        insert (Vname,curno) values (s.vname,s.curno) 
                        output  cast(inserted.CurNo  as int );";
            var UsedCurNo = (int)cmd.ExecuteScalar();
            if (UsedCurNo == 1)
            {
                // This insert runs only if the row is still absent; either way the result is
                // Prefix plus "1".
                cmd.CommandText = "IF NOT EXISTS (SELECT 1 FROM tblMasterSequences WHERE VNAME = @VNAME) INSERT INTO tblMasterSequences(VNAME,CURNO) VALUES (@VNAME,1)";
                cmd.ExecuteNonQuery();
                return Prefix + "1";
            }
            return Prefix + UsedCurNo.ToString();
        }
        /// <summary>
        /// Advances the VNAME counter by one on the caller's command and transaction; if no row has
        /// that name, nothing changes.
        /// </summary>
        public void SetMasterSequence(string VNAME, SqlCommand cmd)
        {
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@VNAME", VNAME ?? string.Empty);
            cmd.CommandText = "UPDATE tblMasterSequences SET CURNO = CURNO + 1 WHERE VNAME=@VNAME ";
            cmd.ExecuteNonQuery();
        }

    }
}
