using Dapper;
using BelneRa.Models;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// The checks ProductMasterValidator asks before a product or group (the product field) is
    /// saved or deleted. Each check reads MENUITEM (or the transactions) for the product held
    /// here, on the connecting user's connection or, without one, on the shared connection.
    /// A duplicate check returns true when no other item holds the value.
    /// </summary>
    public class ProductSaveAndUpdate : BaseDataAccess
    {
        public Product product;

        public ProductSaveAndUpdate(Product _product = null)
        {
            product = _product;
        }

        private int Count(ConnectingUser conUser, string sql)
        {
            using (SqlConnection conn = new SqlConnection(conUser?.userConnectionString ?? ConnStr))
            {
                return conn.ExecuteScalar<int>(sql, new { product.MCODE, product.DESCA, product.MENUCODE, product.BARCODE, product.PARENT });
            }
        }

        public bool CheckDuplicateName(ConnectingUser conUser)
        {
            return Count(conUser, "SELECT COUNT(*) FROM MENUITEM WHERE DESCA = @DESCA AND MCODE <> ISNULL(@MCODE, '')") == 0;
        }

        /// <summary>
        /// A group's code (MENUCODE) must differ from every other group's; items pass.
        /// </summary>
        public bool CheckDuplicateMGroupCode(ConnectingUser conUser)
        {
            if (product.TYPE != "G")
            {
                return true;
            }
            return Count(conUser, "SELECT COUNT(*) FROM MENUITEM WHERE TYPE = 'G' AND MENUCODE = @MENUCODE AND MCODE <> ISNULL(@MCODE, '')") == 0;
        }

        public bool CheckDuplicateMenuCode(ConnectingUser conUser)
        {
            return Count(conUser, "SELECT COUNT(*) FROM MENUITEM WHERE MENUCODE = @MENUCODE AND MCODE <> ISNULL(@MCODE, '')") == 0;
        }

        /// <summary>
        /// The barcode must belong to no other item, neither as its main barcode nor in BARCODE.
        /// An item without a barcode passes.
        /// </summary>
        public bool CheckDuplicateBarcode()
        {
            if (string.IsNullOrEmpty(product.BARCODE))
            {
                return true;
            }
            return Count(null, "SELECT COUNT(*) FROM (SELECT MCODE FROM MENUITEM WHERE BARCODE = @BARCODE UNION ALL SELECT MCODE FROM BARCODE WHERE BCODE = @BARCODE) A WHERE MCODE <> ISNULL(@MCODE, '')") == 0;
        }

        /// <summary>
        /// True when the product's PARENT is an existing group.
        /// </summary>
        public bool CheckGroupExists()
        {
            return Count(null, "SELECT COUNT(*) FROM MENUITEM WHERE MCODE = @PARENT AND TYPE = 'G'") > 0;
        }

        public bool HasChildren()
        {
            return Count(null, "SELECT COUNT(*) FROM MENUITEM WHERE PARENT = @MCODE") > 0;
        }

        public bool HasTransaction()
        {
            return Count(null, "SELECT COUNT(*) FROM RMD_TRNPROD WHERE MCODE = @MCODE") > 0;
        }
    }
}
