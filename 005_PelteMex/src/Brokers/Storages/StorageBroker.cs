/*
 * Exposes the shared storage broker base, built on the app's database context, through
 * IStorageBroker.
 */
using Dalreren.Sysanex.Common.Brokers.Storages;
using MiraTor.Db;

namespace PelteMex.Brokers.Storages;

public class StorageBroker : SysaNexStorageBroker, IStorageBroker
{
    public StorageBroker(AppDbContext appDbContext)
        : base(appDbContext) { }
}
