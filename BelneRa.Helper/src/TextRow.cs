/*
 * Describes one row of a table: its SingleText columns plus integer underLine and isMultiLine
 * settings. Every setter calls OnPropertyChanged with the property's name. TableText keeps a
 * collection of these as its footer rows.
 */
using System.Collections.ObjectModel;

namespace BelneRa.Helper
{
    public class TextRow : Models.BaseModel
    {
        private ObservableCollection<SingleText> _cols;
        private int _underLine;
        private int _isMultiLine;
        public ObservableCollection<SingleText> cols
        {
            get
            {
                return _cols;
            }
            set
            {
                _cols = value;
                OnPropertyChanged("cols");
            }
        }
        public int underLine
        {
            get
            {
                return _underLine;
            }
            set
            {
                _underLine = value;
                OnPropertyChanged("underLine");
            }
        }
        public int isMultiLine
        {
            get
            {
                return _isMultiLine;
            }
            set
            {
                _isMultiLine = value;
                OnPropertyChanged("isMultiLine");
            }
        }
        /// <summary>
        /// cols starts as an empty collection, so callers can add to it at once; underLine and
        /// isMultiLine stay 0.
        /// </summary>
        public TextRow()
        {
            cols = new ObservableCollection<SingleText>();
        }
    }
}
