/*
 * Checks an update server and a license server for this application and publishes the results
 * through static properties, so any instance's check is visible to all code that reads them. Build
 * and license data live as one JSON document in the AppBuildNo column of the SETTING table.
 * CheckAppVersion compares that document with the running assembly's build number, and GetLicense
 * merges server license fields into it; both save it back through UpdateDatabaseVersion.
 * CheckLicense and BackupLog post JSON reports built from GlobalClass company, branch and terminal
 * data, so GlobalClass.company must be populated before any license call.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Helper;
using BelneRa.Models;
using Dapper;
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace BelneRa.BusinessModels
{
    public class UpdateModule
    {
        /// <summary>
        /// Remote files are addressed as BaseUrl + app folder + file name, so the folder name
        /// passed in must match the server layout.
        /// </summary>
        private static string BaseUrl = "http://updates.example:1060/";
        private static string LicenseUrl = "http://updates.example:1070/";
        /// <summary>
        /// UpdateLevel and NeedUpdate are only ever raised here (to 1 and true) and never cleared,
        /// so they stay set for the life of the process.
        /// </summary>
        public static byte UpdateLevel { get; set; }
        public static bool NeedUpdate { get; set; }
        public static bool LicenseExpired { get; set; }
        public static string LicenseMessage { get; set; }
        private IInitialDal _initialDal { get; } 

        public UpdateModule(IInitialDal initialDal)
        {
            _initialDal = initialDal;
        }
        /// <summary>
        /// Downloads the remote UpdateInfo.txt over the local RepairInfo.txt and sets UpdateLevel
        /// to 1 when its date is later than the one in LastCheck.txt; it never writes
        /// LastCheck.txt, and download or date-parse failures reach the caller.
        /// </summary>
        public async Task UpdateCheck(string App, string AppName = "POS")
        {
            // Parts are joined directly, so AppPath must already end with a path separator.
            string AppSpecificPath = _initialDal.AppPath + AppName + "\\";
            // Used when LastCheck.txt is absent, so any later remote date counts as an update.
            DateTime LastUpdateDate = new DateTime(2000, 01, 01);
            if (File.Exists(AppSpecificPath + "LastCheck.txt"))
                LastUpdateDate = DateTime.Parse(File.ReadAllText(AppSpecificPath + "LastCheck.txt"));

            try
            {
                using (var client = new WebClient())
                {
                    await client.DownloadFileTaskAsync(new Uri(BaseUrl + App + "/UpdateInfo.txt"), AppSpecificPath + "RepairInfo.txt");
                    if (File.Exists(AppSpecificPath + "RepairInfo.txt"))
                    {
                        if (DateTime.Parse(File.ReadAllText(AppSpecificPath + "RepairInfo.txt")) > LastUpdateDate)
                            UpdateLevel = 1;
                    }
                }
            }
            catch (Exception exe)
            {
                throw exe;
            }
        }
        /// <summary>
        /// conUser is dereferenced at once, so callers must pass one despite the null default.
        /// Example: stored BACKEND 120 and assembly build 118 sets NeedUpdate; stored 115 writes
        /// 118 back to the database; equal values do nothing.
        /// </summary>
        public void CheckAppVersion(string AppName = "POS", ConnectingUser conUser = null)
        {
            dynamic setting = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(conUser.systemsettings.AppBuildNo);
            if (AppName == "POS")
            {
                if (setting.BACKEND > System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build)
                    NeedUpdate = true;
                else if (setting.BACKEND < System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build)
                {
                    // Recording the newer build makes later runs of this build see equal values
                    // and skip the write.
                    setting.BACKEND = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;
                    UpdateDatabaseVersion(setting);

                }
            }
            else if (AppName == "MELBERO")
            {
                if (setting.BILLING > System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build)
                    NeedUpdate = true;
                else if (setting.BILLING < System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build)
                {
                    setting.BILLING = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;
                    UpdateDatabaseVersion(setting);
                }
            }
            // Runs for every AppName and reads the license keys that GetLicense stored earlier.
            if (setting.CheckOnlineLicense == 1 && 
                (setting.LicenseExpiryDate < GlobalClass.ServerDate))
            {
                LicenseExpired = true;
            }
        }
        public void UpdateDatabaseVersion(dynamic VersionInfo)
        {
            // The UPDATE has no WHERE clause, so every SETTING row receives the same JSON; the
            // whole object is serialized, so keys this code does not touch are kept.
            using (var multiple = new SqlConnection(_initialDal.GetInitialConnection()))
                multiple.Execute("UPDATE SETTING SET AppBuildNo = @AppBuildNo", new { AppBuildNo = Newtonsoft.Json.JsonConvert.SerializeObject(VersionInfo) });
        }
        /// <summary>
        /// Asks the license server for this company's license, identified by VAT and name. Failures
        /// are returned as an error response rather than thrown.
        /// </summary>
        public async Task<FunctionResponse> GetLicense(ConnectingUser conUser)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(LicenseUrl + "api/getlicense?clientid=" + GlobalClass.company.VAT + "&clientname=" + GlobalClass.company.NAME);
                request.Method = "Get";
                request.ContentType = "application/json";

                using (StreamReader reader = new StreamReader(((HttpWebResponse)await request.GetResponseAsync()).GetResponseStream()))
                {
                    var jsonString = reader.ReadToEnd();
                    LicenseInfo license = Newtonsoft.Json.JsonConvert.DeserializeObject<LicenseInfo>(jsonString);
                    // Only an active online check is stored; otherwise the saved JSON keeps
                    // whatever values it had.
                    if (license.CheckOnlineLicense == 1)
                    {
                        var jsonObject = Newtonsoft.Json.JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(conUser.systemsettings.AppBuildNo);
                        // A missing key is added and an existing one overwritten, so the stored
                        // JSON ends with exactly one entry for each license field.
                        if (jsonObject["CheckOnlineLicense"] == null)
                            jsonObject.Add("CheckOnlineLicense", license.CheckOnlineLicense);
                        else
                            jsonObject["CheckOnlineLicense"] = license.CheckOnlineLicense;
                        if (jsonObject["LicenseExpiryDate"] == null)
                            jsonObject.Add("LicenseExpiryDate", license.LicenseExpiryDate);
                        else
                            jsonObject["LicenseExpiryDate"] = license.LicenseExpiryDate;
                        UpdateDatabaseVersion(jsonObject.ToObject<dynamic>());
                    }
                    // Unlike CheckAppVersion, this assignment can also clear LicenseExpired, since
                    // it is recomputed from the server reply on every call.
                    LicenseExpired = (license.CheckOnlineLicense == 1 && license.LicenseExpiryDate < GlobalClass.ServerDate);
                    LicenseMessage = license.LicenseMessage;
                    return new FunctionResponse { status = "ok", result = "updated in sql" };
                }
            }
            catch (Exception exe)
            {
                return new FunctionResponse { status = "error", result = exe.Message, message = exe.Message };
            }
        }
        /// <summary>
        /// Posts this client's identity and build to the license server; "POS" maps to BACKEND and
        /// any other name to BILLING. On success the raw HttpWebResponse is handed back unread in
        /// result.
        /// </summary>
        public async Task<FunctionResponse> CheckLicense(string AppName  = "POS")
        {
            try
            {
                LicenseInfo ldata = new LicenseInfo
                {
                    CompanyName = GlobalClass.company.NAME,
                    CompanyPan = GlobalClass.company.VAT,
                    Branch = GlobalClass.DIVISION,
                    Terminal = GlobalClass.Terminal,
                    AppName = AppName == "POS" ? "BACKEND" : "BILLING",
                    HostName = System.Environment.GetEnvironmentVariable("COMPUTERNAME"),
                    BuildNo = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build
                };

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(LicenseUrl + "api/checklicense");
                // ContentLength is taken from the encoded byte count and must be set before the
                // request stream is opened.
                byte[] data = Encoding.ASCII.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(ldata));
                request.Method = "POST";
                request.ContentType = "application/json";
                request.ContentLength = data.Length;
                using (var stream = await request.GetRequestStreamAsync())
                    stream.Write(data, 0, data.Length);
                var xres = (HttpWebResponse)await request.GetResponseAsync();
                return new FunctionResponse { status = "ok", result = xres };
            }
            catch (Exception exe)
            {
                return new FunctionResponse { status = "error", result = exe, message = exe.Message };
            }
        }
        /// <summary>
        /// Reports a backup event for the current fiscal year and machine. The response is not
        /// read, and any failure is rethrown to the caller.
        /// </summary>
        public async Task BackupLog()
        {
            try
            {
                var rpt = new { companypan = GlobalClass.company.VAT, branch = GlobalClass.DIVISION, fiscalyear = GlobalClass.CurFiscalYear.PhiscalID, pcname = System.Environment.GetEnvironmentVariable("COMPUTERNAME") };
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(LicenseUrl + "api/clientbackuplog");
                byte[] data = Encoding.ASCII.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(rpt));
                request.Method = "POST";
                request.ContentType = "application/json";
                request.ContentLength = data.Length;
                using (var stream = await request.GetRequestStreamAsync())
                    stream.Write(data, 0, data.Length);
                var xres = (HttpWebResponse)await request.GetResponseAsync();
            }
            catch (Exception exe)
            {
                throw exe;
            }
        }
        /// <summary>
        /// Static, so report formats can be fetched without a data layer; the default folder
        /// selects which app's formats are downloaded from BaseUrl.
        /// </summary>
        public static async Task<string> GetReportFormat(string reportName, string App = "POS Backend Update")
        {
            using (var client = new WebClient())
            {
                return await client.DownloadStringTaskAsync(new Uri(BaseUrl + App + "/ReportFormats/" + reportName + ".txt"));
            }
        }
    }
}
