/*
 * A flat cash-flow transaction record of thirty-four values, each in a private field behind a
 * property. Each setter stores the value, then calls OnPropertyChanged with a string that matches
 * the property's name exactly. Renaming a property without changing that string would leave
 * listeners told about a name that no longer exists. No setter checks, rounds or derives anything,
 * and no property reads another.
 */
using System;

namespace BelneRa.Models
{
    public class CashFlowTran: BaseModel
    {
        /// <summary>
        /// Until a setter runs, the fields hold the language defaults: 0 for the numbers, '\0' for
        /// _FLAG, DateTime.MinValue for _TRNDATE and null for every string.
        /// </summary>
        int _TID;
        char _FLAG;
        DateTime _TRNDATE;
        string _TRNBY;
        string _TRNFOR;
        decimal _AMOUNT;
        string _REMARKS;
        string _TRNTIME;
        string _EDITUSER;
        string _TRNUSER;
        string _PUSER;
        /// <summary>
        /// Byte and byte name the same type, so _POST and _STATUS both hold values from 0 to 255.
        /// </summary>
        Byte _POST;
        decimal _DUEAMNT;
        decimal _CCAMNT;
        string _TERMINAL;
        decimal _CCASH;
        decimal _EXSHORTAGE;
        decimal _COPEN;
        decimal _CCLOSE;
        decimal _PRESETTLEMENT;
        decimal _COUNTERCASH;
        decimal _TOTALSALE;
        string _DENOSTRING;
        decimal _WITHDRAW;
        int _SHIFTID;
        decimal _PAYIN;
        string _PhiscalID;
        string _division;
        string _DBUSER;
        string _HOSTID;
        /// <summary>
        /// STAMP is a double here, while Brand.STAMP is a string, so a value cannot pass between
        /// them without conversion.
        /// </summary>
        double _STAMP;
        byte _STATUS;
        string _SN;
        string _TERMINALNAME;

