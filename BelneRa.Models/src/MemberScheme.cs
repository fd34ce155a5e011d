/*
 * A scheme model pairing SCHEMEID with NAME, where each setter stores its value and then calls
 * OnPropertyChanged with its own property name.
 */
namespace BelneRa.Models
{
    public class MemberScheme : BaseModel
    {
        #region Private fields

        private string _SCHEMEID;
        private string _NAME;
        #endregion Private fields

        #region Public propertties

        public string SCHEMEID { get { return _SCHEMEID; } set { _SCHEMEID = value; OnPropertyChanged("SCHEMEID"); } }
        public string NAME { get { return _NAME; } set { _NAME = value; OnPropertyChanged("NAME"); } }

        #endregion Public propertties
    }
}
