/*
 * A struct pairing default and alternate label text; assignments copy both values.
 */
namespace BelneRa.Models
{
    public struct LabelALternate
    {
        public string DEFAULTTEXT { get; set; }
        public string ALTERNATETEXT { get; set; }
    }
}
