/*
 * Pairs an MCODE with a decimal CONFACTOR and two decimal rates, RATE and RATE_B.
 */
namespace BelneRa.Models.Models
{
    public class RateGroupDto
    {
        public string MCODE { get; set; }
        public decimal CONFACTOR { get; set; }
        public decimal RATE { get; set; }
        public decimal RATE_B { get; set; }
    }
}
