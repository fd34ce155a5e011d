/*
 * Keeps the application's menu tree as a hard-coded list and copies it into the MENU database
 * table. FormMenu is both the row shape that Dapper reads from and writes to MENU and the home of
 * two static lists, which the static constructor builds once. RefreshMenuTable loads every MENU
 * row and deletes the rows, and their user rights, whose names have left MenuList. It then updates
 * or inserts each list entry in MENUINDEX order through Update and Save, all on one connection and
 * one transaction. Save and Update run on the connection of the transaction they are given, so
 * they need a caller that already holds an open transaction.
 */
using BelneRa.Core;
using BelneRa.Models;
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using BelneRa.Helper;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// Each instance is one menu entry whose properties are named after the MENU columns, so Dapper
    /// can fill it from SELECT * and bind it as the parameter object of the INSERT and UPDATE.
    /// Every setter stores the value and then calls OnPropertyChanged, inherited through BaseModel,
    /// with the property's own name. No setter checks for equality, so assigning the same value
    /// again still raises a notification. The static lists are typed as IFormMenu, but
    /// RefreshMenuTable's loop declares its variable as FormMenu. That casts each MenuList entry,
    /// so every entry must be a FormMenu or derive from it, or the cast throws
    /// InvalidCastException.
    /// </summary>
    public class FormMenu : BaseModel, IFormMenu
    {
        string _DISPLAYNAME;
        /// <summary>
        /// No entry in either list sets DISPLAYNAME, and neither Save nor Update names it, so
        /// nothing in this class writes it to MENU. In this file it can only get a value when the
        /// SELECT * in RefreshMenuTable returns a column with the same name.
        /// </summary>
        public string DISPLAYNAME
        {
            get { return _DISPLAYNAME; }
            set
            {
                _DISPLAYNAME = value;
                // The field is assigned before the notification, so a handler that reads
                // DISPLAYNAME during the event sees the new value. Every setter below keeps the
                // same order.
                OnPropertyChanged("DISPLAYNAME");
            }
        }

        string _WINDOWTYPE;
        /// <summary>
        /// Written by both Save and Update. In MenuList only Change Division sets it, to "DIALOG",
        /// and every other entry leaves it unset. Because Update copies it on each refresh, a
        /// WINDOWTYPE typed straight into a MENU row is replaced by the value that the entry
        /// carries.
        /// </summary>
        public string WINDOWTYPE {
            get { return _WINDOWTYPE; }
            set
            {
                _WINDOWTYPE= value;
                OnPropertyChanged("WINDOWTYPE");
            }
        }
        string _REPORTNAME;
        /// <summary>
        /// Set on report entries and copied to MENU by Save and Update. It need not equal MENUNAME:
        /// Sales Position Report carries "Sales Position", and Sales Report -ItemWise Detail
        /// carries "SalesReport-ItemWise-Detail". Many report entries share the FORMPATH ending in
        /// ANNEX_7_Report. The three Tertiary Sales Report entries, for example, differ only in
        /// MENUNAME, REPORTNAME and MENUINDEX.
        /// </summary>
        public string REPORTNAME
        {
            get { return _REPORTNAME; }
            set
            {
                _REPORTNAME = value;
                OnPropertyChanged("REPORTNAME");
            }
        }

        string _MENUNAME;
        /// <summary>
        /// RefreshMenuTable compares names with the C# == operator, which is ordinal and
        /// case-sensitive, and the same comparison chooses between Update and Save. Worked case: a
        /// stored row named "sales bill" does not match the entry "Sales Bill". That row and its
        /// rights are deleted, and a fresh "Sales Bill" row is then inserted. The SQL statements
        /// that use this value compare it under the column's collation instead.
        /// </summary>
        public string MENUNAME
        {
            get { return _MENUNAME; }
            set
            {
                _MENUNAME = value;
                OnPropertyChanged("MENUNAME");
            }
        }

        string _PARENT;
        /// <summary>
        /// Holds the parent's MENUNAME as plain text. Nothing here checks that the named parent
        /// exists or that it comes earlier in the list. Total Purchase Report, for example, names
        /// Purchase Reports, which appears further down MenuList. Chains run up to four levels:
        /// Account Group Ledger sits under Groups Ledger, under Financial Reports, under Reports,
        /// whose PARENT is empty.
        /// </summary>
        public string PARENT
        {
            get { return _PARENT; }
            set
            {
                _PARENT = value;
                OnPropertyChanged("PARENT");
            }
        }

        string _IMAGEPATH;
        /// <summary>
        /// Part of both the INSERT and the UPDATE column lists, yet no entry in either list sets
        /// it. Each refresh therefore writes the entry's own IMAGEPATH over whatever the MENU row
        /// held.
        /// </summary>
        public string IMAGEPATH
        {
            get { return _IMAGEPATH; }
            set
            {
                _IMAGEPATH = value;
                OnPropertyChanged("IMAGEPATH");
            }
        }

        string _FORMPATH;
        /// <summary>
        /// A dotted type name such as POS.UserInterfaces.SalesInvoice. Headings like Main and
        /// Transaction carry an empty string, and some sub-headings leave it unset. One FORMPATH
        /// can back several entries. POS.UserInterfaces.IncomeVoucher serves Income Voucher,
        /// Expenses Voucher, Debit Note - Acount Base and Credit Note - Account Base, which then
        /// differ by DATACONTEXT. LocalPurchaseInvoice serves both Local and Import Purchase
        /// Invoice in the same way.
        /// </summary>
        public string FORMPATH
        {
            get { return _FORMPATH; }
            set
            {
                _FORMPATH = value;
                OnPropertyChanged("FORMPATH");
            }
        }

        string _SHORTCUTKEY;
        /// <summary>
        /// Values in MenuList are a single letter, a single space, an empty string, or unset.
        /// Letters repeat: C is on both Company Information and Configuration, and J is on both
        /// Journal Entries and Voucher Entries. Nothing in this class requires shortcut keys to be
        /// unique.
        /// </summary>
        public string SHORTCUTKEY
        {
            get { return _SHORTCUTKEY; }
            set
            {
                _SHORTCUTKEY = value;
                OnPropertyChanged("SHORTCUTKEY");
            }
        }


        string _DATACONTEXT;
        /// <summary>
        /// A dotted view-model type name such as POS.ViewModel.SalesInvoiceViewModel, or unset.
        /// Paired with FORMPATH, it lets one screen back several entries. Branch Transfer Out and
        /// Branch Transfer In both use POS.UserInterfaces.BranchTransfer, with
        /// BranchTransferOutViewModel and BranchTransfersViewModel respectively.
        /// </summary>
        public string DATACONTEXT
        {
            get { return _DATACONTEXT; }
            set
            {
                _DATACONTEXT = value;
                OnPropertyChanged("DATACONTEXT");
            }
        }

        byte _DATACONTEXT_VTYPE;
        /// <summary>
        /// A byte taken from a VPayment value by an explicit cast in MenuList, for example
        /// (byte)VPayment.Sales on Sales Bill. Save and Update store it in its own column. Import
        /// Purchase Invoice and Additional Cost Entry Voucher set DATACONTEXT but leave this
        /// property unset.
        /// </summary>
        public byte DATACONTEXT_VTYPE
        {
            get { return _DATACONTEXT_VTYPE; }
            set
            {
                _DATACONTEXT_VTYPE = value;
                OnPropertyChanged("DATACONTEXT_VTYPE");
            }
        }

        byte _NEW;
        /// <summary>
        /// Headings such as Main, Transaction and Configuration set NEW, EDIT, DELETE, PRINT and
        /// EXPORT all to 0. Most ordinary screens set NEW, EDIT and DELETE to 1. Change Division
        /// and Member Scheme Mapping set only NEW to 1. Entries below the Reports heading, apart
        /// from Bill Preview, set none of these flags.
        /// </summary>
        public byte NEW
        {
            get { return _NEW; }
            set
            {
                _NEW = value;
                OnPropertyChanged("NEW");
            }
        }

        byte _EDIT;
        /// <summary>
        /// Company Information sets EDIT to 1 while its NEW and DELETE are 0, so the flags are set
        /// independently and not as a group.
        /// </summary>
        public byte EDIT
        {
            get { return _EDIT; }
            set
            {
                _EDIT = value;
                OnPropertyChanged("EDIT");
            }
        }

        byte _DELETE;
        public byte DELETE
        {
            get { return _DELETE; }
            set
            {
                _DELETE = value;
                OnPropertyChanged("DELETE");
            }
        }

        byte _PRINT;
        /// <summary>
        /// Journal Entries and Voucher Entries are headings that set PRINT to 1 while their other
        /// flags stay 0. Among screens, Sales Bill, Journal Entry and Stock Adjustment set PRINT to
        /// 1, while Stock Issue and both Branch Transfer entries set it to 0.
        /// </summary>
        public byte PRINT
        {
            get { return _PRINT; }
            set
            {
                _PRINT = value;
                OnPropertyChanged("PRINT");
            }
        }

        byte _EXPORT;
        /// <summary>
        /// Every entry in both lists that sets EXPORT sets it to 0.
        /// </summary>
        public byte EXPORT
        {
            get { return _EXPORT; }
            set
            {
                _EXPORT = value;
                OnPropertyChanged("EXPORT");
            }
        }

        byte _POST;
        /// <summary>
        /// Only entries under the Transaction heading or its sub-headings set POST or HOLD. Journal
        /// Entries sets both to 0, and the screens that set them use 1.
        /// </summary>
        public byte POST
        {
            get { return _POST; }
            set
            {
                _POST = value;
                OnPropertyChanged("POST");
            }
        }

        byte _HOLD;
        /// <summary>
        /// Every entry that sets POST or HOLD sets both, always to the same value.
        /// </summary>
        public byte HOLD
        {
            get { return _HOLD; }
            set
            {
                _HOLD = value;
                OnPropertyChanged("HOLD");
            }
        }

        int _MENUGROUP;
        /// <summary>
        /// MenuList sets this on each entry; it is not derived from PARENT or MENUINDEX. The
        /// headings use Main 1, Transaction 2, Configuration 3, Reports 4 and Utilities 5, so the
        /// group need not match the first part of MENUINDEX: Reports has index 2 and Utilities
        /// index 4. Recipe Setting under Utilities and Bill Preview under Reports both carry group
        /// 3.
        /// </summary>
        public int MENUGROUP
        {
            get { return _MENUGROUP; }
            set
            {
                _MENUGROUP = value;
                OnPropertyChanged("MENUGROUP");
            }
        }

        /// <summary>
        /// The MENUINDEX property is stored in the _MID field, and change notification is raised
        /// under the name "MENUINDEX".
        /// </summary>
        string _MID;
        /// <summary>
        /// A dotted string, not a number. Dapper fills it from the MENUINDEX column through this
        /// property. RefreshMenuTable orders entries with OrderBy on this string, which compares
        /// text, so "3.10" comes before "3.5" and "4.02" before "4.02 A". Several entries share a
        /// value: "3.8" is on Location Entry, Location - Item Mapping and EBO Margin Setup. OrderBy
        /// is stable, so tied entries keep their MenuList order.
        /// </summary>
        public string MENUINDEX
        {
            get { return _MID; }
            set
            {
                _MID = value;
                OnPropertyChanged("MENUINDEX");
            }
        }


        /// <summary>
        /// A public static field, so any code can replace the list or add to it, and
        /// RefreshMenuTable reads whatever it holds at the moment of the call. Nothing here locks
        /// it. Changing the list while a refresh is running LINQ over it can make that enumeration
        /// throw InvalidOperationException.
        /// </summary>
        public static List<IFormMenu> MenuList;
        /// <summary>
        /// RefreshMenuTable never reads this list, so its entries reach MENU only through their
        /// copies in MenuList.
        /// </summary>
        public static List<IFormMenu> OfflineSalesFormList;

        /// <summary>
        /// Runs once, before the first use of any static member, so MenuList and
        /// OfflineSalesFormList are filled before RefreshMenuTable or any caller reads them.
        /// </summary>
        static FormMenu()
        {
            // If InitializeMenuList throws, the runtime wraps the error in a
            // TypeInitializationException. Every later use of FormMenu's static members in the
            // same application domain then throws again, without a retry.
            InitializeMenuList();
        }

        /// <summary>
        /// MENUNAME is the key that the database sync matches on. Renaming an entry here deletes
        /// the old MENU row and its user rights on the next refresh, then inserts a new row. PARENT
        /// refers to another entry by its MENUNAME, and an empty PARENT marks a top-level menu.
        /// NEW, EDIT, DELETE, PRINT, EXPORT, POST and HOLD use 1 for allowed and 0 for not allowed.
        /// </summary>
        static void InitializeMenuList()
        {
            // These are the screens offered for offline sales. The entries repeat the matching
            // MenuList entries, with the same names, paths and indexes, so a change to one of
            // those screens has to be made in both lists.
            OfflineSalesFormList = new List<IFormMenu>
            {
                //Credit Note Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Credit Note", SHORTCUTKEY="P", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =2,MENUINDEX="1.05"},
                new TFormMenu { PARENT = "Credit Note", MENUNAME = "Credit Note - Account Base", FORMPATH = "POS.UserInterfaces.IncomeVoucher", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.CreditNoteAccountBaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.CreditNoteAccountBase,MENUGROUP =2,MENUINDEX="1.05.0"},
                new TFormMenu { PARENT = "Credit Note", MENUNAME = "Credit Note - Item Base", FORMPATH = "POS.UserInterfaces.CreditNote_ItemBase", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.CreditNoteItemBaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.CreditNoteAccountBase,MENUGROUP =2,MENUINDEX="1.05.1"},
                //Credit Note End

                //Sales Entry Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Sales Bill", FORMPATH = "POS.UserInterfaces.SalesInvoice", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0, POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.11",DATACONTEXT="POS.ViewModel.SalesInvoiceViewModel",DATACONTEXT_VTYPE=(byte)VPayment.Sales},
                //Sales Entry End
            };
            // This is the full menu tree that RefreshMenuTable writes to the MENU table. The MENU
            // table holds exactly the MENUNAMEs listed here after each refresh.
            MenuList = new List<IFormMenu>
            {
                //==========Main Start==========
                new TFormMenu { PARENT = "", MENUNAME = "Main", FORMPATH = "", SHORTCUTKEY="M", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP=1,MENUINDEX="0"},
                new TFormMenu { PARENT = "Main", MENUNAME = "Company Information", FORMPATH = "POS.UserInterfaces.CompanyInfo", SHORTCUTKEY="C", NEW=0, EDIT=1, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =1,MENUINDEX="0.0"},
                new TFormMenu { PARENT = "Main", MENUNAME = "User Manager", FORMPATH = "POS.UserInterfaces.UserSetting", SHORTCUTKEY="U", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =1,MENUINDEX="0.1" },
                //==========Main End============


                //==========Transaction Start==========
                new TFormMenu { PARENT = "", MENUNAME = "Transaction", FORMPATH = "", SHORTCUTKEY="T", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =2,MENUINDEX="1"},

                //Journal Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Journal Entries", SHORTCUTKEY="J", NEW=0, EDIT=0, DELETE=0, PRINT=1, EXPORT=0,POST=0,HOLD=0,MENUGROUP =2,MENUINDEX="1.00"},
                new TFormMenu { PARENT = "Journal Entries", MENUNAME = "Journal Entry", FORMPATH = "POS.UserInterfaces.JournalEntries", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.00.0"},
                //Journal End

                //Voucher Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Voucher Entries", SHORTCUTKEY="J", NEW=0, EDIT=0, DELETE=0, PRINT=1, EXPORT=0,MENUGROUP =2,MENUINDEX="1.01"},
                new TFormMenu { PARENT = "Voucher Entries", MENUNAME = "Income Voucher", FORMPATH = "POS.UserInterfaces.IncomeVoucher", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.IncomeVoucherViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.IncomeVoucher,MENUGROUP =2,MENUINDEX="1.01.0"},
                new TFormMenu { PARENT = "Voucher Entries", MENUNAME = "Expenses Voucher", FORMPATH = "POS.UserInterfaces.IncomeVoucher", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.ExpensesVoucherViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.ExpensesVoucher,MENUGROUP =2,MENUINDEX="1.01.1"},
                //Voucher End


                //Purchase Invoice Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Purchase Invoice", SHORTCUTKEY="P", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =2,MENUINDEX="1.02"},
                new TFormMenu { PARENT = "Purchase Invoice", MENUNAME = "Local Purchase Invoice", FORMPATH = "POS.UserInterfaces.LocalPurchaseInvoice", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.LocalPurchaseInvoiceViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1, DATACONTEXT_VTYPE=(byte)VPayment.LocalPurchaseInvoice,MENUGROUP =2,MENUINDEX="1.02.0"},
                new TFormMenu { PARENT = "Purchase Invoice", MENUNAME = "Import Purchase Invoice", FORMPATH = "POS.UserInterfaces.LocalPurchaseInvoice", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.ImportPurchaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.02.1"},
                new TFormMenu { PARENT = "Purchase Invoice", MENUNAME = "Additional Cost Entry Voucher", FORMPATH = "POS.UserInterfaces.AdditionalCostEntry", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.AdditionalCostViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =2,POST=1,HOLD=1,MENUINDEX="1.02.2"},
                //Purchase Invoice End


                //Debit Note Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Debit Note", SHORTCUTKEY="P", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =2,MENUINDEX="1.04"},
                new TFormMenu { PARENT = "Debit Note", MENUNAME = "Debit Note - Acount Base", FORMPATH = "POS.UserInterfaces.IncomeVoucher", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.DebitNoteAccountBaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.DebitNoteAccountBase,MENUGROUP =2,MENUINDEX="1.04.0"},
                new TFormMenu { PARENT = "Debit Note", MENUNAME = "Debit Note - Item Base", FORMPATH = "POS.UserInterfaces.DebitNote_ItemBase", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.DebitNoteItemBaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.DebitNoteAccountBase,MENUGROUP =2,MENUINDEX="1.04.1"},
                //Debit Note End


                //Credit Note Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Credit Note", SHORTCUTKEY="P", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =2,MENUINDEX="1.05"},
                new TFormMenu { PARENT = "Credit Note", MENUNAME = "Credit Note - Account Base", FORMPATH = "POS.UserInterfaces.IncomeVoucher", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.CreditNoteAccountBaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.CreditNoteAccountBase,MENUGROUP =2,MENUINDEX="1.05.0"},
                new TFormMenu { PARENT = "Credit Note", MENUNAME = "Credit Note - Item Base", FORMPATH = "POS.UserInterfaces.CreditNote_ItemBase", SHORTCUTKEY=" ",DATACONTEXT = "POS.ViewModel.CreditNoteItemBaseViewModel", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.CreditNoteAccountBase,MENUGROUP =2,MENUINDEX="1.05.1"},
                //Credit Note End


                //Purchase Order Entry Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Purchase Order Entry", FORMPATH = "POS.UserInterfaces.PurchaseOrderEntry", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.06"},
                //Purchase Order Entry End

                //Sales Orders Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Sales Order Entry", FORMPATH = "POS.UserInterfaces.SalesOrderEntry", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0, POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.07"},
                //Sales Orders End


                //Stock Adjustment Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Stock Adjustment", FORMPATH = "POS.UserInterfaces.StockAdjustment", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0, POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.08"},
                //Stock Adjustment End

                //Stock Settlement Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Stock Settlement", FORMPATH = "POS.UserInterfaces.StockSettlementEntry", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0, POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.09"},
                //Stock Settlement End

                //Stock Issue Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Stock Issue", FORMPATH = "POS.UserInterfaces.StockIssue", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.10"},
                //Stock Issue End

                //Sales Entry Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Sales Bill", FORMPATH = "POS.UserInterfaces.SalesInvoice", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0, POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.11",DATACONTEXT="POS.ViewModel.SalesInvoiceViewModel",DATACONTEXT_VTYPE=(byte)VPayment.Sales},
                //Sales Entry End

                //Voucher Post Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Voucher Posting", FORMPATH = "", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, MENUGROUP =2,MENUINDEX="1.15"},
                //Voucher Post End

                new TFormMenu { PARENT = "Transaction", MENUNAME = "Purchase Order Approval", FORMPATH = "", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, MENUGROUP =2,MENUINDEX="1.17"},

                new TFormMenu { PARENT = "Transaction", MENUNAME = "Branch Transfer Approval", FORMPATH = "", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0, MENUGROUP =2,MENUINDEX="1.18"},
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Branch Transfer Out", FORMPATH = "POS.UserInterfaces.BranchTransfer", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.BranchTransferOut,MENUGROUP =2,MENUINDEX="1.19",DATACONTEXT="POS.ViewModel.BranchTransferOutViewModel"},
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Branch Transfer In", FORMPATH = "POS.UserInterfaces.BranchTransfer", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.BranchTransferIn,MENUGROUP =2,MENUINDEX="1.20",DATACONTEXT="POS.ViewModel.BranchTransfersViewModel"},

                //Delivery Challan Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Delivery", FORMPATH = "POS.UserInterfaces.DeliveryIn", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.DeliveryOut,MENUGROUP =2,MENUINDEX="1.21",DATACONTEXT="POS.ViewModel.DeliveryOutViewModel"},
                //Delivery Challan End

                //Delivery Return Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "DeliveryReturn", FORMPATH = "POS.UserInterfaces.DeliveryIn", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.DeliveryReturn,MENUGROUP =2,MENUINDEX="1.22",DATACONTEXT="POS.ViewModel.DeliveryReturnViewModel"},
                //Delivery Return End

                //Goods Received Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Goods Received", FORMPATH = "POS.UserInterfaces.DeliveryIn", SHORTCUTKEY =" ", NEW=1, EDIT=1, DELETE=1, PRINT=1, EXPORT=0,POST=1,HOLD=1,DATACONTEXT_VTYPE=(byte)VPayment.DeliveryIn,MENUGROUP =2,MENUINDEX="1.23",DATACONTEXT="POS.ViewModel.DeliveryInViewModel"},
                //Goods Received End

                //Requisition Entry Start
                new TFormMenu { PARENT = "Transaction", MENUNAME = "Requisition Entry", FORMPATH = "POS.UserInterfaces.RequisitionEntry", SHORTCUTKEY="", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,POST=1,HOLD=1,MENUGROUP =2,MENUINDEX="1.24"},
                //Requisition Entry End

                

                //==========Transaction End============

                //==========Configuration Start==========
                new TFormMenu { PARENT = "", MENUNAME = "Configuration", FORMPATH = "", SHORTCUTKEY="C", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3"},

                //DIVISION SELECTION
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Change Division", FORMPATH = "POS.UserInterfaces.DivisionSelection", SHORTCUTKEY="D", NEW=1, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.00",WINDOWTYPE="DIALOG"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Ledger Accounts", FORMPATH = "POS.UserInterfaces.LedgerAccount", SHORTCUTKEY="L", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.01"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Party Accounts", FORMPATH = "POS.UserInterfaces.PartyMaster", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.02"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Account Opening B/L", FORMPATH = "POS.UserInterfaces.AccountOpentingBL", SHORTCUTKEY="L", DATACONTEXT= "POS.ViewModel.AccountOpeningBLViewModel",DATACONTEXT_VTYPE=(byte)VPayment.AccountInput1,NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.03"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Sub Ledger Accounts", FORMPATH = "POS.UserInterfaces.SubLedger", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.04"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Sub Ledger Opening B/L", FORMPATH = "POS.UserInterfaces.SubLedgerOpeningBL", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.05"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Product Master", FORMPATH = "POS.UserInterfaces.Product_Master.ProductMaster", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.06"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Opening Stock B/L", FORMPATH = "POS.UserInterfaces.OpeningStockBL", SHORTCUTKEY="L", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,DATACONTEXT= "POS.ViewModel.OpeningStockBLViewModel",DATACONTEXT_VTYPE=(byte)VPayment.StockInput1,MENUGROUP =3,MENUINDEX="3.07"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Warehouse Setting", FORMPATH = "POS.UserInterfaces.Warehouses", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.08"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Sales Terminal Setting", FORMPATH = "POS.UserInterfaces.SalesTerminal", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.09"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Item Category Setting", FORMPATH = "POS.UserInterfaces.ItemCategorySetting", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.10"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Item Category Mapping", FORMPATH = "POS.UserInterfaces.ItemCategoryMapping", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.11"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Item Category Mapping 1", FORMPATH = "POS.UserInterfaces.ItemCategoryMapping1", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.12"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Discount Setting", FORMPATH = "POS.UserInterfaces.DiscountSetting", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.13"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Discount Setting With Amount", FORMPATH = "POS.UserInterfaces.DiscountSettingWithAmount", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.14"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Membership Master", FORMPATH = "POS.UserInterfaces.MemberShipMaster", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.15"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Tax & Charges Setting", FORMPATH = "POS.UserInterfaces.TaxAndChargesSetting", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.16"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Account Setting", FORMPATH = "POS.UserInterfaces.AccountSetting", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.17"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Rate Setting", FORMPATH = "POS.UserInterfaces.RateSetting", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.18"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Matrix Setting", FORMPATH = "POS.UserInterfaces.MatrixSetting", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.19"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Item Division Mapping", FORMPATH = "POS.UserInterfaces.ItemMultiDivisionMapping", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.22"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Division", FORMPATH = "POS.UserInterfaces.Configuration.ucDivisionSetting", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.24"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Encrypt file", FORMPATH = "POS.EncryptionDecryption.EncryptionDecryption", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.5"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Design BillFormat", FORMPATH = "POS.PrintFormatInterface.PrintFormatInterface", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.7"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Barcode Mapping", FORMPATH = "POS.UserInterfaces.Configuration.BarcodeMapping", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.6"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Location Entry", FORMPATH = "POS.UserInterfaces.Configuration.Location", SHORTCUTKEY="", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.8"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Location - Item Mapping", FORMPATH = "POS.UserInterfaces.Location_ItemStockMapping", SHORTCUTKEY="", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.8"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "Promotion", FORMPATH = "", SHORTCUTKEY="P", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23"},
                new TFormMenu { PARENT = "Promotion", MENUNAME = "Schedule", FORMPATH = "POS.UserInterfaces.Configuration.ucSchedule", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23.1"},
                new TFormMenu { PARENT = "Promotion", MENUNAME = "Sale Discount", FORMPATH = "POS.UserInterfaces.Configuration.SchemeDiscountXaml", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23.2"},
                new TFormMenu { PARENT = "Promotion", MENUNAME = "Scheme", FORMPATH = "POS.UserInterfaces.Configuration.SchemeXaml", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23.3"},
                new TFormMenu { PARENT = "Promotion", MENUNAME = "Loyalty Discount", FORMPATH = "POS.UserInterfaces.Configuration.SchemeMember", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23.4"},
                new TFormMenu { PARENT = "Promotion", MENUNAME = "Total Slab Scheme", FORMPATH = "POS.UserInterfaces.Configuration.SchemeByTotalAmount", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23.5"},
                new TFormMenu { PARENT = "Promotion", MENUNAME = "Scheme Priority", FORMPATH = "POS.UserInterfaces.Configuration.SchemePriority", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.23.6"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "CustomerEntry", FORMPATH = "POS.UserInterfaces.Configuration.CustomerEntry", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.25"},
                new TFormMenu { PARENT = "Configuration", MENUNAME = "EBO Margin Setup", FORMPATH = "POS.UserInterfaces.Configuration.EBOMarginSetup", SHORTCUTKEY=" ", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.8"},
                //==========Configuration End============

                //==========Utilities Start==========
                new TFormMenu { PARENT = "", MENUNAME = "Utilities", FORMPATH = "", SHORTCUTKEY="U", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Sales Man Setup", FORMPATH = "POS.UserInterfaces.SalesmanSetup", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.00"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Recipe Setting", FORMPATH = "POS.UserInterfaces.ReceipeSetting", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="4.01"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Manual Stock Entry", FORMPATH = "POS.UserInterfaces.ManualStockEntry", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.02"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Member Scheme Mapping", FORMPATH = "POS.UserInterfaces.Utilities.MemberSchemeMapping", SHORTCUTKEY="S", NEW=1, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.02 A"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Barcode Printing", FORMPATH = "POS.UserInterfaces.BarcodePrinting", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.03"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Stickers Design", FORMPATH = "POS.UserInterfaces.LayoutDesignForPrint", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.04"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Database Backup", FORMPATH = "POS.Utilities.DataUtility.wDataBackup", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.04"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Database Restore", FORMPATH = "POS.Utilities.DataUtility.wDataRestore", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.04"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Data Import/Export", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05"},
                new TFormMenu { PARENT = "Utilities", MENUNAME = "Item Search", FORMPATH = "POS.UserInterfaces.Utilities.ItemSearch", SHORTCUTKEY="Q", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.06"},
                new TFormMenu { PARENT = "Data Import/Export", MENUNAME = "ItemList Export", FORMPATH = "POS.UserInterfaces.ItemListExport", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05.1"},
                new TFormMenu { PARENT = "Data Import/Export", MENUNAME = "Barcode Export", FORMPATH = "POS.UserInterfaces.ItemListExport", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05.2"},
                new TFormMenu { PARENT = "Data Import/Export", MENUNAME = "ItemList Import", FORMPATH = "POS.UserInterfaces.ItemListImport", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05.3"},
                new TFormMenu { PARENT = "Data Import/Export", MENUNAME = "Barcode Import", FORMPATH = "POS.UserInterfaces.ItemListImport", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05.4"},
                new TFormMenu { PARENT = "Data Import/Export", MENUNAME = "Sales Record Import", FORMPATH = "POS.UserInterfaces.ItemListImport", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05.5"},
                new TFormMenu { PARENT = "Data Import/Export", MENUNAME = "Sales Record Export", FORMPATH = "POS.UserInterfaces.SalesRecordExport", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =5,MENUINDEX="4.05.6"},

                //==========Utilities End============

                //==========Reports Start==========
                new TFormMenu { MENUNAME = "Reports", PARENT = "", FORMPATH = "", SHORTCUTKEY="R", NEW=0, EDIT=0, DELETE=0, PRINT=0, EXPORT=0,MENUGROUP =4,MENUINDEX="2"},
                new TFormMenu { MENUNAME = "Financial Reports", PARENT = "Reports",MENUINDEX="2.00"},

                new TFormMenu { MENUNAME = "Groups Ledger", PARENT = "Financial Reports",MENUINDEX="2.00.00"},
                new TFormMenu { MENUNAME = "Account Group Ledger", PARENT = "Groups Ledger", FORMPATH = "POS.ReportMaster.Account_Group_Ledger", REPORTNAME="Account Group Ledger",MENUINDEX="2.00.000.0"},
                new TFormMenu { MENUNAME = "Party Group Ledger", PARENT = "Groups Ledger", FORMPATH = "POS.ReportMaster.Account_Group_Ledger", REPORTNAME="Party Group Ledger",MENUINDEX="2.00.00.1"},
                new TFormMenu { MENUNAME = "Account Ledger", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Party_Ledger", REPORTNAME="Account Ledger",MENUINDEX="2.00.01"},
                new TFormMenu { MENUNAME = "Party Ledger", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Party_Ledger", REPORTNAME="Party Ledger",MENUINDEX="2.00.02"},
                new TFormMenu { MENUNAME = "Debtors Report", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Debtors_Report", REPORTNAME="Debtors Report",MENUINDEX="2.00.03"},
                new TFormMenu { MENUNAME = "Creditors Report", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Creditors_Report", REPORTNAME="Creditors Report",MENUINDEX="2.00.04"},
                new TFormMenu { MENUNAME = "Book Reports", PARENT = "Financial Reports",MENUINDEX="2.00.05"},
                new TFormMenu { MENUNAME = "Cash Book Report", PARENT = "Book Reports", FORMPATH = "POS.ReportMaster.Cash_Book_Report", REPORTNAME="Cash Book Report",MENUINDEX="2.00.05.00"},
                new TFormMenu { MENUNAME = "Journal Book", PARENT = "Book Reports", FORMPATH = "POS.ReportMaster.Journal_Book", REPORTNAME="Journal Book",MENUINDEX="2.00.05.01"},
                new TFormMenu { MENUNAME = "Voucher Book", PARENT = "Book Reports", FORMPATH = "POS.ReportMaster.Voucher_Book", REPORTNAME="Voucher Book",MENUINDEX="2.00.05.02"},
                new TFormMenu { MENUNAME = "Sales Book Report", PARENT = "Book Reports", FORMPATH = "POS.ReportMaster.ucSalesBookReport", REPORTNAME= "Sales Book Report",MENUINDEX="2.00.05.03"},
                new TFormMenu { MENUNAME = "Purchase Book Report", PARENT = "Book Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.PurchaseBookReport", REPORTNAME= "Purchase Book Report",MENUINDEX="2.00.05.04"},
                new TFormMenu { MENUNAME = "Purchase Return Book Report", PARENT = "Book Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.PurchaseReturnBookReport", REPORTNAME= "Purchase Return Book Report",MENUINDEX="2.00.05.05"},
                new TFormMenu { MENUNAME = "Debit Note Book Report", PARENT = "Book Reports", FORMPATH = "POS.ReportMaster.Debit_Note_Book", REPORTNAME="Debit Note Book Report",MENUINDEX="2.00.05.06"},
                new TFormMenu { MENUNAME = "Opening Balance Entry Report", PARENT = "Book Reports", FORMPATH = "POS.ReportMaster.Opening_Balance_Entry_Report", REPORTNAME="Opening Balance Entry Report",MENUINDEX="2.00.05.8"},
                new TFormMenu { MENUNAME = "Trial Balance", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Closing_Trial_Balance", REPORTNAME="Trial Balance",MENUINDEX="2.00.06"},
                new TFormMenu { MENUNAME = "Balance Sheet", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Balance_Sheet", REPORTNAME="Balance Sheet",MENUINDEX="2.00.07"},
                new TFormMenu { MENUNAME = "Profit & Loss Report", PARENT = "Financial Reports", FORMPATH = "POS.ReportMaster.Profit_Loss_Report", REPORTNAME="Profit & Loss Report",MENUINDEX="2.00.08"},
                new TFormMenu { MENUNAME = "Total Purchase Report", PARENT= "Purchase Reports",  FORMPATH = "Total Purchase Report",MENUINDEX="5"},
                new TFormMenu { MENUNAME = "Top N Sales Analysis Report", REPORTNAME="Top N Sales Analysis Report", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Top_N_Sales_Analysis_Report",MENUINDEX="8"},
                new TFormMenu { MENUNAME = "Inventory Reports", PARENT = "Reports",MENUINDEX="2.01"},
                new TFormMenu { MENUNAME = "Stock Position", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Stock_Position", REPORTNAME="Stock Position",MENUINDEX="2.01.00"},
                new TFormMenu { MENUNAME = "Stock Ledger", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Stock_Ledger", REPORTNAME="Stock Ledger",MENUINDEX="2.01.01"},
                new TFormMenu { MENUNAME = "Stock Valuation Report", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Stock_Valuation_Report", REPORTNAME="Stock Valuation Report",MENUINDEX="2.01.02"},
                new TFormMenu { MENUNAME = "Opening Stock Position", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Opening_Stock_Position", REPORTNAME="Opening Stock Position",MENUINDEX="2.01.04"},
                new TFormMenu { MENUNAME = "Min Stock Position", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Min_Stock_Position", REPORTNAME="Min Stock Position",MENUINDEX="2.01.07"},
                new TFormMenu { MENUNAME = "Max Stock Position", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Max_Stock_Position", REPORTNAME="Max Stock Position",MENUINDEX="2.01.08"},
                new TFormMenu { MENUNAME = "Re-Order Level Stock Position", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Re_Order_Level_Stock_Position", REPORTNAME="Re-Order Level Stock Position",MENUINDEX="2.01.09"},
                new TFormMenu { MENUNAME = "Stock Ageing Report", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Stock_Ageing_Report", REPORTNAME="Stock Ageing Report",MENUINDEX="2.01.10"},
                new TFormMenu { MENUNAME = "Stock ABC Analysis Report", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Stock_ABC_Analysis_Report", REPORTNAME="Stock ABC Analysis Report",MENUINDEX="2.01.11"},
                new TFormMenu { MENUNAME = "Branch Transfer Report", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Branch_Transfer_Report", REPORTNAME="Branch Transfer Report",MENUINDEX="2.01.13"},
                new TFormMenu { MENUNAME = "Stock Adjustment Report", PARENT = "Inventory Reports",MENUINDEX="2.01.15"},
                new TFormMenu { MENUNAME = "Stock Variance Report", PARENT = "Stock Adjustment Report", FORMPATH = "POS.ReportMaster.StockVarianceManualReport", REPORTNAME="Stock Variance Report",MENUINDEX="2.01.15.1"},
                new TFormMenu { MENUNAME = "Stock Issue Register", PARENT = "Inventory Reports", FORMPATH = "POS.ReportMaster.Stock_Issue_Register", REPORTNAME="Stock Issue Register",MENUINDEX="2.01.17"},
                new TFormMenu { MENUNAME = "Purchase Reports", PARENT = "Reports",MENUINDEX="2.02"},
                new TFormMenu { MENUNAME = "Purchase Register Report", PARENT = "Purchase Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Purchase Register Report",MENUINDEX="2.02.0"},
                new TFormMenu { MENUNAME = "Debit Note Register Report", PARENT = "Purchase Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Debit Note Register Report",MENUINDEX="2.02.01"},
                new TFormMenu { MENUNAME = "Purchase Report-Item Wise", PARENT = "Purchase Reports", FORMPATH = "POS.ReportMaster.Purchase_Report_Item_Wise",REPORTNAME="Purchase Report-Item Wise",MENUINDEX="2.02.1"},
                new TFormMenu { MENUNAME = "Purchase Report-Item Wise Detail", PARENT = "Purchase Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.PurchaseReport_ItemWise_DetailReport", REPORTNAME="Purchase Report-Item Wise Detail",MENUINDEX="2.02.2"},
                new TFormMenu { MENUNAME = "Top N Purchase Report", PARENT = "Purchase Reports", FORMPATH = "POS.ReportMaster.Top_N_Purchase_Report",REPORTNAME="Top N Purchase Report",MENUINDEX="2.02.2"},
                new TFormMenu { MENUNAME = "Purchase Return Register Report", PARENT = "Purchase Reports", FORMPATH = "POS.ReportMaster.Purchase_Return_Register_Report",REPORTNAME="Purchase Return Register Report",MENUINDEX="2.02.7"},

                new TFormMenu { MENUNAME = "Sales Reports", PARENT = "Reports",MENUINDEX="2.03"},
                new TFormMenu { MENUNAME = "Sales Collection Report", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Sales_Collection_Report", REPORTNAME="Sales Collection Report",MENUINDEX="2.03.00"},
                new TFormMenu { MENUNAME = "Sales Position Report", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.SalesPosition", REPORTNAME="Sales Position",MENUINDEX="2.03.01"},
                new TFormMenu { MENUNAME = "Sales Report-Item Wise", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Sales_Report_Item_Wise",REPORTNAME="Sales Report-Item Wise",MENUINDEX="2.03.02"},
                new TFormMenu { MENUNAME = "Sales Report -ItemWise Detail", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.SalesReportItemWiseDetail", REPORTNAME="SalesReport-ItemWise-Detail",MENUINDEX="2.03.03"},
                new TFormMenu { MENUNAME = "Sales Report-Bill Wise", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Sales_Report_Bill_Wise",REPORTNAME="Sales Report-Bill Wise",MENUINDEX="2.03.04"},
                new TFormMenu { MENUNAME = "Sales Report-Aggregated", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Sales_Report_Aggregated", REPORTNAME="Sales Report-Aggregated",MENUINDEX="2.03.05"},
                new TFormMenu { MENUNAME = "Sales Report-Party Wise", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Sales_Report_PartyWise", REPORTNAME= "Sales Report-Party Wise",MENUINDEX="2.03.06"},
                new TFormMenu { MENUNAME = "Profitability Sales Analysis Report", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Profitability_Sales_Analysis_Report", REPORTNAME="Profitability Sales Analysis Report",MENUINDEX="2.03.07"},
                new TFormMenu { MENUNAME = "Shift Close Report", PARENT = "Sales Reports", FORMPATH = "POS.ReportMaster.Shift_Close_Report", REPORTNAME="Shift Close Report",MENUINDEX="2.03.08"},
                new TFormMenu { MENUNAME = "Abb Sales Register", PARENT = "Sales Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ABBSALESREGISTER", REPORTNAME="Abb Sales Register",MENUINDEX="2.03.09"},
                new TFormMenu { MENUNAME = "SPA DSR", PARENT = "Sales Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="SPA DSR",MENUINDEX="2.03.09"},
                new TFormMenu { MENUNAME = "Delivery Register Report", PARENT = "Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.DeliveryRegisterReport", REPORTNAME="Delivery Register Report",MENUINDEX="4.05"},
                new TFormMenu { MENUNAME = "MIS Reports", PARENT = "Reports",MENUINDEX="2.04"},
                new TFormMenu { MENUNAME = "Day Report", PARENT = "MIS Reports", FORMPATH = "POS.ReportMaster.Day_Report", REPORTNAME="Day Report",MENUINDEX="2.04.00"},
                new TFormMenu { MENUNAME = "Daily Trial Report", PARENT = "MIS Reports", FORMPATH = "POS.ReportMaster.DailyTrialReport", REPORTNAME="Daily Trial Report",MENUINDEX="2.04.01"},
                new TFormMenu { MENUNAME = "Periodic Party Ledger Summary Report", PARENT = "MIS Reports", FORMPATH = "POS.ReportMaster.Periodic_Party_Ledger_Summary_Report", REPORTNAME= "Periodic Party Ledger Summary Report",MENUINDEX="2.04.02"},
                new TFormMenu { MENUNAME = "Membership Sales Analysis", PARENT = "MIS Reports",MENUINDEX="2.04.03"},
                new TFormMenu { MENUNAME = "DSR Report", PARENT = "MIS Reports", FORMPATH = "POS.ReportMaster.DSR", REPORTNAME="DSR Report",MENUINDEX="2.04.04"},
                new TFormMenu { MENUNAME = "Top N Membership Sales", PARENT = "Membership Sales Analysis", FORMPATH = "POS.ReportMaster.Top_N_Membership_Sales", REPORTNAME="Top N Membership Sales",MENUINDEX="2.04.03.0"},
                new TFormMenu { MENUNAME = "Membership Sales-Summary Report", PARENT = "Membership Sales Analysis", FORMPATH = "POS.ReportMaster.Membership_Sales_Summary_Report", REPORTNAME="Membership Sales-Summary Report",MENUINDEX="2.04.03.1"},
                new TFormMenu { MENUNAME = "Membership Sales-Detail Report", PARENT = "Membership Sales Analysis", FORMPATH = "POS.ReportMaster.Membership_Sales_Detail_Report", REPORTNAME="Membership Sales-Detail Report",MENUINDEX="2.04.03.2"},
                new TFormMenu { MENUNAME = "Supplier Vs Product Analysis Report", PARENT = "MIS Reports", FORMPATH = "POS.ReportMaster.Supplier_Vs_Product_Analysis_Report", REPORTNAME="Supplier Vs Product Analysis Report",MENUINDEX="2.04.05"},
                new TFormMenu { MENUNAME = "Tertiary Sales Reports", PARENT = "MIS Reports",MENUINDEX="2.04.06"},
                new TFormMenu { MENUNAME = "Tertiary Sales Report - Monthly", PARENT = "Tertiary Sales Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Tertiary Sales Report - Monthly",MENUINDEX="2.04.06.00"},
                new TFormMenu { MENUNAME = "Tertiary Sales Report - Weekly", PARENT = "Tertiary Sales Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Tertiary Sales Report - Weekly",MENUINDEX="2.04.06.01"},
                new TFormMenu { MENUNAME = "Tertiary Sales Report - Daily", PARENT = "Tertiary Sales Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Tertiary Sales Report - Daily",MENUINDEX="2.04.06.02"},
                new TFormMenu { MENUNAME = "Vehicle Sales Register", PARENT = "MIS Reports", REPORTNAME="Vehicle Sales Register", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report",MENUINDEX="2.04.07"},
                new TFormMenu { MENUNAME = "Vehicle Purchase Register", PARENT = "MIS Reports", REPORTNAME="Vehicle Purchase Register", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report",MENUINDEX="2.04.08"},
                
                new TFormMenu { MENUNAME = "Materialized View (ANNEX 5)", PARENT = "Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Materialized View (ANNEX 5)",MENUINDEX="4.06"},
                new TFormMenu { MENUNAME = "Transaction Activity Log", PARENT = "Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.wTranLogReport", REPORTNAME="Transaction Activity Log",MENUINDEX="4.07"},
                new TFormMenu { MENUNAME = "Vat Sales Register Report", PARENT = "Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.VatSalesRegister", REPORTNAME="Vat Sales Register Report",MENUINDEX="4.08"},
                new TFormMenu { MENUNAME = "Credit Note Register Report", PARENT = "Reports", FORMPATH = "POS.UserInterfaces.Reports.ReportMaster.ANNEX_7_Report", REPORTNAME="Credit Note Register Report",MENUINDEX="4.09"},
                new TFormMenu { PARENT = "Reports", MENUNAME = "Bill Preview", FORMPATH = "POS.UserInterfaces.Reports.BillPreview", SHORTCUTKEY="S", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.10"},

                //==========Reports End============

                new TFormMenu { PARENT = "Configuration", MENUNAME = "Vehicle Configure", FORMPATH = "POS.UserInterfaces.Configuration.VehicleCustomize", SHORTCUTKEY="", NEW=1, EDIT=1, DELETE=1, PRINT=0, EXPORT=0,MENUGROUP =3,MENUINDEX="3.9"},
            };
        }
        /// <summary>
        /// Makes the MENU table match MenuList inside one transaction. Rows whose MENUNAME is no
        /// longer in the list are removed along with their user rights. Existing names are updated,
        /// and new names are inserted.
        /// </summary>
        public static void RefreshMenuTable()
        {
            // The connection and the transaction are both disposed on every path. A transaction
            // that is disposed without Commit is rolled back, so an exception leaves the table as
            // it was before the refresh.
            using (SqlConnection Conn = new SqlConnection(GlobalClass.DataConnectionString))
            {
                // The connection has to be open before BeginTransaction, which throws
                // InvalidOperationException on a closed SqlConnection.
                Conn.Open();
                // While a local transaction is pending, SqlClient rejects any command on this
                // connection that does not carry it. That is why every Query and Execute below,
                // including those inside Save and Update, passes Tran. BeginTransaction sits
                // outside the try, so if it throws, only the using block cleans up.
                SqlTransaction Tran = Conn.BeginTransaction();
                // There is no catch. An exception from any step, including the one thrown for a
                // failed update, leaves the method after the finally block and reaches the caller
                // unchanged.
                try
                {
                    //LOAD PERMANENT MENU FROM DATABASE
                    var menuTable = Conn.Query<FormMenu>("SELECT * FROM MENU", transaction: Tran);
                    // Dapper's Query buffers its results by default, so menuTable is a list read
                    // in full before this loop starts. The deletes inside the loop therefore do
                    // not disturb the enumeration, and the later Any check reuses the same list
                    // without querying again. Each row is checked with Any over MenuList, so the
                    // work grows with rows times entries. For example, 140 rows against 140
                    // entries cost about 19,600 comparisons.
                    foreach (var mnu in menuTable)
                    {
                        // A row is deleted only when no MenuList entry has the same MENUNAME.
                        // Matching is done on the name alone, so index or path changes are handled
                        // by the update below, not by a delete.
                        if (!MenuList.Any(x => x.MENUNAME == mnu.MENUNAME))
                        {
                            // The user rights for a menu are removed before the menu row itself,
                            // so no rights row is left that points at a menu that no longer
                            // exists. This statement matches tbluserrights.mid against the menu
                            // index.
                            Conn.Execute("delete from tbluserrights where mid = @MENUINDEX", new { mnu.MENUINDEX }, transaction: Tran);
                            // This deletes every MENU row with that name at once. If the table
                            // held two rows with the same missing name, the second iteration runs
                            // both deletes again. They then affect no rows, and since their counts
                            // are not checked, the loop simply moves on.
                            Conn.Execute("delete from menu where menuname = @MENUNAME", new { mnu.MENUNAME }, transaction: Tran);
                        }
                    }

                    //INSERT/UPDATE FOR MENU
                    foreach (FormMenu fm in MenuList.OrderBy(x => x.MENUINDEX))
                    {
                        // The check runs against the rows loaded before the deletes. Deleted names
                        // are never in MenuList, so they never match here.
                        if (menuTable.Any(x => x.MENUNAME == fm.MENUNAME))
                        {
                            // Update reports success only when exactly one row changed. Zero or
                            // several matching rows abort the refresh, and the whole transaction
                            // is rolled back on dispose.
                            if (!Update(Tran, fm))
                            {
                                // The message does not name the entry, so the caller only learns
                                // that some update affected a row count other than one. The
                                // exception passes through the finally block and leaves
                                // RefreshMenuTable.
                                throw new Exception("Failed to refresh menu");
                            }
                        }
                        else
                        {
                            // If Save reports failure, the method returns before Commit. Disposing
                            // the transaction then rolls back every delete and write made so far.
                            if (!Save(Tran, fm))
                            {
                                // RefreshMenuTable is void, so this return gives the caller
                                // neither a value nor an exception. A refresh stopped here looks
                                // the same to the caller as one that committed, and the entries
                                // after this one are not attempted.
                                return;
                            }
                        }
                    }
                    // Nothing is committed until every delete, update and insert above has run.
                    Tran.Commit();
                }
                finally
                {
                    // Runs on commit, on the early return and on an exception alike. After Commit,
                    // Dispose has nothing left to undo. It runs before the using block disposes
                    // the connection, so any rollback is sent while the connection is still open.
                    Tran.Dispose();
                }
            }
        }


        /// <summary>
        /// Inserts one MENU row built from formMenu's properties. Dapper matches each @ parameter
        /// to the property of the same name on the object's runtime type, so the object needs all
        /// sixteen names or SQL Server rejects the statement for an undeclared variable. Save does
        /// not check whether a row with the same MENUNAME already exists. RefreshMenuTable calls it
        /// only for names missing from the rows it loaded.
        /// </summary>
        public static bool Save(SqlTransaction Tran, IFormMenu formMenu)
        {
            // DELETE and PRINT are bracketed because they are reserved words in T-SQL.
            string strSQL = @"INSERT INTO MENU (MENUNAME, PARENT, IMAGEPATH, FORMPATH, SHORTCUTKEY, DATACONTEXT, NEW, EDIT, [DELETE], [PRINT], EXPORT, DATACONTEXT_VTYPE, MENUGROUP,MENUINDEX,REPORTNAME,WINDOWTYPE) 
                                VALUES (@MENUNAME, @PARENT, @IMAGEPATH, @FORMPATH, @SHORTCUTKEY, @DATACONTEXT, @NEW, @EDIT, @DELETE, @PRINT, @EXPORT, @DATACONTEXT_VTYPE, @MENUGROUP,@MENUINDEX,@REPORTNAME, @WINDOWTYPE)";
            // Execute returns the number of affected rows. A plain INSERT ... VALUES adds one row,
            // so the result is normally true. A count of -1, which SqlClient reports when the
            // session has SET NOCOUNT ON, gives false. An SQL error such as a constraint violation
            // throws instead of returning false. A null string property is sent as SQL NULL.
            return Tran.Connection.Execute(strSQL, formMenu, transaction: Tran)==1;
        }

        /// <summary>
        /// Updates the row whose MENUNAME matches. MENUNAME is used only in the WHERE clause, so it
        /// is never changed here. It returns true only when exactly one row was affected.
        /// </summary>
        public static bool Update(SqlTransaction Tran, IFormMenu formMenu)
        {
            // Every column except MENUNAME is overwritten from the entry. A change made directly
            // to a MENU row, such as a new IMAGEPATH or SHORTCUTKEY, therefore lasts only until
            // the next refresh rewrites that entry. The WHERE clause compares names under the
            // column's collation, while RefreshMenuTable chose this path with the C# == operator.
            string strSQL = @"UPDATE MENU SET PARENT = @PARENT, IMAGEPATH = @IMAGEPATH, FORMPATH = @FORMPATH, SHORTCUTKEY = @SHORTCUTKEY, 
                                DATACONTEXT = @DATACONTEXT, NEW = @NEW, EDIT = @EDIT, [DELETE] = @DELETE, [PRINT] = @PRINT, EXPORT = @EXPORT, DATACONTEXT_VTYPE = @DATACONTEXT_VTYPE, 
                                MENUGROUP = @MENUGROUP,MENUINDEX=@MENUINDEX,REPORTNAME=@REPORTNAME,WINDOWTYPE=@WINDOWTYPE WHERE MENUNAME = @MENUNAME";
            // The count is 0 when no row has that name and more than 1 when several rows share it,
            // and both give false. Worked case: two MENU rows named Sales Bill make Execute return
            // 2, so Update returns false.
            return Tran.Connection.Execute(strSQL, formMenu, transaction: Tran)==1;
        }
    }

}
