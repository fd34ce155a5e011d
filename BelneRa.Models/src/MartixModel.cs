/*
 * Models a matrix definition as a TMatrixMain holding two observable lists, one for row entries
 * and one for column entries. Each entry is a MartixCollection that raises change notifications
 * and reports validation through IDataErrorInfo: DESCRIPTION is required, and an entry with
 * IsinRow set is reported as already existing. The constructor creates both lists empty, so
 * callers can add entries at once.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BelneRa.Models
{
    public class Matrix : TMatrixMain
    {
        #region Private fields
        /// <summary>
        /// vm is a plain auto-property of the same Matrix type, with no notification, and the
        /// constructor leaves it null.
        /// </summary>
        public Matrix vm { get; set; }
        private string _ID;
        private string _DESCRIPTION;
        private int _PREFIXCHAR;
        private int _ROWCHAR;
        private int _COLCHAR;
        private string _SEPARATOR;
        private ObservableCollection<MartixCollection> _MatrixrowCollection;
        private ObservableCollection<MartixCollection> _MatrixcolCollection;
        #endregion Private fields

        #region Public propertties

        public ObservableCollection<MartixCollection> MatrixRowCollection { get { return _MatrixrowCollection; } set { _MatrixrowCollection = value; OnPropertyChanged("MatrixRowCollection"); } }
        public ObservableCollection<MartixCollection> MatrixColCollection { get { return _MatrixcolCollection; } set { _MatrixcolCollection = value; OnPropertyChanged("MatrixColCollection"); } }

        #endregion Public propertties
        /// <summary>
        /// Assigning through the properties means both lists are non-null and empty on a new
        /// Matrix.
        /// </summary>
        public Matrix()
        {
            MatrixRowCollection = new ObservableCollection<MartixCollection>();
            MatrixColCollection = new ObservableCollection<MartixCollection>();
        }
    }
    public class MartixCollection : BaseModel, System.ComponentModel.IDataErrorInfo
    {
        #region Private fields

        private string _CODE;
        private string _DESCRIPTION;
        private bool _IsinRow;
        #endregion Private fields

        #region Public propertties

        public string ID { get; set; }

        public string CODE { get { return _CODE; } set { _CODE = value; OnPropertyChanged("CODE"); } }
        /// <summary>
        /// Besides its own name, the setter calls OnPropertyChanged for "Error", so views bound to
        /// Error are told to read it again when the description changes.
        /// </summary>
        public string DESCRIPTION { get { return _DESCRIPTION; } set { _DESCRIPTION = value; OnPropertyChanged("DESCRIPTION"); OnPropertyChanged("Error"); } }
        public bool IsinRow { get { return _IsinRow; } set { _IsinRow = value; OnPropertyChanged("IsinRow"); } }

        #endregion Public propertties

        #region IDataErrorInfo implementation

        /// <summary>
        /// Implemented explicitly, so Error and the indexer can be reached only through an
        /// IDataErrorInfo reference. Error depends on IsinRow alone, whatever DESCRIPTION holds.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                if (IsinRow == true)
                    return "Description already Exist";
                else
                    return "";
            }
        }
        /// <summary>
        /// Only DESCRIPTION (null or empty) and IsinRow (true) yield messages; any other column
        /// returns an empty string.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string result = string.Empty;
                switch (columnName)
                {
                    case "DESCRIPTION":
                        if (string.IsNullOrEmpty(DESCRIPTION))
                            result = "DESCRIPTION is required";
                        break;
                    case "IsinRow":
                        if (IsinRow)
                            result = "Alreay exists";
                        break;

                }

                return result;
            }
        }

        #endregion IDataErrorInfo implementation
    }
}
