/*
 * Reads, saves and deletes sales terminal rows in SALESTERMINAL, along with their item mappings in
 * COUNTERPRODUCT, using Dapper over a SqlConnection built from the inherited ConnStr. Every public
 * method catches exceptions and reports them through a FunctionResponse whose status is "ok" or
 * "error" instead of throwing. Saving and deleting each run inside one transaction that is
 * committed only after the terminal row step succeeds. An early return without Commit lets the
 * disposed transaction roll back. When a system setting asks for it, adding a terminal also
 * creates a ledger account in RMD_ACLIST and stores that account's ID on the terminal.
 */
using Dapper;
using BelneRa.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// Relies on the base class for ConnStr, generateWhereClause and SaveInDatabase.
    /// </summary>
    public class SalesTerminalDataAccess: BaseDataAccess
    {
        /// <summary>
        /// Loads every terminal with no filter. ToList materialises the rows while the connection
        /// is still open, so the caller can enumerate them after it closes.
        /// </summary>
        public FunctionResponse<IEnumerable<TSalesTerminal>> getSalesTerminalList()
        {
            using (SqlConnection cn = new SqlConnection(ConnStr))
            {
                try
                {
                    string query = "select * from SALESTERMINAL";
                    
                    List<TSalesTerminal> list = cn.Query<TSalesTerminal>(query).ToList();

                    IEnumerable<TSalesTerminal> listdata = list;

                    return new FunctionResponse<IEnumerable<TSalesTerminal>>() { status = "ok", result = listdata };
                }
                catch (Exception ex)
                {
                    // GetBaseException reports the innermost exception, such as the underlying SQL
                    // error, rather than any wrapper around it.
                    return new FunctionResponse<IEnumerable<TSalesTerminal>>() { status = "error", Message = ex.GetBaseException().Message };
                }
            }
        }

        /// <summary>
        /// Expects a dynamic object with mode set to "query" and a data member. The data member
        /// both builds the WHERE clause and supplies INITIAL, which is used to load the terminal's
        /// mapped products.
        /// </summary>
        public FunctionResponse<SalesTerminal> getSalesTerminal(dynamic queryObject)
        {
            try
            {
                dynamic where = queryObject;
                if (where.mode != "query")
                    return new FunctionResponse<SalesTerminal>() { status = "error", Message = "Invalid query object" };

                // generateWhereClause signals failure by returning the literal string "error",
                // which is checked next. Any other result is appended directly after WHERE.
                string sqlDataCondition = generateWhereClause(where.data);
               
                if (sqlDataCondition == "error")
                    return new FunctionResponse<SalesTerminal>() { status = "error", Message = "Invalid query object" };

                string query = "SELECT * from SALESTERMINAL WHERE " + sqlDataCondition;

                // The left join keeps mappings whose PRODUCT has no matching Menuitem MCODE; those
                // rows come back with DESCA null.
                string cpsql = "SELECT COUNTER,PRODUCT,DESCA from COUNTERPRODUCT c left join Menuitem m on c.PRODUCT=m.MCODE  where COUNTER= @COUNTER";
                string counter = Convert.ToString(where.data.INITIAL);

                using (SqlConnection cn = new SqlConnection(ConnStr))
                {
                    // Only the first matching row is used, even if the condition matches several
                    // terminals.
                    SalesTerminal st = cn.Query<SalesTerminal>(query).FirstOrDefault();

                    var cp = cn.Query<TCounterProduct>(cpsql, new { COUNTER = counter });

                    if(cp!=null)
                    {
                        st.CounterProductList = cp.ToList();
                    }

                    return new FunctionResponse<SalesTerminal>() { status = "ok", result = st };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse<SalesTerminal>() { status = "error", Message = ex.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Only empty strings are rejected in the INITIAL/NAME check. A null INITIAL or NAME passes
        /// it.
        /// </summary>
        public FunctionResponse<string> saveSalesTerminal(RequstData<SalesTerminal> saveObj,ConnectingUser conUser)
        {
            try
            {
                if (saveObj == null)
                    return new FunctionResponse<string>() { status = "error", result = "Object is null" };
                else if (saveObj.data == null)
                    return new FunctionResponse<string>() { status = "error", result = "Data doesnot match" };
                else if(saveObj.data.INITIAL == "" || saveObj.data.NAME == "")
                    return new FunctionResponse<string>() { status = "error", result = "Initial or Name is Empty." };
                else
                {
                    // Copies the terminal into the table-shaped TSalesTerminal and carries over
                    // mode, session and user, so SaveInDatabase receives the same request context.
                    var stobj = new RequstData<TSalesTerminal>()
                    {
                        data = saveObj.data.getBaseObject(new TSalesTerminal()),
                        requestSession = saveObj.requestSession,
                        mode = saveObj.mode,
                        requestUser = saveObj.requestUser
                    };

                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        // The connection must be open before BeginTransaction can be called.
                        cn.Open();
                        using (SqlTransaction ts = cn.BeginTransaction())
                        {
                            // Account entry
                            if (saveObj.mode == "add" && conUser.systemsettings.GblCreateTerminalAccount==1)
                            {

                                // The account takes the terminal's NAME and INITIAL, and its
                                // PARENT comes from system settings. This block runs only on "add"
                                // with GblCreateTerminalAccount equal to 1, so edits never create
                                // an account.
                                TAcList account = new TAcList 
                                {
                                    ACNAME= saveObj.data.NAME,
                                    ACCODE=saveObj.data.INITIAL,
                                    TYPE = "A",
                                    ACTYPE = "AT",
                                    PARENT = conUser.systemsettings.Parent_Code_Of_RMD_ACLIST_For_SalesTerminal,
                                    MAPID = "C",
                                    PType = "B",
                                    EDATE = DateTime.Now
                                };   

                                //For New Account ID
                                string tblSequenceExist = @"IF NOT EXISTS (SELECT * FROM TBLMASTERSEQUENCES WHERE VNAME = 'LedgerAccount')
                        INSERT INTO TBLMASTERSEQUENCES(VNAME, CurNo) VALUES('LedgerAccount', 1)";

                                // Seeds the LedgerAccount counter at 1 if it is missing, so the
                                // CurNo read below always finds a row.
                                cn.Execute(tblSequenceExist, null, transaction: ts);

                                // The while query advances CurNo only when the candidate ACID
                                // already exists in RMD_ACLIST. Otherwise the UPDATE does not run
                                // and ExecuteScalar<int> yields 0, which ends the loop. Example:
                                // if CurNo is 5 and AT5 exists, CurNo becomes 6 and the loop
                                // retries; if AT6 is free, ACID is AT6. The counter stays at 6, so
                                // the next add first finds AT6 taken and advances.
                                do
                                {
                                    account.ACID = "AT" + cn.ExecuteScalar("SELECT CurNo FROM TBLMASTERSEQUENCES WHERE VNAME = 'LedgerAccount'", null, transaction: ts).ToString();
                                } while (cn.ExecuteScalar<int>("IF EXISTS (SELECT * FROM RMD_ACLIST WHERE ACID = @ACID) UPDATE TBLMASTERSEQUENCES SET Curno=CurNo+1 OUTPUT INSERTED.CURNO WHERE VNAME = 'LedgerAccount'", account, transaction: ts) > 0);


                                var stRequestAc = new RequstData<TAcList>
                                {
                                    data = account,
                                    mode = "add",
                                    requestSession = saveObj.requestSession,
                                    requestUser = saveObj.requestUser
                                };

                                // The account is saved inside the same transaction as the
                                // terminal. If it fails, the early return rolls back the sequence
                                // update as well.
                                var resultAc = this.SaveInDatabase(stRequestAc, "RMD_ACLIST", "ACID", "Ledger Account", ts);

                                if (resultAc.status != "ok")
                                {
                                    return new FunctionResponse<string>() { status = "error", Message = resultAc.result.ToString(), result = "Account could not be saved." };
                                }

                                // Links the terminal to the new account through its ACCOUNT
                                // column.
                                stobj.data.ACCOUNT = account.ACID;
                            }

                            //save Sales Terminal
                            var result = this.SaveInDatabase(stobj, "SALESTERMINAL","INITIAL","Sales Terminal", ts);

                            // Mappings are written only when the terminal row was saved.
                            if(result.status=="ok")
                            {
                                //---Save Mapped Items

                                if(saveObj.mode=="edit")
                                {
                                    //Delete Exising Map items and Insert New.
                                    string dsql = "DELETE FROM COUNTERPRODUCT WHERE COUNTER=@COUNTER";
                                    
                                    // On edit, all existing mappings for this INITIAL are removed
                                    // first, so the request's list is treated as the full set. A
                                    // null list on edit therefore leaves the terminal with no
                                    // mappings.
                                    cn.Execute(dsql,new { COUNTER = saveObj.data.INITIAL },transaction:ts);
                                    
                                }

                                string sql = "INSERT INTO COUNTERPRODUCT(COUNTER,PRODUCT) VALUES (@COUNTER,@PRODUCT)";
                                
                                // Dapper runs the INSERT once per list element, binding COUNTER
                                // and PRODUCT from each element. The element's own COUNTER is
                                // stored, not INITIAL.
                                if(saveObj.data.CounterProductList !=null)
                                    cn.Execute(sql, saveObj.data.CounterProductList, transaction: ts);

                                // A single commit covers the account, sequence, terminal and
                                // mapping changes together.
                                ts.Commit();
                                return new FunctionResponse<string>() { status = "ok", result = "ok" };
                            }
                            else
                            {
                                // Returning without Commit rolls back everything written so far in
                                // this call.
                                return new FunctionResponse<string>() { status = "error", result = result.result.ToString() };
                            }
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The same innermost message is placed in both result and Message.
                return new FunctionResponse<string>() { status = "error", result = ex.GetBaseException().Message,Message=ex.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Uses the same validation as saving, so NAME must be non-empty even though the deletes
        /// only use INITIAL and ACCOUNT.
        /// </summary>
        public FunctionResponse<string> deleteSalesTerminal(RequstData<SalesTerminal> saveObj,ConnectingUser conUser)
        {
            try
            {
                if (saveObj == null)
                    return new FunctionResponse<string>() { status = "error", result = "Object is null" };
                else if (saveObj.data == null)
                    return new FunctionResponse<string>() { status = "error", result = "Data doesnot match" };
                else if (saveObj.data.INITIAL == "" || saveObj.data.NAME == "")
                    return new FunctionResponse<string>() { status = "error", result = "Initial or Name is Empty." };
                else
                {
                    using (SqlConnection cn = new SqlConnection(ConnStr))
                    {
                        cn.Open();
                        using (SqlTransaction tc = cn.BeginTransaction())
                        {
                            // The activity log call receives this transaction before any delete
                            // runs.
                            ActivityLog.SetUserActivityLog(saveObj.requestUser, tc, saveObj.requestSession, "Sales Terminal", "Delete", "", saveObj.data.INITIAL, "");

                            // Account delete
                            if (conUser.systemsettings.GblCreateTerminalAccount==1)
                            {
                                //For Delete Ledger Account
                                string adsql = "DELETE FROM RMD_ACLIST WHERE ACID = @ACID";

                                // Deletes the account named by the request's ACCOUNT value, not
                                // one read from the database. A null ACCOUNT matches no row.
                                cn.Execute(adsql, new { ACID = saveObj.data.ACCOUNT }, transaction: tc);
                            }

                            // Mappings are removed only when GblTerminalWiseItemMapping equals 1.
                            if(conUser.systemsettings.GblTerminalWiseItemMapping==1)
                            {
                                //Delete Mapped Items
                                string dsql = "DELETE FROM COUNTERPRODUCT WHERE COUNTER=@COUNTER";

                               cn.Execute(dsql,new { COUNTER = saveObj.data.INITIAL },transaction:tc);
                            }

                            //Delete Sales Terminal
                            int rowsAffected = cn.Execute("DELETE FROM SALESTERMINAL WHERE INITIAL = @INITIAL", saveObj.data, transaction: tc);

                            // Exactly one terminal row must be deleted. Zero rows, such as for an
                            // unknown INITIAL, skips Commit, so the account and mapping deletes
                            // roll back too.
                            if (rowsAffected == 1)
                            {
                                tc.Commit();
                                return new FunctionResponse<string>() { status = "ok", result = "ok" };
                            }
                            else
                            {
                                return new FunctionResponse<string>() { status = "error", result = "Sales Terminal could not be Deleted.",Message= "Sales Terminal could not be Deleted." };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the activity log, leaves the transaction
                // uncommitted and is reported as an error.
                return new FunctionResponse<string>() { status = "error", result = ex.GetBaseException().Message, Message = ex.GetBaseException().Message };
            }
        }
    }
}
