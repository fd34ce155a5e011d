using BelneRa.Models;
using System;
using System.IO;


namespace BelneRa.Helper
{
    public static class LogError
    {
        /// <summary>
        /// Appends one line as "&lt;local time&gt; : text" and creates the file if it is missing.
        /// Returns false instead of throwing on any failure.
        /// </summary>
        public static bool appendText(string path, string text)
        {
            bool status = false;
            try
            {


                if (!File.Exists(path))
                {
                    // Create a file to write to.   
                    using (StreamWriter sw = File.CreateText(path))
                    {
                        // DateTime.Now.ToString() follows the current culture, so the timestamp
                        // format varies between machines.
                        sw.WriteLine(DateTime.Now.ToString() + " : " + text);
                        status = true;

                    }

                }
                else
                {
                    // This text is always added, making the file longer over time  
                    // if it is not deleted.  
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine(DateTime.Now.ToString() + " : " + text);
                        status = true;

                    }
                }
                return status;

            }
            catch(Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Writes to error.log in the given folder as "&lt;time&gt; : method : message". Unlike the
        /// other overload, failures are rethrown as VellenoExcecption carrying only the message.
        /// </summary>
        public static bool appendText(string appDataFolder,string method,string message)
        {
            bool status = false;
            try
            {
                // The folder must already exist; only the file is created here.
                string path = System.IO.Path.Combine(appDataFolder, "error.log");


                if (!File.Exists(path))
                {
                    // Create a file to write to.   
                    using (StreamWriter sw = File.CreateText(path))
                    {
                        sw.WriteLine(DateTime.Now.ToString() + " : " + method + " : " + message);
                        status = true;

                    }

                }
                else
                {
                    // This text is always added, making the file longer over time  
                    // if it is not deleted.  
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        sw.WriteLine(DateTime.Now.ToString() +" : " + method +" : "+ message);
                        status = true;

                    }
                }
                return status;

            }
            catch(Exception ex)
            {
                throw new VellenoExcecption("LogError", ex.Message);
            }

        }
    }
}
