/*
 * Loads a form's voucher list into an observable collection when the object is built. The query
 * text comes from SqlOflist.GetQuery. It runs with the prefix plus the current fiscal year and
 * division from GlobalClass. Errors go to the error handler and leave the list empty.
 */
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using BelneRa.Models;


namespace BelneRa.DataAccessLayer
{
    public class ListOfVouchers :BaseModel
    {
        private ObservableCollection<object> _vlist;

        public ObservableCollection<object> Vlist
        {
            get { return _vlist; }
            set
            {
                _vlist = value;
                // Raises the change notice so anything bound to Vlist sees the replacement.
                OnPropertyChanged("Vlist");
            }

        }


        public ListOfVouchers(string FormName, string prefix, string xprefix)
        {
            try
            {
                // Set first, so Vlist is an empty collection rather than null when the query is
                // empty or fails.
                _vlist = new ObservableCollection<object>();
                var sqlq = SqlOflist.GetQuery(FormName, "VOUCHERLIST", prefix, xprefix);
                if (sqlq == "")
                {
                    return;
                }
                // GetQuery has already received the original xprefix; only the Prefix parameter
                // falls back to prefix.
                if (string.IsNullOrEmpty(xprefix))
                {
                    xprefix = prefix;
                }
                using (var conn = new SqlConnection(GlobalClass.DataConnectionString))
                {
                    // Dapper's untyped Query returns dynamic rows, which are kept as plain
                    // objects.
                    var vlist = conn.Query(sqlq, new { Prefix = xprefix, GlobalClass.CurFiscalYear.PhiscalID, GlobalClass.DIVISION }).ToList();
                    if (vlist != null)
                    {
                        _vlist = new ObservableCollection<object>(vlist);
                    }
                }
            }

            catch (System.Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("ListOfVouchers", ex.Message, ex), null);
            }

        }
    }


}
