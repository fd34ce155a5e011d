/*
 * Bindable sub-ledger transaction line. Each setter stores its field and then raises
 * OnPropertyChanged with the property name, so bound views refresh. Three setters cascade into
 * other properties: DRAMNT and CRAMNT feed Amount, and SubledgerItem copies the chosen
 * sub-ledger's ACNAME and ACID into ACNAME and A_ACID, which raises their notifications as well.
 * STAMP and guid are the only properties here that raise no notification.
 */
using BelneRa.Models;
using System;
using System.Text.Json.Serialization;

namespace BelneRa.Models
{
    /// <summary>
    /// Debit and credit share one Amount, so whichever of DRAMNT or CRAMNT is set last decides the
    /// Amount, except that a zero CRAMNT leaves a nonzero debit in place.
    /// </summary>
    public class TSubLedgerTran : BaseModel
    {
        private string _VCHRNO;
        private string _CHALANNO;
        private string _DIVISION;
        private string _A_ACID;
        private Decimal _DRAMNT;
        private Decimal _CRAMNT;
        private string _B_ACID;
        private string _NARATION;
        private string _TOACID;
        private VoucherTypeEnum _VoucherType;
        private string _PhiscalID;
        private decimal _MultiJournalSno;
        private decimal _SNO;
        private double _STAMP;
        private string _guid;
        private TSubLedger _SubledgerItem;
        private string _ACNAME;
        private decimal _Amount;
        public decimal SNO
        {
            get { return _SNO; }
            set { _SNO = value; OnPropertyChanged("SNO"); }
        }
        public string VCHRNO { 
            get => _VCHRNO; 
            set {
                _VCHRNO = value;
                OnPropertyChanged("VCHRNO");
            } 
        }
        public string CHALANNO { 
            get => _CHALANNO; 
            set {
                _CHALANNO = value;
                OnPropertyChanged("CHALANNO");
            } 
        }
        public string DIVISION { 
            get => _DIVISION; 
            set {
                _DIVISION = value;
                OnPropertyChanged("DIVISION");
            } 
        }
        public string A_ACID { 
            get => _A_ACID; 
            set {
                _A_ACID = value;
                OnPropertyChanged("A_ACID");
            } 
        }
        /// <summary>
        /// A zero debit still overwrites Amount. For example, CRAMNT = 200 followed by DRAMNT = 0
        /// leaves Amount at 0 while CRAMNT stays 200.
        /// </summary>
        public Decimal DRAMNT { 
            get => _DRAMNT; 
            set 
            { 
                _DRAMNT = value; 
                OnPropertyChanged("DRAMNT");
                // Mirrors the debit into Amount. A later nonzero CRAMNT assignment
                // overwrites it.
                Amount = value;
            } 
        }
        /// <summary>
        /// For example, DRAMNT = 500 then CRAMNT = 0 keeps Amount at 500, DRAMNT = 500 then CRAMNT
        /// = 200 gives 200, and DRAMNT = 0 then CRAMNT = 0 gives 0.
        /// </summary>
        public Decimal CRAMNT { 
            get => _CRAMNT; 
            set{
                _CRAMNT = value;
                OnPropertyChanged("CRAMNT");
                // Mirrors the credit into Amount. A zero credit keeps a nonzero debit amount.
                if (value != 0 || _DRAMNT == 0)
                    Amount = value;
            } 
        }
        public string B_ACID { 
            get => _B_ACID; 
            set{
                _B_ACID = value;
                OnPropertyChanged("B_ACID");
            }
        }
        public string NARATION { 
            get => _NARATION; 
            set{
                _NARATION = value;
                OnPropertyChanged("NARATION");
            }
        }
        public string TOACID { 
            get => _TOACID; 
            set{
                _TOACID = value;
                OnPropertyChanged("TOACID");
            }
        }
        public VoucherTypeEnum VoucherType { 
            get => _VoucherType; 
            set
            {
                _VoucherType = value;
                OnPropertyChanged("VoucherType");
            }
        }
        public string PhiscalID { 
            get => _PhiscalID; 
            set{
                _PhiscalID = value;
                OnPropertyChanged("PhiscalID");
            }
        }
        public decimal MultiJournalSno { 
            get => _MultiJournalSno; 
            set {
                _MultiJournalSno = value;
                OnPropertyChanged("MultiJournalSno");
            }
        }
        /// <summary>
        /// No change notification is raised for STAMP or guid, so bound views do not refresh when
        /// they are set.
        /// </summary>
        public double STAMP { get => _STAMP; set => _STAMP = value; }
        public string guid { get => _guid; set => _guid = value; }
        /// <summary>
        /// A null item only clears the reference, and ACNAME and A_ACID keep their old values. A
        /// non-null item raises notifications for SubledgerItem, ACNAME and A_ACID, in that order.
        /// </summary>
        public TSubLedger SubledgerItem { 
            get => _SubledgerItem; 
            set{
                _SubledgerItem = value;
                OnPropertyChanged(nameof(SubledgerItem));
                if (value != null)
                {
                    ACNAME = SubledgerItem.ACNAME;
                    A_ACID = SubledgerItem.ACID;
                }
            }
        }
        public string ACNAME { 
            get => _ACNAME; 
            set {
                _ACNAME = value;
                OnPropertyChanged("ACNAME");
            }
        }
        /// <summary>
        /// Amount can also be set directly without touching DRAMNT or CRAMNT, so it may differ from
        /// both until one of them is set again.
        /// </summary>
        public decimal Amount
        {
            get => _Amount;
            set
            {
                _Amount = value;
                OnPropertyChanged("Amount");
            }
        }
    }



}
