/*
 * Adds a selectable IsChecked flag to TCostCenter; its setter calls no OnPropertyChanged.
 */
namespace BelneRa.Models
{
    public class CostCenterCheck:TCostCenter
    {
        bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

    }

}
