/*
 * Saves, edits and deletes a matrix definition kept in three tables: one MATRIXMAIN row plus its
 * MATRIXROW and MATRIXCOLS entries, all keyed by the matrix ID. Each public method opens its own
 * connection and transaction, writes the audit entries through ActivityLog first, then runs its
 * Dapper statements on that transaction and commits. Any exception rolls the transaction back and
 * is rethrown, so a caller sees either all of a call's changes or none, and the bool result is
 * true whenever a method returns.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class MatrixDataAccess
    {
        public bool SaveMatrix(Matrix matrix)
        {
            using(SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                con.Open();
                // Every statement below is passed this transaction, so a failure in any later
                // insert also undoes the earlier ones on rollback.
                SqlTransaction transaction = con.BeginTransaction();
                try
                {
                    ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, transaction, Session.SessionId, "MATRIX SETTING", "NEW", "", matrix.ID);
                    string strInsertMatrixMain = "INSERT INTO [MATRIXMAIN](ID,DESCRIPTION,PREFIXCHAR,ROWCHAR,COLCHAR,SEPARATER)VALUES(@ID,@DESCRIPTION,@PREFIXCHAR,@ROWCHAR,@COLCHAR,@SEPARATER)";
                    // Dapper binds @ID, @DESCRIPTION and the other parameters by name from the
                    // Matrix properties, so those property names must match the parameter names.
                    con.Execute(strInsertMatrixMain, matrix, transaction);
                    // A null or empty collection skips the insert and leaves a matrix with no row
                    // entries; passing a list to Execute runs the insert once per element.
                    if(matrix.MatrixRowCollection!=null  && matrix.MatrixRowCollection.Count>0)
                    {
                        string strInserMatrixRow = "INSERT INTO MATRIXROW(ID,CODE,DESCRIPTION) VALUES(@ID,@CODE,@DESCRIPTION)";
                        // Each item supplies its own @ID, so items must carry the matrix ID to be
                        // linked to the MATRIXMAIN row.
                        con.Execute(strInserMatrixRow, matrix.MatrixRowCollection, transaction);
                    }
                    if(matrix.MatrixColCollection!=null && matrix.MatrixColCollection.Count > 0)
                    {
                        string strInsertMatrixCol = "INSERT INTO MATRIXCOLS(ID,CODE,DESCRIPTION) VALUES (@ID,@CODE,@DESCRIPTION)";
                        con.Execute(strInsertMatrixCol, matrix.MatrixColCollection, transaction);
                    }
                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    // Undoes every write made in this call; the bare throw then hands the original
                    // exception to the caller.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        public bool UpdateMatrix(Matrix matrix)
        {
            using (SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                con.Open();
                SqlTransaction transaction = con.BeginTransaction();
                try
                {
                    // Quotes in the ID are doubled before it is embedded in the filter text, e.g.
                    // ID O'K gives " ID='O''K'"; a null ID gives " ID=''".
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MATRIXMAIN", ActivityLog.LogActionType.E, " ID='" + matrix.ID?.Replace("'", "''") + "'", transaction);
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MATRIXROW", ActivityLog.LogActionType.E, " ID='" + matrix.ID?.Replace("'", "''") + "'", transaction);
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MATRIXCOLS", ActivityLog.LogActionType.E, " ID='" + matrix.ID?.Replace("'", "''") + "'", transaction);
                    ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, transaction, Session.SessionId, "MATRIX SETTING", "EDIT", "", matrix.ID);
                    string strInsertMatrixMain = "UPDATE MATRIXMAIN SET DESCRIPTION=@DESCRIPTION,PREFIXCHAR=@PREFIXCHAR,ROWCHAR=@ROWCHAR,COLCHAR=@COLCHAR,SEPARATER=@SEPARATER WHERE ID=@ID";
                    con.Execute(strInsertMatrixMain, matrix,transaction);
                    // Rows and columns are replaced wholesale: both old sets are deleted in one
                    // batch and the current collections reinserted, so entries no longer in the
                    // matrix are dropped.
                    string strDeleteMatrixRows = "DELETE FROM MATRIXROW WHERE ID = @ID;DELETE FROM MATRIXCOLS WHERE ID =@ID";
                    con.Execute(strDeleteMatrixRows, new { ID = matrix.ID },transaction);
                    if (matrix.MatrixRowCollection != null && matrix.MatrixRowCollection.Count > 0)
                    {
                        string strInserMatrixRow = "INSERT INTO MATRIXROW(ID,CODE,DESCRIPTION) VALUES(@ID,@CODE,@DESCRIPTION)";
                        con.Execute(strInserMatrixRow, matrix.MatrixRowCollection, transaction);
                    }
                    if (matrix.MatrixColCollection != null && matrix.MatrixColCollection.Count > 0)
                    {
                        string strInsertMatrixCol = "INSERT INTO MATRIXCOLS(ID,CODE,DESCRIPTION) VALUES (@ID,@CODE,@DESCRIPTION)";
                        con.Execute(strInsertMatrixCol, matrix.MatrixColCollection, transaction);
                    }
                    transaction.Commit();
                    return true;
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }
        public bool DeleteMatrix(Matrix matrix)
        {
            using(SqlConnection con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                con.Open();
                SqlTransaction transaction = con.BeginTransaction();
                try
                {
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MATRIXMAIN", ActivityLog.LogActionType.D, " ID='" + matrix.ID?.Replace("'", "''") + "'", transaction);
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MATRIXROW", ActivityLog.LogActionType.D, " ID='" + matrix.ID?.Replace("'", "''") + "'", transaction);
                    ActivityLog.LogTransaction(GlobalClass.CurUser.UNAME, "MATRIXCOLS", ActivityLog.LogActionType.D, " ID='" + matrix.ID?.Replace("'", "''") + "'", transaction);
                    ActivityLog.SetUserActivityLog(GlobalClass.CurUser.UNAME, transaction, Session.SessionId, "MATRIX SETTING", "DELETE", "", matrix.ID);
                    // Both child tables are cleared before the MATRIXMAIN row, all inside the same
                    // transaction.
                    string strDeleteMatrixRow = "DELETE FROM MATRIXROW WHERE ID = @ID";
                    con.Execute(strDeleteMatrixRow, new { ID = matrix.ID },transaction);
                        string strDeleteMatrixCol = "DELETE FROM MATRIXCOLS WHERE ID = @ID";
                    con.Execute(strDeleteMatrixCol, new { ID = matrix.ID },transaction);
                    string strDeleteMatrixMain = "DELETE FROM MATRIXMAIN WHERE ID = @ID";
                    con.Execute(strDeleteMatrixMain, new { ID = matrix.ID },transaction);
                    
                    // A DELETE that matches nothing still succeeds, so an unknown ID commits and
                    // returns true.
                    transaction.Commit();
                    return true;
                }
                catch(Exception)
                {
                    transaction.Rollback();
                    throw;
                    
                }
            }
        }
    }
}
