/*
 * Keeps the current session's id, terminal, user and computer ids, and start and end times in
 * static properties, so one set of values is shared across the whole process.
 */
using System;

namespace BelneRa.Models
{
    public static class Session
    {
        public static int SessionId { get; set; }
        public static DateTime SessionStartDate { get; set; }
        public static string TerminalId { get; set; }
        public static string UserID { get; set; }
        public static string ComputerID { get; set; }        
        public static DateTime SessionEndDate { get; set; }        
    }    
}
