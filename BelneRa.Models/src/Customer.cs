/*
 * A loyalty member record that also validates itself for bound forms. The name parts FNAME, MNAME
 * and LNAME read as string.Empty while their fields are null. Every other property returns its
 * field as stored, and every setter calls OnPropertyChanged with its property's name.
 */
using System;

namespace BelneRa.Models
{
    /// <summary>
    /// Loyalty member with IDataErrorInfo Error and indexer members for validation in bound
    /// forms.
    /// </summary>
    public class Customer : BaseModel, ICustomer, System.ComponentModel.IDataErrorInfo
    {
        string _FName;
        string _MName;
        string _LName;
        string _MemberNo;
        string _MemberScheme;
        string _MobileNo;
        string _PANNo;
        string _Address;
        DateTime _ExpiryDate;
        bool _IsMemberExpired;
        decimal _PointRemaining;
        decimal _PointEarned;
        string _CardNo;
        string _MemberName;
        public string MemberNo
        {
            get { return _MemberNo; }
            set { _MemberNo = value; OnPropertyChanged("MemberNo"); }
        }
        /// <summary>
        /// The getter turns a null field into string.Empty, so FNAME never reads null; assigning
        /// null still stores null and notifies.
        /// </summary>
        public string FNAME
        {
            get
            {
                if (this._FName != null)
                {
                    return this._FName;
                }
               
                return string.Empty;
            } 
                set { _FName = value; OnPropertyChanged("FNAME"); } 
        }

        public string MNAME
        {
            get
            {
                if (this._MName != null)
                {
                    return this._MName;
                }
                return string.Empty;
            }
            set { _MName = value; OnPropertyChanged("MNAME"); }

        }
        public string LNAME
        {
            get
            {
                if (this._LName != null)
                {
                    return this._LName;
                }
                return string.Empty;
            }
            set { _LName = value; OnPropertyChanged("LNAME"); }
        }
        /// <summary>
        /// MemberName is stored on its own; nothing here builds it from FNAME, MNAME and LNAME or
        /// keeps it in step with them.
        /// </summary>
        public string MemberName
        {
            get { return _MemberName; }
            set { _MemberName = value; OnPropertyChanged("MemberName"); }
        }

        public string MemberScheme
        {
            get { return _MemberScheme; }
            set { _MemberScheme = value; OnPropertyChanged("MemberScheme"); }
        }

        public string MobileNo
        {
            get { return _MobileNo; }
            set { _MobileNo = value; OnPropertyChanged("MobileNo"); }
        }
        public string PANNo
        {
            get { return _PANNo; }
            set { _PANNo = value; OnPropertyChanged("PANNo"); }
        }
        public string Address
        {
            get { return _Address; }
            set { _Address = value; OnPropertyChanged("Address"); }
        }
        public DateTime ExpiryDate
        {
            get { return _ExpiryDate; }
            set { _ExpiryDate = value; OnPropertyChanged("ExpiryDate"); }
        }
        /// <summary>
        /// IsMemberExpired is a stored flag; nothing here compares ExpiryDate with the current date
        /// to set it.
        /// </summary>
        public bool IsMemberExpired
        {
            get { return _IsMemberExpired; }
            set { _IsMemberExpired = value; OnPropertyChanged("IsMemberExpired"); }
        }
        public decimal PointRemaining
        {
            get { return _PointRemaining; }
            set { _PointRemaining = value; OnPropertyChanged("PointRemaining"); }
        }

        public decimal PointEarned
        {
            get { return _PointEarned; }
            set { _PointEarned = value; OnPropertyChanged("PointEarned"); }
        }

        public string CardNo
        {
            get { return _CardNo; }
            set { _CardNo = value; OnPropertyChanged("CardNo"); }
        }

        public Customer()
        {

        }

        /// <summary>
        /// Because FNAME never returns null, this check fires only for an empty first name; a name
        /// of spaces, such as " ", passes. An empty return means no error.
        /// </summary>
        public string Error
        {
            get
            {
                if (string.IsNullOrEmpty(this.FNAME))
                {
                    return "First name cannot be empty";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive: this["MobileNo"] with MobileNo null or ""
        /// returns the message, while this["mobileno"] or this["FNAME"] always returns "", meaning
        /// valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if(columnName == "MobileNo")
                {
                    if (string.IsNullOrEmpty(this.MobileNo))
                    {
                        return "Mobile No cannot be empty";
                    }
                }
                return "";
            }
        }
    }
}
