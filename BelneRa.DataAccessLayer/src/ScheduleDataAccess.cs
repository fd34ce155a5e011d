/*
 * Saves, lists and deletes schedule records in the DISCOUNT_SCHEME table through Dapper over SQL
 * Server. Saving in "add" mode takes the next id from GetMaxId and stamps the dates before
 * inserting, while any other mode runs an update keyed by that id. Listing aliases the columns to
 * Schedule property names. Deletion is refused while a discount_rate row still refers to the
 * schedule. Failures come back as error responses or null rather than as thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Dapper;
using BelneRa.Core;
using BelneRa.Models;
using System.Linq;

namespace BelneRa.DataAccessLayer
{
    public class ScheduleDataAccess : BaseDataAccess
    {
        #region "Schedule Function"
        public FunctionResponse saveNewSchedule(RequstData<Schedule> saveObj)
        {
            try
            {
                if (saveObj == null)
                {
                    return new FunctionResponse() { status = "error", result = "Object is null" };
                }

                Schedule Scheme = saveObj.data;
                // The requesting user is copied onto the data object so that the @LOGGEDINUSER
                // parameter is bound from it.
                Scheme.LoggedInUser = saveObj.requestUser;

                if (saveObj.mode == "add")
                {
                    // GetMaxId returns the current maximum plus one as a string, so with a highest
                    // DisID of 7 this schedule gets "8".
                    Scheme.ScheduleId = GetMaxId();
                    Scheme.TrnDate = DateTime.Today;
                    Scheme.EditDate = DateTime.Today;
                }

                if (saveObj.mode == "edit")
                {
                    Scheme.EditDate = DateTime.Now.Date;
                }

                if (Scheme == null)
                {
                    return new FunctionResponse() { status = "error", result = "Scheme Schedule object is null." };
                }

                // Only an exactly empty name is rejected here; a null name passes this check.
                if (Scheme.ScheduleName == "")
                {
                    return new FunctionResponse() { status = "error", result = "SchemeName is Empty." };
                }

                using (SqlConnection connection = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    string sqlStr;
                    if (saveObj.mode == "add")
                    {
                        sqlStr = @"INSERT INTO DISCOUNT_SCHEME(DiscountName,DisID,DateStart,DateEnd,DayOfWeek,TimeStart,TimeEnd,LOGGEDINUSER,TRNDATE,EDITDATE)
values(@ScheduleName,@ScheduleId,@DateStart,@DateEnd,@DayOfWeek,@TimeStart,@TimeEnd,@LOGGEDINUSER,@TRNDATE,@EDITDATE)";
                    }
                    else
                    {
                        sqlStr = @"UPDATE DISCOUNT_SCHEME SET DiscountName =@ScheduleName,DateStart=@DateStart,DateEnd=@DateEnd,
                        DayOfWeek=@DayOfWeek,TimeStart=@TimeStart,TimeEnd=@TimeEnd,LOGGEDINUSER=@LOGGEDINUSER,EDITDATE=@EDITDATE,STAMP=CONVERT(FLOAT,GETDATE())
                        WHERE DISID = @ScheduleId";
                    }
                    // Scheme refers to saveObj.data, so the id and dates set above are sent, with
                    // Dapper matching each @name to a property of that object.
                    connection.Execute(sqlStr, saveObj.data);
                }

                return new FunctionResponse() { status = "ok", result = "Scheme Saved" };
            }
            catch (Exception ex)
            {
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }

        public IEnumerable<Schedule> GetScheduleList()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnStr))
                {
                    connection.Open();
                    // Subtracting today's midnight from DateEnd and sorting descending puts the
                    // latest end dates first. DateEnd ascending only breaks ties.
                    string sqlStr = "SELECT DISId as ScheduleId,DISCOUNTNAME as ScheduleName, DATESTART,DAYOFWEEK, DATEEND,TIMESTART,TIMEEND,LOGGEDINUSER,TRNDATE,EDITDATE FROM DISCOUNT_SCHEME  ORDER BY DateEnd-DATEADD(dd, 0, DATEDIFF(dd, 0, GETDATE())) desc, DateEnd ASC ;";
                    // Buffering reads every row before the using block disposes the connection, so
                    // the caller can enumerate the result after return.
                    return connection.Query<Schedule>(sqlStr,buffered: true);
                }
            }
            catch (Exception ex)
            {
                // The error goes to the shared handler and null is returned, so callers must check
                // for null rather than catch.
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs(nameof(GetScheduleList), ex.Message, null), null);

                return null;
            }
        }

        public FunctionResponse DeleteScheduleList(string DisId)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnStr))
                {
                    connection.Open();
                    string sqlStr = "select * from discount_rate where ScheduleID = @DisId ";
                    // The schedule is deleted only when no discount_rate row has this ScheduleID;
                    // otherwise the error response below is returned.
                    if (connection.Query<TDiscount_Rate>(sqlStr, new { DisId }, buffered: true).Count()==0)
                    {
                        sqlStr = "DELETE FROM DISCOUNT_SCHEME WHERE DISID = @DisId";
                        connection.Execute(sqlStr, new { DisId });
                        return new FunctionResponse() { status = "ok", result = "Discount deleted Successfully!!" };
                    }
                    else
                        return new FunctionResponse() { status = "error", result = "Sorry you cannot delete this because it is already used in Discount Rate!!" };

                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse() { status = "error", result = ex.Message };
            }
        }

        public string GetMaxId()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(ConnStr))
                {
                    connection.Open();
                    // ISNULL makes an empty table yield 1 as the first id.
                    string sqlStr = "select ISNULL(MAX(DisID), 0) + 1 from Discount_Scheme";
                    int id = Convert.ToInt32(connection.ExecuteScalar(sqlStr));
                    return id.ToString();
                }
            }
            catch (Exception)
            {

                // Any failure yields null, which saveNewSchedule then assigns as the new
                // ScheduleId.
                return null;
            }
        }

        #endregion
    }
}
