/*
 * Formats an exception into one multi-line text, writes it through a logger at the default level
 * and returns it to the caller.
 */
using System.Diagnostics;

#nullable disable

namespace Pelteria.Diagnostics
{
    static class LoggerExtension
    {

        /// <summary>
        /// Frame 0 is this method and frame 1 is the extension Log, so frame 2 is whoever called
        /// Log. "MtdEx" is returned if the stack cannot be read.
        /// </summary>
        private static string? GetParentMethodName()
        {
            try
            {
                return new StackFrame(2).GetMethod().Name;
            }
            catch
            {
                return "MtdEx";
            }
        }

        /// <summary>
        /// Builds the text in order: prefix (optMsg, or the caller's method name), message, stack
        /// trace, then TargetSite, Source and the inner exception's message and trace when present.
        /// Only the first inner level is included. Any failure while formatting or writing returns
        /// "Error in the log" instead of throwing.
        /// </summary>
        public static string Log(this Logger logger, Exception ex, string optMsg = "")
        {
            try
            {
                string logMessage = "";

                if (string.IsNullOrEmpty(optMsg))
                    logMessage = (GetParentMethodName() + " - ");
                else
                    logMessage = (optMsg + " - ");

                logMessage += (ex.Message);
                logMessage += ("\r\n" + ex.StackTrace);
                if (ex.TargetSite != null)
                    logMessage += ("\r\nTS: " + ex.TargetSite.ToString());
                if (ex.Source != null)
                    logMessage += ("\r\nSRC: " + ex.Source);

                if (ex.InnerException != null)
                {
                    logMessage += ("\r\nINNER: " + ex.InnerException.Message);
                    logMessage += ("\r\n" + ex.InnerException.StackTrace);
                }


                logger.Log(logMessage);

                return logMessage;
            }
            catch
            {
                return "Error in the log";
            }
        }
    }
}
