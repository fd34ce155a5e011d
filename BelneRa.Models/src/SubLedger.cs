/*
 * Models a named sub-ledger entry that validates itself through IDataErrorInfo. Validation only
 * runs while IsValid holds IsValidating true. At other times the indexer returns an empty string
 * and leaves Errors untouched, so ordinary binding queries never record errors. Each entry also
 * carries a child list of the same type, created empty in the constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BelneRa.Models
{
    public class subLedger : BaseModel, IDataErrorInfo
    {
        /// <summary>
        /// Keyed by property name. The indexer removes a key before re-adding it, so at most one
        /// message per property is kept and Dictionary.Add never meets a duplicate key.
        /// </summary>
        public Dictionary<string, string> Errors = new Dictionary<string, string>();
        public bool IsValidating = false;
        public subLedger()
        {
            subledgerList = new ObservableCollection<subLedger>();
        }
        public bool IsValid()
        {
            this.IsValidating = true;
            try
            {
                // Raising the change event makes bound views query the indexer for ACNAME; the
                // indexer is also queried here, so Errors is filled with or without a view.
                this.OnPropertyChanged("ACNAME");
                _ = this["ACNAME"];
            }
            finally
            {
                // Reset in finally so that an exception from a change handler cannot leave
                // validation switched on for later binding reads.
                this.IsValidating = false;
            }
            // Only ACNAME is rechecked, but any key already in the public Errors dictionary also
            // makes this false. Example: with ACNAME null, the indexer stores "Name is required!"
            // and IsValid returns false. After ACNAME is set to "A", the next call removes that
            // entry and returns true.
            return Errors.Count() == 0;
        }
        private string _ACID;
        private string _ACNAME;
        private int _SERIAL;
        private string _ACCODE;
        ObservableCollection<subLedger> _subledgerList;
        public string ACID
        {
            get
            {
                return _ACID;
            }
            set
            {
                _ACID = value;
                this.OnPropertyChanged("ACID");
            }
        }
        public string ACNAME
        {
            get
            {
                return _ACNAME;
            }
            set
            {
                _ACNAME = value;
                this.OnPropertyChanged("ACNAME");
            }
        }
        public int SERIAL
        {
            get
            {
                return _SERIAL;
            }
            set
            {
                _SERIAL = value;
                this.OnPropertyChanged("SERIAL");
            }
        }
        public string ACCODE
        {
            get
            {
                return _ACCODE;
            }
            set
            {
                _ACCODE = value;
                this.OnPropertyChanged("ACCODE");
            }
        }
        public ObservableCollection<subLedger> subledgerList
        {
            get
            {
                return _subledgerList;
            }
            set
            {
                _subledgerList = value;
                this.OnPropertyChanged("subledgerList");
            }
        }

        public string Error => string.Empty;
        public string this[string propertyName]
        {
            get
            {
                var error = string.Empty;
                if (!IsValidating)
                    return error;
                Errors.Remove(propertyName);
                if (propertyName == "ACNAME")
                {
                    if (string.IsNullOrEmpty(this.ACNAME))
                        error = "Name is required!";
                }

                if (error != string.Empty)
                    Errors.Add(propertyName, error);


                return error;
            }
        }
    }
}
