/*
 * Defines the Entity Framework Core context for the shared data model: it maps the entity sets,
 * adds column limits, indexes and ignored properties on top of the shared model setup, seeds
 * reference tables, and wraps the basic CRUD calls. Model configuration runs once, when EF builds
 * the model. SeedData fills the country, event-type and variable-type tables and should run before
 * code that reads them. The single-entity insert and update helpers detach the entity after
 * saving, while the list helpers leave their entities tracked by this context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Testing;
using Dalreren.Sysanex.Common.Testing.TestResultData;
using System.Text.Json;

namespace Dalreren.Sysanex.Common;

public class BionicDbContext : DbContext
{
    public DbSet<Client> Clients { get; set; }
    public DbSet<Country> Countries { get; set; }
    public DbSet<Document> Documents { get; set; }
    public DbSet<Event> Events { get; set; }
    public DbSet<EventType> EventTypes { get; set; }
    public DbSet<Firmware> Firmwares { get; set; }
    public DbSet<FirmwareRelease> FirmwareReleases { get; set; }
    public DbSet<FirmwareReleaseFirmware> FirmwareReleaseFirmwares { get; set; }
    public DbSet<Language> Languages { get; set; }
    public DbSet<Peripheral> Peripherals { get; set; }
    public DbSet<Report> Reports { get; set; }
    public DbSet<Translation> Translations { get; set; }
    public DbSet<TranslationTerm> TranslationTerms { get; set; }
    public DbSet<TranslationTermTag> TranslationTermTags { get; set; }
    public DbSet<Tag> Tags { get; set; }
    public DbSet<TestResult> TestResults { get; set; }
    public DbSet<TestResultPointList> TestResultPointLists { get; set; }
    public DbSet<TestSuiteResult> TestSuiteResults { get; set; }
    public DbSet<User> Users { get; set; }
    public DbSet<Setting> Settings { get; set; }
    public DbSet<Variable> Variables { get; set; }
    public DbSet<VariableType> VariableTypes { get; set; }
    public DbSet<UserAgreement> UserAgreements { get; set; }

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //#region Public Constructors

    protected ILogger logger => Manager.Instance.LoggerFactory.CreateLogger(GetType());

    public BionicDbContext(DbContextOptions options) : base(options)
    {
    }

    public BionicDbContext()
    {
    }

    //#endregion Public Constructors

    /////////////////////////////////////////////////////////////////////////////////////////////////////////////
    //#region Protected Methods

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Shared mappings go first so the entity-specific settings below can refine them.
        BionicDbContextHelper.AddSharedModels(modelBuilder);

        modelBuilder.Entity<Customer>(x =>
        {
            // Lengths cap the column sizes the provider creates; a 40-character Id leaves room for
            // GUID strings in their dashed or braced forms.
            x.Property(cu => cu.Id).HasMaxLength(40);
            x.Property(cu => cu.Address).HasMaxLength(64);
            x.Property(cu => cu.City).HasMaxLength(64);
            x.Property(cu => cu.CountryId).HasMaxLength(4);
            x.Property(cu => cu.Name).HasMaxLength(64);
            x.Property(cu => cu.PostalCode).HasMaxLength(16);
            x.Property(cu => cu.Region).HasMaxLength(64);

            x.HasIndex(cu => cu.Name);
            x.HasIndex(cu => cu.CountryId);
            x.HasIndex(cu => cu.Region);
            x.HasIndex(cu => cu.Created);
            x.HasIndex(cu => cu.BaseFlags);
        });

        modelBuilder.Entity<Client>(x =>
        {
            // Ignored properties exist only in memory and get no column; SyncedAt is dropped the
            // same way on several entities below.
            x.Ignore(cl => cl.Name);
            x.Ignore(cl => cl.Type);
            x.Ignore(cl => cl.SyncedAt);
        });

        modelBuilder.Entity<Document>(x =>
        {
            x.Ignore(d => d.SyncedAt);
        });

        modelBuilder.Entity<Event>(x =>
        {
            x.Ignore(e => e.SyncedAt);
        });

        modelBuilder.Entity<Report>(x =>
        {
            x.Ignore(d => d.SyncedAt);
        });

        modelBuilder.Entity<TestResult>(x =>
        {
            x.Ignore(d => d.SyncedAt);
        });

        modelBuilder.Entity<User>(x =>
        {
            x.Property(u => u.Id).HasMaxLength(40);
            x.Property(u => u.CountryId).HasMaxLength(4);
            x.Property(u => u.First).HasMaxLength(64);
            x.Property(u => u.Last).HasMaxLength(64);
            x.Property(u => u.PasswordHash).HasMaxLength(256);
            x.Property(u => u.Email).HasMaxLength(256);

            // Snapshot comparer so change tracking sees edits made inside a Roles or Permissions
            // array; without it an in-place change compares equal by reference and is never saved.
            // The snapshot copies the array, so both in-place edits and replacing the array are
            // detected.
            var stringListComparer = new ValueComparer<string[]>(
                (c1, c2) => c1!.SequenceEqual(c2!),
                c => c.Aggregate(0, (a, v) => HashCode.Combine(a, v.GetHashCode())),
                c => c.ToArray());

            // Stores the array as one comma-joined column: ["admin","user"] becomes "admin,user",
            // and reading splits it back. RemoveEmptyEntries turns a stored empty string into an
            // empty array rather than [""].
            x.Property(u => u.Roles).HasConversion(
                    v => string.Join(',', v),
                    v => v.Split(',', StringSplitOptions.RemoveEmptyEntries)
                )
                .Metadata.SetValueComparer(stringListComparer);

            x.Property(u => u.Permissions).HasConversion(
                    v => string.Join(',', v),
                    v => v.Split(',', StringSplitOptions.RemoveEmptyEntries)
                )
                .Metadata.SetValueComparer(stringListComparer);

            x.HasIndex(u => u.CountryId);
            x.HasIndex(u => u.CustomerId);
            x.HasIndex(u => u.First);
            x.HasIndex(u => u.Last);
            x.HasIndex(u => u.Email);
            x.HasIndex(u => u.Created);
            x.HasIndex(u => u.BaseFlags);
        });

        modelBuilder.Entity<Variable>(x =>
        {
            x.Ignore(v => v.SyncedAt);
        });

        // The base call comes last, after this context's own configuration.
        base.OnModelCreating(modelBuilder);
    }

    /// <summary>
    /// Seeds each table in turn; every seeder saves its own additions, so the final SaveChanges
    /// only writes changes still pending.
    /// </summary>
    public async Task SeedData()
    {
        await SeedCountries();
        await SeedEventTypes();
        await SeedVariableTypes();
        SaveChanges();
    }

    private async Task SeedCountries()
    {
        // Countries are seeded only into an empty table; rows missing from a populated table are
        // not added.
        if (!await Countries.AnyAsync())
        {
            Countries.AddRange(Common.Models.Countries.All());
            SaveChanges();
        }
    }

    private async Task SeedEventTypes()
    {
        if (!await EventTypes.AnyAsync())
        {
            EventTypes.AddRange(Common.Models.EventTypes.All);
            SaveChanges();
        }
        else if (await EventTypes.CountAsync() < Common.Models.EventTypes.All.Count)
        {
            // Add any event types that may be new
            Common.Models.EventTypes.All.All(e =>
            {
                if (!EventTypes.Any(x => x.Id == e.Id))
                {
                    EventTypes.Add(e);
                }
                return true;
            });
            SaveChanges();
        }
    }

    private async Task SeedVariableTypes()
    {
        if (!await VariableTypes.AnyAsync())
        {
            VariableTypes.AddRange(Common.Models.VariableTypes.All);
            SaveChanges();
        }
        else if (await VariableTypes.CountAsync() < Common.Models.VariableTypes.All.Count)
        {
            // Add any variable types that may be new
            Common.Models.VariableTypes.All.All(vt =>
            {
                // Each Any is a separate database query, one per defined variable type.
                if (!VariableTypes.Any(x => x.Id == vt.Id))
                {
                    VariableTypes.Add(vt);
                }
                return true;
            });
            SaveChanges();
        }
    }

    /// <summary>
    /// Returns the set itself, so callers can build a query on it that runs only when they
    /// enumerate it.
    /// </summary>
    public DbSet<T> SelectAll<T>() where T : class
    {
        return Set<T>();
    }

    public async ValueTask<T?> SelectAsync<T>(params object[] objectIds) where T : class
    {
        // FindAsync returns an entity this context already tracks before it queries the database.
        // The ids must be given in primary-key order.
        return await FindAsync<T>(objectIds).ConfigureAwait(false);
    }

    public async ValueTask<T?> InsertAsync<T>(T @object)
    {
        // Marking the entry Added and saving runs the insert. Detaching afterwards drops tracking,
        // so the same instance can be attached again later without a conflict.
        Entry(@object!).State = EntityState.Added;
        await SaveChangesAsync().ConfigureAwait(false);
        Entry(@object!).State = EntityState.Detached;
        return @object;
    }

    public async Task<List<T>> InsertAsync<T>(List<T> @object) where T : class
    {
        // Unlike the single-entity overload, these entities stay tracked after the save.
        await AddRangeAsync(@object)
                  .ConfigureAwait(false);
        await SaveChangesAsync().ConfigureAwait(false);

        return @object;
    }

    public async ValueTask<T?> UpdateAsync<T>(T @object)
    {
        // Modified marks every property as changed, so the UPDATE writes all columns, not only the
        // ones that changed.
        Entry(@object!).State = EntityState.Modified;
        await SaveChangesAsync().ConfigureAwait(false);
        Entry(@object!).State = EntityState.Detached;
        return @object;
    }

    public async Task<List<T>> UpdateAsync<T>(List<T> @object) where T : class
    {
        // UpdateRange marks entities that have key values as Modified and leaves the list tracked
        // after saving.
        UpdateRange(@object);
        await SaveChangesAsync().ConfigureAwait(false);

        return @object;
    }

    public async ValueTask<T?> DeleteAsync<T>(T @object)
    {
        // The entity only needs its key values set; marking it Deleted issues the DELETE without
        // loading the row first.
        Entry(@object!).State = EntityState.Deleted;
        await SaveChangesAsync().ConfigureAwait(false);
        return @object;
    }
}
