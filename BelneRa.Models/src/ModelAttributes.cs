using System;

namespace BelneRa.Models
{
    /// <summary>
    /// Display name of a voucher type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value) { StringValue = value; }
        public string StringValue { get; }
    }

    /// <summary>
    /// Two-letter voucher code of a voucher type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringAbbValueAttribute : Attribute
    {
        public StringAbbValueAttribute(string value) { StringAbbValue = value; }
        public string StringAbbValue { get; }
    }

    /// <summary>
    /// The voucher type that reverses the marked one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReverseVoucherTypeAttribute : Attribute
    {
        public ReverseVoucherTypeAttribute(VoucherTypeEnum value) { ReverseVoucherType = value; }
        public VoucherTypeEnum ReverseVoucherType { get; }
    }

    /// <summary>
    /// Marks a property that holds view or tree state rather than table data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnorePropertyAttribute : Attribute
    {
        public IgnorePropertyAttribute(bool value) { IgnoreProperty = value; }
        public bool IgnoreProperty { get; }
    }
}
