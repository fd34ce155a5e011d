/*
 * Request and response envelopes for a mode-based call style. A request names a mode and carries
 * data, either as object or typed as T. A response reports status, result, message and any
 * exception. The generic response starts out as an error until a caller sets it, while the
 * non-generic one starts with every member at its default.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace BelneRa.Models
{
    public class FunctionRequest
    {
        public string mode { get; set; }
        public object data { get; set; }
    }

    public class FunctionRequest<T>
    {
        public string mode { get; set; }
        public T data { get; set; }
    }

    public class FunctionResponse<T>
    {
        public string status { get; set; }
        public T result { get; set; }
        public string Message { get; set; }
        public string RefNo { get; set; }
        public string Location { get; set; }
        public object result2 { get; set; }
        public System.Exception Ex { get; set; }
        /// <summary>
        /// A handler that returns this without setting the fields reports failure rather than
        /// success.
        /// </summary>
        public FunctionResponse()
        {
            status = "error";
            Message = "Response not set";
        }
    }
    public class FunctionResponse
    {
        public string filePath;
        public string status { get; set; }
        public string data { get; set; }
        /// <summary>
        /// success starts false and status starts null; nothing here keeps the two in step.
        /// </summary>
        public bool success { get; set; }
        public object result { get; set; }
        public string RefNo { get; set; }
        public string Location { get; set; }
        public System.Exception Ex { get; set; }
        public object result2 { get; set; }
        public string message { get; set; }
        public string savedvchrno { get; set; }
        public object result3 { get; set; }
        // Error report of a bill update (UpdateBills): what ran, what it changed and how it failed.
        public string FunctionName { get; set; }
        public bool AddDet { get; set; }
        public bool DeleteDet { get; set; }
        public bool UpdateDet { get; set; }
        public string StackTrace { get; set; }
        public string ExMessage { get; set; }
        public string ErrorDesc { get; set; }
        public bool HasError { get; set; }
        public string RedirectLink { get; set; }
        public char Flag { get; set; }
        public char ErrorOnColumn { get; set; }
        public System.Collections.IDictionary Data { get; set; }
        public string HelpLink { get; set; }
    }

    /// <summary>
    /// Holds a from and to DateTime range with an untyped result object.
    /// </summary>
    public class result
    {
        public DateTime from { get; set; }
        public DateTime to { get; set; }
        public object res { get; set; }
    }
    /// <summary>
    /// Response is a public field and stays null until a raiser assigns it.
    /// </summary>
    public class FunctionResponseEventArgs : EventArgs
    {
        public FunctionResponse Response;
    }
}
