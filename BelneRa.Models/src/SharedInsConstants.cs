/*
 * Shared enums, interfaces and one struct used across the models. Several enums set explicit
 * numbers, and some members share a number with another member. The interfaces only declare
 * members for other types to implement, and nothing here holds logic or state.
 */
using System;

namespace BelneRa.Models
{
    /// <summary>
    /// default(BillType) is AbbSalesInvoice, because it is the member with value 0.
    /// </summary>
    public enum BillType
    {
        VATSalesInvoice = 1,
        AbbSalesInvoice = 0
    }
    /// <summary>
    /// Numbering starts at 1, so default(SalesBillMode), which is 0, matches no named member. The
    /// same holds for PurchaseInvoiceMode.
    /// </summary>
    public enum SalesBillMode
    {
        SO_DL_TI=1,
        SO_TI=2,
        DL_TI=3

    }
    public enum PurchaseInvoiceMode
    {
        PO_GR_PI = 1,
        PO_PI = 2,
        GR_PI = 3

    }
    /// <summary>
    /// CONFACTOR is int here, and ISDEFAULT, ISBASE and ISDEFAULTPRATE are int rather than bool.
    /// </summary>
    public interface IAltUnit
    {
        string MCODE { get; set; }
        string ALTUNIT { get; set; }
        int CONFACTOR { get; set; }
        decimal PRATE { get; set; }
        decimal RATE { get; set; }
        int ISDEFAULT { get; set; }
        int ISBASE { get; set; }
        int ISDEFAULTPRATE { get; set; }

    }
    /// <summary>
    /// There are two SaveInDatabase overloads. A call passing a FunctionRequest&lt;T&gt; binds to
    /// the generic one, and any other argument binds to the object one.
    /// </summary>
    public interface IConnectionDbInfo
    {
        string ConnectionString { get; }
        string generateOrderByClause(object qString);
        string generateWhereClause(VoucherTypeClass qString);
        string GetConnectionString();
        string GetConnectionStringOffline();
        string getInsertStrings(object param, string tableName);
        string getInsertStringsTyped(object param, string tableName);
        string getUpdateStrings(object param, string IdField, string tableName);
        string getUpdateStringsTyped(object param, string IdField, string tableName);
        System.Threading.Tasks.Task<FunctionResponse> SaveInDatabase(ConnectingUser conuser, object bodyObj, string tableName, string PkField, string FormName);
        System.Threading.Tasks.Task<FunctionResponse> SaveInDatabase<T>(ConnectingUser conuser, FunctionRequest<T> bodyObj, string tableName, string PkField, string FormName);
        System.Threading.Tasks.Task<FunctionResponse> UpdateInDatabase(ConnectingUser conuser, object param, string tableName, string PkField, string FormName);
        System.Threading.Tasks.Task<FunctionResponse> InsertInDatabase(ConnectingUser conuser, object param, string tableName, string pkField, string FormName);
        string setConnectionString(string user, string password, string company = "");
    }
    public interface ICustomer
    {
         string Address { get; set; }
         string CardNo { get; set; }
         DateTime ExpiryDate { get; set; }
         string FNAME { get; set; }
         bool IsMemberExpired { get; set; }
         string LNAME { get; set; }
         string MemberName { get; set; }
         string MemberNo { get; set; }
         string MemberScheme { get; set; }
         string MNAME { get; set; }
         string MobileNo { get; set; }
         string PANNo { get; set; }
         decimal PointEarned { get; set; }
         decimal PointRemaining { get; set; }
    }
    /// <summary>
    /// NEW, EDIT, DELETE, POST, PRINT, EXPORT, HOLD and DATACONTEXT_VTYPE are byte, not bool, so
    /// callers test them as numbers.
    /// </summary>
    public interface IFormMenu
    {
        
