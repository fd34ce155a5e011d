/*
 * Holds a user's default rights as three JSON strings beside the user name. Each setter stores its
 * value, then calls OnPropertyChanged with the property's name.
 */
namespace BelneRa.Models
{
    public class DefaultUserRightsModel : BaseModel
    {
        string _User;
        string _AdditionalInfoJson;
        string _MenuJson;
        string _BillMenuJson;

        public string User
        {
            get { return _User; }
            set { _User = value; OnPropertyChanged("User"); }
        }
        /// <summary>
        /// The JSON is kept as raw text: nothing here parses or validates it, so malformed JSON
        /// surfaces only in whatever reads it.
        /// </summary>
        public string AdditionalInfoJson
        {
            get { return _AdditionalInfoJson; }
            set { _AdditionalInfoJson = value; OnPropertyChanged("AdditionalInfoJson"); }
        }
        public string MenuJson
        {
            get { return _MenuJson; }
            set { _MenuJson = value; OnPropertyChanged("MenuJson"); }
        }
        public string BillMenuJson
        {
            get { return _BillMenuJson; }
            set { _BillMenuJson = value; OnPropertyChanged("BillMenuJson"); }
        }
    }
}
