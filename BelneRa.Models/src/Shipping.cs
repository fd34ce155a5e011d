/*
 * Defines three data holders that derive from BaseModel. ShippingInfo sends its recipient, agent
 * and delivery date setters through OnPropertyChanged. Its voucher, division and identifier
 * strings, and every property of ShipToDetail and WareHouseDetail, are plain auto-properties that
 * report nothing when changed. No type here checks or links to the others; callers fill them one
 * field at a time.
 */
using System;

namespace BelneRa.Models
{
    public class ShippingInfo : BaseModel
    {
        int _DeliveryAgent;
        string _RecipientName;
        string _RecipientAddress;
        string _RecipientMobile;
        /// <summary>
        /// DateTime.Today is read when each instance is created, so a new ShippingInfo starts with
        /// that day's date at midnight rather than DateTime.MinValue.
        /// </summary>
        DateTime _DeliveryDate = DateTime.Today;
        /// <summary>
        /// These three auto-properties skip OnPropertyChanged, so a view bound to them only sees
        /// the values present when it first reads them.
        /// </summary>
        public string VCHRNO { get; set; }
        public string DIVISION { get; set; }
        public String PHISCALID { get; set; }
        public int DeliveryAgent
        {
            get => _DeliveryAgent;
            set
            {
                // Setters store the value and then notify on every assignment, even when the new
                // value equals the old one.
                _DeliveryAgent = value;
                OnPropertyChanged("DeliveryAgent");
            }
        }

        public string RecipientName
        {
            get => _RecipientName;
            set
            {
                _RecipientName = value;
                OnPropertyChanged("RecipientName");
            }
        }

        public string RecipientAddress
        {
            get => _RecipientAddress;
            set
            {
                _RecipientAddress = value;
                OnPropertyChanged("RecipientAddress");
            }
        }

        public string RecipientMobile
        {
            get => _RecipientMobile;
            set
            {
                _RecipientMobile = value;
                OnPropertyChanged("RecipientMobile");
            }
        }

        public DateTime DeliveryDate
        {
            get => _DeliveryDate;
            set
            {
                _DeliveryDate = value;
                OnPropertyChanged("DeliveryDate");
            }
        }
    }

    public class ShipToDetail : BaseModel
    {
        public string ACNAME { get; set; }
        public string ADDRESS { get; set; }
        public string ADDRESS2 { get; set; }
        public string AREA { get; set; }
        public string LANDMARK { get; set; }
        public string CITY { get; set; }
        public string PINCODE { get; set; }
        public string MOBILE { get; set; }
        public string EMAIL { get; set; }
        public string CUSTOMERTYPE { get; set; }
        public string STATE { get; set; }
        public string STATENAME { get; set; }
    }

    public class WareHouseDetail : BaseModel
    {
        public string ADDRESS { get; set; }
        public string DIVISION { get; set; }
        public string GSTNO { get; set; }
        public string NAME { get; set; }
        public string PHONE { get; set; }
        public string POSTALCODE { get; set; }
        public string REMARKS { get; set; }
        public string STATE { get; set; }
        public string STATENAME { get; set; }
        public int STATUS { get; set; }
        public string VATNO { get; set; }
        public string WarehouseType { get; set; }
    }
}
