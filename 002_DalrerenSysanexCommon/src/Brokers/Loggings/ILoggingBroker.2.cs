/*
 * Logging facade whose type parameter TService appears in no member, so it only separates logger
 * instances by service type. Levels run from trace to critical, and error has three overloads.
 */
namespace Dalreren.Sysanex.Common.Brokers.Loggings;

public interface ILoggingBroker<TService>
{
    void LogDebug(string message);
    void LogDebug(string message, params object[] args);
    void LogTrace(string message);
    void LogInformation(string message);
    void LogWarning(string message);
    void LogError(string message);
    void LogError(Exception exception);
    void LogError(Exception exception, string message);
    void LogCritical(Exception exception);
}
