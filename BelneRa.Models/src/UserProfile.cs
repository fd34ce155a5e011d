using System.Collections.Generic;

namespace BelneRa.Models
{
    /// <summary>
    /// The signed-in user's company, fiscal year, division, warehouse and rights, carried by
    /// ConnectingUser.
    /// </summary>
    public class UserProfile
    {
        public string username { get; set; }
        public Company CompanyInfo { get; set; }
        public FiscalYear PhiscalYearInfo { get; set; }
        public string userDivision { get; set; }
        public string userWarehouse { get; set; }
        public string PCL { get; set; }
        public int? RateGroupId { get; set; }
        public List<userRight> userRights { get; set; } = new List<userRight>();
        public dynamic menuRights { get; set; }
    }

    /// <summary>
    /// One named user right and its value.
    /// </summary>
    public class userRight
    {
        public string right { get; set; }
        public string value { get; set; }
    }
}
