/*
 * Records a day's footfall count with remarks and the logged-in user. Each setter stores its
 * value, then calls OnPropertyChanged with the property's name.
 */
using System;

namespace BelneRa.Models
{
    public class FootfallEntryModel : BaseModel
    {
        DateTime _Date;
        int _TotalFootfalls;
        string _Remarks;
        string _LoginUser;

        public DateTime Date
        {
            get { return _Date; }
            set { _Date = value; OnPropertyChanged("Date"); }

        }
        /// <summary>
        /// TotalFootfalls accepts any int, negative values included; nothing here checks the range.
        /// </summary>
        public int TotalFootfalls
        {
            get { return _TotalFootfalls; }
            set { _TotalFootfalls = value; OnPropertyChanged("TotalFootfalls"); }

        }
        public string Remarks
        {
            get { return _Remarks; }
            set { _Remarks = value; OnPropertyChanged("Remarks"); }

        }
        public string LoginUser
        {
            get { return _LoginUser; }
            set { _LoginUser = value; OnPropertyChanged("LoginUser"); }

        }
    }
}
