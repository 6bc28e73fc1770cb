using Dalreren.Sysanex.Common;
using Microsoft.EntityFrameworkCore;

namespace MiraTor.Db;

/// <summary>
/// The app's SQLite context: the common Bionic model, kept in the app's own database file.
/// </summary>
public class AppDbContext : BionicDbContext
{
    public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
    {
    }
}
