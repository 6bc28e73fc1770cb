/*
 * Describes the shared part of an Entity Framework Core model through a static method that
 * receives a context's ModelBuilder and configures each shared entity in turn. It sets string
 * column lengths from the constants declared at the top of the class and adds indexes for common
 * filter and sort columns. It also sets string discriminators for the document and report
 * hierarchies, composite keys for link tables, a many-to-many join through an explicit entity, and
 * value conversions that store test result point lists and render options in single columns. Types
 * that are not tables are excluded, and a few properties are left unmapped.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Dalreren.Sysanex.Common;

public class BionicDbContextHelper
{

    /// <summary>
    /// Named lengths passed to HasMaxLength below, so a column size is changed here once rather
    /// than at each property that uses it.
    /// </summary>
    public const int LENGTH_2 = 2;
    public const int LENGTH_3 = 3;
    public const int LENGTH_4 = 4;
    public const int LENGTH_8 = 8;
    public const int LENGTH_16 = 16;
    public const int LENGTH_32 = 32;
    public const int LENGTH_64 = 64;
    public const int LENGTH_128 = 128;
    public const int LENGTH_256 = 256;
    public const int LENGTH_512 = 512;
    public const int LENGTH_1024 = 1024;
    /// <summary>
    /// A leading zero does not make an octal literal in C#, so this value is forty; it bounds Id
    /// and other key or foreign-key string columns across the entities below.
    /// </summary>
    public const int BASE_GUID_ID_MAX = 040;
    /// <summary>
    /// Shared by discriminator columns and by name and label columns, so any type name stored as a
    /// discriminator value must fit in 128 characters.
    /// </summary>
    public const int BASE_CLASS_LENGTH = 128;
    /// <summary>
    /// In this method every string column given this length also gets an index; raising it affects
    /// indexed columns only.
    /// </summary>
    public const int INDEX_MAX = 450;
    public const int TRANSLATION_TERM_ID_LENGTH = 128;
    /// <summary>
    /// 128 + 16 = 144, which gives a Translation Id sixteen characters more than the
    /// TranslationTermId column it points to.
    /// </summary>
    public const int TRANSLATION_ID_LENGTH = LENGTH_128 + LENGTH_16;

    /// <summary>
    /// Configures the shared entities on the builder it is given and returns nothing; the
    /// configuration takes effect only if the caller builds its model after this call.
    /// </summary>
    public static void AddSharedModels(ModelBuilder modelBuilder)
    {
        // Not tables, so ignore:
        modelBuilder.Ignore<Models.Reports.TableReport.Table>();

        // HasIndex without IsUnique makes plain non-unique indexes, so duplicate Manufacturer or
        // Model values are allowed.
        modelBuilder.Entity<Models.Client>(x =>
        {
            x.Property(cl => cl.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(cl => cl.Manufacturer)
                .HasMaxLength(INDEX_MAX);
            x.Property(cl => cl.Model)
                .HasMaxLength(LENGTH_64);
            x.Property(cl => cl.Idiom)
                .HasMaxLength(LENGTH_32);
            x.Property(cl => cl.Platform)
                .HasMaxLength(LENGTH_32);
            x.Property(cl => cl.OSVersion)
                .HasMaxLength(LENGTH_32);

            x.HasIndex(cl => cl.Created);
            x.HasIndex(cl => cl.Manufacturer);
            x.HasIndex(cl => cl.Model);
            x.HasIndex(cl => cl.Idiom);
            x.HasIndex(cl => cl.Platform);
            x.HasIndex(cl => cl.OSVersion);
            x.HasIndex(cl => cl.UserId);
            x.HasIndex(cl => cl.BaseFlags);
        });

        modelBuilder.Entity<Models.Country>(x =>
        {
            // Country Id is limited to four characters, Alpha3 and Num3 to three.
            x.Property(co => co.Id)
                .HasMaxLength(LENGTH_4);
            x.Property(co => co.Alpha3)
                .HasMaxLength(LENGTH_3);
            x.Property(co => co.Name)
                .HasMaxLength(LENGTH_64);
            x.Property(co => co.Num3)
                .HasMaxLength(LENGTH_3);

            x.HasIndex(co => co.Name);
            x.HasIndex(co => co.Alpha3);
            x.HasIndex(co => co.Num3);
        });

        modelBuilder.Entity<Models.Document>(x =>
        {
            x.Property(d => d.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(d => d.Class)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(d => d.Comment)
                .HasMaxLength(LENGTH_512);
            x.Property(d => d.MimeType)
                .HasMaxLength(LENGTH_256);
            x.Property(d => d.Name)
                .HasMaxLength(BASE_CLASS_LENGTH);

            // The Class column stores nameof of the concrete type, e.g. "TestResults" for a
            // TestResults row; renaming one of these classes changes the stored string, so
            // existing rows would no longer carry a value mapped to that type.
            x
                .HasDiscriminator<string>(nameof(Models.Document.Class))
                .HasValue<Models.Document>(nameof(Models.Document))
                .HasValue<Models.TestResults>(nameof(Models.TestResults))
                .HasValue<Models.ConfigDocument>(nameof(Models.ConfigDocument));

            // Indexing the discriminator column lets queries for one document subtype filter on
            // Class.
            x.HasIndex(d => d.Class);
            x.HasIndex(d => d.Created);
            x.HasIndex(d => d.Modified);
            x.HasIndex(d => d.MimeType);
            x.HasIndex(d => d.AuthorId);
            x.HasIndex(d => d.Name);
            x.HasIndex(d => d.Name);
            x.HasIndex(d => d.PeripheralId);
            x.HasIndex(d => d.BaseFlags);
            x.HasIndex(d => d.Size);
        });

        modelBuilder.Entity<Models.Event>(x =>
        {
            // AppId shares the GUID id length with Id.
            x.Property(e => e.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(e => e.What)
                .HasMaxLength(LENGTH_256);
            x.Property(e => e.ErrCode)
                .HasMaxLength(LENGTH_64);
            x.Property(e => e.AppId)
                .HasMaxLength(BASE_GUID_ID_MAX);

            x.HasIndex(e => e.AppId);
            x.HasIndex(e => e.Created);
            x.HasIndex(e => e.ClientId);
            x.HasIndex(e => e.ErrCode);
            x.HasIndex(e => e.EventTypeId);
            x.HasIndex(e => e.PeripheralId);
            x.HasIndex(e => e.UserId);
            x.HasIndex(e => e.What);
            x.HasIndex(e => e.BaseFlags);

        });

        modelBuilder.Entity<Models.EventType>(x =>
        {
            x.Property(evt => evt.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(evt => evt.Name)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(evt => evt.Description)
                .HasMaxLength(LENGTH_512);
            // Ids are never generated on insert, so callers must set the Id of each new EventType
            // themselves.
            x.Property(evt => evt.Id)
                .ValueGeneratedNever();

            x.HasIndex(evt => evt.Name);
            x.HasIndex(evt => evt.Description);
        });

        modelBuilder.Entity<Models.Firmware>(x =>
        {
            // VersionControlHash is ignored, so it is neither saved nor filled in when a Firmware
            // is loaded.
            x.Ignore(f => f.VersionControlHash);

            x.Property(f => f.Name)
                .HasMaxLength(LENGTH_64);
            x.Property(f => f.FileName)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(f => f.Comment)
                .HasMaxLength(LENGTH_512);
            x.Property(f => f.FileType)
                .HasMaxLength(LENGTH_16);
            x.Property(f => f.Prefix)
                .HasMaxLength(LENGTH_16);
            x.Property(f => f.MimeType)
                .HasMaxLength(LENGTH_256);

            x.HasIndex(f => f.Name);

            // FileName is the only unique index set in this method; saving a second Firmware with
            // an existing FileName fails when the database applies the index.
            x.HasIndex(f => f.FileName)
                .IsUnique();
            x.HasIndex(f => f.Created);
            x.HasIndex(f => f.Modified);
            x.HasIndex(f => f.AuthorId);
            x.HasIndex(f => f.Prefix);
            x.HasIndex(f => f.FileType);
            x.HasIndex(f => f.MimeType);
            x.HasIndex(f => f.Type);
            x.HasIndex(f => f.BoardType);
            x.HasIndex(f => f.DistributionType);

            // The join uses FirmwareReleaseFirmware as an explicit entity, so that type is
            // configured separately below and can carry its own index.
            x.HasMany(f => f.FirmwareReleases)
                .WithMany(fr => fr.Firmwares)
                .UsingEntity<Models.FirmwareReleaseFirmware>();

        });

        modelBuilder.Entity<Models.FirmwareRelease>(x =>
        {
            // FirmwareRelease keeps its Id as configured outside this method; only Name and
            // Description get lengths here.
            x.Property(fr => fr.Name)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(fr => fr.Description)
                .HasMaxLength(LENGTH_256);

            x.HasIndex(fr => fr.Name);
            x.HasIndex(fr => fr.Created);
            x.HasIndex(fr => fr.Modified);
            x.HasIndex(fr => fr.ReleaseDate);
            x.HasIndex(fr => fr.AuthorId);
            x.HasIndex(fr => fr.PeripheralType);
            // Major, Minor and Patch are indexed separately, not as one composite index.
            x.HasIndex(fr => fr.Major);
            x.HasIndex(fr => fr.Minor);
            x.HasIndex(fr => fr.Patch);

        });

        modelBuilder.Entity<Models.FirmwareReleaseFirmware>(x =>
        {
            // The index is given by property name as a string rather than by a lambda.
            x.HasIndex(nameof(Models.FirmwareReleaseFirmware.FirmwareId));
        });

        modelBuilder.Entity<Models.Language>(x =>
        {
            x.Property(l => l.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(l => l.Name)
                .HasMaxLength(LENGTH_64);
            x.Property(l => l.NativeName)
                .HasMaxLength(LENGTH_64);
            // Limited to two characters, matching the property's two-letter name.
            x.Property(l => l.TwoLetterISOLanguageName)
                .HasMaxLength(LENGTH_2);

            x.HasIndex(l => l.Name);
            x.HasIndex(l => l.NativeName);
            x.HasIndex(l => l.TwoLetterISOLanguageName);
        });

        modelBuilder.Entity<Models.Peripherals.Peripheral>(x =>
        {
            // Adapter is not mapped, so it is not stored and is not loaded with a Peripheral.
            x.Ignore(p => p.Adapter);
            x.Property(p => p.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(p => p.Class)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(p => p.DisplayName)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(p => p.Manufacturer)
                .HasMaxLength(LENGTH_64);
            x.Property(p => p.Model)
                .HasMaxLength(LENGTH_64);
            x.Property(p => p.PinCode)
                .HasMaxLength(LENGTH_16);
            x.Property(p => p.Type)
                .HasMaxLength(LENGTH_64);

            x.HasIndex(p => p.Class);
            x.HasIndex(p => p.Type);
            x.HasIndex(p => p.Model);
            x.HasIndex(p => p.CustomerId);
            x.HasIndex(p => p.Created);
            x.HasIndex(p => p.Modified);
            x.HasIndex(p => p.BaseFlags);

        });

        modelBuilder.Entity<Models.Reports.Report>(x =>
        {
            // ReportData is not mapped, so nothing in it is saved with the report row.
            x.Ignore(re => re.ReportData);
            x.Property(re => re.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(re => re.Parameters)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(re => re.Class)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(re => re.Description)
                .HasMaxLength(LENGTH_512);
            x.Property(re => re.Name)
                .HasMaxLength(BASE_CLASS_LENGTH);

            // Same scheme as Document: each report subtype is written to the Class column under
            // its class name, and rows are read back as the type whose name matches.
            x
                .HasDiscriminator<string>(nameof(Models.Reports.Report.Class))
                .HasValue<Models.Reports.BatteryChargeHistoryReport>(nameof(Models.Reports.BatteryChargeHistoryReport))
                .HasValue<Models.Reports.DistanceHistogramReport>(nameof(Models.Reports.DistanceHistogramReport))
                .HasValue<Models.Reports.ErrorReport>(nameof(Models.Reports.ErrorReport))
                .HasValue<Models.Reports.GaitReport>(nameof(Models.Reports.GaitReport))
                .HasValue<Models.Reports.LogReport>(nameof(Models.Reports.LogReport))
                .HasValue<Models.Reports.SpeedHistogramReport>(nameof(Models.Reports.SpeedHistogramReport))
                .HasValue<Models.Reports.StepHistogramReport>(nameof(Models.Reports.StepHistogramReport))
                .HasValue<Models.Reports.StepCountByDaysReport>(nameof(Models.Reports.StepCountByDaysReport))
                .HasValue<Models.Reports.StepCountByHoursReport>(nameof(Models.Reports.StepCountByHoursReport))
                .HasValue<Models.Reports.StepCountByMonthsReport>(nameof(Models.Reports.StepCountByMonthsReport))
                .HasValue<Models.Reports.SurfaceHistogramReport>(nameof(Models.Reports.SurfaceHistogramReport))
                .HasValue<Models.Reports.Smart.SmartReport>(nameof(Models.Reports.Smart.SmartReport));

            x.HasIndex(re => re.Name);
            x.HasIndex(re => re.Class);
            x.HasIndex(re => re.ClientId);
            x.HasIndex(re => re.PeripheralId);
            x.HasIndex(re => re.Created);
            x.HasIndex(re => re.BaseFlags);
        });

        modelBuilder.Entity<Models.Setting>(x =>
        {
            // Setting Id is allowed 256 characters, longer than the GUID-sized ids elsewhere.
            x.Property(vp => vp.Id)
                .HasMaxLength(LENGTH_256);
            x.Property(vp => vp.Value)
                .HasMaxLength(INDEX_MAX);

            x.HasIndex(vp => vp.Created);
            x.HasIndex(vp => vp.Modified);
            // Value is indexed, which is why it uses INDEX_MAX rather than a larger length.
            x.HasIndex(vp => vp.Value);
        });

        modelBuilder.Entity<Models.Tag>(x =>
        {
            x.Property(t => t.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(t => t.Description)
                .HasMaxLength(INDEX_MAX);

            x.HasIndex(t => t.Description);
            x.HasIndex(t => t.AuthorId);
        });

        // TestSuiteResult keeps RootId at the id length as well as Id.
        modelBuilder.Entity<Testing.TestSuiteResult>(x =>
        {
            x.Property(d => d.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(d => d.RootId)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(d => d.Name)
                .HasMaxLength(INDEX_MAX);

            x.HasIndex(v => v.ClientId);
            x.HasIndex(v => v.AuthorId);
            x.HasIndex(v => v.PeripheralId);
            x.HasIndex(v => v.Name);
            x.HasIndex(v => v.Created);
            x.HasIndex(v => v.BaseFlags);
        });

        modelBuilder.Entity<Testing.TestResult>(x =>
        {
            // ClientId and PeripheralId are bounded to the id length further down as well as being
            // indexed.
            x.Property(tst => tst.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(tst => tst.TestName
            )
                .HasMaxLength(INDEX_MAX);
            x.Property(tst => tst.TestBaseClass
            )
                .HasMaxLength(INDEX_MAX);
            x.Property(tst => tst.ClientId)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(tst => tst.PeripheralId)
                .HasMaxLength(BASE_GUID_ID_MAX);
            // The Vut values, including the actual and expected min and max, are stored as strings
            // of up to 256 characters, so any numeric comparison on them has to happen after
            // reading.
            x.Property(tst => tst.VutName)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.VutActual)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.VutExpectedMin)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.VutExpectedMax)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.VutClass)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.DutId)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.DutId0)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.DutId1)
                .HasMaxLength(LENGTH_256);
            x.Property(tst => tst.DutId2)
                .HasMaxLength(LENGTH_256);
            // The numbered label columns all share BASE_CLASS_LENGTH.
            x.Property(tst => tst.DutId0Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.DutId2Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.DutId1Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.DateTime0Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.DateTime1Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.DateTime2Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.Long0Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.Long1Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.Long2Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.Double0Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.Double1Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.Double2Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.String0Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.String1Label)
                .HasMaxLength(BASE_CLASS_LENGTH);
            x.Property(tst => tst.String2Label)
                .HasMaxLength(BASE_CLASS_LENGTH);

            x.HasIndex(tst => tst.TestName);
            x.HasIndex(tst => tst.TestBaseClass);
            x.HasIndex(tst => tst.ReturnCode);
            x.HasIndex(tst => tst.Retries);
            x.HasIndex(tst => tst.Iterations);
            x.HasIndex(tst => tst.VutName);
            x.HasIndex(tst => tst.VutClass);
            x.HasIndex(tst => tst.VutActual);
            x.HasIndex(tst => tst.VutExpectedMin);
            x.HasIndex(tst => tst.VutExpectedMax);
            x.HasIndex(tst => tst.DutId);
            x.HasIndex(tst => tst.PeripheralId);
            x.HasIndex(tst => tst.ClientId);
            x.HasIndex(tst => tst.ParentId);
            // ParentId and SiblingIndex get separate indexes, not a composite one.
            x.HasIndex(tst => tst.SiblingIndex);
            x.HasIndex(tst => tst.Created);
            x.HasIndex(tst => tst.BaseFlags);

            // The list is stored as the output of CompressPointLists and rebuilt by
            // DecompressPointLists on read. The ValueComparer lets change tracking see edits
            // inside the list. Equality compares elements in order with SequenceEqual. The hash
            // folds element hashes starting from 0, so an empty list hashes to 0. The snapshot is
            // a new list made by ToList, so adding or removing an item after loading makes the
            // property count as modified.
            x.Property(tst => tst.TestResultPointLists)
                .HasConversion(
                    v => Testing.TestResult.CompressPointLists(v),
                    v => Testing.TestResult.DecompressPointLists(v),
                    new ValueComparer<List<Testing.TestResultData.TestResultPointList>>((c1, c2) => c1!.SequenceEqual(c2!),
                                                                                        c => c.Aggregate(0, (a, v) => HashCode.Combine(a, v.GetHashCode())), c => c.ToList()
                                                                                       )
                );

            // RenderOptions goes through Compress on write and Decompress on read; no comparer is
            // given here, so change tracking uses the default comparison for its type.
            x.Property(tst => tst.RenderOptions)
                .HasConversion(
                    ro => Testing.TestResultRenderOptions.Compress(ro),
                    ro => Testing.TestResultRenderOptions.Decompress(ro)
                );

        });
        // Do not map as a table
        modelBuilder.Ignore<Testing.TestResultData.TestResultPoint>();
        // Point and point-list types exist only inside the converted TestResultPointLists column,
        // so they are excluded from the model as entity types.
        modelBuilder.Ignore<Testing.TestResultData.TestResultPointList>();

        modelBuilder.Entity<Models.TranslationTerm>(x =>
        {
            // The term Id uses TRANSLATION_TERM_ID_LENGTH, and Translation.TranslationTermId uses
            // the same constant so the two columns stay equal in size.
            x.Property(trt => trt.Id)
                .HasMaxLength(TRANSLATION_TERM_ID_LENGTH);
            x.Property(trt => trt.TextLanguageId)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(trt => trt.Note)
                .HasMaxLength(INDEX_MAX);

            x.HasIndex(trt => trt.TextLanguageId);
            x.HasIndex(trt => trt.Note);
            x.HasIndex(trt => trt.Modified);
        });
        modelBuilder.Entity<Models.Translation>(x =>
        {
            // Translation Id is sized from TRANSLATION_ID_LENGTH, sixteen characters longer than
            // the term id column.
            x.Property(tr => tr.Id)
                .HasMaxLength(TRANSLATION_ID_LENGTH);
            x.Property(tr => tr.TranslationTermId)
                .HasMaxLength(TRANSLATION_TERM_ID_LENGTH);
            x.Property(tr => tr.AuthorId)
                .HasMaxLength(BASE_GUID_ID_MAX);

            x.HasIndex(tr => tr.AuthorId);
            x.HasIndex(tr => tr.LanguageId);
            x.HasIndex(tr => tr.TranslationTermId);
            x.HasIndex(tr => tr.Modified);
        });
        modelBuilder.Entity<Models.TranslationTermTag>(x =>
        {
            // The composite key allows one row per term and tag pair; adding the same pair twice
            // breaks the key.
            x.HasKey(ttt => new {ttt.TranslationTermId, ttt.TagId});

            x.HasIndex(ttt => ttt.AuthorId);
            // TranslationTermId leads the composite key, and it also gets its own index.
            x.HasIndex(ttt => ttt.TranslationTermId);
            x.HasIndex(ttt => ttt.TagId);
        });

        modelBuilder.Entity<Models.Variable>(x =>
        {
            // Flags is not mapped; BaseFlags is the column indexed below.
            x.Ignore(v => v.Flags);
            x.Property(v => v.Id)
                .HasMaxLength(BASE_GUID_ID_MAX);
            x.Property(v => v.StringValue)
                .HasMaxLength(LENGTH_1024);

            x.HasIndex(v => v.ClientId);
            x.HasIndex(v => v.PeripheralId);
            x.HasIndex(v => v.VariableTypeId);
            // StringValue is indexed even though it allows 1024 characters, more than INDEX_MAX.
            x.HasIndex(v => v.StringValue);
            x.HasIndex(v => v.Created);
            x.HasIndex(v => v.BaseFlags);
        });

        modelBuilder.Entity<Models.VariableType>(x =>
        {
            x.Property(vt => vt.Description)
                .HasMaxLength(INDEX_MAX);
            x.Property(vt => vt.Name)
                .HasMaxLength(LENGTH_64);
            x.Property(vt => vt.Unit)
                .HasMaxLength(LENGTH_64);
            // Like EventType, VariableType ids must be supplied by the caller because none are
            // generated.
            x.Property(vt => vt.Id)
                .ValueGeneratedNever();

            x.HasIndex(vt => vt.Name);
            x.HasIndex(vt => vt.Description);
            x.HasIndex(vt => vt.Unit);
        });

        modelBuilder.Entity<Models.UserAgreement>(x =>
        {
            // The key includes the term version timestamp, so one user can have a row for each
            // version of the same term, but only one per version.
            x.HasKey(ua => new {ua.UserId, ua.TranslationTermId, ua.TranslationTermVersionTimeStamp});

            x.HasIndex(ua => ua.UserId);
            x.HasIndex(ua => ua.TranslationTermId);
            x.HasIndex(ua => ua.LanguageId);
            x.HasIndex(ua => ua.Created);
            x.HasIndex(ua => ua.TranslationTermVersionTimeStamp);
            // Both the term and the translation version timestamps are indexed, though only the
            // term timestamp is part of the key.
            x.HasIndex(ua => ua.TranslationVersionTimeStamp);
        });
    }
}
