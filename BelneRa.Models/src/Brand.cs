/*
 * Three brand records in an inheritance chain: Brand derives from BaseModel, Model adds a model id
 * and name to Brand, and BrandModel adds an item code to Model. The id and name setters store the
 * value, then call OnPropertyChanged with the property's own name.
 */
namespace BelneRa.Models
{
    public class Brand: BaseModel
    {
        int _BrandId;
        string _BrandName;
       public int BrandId
        {
            get { return _BrandId; }
            set { _BrandId = value; OnPropertyChanged("BrandId"); }
        }
        public string BrandName
        {
            get { return _BrandName; }
            set { _BrandName = value; OnPropertyChanged("BrandName"); }
        }
        /// <summary>
        /// STAMP, Status and TYPE are plain auto-properties, so setting them calls no
        /// OnPropertyChanged.
        /// </summary>
        public string STAMP { get; set; }
        public int Status { get; set; }
        public string TYPE { get; set; }
    }

    public class Model : Brand
    {
        int _ModelId;
        string _ModelName;
        public int ModelId
        {
            get { return _ModelId; }
            set { _ModelId = value; OnPropertyChanged("ModelId"); }
        }
        public string ModelName
        {
            get { return _ModelName; }
            set { _ModelName = value; OnPropertyChanged("ModelName"); }
        }

    }

    public class BrandModel : Model
    {
        string _MCODE;
        public string MCODE
        {
            get { return _MCODE; }
            set
            {
                _MCODE = value;
            }
        }
        /// <summary>
        /// ItemCode reads and writes the same _MCODE field as MCODE, so they are one value under
        /// two names; neither setter calls OnPropertyChanged.
        /// </summary>
        public string ItemCode
        {
            get { return _MCODE; }
            set { _MCODE = value; }
        }
    }
}
