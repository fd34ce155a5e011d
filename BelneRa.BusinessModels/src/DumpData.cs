/*
 * Saves a transaction model as JSON to a ".bks" file under the user's roaming application-data
 * folder, and reads that file back to restore either the product lines or the transaction lines
 * into a live model. The file name comes from VoucherPrefix, so each prefix has one dump file, and
 * every save overwrites it. Every method catches its own exceptions and reports the method name
 * and message to VELLENOErrorHandler, so callers are never told that a save or load failed.
 */
using Newtonsoft.Json;
using BelneRa.Helper;
using BelneRa.Models;

namespace BelneRa.BusinessModels;

public static class DumpData
{
    /// <summary>
    /// Built with a backslash separator, so the path takes the Windows form.
    /// </summary>
    private static string appDataPath =
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VELLENO\\POS";

    public static void SaveDumpData(TrnMainBaseModel trnMainBaseModelObj)
    {
        try
        {
            if (trnMainBaseModelObj == null)
            {
                return;
            }

            // The date and time stamps go on the object returned by Clone, not directly on the
            // argument.
            var clonedMainBaseModel = trnMainBaseModelObj.Clone() as TrnMainBaseModel;
            // Sets the current date and time
            clonedMainBaseModel.TRNDATE = DateTime.Today;
            // "hh:mm tt" gives a 12-hour clock with a designator, e.g. 14:05 is written as "02:05
            // PM".
            clonedMainBaseModel.TRNTIME = DateTime.Now.ToString("hh:mm tt");


            var fileNameName = clonedMainBaseModel.VoucherPrefix + ".bks";
            // CreateDirectory does nothing if the folder exists; the first save needs it before
            // WriteAllText can create the file.
            Directory.CreateDirectory(appDataPath);
            File.WriteAllText(appDataPath + "\\" + fileNameName, JsonConvert.SerializeObject(clonedMainBaseModel));
        }
        catch (Exception ex)
        {
            VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("SaveDumpData", ex.Message));
        }
    }

    public static void LoadProdFromDump(TrnMainBaseModel trnMainBaseModelObj)
    {
        try
        {
            // A restore happens only for a "NEW" entry (any letter case) dated today; a null or
            // empty Mode, or any other mode or date, returns with the model untouched.
            if (string.IsNullOrEmpty(trnMainBaseModelObj.Mode))
                return;
            if (trnMainBaseModelObj.Mode.ToUpper() != "NEW")
                return;
            if (trnMainBaseModelObj.TRNDATE.Date != DateTime.Today.Date)
                return;

            var fileNameName = trnMainBaseModelObj.VoucherPrefix + ".bks";

            // If no dump exists for this prefix, ReadAllText throws and the catch below reports
            // it.
            var jsonString = File.ReadAllText(appDataPath + "\\" + fileNameName);
            var model = JsonConvert.DeserializeObject<TrnMainBaseModel>(jsonString);
            if (model != null)
            {
                // Reseting date and division according to current,since main model date and bsdate can't be empty
                model.TRNDATE = trnMainBaseModelObj.TRNDATE;
                model.BSDATE = trnMainBaseModelObj.BSDATE;
                model.DIVISION = trnMainBaseModelObj.DIVISION;
                // ProdList is the only value written back into the caller's model.
                trnMainBaseModelObj.ProdList = model.ProdList;
            }
        }
        catch (Exception ex)
        {
            VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("LoadProdFromDump", ex.Message));
        }
    }

    public static void LoadTranFromDump(TrnMainBaseModel trnMainBaseModelObj)
    {
        try
        {
            // Unlike LoadProdFromDump, there is no mode or date check, and only TrntranList is
            // copied into the model.
            var fileNameName = trnMainBaseModelObj.VoucherPrefix + ".bks";
            var jsonString = File.ReadAllText(appDataPath + "\\" + fileNameName);
            var model = JsonConvert.DeserializeObject<TrnMainBaseModel>(jsonString);
            if (model != null) trnMainBaseModelObj.TrntranList = model.TrntranList;
        }
        catch (Exception ex)
        {
            VELLENOErrorHandler.OnErrorCaught(new VellenoExceptionArgs("LoadProdFromDump", ex.Message));
        }
    }
}
