using System;

namespace BelneRa.BusinessModels
{
    /// <summary>
    /// The licence service's message, both ways (UpdateModule): CheckLicense sends the client's
    /// details; GetLicense reads CheckOnlineLicense, LicenseExpiryDate and LicenseMessage back.
    /// </summary>
    public class LicenseInfo
    {
        public string CompanyName { get; set; }
        public string CompanyPan { get; set; }
        public string Branch { get; set; }
        public string Terminal { get; set; }
        public string AppName { get; set; }
        public string HostName { get; set; }
        public int BuildNo { get; set; }
        public int CheckOnlineLicense { get; set; }
        public DateTime LicenseExpiryDate { get; set; }
        public string LicenseMessage { get; set; }
    }
}
