/*
 * An alternate-unit row implementing IAltUnit. CONFACTOR is an int, and ISBASE, ISDEFAULT and
 * ISDEFAULTPRATE are int flags rather than bools.
 */
namespace BelneRa.Models
{
    public class ItemAltUnit : IAltUnit
    {
        public string ALTUNIT { get; set; }
        public int CONFACTOR { get; set; }
        public int ISBASE { get; set; }
        public int ISDEFAULT { get; set; }
        public int ISDEFAULTPRATE { get; set; }
        public string MCODE { get; set; }
        public decimal PRATE { get; set; }
        public decimal RATE { get; set; }
    }
}
