using System;

namespace BelneRa.Models
{
    /// <summary>
    /// A vehicle held as a BARCODE_DETAIL row: its barcode, engine, chassis and registration
    /// numbers, and the purchase voucher (pvchrno) that brought it in.
    /// </summary>
    public class Vehicle : BaseModel
    {
        public string Mcode { get; set; }
        public string Barcode { get; set; }
        public string EngineNumber { get; set; }
        public string ChasisNumber { get; set; }
        public string RegistrationNumber { get; set; }
        public string Model { get; set; }
        public string Color { get; set; }
        public string Remarks { get; set; }
        public DateTime edate { get; set; }
        public string type { get; set; }
        public string pvchrno { get; set; }
    }
}
