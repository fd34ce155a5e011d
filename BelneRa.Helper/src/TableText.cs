/*
 * Groups a table's header columns, footer rows, a multi-line value and untyped row data.
 * TextPrinting passes this object and its gridData to PrintText separately.
 */
using System.Collections.ObjectModel;

namespace BelneRa.Helper
{
    public class TableText
    {
        public ObservableCollection<SingleText> headercolumns { get; set; }
        public int isMultiLineGrid { get; set; }
        public ObservableCollection<TextRow> gridFooters { get; set; }
        public object gridData { get; set; }
        public TableText()
        {
            headercolumns = new ObservableCollection<SingleText>();
            gridFooters = new ObservableCollection<TextRow>();
        }
    }
}