        public int TID
        {
            get { return _TID; }
            set { _TID = value; OnPropertyChanged("TID"); }
        }
        /// <summary>
        /// FLAG holds one char; a record that was never given a flag reads '\0', not a space or a
        /// letter.
        /// </summary>
        public char FLAG
        {
            get { return _FLAG; }
            set { _FLAG = value; OnPropertyChanged("FLAG"); }
        }
        /// <summary>
        /// TRNDATE is a full DateTime, yet a time is also kept apart as the TRNTIME string; nothing
        /// here keeps the two in agreement.
        /// </summary>
        public DateTime TRNDATE
        {
            get { return _TRNDATE; }
            set { _TRNDATE = value; OnPropertyChanged("TRNDATE"); }
        }
        public string TRNBY
        {
            get { return _TRNBY; }
            set { _TRNBY = value; OnPropertyChanged("TRNBY"); }
        }
        public string TRNFOR
        {
            get { return _TRNFOR; }
            set { _TRNFOR = value; OnPropertyChanged("TRNFOR"); }
        }
        /// <summary>
        /// Every amount below is an independent decimal: setting AMOUNT, TOTALSALE or any other
        /// leaves the rest untouched, so figures such as COPEN and CCLOSE are never recomputed
        /// here.
        /// </summary>
        public decimal AMOUNT
        {
            get { return _AMOUNT; }
            set { _AMOUNT = value; OnPropertyChanged("AMOUNT"); }
        }
        public string REMARKS
        {
            get { return _REMARKS; }
            set { _REMARKS = value; OnPropertyChanged("REMARKS"); }
        }
        public string TRNTIME
        {
            get { return _TRNTIME; }
            set { _TRNTIME = value; OnPropertyChanged("TRNTIME"); }
        }
        public string EDITUSER
        {
            get { return _EDITUSER; }
            set { _EDITUSER = value; OnPropertyChanged("EDITUSER"); }
        }
        public string TRNUSER
        {
            get { return _TRNUSER; }
            set { _TRNUSER = value; OnPropertyChanged("TRNUSER"); }
        }
        public string PUSER
        {
            get { return _PUSER; }
            set { _PUSER = value; OnPropertyChanged("PUSER"); }
        }
        /// <summary>
        /// POST is a byte, so a value must fit in 0 to 255; an int larger than that needs an
        /// explicit cast, and in an unchecked context that cast wraps silently.
        /// </summary>
        public byte POST
        {
            get { return _POST; }
            set { _POST = value; OnPropertyChanged("POST"); }
        }
        public decimal DUEAMNT
        {
            get { return _DUEAMNT; }
            set { _DUEAMNT = value; OnPropertyChanged("DUEAMNT"); }
        }
        public decimal CCAMNT
        {
            get { return _CCAMNT; }
            set { _CCAMNT = value; OnPropertyChanged("CCAMNT"); }
        }
        public string TERMINAL
        {
            get { return _TERMINAL; }
            set { _TERMINAL = value; OnPropertyChanged("TERMINAL"); }
        }
        public decimal CCASH
        {
            get { return _CCASH; }
            set { _CCASH = value; OnPropertyChanged("CCASH"); }
        }
        public decimal EXSHORTAGE
        {
            get { return _EXSHORTAGE; }
            set { _EXSHORTAGE = value; OnPropertyChanged("EXSHORTAGE"); }
        }
        public decimal COPEN
        {
            get { return _COPEN; }
            set { _COPEN = value; OnPropertyChanged("COPEN"); }
        }
        public decimal CCLOSE
        {
            get { return _CCLOSE; }
            set { _CCLOSE = value; OnPropertyChanged("CCLOSE"); }
        }
        public decimal PRESETTLEMENT
        {
            get { return _PRESETTLEMENT; }
            set { _PRESETTLEMENT = value; OnPropertyChanged("PRESETTLEMENT"); }
        }
        public decimal COUNTERCASH
        {
            get { return _COUNTERCASH; }
            set { _COUNTERCASH = value; OnPropertyChanged("COUNTERCASH"); }
        }
        public decimal TOTALSALE
        {
            get { return _TOTALSALE; }
            set { _TOTALSALE = value; OnPropertyChanged("TOTALSALE"); }
        }
        /// <summary>
        /// DENOSTRING is stored as given; nothing here parses it or checks it against any amount.
        /// </summary>
        public string DENOSTRING
        {
            get { return _DENOSTRING; }
            set { _DENOSTRING = value; OnPropertyChanged("DENOSTRING"); }
        }
        public decimal WITHDRAW
        {
            get { return _WITHDRAW; }
            set { _WITHDRAW = value; OnPropertyChanged("WITHDRAW"); }
        }
        public int SHIFTID
        {
            get { return _SHIFTID; }
            set { _SHIFTID = value; OnPropertyChanged("SHIFTID"); }
        }
        public decimal PAYIN
        {
            get { return _PAYIN; }
            set { _PAYIN = value; OnPropertyChanged("PAYIN"); }
        }
        /// <summary>
        /// PhiscalID keeps the same name and string type as FiscalYear.PhiscalID and
        /// Company.PhiscalID.
        /// </summary>
        public string PhiscalID
        {
            get { return _PhiscalID; }
            set { _PhiscalID = value; OnPropertyChanged("PhiscalID"); }
        }
        /// <summary>
        /// The notified name is exactly the lower-case "division", so any listener comparing
        /// property names must use that spelling.
        /// </summary>
        public string division
        {
            get { return _division; }
            set { _division = value; OnPropertyChanged("division"); }
        }
        public string DBUSER
        {
            get { return _DBUSER; }
            set { _DBUSER = value; OnPropertyChanged("DBUSER"); }
        }
        public string HOSTID
        {
            get { return _HOSTID; }
            set { _HOSTID = value; OnPropertyChanged("HOSTID"); }
        }
        public double STAMP
        {
            get { return _STAMP; }
            set { _STAMP = value; OnPropertyChanged("STAMP"); }
        }
        public byte STATUS
        {
            get { return _STATUS; }
            set { _STATUS = value; OnPropertyChanged("STATUS"); }
        }
        public string SN
        {
            get { return _SN; }
            set { _SN = value; OnPropertyChanged("SN"); }
        }
        public string TERMINALNAME
        {
            get { return _TERMINALNAME; }
            set { _TERMINALNAME = value; OnPropertyChanged("TERMINALNAME"); }
        }

    }
}
