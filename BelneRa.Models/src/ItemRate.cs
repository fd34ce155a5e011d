/*
 * One rate entry for an item. RATE, SNO and ISNEW are nullable, so a missing value stays null.
 * Each setter stores its value, then calls OnPropertyChanged with its own property name.
 */
namespace BelneRa.Models
{
    public class ItemRate: BaseModel
    {
        string _MCODE;
        int _RATEID;
        double? _RATE;
        string _RATETYPE;
        string _UNIT;
        int? _SNO;
        byte? _ISNEW;
        bool _ExistsInCollection;

        /// <summary>
        /// ISNEW is byte?, so null, 0 and 1 are distinct states; this class never sets it itself.
        /// </summary>
        public byte? ISNEW
        {
            get { return _ISNEW; }
            set
            {
                _ISNEW = value;
                OnPropertyChanged("ISNEW");
            }

        }
        public int? SNO
        {
            get { return _SNO; }
            set
            {
                _SNO = value;
                OnPropertyChanged("SNO");
            }
        }
        public string UNIT
        {
            get { return _UNIT; }
            set
            {
                _UNIT = value;
                OnPropertyChanged("UNIT");
            }
        }

        public string RATETYPE
        {
            get { return _RATETYPE; }
            set
            {
                _RATETYPE = value;
                OnPropertyChanged("RATETYPE");
            }
        }

        /// <summary>
        /// RATE is double?, unlike the decimal rates in Item, so null means no rate rather than
        /// zero; arithmetic with null yields null.
        /// </summary>
        public double? RATE
        {
            get { return _RATE; }
            set
            {
                _RATE = value;
                OnPropertyChanged("RATE");
            }
        }

        public int RATEID
        {
            get { return _RATEID; }
            set
            {
                _RATEID = value;
                OnPropertyChanged("RATEID");
            }
        }

        public string MCODE
        {
            get { return _MCODE; }
            set
            {
                _MCODE = value;
                OnPropertyChanged("MCODE");
            }
        }
        /// <summary>
        /// ExistsInCollection is only stored; nothing in this class looks at any collection to set
        /// it.
        /// </summary>
        public bool ExistsInCollection
        {
            get { return _ExistsInCollection; }
            set { _ExistsInCollection = value; OnPropertyChanged("ExistsInCollection"); }
        }
    }
}
