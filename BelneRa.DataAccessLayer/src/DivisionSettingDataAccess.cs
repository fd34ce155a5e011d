/*
 * Saves, lists and deletes DIVISION rows keyed by INITIAL. Saving validates the request and passes
 * it to BaseDataAccess.SaveInDatabase with the table, key column and a setting name. Save and
 * delete turn exceptions into a FunctionResponse with status "error" and the message in result,
 * while GetAllDivision returns null on failure.
 */
using BelneRa.Core;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;
using BelneRa.Models;

namespace BelneRa.DataAccessLayer
{
    public class DivisionSettingDataAccess : BaseDataAccess
    {

        public FunctionResponse SaveDivision(RequstData<TDivision> saveObj)
        {
            try
            {
                // These checks run first, so a missing request or payload comes back as an error
                // response and not as an exception.
                if (saveObj == null) { return new FunctionResponse() { status = "error", result = "Object is null" }; }
                if (saveObj.data == null) { return new FunctionResponse() { status = "error", result = "Division is null" }; }
                return SaveInDatabase(saveObj, "DIVISION", "INITIAL", "DivisionSetting");
            }
            catch (Exception ex) { return new FunctionResponse() { status = "error", result = ex.Message }; }
        }


        public IEnumerable<TDivision> GetAllDivision()
        {

            try
            {
                using (var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    string sql = "SELECT * from DIVISION";
                    // Dapper's default buffering reads all rows before the connection is disposed.
                    return con.Query<TDivision>(sql);
                }
            }
            catch (Exception)
            { return null; }

        }
        public FunctionResponse DeleteDivision(string INITIAL)
        {


            try
            {
                using (var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    string sql = "DELETE FROM DIVISION WHERE INITIAL = @INITIAL";
                    // The response is "ok" even when no row had that INITIAL, because the affected
                    // count is not checked.
                    var result = con.Execute(sql, new { INITIAL = INITIAL ?? "" });
                    return new FunctionResponse() { status = "ok"};
                }
            }
            catch (Exception ex) {  return new FunctionResponse() { status = "error", result = ex.Message }; }
        }

    }
}
