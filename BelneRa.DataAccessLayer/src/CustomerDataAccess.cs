/*
 * Stores, looks up and checks customer profiles and the MEMBERSHIP rows they may link to, and
 * hands out new customer and membership numbers. Most methods open their own connection from
 * ConnStr. All but SetCustomer catch every exception and return it as a FunctionResponse with
 * status "error", or as null or false, so callers test the returned value instead of catching.
 * SaveCustomerProfile writes the member row and the profile in one transaction but tests no
 * duplicates itself; CheckMeberLinkedToCustomer and CheckMember hold those rules. Both number
 * generators shape their result as division + "PA" + number: one from the highest MEMBERSHIP id,
 * one from the RMD_SEQUENCES counter.
 */
using Dapper;
using BelneRa.Models;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Collections.Generic;

namespace BelneRa.DataAccessLayer
{
    public class CustomerDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Returns "ok" only after Commit, and both null checks return before any connection is
        /// opened.
        /// </summary>
        public FunctionResponse SaveCustomerProfile(RequstData<TCustomerProfile> saveObj)
        {
            try
            {
                if(saveObj == null)
                {
                    return new FunctionResponse { status = "error", result = "Object is null" };
                }

                if(saveObj.data == null)
                {
                    return new FunctionResponse { status = "error", result = "Customer Profile is null" };
                }
                using (var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    using (var trans = con.BeginTransaction())
                    {
                        // A non-empty BARCODE creates a member with that id, dated today, from the
                        // profile's name, address, PAN, email and mobile. MEMBERNO is then set to
                        // the barcode so the saved profile points at that member. An empty BARCODE
                        // saves the profile with whatever MEMBERNO it already carries.
                        if (!string.IsNullOrEmpty(saveObj.data.BARCODE))
                        {
                            TMember tmem = new TMember { MEMID = saveObj.data.BARCODE, FNAME = saveObj.data.CUSTNAME, T_STREET = saveObj.data.ADDRESS, PANNo = saveObj.data.PANNO, EMAIL = saveObj.data.EMAIL, MOBILE = saveObj.data.MOBILENO, REG_DATE= DateTime.Today, EDATE=DateTime.Today };
                            con.Execute(@"INSERT INTO MEMBERSHIP (MEMID,FNAME,T_STREET,PANNo,MOBILE,REG_DATE,EDATE, EMAIL) VALUES(@MEMID,@FNAME,@T_STREET,@PANNo,@MOBILE,@REG_DATE,@EDATE, @EMAIL)", tmem, trans);
                            saveObj.data.MEMBERNO = saveObj.data.BARCODE;
                        }
                        // SaveInDatabase runs on the same transaction, so the member insert and
                        // the profile insert are kept or dropped together.
                        FunctionResponse insertResponse = SaveInDatabase(saveObj, "CustomerProfile", "CUSTID", "Customer Entry", trans);
                        if(insertResponse.status == "error")
                        {
                            // Returning here skips Commit, so disposing the transaction rolls it
                            // back and also undoes the MEMBERSHIP insert above.
                            return insertResponse;
                        }
                        trans.Commit();
                    }
                }
                return new FunctionResponse { status = "ok" };
            }
            catch (Exception ex)
            {                
                // Any failure inside the transaction lands here before Commit, so nothing is kept.
                // GetBaseException gives the innermost exception's message, such as the SQL error
                // beneath a wrapper.
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Reads only and stores nothing, so repeated calls return the same number until a
        /// MEMBERSHIP row using it is inserted.
        /// </summary>
        public FunctionResponse GetNewCustId(string Division, ConnectingUser conuser)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(conuser.userConnectionString))
                {
                    // Takes the highest integer found from the sixth character of MEMID onward and
                    // adds 1. On an empty table MAX is NULL, so ISNULL gives 1. Example: the
                    // highest MEMID is KTMPA41, so with Division "KTM" the result is "KTMPA42". A
                    // MEMID whose tail is not an integer makes the cast fail, and the call returns
                    // "error".
                    var CustId = con.ExecuteScalar<int>("SELECT ISNULL(MAX(cast(substring(MEMID, 6,20) as int))+1,1)  FROM Membership").ToString();

                    return new FunctionResponse
                    {
                        status = "ok",
                        RefNo = Division + "PA" + CustId
                    };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Unlike GetNewCustId, this reserves the number: the RMD_SEQUENCES counter moves on inside
        /// one transaction, so each call returns a new value.
        /// </summary>
        public FunctionResponse GetNewCustomerId(string Division, string PhiscalID, string Companyid, ConnectingUser conuser)
        {
            try
            {
                using (var con = new SqlConnection(conuser.userConnectionString))
                {
                    con.Open();
                    // Any exception before Commit ends the transaction through rollback on
                    // disposal, which also releases the transaction-owned lock.
                    using var tran = con.BeginTransaction();
                    // The lock is held until the commit, so callers read and move CurNo one at a
                    // time and no two get the same number.
                    con.Execute("EXEC sp_getapplock @Resource = 'CUSTOMERPROFILE', @LockMode = 'Exclusive'", null, tran);
                    var vno = con.ExecuteScalar<Int32>("select Curno from RMD_SEQUENCES where vname='CUSTOMERPROFILE' ", null, tran);
                    // With no CUSTOMERPROFILE row, ExecuteScalar<int> yields 0, Dapper's default.
                    // The row is then created with CurNo 1 and this call hands out 1.
                    if (vno == 0)
                    {
                        con.Execute("INSERT INTO RMD_SEQUENCES (VNAME,[AUTO],[Start],CurNo,DIVISION,PhiscalID,DIV) VALUES('CUSTOMERPROFILE', 1, 1, 1,@Division,@PhiscalID,@Division)", new { Division, PhiscalID }, tran);
                        vno = 1;
                    }
                    // The returned vno is the value before this increment.
                    con.Execute("Update RMD_SEQUENCES  set CurNo = Curno + 1  where VNAME = 'CUSTOMERPROFILE'", null, tran);
                    tran.Commit();


                    // Example: CurNo 7 gives RefNo Division + "PA7" and leaves 8 stored. On the
                    // very first call the new row's 1 becomes 2, and "PA1" is returned.
                    return new FunctionResponse
                    {
                        status = "ok",
                        RefNo = Division + "PA" + vno.ToString()
                    };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }

        /// <summary>
        /// Dapper's Query buffers all rows by default, so the list is complete before the
        /// connection closes. Any error yields null, not an empty list.
        /// </summary>
        public IEnumerable<TDivision> GetAllDivision()
        {
            try
            {
                using (var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    var qry = $"SELECT * from DIVISION";

                    return con.Query<TDivision>(qry);
                }
            }
            catch (Exception ex)
            {

                return null;
            }
        }

        public FunctionResponse DeleteCustomer(string CUSTID)
        {
            try
            {
                using (var con = new SqlConnection(ConnStr))
                {
                    con.Open();

                    var qry = "DELETE FROM CustomerProfile WHERE CUSTID = @CUSTID";

                    // A null id is sent as an empty string. "ok" comes back whether or not any row
                    // was deleted.
                    con.Execute(qry, new { CUSTID = CUSTID ?? "" });

                    return new FunctionResponse { status = "ok" };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }

        public FunctionResponse CheckMember(TMember mem)
        {
            try
            {
                // An empty MEMID links no member, so it passes without a query.
                if (string.IsNullOrEmpty(mem.MEMID))
                {
                    return new FunctionResponse { status = "ok" };
                }
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    int count = conn.ExecuteScalar<int>(@"SELECT COUNT(*) FROM MEMBERSHIP WHERE MEMID = @MEMID", new { mem.MEMID });
                    // Exactly one row must exist, so zero rows and duplicate MEMIDs both give the
                    // error. A null mem throws inside the try and also comes back as "error".
                    if (count != 1)
                    {
                        return new FunctionResponse { status = "error", result = "Member does not exists." };
                    }
                    return new FunctionResponse { status = "ok" };
                }

            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }

        /// <summary>
        /// Uses the same count-of-one rule as CheckMember. But every failure, including a null mem,
        /// also returns false, so false does not tell a missing member from an error.
        /// </summary>
        public Boolean MemberPresent(TMember mem)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnStr))
                {
                    int count = conn.ExecuteScalar<int>(@"SELECT COUNT(*) FROM MEMBERSHIP WHERE MEMID = @MEMID", new { MEMID = mem.MEMID ?? "" });
                    if (count != 1)
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }


        public FunctionResponse CheckMeberLinkedToCustomer(TCustomerProfile customer)
        {
            try
            {
                // The checks apply only to a profile that has a CUSTID; an empty one returns "ok"
                // without any query.
                if (string.IsNullOrEmpty(customer.CUSTID))
                {
                    return new FunctionResponse { status = "ok" };
                }
                using (SqlConnection con = new SqlConnection(ConnStr))
                {
                    // Mobile, PAN and member are tested in that order, and the first hit returns
                    // its message. Dapper takes @MOBILENO, @PANNO and @MEMBERNO from the customer
                    // object itself. Each count covers every CustomerProfile row, whatever its
                    // CUSTID.
                    if (!string.IsNullOrEmpty(customer.MOBILENO))
                    {
                        var MobileCount = con.ExecuteScalar<int>("SELECT COUNT(*) FROM CustomerProfile WHERE MOBILENO = @MOBILENO", customer);
                        if (MobileCount > 0)
                        {
                            return new FunctionResponse { status = "error", result = "Customer with this mobile already exists. Use Search Customer Instead" };
                        }
                    }
                    if (!string.IsNullOrEmpty(customer.PANNO))
                    {
                        var PANCount = con.ExecuteScalar<int>("SELECT COUNT(*) FROM CustomerProfile WHERE PANNO = @PANNO", customer);
                        if (PANCount > 0)
                        {
                            return new FunctionResponse { status = "error", result = "Customer with this PAN No. already exists. Use Search Customer Instead" };
                        }
                    }
                    // An empty MEMBERNO links no member, so it is not looked up.
                    var membercount = string.IsNullOrEmpty(customer.MEMBERNO) ? 0 : con.ExecuteScalar<int>("SELECT COUNT(*) FROM CustomerProfile WHERE  MEMBERNO = @MEMBERNO", customer);
                    if (membercount > 0)
                    {
                        return new FunctionResponse { status = "error", result = "Member specified is already linked to another customer. Choose another member or leave blank" };
                        
                    }



                    return new FunctionResponse { status = "ok" };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.Message };
            }
        }

        public IEnumerable<Customer> GetMemberListAsCustomerObject()
        {
            try
            {
                using (var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    // Columns are aliased to Customer property names so Dapper can map them. ' ' +
                    // mname is NULL when mname is NULL, so ISNULL drops a missing middle or last
                    // name together with its space: "A", NULL, "B" gives "A B". A NULL validity
                    // gives ExpiryDate 01/01/2000. It also gives IsMemberExpired 0, because
                    // comparing NULL with getdate() is not true.
                    var qry = "SELECT MEMID MemberNo,Mobile MobileNo, (fname + ISNULL(' ' + mname,'') + ISNULL(' ' + lname,'')) as MemberName," +
                        "isnull(schemeid,'') MemberScheme,ISNULL(validity,'01/01/2000') ExpiryDate,case when  validity < getdate() then 1 else 0 end as IsMemberExpired, " +
                        "ISNULL(SCOUNT,0) SCOUNT, T_STREET Address, PANNo,CNO CardNo from MEMBERSHIP";

                    return con.Query<Customer>(qry);
                }
            }
            catch (Exception ex)
            {                
                return null;
            }
        }

        public TCustomerProfile GetCustomerProfile(string custid)
        {
            try
            {
                using(var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    // Both no match and any error return null. If several rows share the CUSTID,
                    // the first one returned is taken.
                    return con.Query<TCustomerProfile>("SELECT * FROM CUSTOMERPROFILE WHERE CUSTID=@custid", new { custid = custid ?? "" }).FirstOrDefault();
                }
            }
            catch(Exception ex)
            {                
                return null;
            }
        }

        public TCustomerProfile GetCustomerProfileFromBarcode(string barcode)
        {
            try
            {
                using(var con = new SqlConnection(ConnStr))
                {
                    con.Open();

                    // Uses the same first-row and null-on-error rules as GetCustomerProfile, keyed
                    // on BARCODE.
                    return con.Query<TCustomerProfile>("SELECT * FROM CUSTOMERPROFILE WHERE BARCODE=@barcode", new { barcode = barcode ?? "" }).FirstOrDefault();
                }
            }
            catch (Exception ex)
            { 
                return null;
            }
        }
        public IEnumerable<TCustomerProfile> GetAllCustomerProfiles()
        {
            try
            {
                using(var con = new SqlConnection(ConnStr))
                {
                    con.Open();
                    // Returns null rather than an empty list on any error. Dapper has buffered the
                    // rows before the connection closes.
                    return con.Query<TCustomerProfile>("SELECT * FROM CUSTOMERPROFILE ");
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Fills cust from the first matching member and, in local membership mode, its remaining
        /// points. conUser must be non-null.
        /// </summary>
        public void SetCustomer(Customer cust, string MemNo = "%", string Mobile = "%", string MemName = "%", ConnectingUser conUser = null)
        {
            // Opens GlobalClass.DataConnectionString rather than ConnStr, and lets exceptions
            // reach the caller.
            using var conn = new SqlConnection(GlobalClass.DataConnectionString);
            conn.Open();
            using SqlCommand cmd = new SqlCommand("select MEMID,Mobile, (fname + ' ' + mname + ' ' + lname) as memname,isnull(schemeid,'') schemeid," +
                "reg_date,validity,case when  validity < getdate() then 1 else 0 end as IsExpired, " +
                "ISNULL(SCOUNT,0) SCOUNT " +
                "from MEMBERSHIP where MEMID like @MemNo + '%' and mobile like @Mobile and Fname like @MemName + '%'", conn);
            // In the SQL, MemNo and MemName get '%' appended, so they match as prefixes. Mobile is
            // used as given, so the default "%" matches any mobile, while a plain number needs an
            // exact match. A null argument becomes "": MemNo and MemName then match everything,
            // but Mobile matches only an empty mobile.
            cmd.Parameters.AddWithValue("@MemNo", MemNo ?? "");
            cmd.Parameters.AddWithValue("@Mobile", Mobile ?? "");
            cmd.Parameters.AddWithValue("@MemName", MemName ?? "");
            using (var rdr = cmd.ExecuteReader())
            {
                // Only the first row is read, and the query has no ORDER BY, so with several
                // matches the member chosen is not fixed. With no match, cust keeps its earlier
                // values. SqlDataReader falls back to a case-insensitive column lookup, so "Memid"
                // finds MEMID.
                if (rdr.Read())
                {
                    cust.MemberNo = rdr["Memid"].ToString();
                    cust.MemberName = rdr["MEMNAME"].ToString();
                    cust.MemberScheme = rdr["SchemeID"].ToString();
                    cust.IsMemberExpired = Convert.ToBoolean(rdr["IsExpired"]);
                    cust.ExpiryDate = rdr["Validity"] == DBNull.Value ? default(DateTime) : (DateTime)rdr["Validity"];
                }
            }
            if (conUser.systemsettings.GblMemberShipMode == 1 && conUser.systemsettings.GblCentralMembership == 0)
            {
                // cmd is reused only after its first reader has been closed by the using block
                // above. The earlier parameters stay attached but go unused.
                cmd.CommandText = "select sum(MEMTOTPOINT)-SUM(MEMREDEEMPOINT) Point FROM MEMGRADETRAN WHERE MEMBERID=@MemberNo";
                cmd.Parameters.AddWithValue("@MemberNo", cust.MemberNo ?? "");
                using (var rdr = cmd.ExecuteReader())
                {
                    if (rdr.Read())
                    {
                        // SUM without GROUP BY returns one row even when the member has no
                        // MEMGRADETRAN rows; its NULL becomes 0. Example: 500 earned and 120
                        // redeemed gives 380.
                        cust.PointRemaining = rdr["Point"] == DBNull.Value ? 0 : (decimal)rdr["Point"];
                    }
                    else
                    {
                        cust.PointRemaining = 0;
                    }
                }
            }
        }
     

        /// <summary>
        /// Stores nothing, so two calls made before a MEMBERSHIP insert return the same id.
        /// </summary>
        public FunctionResponse GetNewMembershipId(string Division, ConnectingUser conuser)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(conuser.userConnectionString))
                {
                    // Uses the same numbering and form as GetNewCustId: the number is read from
                    // the sixth character on, after the division and "PA".
                    var CustId = con.ExecuteScalar<int>("SELECT ISNULL(MAX(cast(substring(MEMID, 6,20) as int))+1,1) FROM MEMBERSHIP").ToString();

                    return new FunctionResponse
                    {
                        status = "ok",
                        RefNo = Division + "PA" + CustId
                    };
                }
            }
            catch (Exception ex)
            {
                return new FunctionResponse { status = "error", result = ex.GetBaseException().Message };
            }
        }

    }
}
