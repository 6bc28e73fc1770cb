/*
 * Declares logging at trace, debug, information, warning, error and critical levels, with message
 * and exception overloads. Each TService argument yields a distinct interface type, so every
 * service can receive its own broker.
 */
namespace Dalreren.Sysanex.Common.Brokers.Loggings;

public interface ILoggingBroker<TService>
{
    void LogDebug(string message);
    void LogDebug(string message, params object?[] args);
    void LogTrace(string message);
    void LogInformation(string message);
    void LogWarning(string message);
    void LogError(string message);
    void LogError(Exception exception);
    void LogError(Exception exception, string message);
    void LogCritical(Exception exception);
}
