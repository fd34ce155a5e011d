/*
 * Plain holder for a text with short width and position values.
 */
namespace BelneRa.Helper
{
    class WrapFields
    {
        public string Text { get; set; }
        public short Width { get; set; }
        public short Position { get; set; }
    }
}
