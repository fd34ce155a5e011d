/*
 * Bundles a user's login name and password with their profile, system settings, several connection
 * strings and an order-sync URL, as settable properties with no logic.
 */
namespace BelneRa.Models
{
    public class ConnectingUser
    {
        public string user { get; set; }
        public string password { get; set; }
        public UserProfile userProfile { get; set; }
        public string userConnectionString { get; set; }
        public string GlobalConnectionString { get; set; }
        public string MasterDBConnectionString { get; set; }
        public string ORDERSYNCURL { get; set; }
        public string CentralConnectionString { get; set; }
       public SystemSettings systemsettings { get; set; }

    }
}
