/*
 * Holds one ledger row as fields behind properties, so a bound view sees each change as it
 * happens. A set stores the value as given, with no checks and no conversion. The amounts are
 * decimals, STAMP is a double, and ChequeDate is kept as text.
 */
using BelneRa.Models;
using System;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Ledger row columns (one TRNTRAN-style row). Every setter raises a change event with its own
    /// name.
    /// </summary>
    public class TTrnTran : BaseModel
    {
        #region Private fields
        /// <summary>
        /// All string fields start as null until set, so a row that is never filled in carries
        /// nulls rather than empty text.
        /// </summary>
        private string _VCHRNO;
        private string _CHALANNO;
        private string _DIVISION;
        private string _PhiscalID;
        private string _A_ACID;
        private string _B_ACID;
        private string _NARATION;
        private string _NARATION1;
        private string _CostCenter;
        private string _ChequeNo;
        /// <summary>
        /// Kept as a string rather than a date, so no format or range is checked when it is
        /// assigned.
        /// </summary>
        private string _ChequeDate;
        private string _TOACID;
        private string _FCurrency;
        /// <summary>
        /// DRAMNT and CRAMNT are independent: nothing here keeps either at zero or ties them
        /// together, so one row can carry both.
        /// </summary>
        private decimal _DRAMNT;
        private decimal _CRAMNT;
        /// <summary>
        /// SNO and MultiJournalSno are decimals rather than integers, so a fractional value is
        /// stored unrounded.
        /// </summary>
        private decimal _SNO;
        private decimal _MultiJournalSno;
        private decimal _FCurAmount;
        /// <summary>
        /// Holds the enum's zero value until it is assigned.
        /// </summary>
        private VoucherTypeEnum _VoucherType;
        #endregion Private fields

        #region Public properties
        /// <summary>
        /// The field is assigned before the event is raised, so a handler that reads the property
        /// sees the new value. The event fires on every assignment, even one that repeats the
        /// current value.
        /// </summary>
        public string VCHRNO { get { return _VCHRNO; } set { _VCHRNO = value; OnPropertyChanged("VCHRNO"); } }
        public string CHALANNO { get { return _CHALANNO; } set { _CHALANNO = value; OnPropertyChanged("CHALANNO"); } }
        public string DIVISION { get { return _DIVISION; } set { _DIVISION = value; OnPropertyChanged("DIVISION"); } }
        public string PhiscalID { get { return _PhiscalID; } set { _PhiscalID = value; OnPropertyChanged("PhiscalID"); } }
        public string A_ACID { get { return _A_ACID; } set { _A_ACID = value; OnPropertyChanged("A_ACID"); } }
        public string B_ACID { get { return _B_ACID; } set { _B_ACID = value; OnPropertyChanged("B_ACID"); } }
        public string NARATION { get { return _NARATION; } set { _NARATION = value; OnPropertyChanged("NARATION"); } }
        public string NARATION1 { get { return _NARATION1; } set { _NARATION1 = value; OnPropertyChanged("NARATION1"); } }
        public string CostCenter { get { return _CostCenter; } set { _CostCenter = value; OnPropertyChanged("CostCenter"); } }
        public string ChequeNo { get { return _ChequeNo; } set { _ChequeNo = value; OnPropertyChanged("ChequeNo"); } }
        public string ChequeDate { get { return _ChequeDate; } set { _ChequeDate = value; OnPropertyChanged("ChequeDate"); } }
        public string TOACID { get { return _TOACID; } set { _TOACID = value; OnPropertyChanged("TOACID"); } }
        public string FCurrency { get { return _FCurrency; } set { _FCurrency = value; OnPropertyChanged("FCurrency"); } }
        public decimal DRAMNT { get { return _DRAMNT; } set { _DRAMNT = value; OnPropertyChanged("DRAMNT"); } }
        public decimal CRAMNT { get { return _CRAMNT; } set { _CRAMNT = value; OnPropertyChanged("CRAMNT"); } }
        public decimal SNO { get { return _SNO; } set { _SNO = value; OnPropertyChanged("SNO"); } }
        public decimal MultiJournalSno { get { return _MultiJournalSno; } set { _MultiJournalSno = value; OnPropertyChanged("MultiJournalSno"); } }
        public decimal FCurAmount { get { return _FCurAmount; } set { _FCurAmount = value; OnPropertyChanged("FCurAmount"); } }
        public VoucherTypeEnum VoucherType { get { return _VoucherType; } set { _VoucherType = value; OnPropertyChanged("VoucherType"); } }
        // Further ledger columns that the save statements bind by name.
        private string _COMPANYID; public string COMPANYID { get { return _COMPANYID; } set { _COMPANYID = value; OnPropertyChanged("COMPANYID"); } }
        /// <summary>
        /// STAMP is a double, unlike the other numeric columns, which are decimals.
        /// </summary>
        private double _STAMP; public double STAMP { get { return _STAMP; } set { _STAMP = value; OnPropertyChanged("STAMP"); } }
        #endregion Public properties
    }
}
