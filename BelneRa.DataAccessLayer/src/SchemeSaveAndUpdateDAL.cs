/*
 * Reads and writes discount schemes in SQL Server through Dapper. A scheme is a Discount_Rate
 * parent row keyed by DisID, with child rows in Discount_SchemeDiscount, Discount_ComboList or
 * Discount_IfAnyItemsList, plus discount and scheme columns on MENUITEM items. Each method opens
 * its own SqlConnection, so no connection or transaction is shared between calls. The save, update
 * and delete methods run all their statements in one transaction that commits together or rolls
 * back on SqlException. Callers set the account field before DeleteAccount and call SetCategory
 * before SaveDiscountScheme, and a new scheme id can come from getSchemeId before an insert.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;
using BelneRa;
using System.Data;
using System.Threading.Tasks;
using System.Data.Common;
using BelneRa.Core;
using BelneRa.Models;

namespace BelneRa.DataAccessLayer
{
  
    /// <summary>
    /// Derives from BaseDataAccess, whose ConnStr member some methods use in place of
    /// ConnectionDbInfo.ConnectionString. The two public fields make an instance stateful: callers
    /// that share one object also share the account and the category, and a value set for one call
    /// stays set for the next.
    /// </summary>
    public class SchemeSaveAndUpdateDAL: BaseDataAccess
    {
        
        public Models.Account account;
        /// <summary>
        /// value names the column to test. For example, "SCHEME_A" returns the items that carry a
        /// scheme A value. Dapper buffers rows by default, so the whole result is read into memory
        /// before the using block disposes the connection.
        /// </summary>
        public IEnumerable<Product> getItemsofSpecificScheme(string value)
        {
            using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // The value names a column, and only items with a non-zero value in that column
                // are returned. Any ] is doubled so the name stays inside the brackets.
                return con.Query<Product>("select * from menuitem where [" + value.Replace("]", "]]") + "] != 0");
            }
        }

        /// <summary>
        /// Holds the category most recently passed to SetCategory. SaveDiscountScheme copies it
        /// into every row's MCAT, where "%" selects all children and any other value, null
        /// included, takes the equality branch of the child update.
        /// </summary>
        public string CategoryValueFromSchemeDiscountViewModel;
        /// <summary>
        /// Returns the Mgroup of the Discount_Rate row whose disid equals value. When several rows
        /// share that id, only the first one the query returns is used.
        /// </summary>
        public string getSelectedCategroy(int value)
        {
            using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // If no rate row has this id, FirstOrDefault returns null and reading Mgroup
                // throws.
                return con.Query<TDiscount_Rate>("select * from discount_rate where disid  = " + value).FirstOrDefault().Mgroup;
            }
        }
        /// <summary>
        /// Picks one of three MENUITEM queries by an exact, case-sensitive match on value, so
        /// "MGROUP" or "Parent" falls through to the full-menu branch. Every branch sorts by
        /// description.
        /// </summary>
        public IEnumerable<Product> LoadSchemeTree(string value)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // "mgroup" returns only the group nodes that some item actually points to as its
                // MGROUP. "parent" returns every group node, and any other value returns the whole
                // menu.
                if (value == "mgroup")
                {
                    // The self-join pairs each item m1 with the group row m2 it names in MGROUP.
                    // DISTINCT collapses a group that many items point to into a single row, and
                    // groups no item points to never appear.
                    return conn.Query<Product>("select distinct m2.MCODE,m2.MENUCODE,m2.DESCA,m2.PARENT,m2.TYPE from menuitem m1 inner join menuitem m2 on m1.MGROUP=m2.MCODE where m2.TYPE='G' order by Desca asc");
                }
                else if (value == "parent")
                {
                    return conn.Query<Product>("select TYPE,MCODE,MENUCODE,DESCA,PARENT FROM MENUITEM WHERE TYPE='G' order by DESCA asc");

                }
                else
                {
                    // Unlike the other two branches, this one also reads LEVELS and does not
                    // filter on TYPE, so items and groups are mixed in the result.
                    return conn.Query<Product>("select TYPE,LEVELS,TYPE,MCODE,MENUCODE,DESCA,PARENT FROM MENUITEM order by DESCA asc");
                }
            }
        }
        /// <summary>
        /// Returns the description of the item with this MCODE inside an "ok" response.
        /// ExecuteScalar yields null when no row matches, so an unknown code still gives status
        /// "ok" with a null result. Exceptions are not caught here and reach the caller.
        /// </summary>
        public FunctionResponse LoadDESCA(string MCODE)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                 string DESCA = conn.ExecuteScalar<string>("select DESCA from MENUITEM where MCODE=@MCODE", new { MCODE });
                return new FunctionResponse() { status = "ok", result = DESCA };
            }
        }
        /// <summary>
        /// selectedacc is read through dynamic binding, so it needs a NodeID member that converts
        /// to string. If it has none, the runtime binder throws inside the try block and the method
        /// returns an error response.
        /// </summary>
        public FunctionResponse ATreePropertyChange(dynamic selectedacc)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string nodeID = selectedacc.NodeID;
                    // Only DESCA and MCODE are filled on the returned Product. When no item has
                    // that code, FirstOrDefault gives null and the response is still "ok".
                    Product mitem = conn.Query<Product>(@"SELECT DESCA,MCODE FROM MENUITEM WHERE MCODE = @nodeID", new { nodeID }).FirstOrDefault();
                    return new FunctionResponse()
                    {
                        status = "ok",
                        result = mitem
                    };
                }
            }
            catch (Exception ex)
            {
                // GetBaseException walks down to the innermost exception, so the message reported
                // is that of the root cause, not of a wrapper.
                return new FunctionResponse()
                {
                    status = "error",
                    result = ex.GetBaseException().Message,
                };
            }
        }
        /// <summary>
        /// Lists the direct children of the item MCODE, filtered on their MCAT with LIKE. A
        /// category code without % or _ matches only itself. Rows whose MCAT is NULL never satisfy
        /// LIKE, even when the pattern is "%".
        /// </summary>
        public IEnumerable<Product> gelAllSelectedItemList(string MCODE,string MCAT= "%")
        {


            try
            {
                // A null, empty or "ALL" category becomes the LIKE wildcard "%", so every category
                // under the parent matches.
                if (string.IsNullOrEmpty(MCAT))
                {
                    MCAT = "%";
                }
                // ToUpper maps "all", "All" and "ALL" alike to the wildcard. The null and empty
                // check must come first, because ToUpper on null would throw.
                if (MCAT.ToUpper() == "ALL")
                {
                    MCAT = "%";
                }

                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // Only TYPE, MCODE, MENUCODE, DESCA and PARENT are filled on each Product. The
                    // buffered result is complete before the connection is closed.
                    return conn.Query<Product>("SELECT TYPE,MCODE,MENUCODE,DESCA,PARENT from MENUITEM where PARENT=@MCODE AND MCAT LIKE @MCAT", new { MCODE, MCAT });
                }
            }
            catch (Exception)
            {
                // Any failure, a connection error included, gives null and not an empty sequence,
                // and nothing is reported, so callers must test for null.
                return null;
            }
        }
        /// <summary>
        /// Only reads the next id and reserves nothing. The id belongs to a scheme only once a
        /// Discount_Rate row with that DisID is saved.
        /// </summary>
        public int getSchemeId()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
               // The next id is the current maximum plus one, or 1 when the table is empty. Two
               // callers that read it before either saves will get the same id.
               return Convert.ToInt32(conn.ExecuteScalar("select ISNULL(max(DisID),0)+1 from Discount_Rate"));
            }
        }
        /// <summary>
        /// Removes only the Discount_Rate rows for DisID and runs without a transaction. Unlike
        /// DeleteScheme, the child tables are not touched. Only SqlException becomes an error
        /// response, and any other exception propagates.
        /// </summary>
        public FunctionResponse deleteObjID(int DisID)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                try
                {
                    string query = "delete from Discount_Rate where DisID="+DisID;
                    conn.Execute(query);
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }catch(SqlException ex)
                {
                    return new FunctionResponse()
                    {
                        status="error",
                        result=ex.Message
                    };
                }
            }
        }
        /// <summary>
        /// Saves one scheme. The first element of saveList becomes the Discount_Rate row and its
        /// ComboList becomes the child rows, while later elements are not read. tMode "EDIT" in any
        /// letter case updates the existing row, and any other value inserts. Child rows bind DisID
        /// from each ComboList item, so those items must already carry the scheme's id.
        /// </summary>
        public FunctionResponse SaveScheme(ObservableCollection<TDiscount_Rate> saveList, string tMode)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // BeginTransaction needs an open connection. For plain Query and Execute calls,
                // Dapper would otherwise open and close the connection itself.
                conn.Open();
                // Every statement below passes trans. While a local transaction is pending,
                // SqlClient refuses commands on this connection that are not enlisted in it.
                var trans = conn.BeginTransaction();
                try
                {
                    string strSQl = "";
                    string ifAnyItemsQUery = "";
                    //DELETE IfAnyItemsListItems as well
                    if (tMode.ToUpper() == "EDIT")
                    {
                        // @MCAT comes from the element's MCAT property and is stored in MCATEGORY.
                        // SchemeName, TrnDate and DisID itself are not changed in edit mode.
                        strSQl = @"UPDATE Discount_Rate SET Mgroup=@Mgroup,Parent=@Parent,Mcode=@Mcode,DisRate=@DisRate,DisAmount=@DisAmount,ReceipeID=@ReceipeID,Priority=@Priority,CardPriority=@CardPriority,ScheduleID=@Scheduleid,GreaterThan=@GreaterThan,
                                LessThan=@LessThan,comboId=@comboId,Quantity=@Quantity,DiscountQuantity=@DiscountQuantity,SchemeType=@SchemeType,VAT=@VAT,IsActive=@IsActive,DIVISIONS=@DIVISIONS,EDate=@EDate,MCATEGORY=@MCAT OUTPUT DELETED.STAMP  where DisID=@DisID";
                        // The batch binds @DisID from the first element of saveList, the same
                        // object whose values drive the parent update.
                        ifAnyItemsQUery = @"DELETE FROM Discount_SchemeDiscount where DISID=@DisID;
                                    DELETE FROM Discount_ComboList WHERE DISID=@DisID;
                                    DELETE FROM Discount_IfAnyItemsList WHERE DISID=@DisID";
                        // In edit mode, all three child tables for this DisID are cleared before
                        // the parent row is updated. Whichever scheme type follows can then
                        // re-insert its children without leaving duplicates from the earlier save.
                        conn.Execute(ifAnyItemsQUery, saveList.FirstOrDefault(), trans);
                    }
                    else
                    {
                        // In insert mode DisID is taken from the element, so the caller sets it
                        // first, for example from getSchemeId. TrnDate and SchemeName are written
                        // only here, not by the edit branch.
                        strSQl = @"insert into Discount_Rate(DisID,Mgroup,Parent,Mcode,DisRate,DisAmount,ReceipeID,Priority,CardPriority,ScheduleID,SchemeName,GreaterThan,LessThan,comboId,Quantity,DiscountQuantity,SchemeType,VAT,IsActive,DIVISIONS,TrnDate,EDate,MCATEGORY) OUTPUT inserted.STAMP 
                                                      VALUES (@DisID,@Mgroup,@Parent,@Mcode,@DisRate,@DisAmount,@ReceipeID,@Priority,@CardPriority,@ScheduleID,@SchemeName,@GreaterThan,@LessThan,@comboId,@Quantity,@DiscountQuantity,@SchemeType,@VAT,@IsActive,@DIVISIONS,@TrnDate,@EDate,@MCAT)";
                    }
                    // The insert returns inserted.STAMP and the update returns DELETED.STAMP, so
                    // in both modes this yields one row holding the stamp of the Discount_Rate
                    // row. Each child row below copies that stamp.
                    object result = conn.Query<object>(strSQl, saveList.FirstOrDefault(), trans).FirstOrDefault();

                    // ComboList must be non-null here, because First() and the loop run before the
                    // null checks below. An empty saveList throws at First().
                    foreach (var row in saveList.First().ComboList)
                    {
                        dynamic stamp = result;
                        // The value is cast to decimal, so the STAMP column has to come back as a
                        // decimal. If the OUTPUT clause returns no row, stamp is null and this
                        // line throws, which the SqlException handler does not catch.
                        row.STAMP = (decimal)stamp.STAMP;
                    }

                    // SchemeType decides which child table and key column get the item rows.
                    // Mgroup, Parent and Mcode all write to Discount_SchemeDiscount, and each
                    // binds the row's MCODE into a different column.
                    if (saveList.First().SchemeType == "Mgroup")
                    {
                        // A null or empty ComboList skips the child insert. In edit mode the old
                        // children were already deleted above, so the scheme ends up with none.
                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            string strSQl1 = @"insert into Discount_SchemeDiscount(DisID,MGROUP,DisRate,DisAmount,VAT,STAMP)
                                                VALUES (@DisID,@MCODE,@DisRate,@DisAmount,@VAT,@STAMP)";

                            // Because a list is passed, Dapper runs the insert once per ComboList
                            // item, and each item supplies its own DisRate, DisAmount, VAT and the
                            // copied STAMP.
                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                        }
                    }
                    else if (saveList.First().SchemeType == "Parent")
                    {

                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            string strSQl1 = @"insert into Discount_SchemeDiscount(DisID,PARENT,DisRate,DisAmount,VAT,STAMP)
                                                VALUES (@DisID,@MCODE,@DisRate,@DisAmount,@VAT,@STAMP)";

                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                        }
                    }
                    else if (saveList.First().SchemeType == "Mcode")
                    {

                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            string strSQl1 = @"insert into Discount_SchemeDiscount(DisID,MCODE,DisRate,DisAmount,VAT,STAMP)
                                                VALUES (@DisID,@MCODE,@DisRate,@DisAmount,@VAT,@STAMP)";

                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                        }
                    }
                    //combo Item
                    else if (saveList.First().SchemeType == "Combo")
                    {
                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            // Each row's CID is read as MAX(CID)+1 inside the statement. Dapper
                            // runs the statement once per row, so with three rows and a current
                            // max of 7 the rows get 8, 9 and 10, all inside the same transaction.
                            string strSQl1 = @"insert into Discount_ComboList(CID,DisID,DESCA,DisRate,DisAmount,Quantity,Discount,comboId,MCODE,Rate_A,VAT)
                                                VALUES ((select ISNULL(MAX(CID),0)+1 from Discount_ComboList),@DisID,@DESCA,@DisRate,@DisAmount,@Quantity,@Discount,@comboId,@MCODE,@Rate_A,@VAT)";

                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                        }

                    }
                    //if any items
                    else if (saveList.First().SchemeType == "AnyItems" || saveList.First().SchemeType == "Bulk")
                    {
                        // AnyItems and Bulk share Discount_IfAnyItemsList. Only the SchemeType on
                        // the parent row tells the two kinds apart.
                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            string strSQl1 = @"insert into Discount_IfAnyItemsList(DisID,DESCA,DisRate,DisAmount,Quantity,comboId,MCODE,Rate_A,VAT)
                                                VALUES ( @DisID,@DESCA,@DisRate,@DisAmount,@Quantity,@comboId,@MCODE,@Rate_A,@VAT)";

                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                        }
                    }
                    // The commit covers the parent row and every child insert together. A
                    // SqlException on any of them rolls back the whole save.
                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException ex)
                {
                    // Only SqlException reaches this rollback. Any other exception leaves the
                    // method, and disposing the connection then discards the uncommitted
                    // transaction.
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = ex.Message
                    };
                }
            }
        }

        /// <summary>
        /// Saves a total-amount scheme in which each element of saveList is one amount band. Each
        /// band's DisID is bound from the element, so all elements carry the scheme's id
        /// themselves. This method connects through the inherited ConnStr, not
        /// ConnectionDbInfo.ConnectionString.
        /// </summary>
        public FunctionResponse SaveTotalAmount(ObservableCollection<TDiscount_Rate> saveList,int DisID)
        {
            using (var conn = new SqlConnection(ConnStr))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {
                    // DisID 0 means a new total-amount scheme. Any other value replaces the
                    // existing rows by deleting and re-inserting them under the same transaction.
                    if (DisID == 0)
                    {
                        string strSQl = @"insert into Discount_Rate(DisID,Mgroup,Parent,Mcode,DisRate,DisAmount,ReceipeID,Priority,CardPriority,ScheduleID,SchemeName,GreaterThan,LessThan,comboId,Quantity,DiscountQuantity,SchemeType,VAT,DIVISIONS)
                                                      VALUES (@DisID,@Mgroup,@Parent,@Mcode,@DisRate,@DisAmount,@ReceipeID,@Priority,@CardPriority,@ScheduleID,@SchemeName,@GreaterThan,@LessThan,@comboId,@Quantity,@DiscountQuantity,@SchemeType,@VAT,@DIVISIONS)";

                        // saveList is passed as a collection, so Dapper runs the insert once per
                        // element. Every element becomes both a Discount_Rate row and a
                        // Discount_IfAnyItemsList row with its own GreaterThan, LessThan and
                        // GiftVoucher band.
                        conn.Execute(strSQl, saveList, trans);

                        // The band limits and GiftVoucher go into the child table, which is what
                        // GetTotalList and getAllTotalAmountValue read back.
                        string strSQl1 = @"insert into Discount_IfAnyItemsList(DisID,DisRate,Quantity,DisAmount,GreaterThan,LessThan,GiftVoucher)
                                                VALUES ( @DisID,@DisRate,@Quantity,@DisAmount,@GreaterThan,@LessThan,@GiftVoucher)";

                        conn.Execute(strSQl1, saveList, trans);
                       
                    }
                    else  
                    {
                        // DisID is an int, so concatenating it into the SQL text produces only a
                        // number.
                        string strSQl2 = "DELETE FROM Discount_Rate WHERE DisID= " + DisID;

                        // Deleting before re-inserting means a band dropped from the list is gone
                        // after commit. The inserts below still take DisID from each element and
                        // not from this parameter.
                        conn.Execute(strSQl2, null, trans);


                        string strSQl3 = "DELETE FROM Discount_IFANYITEMSLIST WHERE DisID= " + DisID;

                        conn.Execute(strSQl3, null, trans);

                        string strSQl = @"insert into Discount_Rate(DisID,Mgroup,Parent,Mcode,DisRate,DisAmount,ReceipeID,Priority,CardPriority,ScheduleID,SchemeName,GreaterThan,LessThan,comboId,Quantity,DiscountQuantity,SchemeType,VAT,DIVISIONS)
                                                      VALUES (@DisID,@Mgroup,@Parent,@Mcode,@DisRate,@DisAmount,@ReceipeID,@Priority,@CardPriority,@ScheduleID,@SchemeName,@GreaterThan,@LessThan,@comboId,@Quantity,@DiscountQuantity,@SchemeType,@VAT,@DIVISIONS)";

                        conn.Execute(strSQl, saveList, trans);

                        string strSQl1 = @"insert into Discount_IfAnyItemsList(DisID,DisRate,Quantity,DisAmount,GreaterThan,LessThan,GiftVoucher)
                                                VALUES ( @DisID,@DisRate,@Quantity,@DisAmount,@GreaterThan,@LessThan,@GiftVoucher)";

                        conn.Execute(strSQl1, saveList, trans);

                    }

                    // One commit covers both deletes and both inserts, so a SqlException partway
                    // through leaves the old bands in place.
                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException msgEx)
                {
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = msgEx.Message
                    };
                }
            }
        }

        /// <summary>
        /// Replaces a scheme's Discount_Rate rows and, for Combo and AnyItems/Bulk, its item child
        /// rows, keyed by the DisID argument. Unlike SaveScheme, it inserts one parent row for each
        /// element of saveList and does not touch Discount_SchemeDiscount.
        /// </summary>
        public FunctionResponse UpdateScheme(ObservableCollection<TDiscount_Rate> saveList,int DisID)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                // The connection is opened before the list check, so the early return still goes
                // through the using block, which closes it.
                conn.Open();

                // An empty or null list is turned away before a transaction is opened. Everything
                // that follows reads saveList[0] or First().
                if (saveList is null || saveList.Count == 0)
                {
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = "saveList is null"
                    };
                }

                var trans = conn.BeginTransaction();
                try
                {
                    // A TrnDate at or before the parsed floor is treated as unset and stamped with
                    // the current time. DateTime.Parse uses the current culture to read that
                    // string.
                    if(saveList[0].TrnDate <= DateTime.Parse("01/01/01"))
                    {
                        saveList[0].TrnDate = DateTime.Now;
                    }

                    // The update is done as delete-then-insert. The id is written into the insert
                    // text directly, so every inserted row keeps the original DisID whatever the
                    // items carry.
                    string strSQl3 = "DELETE FROM Discount_Rate WHERE DisID= " + DisID;
                    conn.Execute(strSQl3, null, trans);
                    // DisID is an int written into the VALUES text. With DisID 12 and two
                    // elements, the delete clears every row with DisID 12, and then two rows are
                    // inserted, both with DisID 12.
                    string strSQl = @"insert into Discount_Rate(DisID,Mgroup,Parent,Mcode,DisRate,DisAmount,ReceipeID,Priority,CardPriority,ScheduleID,SchemeName,GreaterThan,LessThan,comboId,Quantity, DiscountQuantity,SchemeType,VAT,IsActive,DIVISIONS,TrnDate,EDate)
                                                      VALUES (" + DisID + ",@Mgroup,@Parent,@Mcode,@DisRate,@DisAmount,@ReceipeID,@Priority,@CardPriority,@ScheduleID,@SchemeName,@GreaterThan,@LessThan,@comboId,@Quantity,@DiscountQuantity,@SchemeType,@VAT,@IsActive,@DIVISIONS,@TrnDate,@EDate)";
                    // Only saveList[0] received the TrnDate default above. Other elements are
                    // inserted with whatever TrnDate they hold.
                    conn.Execute(strSQl, saveList, trans);


                    //Combo Item
                    if (saveList.First().SchemeType == "Combo")
                    {
                        // For Combo and AnyItems/Bulk, the old child rows for this DisID are
                        // always removed. New rows are added only when ComboList has entries, so
                        // an empty list leaves the scheme with no children.
                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            //delete the query first

                            string deleteQuery = "DELETE FROM Discount_ComboList where DisId=" + DisID + " ";
                            conn.Execute(deleteQuery, null, trans);


                            // Unlike SaveScheme, this insert does not write VAT to
                            // Discount_ComboList, so each row's VAT is set after it.
                            string strSQl1 = @"insert into Discount_ComboList(CID,DisID,DESCA,DisRate,DisAmount,Quantity,Discount,comboId,MCODE,Rate_A)
                                                VALUES ((select ISNULL(MAX(CID),0)+1 from Discount_ComboList)," + DisID + ",@DESCA,@DisRate,@DisAmount,@Quantity,@Discount,@comboId,@MCODE,@Rate_A)";

                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                            // The projection pairs each item's VAT, comboid and MCODE with the
                            // method's DisID, and Dapper runs the update once per projected item
                            // to set VAT on the row it matches.
                            conn.Execute("update Discount_ComboList set VAT=@VAT where DisID=@DisID and comboId=@comboid and MCODE=@MCODE", saveList.First().ComboList.Select(x => new { x.VAT, DisID, x.comboid, x.MCODE }), trans);
                        }
                        else
                        {
                            //delete the query first

                            string deleteQuery = "DELETE FROM Discount_ComboList where DisId=" + DisID + " ";
                            conn.Execute(deleteQuery, null, trans);

                        }

                    }
                    //if any items
                    else if (saveList.First().SchemeType == "AnyItems" || saveList.First().SchemeType == "Bulk")
                    {
                        if (saveList.First().ComboList != null && saveList.First().ComboList.Count > 0)
                        {
                            //delete the query first
                            string deleteQuery = "DELETE FROM Discount_IfAnyItemsList where DisId=" + DisID + " ";
                            conn.Execute(deleteQuery, null, trans);


                            string strSQl1 = @"insert into Discount_IfAnyItemsList(DisID,DESCA,DisRate,DisAmount,Quantity,comboId,MCODE,Rate_A,VAT)
                                                VALUES ( " + DisID + ",@DESCA,@DisRate,@DisAmount,@Quantity,@comboId,@MCODE,@Rate_A,@VAT)";

                            conn.Execute(strSQl1, saveList.First().ComboList, trans);
                        }
                        else
                        {
                            //delete the query first
                            string deleteQuery = "DELETE FROM Discount_IfAnyItemsList where DisId=" + DisID + " ";
                            conn.Execute(deleteQuery, null, trans);
                        }
                    }

                    // The commit covers the parent delete and insert and every child delete or
                    // insert, so the scheme is replaced as a whole or not at all.
                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException msgEx)
                {
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = msgEx.Message
                    };
                }
            }
        }

        /// <summary>
        /// All four tables are cleared in one transaction, so the parent row and its children for
        /// this DisID go together or not at all.
        /// </summary>
        public FunctionResponse DeleteScheme(int DisID)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try 
                {
                    conn.Execute("DELETE FROM Discount_Rate WHERE DisID = @DisID", new { DisID }, trans);
                    conn.Execute("DELETE FROM Discount_IFANYITEMSLIST WHERE DisID = @DisID", new { DisID }, trans);
                    conn.Execute("DELETE FROM Discount_ComboList where DisId = @DisID", new { DisID }, trans);
                    conn.Execute("DELETE FROM Discount_SchemeDiscount WHERE DisID = @DisID", new { DisID }, trans);

                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException msgEx)
                {
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = msgEx.Message
                    };
                }
            }
        }
        /// <summary>
        /// Returns the scheme rows for schemeId with three descriptions joined from separate
        /// MENUITEM lookups by Mgroup, Parent and Mcode. LEFT joins keep a row even when one of
        /// those codes matches no item, and that description is then null.
        /// </summary>
        public IEnumerable<TDiscount_Rate> GetValueFromID(int schemeId)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {


                    return conn.Query<TDiscount_Rate>("select dr.*,mg.DESCA DESCA_MGROUP,P.DESCA DESCA_PARENT,I.DESCA DESCA_ITEM,I.PARENT PARENT,dr.ScheduleID  from Discount_Rate dr " +
                                                    " LEFT join menuitem mg on dr.Mgroup=mg.MCODE LEFT JOIN MENUITEM P ON dr.Parent=P.MCODE LEFT JOIN MENUITEM I ON I.MCODE=dr.Mcode where DisID=" + schemeId);
                }
            }
            catch (Exception ex)
            {
                // The failure is passed to the shared error handler with this method's name and
                // the message, and the caller gets null.
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetValueFromID", ex.Message), null);
                return null;

            }
        }

        /// <summary>
        /// Returns the amount bands of a total-amount scheme from Discount_IfAnyItemsList in no set
        /// order. There is no try block, so database errors reach the caller.
        /// </summary>
        public IEnumerable<TDiscount_Rate> GetTotalList(int schemeId)
        {
            using (SqlConnection conn = new SqlConnection(ConnStr))
            {
                return conn.Query<TDiscount_Rate>("select DA.DisRate,DA.DisAmount,DA.GiftVoucher,DA.GreaterThan,DA.LessThan  from  Discount_IFANYITEMSLIST DA " +
                 " where DisID=" + schemeId + "");
            }
        }
        /// <summary>
        /// Returns every Discount_ComboList row of the scheme, mapped onto ComboList by column
        /// name. Errors are reported to the handler and give null.
        /// </summary>
        public IEnumerable<ComboList> GetComboListFromID(int DisID)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    return conn.Query<ComboList>("select *  from Discount_ComboList where DisID=" + DisID);
                }
            }
            catch (Exception obEx)
            {

                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetComboListFromID", obEx.Message), null);
                return null;

            }
        }

        /// <summary>
        /// Reads Discount_IfAnyItemsList, the table that AnyItems, Bulk and total-amount saves
        /// write to, with the same error handling as GetComboListFromID.
        /// </summary>
        public IEnumerable<ComboList> GetIfAnyItemsListFromID(int DisID)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    return conn.Query<ComboList>("select *  from Discount_IfAnyItemsList where DisID=" + DisID);
                }
            }
            catch (Exception obEx)
            {

                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetIfAnyItemsListFromID", obEx.Message), null);
                return null;

            }
        }

        /// <summary>
        /// Reads the parent Discount_Rate rows, not a child table, and maps them onto ComboItems by
        /// column name.
        /// </summary>
        public IEnumerable<ComboItems> GetComboItemsList(int DisID)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    return conn.Query<ComboItems>("select *  from Discount_Rate where DisID=" + DisID);
                }
            }
            catch (Exception obEx)
            {

                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetComboItemsList", obEx.Message), null);
                return null;

            }
        }


        /// <summary>
        /// Matches the argument against MCODE, not PARENT, and returns that MENUITEM row with all
        /// its columns as dynamic objects.
        /// </summary>
        public IEnumerable<dynamic> getObjFromParent(string parent)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    return conn.Query<dynamic>("select * from MENUITEM where MCODE=@parent", new { parent });

                }
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("getObjFromParent", ex.Message), null);
                return null;

            }

        }

            /// <summary>
            /// Deletes the RMD_ACLIST row for the account field and writes an activity log entry in
            /// the same transaction. Every exception, not only SqlException, becomes an error
            /// response.
            /// </summary>
            public FunctionResponse DeleteAccount()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    conn.Open();

                    // Disposing the transaction without a Commit rolls it back, so a failure in
                    // the delete or in the log call undoes both.
                    using (var trans = conn.BeginTransaction())
                    {
                        // The account field must be set before this call. Dapper reads its ACID
                        // property as the parameter.
                        conn.Execute("DELETE FROM RMD_ACLIST WHERE ACID = @ACID", account, trans);

                        // The activity log is written inside the same transaction, so the delete
                        // and its log entry commit or roll back together.
                        ActivityLog.SetUserActivityLog(TrnUser, trans, Session.SessionId, "Account", "Delete", "", account.ACID, "");

                        trans.Commit();
                        return new FunctionResponse()
                        {
                            status = "ok"
                        };
                    }
                }
            }
            catch (Exception msgEx)
            {
                return new FunctionResponse()
                {
                    status = "error",
                    result = msgEx.Message
                };
            }
        }

        /// <summary>
        /// Returns the ACID and ACCODE of each account whose code is in aCodeList. Codes that match
        /// no account are simply absent from the result, which is wrapped in an "ok" response.
        /// </summary>
        public FunctionResponse GetExistingAccount(List<string> aCodeList)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // Dapper expands a list used with IN into one parameter per element. An empty
                    // list matches no rows.
                    var query = conn.Query<Account>("SELECT ACID, ACCODE FROM RMD_ACLIST WHERE ACCODE IN @aCodeList", new { aCodeList });
                    return new FunctionResponse()
                    {
                        status = "ok",
                        result = query
                    };
                }
            }
            catch (Exception msgEx)
            {
                return new FunctionResponse()
                {
                    status = "error",
                    result = msgEx.Message
                };
            }
        }

        /// <summary>
        /// On the cached path the method completes without awaiting and returns the full cached
        /// TMenuitem objects. The SQL path fills only MCODE, MENUCODE, DESCA and RATE_A.
        /// </summary>
        public async Task<FunctionResponse> GetComboMenuItem()
        {
            try
            {
                // When the cached product list is loaded, it is used instead of the database. Here
                // the filter is PTYPE 13, which is the same filter the SQL fallback uses.
                if (StaticCollection.ProductList != null)
                {
                    List<TMenuitem> comboItems = StaticCollection.ProductList
                        .Where(x=>x.PTYPE == 13).ToList();
                    return new FunctionResponse() { status = "ok", result = comboItems };
                }

                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {                    
                    // Awaiting inside the using block keeps the connection open until the query
                    // has read every row.
                    var data = await conn.QueryAsync<TMenuitem>(@"SELECT MI.MCODE, MI.MENUCODE, MI.DESCA,RATE_A " +
                                                                 " FROM MENUITEM MI where ptype in (13)");
                    return new FunctionResponse() { status = "ok", result = data };
                }
            }
            catch (Exception msgEx)
            {
                return new FunctionResponse()
                {
                    status = "error",
                    result = msgEx.GetBaseException().Message
                };
            }
        }
        /// <summary>
        /// Returns items of Type 'A' straight from the database. Unlike GetComboMenuItem, it has no
        /// cached path.
        /// </summary>
        public async Task<FunctionResponse> GetIfAnyMenuItem()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    var data = await conn.QueryAsync<TMenuitem>(@"SELECT MI.MCODE, MI.MENUCODE, MI.DESCA,RATE_A FROM MENUITEM MI where Type = 'A'");
                    return new FunctionResponse() { status = "ok", result = data };
                }
            }
            catch (Exception msgEx)
            {
                return new FunctionResponse()
                {
                    status = "error",
                    result = msgEx.GetBaseException().Message
                };
            }
        }

        /// <summary>
        /// Runs the same Type 'A' query as GetIfAnyMenuItem, so Bulk and AnyItems schemes pick from
        /// the same set of items.
        /// </summary>
        public async Task<FunctionResponse> GetBulkMenuItem()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    var data = await conn.QueryAsync<TMenuitem>(@"SELECT MI.MCODE, MI.MENUCODE, MI.DESCA,RATE_A FROM MENUITEM MI where type ='A'");
                    return new FunctionResponse() { status = "ok", result = data };
                }
            }
            catch (Exception msgEx)
            {
                return new FunctionResponse()
                {
                    status = "error",
                    result = msgEx.GetBaseException().Message
                };
            }
        }

        /// <summary>
        /// The inner join with DISCOUNT_SCHEME drops schemes whose ScheduleID matches no schedule.
        /// Failures return null and are not reported.
        /// </summary>
        public async Task<IEnumerable<TDiscount_Rate>> getAllTableList()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    // Every column except the group keys is wrapped in min(). Each
                    // DisID/SchemeName/ScheduleID/DateEnd/SchemeType group therefore becomes one
                    // row, and TotalAmount schemes are left out.
                    string strQuery = "SELECT min(DR.DisID)DisID, min(DR.SchemeName)SchemeName, min(DR.ScheduleID) ScheduleID,min(DR.Mgroup)  Mgroup, min(Dr.SchemeType)SchemeType,min(DR.VAT) VAT,min(DR.Parent) Parent,min(DR.Mcode)Mcode,min(DR.LessThan)LessThan,min(DR.GreaterThan)GreaterThan,min(DR.ComboId)ComboId,min(DS.DiscountName)ScheduleName,min(DS.DateEnd) EndDate , min(Ds.DateStart)DateStart, min(DS.DateEnd)DateEnd, min(DR.Priority)Priority FROM DISCOUNT_RATE DR JOIN DISCOUNT_SCHEME DS ON DS.DisID=DR.ScheduleID  where dr.SchemeType != 'TotalAmount' group by DR.DisID,DR.SchemeName,DR.ScheduleID,DateEnd,Dr.SchemeType order by DisID asc";
                    return await con.QueryAsync<TDiscount_Rate>(strQuery);
                }
            }catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// DiscountName and DisID are aliased to ScheduleName and ScheduleId so that Dapper maps
        /// them onto Schedule by name. Errors are reported and give null.
        /// </summary>
        public IEnumerable<Schedule> getAllScheduleList()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    con.Open();
                    string strQuery = @"SELECT DiscountName ScheduleName,DisID ScheduleId,DateStart,DateEnd,DayOfWeek,TimeStart,TimeEnd,ScheduleType,Priority,CardPriority,DisCountMethod,SchemeType from Discount_Scheme DS";

                    return con.Query<Schedule>(strQuery);
                }    
            }catch(Exception obEx)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("getAllScheduleList", obEx.Message), null);
                return null;
            }

        }

        /// <summary>
        /// Returns items with PTYPE 0 or 10 as ComboList entries, taken from the cache when it is
        /// loaded and from MENUITEM otherwise.
        /// </summary>
        public async Task<IEnumerable<ComboList>> GetComboItems()
        {
            try
            {
                if (StaticCollection.ProductList != null)
                {
                    // The cached list is mapped to ComboList with only MCODE, DESCA and Rate_A
                    // filled. The SQL path also returns MENUCODE.
                    return StaticCollection.ProductList
                       .Where(x => x.PTYPE == 0 || x.PTYPE == 10).ToList()
                       .Select(x => new ComboList() { MCODE = x.MCODE, DESCA = x.DESCA, Rate_A = x.RATE_A });
                }
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    return await conn.QueryAsync<ComboList>("SELECT MCODE, MENUCODE, DESCA,RATE_A FROM MENUITEM MI where ptype in (0,10)");                  
                }
            }
            catch(Exception obEx)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetComboItems", obEx.Message), null);
                return null;
            }

        }

        /// <summary>
        /// Takes no argument. It returns every Discount_Rate row whose schedule covers the current
        /// moment, joined to the schedule's dates and ordered by DisID.
        /// </summary>
        public IEnumerable<TDiscount_Rate> GetTDiscountRateListFromID()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // GETDATE() includes the time of day, so a schedule whose DateEnd is a plain
                    // date stops matching after midnight at the start of that date.
                    return conn.Query<TDiscount_Rate>(@"SELECT  DR.DisID, DR.SchemeName, DR.SchemeType, (DS.DisID)ScheduleID, ds.DateStart, DS.DateEnd, DR.Priority FROM DISCOUNT_RATE DR JOIN DISCOUNT_SCHEME DS on Dr.ScheduleID = Ds.DisID   where GETDATE() between Ds.DateStart and DS.DateEnd order by DisID asc");
                }
            }
            catch (Exception objEx)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTDiscountRateListFromID", objEx.Message), null);
                return null;
            }

        }

        /// <summary>
        /// Returns the items attached to a Mgroup, Parent or Mcode scheme. schemeType names the
        /// Discount_SchemeDiscount column to join on, the column that SaveScheme fills for that
        /// scheme type. conUser supplies the VAT conversion rate used in the amount.
        /// </summary>
        public IEnumerable<Product> LoadDiscountList(int disId, string schemeType, ConnectingUser conUser)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // The discount amount is multiplied by the VAT conversion rate only when both
                    // the scheme row and the item are flagged VAT = 1. For example, an amount of
                    // 100 with a rate of 1.13 gives 113.
                    var query = @"SELECT a.Mcode AS MCODE,a.DisRate as DiscountNodeRATE,CASE WHEN A.VAT = 1 AND B.VAT =1 THEN a.DisAmount * " + conUser.systemsettings.VatConRate + @" ELSE a.DisAmount END as DiscountNodeAMOUNT,b.PARENT,b.TYPE,b.DESCA,b.MENUCODE FROM 
                            Discount_SchemeDiscount as a inner join menuitem b on a.[" + schemeType.Replace("]", "]]") + @"] = b.MCODE
                            where a.DisID = @disId
                        order by parent";
                    return conn.Query<Product>(query, new { disId });

                }
            }
            catch (Exception obEx)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTDiscountRateListFromID", obEx.Message), null);
                return null;

            }
        }

        /// <summary>
        /// Limited to Discount, AnyItems, Bulk and Combo schemes. It returns null both when nothing
        /// matches and when the query fails, and only the failure is reported.
        /// </summary>
        public TDiscount_Rate GetMcodeParentAndMGroupValue(string Schemename)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // The query returns only the first scheme with this name that is active today,
                    // in DisID order. Other matches are ignored.
                    return conn.QueryFirstOrDefault<TDiscount_Rate>(@"SELECT  DR.DisID,SchemeName,DR.ScheduleID,DR.Mgroup,Dr.SchemeType,DR.VAT,DR.Parent,DR.Mcode,DR.LessThan,DR.GreaterThan,DR.ComboId,Divisions 
                        ,DS.DiscountName ScheduleName,DS.DateEnd , Ds.DateStart, DS.DateEnd, DR.Priority  FROM DISCOUNT_RATE DR inner JOIN DISCOUNT_SCHEME DS on Dr.ScheduleID = Ds.DisID   
                        where dr.SchemeType in('Discount','AnyItems','Bulk','Combo') and GETDATE() between Ds.DateStart and DS.DateEnd  AND Dr.SchemeName = @Schemename order by DisID asc", new { Schemename });
                }
            }
            catch (Exception obEx)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTDiscountRateListFromID", obEx.Message), null);
                return null;

            }
        }

        public IEnumerable<TDiscount_Rate> getAllTableListNotExpired()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    // Compares today's date without its time, so a schedule whose DateEnd is a
                    // plain date stays listed through that whole day. DISTINCT collapses duplicate
                    // scheme rows into one.
                    return conn.Query<TDiscount_Rate>(@"select distinct dr.DisID,ds.DiscountName ScheduleName,ds.DiscountName,dr.SchemeType,SchemeName,ds.DateStart,ds.DateEnd,DR.ScheduleID,dr.VAT from Discount_Rate dr inner join Discount_Scheme ds on dr.ScheduleID=ds.DisID 
                    where dr.SchemeType in('Mgroup','Parent','Mcode','AnyItems','Bulk','Combo') and convert(DATE, GETDATE() ) between ds.DateStart and ds.DateEnd
                                           order by DisID asc");
                }
            }
            catch (Exception objEx)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("GetTDiscountRateListFromID", objEx.Message), null);
                return null;
            }

        }

        /// <summary>
        /// This category is held on the instance and used by SaveDiscountScheme. It has to be set
        /// before that call on the same object.
        /// </summary>
        public void SetCategory(string value)
        {
            CategoryValueFromSchemeDiscountViewModel = value;
        }

        /// <summary>
        /// Writes only Priority. All the updates commit together, so a SqlException on any element
        /// leaves every priority unchanged.
        /// </summary>
        public FunctionResponse SavePriority(ObservableCollection<TDiscount_Rate> saveList)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                try
                {
                   string query = "update discount_rate set priority = @Priority where DisID = @DisID";
                   
                    // The update runs once per list element, matching each row by its own DisID.
                    conn.Execute(query, saveList, trans);
                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException msgEx)
                {
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = msgEx.Message
                    };
                }
            }
        }
        /// <summary>
        /// Returns the discount fields of each direct child of MCODE. Any failure gives null
        /// without a report.
        /// </summary>
        public IEnumerable<TMenuitem> getChildLst(string MCODE)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    return conn.Query<TMenuitem>("SELECT mcode,disrate,DISAMOUNT,DISMODE,SCHEME_E from menuitem where PARENT=@MCODE", new { MCODE });
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// MODE is compared case-sensitively: "NEW" inserts, "EDIT" updates the row with
        /// saveObj.DisID, and any other value skips Discount_Rate but still runs the menu updates.
        /// notItem updates each listed row itself, and child updates its children.
        /// </summary>
        public FunctionResponse SaveDiscountScheme(TDiscount_Rate saveObj, ObservableCollection<TMenuitem> saveMenuList,
            bool child, int DisID, bool notItem, string MODE)
        {
            using (var conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();

                try
                {
                    if (MODE == "NEW")
                    {
                        string strSQl = @"insert into Discount_Rate(DisID,MGroup,ScheduleID,SchemeName,isIndividual,DIVISIONS,DiscountType,DiscountItem_Mgroup,SchemeType,VAT)
                                                      VALUES (@DisID,@MGroup,@ScheduleID,@SchemeName,@isIndividual,@DIVISIONS,@DiscountType,@DiscountItem_Mgroup,@SchemeType,@VAT)";
                        // The insert reads DisID and every other bound value from saveObj, so its
                        // DisID must already be chosen.
                        conn.Execute(strSQl, saveObj, trans);
                    }
                    else if (MODE == "EDIT")
                    {
                        // Rewrites the name, group, schedule, division, VAT, discount type and
                        // scheme type of every Discount_Rate row with saveObj.DisID.
                        var query = @"update Discount_Rate set SchemeName=@SchemeName,Mgroup=@Mgroup, ScheduleID = @ScheduleID, isIndividual = @isIndividual, DIVISIONS = @DIVISIONS, VAT = @VAT,DiscountItem_Mgroup=@DiscountItem_Mgroup, DiscountType = @DiscountType,SchemeType=@SchemeType where DisID = " + saveObj.DisID;

                        conn.Execute(query, saveObj, trans);
                    }
                    //update menu items
                    if (saveMenuList != null)
                    {
                        foreach (var row in saveMenuList)
                        {
                            // Every row takes the category last set through SetCategory,
                            // overriding whatever MCAT it arrived with.
                            row.MCAT = CategoryValueFromSchemeDiscountViewModel;
                            //discount group or discount item is checked 
                            if (notItem)
                            {
                                // DISRATE, DISAMOUNT and SCHEME_E are written into the SQL text as
                                // their string forms, and only MCODE is bound as a parameter.
                                string streSQl = "update MENUITEM set DISRATE=" + row.DISRATE + ", DISAMOUNT=" + row.DISAMOUNT + ",SCHEME_E=" + row.SCHEME_E + " where MCODE=@MCODE";
                                conn.Execute(streSQl, new { row.MCODE }, trans);
                            }
                            //check the update to child items
                            if (child)
                            {
                                string strQuery="";
                                // A category of "%" updates every child. Otherwise only children
                                // in that exact category are updated, because this is an equality
                                // test and not LIKE.
                                if(row.MCAT == "%")
                                {
                                     strQuery = "update MENUITEM set DISRATE=" + row.DISRATE + ", DISAMOUNT=" + row.DISAMOUNT + ",SCHEME_E=" + row.SCHEME_E + " where PARENT=@MCODE";
                                }
                                else
                                {
                                     strQuery = "update MENUITEM set DISRATE=" + row.DISRATE + ", DISAMOUNT=" + row.DISAMOUNT + ",SCHEME_E=" + row.SCHEME_E + " where PARENT=@MCODE and MCAT = @MCAT";
                                }
                                // The anonymous object always carries MCAT. The "%" branch simply
                                // never refers to @MCAT.
                                conn.Execute(strQuery, new { row.MCODE, row.MCAT }, trans);
                                
                            }
                        }

                    }
                    // One commit covers the Discount_Rate write and every menu update, so a
                    // SqlException on any row keeps all earlier rows unchanged.
                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException msgEx)
                {
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = msgEx.Message
                    };
                }
            }
        }

        /// <summary>
        /// Lists individual SchemeDiscount schemes with their schedule name and end date, with the
        /// latest end date first.
        /// </summary>
        public IEnumerable<TDiscount_Rate> getAllDiscountSchemeTable()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string strQuery = @"select A.DisID,a.SchemeName,A.ScheduleID,a.Divisions,a.Mgroup,a.DiscountType,A.Parent,A.Mcode,A.LessThan,A.GreaterThan,a.comboId,B.DiscountName schedulename,
b.DateEnd enddate,DiscountItem_Mgroup  from  Discount_Rate A inner join Discount_Scheme B on b.DisID=A.ScheduleID
where IsIndividual=1 and A.SchemeType='SchemeDiscount' order by DateEnd desc";
                    return conn.Query<TDiscount_Rate>(strQuery);
                }
            }
            catch (Exception obEx)
            {
                // This overload passes the class name, the method name and the exception itself,
                // rather than just a message.
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs(nameof(SchemeSaveAndUpdateDAL), nameof(getAllDiscountSchemeTable), obEx), null);
                return null;
            }
        }
        /// <summary>
        /// Same shape as getAllDiscountSchemeTable, but for SchemeType Scheme_A to Scheme_D, and it
        /// also returns SchemeType. Failures return null without a report.
        /// </summary>
        public IEnumerable<TDiscount_Rate> getAllMemberSchemeTable()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string strQuery = @"select A.DisID,a.SchemeName,A.ScheduleID,a.Divisions,a.Mgroup,a.DiscountType,A.Parent,A.Mcode,A.LessThan,A.GreaterThan,a.comboId,B.DiscountName schedulename,
                        b.DateEnd enddate,DiscountItem_Mgroup,A.SchemeType  from  Discount_Rate A inner join Discount_Scheme B on b.DisID=A.ScheduleID
                        where IsIndividual=1 and A.SchemeType in('Scheme_A','Scheme_B','Scheme_C','Scheme_D') order by DateEnd desc";
                    return conn.Query<TDiscount_Rate>(strQuery);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns every MENUITEM with its VAT flag, discount fields, the SCHEME_A to SCHEME_E
        /// columns, PARENT, TYPE and MCAT. Any failure gives null.
        /// </summary>
        public IEnumerable<TMenuitem> getAllMenuList()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string strQuery = "select VAT,MCODE,DESCA,DISRATE,DISAMOUNT,SCHEME_A,SCHEME_B,SCHEME_C,SCHEME_D,SCHEME_E,PARENT,TYPE,MCAT from menuitem";
                    var data = con.Query<TMenuitem>(strQuery);
                    return data;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns group rows (TYPE 'G') whose SCHEME_E equals id, the column SaveDiscountScheme
        /// writes. There is no try block, so errors reach the caller.
        /// </summary>
        public IEnumerable<TMenuitem> GetSelectedMenuItemList(int id)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                return conn.Query<TMenuitem>("select mcode,desca,DISRATE,DISAMOUNT,SCHEME_E from MENUITEM where SCHEME_E=" + id + " and TYPE='G'");
            }
        }

        public IEnumerable<Product> searchDiscountItem()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    var data = conn.Query<Product>(@"SELECT MCODE,PARENT,DESCA,MENUCODE,MCAT,MGROUP,TYPE,DISMODE,DISRATE, RATE_A, BASEUNIT, DISAMOUNT " +
                                                    "FROM MENUITEM WHERE MGROUP = '{0}' OR TYPE = 'G'");
                    return data;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Runs the joined query of GetValueFromID without the extra ScheduleID column, wraps the
        /// rows in an "ok" response and lets exceptions propagate.
        /// </summary>
        public FunctionResponse getScheme_MgroupParent(int schemeId)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                string strSQl = "select dr.*,mg.DESCA DESCA_MGROUP,P.DESCA DESCA_PARENT,I.DESCA DESCA_ITEM,I.PARENT PARENT  from Discount_Rate dr " +
                                                    " LEFT join menuitem mg on dr.Mgroup=mg.MCODE LEFT JOIN MENUITEM P ON dr.Parent=P.MCODE LEFT JOIN MENUITEM I ON I.MCODE=dr.Mcode where DisID=" + schemeId;
                var query = conn.Query<TDiscount_Rate>(strSQl);
                return new FunctionResponse()
                {
                    status = "ok",
                    result = query
                };
            }
        }

        /// <summary>
        /// Writes the member-scheme Discount_Rate row, then copies each listed row's SCHEME_A to
        /// SCHEME_D values onto its children when notItem is set, or onto the row itself when child
        /// is set. "EDIT" is matched case-sensitively and keys on the DisID argument, while "NEW"
        /// is matched in any case.
        /// </summary>
        public FunctionResponse SaveDiscountMember(TDiscount_Rate saveObj,
           ObservableCollection<TMenuitem> saveMenuList, bool child, int DisID, bool notItem, string MODE)
        {
            using (var conn = new SqlConnection(ConnStr))
            {
                conn.Open();
                var trans = conn.BeginTransaction();

                try
                {
                    if (MODE == "EDIT")
                    {
                        string strSQl = @"update Discount_Rate set SchemeName=@SchemeName,Mgroup=@Mgroup,ScheduleID=@ScheduleID,isIndividual=@isIndividual,DIVISIONS=@DIVISIONS,VAT=@VAT,DiscountType=@DiscountType,SchemeType=@SchemeType,DiscountItem_Mgroup=@DiscountItem_Mgroup where DisID=" + DisID;
                        // The WHERE clause uses the DisID argument, so saveObj's own DisID is not
                        // bound in edit mode.
                        conn.Execute(strSQl, saveObj, trans);


                    }
                    else if (MODE.ToUpper() == "NEW")
                    {
                        string strSQl = @"insert into Discount_Rate(DisID,Mgroup,ScheduleID,SchemeName,isIndividual,DIVISIONS,VAT,DiscountType,SchemeType,DiscountItem_Mgroup)
                                                      VALUES (@DisID,@Mgroup,@ScheduleID,@SchemeName,@isIndividual,@DIVISIONS,@VAT,@DiscountType,@SchemeType,@DiscountItem_Mgroup)";

                        conn.Execute(strSQl, saveObj, trans);
                    }
                    //update menu items
                    if (saveMenuList != null)
                    {
                        foreach (var row in saveMenuList)
                        {
                            //discount group or discount item is checked 
                            if (notItem)
                            {
                                string streSQl = "";
                                // An empty MCAT updates all children of the parent. Otherwise only
                                // children in that category are updated.
                                if (string.IsNullOrEmpty(row.MCAT))
                                {
                                    // Each non-zero scheme value overwrites streSQl. When more
                                    // than one of A to D is set, only the last one (D after C
                                    // after B after A) is executed.
                                    if (row.SCHEME_A != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_A=" + row.SCHEME_A + " where PARENT=@MCODE";

                                    }
                                    if (row.SCHEME_B != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_B=" + row.SCHEME_B + " where PARENT=@MCODE";

                                    }
                                    if (row.SCHEME_C != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_C=" + row.SCHEME_C + " where PARENT=@MCODE";

                                    }
                                    if (row.SCHEME_D != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_D=" + row.SCHEME_D + " where PARENT=@MCODE";

                                    }
                                }
                                else
                                {
                                    if (row.SCHEME_A != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_A=" + row.SCHEME_A + "where PARENT=@MCODE AND MCAT = @MCAT";

                                    }
                                    if (row.SCHEME_B != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_B=" + row.SCHEME_B + " where PARENT=@MCODE AND MCAT = @MCAT";

                                    }
                                    if (row.SCHEME_C != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_C=" + row.SCHEME_C + " where PARENT=@MCODE AND MCAT = @MCAT";

                                    }
                                    if (row.SCHEME_D != 0)
                                    {
                                        streSQl = "update MENUITEM set SCHEME_D=" + row.SCHEME_D + " where PARENT=@MCODE AND MCAT = @MCAT";

                                    }
                                }
                                // A row with no scheme value set has nothing to write.
                                if (streSQl != "") conn.Execute(streSQl, new { row.MCODE, row.MCAT }, trans);
                            }
                            //check the update to child items
                            if (child)
                            {

                                string streSQl = "";
                                // As above, only the last non-zero scheme column among A to D is
                                // written to the item itself.
                                if (row.SCHEME_A != 0)
                                {
                                    streSQl = "update MENUITEM set SCHEME_A=" + row.SCHEME_A + "where MCODE=@MCODE ";

                                }
                                if (row.SCHEME_B != 0)
                                {
                                    streSQl = "update MENUITEM set SCHEME_B=" + row.SCHEME_B + "where MCODE=@MCODE ";

                                }
                                if (row.SCHEME_C != 0)
                                {
                                    streSQl = "update MENUITEM set SCHEME_C=" + row.SCHEME_C + "where MCODE=@MCODE ";

                                }
                                if (row.SCHEME_D != 0)
                                {
                                    streSQl = "update MENUITEM set SCHEME_D=" + row.SCHEME_D + "where MCODE=@MCODE ";

                                }

                                if (streSQl != "") conn.Execute(streSQl, new { row.MCODE }, trans);
                            }
                        }

                    }
                    // One commit covers the scheme row and every menu update, so a SqlException
                    // anywhere leaves all of them as they were.
                    trans.Commit();
                    return new FunctionResponse()
                    {
                        status = "ok"
                    };
                }
                catch (SqlException ex)
                {
                    trans.Rollback();
                    return new FunctionResponse()
                    {
                        status = "error",
                        result = ex.Message
                    };
                }
            }
        }
        /// <summary>
        /// Groups Combo schemes the same way getAllTableList does, then drops ended ones in memory.
        /// The Where runs lazily over the buffered rows after the connection has closed.
        /// </summary>
        public IEnumerable<TDiscount_Rate> getComboTableListNotExpired()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string strQuery = "SELECT  min(DR.DisID)DisID, min(DR.SchemeName)SchemeName , min(DR.ScheduleID)ScheduleID,min(DR.Mgroup)  Mgroup,min(Dr.SchemeType)SchemeType,min(DR.VAT) VAT,min(DR.Parent) Parent,min(DR.Mcode)Mcode,min(DR.LessThan)LessThan,min(DR.GreaterThan)GreaterThan,min(DR.ComboId)ComboId,min(DS.DiscountName)ScheduleName,min(DS.DateEnd) EndDate , min(Ds.DateStart)DateStart, min(DS.DateEnd)DateEnd, min(DR.Priority)Priority  FROM DISCOUNT_RATE DR JOIN DISCOUNT_SCHEME DS on Dr.ScheduleID = Ds.DisID   where DR.SchemeType = 'Combo' group by DR.DisID,DR.SchemeName,DR.ScheduleID,DateEnd,Dr.SchemeType order by DisID asc";

                    // Schemes whose schedule has ended are left out.
                    return con.Query<TDiscount_Rate>(strQuery).Where(x => x.DateEnd >= DateTime.Today);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns one summary row per total-amount scheme, holding the smallest values across its
        /// bands. With bands 0 to 1000 and 1000 to 5000, GreaterThan comes out as 0 and LessThan as
        /// 1000.
        /// </summary>
        public IEnumerable<TDiscount_Rate> getAllTotalAmountValue()
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnStr))
                {
                    con.Open();

                    // The HAVING clause filters on SchemeName, not on SchemeType. Each band row in
                    // Discount_IfAnyItemsList is reduced to its minimum values per scheme.
                    string strQuery = @"SELECT  DR.DisID,DR.SchemeName,min(DR.ScheduleID)ScheduleID, min(DR.Priority) Priority,min(DR.CardPriority) CardPriority,min(DR.DIVISIONS)DIVISIONS,min(DA.GreaterThan)GreaterThan,min(DA.GiftVoucher)GiftVoucher, min(DA.DisAmount) DisAmount,min(DA.DisRate) DisRate, min(DA.LessThan)LessThan,min(DS.DiscountName)ScheduleName , min(DR.SchemeType) SchemeType FROM DISCOUNT_RATE DR JOIN DISCOUNT_SCHEME DS ON DS.DisID = DR.ScheduleID JOIN Discount_IFANYITEMSLIST DA ON DA.DisID=DR.DisID group by DR.DisID,DR.SchemeName,DR.ScheduleID having dr.SchemeName='TotalAmount'";

                    return con.Query<TDiscount_Rate>(strQuery);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the category picker as dynamic rows with Description and code, where each real
        /// category uses its MENUCAT for both. Only mcat rows of type 'A' are listed, and failures
        /// give null.
        /// </summary>
        public ObservableCollection<dynamic> GetCategroyList()
        {
            try
            {
                ObservableCollection<dynamic> listCat;
                using (SqlConnection con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    // The first entry is "All" with code "%", which matches the wildcard
                    // convention used for MCAT filters in this class.
                    listCat = new ObservableCollection<dynamic>(con.Query<dynamic>(@"select 'All' as Description, '%' as code union all " +
                                                                                     "select MENUCAT as Description,MENUCAT as code from mcat where type = 'A'"));
                }
                return listCat;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
