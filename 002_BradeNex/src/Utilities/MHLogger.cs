/*
 * Forwards each call to the log4net logger of the given name at the matching level.
 */
using log4net;
using log4net.Util;

namespace BradeNex.Utilities
{
    public class MHLogger
    {
        private readonly ILog log;

        public MHLogger(string name)
        {
            // This is a process-wide log4net setting, so every new logger turns internal debug
            // output off again.
            LogLog.InternalDebugging = false;
            log = LogManager.GetLogger(name);
        }

        public void Debug(string errorMessage)
        {
            log.Debug(errorMessage);
        }

        public void Info(string errorMessage)
        {
            log.Info(errorMessage);
        }

        public void Warn(string errorMessage)
        {
            log.Warn(errorMessage);
        }

        public void Error(string errorMessage)
        {
            log.Error(errorMessage);
        }

        public void Error(string errorMessage, Exception exception)
        {
            log.Error(errorMessage, exception);
        }
    }
}
