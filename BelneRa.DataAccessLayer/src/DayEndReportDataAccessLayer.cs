/*
 * Holds day-end report data in memory. DayEndReport extends TDayEnd with lists of sessions, bill
 * tenders and account values, and a TerminalSalesList whose entries carry the same three kinds of
 * list for one terminal, named by TerminalName and TerminalID.
 */
using Dapper;
using BelneRa.Core;
using BelneRa.Helper;
using BelneRa.Models;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BelneRa.DataAccessLayer
{
    public class DayEndReport : TDayEnd
    {
        /// <summary>
        /// Every list here and in TerminalSales is created empty with its object, so callers can
        /// add items without checking for null first.
        /// </summary>
        public List<TerminalSales> TerminalSalesList = new List<TerminalSales>();
        public List<TSession> SessionList = new List<TSession>();
        public List<TBillTender> BillTenderList = new List<TBillTender>();
        public List<AccountValue> AccountValueList = new List<AccountValue>();

    }
    public class TerminalSales
    {
        public string TerminalName { get; set; }
        public string TerminalID { get; set; }
        public List<TSession> SessionList = new List<TSession>();
        public List<TBillTender> BillTenderList = new List<TBillTender>();
        public List<AccountValue> AccountValueList = new List<AccountValue>();

    }
}
