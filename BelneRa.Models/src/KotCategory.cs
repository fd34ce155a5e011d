/*
 * A category with a byte ID limited to 0 to 255 and a name; both setters call OnPropertyChanged.
 */
namespace BelneRa.Models
{
    public class KotCategory : BaseModel
    {
        private string _NAME;
        private byte _ID;
        public byte ID { get { return _ID; } set { _ID = value; OnPropertyChanged("ID"); } }

        public string NAME { get { return _NAME; } set { _NAME = value; OnPropertyChanged("NAME"); } }
    }
}
