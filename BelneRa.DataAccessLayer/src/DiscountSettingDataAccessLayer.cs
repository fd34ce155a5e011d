/*
 * Updates discount and scheme columns of MENUITEM from a collection of products, and reads a menu
 * item's description by MCODE. Each save passes the whole collection to Dapper's Execute, which
 * runs the statement once per element and binds that element's properties. The save methods return
 * status "ok" regardless of how many rows changed.
 */
using BelneRa.Core;
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Dapper;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class DiscountSettingDataAccessLayer : BaseDataAccess
    {
       public  Account account;

        public FunctionResponse SaveDiscountSetting( ObservableCollection<Product> updateMenuList)
        {

            using (var con = new SqlConnection(ConnStr))
            {
                string sql2 = "update MENUITEM set DISRATE = @DISRATE, DISAMOUNT = @DISAMOUNT, SCHEME_E = @SCHEME_E where MCODE = @MCODE";
                // Each Product supplies DISRATE, DISAMOUNT, SCHEME_E and MCODE; an element whose
                // MCODE matches no row changes nothing.
                con.Execute(sql2, updateMenuList);
            }
            return new FunctionResponse()
            {
                status = "ok"
            };
        }

        public FunctionResponse SaveSchemeMember(ObservableCollection<Product> updateMenuList,string DiscountName)
        {

            using (var con = new SqlConnection(ConnStr))
            {
                string sql2 = "";
                // DiscountName must equal one of these four exact, case-sensitive names; it
                // selects the single scheme column to write.
                if (DiscountName == "Scheme_A") { sql2 = "update MENUITEM set SCHEME_A=@SCHEME_A where MCODE=@MCODE"; }
                if (DiscountName == "Scheme_B") { sql2 = "update MENUITEM set SCHEME_B=@SCHEME_B  where MCODE=@MCODE"; }
                if (DiscountName == "Scheme_C") { sql2 = "update MENUITEM set SCHEME_C=@SCHEME_C  where MCODE=@MCODE"; }
                if (DiscountName == "Scheme_D") { sql2 = "update MENUITEM set SCHEME_D=@SCHEME_D where MCODE=@MCODE"; }

                con.Execute(sql2, updateMenuList);
            }
            return new FunctionResponse()
            {
                status = "ok"
            };
        }

        public IEnumerable<TMenuitem> getDetailFromMgrouop(string MCODE)
        { 
        try
        {
           using (var con = new SqlConnection(ConnectionDbInfo.ConnectionString))
           {
                // A null MCODE is sent as an empty string. Only DESCA is selected, so other
                // TMenuitem properties keep their default values. Dapper buffers rows by default,
                // so the result stays usable after the connection closes.
                var mgroopType = con.Query<TMenuitem>("select DESCA from MENUITEM where MCODE=@MCODE", new { MCODE = MCODE ?? "" });
                return mgroopType;
            }
        }
            catch (Exception)
            { return null; }

        }
    }
}
