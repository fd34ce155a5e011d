using System.Collections.ObjectModel;
using System.Data.SqlClient;
using BelneRa.Core;
using BelneRa.Models;
using Dapper;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// A MENUITEM row as a transaction line and the product screens use it: the item with its
    /// menu discount (DiscountNodeRATE, DiscountNodeAMOUNT and the scheme it comes from), its
    /// alternate units and the new selling prices entered on a purchase.
    /// </summary>
    public class Product : TMenuitem
    {
        public Product()
        {
        }

        /// <summary>
        /// Loads the MENUITEM row of MCODE from the database; with no such row only MCODE is set.
        /// </summary>
        public Product(string MCODE)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                TMenuitem row = conn.QueryFirstOrDefault<TMenuitem>("SELECT * FROM MENUITEM WHERE MCODE = @MCODE", new { MCODE });
                if (row != null)
                {
                    foreach (var prop in typeof(TMenuitem).GetProperties())
                    {
                        prop.SetValue(this, prop.GetValue(row));
                    }
                }
            }
            this.MCODE ??= MCODE;
        }

        public decimal DiscountNodeRATE { get; set; }
        public decimal DiscountNodeAMOUNT { get; set; }
        public string SchemeName { get; set; }
        public ObservableCollection<AlternateUnit> AlternateUnits { get; set; }
        public ObservableCollection<AltSellingPrice> AltSellingPrices { get; set; }
    }
}
