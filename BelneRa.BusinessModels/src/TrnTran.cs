/*
 * Represents one ledger entry row for data binding. It extends TTrnTran with an account selection,
 * a subledger list, and opening-bill and TDS collections, and it reports validation errors through
 * IDataErrorInfo. Choosing AccountItem copies the account's id and name into the entry. The debit
 * and credit enable flags are recomputed from the amounts each time they are read. Error combines
 * the messages from the indexer with a rule that some amount must be entered.
 */
using BelneRa.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;


namespace BelneRa.BusinessModels
{
    public class TrnTran : TTrnTran, IDataErrorInfo
    {
        private byte ShowSubledger;
        private string _ACNAME;
        public string ACCODE { get; set; }


        private ObservableCollection<TSubLedgerTran> _subledgerTranList;
        public List<Object> openingblanceBillDetails { get; set; }
        public ObservableCollection<PartyOpeningDetails> PartyDetails { get; set; } = new ObservableCollection<PartyOpeningDetails>();
        public ObservableCollection<TDSLIST> TDSLIST { get; set; } = new ObservableCollection<TDSLIST>();

        public int EntrySNo { get; set; }
        public string ACNAME
        {
            get { return _ACNAME; }
            set { _ACNAME = value; OnPropertyChanged("ACNAME"); }
        }


        public ObservableCollection<TSubLedgerTran> SubledgerTranList
        {
            get { return _subledgerTranList; }
            set { _subledgerTranList = value; OnPropertyChanged("SubledgerTranList"); }
        }

        private TAcList _AccountItem;
        public TAcList AccountItem
        {
            get { return _AccountItem; }
            set
            {
                _AccountItem = value;
                if (_AccountItem != null)
                {
                    A_ACID = _AccountItem.ACID;
                    // This writes the backing field directly, so no ACNAME change notification is
                    // raised; only AccountItem is notified. A null account leaves A_ACID and the
                    // name unchanged.
                    _ACNAME = _AccountItem.ACNAME;

                }
                OnPropertyChanged("AccountItem");
            }
        }

        public TrnTran()
        {
            // The constructor creates the list so SubledgerTranList is never null on a fresh
            // entry.
            _subledgerTranList = new ObservableCollection<TSubLedgerTran>();

        }

        private bool _IsDrEntryEnabled = true;
        public bool IsDrEntryEnabled
        {
            get
            {
                // The value comes from CRAMNT, and the getter also resets the credit flag, so a
                // value assigned through the setter lasts only until the next read. For example,
                // CRAMNT 500 disables debit and enables credit.
                if (CRAMNT > 0)
                {
                    _IsDrEntryEnabled = false;
                    _IsCrEntryEnabled = true;
                }
                else
                {
                    _IsDrEntryEnabled = true;
                    _IsCrEntryEnabled = false;

                }
                return _IsDrEntryEnabled;
            }
            set
            {
                _IsDrEntryEnabled = value;
                OnPropertyChanged("IsDrEntryEnabled");
            }
        }
        private bool _IsCrEntryEnabled = true;
        public bool IsCrEntryEnabled
        {
            get
            {
                // This mirrors IsDrEntryEnabled using DRAMNT. When both amounts are 0, both
                // getters return true, so either side can be typed into.
                if (DRAMNT > 0)
                {
                    _IsCrEntryEnabled = false;
                    _IsDrEntryEnabled = true;
                }
                else
                {
                    _IsCrEntryEnabled = true;
                    _IsDrEntryEnabled = false;
                }
                return _IsCrEntryEnabled;
            }
            set
            {
                _IsCrEntryEnabled = value;
                OnPropertyChanged("IsCrEntryEnabled");
            }
        }

        #region IDataErrorInfo
        public string Error
        {
            get
            {
                var msgBuilder = new StringBuilder();
                // Each property name is passed to the indexer, but only "AccountItem" can produce
                // a message, so every other property adds nothing.
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(this))
                {
                    string error = this[prop.Name];
                    if (error != string.Empty)
                    {
                        msgBuilder.Append((msgBuilder.Length != 0 ? ", " : "") + error);
                    }
                }
                // The indexer has no column for the amount rule, so it is appended here. With no
                // account and both amounts at 0, Error returns "Account is empty, Debit or Credit
                // amount must be entered".
                if (DRAMNT == 0 && CRAMNT == 0)
                {
                    msgBuilder.Append((msgBuilder.Length != 0 ? ", " : "") + "Debit or Credit amount must be entered");
                }


                return msgBuilder.ToString();
            }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "AccountItem")
                {

                    if (AccountItem == null)
                    {
                        return "Account is empty";
                    }

                }

                // An empty string means no error, which is what Error compares against.
                return "";
            }

        }
        #endregion IDataErrorInfo

    }
}
