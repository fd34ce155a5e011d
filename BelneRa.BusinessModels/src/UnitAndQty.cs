using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// The unit chosen on a voucher line (TrnProd.unitQty): ConversionFactor is the number of base
    /// units in one alternate unit, so a base quantity divided by it gives the alternate quantity.
    /// </summary>
    public class UnitAndQty : BaseModel
    {
        private decimal _ConversionFactor;
        public decimal ConversionFactor
        {
            get { return _ConversionFactor; }
            set { _ConversionFactor = value; OnPropertyChanged("ConversionFactor"); }
        }
    }
}
