/*
 * Routes errors and messages through two static events. OnErrorCaught raises VellenoErrorHandler
 * when a handler is attached, and otherwise appends the args to an optional ErrorList.
 * OnSendMessage raises VellenoRecevieMessageHandler only if something is attached. Because the
 * events are static, subscribers stay referenced until they unsubscribe.
 */
using System;

namespace BelneRa.Models
{
    public static class VELLENOErrorHandler
    {
        public static event EventHandler<VellenoExceptionArgs> VellenoErrorHandler;
        public static event EventHandler<VellenoExceptionArgs> VellenoRecevieMessageHandler;
        /// <summary>
        /// With a subscriber present, errorList is ignored even when passed; with no subscriber and
        /// no list, the error is dropped.
        /// </summary>
        public static void OnErrorCaught(VellenoExceptionArgs res, ErrorList errorList = null)
        {

            if (VellenoErrorHandler != null)
            {
                // The sender is null because the events belong to a static class.
                VellenoErrorHandler(null, res);
            }
            else
            {
                if (errorList != null)
                    errorList.Errors.Add(res);
            }
        }

        public static void OnSendMessage(VellenoExceptionArgs msg)
        {
            // With no subscriber, the null-conditional call does nothing.
            VellenoRecevieMessageHandler?.Invoke(null, msg);
        }
    }

    /// <summary>
    /// Keeps method and message in its own properties; the message is also the base Exception
    /// message.
    /// </summary>
    public class VellenoExcecption : Exception
    {
        public string VellenoMethod { get; set; }
        public string VellenoMessage { get; set; }
        public VellenoExcecption(string method, string message) : base(message)
        {
            VellenoMethod = method;
            VellenoMessage = message;
        }
    }
    public class VellenoExceptionArgs : EventArgs
    {
        public VellenoExceptionArgs(string method, string message, Exception ex = null)
        {
            VellenoMethod = method;
            VellenoMessage = message;
            this.ex = ex;
        }

        public string VellenoMethod { get; set; }
        public string VellenoMessage { get; set; }

        public MessageBoxEnum YesNoCancel { get; set; }
        public Exception ex { get; set; }
        /// <summary>
        /// Public fields with defaults of Cancel and Error, which any code holding the args can
        /// change.
        /// </summary>
        public AnwserType VellenoAnswer = AnwserType.Cancel;
        public MessageType VellenoMessageType = MessageType.Error;
        public enum AnwserType
        {
            Yes, No, Cancel
        }
        public enum MessageBoxEnum
        {
            Yes, YesNo, YesNoCancel
        }
        public enum MessageType
        {
            Message, Error, Question
        }
    }
}
