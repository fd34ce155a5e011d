using BelneRa.DataAccessLayer;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// Conversions of typed text: null, empty or non-numeric text gives 0 (through GParse).
    /// </summary>
    public static class StringExtensions
    {
        public static decimal ToDecimal(this string value)
        {
            return GParse.ToDecimal(value);
        }
    }
}
