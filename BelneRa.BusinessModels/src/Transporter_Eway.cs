/*
 * Groups transport details for one VCHRNO as settable properties with no logic. Most fields,
 * including TOTALBOX and DRIVERNO, are strings, so nothing here checks that they hold numbers.
 */
namespace BelneRa.BusinessModels
{
    using System;
   
    
   
    public class Transporter_Eway
    {
        public int ID { get; set; }
        public string VCHRNO { get; set; }
        public string TRANSPORTER { get; set; }
        public string VEHICLENO { get; set; }
        public string PERSON { get; set; }
        public string VEHICLENAME { get; set; }
        public string DRIVERNO { get; set; }
        public string DRIVERNAME { get; set; }
        public string TOTALBOX { get; set; }
        public string MODE { get; set; }
        public string LRNO { get; set; }
        /// <summary>
        /// LRDATE is nullable and stays null when not set, whereas STAMP falls back to
        /// DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> LRDATE { get; set; }
        public System.DateTime STAMP { get; set; }
        /// <summary>
        /// DISTANCE and TOTALWEIGHT are decimals that start at 0, and this class fixes no unit for
        /// either.
        /// </summary>
        public decimal DISTANCE { get; set; }
        public string EWAYNO { get; set; }
        public string COMPANYID { get; set; }
        public decimal TOTALWEIGHT { get; set; }
        public string TRANSPORTERID { get; set; }
    }
}
