/*
 * A named setting whose value is typed object, so readers must cast it.
 */
namespace BelneRa.Models
{
    public class IDynamicSetting
    {
        public string ValueName { get; set; }
        public object Value { get; set; }
    }
}
