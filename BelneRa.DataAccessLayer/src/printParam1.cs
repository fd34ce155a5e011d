/*
 * Holds a title and a vname string as plain settable properties, with no logic or validation.
 */
using BelneRa.DataAccessLayer;
using BelneRa.Models;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using static System.Net.WebRequestMethods;

namespace BelneRa.DataAccessLayer
{
    public class printParam1
    {
        public string title { get; set; }
        public string vname { get; set; }
    }
}
