/*
 * Holds a header's titles, MultiText lines and TextRow lines, all created empty by the
 * constructor; titles and multiTextLines raise OnPropertyChanged when replaced.
 */
using System.Collections.ObjectModel;
using BelneRa.Models;

namespace BelneRa.Helper
{
    public class Header : BaseModel
    {
        private ObservableCollection<SingleText> _titles;
        public ObservableCollection<SingleText> titles 
        {
            get { return _titles; }
            set 
            {
                _titles = value;
                OnPropertyChanged("titles");
            }
        }

        private ObservableCollection<MultiText> _multiTextLines;
        public ObservableCollection<MultiText> multiTextLines 
        {
            get { return _multiTextLines; }
            set 
            {
                _multiTextLines = value;
                OnPropertyChanged("multiTextLines");
            }
        }
        /// <summary>
        /// Unlike the two properties above, replacing this collection raises no change
        /// notification; only changes inside the ObservableCollection itself can be observed.
        /// </summary>
        public ObservableCollection<TextRow> multiColumnLines { get; set; }
        public Header()
        {
            titles = new ObservableCollection<SingleText>();
            multiTextLines = new ObservableCollection<MultiText>();
            multiColumnLines = new ObservableCollection<TextRow>();
        }
    }

}
