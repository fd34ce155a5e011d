using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// A TERMINALCATEGORY row as the purchase order's category list reads it (CNAME as CATNAME).
    /// </summary>
    public class TCategory : BaseModel
    {
        private string _CATNAME;
        public string CATNAME
        {
            get { return _CATNAME; }
            set { _CATNAME = value; OnPropertyChanged("CATNAME"); }
        }
    }
}
