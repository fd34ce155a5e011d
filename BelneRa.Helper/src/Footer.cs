/*
 * Holds two footer line collections, one of TextRow and one of MultiText, both created empty in
 * the constructor so callers can add to them without null checks.
 */
using System.Collections.ObjectModel;

namespace BelneRa.Helper
{
    public class Footer
    {
        public ObservableCollection<TextRow> multiColumnLines { get; set; }
        public ObservableCollection<MultiText> multiTextLines { get; set; }
        public Footer()
        {
            multiColumnLines = new ObservableCollection<TextRow>();
            multiTextLines = new ObservableCollection<MultiText>();
        }
    }

}
