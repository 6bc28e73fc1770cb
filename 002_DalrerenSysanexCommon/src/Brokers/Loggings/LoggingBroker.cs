/*
 * Forwards log calls to an injected ILogger. Plain messages go in as the value of a single
 * {Message} placeholder, so braces in the text are never read as template holes. The two LogError
 * overloads that take an exception swallow any failure raised while logging.
 */
using Microsoft.Extensions.Logging;

namespace Dalreren.Sysanex.Common.Brokers.Loggings
{
    public class LoggingBroker<TService> : ILoggingBroker<TService>
    {
        private readonly ILogger<TService> logger;
        public LoggingBroker(
            ILogger<TService> logger) =>
                this.logger = logger;

        public void LogDebug(string message) => logger.LogDebug("{Message}", message);
        /// <summary>
        /// Here the message is itself the template, so args fill its named holes in order.
        /// </summary>
        public void LogDebug(string message, params object[] args) => logger.LogDebug(message, args);
        public void LogTrace(string message) => logger.LogTrace("{Message}", message);
        public void LogInformation(string message) => logger.LogInformation("{Message}", message);
        public void LogWarning(string message) => logger.LogWarning("{Message}", message);
        public void LogError(Exception exception, string message)
        {
            try
            {
                logger.LogError(exception, "{Message}", message);
            }
            catch { }
        }
        public void LogError(string message) => logger.LogError("{Message}", message);

        public void LogError(Exception exception)
        {
            try
            {
                // The null-conditional lets a null exception reach the logger instead of throwing
                // while the message is read.
                logger.LogError("{Message} \nException: {Exception}", exception?.Message, exception);
            }
            catch { }
        }

        /// <summary>
        /// Writes at Error level, not Critical, in the same format as LogError(Exception) but with
        /// no try/catch around it.
        /// </summary>
        public void LogCritical(Exception exception) => logger.LogError("{Message} \nException: {Exception}", exception?.Message, exception);
    }
}
