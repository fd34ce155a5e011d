/*
 * Keeps a fixed in-code list of billing menu entries and mirrors it into the BILLINGMENU table.
 * The static constructor fills BillMenuList before any static member is used, so
 * RefreshBillMenuTable works on the populated list. The refresh reads the table inside one
 * transaction. It updates rows whose MENUNAME already exists, inserts the rest through Save,
 * deletes table rows whose name is no longer in the list, and commits only at the end. Save,
 * Update and Delete all run on the caller's transaction and report success only when exactly one
 * row is affected.
 */
using BelneRa.Models;
using BelneRa.Helper;
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Dapper;

namespace BelneRa.DataAccessLayer
{
    public class BillMenu:FormMenu
    {
        /// <summary>
        /// Shared, process-wide list. MENUNAME is the only key used to match entries to table rows,
        /// so two entries with the same name would both update the same row.
        /// </summary>
        public static List<IFormMenu> BillMenuList;
        static BillMenu()
        {
            InitializeBillMenuList();
        }

        /// <summary>
        /// Replaces any earlier list with a new one and also returns it; the static constructor
        /// ignores the return value. Top-level entries use an empty PARENT, and children name their
        /// parent by its MENUNAME, so renaming a parent means changing the PARENT of each of its
        /// children as well.
        /// </summary>
        private static List<IFormMenu> InitializeBillMenuList()
        {
            BillMenuList = new List<IFormMenu>();
            BillMenuList.Add(new TFormMenu { PARENT = "", MENUNAME = "System", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0"});
            BillMenuList.Add(new BillMenu { PARENT = "System", MENUNAME = "Start Session", MENUGROUP = 1, MENUINDEX ="0.0"});
            BillMenuList.Add(new BillMenu { PARENT = "System", MENUNAME = "End Session", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "System", MENUNAME = "Force Close Session", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "System", MENUNAME = "Day End", MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "System", MENUNAME = "Day End Report", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "", MENUNAME = "Bill", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Table View", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Bill Discount", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Hold Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Recall Hold Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Clear Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Convert To VAT Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Search Sales Person", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Sales Return", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Search Item F1", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Re-print Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Bill Preview", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Convert To Complementary Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Wholesale Bill", MENUGROUP = 1, MENUINDEX = "0.1" });
            // Item Info and Pre Bill are the only entries that set the
            // NEW/EDIT/DELETE/PRINT/EXPORT flags. The others keep whatever values their type gives
            // by default, and Update writes those values to the table too.
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Item Info", NEW = 1, EDIT = 1, DELETE = 1, PRINT = 0, EXPORT = 0, MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "Bill", MENUNAME = "Pre Bill", NEW = 1, EDIT = 1, DELETE = 1, PRINT = 0, EXPORT = 0, MENUGROUP = 1, MENUINDEX = "0.1" });
            BillMenuList.Add(new BillMenu { PARENT = "", MENUNAME = "Customer", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "Customer", MENUNAME = "Add Customer", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "Customer", MENUNAME = "Search Customer", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "", MENUNAME = "Order", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "Take Order", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "Search Order", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "Cancel Order", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX = "0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "Delivery Order", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX = "0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "Vehicles Billing", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX = "0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "JobCard Warrenty", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX = "0" });
            BillMenuList.Add(new BillMenu { PARENT = "Order", MENUNAME = "JobCard Non Warrenty", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX = "0" });
            BillMenuList.Add(new BillMenu { PARENT = "", MENUNAME = "Footfall Entry", FORMPATH = "", SHORTCUTKEY = "M", MENUGROUP = 1, MENUINDEX ="0.2" });
            

            return BillMenuList;
        }

        public static void RefreshBillMenuTable()
        {
            using (SqlConnection con = new SqlConnection(GlobalClass.DataConnectionString))
            {
                con.Open();
                using (SqlTransaction tran = con.BeginTransaction())
                {
                    // Passing true buffers the whole result in memory, so the reader is closed
                    // before the Update, Save and Delete commands run on the same connection; a
                    // reader left open would block those commands.
                    var dblist = con.Query<BillMenu>("SELECT * FROM BILLINGMENU", null, tran, true);

                    // MENUINDEX is a string, so the ordering is textual: "0" sorts before "0.0",
                    // "0.1" and "0.2", which puts entries such as Bill and Customer ahead of most
                    // children. Entries with an equal index keep their list order because OrderBy
                    // is stable.
                    foreach (var fm in BillMenuList.OrderBy(x => x.MENUINDEX))
                    {
                        // Existence is tested against the snapshot read at the start, not against
                        // rows inserted earlier in this loop.
                        if (dblist.Any(x => x.MENUNAME == fm.MENUNAME))
                        {
                            // Throwing leaves the transaction uncommitted, so disposing it rolls
                            // back every change made so far. A failed Save returns quietly
                            // instead, which likewise ends without a commit and discards the
                            // earlier changes.
                            if (!Update(tran, fm))
                                throw new Exception("Failed to refresh BillMenu");
                        }
                        else if (!Save(tran, fm))
                            return;
                    }

                    // This second pass removes table rows whose MENUNAME appears nowhere in the
                    // list. Delete's result is not checked, so a delete that matched no row does
                    // not stop the refresh.
                    foreach (var fm in dblist)
                    {
                        if (!BillMenuList.Any(x => x.MENUNAME == fm.MENUNAME))
                        {
                            Delete(tran, fm);

                        }
                    }


                    // Committing only after both passes makes the whole table change apply as one
                    // unit.
                    tran.Commit();
                }
            }
        }
        public static bool Save(SqlTransaction Tran, IFormMenu formMenu)
        {
            string saveQry = @"INSERT INTO BILLINGMENU (MENUNAME, PARENT, IMAGEPATH, FORMPATH, SHORTCUTKEY, DATACONTEXT, NEW, EDIT, [DELETE], [PRINT], EXPORT, DATACONTEXT_VTYPE, MENUGROUP,MENUINDEX,REPORTNAME) 
                                VALUES (@MENUNAME, @PARENT, @IMAGEPATH, @FORMPATH, @SHORTCUTKEY, @DATACONTEXT, @NEW, @EDIT, @DELETE, @PRINT, @EXPORT, @DATACONTEXT_VTYPE, @MENUGROUP,@MENUINDEX,@REPORTNAME)";
            return Tran.Connection.Execute(saveQry, formMenu, Tran) == 1;
        }

        /// <summary>
        /// Rows are found by MENUNAME alone, so this method never changes the name itself. Any
        /// result other than one affected row, for example zero when the name is missing, yields
        /// false.
        /// </summary>
        public static bool Update(SqlTransaction Tran, IFormMenu formMenu)
        {
            string updateQry = @"UPDATE BILLINGMENU SET PARENT = @PARENT, IMAGEPATH = @IMAGEPATH, FORMPATH = @FORMPATH, SHORTCUTKEY = @SHORTCUTKEY, 
                                DATACONTEXT = @DATACONTEXT, NEW = @NEW, EDIT = @EDIT, [DELETE] = @DELETE, [PRINT] = @PRINT, EXPORT = @EXPORT, DATACONTEXT_VTYPE = @DATACONTEXT_VTYPE, 
                                MENUGROUP = @MENUGROUP,MENUINDEX=@MENUINDEX,REPORTNAME=@REPORTNAME,WINDOWTYPE=@WINDOWTYPE WHERE MENUNAME = @MENUNAME";
            return Tran.Connection.Execute(updateQry, formMenu, Tran) == 1;
        }

        /// <summary>
        /// Only MENUNAME is read from formMenu to pick the row.
        /// </summary>
        public static bool Delete(SqlTransaction Tran, IFormMenu formMenu)
        {
            string dlteQry = "delete from BILLINGMENU where  MENUNAME = @MENUNAME";
            return Tran.Connection.Execute(dlteQry, formMenu, Tran) == 1;
        }

    }
}
