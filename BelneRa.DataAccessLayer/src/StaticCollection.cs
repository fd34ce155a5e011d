/*
 * Caches lookup and master data from a SQL Server database in static lists, loading each list the
 * first time its property is read and reloading it on request. Each list has a private backing
 * field and a public getter that calls the matching Refresh method when the field is null. Most
 * lists also have a pair of Refresh overloads: one opens and disposes its own SqlConnection built
 * from ConnectionDbInfo.ConnectionString, and the other takes a connection so that RefreshAll and
 * RefreshMasterList can run many Dapper queries over one connection. A refresh replaces the whole
 * field with a new list rather than editing it, so a caller holding an old reference keeps the old
 * data. Refresh(string) reloads a named group of lists and then raises RepositoryChanged, and a
 * few loaders raise StaticPropertyChanged with the name of the property they replaced.
 */
using BelneRa.Core;
using BelneRa.Models;
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// A null backing field means the list has not been loaded. Most getters test only for null, so
    /// a query that returns zero rows is cached as an empty list and is not run again; DivisionList
    /// and SupplierList also reload when their list is empty.
    /// </summary>
    public static class StaticCollection
    {
        private static IList<string>? _Units;
        public static IList<string>? Units {
            get { 
                if(_Units == null)
                {
                    // If RefreshUnitList throws, the exception reaches whoever read the property
                    // and _Units stays null, so the next read runs the query again.
                    RefreshUnitList();
                }
                return _Units; }
        }

        /// <summary>
        /// Reloading through RefreshMCatList also raises StaticPropertyChanged with "MCatList", so
        /// listeners can read the new list.
        /// </summary>
        private static IList<string>? _MCatList;
        public static IList<string>? MCatList
        {
            get
            {
                if (_MCatList == null)
                {
                    RefreshMCatList();
                }
                return _MCatList;
            }
        }

        /// <summary>
        /// Same shape as MCatList but read from MCAT1, and its refresh raises no change
        /// notification.
        /// </summary>
        private static IList<string>? _MCat1List;
        public static IList<string>? MCat1List
        {
            get
            {
                if (_MCat1List == null)
                {
                    RefreshMCat1List();
                }
                return _MCat1List;
            }
        }

        /// <summary>
        /// Besides this first-read load, the list is reloaded by Refresh("product") and
        /// RefreshMasterList.
        /// </summary>
        private static IList<RateGroup>? _RGroupList;
        public static IList<RateGroup>? RGroupList
        {
            get
            {
                if (_RGroupList == null)
                {
                    RefreshRGroupList();
                }
                return _RGroupList;
            }
        }

        /// <summary>
        /// Loaded here and by RefreshMasterList; Refresh(string) has no case for tax groups, so
        /// they change only through those paths or a direct call.
        /// </summary>
        private static IList<TaxGroupInfo>? _TaxGroups;
        public static IList<TaxGroupInfo>? TaxGroups
        {
            get
            {
                if (_TaxGroups == null)
                {
                    RefreshTaxGroupList();
                }
                return _TaxGroups;
            }
        }

        /// <summary>
        /// Holds FormMenu rows exposed through IFormMenu; BillMenuList below is filled the same way
        /// from BILLINGMENU.
        /// </summary>
        private static IList<IFormMenu>? _MenuList;
        public static IList<IFormMenu>? MenuList
        {
            get
            {
                if (_MenuList == null)
                {
                    RefreshMenuList();
                }
                return _MenuList;
            }
        }

        private static IList<IFormMenu>? _BillMenuList;
        public static IList<IFormMenu>? BillMenuList
        {
            get
            {
                if (_BillMenuList == null)
                {
                    RefreshBillMenuList();
                }
                return _BillMenuList;
            }
        }

        /// <summary>
        /// RefreshUserRights has no overload that takes a connection, and no batch refresh calls
        /// it, so rights are reloaded only on first read or by a direct call.
        /// </summary>
        private static IList<MenuRight>? _UserRights;
        public static IList<MenuRight>? UserRights
        {
            get
            {
                if (_UserRights == null)
                {
                    RefreshUserRights();
                }
                return _UserRights;
            }
        }

        private static IList<TWarehouse>? _WarehouseList;
        public static IList<TWarehouse>? WarehouseList
        {
            get
            {
                if (_WarehouseList == null)
                {
                    RefreshWarehouseList();
                }
                return _WarehouseList;
            }
        }

        private static IList<Location>? _LocationList;
        public static IList<Location>? LocationList
        {
            get
            {
                if (_LocationList == null)
                {
                    RefreshLocationList();
                }
                return _LocationList;
            }
        }

        /// <summary>
        /// Filled through ScheduleDataAccess rather than a query in this class; if GetScheduleList
        /// returns null, the field stays null and every read calls it again.
        /// </summary>
        private static IList<Schedule>? _ScheduleList;
        public static IList<Schedule>? ScheduleList
        {
            get
            {
                if (_ScheduleList == null)
                {
                    RefreshSchedule();
                }
                return _ScheduleList;
            }
        }

        /// <summary>
        /// Starts as an empty list, not null, so the getter also treats Count == 0 as not loaded.
        /// For example, with an empty DIVISION table every read of DivisionList runs the query
        /// again and still returns an empty list.
        /// </summary>
        private static IList<TDivision>? _DivisionList = new List<TDivision>();
        public static IList<TDivision>? DivisionList
        {
            get
            {
                if (_DivisionList == null || _DivisionList.Count == 0)
                {
                    // RefreshDivisionList() catches every exception, so a failed load leaves the
                    // previous list in place and the next read tries again.
                    RefreshDivisionList();
                }
                return _DivisionList;
            }
        }

        private static IList<TSalesTerminal>? _TerminalList;
        public static IList<TSalesTerminal>? TerminalList
        {
            get
            {
                if (_TerminalList == null)
                {
                    RefreshTerminalList();
                }
                return _TerminalList;
            }
        }

        /// <summary>
        /// This list has no loader of its own. Its getter calls RefreshTerminalList, which fills
        /// both _TerminalList and _TerminalCategoryList, so reading either property loads both.
        /// </summary>
        private static IList<string>? _TerminalCategoryList;
        public static IList<string>? TerminalCategoryList
        {
            get
            {
                if (_TerminalCategoryList == null)
                {
                    RefreshTerminalList();
                }
                return _TerminalCategoryList;
            }
        }

        private static IList<ProductType>? _PTypeList;
        public static IList<ProductType>? PTypeList
        {
            get
            {
                if (_PTypeList == null)
                {
                    RefreshPTypeList();
                }
                return _PTypeList;
            }
        }

        private static IList<KotCategory>? _KotCategoryList;
        public static IList<KotCategory>? KotCategoryList
        {
            get
            {
                if (_KotCategoryList == null)
                {
                    RefreshKotCategoryList();
                }
                return _KotCategoryList;
            }
        }

        /// <summary>
        /// Holds column metadata for the BARCODE_DETAIL table, not barcode rows; see
        /// RefreshBCodeDetailsList.
        /// </summary>
        private static IList<BarcodeDetail>? _BCodeDetails;
        public static IList<BarcodeDetail>? BCodeDetails
        {
            get
            {
                if (_BCodeDetails == null)
                {
                    RefreshBCodeDetailsList();
                }
                return _BCodeDetails;
            }
        }

        private static ObservableCollection<Brand>? _BrandList;
        /// <summary>
        /// Carries no data. It tells subscribers that Refresh(string) or RepositoryHasChanged ran,
        /// and it is raised with a null sender because the class is static.
        /// </summary>
        public static event EventHandler? RepositoryChanged;
        /// <summary>
        /// Unlike the other lists this is an ObservableCollection, but each refresh builds a new
        /// collection. Observers of the old instance therefore get no CollectionChanged events; the
        /// new instance is announced through StaticPropertyChanged("BrandList").
        /// </summary>
        public static ObservableCollection<Brand>? BrandList
        {
            get
            {
                if (_BrandList == null)
                {
                    RefreshBrandList();
                }
                return _BrandList;
            }
        }

        private static IList<Model>? _ModelList;
        /// <summary>
        /// Raised with a null sender and the name of the replaced property. The only callers of
        /// OnStaticPropertyChanged are RefreshMCatList(conn), RefreshBrandList(conn) and
        /// RefreshprodGroupListAsync.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs>? StaticPropertyChanged;
        public static IList<Model>? ModelList
        {
            get
            {
                if (_ModelList == null)
                {
                    RefreshModelList();
                }
                return _ModelList;
            }
        }

        /// <summary>
        /// Every TAcList property below comes from RMD_ACLIST with the same column list and the
        /// filter TYPE = 'A'. They differ only in the extra WHERE conditions, so one account can
        /// appear in several lists.
        /// </summary>
        private static IList<TAcList>? _AllAccountList;
        public static IList<TAcList>? AllAccountList
        {
            get
            {
                if (_AllAccountList == null)
                {
                    RefreshAccountList();
                }
                return _AllAccountList;
            }
        }

        private static IList<TAcList>? _BankList;
        public static IList<TAcList>? BankList
        {
            get
            {
                if (_BankList == null)
                {
                    RefreshBankList();
                }
                return _BankList;
            }
        }

        private static IList<TAcList>? _CashAndBankList;
        public static IList<TAcList>? CashAndBankList
        {
            get
            {
                if (_CashAndBankList == null)
                {
                    RefreshCashAndBankList();
                }
                return _CashAndBankList;
            }
        }

        private static IList<TAcList>? _CashList;
        public static IList<TAcList>? CashList
        {
            get
            {
                if (_CashList == null)
                {
                    RefreshCashList();
                }
                return _CashList;
            }
        }

        private static IList<TAcList>? _CustomerList;
        public static IList<TAcList>? CustomerList
        {
            get
            {
                if (_CustomerList == null)
                {
                    RefreshCustomerList();
                }
                return _CustomerList;
            }
        }

        private static IList<TCostCenter>? _CostcenterList;
        /// <summary>
        /// RefreshCostCenter(conn) catches exceptions, so if the first load fails this getter
        /// returns null and tries again on the next read.
        /// </summary>
        public static IList<TCostCenter>? CostcenterList
        {
            get
            {
                if (_CostcenterList == null)
                {
                    RefreshCostCenter();
                }
                return _CostcenterList;
            }
        }

        private static IList<TAcList>? _PurchaseAccountList;
        public static IList<TAcList>? PurchaseAccountList
        {
            get
            {
                if (_PurchaseAccountList == null)
                {
                    RefreshPurchaseAccountList();
                }
                return _PurchaseAccountList;
            }
        }

        private static IList<TAcList>? _SalesAccountList;
        public static IList<TAcList>? SalesAccountList
        {
            get
            {
                if (_SalesAccountList == null)
                {
                    RefreshSalesAccountList();
                }
                return _SalesAccountList;
            }
        }

        private static IList<TSubLedger>? _SubledgerList;
        public static IList<TSubLedger>? SubledgerList
        {
            get
            {
                if (_SubledgerList == null)
                {
                    RefreshSubledgerList();
                }
                return _SubledgerList;
            }
        }

        /// <summary>
        /// Like DivisionList, this list starts empty and is reloaded whenever it is empty, so with
        /// no supplier accounts every read runs the query.
        /// </summary>
        private static IList<TAcList>? _SupplierList = new List<TAcList>();
        public static IList<TAcList>? SupplierList
        {
            get
            {
                if (_SupplierList == null || _SupplierList.Count == 0)
                {
                    RefreshSupplierList();
                }
                return _SupplierList;
            }
        }

        private static IList<FiscalYear>? _FiscalYears;
        public static IList<FiscalYear>? FiscalYears
        {
            get
            {
                if (_FiscalYears == null)
                {
                    RefreshFiscalYearList();
                }
                return _FiscalYears;
            }
        }


        private static IList<TMenuitem> _ProductGroupList;
        /// <summary>
        /// This getter never queries. Before RefreshProductList or LoadMasterListAsync has run, it
        /// creates and keeps an empty list, and returns that list until one of those loaders
        /// replaces the field.
        /// </summary>
        public static IList<TMenuitem> ProductGroupList
        {
            get
            {
                if (_ProductGroupList == null)
                {
                    _ProductGroupList = new List<TMenuitem>();
                }
                return _ProductGroupList;
            }
        }

        private static IList<TMenuitem> _ProductList;
        /// <summary>
        /// Reading this property loads groups, products and ItemList together, because
        /// RefreshProductList fills all three fields.
        /// </summary>
        public static IList<TMenuitem> ProductList
        {
            get
            {
                if (_ProductList == null)
                {
                    RefreshProductList();
                }
                return _ProductList;
            }
        }

        private static IList<TBarcode> _BarcodeList;
        /// <summary>
        /// Loaded with SELECT *, so Dapper maps every Barcode column onto TBarcode by name.
        /// </summary>
        public static IList<TBarcode> BarcodeList
        {
            get
            {
                if (_BarcodeList == null)
                {
                    RefreshBarcodeList();
                }
                return _BarcodeList;
            }
        }

        private static IList<AlternateUnit> _AlternateUnitList;


        public static IList<AlternateUnit> AlternateUnitList
        {

            get
            {
                if (_AlternateUnitList == null)
                {
                    RefreshAltUnitList();
                }
                return _AlternateUnitList;
            }
        }

        private static IList<ItemRate> _ItemRateList;

        public static IList<ItemRate> ItemRateList
        {
            get
            {
                if (_ItemRateList == null)
                {
                    RefreshItemRateList();
                }
                return _ItemRateList;
            }
        }

        private static IList<TAcList>? _PartyList;
        /// <summary>
        /// The party filter (PTYPE C, V or CV) includes every account that CustomerList and
        /// SupplierList would return from the same data.
        /// </summary>
        public static IList<TAcList>? PartyList
        {
            get
            {
                if (_PartyList == null)
                {
                    RefreshPartyList();
                }
                return _PartyList;
            }
        }

        private static IList<TSettlementMode>? _SettlementModeList;
        public static IList<TSettlementMode>? SettlementModeList
        {
            get
            {
                if (_SettlementModeList == null)
                {
                    RefreshSettlementModeList();
                }
                return _SettlementModeList;
            }
        }

        private static IList<string>? _userList;
        /// <summary>
        /// Holds only the UNAME column of userprofiles, as plain strings.
        /// </summary>
        public static IList<string>? userList
        {
            get
            {
                if (_userList == null)
                {
                    RefreshUserList();
                }
                return _userList;
            }
        }

        private static IList<Item> _ItemList;
        /// <summary>
        /// Like ProductGroupList, this getter never queries. ItemList is built from ProductList by
        /// RefreshProductList or RefreshProdListAsync, so reading it before either has run gives an
        /// empty list.
        /// </summary>
        public static IList<Item> ItemList
        {
            get
            {
                if (_ItemList == null)
                {
                    _ItemList = new List<Item>();
                }
                return _ItemList;
            }
        }

        private static IList<SalesMan>? _SalesManList;
        /// <summary>
        /// A failed refresh is reported to VELLENOErrorHandler and leaves the field as it was,
        /// which is null before the first success, so the next read tries again.
        /// </summary>
        public static IList<SalesMan>? SalesManList
        {
            get
            {
                if (_SalesManList == null)
                {
                    RefreshSalesManList();
                }
                return _SalesManList;
            }
        }

        private static IList<TForex>? _ForexList;


        public static IList<TForex>? ForexList
        {
            get
            {
                if (_ForexList == null)
                {
                    RefreshForexList();
                }
                return _ForexList;
            }
        }

        /// <summary>
        /// Starts two async void loaders and returns at once, before either query has finished. The
        /// group list and the product and item lists are filled later, each over its own
        /// connection, in no fixed order, so code that reads ProductGroupList or ItemList right
        /// after this call gets the old or empty lists. Only the group loader raises
        /// StaticPropertyChanged when it finishes.
        /// </summary>
        public static void LoadMasterListAsync()
        {
            RefreshprodGroupListAsync();
            RefreshProdListAsync();
        }

        /// <summary>
        /// Maps a master name, compared after ToLower, to the lists that depend on it, then raises
        /// RepositoryChanged whatever the name was. For example, Refresh("Product") becomes
        /// "product" and reloads products, barcodes, barcode detail fields, alternate units, item
        /// rates and rate groups, each over a new connection. An unknown name matches no case but
        /// still raises the event, and a null name throws at ToLower before anything is reloaded.
        /// </summary>
        public static void Refresh(string Master)
        {
            switch (Master.ToLower())
            {
                case "brand":
                    RefreshBrandList();
                    break;
                case "model":
                    RefreshModelList();
                    break;
                case "mcat":
                    RefreshMCatList();
                    break;
                case "product":
                    // RefreshProductList runs first because it also rebuilds ItemList from the
                    // fresh products; the remaining product-related lists do not depend on each
                    // other.
                    RefreshProductList();
                    RefreshBarcodeList();
                    RefreshBCodeDetailsList();
                    RefreshAltUnitList();
                    RefreshItemRateList();
                    RefreshRGroupList();
                    break;
                // Reloads seven account lists. CustomerList and CashList are not in this case and
                // keep their cached contents.
                case "account":
                    RefreshAccountList();
                    RefreshBankList();
                    RefreshCashAndBankList();
                    RefreshPartyList();
                    RefreshSupplierList();
                    RefreshPurchaseAccountList();
                    RefreshSalesAccountList();
                    break;
                case "user":
                    RefreshUserList();
                    break;
                case "subledger":
                    RefreshSubledgerList();
                    break;
                case "warehouse":
                    RefreshWarehouseList();
                    break;
                case "unit":
                    RefreshUnitList();
                    break;
                default:
                    break;
            }
            // Raised after the switch, so subscribers see the reloaded lists. If any refresh in
            // the chosen case throws, this line is not reached and no event is raised.
            RepositoryHasChanged();
        }

        /// <summary>
        /// Public, so other code can notify RepositoryChanged subscribers without reloading
        /// anything.
        /// </summary>
        public static void RepositoryHasChanged()
        {
            if (RepositoryChanged != null)
            {
                RepositoryChanged(null, new EventArgs());
            }
        }

        /// <summary>
        /// Reloads the warehouse, location, product, account, cost-centre, division, terminal,
        /// settlement-mode and user lists over one SqlConnection. The connection is never opened
        /// here: Dapper opens a closed connection for each query and closes it afterwards, and the
        /// using block disposes it. Most of these per-connection loaders let exceptions through, so
        /// a failure stops the remaining steps and leaves the lists already replaced in place.
        /// Master lists such as units, brands and tax groups belong to RefreshMasterList, and this
        /// method raises neither event.
        /// </summary>
        public static void RefreshAll()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshWarehouseList(Con);
                RefreshLocationList(Con);
                RefreshProductList(Con);
                RefreshAltUnitList(Con);
                RefreshItemRateList(Con);
                RefreshAccountList(Con);
                RefreshBankList(Con);
                RefreshCashAndBankList(Con);
                RefreshCashList(Con);
                RefreshCostCenter(Con);
                RefreshCustomerList(Con);
                RefreshDivisionList(Con);
                RefreshPurchaseAccountList(Con);
                RefreshSalesAccountList(Con);
                RefreshSubledgerList(Con);
                RefreshSupplierList(Con);
                RefreshTerminalList(Con);
                RefreshPartyList(Con);
                RefreshProductList(Con);
                RefreshBarcodeList(Con);
                RefreshSettlementModeList(Con);
                RefreshUserList(Con);
            }
        }

        public static void RefreshTerminalList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshTerminalList(Con);
            }
        }

        /// <summary>
        /// Left-joins RMD_ACLIST on ACCOUNT = ACID, so a terminal with no matching account is still
        /// listed, with a null ACID. The second query fills the terminal categories in CNAME order,
        /// which is why the TerminalCategoryList getter calls this method.
        /// </summary>
        public static void RefreshTerminalList(SqlConnection conn)
        {
            _TerminalList = conn.Query<TSalesTerminal>("select A.INITIAL,NAME,REMARKS,WAREHOUSE,CURNO,SRCURNO,B.ACID ,RATES,CATEGORY,VCURNO,VRCURNO,LOCK,SHOWINCRATE,SALESAC,SRETURNAC,VATAC,DISCOUNTAC,CashAC,CDLIMIT,COUNTER_BL,COUNTERCASHAC,BILLID,CHEQUEAC,REBATEAC,ROUNDOFFAC,DISAC,GIFTVOUCHERAC,DIVISION,\r\n                        IsInactive,HOSTNAME,MAC From SALESTERMINAL A LEFT join RMD_ACLIST B ON A.ACCOUNT=B.ACID ").ToList();
            _TerminalCategoryList = conn.Query<string>("SELECT CNAME FROM TERMINALCATEGORY ORDER BY CNAME").ToList();
        }

        public static void RefreshItemRateList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshItemRateList(Con);
            }
        }

        /// <summary>
        /// Loads every ITEMRATE row with no filter and no ORDER BY, so the list order is whatever
        /// the server returns.
        /// </summary>
        public static void RefreshItemRateList(SqlConnection conn)
        {
            _ItemRateList = conn.Query<ItemRate>("SELECT MCODE, RATEID, RATE, RATETYPE, UNIT, SNO, ISNEW FROM ITEMRATE").ToList();
        }

        /// <summary>
        /// A fire-and-forget loader started by LoadMasterListAsync. Once the query completes, the
        /// group list is replaced and StaticPropertyChanged("ProductGroupList") is raised.
        /// </summary>
        private async static void RefreshprodGroupListAsync()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                _ProductGroupList = (await conn.QueryAsync<TMenuitem>("SELECT * FROM MenuItem WHERE TYPE = 'G'")).ToList();
                OnStaticPropertyChanged("ProductGroupList");
            }
        }

        /// <summary>
        /// Because this method is async void, its callers cannot await it, and exceptions from the
        /// query are not returned to the caller.
        /// </summary>
        private async static void RefreshProdListAsync()
        {
            using (SqlConnection conn = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                _ProductList = (await conn.QueryAsync<TMenuitem>("SELECT * FROM MenuItem WHERE TYPE = 'A'")).ToList();
                // Projects ItemList from the new _ProductList on a thread-pool thread through
                // Task.Run. Between the two assignments, ProductList already holds the new
                // products while ItemList still holds the previous items.
                _ItemList = await Task.Run( () => _ProductList.Select(x => new Item { MENUCODE = x.MENUCODE, MCODE = x.MCODE, DESCA = x.DESCA, BARCODE = x.BARCODE, UNIT = x.BASEUNIT, PRATE = x.PRATE_A, RATE = x.RATE_A, PTYPE = x.PTYPE }).ToList());
            }
        }

        public static void RefreshProductList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshProductList(Con);
            }
        }

        /// <summary>
        /// Loads MenuItem rows in two passes: TYPE 'G' rows become ProductGroupList and TYPE 'A'
        /// rows become ProductList. ItemList must be rebuilt after ProductList because it is
        /// projected from it, and unlike the async path this method raises no
        /// StaticPropertyChanged.
        /// </summary>
        public static void RefreshProductList(SqlConnection conn)
        {
            _ProductGroupList = conn.Query<TMenuitem>("SELECT * FROM MenuItem WHERE TYPE = 'G'").ToList();
            _ProductList = conn.Query<TMenuitem>("SELECT * FROM MenuItem WHERE TYPE = 'A'").ToList();
            // Each Item copies MENUCODE, MCODE, DESCA, BARCODE and PTYPE, and takes UNIT from
            // BASEUNIT, PRATE from PRATE_A and RATE from RATE_A, giving one Item per product in
            // the same order. For example, a product with BASEUNIT "PCS" and RATE_A 120 becomes an
            // Item with UNIT "PCS" and RATE 120.
            _ItemList = _ProductList.Select(x => new Item { MENUCODE = x.MENUCODE, MCODE = x.MCODE, DESCA = x.DESCA, BARCODE = x.BARCODE, UNIT = x.BASEUNIT, PRATE = x.PRATE_A, RATE = x.RATE_A, PTYPE = x.PTYPE }).ToList();
        }

        public static void RefreshBarcodeList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshBarcodeList(Con);
            }
        }

        public static void RefreshBarcodeList(SqlConnection conn)
        {
            _BarcodeList = conn.Query<TBarcode>("SELECT * FROM Barcode").ToList();
        }

        public static void RefreshAltUnitList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshAltUnitList(Con);
            }
        }

        public static void RefreshAltUnitList(SqlConnection conn)
        {
            // Loads every MULTIALTUNIT row with its CONFACTOR and rates. Nothing is filtered out,
            // including rows flagged ISDISCONTINUE.
            _AlternateUnitList = conn.Query<AlternateUnit>("SELECT MCODE, ALTUNIT, CONFACTOR, RATE, ISDEFAULT, BRCODE, PRATE, ISDISCONTINUE, ISDEFAULTPRATE FROM MULTIALTUNIT").ToList();
        }

        /// <summary>
        /// Catches and ignores every exception, so a connection or query failure leaves
        /// _DivisionList unchanged and reaches neither the caller nor VELLENOErrorHandler. The
        /// DivisionList getter relies on this: it simply retries on the next read.
        /// </summary>
        public static void RefreshDivisionList()
        {
            try
            {
                using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
                {
                    RefreshDivisionList(Con);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This overload has no try/catch, so RefreshAll and RefreshMasterList see its exceptions
        /// and stop there.
        /// </summary>
        public static void RefreshDivisionList(SqlConnection conn)
        {
            _DivisionList = conn.Query<TDivision>("SELECT * FROM DIVISION").ToList();
        }

        public static void RefreshUnitList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshUnitList(Con);
            }
        }

        public static void RefreshUnitList(SqlConnection conn)
        {
            _Units = conn.Query<string>("SELECT UNITS FROM UNIT").ToList();
        }

        public static void RefreshMCatList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshMCatList(Con);
            }
        }

        /// <summary>
        /// Raises StaticPropertyChanged("MCatList") after every reload, including reloads through
        /// RefreshMasterList and Refresh("mcat").
        /// </summary>
        public static void RefreshMCatList(SqlConnection conn)
        {
            _MCatList = conn.Query<string>("SELECT MENUCAT FROM MCAT").ToList();
            OnStaticPropertyChanged("MCatList");
        }

        public static void RefreshMCat1List()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshMCat1List(Con);
            }
        }

        public static void RefreshMCat1List(SqlConnection conn)
        {
            _MCat1List = conn.Query<string>("SELECT MENUCAT FROM MCAT1").ToList();
        }

        public static void RefreshRGroupList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshRGroupList(Con);
            }
        }

        public static void RefreshRGroupList(SqlConnection conn)
        {
            _RGroupList = conn.Query<RateGroup>("SELECT RID,DESCRIPTION, SHORTNAME FROM RateGroup").ToList();
        }

        public static void RefreshTaxGroupList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshTaxGroupList(Con);
            }
        }

        public static void RefreshTaxGroupList(SqlConnection conn)
        {
            _TaxGroups = conn.Query<TaxGroupInfo>("SELECT ID, TAXGROUPNAME, CODE_SALES, CODE_PURCHASE, TAXAPPLY FROM TAXGROUPINFO").ToList();
        }

        public static void RefreshMenuList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshMenuList(Con);
            }
        }

        /// <summary>
        /// Dapper creates concrete FormMenu objects, and ToList&lt;IFormMenu&gt;() stores them
        /// typed by the interface to match _MenuList. The square brackets around NEW, EDIT, DELETE,
        /// PRINT and EXPORT quote those names as column identifiers for SQL Server.
        /// </summary>
        public static void RefreshMenuList(SqlConnection conn)
        {
            _MenuList = conn.Query<FormMenu>("SELECT MENUNAME, PARENT, IMAGEPATH, FORMPATH, SHORTCUTKEY, DATACONTEXT, [NEW], [EDIT], [DELETE], [PRINT], [EXPORT], MENUINDEX FROM MENU").ToList<IFormMenu>();
        }

        public static void RefreshBillMenuList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshBillMenuList(Con);
            }
        }

        public static void RefreshBillMenuList(SqlConnection conn)
        {
            // Same mapping as the main menu, but MENUINDEX is not selected, so billing-menu
            // entries keep that property's default value.
            _BillMenuList = conn.Query<FormMenu>("SELECT MENUNAME, PARENT, IMAGEPATH, FORMPATH, SHORTCUTKEY, DATACONTEXT, [NEW], [EDIT], [DELETE], [PRINT], [EXPORT] FROM BILLINGMENU").ToList<IFormMenu>();
        }

        public static void RefreshBrandList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshBrandList(Con);
            }
        }

        /// <summary>
        /// Builds a new ObservableCollection from the query result, assigns it, and then raises
        /// StaticPropertyChanged("BrandList"). No items are added to the existing collection, so
        /// CollectionChanged handlers on the previous instance receive nothing.
        /// </summary>
        public static void RefreshBrandList(SqlConnection conn)
        {
            _BrandList = new ObservableCollection<Brand>(conn.Query<Brand>("SELECT BrandId, BrandName FROM Brand"));
            OnStaticPropertyChanged("BrandList");
        }

        public static void RefreshModelList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshModelList(Con);
            }
        }

        public static void RefreshModelList(SqlConnection conn)
        {
            // Loads every model of every brand into one list, with each model carrying its
            // BrandId.
            _ModelList = conn.Query<Model>("SELECT ModelId, BrandId, ModelName FROM Model").ToList();
        }

        public static void RefreshBCodeDetailsList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshBCodeDetailsList(Con);
            }
        }

        public static void RefreshBCodeDetailsList(SqlConnection conn)
        {
            // Reads column metadata, not data. It takes the columns of BARCODE_DETAIL from
            // INFORMATION_SCHEMA.COLUMNS, skips the first two by ORDINAL_POSITION, and keeps only
            // columns that BARCODE_DETAIL_FIELDS lists with IsEnabled = 1.
            // CHARACTER_MAXIMUM_LENGTH is NULL for non-character types, so an int column comes
            // back with COL_LENGTH 0, while an nvarchar(50) column gives 50.
            _BCodeDetails = conn.Query<BarcodeDetail>("SELECT C.COLUMN_NAME, DATA_TYPE, ISNULL(CHARACTER_MAXIMUM_LENGTH, 0) [COL_LENGTH] FROM INFORMATION_SCHEMA.COLUMNS C JOIN BARCODE_DETAIL_FIELDS BDF ON C.COLUMN_NAME = BDF.COLUMN_NAME WHERE TABLE_NAME = 'BARCODE_DETAIL' AND ORDINAL_POSITION > 2 AND IsEnabled = 1").ToList();
        }

        public static void RefreshFiscalYearList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshFiscalYearList(Con);
            }
        }

        public static void RefreshFiscalYearList(SqlConnection conn)
        {
            // Maps every PhiscalYear column onto FiscalYear by name.
            _FiscalYears = conn.Query<FiscalYear>("SELECT * FROM PhiscalYear").ToList();
        }

        public static void RefreshPTypeList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshPTypeList(Con);
            }
        }

        public static void RefreshPTypeList(SqlConnection conn)
        {
            _PTypeList = conn.Query<ProductType>("SELECT PTYPEID, NATURETYPE, PTYPENAME FROM PTYPE").ToList();
        }

        public static void RefreshKotCategoryList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshKotCategoryList(Con);
            }
        }

        public static void RefreshKotCategoryList(SqlConnection conn)
        {
            _KotCategoryList = conn.Query<KotCategory>("SELECT ID, NAME FROM KOTCATEGORY").ToList();
        }

        public static void RefreshMasterList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshMasterList(Con);
            }
        }

        /// <summary>
        /// Reloads thirteen lookup lists over the caller's connection in the order shown. Because
        /// it calls RefreshMCatList and RefreshBrandList, it raises two StaticPropertyChanged
        /// events, and the first query that throws stops the rest; the division query comes first
        /// and has no catch in this overload.
        /// </summary>
        public static void RefreshMasterList(SqlConnection conn)
        {
            RefreshDivisionList(conn);
            RefreshUnitList(conn);
            RefreshMCatList(conn);
            RefreshMCat1List(conn);
            RefreshRGroupList(conn);
            RefreshTaxGroupList(conn);
            RefreshMenuList(conn);
            RefreshBrandList(conn);
            RefreshModelList(conn);
            RefreshBCodeDetailsList(conn);
            RefreshFiscalYearList(conn);
            RefreshPTypeList(conn);
            RefreshKotCategoryList(conn);
        }

        public static void RefreshWarehouseList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshWarehouseList(Con);
            }
        }

        public static void RefreshLocationList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshLocationList(Con);
            }
        }

        public static void RefreshLocationList(SqlConnection conn)
        {
            // ISDEFAULT is stored as a character flag and converted in SQL: 'T' becomes 1 and
            // anything else, including NULL, becomes 0, so the mapped property receives a number.
            // A NULL VIRTUAL_PARENT comes back as an empty string instead of null.
            _LocationList = conn.Query<Location>("SELECT NAME,Description, ADDRESS, PHONE, REMARKS,PARENT,TYPE,Warehouse, CASE WHEN ISDEFAULT = 'T' THEN 1 ELSE 0 END ISDEFAULT, IsAdjustment, AdjustmentAcc, ISVIRTUAL, DIVISION, ISDELWARE, ISNULL(VIRTUAL_PARENT, '') VIRTUAL_PARENT FROM LOCATION ORDER BY NAME").ToList();
        }

        public static void RefreshWarehouseList(SqlConnection conn)
        {
            // Uses the same ISDEFAULT and VIRTUAL_PARENT conversions as the location query, over
            // RMD_WAREHOUSE in NAME order.
            _WarehouseList = conn.Query<TWarehouse>(@"SELECT NAME, ADDRESS, PHONE, REMARKS, CASE WHEN ISDEFAULT = 'T' THEN 1 ELSE 0 END ISDEFAULT, IsAdjustment, AdjustmentAcc, ISVIRTUAL, DIVISION, ISDELWARE, ISNULL(VIRTUAL_PARENT, '') VIRTUAL_PARENT FROM RMD_WAREHOUSE ORDER BY NAME").ToList();
        }

        public static void RefreshCustomerList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshCustomerList(Con);
            }
        }

        public static void RefreshCustomerList(SqlConnection Con)
        {
            // Customers are accounts whose ACID starts with 'PA', with TYPE 'A' and PTYPE 'C' or
            // 'CV'. For example, ACID 'PA12' with PTYPE 'CV' appears here and also in SupplierList
            // and PartyList, while ACID 'XY12' with PTYPE 'C' appears in PartyList but not here.
            _CustomerList = Con.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE LEFT(ACID,2) = 'PA' AND TYPE='A' AND PTYPE IN ('C', 'CV') ORDER BY ACNAME").ToList();
        }

        public static void RefreshAccountList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshAccountList(Con);
            }
        }

        public static void RefreshAccountList(SqlConnection Con)
        {
            // This is the widest account filter: every TYPE 'A' row, ordered by ACNAME. Each other
            // account list applies TYPE = 'A' plus further conditions, so each is a subset of this
            // one when loaded from the same data.
            _AllAccountList = Con.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' ORDER BY ACNAME").ToList();
        }

        public static void RefreshSalesAccountList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshSalesAccountList(Con);
            }
        }

        public static void RefreshSalesAccountList(SqlConnection Con)
        {
            // The LIKE pattern 'S' has no wildcard, so it selects accounts whose MAPID is S.
            _SalesAccountList = Con.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' AND MAPID LIKE 'S' ORDER BY ACNAME").ToList();
        }

        public static void RefreshPurchaseAccountList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshPurchaseAccountList(Con);
            }
        }

        public static void RefreshPurchaseAccountList(SqlConnection Con)
        {
            // The same as the sales filter, with MAPID matched against 'P'.
            _PurchaseAccountList = Con.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' AND MAPID LIKE 'P' ORDER BY ACNAME").ToList();
        }

        public static void RefreshCostCenter()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshCostCenter(Con);
            }
        }

        public static void RefreshCostCenter(SqlConnection Con)
        {
            // Catches and ignores any exception, so a failure leaves _CostcenterList as it was,
            // which is null before the first successful load. RefreshAll continues past a failure
            // here.
            try
            {
                _CostcenterList = Con.Query<TCostCenter>(@"SELECT CostCenterName,DIVISION,Parent FROM CostCenter ORDER BY CostCenterName").ToList();
            }
            catch (Exception)
            {
            }
        }

        public static void RefreshSupplierList()
        {
            using(SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshSupplierList(Con);
            }
        }

        public static void RefreshSupplierList(SqlConnection conn)
        {
                // Suppliers are TYPE 'A' accounts with PTYPE 'V' or 'CV'. Unlike CustomerList, no
                // ACID prefix is required.
                _SupplierList = conn.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST    WHERE TYPE='A' AND PTYPE IN ('V', 'CV') ORDER BY ACNAME").ToList();
        }

        public static void RefreshCashAndBankList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshCashAndBankList(Con);
            }
        }

        public static void RefreshCashAndBankList(SqlConnection conn)
        {
            // MAPID 'C' or 'B' gives, in one ACNAME-ordered list, the accounts that CashList and
            // BankList hold separately.
            _CashAndBankList = conn.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' AND MAPID IN ('C','B') ORDER BY ACNAME").ToList();
        }

        public static void RefreshCashList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshCashList(Con);
            }
        }

        public static void RefreshCashList(SqlConnection conn)
        {
            _CashList = conn.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' AND MAPID ='C' ORDER BY ACNAME").ToList();
        }

        public static void RefreshBankList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshBankList(Con);
            }
        }

        public static void RefreshBankList(SqlConnection conn)
        {
            _BankList = conn.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' AND MAPID ='B' ORDER BY ACNAME").ToList();
        }

        public static void RefreshSubledgerList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshSubledgerList(Con);
            }
        }

        public static void RefreshSubledgerList(SqlConnection conn)
        {
            // Maps every RMD_SUBLEDGER column onto TSubLedger by name.
            _SubledgerList = conn.Query<TSubLedger>("SELECT * FROM RMD_SUBLEDGER").ToList();
        }

        public static void RefreshPartyList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshPartyList(Con);
            }
        }

        public static void RefreshPartyList(SqlConnection conn)
        {
            // No ACID prefix is checked here, so party accounts can include customer-type accounts
            // that CustomerList leaves out.
            _PartyList = conn.Query<TAcList>(@"SELECT SERIAL,ACID,ACNAME,PARENT,TYPE,OPBAL,MAPID,IsBasicAc,ADDRESS,PHONE,FAX,EMAIL,VATNO,PType,CRLIMIT,CRPERIOD,SALEREF,ACCODE,LEVELS,FLGNEW,COMMON,PATH,INITIAL,EDATE,DISMODE,MCAT,HASSUBLEDGER,RATETYPE,INVCHECK,LEADTIME FROM RMD_ACLIST WHERE TYPE='A' AND PTYPE IN ('C','V','CV') ORDER BY ACNAME").ToList();
        }

        public static void RefreshSettlementModeList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshSettlementModeList(Con);
            }
        }

        public static void RefreshSettlementModeList(SqlConnection conn)
        {
            try
            {
                // If this fails, the message goes to VELLENOErrorHandler under the label
                // "RefreshSettlementModelList", without the exception object, and
                // _SettlementModeList keeps its previous value. RefreshAll continues past a
                // failure here.
                _SettlementModeList = conn.Query<TSettlementMode>("SELECT  * FROM SETTLEMENTMODE").ToList();
            }
            catch (Exception ex)
            {
                VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("RefreshSettlementModelList", ex.Message, null), null);
            }
        }

        public static void RefreshUserList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                RefreshUserList(Con);
            }
        }

        /// <summary>
        /// Has no overload that takes a connection and is not part of any batch refresh. The query
        /// runs inside the using block, and a failure is reported to VELLENOErrorHandler with the
        /// exception attached, leaving the list unchanged.
        /// </summary>
        public static void RefreshSalesManList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                try
                {
                    _SalesManList = Con.Query<SalesMan>("SELECT SALESMANID,NAME,ADDRESS,TELNO,MOBILE FROM SALESMAN").ToList();
                }
                catch (Exception ex)
                {
                    VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("RefreshSalesManList", ex.Message, ex), null);
                }
            }
        }

        public static void RefreshUserList(SqlConnection conn)
        {
            _userList = conn.Query<string>("select UNAME from userprofiles").ToList();
        }

        /// <summary>
        /// Loads the menu rights (TBLUSERRIGHTS rows) behind UserRights.
        /// </summary>
        public static void RefreshUserRights()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                _UserRights = Con.Query<MenuRight>("SELECT * FROM TBLUSERRIGHTS").ToList();
            }
        }

        /// <summary>
        /// Opens its own connection. No overload takes one, so RefreshAll and RefreshMasterList do
        /// not reload currency rates.
        /// </summary>
        public static void RefreshForexList()
        {
            using (SqlConnection Con = new SqlConnection(ConnectionDbInfo.ConnectionString))
            {
                _ForexList = Con.Query<TForex>("select Country,Symbol,CurRate,CDate from FOREX").ToList();
            }
        }

        /// <summary>
        /// Private and called only by the ScheduleList getter. The null-conditional ToList leaves
        /// the field null when GetScheduleList returns null, so the getter calls again on the next
        /// read.
        /// </summary>
        private static void RefreshSchedule()
        {
            _ScheduleList = new ScheduleDataAccess().GetScheduleList()?.ToList();
        }

        /// <summary>
        /// Passes a null sender because there is no instance, and the null check skips raising the
        /// event when there are no subscribers.
        /// </summary>
        private static void OnStaticPropertyChanged(string propertyName)
        {
            if (StaticPropertyChanged != null)
            {
                StaticPropertyChanged(null, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
