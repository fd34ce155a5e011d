/*
 * Checks whether the current user, workstation and terminal may open a session by reading every
 * open session (no end date) for the current division and fiscal year. The checks run in a fixed
 * order: exact match, same user elsewhere, same computer with another user or terminal, then same
 * terminal with another user or computer. Whichever row is matched first has its fields copied
 * into the shared Session state before returning, so callers read Session for either their own
 * session or the conflicting one. The tuple's string is a message for the user and is empty for
 * ValidSession and NoSession.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using BelneRa.Core;
using BelneRa.Models;

namespace BelneRa.DataAccessLayer
{
    public static partial class GlobalClass
    {
        public static Tuple<SessionCheckType, string> CheckSession()
        {
            using SqlConnection ConMain = new(ConnectionDbInfo.ConnectionString);
            // ConMain.WorkstationId, the client workstation name reported by SqlConnection, is
            // what later comparisons use as this computer's ID.
            List<dynamic>? queryData = ConMain.Query("SELECT SESSIONID, SESSIONSTARTDATE, TERMINALID, USERID,COMPUTERID FROM SESSION WHERE   SESSIONENDDATE IS NULL AND DIVISION = @DIVISION AND PhiscalID = @PhiscalID", new { DIVISION = GlobalClass.DIVISION, PhiscalID = GlobalClass.CurFiscalYear.PhiscalID }).ToList();

            // An empty result means no open session exists here at all, so the method returns
            // NoSession directly.
            if (queryData != null && queryData.Count() > 0)
            {
                // Find returns the first row, in query order, that matches user, computer and
                // terminal together.
                dynamic? ss = queryData.Find(x => x.USERID == GlobalClass.CurUser.UNAME &&
                                            x.COMPUTERID == ConMain.WorkstationId &&
                                            x.TERMINALID == GlobalClass.Terminal
                );
                if (ss != null)
                {
                    // The resumed session's values are published through Session for the rest of
                    // the program.
                    Session.SessionId = ss.SESSIONID;
                    Session.SessionStartDate = ss.SESSIONSTARTDATE;
                    Session.TerminalId = ss.TERMINALID;
                    Session.UserID = ss.USERID;
                    Session.ComputerID = ss.COMPUTERID;

                    return new Tuple<SessionCheckType, string>(SessionCheckType.ValidSession, "");
                }
                else
                {
                    // Reaching here means no row matches all three values, so any row for this
                    // user differs in computer or terminal.
                    ss = queryData.Find(x => x.USERID == GlobalClass.CurUser.UNAME);
                    // Because a full match was ruled out, a row with the same computer must have a
                    // different terminal, so in practice this condition holds only when the
                    // computer differs.
                    if (ss != null && (ss.COMPUTERID != ConMain.WorkstationId || ss.TERMINALID == GlobalClass.Terminal))
                    {
                        // Session is filled with the other session's data even though the result
                        // reports a conflict.
                        Session.SessionId = ss.SESSIONID;
                        Session.SessionStartDate = ss.SESSIONSTARTDATE;
                        Session.TerminalId = ss.TERMINALID;
                        Session.UserID = ss.USERID;
                        Session.ComputerID = ss.COMPUTERID;

                        return new Tuple<SessionCheckType, string>(SessionCheckType.OtherSessionExist, "User is already logged in  different Computer or terminal");
                    }
                    else
                    {

                        // Only the first open row for this workstation is examined; later rows for
                        // the same computer are not checked.
                        ss = queryData.Find(x => x.COMPUTERID == ConMain.WorkstationId);
                        if (ss != null && ss.USERID != GlobalClass.CurUser.UNAME)
                        {
                            Session.SessionId = ss.SESSIONID;
                            Session.SessionStartDate = ss.SESSIONSTARTDATE;
                            Session.TerminalId = ss.TERMINALID;
                            Session.UserID = ss.USERID;
                            Session.ComputerID = ss.COMPUTERID;
                            return new Tuple<SessionCheckType, string>(SessionCheckType.OtherSessionExist, "This computer has already started session by user " + ss.USERID);
                        }
                        else if (ss != null && ss.TERMINALID != GlobalClass.Terminal)
                        {
                            Session.SessionId = ss.SESSIONID;
                            Session.SessionStartDate = ss.SESSIONSTARTDATE;
                            Session.TerminalId = ss.TERMINALID;
                            Session.UserID = ss.USERID;
                            Session.ComputerID = ss.COMPUTERID;
                            return new Tuple<SessionCheckType, string>(SessionCheckType.OtherSessionExist, "This computer has already started  session with different terminal(" + ss.TERMINALID.ToString() + ")");
                        }
                        else
                        {
                            // Last check: another user or computer holding this terminal; only the
                            // first row for the terminal counts.
                            ss = queryData.Find(x => x.TERMINALID == GlobalClass.Terminal);
                            if (ss != null && (ss.USERID != GlobalClass.CurUser.UNAME || ss.COMPUTERID != ConMain.WorkstationId))
                            {
                                Session.SessionId = ss.SESSIONID;
                                Session.SessionStartDate = ss.SESSIONSTARTDATE;
                                Session.TerminalId = ss.TERMINALID;
                                Session.UserID = ss.USERID;
                                Session.ComputerID = ss.COMPUTERID;
                                return new Tuple<SessionCheckType, string>(SessionCheckType.OtherSessionExist, "This terminal has already started  session  by different user/Computer");
                            }
                            else
                            {
                                // No open row conflicts, so a new session may be started.
                                return new Tuple<SessionCheckType, string>(SessionCheckType.NoSession, "");
                            }

                        }
                    }



                }
            }
            else
            {
                return new Tuple<SessionCheckType, string>(SessionCheckType.NoSession, "");
            }

        }

    }
}