         string DATACONTEXT { get; set; }
         byte DATACONTEXT_VTYPE { get; set; }
         byte DELETE { get; set; }
         string DISPLAYNAME { get; set; }
         byte EDIT { get; set; }
         byte EXPORT { get; set; }
         string FORMPATH { get; set; }
         byte HOLD { get; set; }
         string IMAGEPATH { get; set; }
         int MENUGROUP { get; set; }
         string MENUINDEX { get; set; }
         string MENUNAME { get; set; }
         byte NEW { get; set; }
         string PARENT { get; set; }
         byte POST { get; set; }
         byte PRINT { get; set; }
         string REPORTNAME { get; set; }
         string SHORTCUTKEY { get; set; }
         string WINDOWTYPE { get; set; }
      
    }
    public interface IInitialDal
    {
        string DATABASE { get; }
        string DIVISION { get; }
        string SERVER { get; }
        string TERMINAL { get; }
        string USER { get; }

        string AppPath { get; }
        string MAINDB_CON { get; }

        /// <summary>
        /// The default Key value is compiled into each calling site, so changing it here does not
        /// reach callers until they are rebuilt.
        /// </summary>
        string Encrypt(string txtValue, string Key = "ENCRYPTION_KEY_PLACEHOLDER");
        bool GetDbConnectionInfo();
        string GetInitialConnection();
        string getOfflineConnectionString();
        string GetCurrentCompanyIdFromDomain();
        string getDomainConnectionString();
        string getMasterDbConnectionString();

        string ORDERSYNCURL { get; }
        string UpdateNewQuery();
        void UpdateHistoryQuery();
        string getCentralConnectionString();
    }
    public interface IProduct
    {
         string MENUCODE { get; set; }
         string MCODE { get; set; }
         string DESCA { get; set; }
         string DESCB { get; set; }
         string BARCODE { get; set; }
         string BASEUNIT { get; set; }
         decimal PRATE { get; set; }
         decimal RATE { get; set; }
         int ISVAT { get; set; }
         decimal CRATE { get; set; }
         int PTYPE { get; set; }
         int ISUNKNOWN { get; set; }
         decimal MRP { get; set; }
        
    }
    
   

    /// <summary>
    /// Values are set explicitly to 71 and 65. No member has 0, so default(TypeEnum) is unnamed.
    /// </summary>
    public enum TypeEnum
    {
        G = 71,
        A = 65
    }
    /// <summary>
    /// No member has value 1, so casting 1 gives an unnamed RoundingMode. SystemSettings nests a
    /// separate enum with the same name and values.
    /// </summary>
    public enum RoundingMode
    {
        Normal = 0,
        ToNearestFiveOrZero = 2
    }
    public enum ProductStatus
    {
        Normal = 0,
        Discontinued = 1,
        Disabled = 2
    }
    /// <summary>
    /// The unaliased members take 0 to 3 in order. Because the aliases reuse those numbers,
    /// equality treats ValidSession and CanContinueShift as the same value, and ToString on a
    /// shared value may print either name.
    /// </summary>
    public enum SessionCheckType
    {
        NoShiftExistsforthisComputer, 
        CanContinueShift,
        ComputerAndShiftUserDoesnotMatch,
        TerminalAndShiftTerminalDoesNotMatch,
        // The session names GlobalClass.CheckSession returns. OtherSessionExist covers both mismatch kinds above.
        ValidSession = CanContinueShift,
        NoSession = NoShiftExistsforthisComputer,
        /// <summary>
        /// Set to 4 explicitly, past the last implicit value 3, so it collides with no other
        /// member.
        /// </summary>
        OtherSessionExist = 4
    }

    /// <summary>
    /// Zero-based, so an unset value is byIndividualDiscount, which is what BatchStock.DiscountType
    /// holds until assigned.
    /// </summary>
    public enum  DiscountTypeEnum
    {
        byIndividualDiscount=0,
        byFixedQty=1,
        byRange=2,

    }
    /// <summary>
    /// An unset value is byPercent, value 0, which is what BatchStock.SchemeRateType holds until
    /// assigned.
    /// </summary>
    public enum DiscountRateTypeEnum
    {
        byPercent=0,
        byAmount=1,
        byQty=2,

    }
    /// <summary>
    /// A value type with two public fields: assignment copies the struct, and default(LogTableInfo)
    /// has both fields null.
    /// </summary>
    public struct LogTableInfo
    {
        public string TableName;
        public string LogTableName;
    }
}
