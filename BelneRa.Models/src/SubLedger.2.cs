/*
 * Plain data holder with three settable string properties and no behavior.
 */
namespace BelneRa.Models
{
    public class SubLedger
    {
        public string? SL_ACID { get; set; }

        /// <summary>
        /// The only property declared non-nullable.
        /// </summary>
        public string SL_ACNAME { get; set; }

        public string? PANNO { get; set; }
    }
}
