using Dalreren.Sysanex.Common.Brokers.Storages;

namespace PelteMex.Brokers.Storages;

/// <summary>
/// The app's storage broker: every table operation comes from the common broker over AppDbContext.
/// </summary>
public interface IStorageBroker : ISysaNexStorageBroker
{
}
