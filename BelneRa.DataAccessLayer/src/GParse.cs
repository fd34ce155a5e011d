using System;
using System.Globalization;

namespace BelneRa.DataAccessLayer
{
    /// <summary>
    /// Null-tolerant conversions of database and text values: null, DBNull or text that is no
    /// number give 0.
    /// </summary>
    public static class GParse
    {
        public static int ToInteger(object value)
        {
            return (int)ToDecimal(value);
        }

        public static double ToDouble(object value)
        {
            return (double)ToDecimal(value);
        }

        public static decimal ToDecimal(object value)
        {
            if (value == null || value == DBNull.Value)
                return 0;
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToDecimal(value, CultureInfo.InvariantCulture); }
                catch (Exception) { return 0; }
            }
            return decimal.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : 0;
        }

        /// <summary>
        /// The text itself, or DBNull for a null or empty text, as a command parameter value.
        /// </summary>
        public static object GetStringOrDBNull(string value)
        {
            return string.IsNullOrEmpty(value) ? DBNull.Value : value;
        }
    }
}
