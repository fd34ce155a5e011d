/*
 * Holds one voucher series' display prefix, name and type, filling them through GlobalClass
 * lookups. Setting VoucherMainPrefix derives the type from that prefix. The type-based constructor
 * fills the name, main prefix and reverse type from GlobalClass.GetDefaultVoucherName.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Models;

namespace BelneRa.BusinessModels
{
    public class VoucherSeries
    {
        private string _Prefix;
        private VoucherTypeEnum _VoucherType;
        private string _voucherName;
        private string _VoucherMainPrefix;
        private VoucherTypeEnum _reverseVouchertype;

        public string Prefix
        {
            get { return _Prefix; }
            set { _Prefix = value; }
        }

        public VoucherTypeEnum Voucher_Type
        {
            get
            {
                return _VoucherType;
            }
            set
            {
                _VoucherType = value;
            }
        }

        public string VoucherName
        {
            get
            {
                return _voucherName;
            }
            set
            {
                _voucherName = value;
            }
        }

        public string VoucherMainPrefix
        {
            get
            {
                return _VoucherMainPrefix;
            }
            set
            {
                _VoucherMainPrefix = value;
                // The type is re-derived on every assignment, so setting Voucher_Type and then
                // VoucherMainPrefix discards the explicit type.
                _VoucherType = GlobalClass.GetVoucherType(_VoucherMainPrefix);
            }
        }

        public VoucherSeries()
        { }

        public VoucherSeries(VoucherTypeEnum vtype)
        {
            var userinfo = GlobalClass.GetDefaultVoucherName(vtype, "");
            VoucherName = userinfo.Item2;
            // Writes the backing field rather than the property, so GetVoucherType is not called
            // here and the type comes from vtype instead.
            _VoucherMainPrefix = userinfo.Item3;
            _reverseVouchertype = userinfo.Item4;
            _VoucherType = vtype;
        }

        public override string ToString()
        {
            // Neither constructor sets Prefix, so this returns null until Prefix is assigned.
            return this.Prefix;
        }
    }
}
