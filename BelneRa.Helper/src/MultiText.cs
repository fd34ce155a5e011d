/*
 * Holds left, center and right text, a length for each, and a font size, as a BaseModel so that
 * changes to them can be reported.
 */
using BelneRa.Models;

namespace BelneRa.Helper
{
    public class MultiText : BaseModel
    {
        #region properties definition

        /// <summary>
        /// Each setter stores the value first and then calls OnPropertyChanged with a hard-coded
        /// name that must match its property; renaming a property means changing this string too,
        /// or listeners hear about a name that no longer exists. Setters notify even when the new
        /// value equals the old one.
        /// </summary>
        private int _FontSize;
        public int FontSize
        {
            get { return _FontSize; }
            set
            {
                _FontSize = value;
                OnPropertyChanged("FontSize");
            }
        }

        private string _leftText;
        public string leftText
        {
            get { return _leftText; }
            set
            {
                _leftText = value;
                OnPropertyChanged("leftText");
            }
        }

        private string _rightText;
        public string rightText
        {
            get { return _rightText; }
            set
            {
                _rightText = value;
                OnPropertyChanged("rightText");
            }
        }

        private string _centerText;
        public string centerText
        {
            get { return _centerText; }
            set
            {
                _centerText = value;
                OnPropertyChanged("centerText");
            }
        }

        private int _leftlength;
        public int leftlength
        {
            get { return _leftlength; }
            set
            {
                _leftlength = value;
                OnPropertyChanged("leftlength");
            }
        }

        private int _rightlength;
        public int rightlength
        {
            get { return _rightlength; }
            set
            {
                _rightlength = value;
                OnPropertyChanged("rightlength");
            }
        }

        private int _centerlength;
        public int centerlength
        {
            get { return _centerlength; }
            set
            {
                _centerlength = value;
                OnPropertyChanged("centerlength");
            }
        }


        #endregion
    }

}
