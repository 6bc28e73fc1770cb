/*
 * Builds the Entity Framework Core mapping for the shared entities: one static method takes a
 * ModelBuilder and configures each entity in turn. For each entity it caps string column lengths,
 * declares indexes and sets composite keys. It also maps the Document and Report class families
 * onto single tables told apart by a string discriminator column. Every length cap comes from the
 * public constants at the top. Some members and one type are left out of the mapping, and a
 * collection of test points is stored through a compress/decompress value converter.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Dalreren.Sysanex.Common;

/// <summary>
/// Has no instance members; the constants and the configuration method are all reached statically.
/// </summary>
public class BionicDbContextHelper
{
   /// <summary>
   /// Length caps named by their own value and shared by many columns below; changing one alters
   /// every column that uses it, and an existing database then needs a migration to match.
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
   /// Cap for Id columns and for columns that hold another entity's id, such as Event.AppId,
   /// Translation.AuthorId and TestResult.ClientId.
   /// </summary>
   public const int BASE_GUID_ID_MAX = 40;
   /// <summary>
   /// Cap for the discriminator Class columns and for most names and labels; a discriminator value
   /// is a type's simple name, so every mapped subclass name must fit in 128 characters.
   /// </summary>
   public const int BASE_CLASS_LENGTH = 128;
   /// <summary>
   /// Largest cap given to text columns that are also indexed, such as Client.Manufacturer,
   /// Tag.Description, TranslationTerm.Note and Setting.Value.
   /// </summary>
   public const int INDEX_MAX = 450;
   public const int TRANSLATION_TERM_ID_LENGTH = 128;
   /// <summary>
   /// Translation ids may be 16 characters longer (144) than the term ids (128) that
   /// Translation.TranslationTermId holds.
   /// </summary>
   public const int TRANSLATION_ID_LENGTH = 144;

   /// <summary>
   /// Applies all shared configuration to the builder passed in and returns nothing, so its whole
   /// effect lives in that builder's model.
   /// </summary>
   public static void AddSharedModels(ModelBuilder modelBuilder)
   {
      // Entity not saved by Entity Framework
      modelBuilder.Ignore<Models.Reports.TableReport.Table>();

      // Manufacturer gets the larger indexed cap (450), while Model is capped at 64 and Idiom,
      // Platform and OSVersion at 32; each of these columns also gets its own index.
      modelBuilder.Entity<Models.Client>(x =>
      {
         x.Property(cl => cl.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(cl => cl.Manufacturer).HasMaxLength(INDEX_MAX);
         x.Property(cl => cl.Model).HasMaxLength(LENGTH_64);
         x.Property(cl => cl.Idiom).HasMaxLength(LENGTH_32);
         x.Property(cl => cl.Platform).HasMaxLength(LENGTH_32);
         x.Property(cl => cl.OSVersion).HasMaxLength(LENGTH_32);

         x.HasIndex(cl => cl.Created);
         x.HasIndex(cl => cl.Manufacturer);
         x.HasIndex(cl => cl.Model);
         x.HasIndex(cl => cl.Idiom);
         x.HasIndex(cl => cl.Platform);
         x.HasIndex(cl => cl.OSVersion);
         x.HasIndex(cl => cl.UserId);
         x.HasIndex(cl => cl.BaseFlags);
      });

      // Alpha3 and Num3 are each capped at 3 characters and indexed, so a country can be looked up
      // by either code as well as by Name.
      modelBuilder.Entity<Models.Country>(x =>
      {
         x.Property(co => co.Id).HasMaxLength(LENGTH_4);
         x.Property(co => co.Alpha3).HasMaxLength(LENGTH_3);
         x.Property(co => co.Name).HasMaxLength(LENGTH_64);
         x.Property(co => co.Num3).HasMaxLength(LENGTH_3);

         x.HasIndex(co => co.Name);
         x.HasIndex(co => co.Alpha3);
         x.HasIndex(co => co.Num3);
      });

      // Document and its registered subclasses share this one table; Comment allows 512 characters
      // but is not indexed.
      modelBuilder.Entity<Models.Document>(x =>
      {
         x.Property(d => d.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(d => d.Class).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(d => d.Comment).HasMaxLength(LENGTH_512);
         x.Property(d => d.MimeType).HasMaxLength(LENGTH_256);
         x.Property(d => d.Name).HasMaxLength(BASE_CLASS_LENGTH);
         // The Class column stores the CLR type's simple name, so a Models.TestResults row holds
         // "TestResults" and a plain Document holds "Document"; EF reads this value to pick the
         // type to materialize. Renaming one of these classes changes the stored value, and
         // existing rows keep the old string, which no longer matches a registered value.
         x.HasDiscriminator(d => d.Class)
            .HasValue<Models.Document>(typeof(Models.Document).Name)
            .HasValue<Models.TestResults>(typeof(Models.TestResults).Name)
            .HasValue<Models.ConfigDocument>(typeof(Models.ConfigDocument).Name)
            ;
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

      // AppId shares the id cap, while What and ErrCode are free text capped at 256 and 64
      // characters and both indexed.
      modelBuilder.Entity<Models.Event>(x =>
      {
         x.Property(e => e.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(e => e.What).HasMaxLength(LENGTH_256);
         x.Property(e => e.ErrCode).HasMaxLength(LENGTH_64);
         x.Property(e => e.AppId).HasMaxLength(BASE_GUID_ID_MAX);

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
         x.Property(evt => evt.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(evt => evt.Name).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(evt => evt.Description).HasMaxLength(LENGTH_512);
         // The store does not generate EventType ids, so the caller must assign Id before an
         // EventType is saved.
         x.Property(evt => evt.Id).ValueGeneratedNever();

         x.HasIndex(evt => evt.Name);
         x.HasIndex(evt => evt.Description);
      });

      modelBuilder.Entity<Models.Firmware>(x =>
      {
         // VersionControlHash gets no column: it is neither saved nor loaded and exists only on
         // objects in memory.
         x.Ignore(f => f.VersionControlHash);

         x.Property(f => f.Name).HasMaxLength(LENGTH_64);
         x.Property(f => f.FileName).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(f => f.Comment).HasMaxLength(LENGTH_512);
         x.Property(f => f.FileType).HasMaxLength(LENGTH_16);
         x.Property(f => f.Prefix).HasMaxLength(LENGTH_16);
         x.Property(f => f.MimeType).HasMaxLength(LENGTH_256);

         x.HasIndex(f => f.Name);
         // FileName must be unique across all Firmware rows; saving a second Firmware with an
         // existing FileName fails when the database enforces the index.
         x.HasIndex(f => f.FileName).IsUnique();
         x.HasIndex(f => f.Created);
         x.HasIndex(f => f.Modified);
         x.HasIndex(f => f.AuthorId);
         x.HasIndex(f => f.Prefix);
         x.HasIndex(f => f.FileType);
         x.HasIndex(f => f.MimeType);
         x.HasIndex(f => f.Type);
         x.HasIndex(f => f.BoardType);
         x.HasIndex(f => f.DistributionType);

         // Many-to-many
         x.HasMany(f => f.FirmwareReleases)
            .WithMany(fr => fr.Firmwares)
            .UsingEntity<Models.FirmwareReleaseFirmware>();
      });

      // Major, Minor and Patch are indexed separately; there is no combined index over the three
      // version parts.
      modelBuilder.Entity<Models.FirmwareRelease>(x =>
      {
         x.Property(fr => fr.Name).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(fr => fr.Description).HasMaxLength(LENGTH_256);

         x.HasIndex(fr => fr.Name);
         x.HasIndex(fr => fr.Created);
         x.HasIndex(fr => fr.Modified);
         x.HasIndex(fr => fr.ReleaseDate);
         x.HasIndex(fr => fr.AuthorId);
         x.HasIndex(fr => fr.PeripheralType);
         x.HasIndex(fr => fr.Major);
         x.HasIndex(fr => fr.Minor);
         x.HasIndex(fr => fr.Patch);
      });

      // FirmwareReleaseFirmware is the join entity named in the Firmware many-to-many above; the
      // index on FirmwareId is declared through the property name as a string rather than a
      // lambda.
      modelBuilder.Entity<Models.FirmwareReleaseFirmware>(x =>
      {
         x.HasIndex(nameof(Models.FirmwareReleaseFirmware.FirmwareId));
      });

      // TwoLetterISOLanguageName is capped at exactly 2 characters, while Name and NativeName
      // allow 64.
      modelBuilder.Entity<Models.Language>(x =>
      {
         x.Property(l => l.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(l => l.Name).HasMaxLength(LENGTH_64);
         x.Property(l => l.NativeName).HasMaxLength(LENGTH_64);
         x.Property(l => l.TwoLetterISOLanguageName).HasMaxLength(LENGTH_2);

         x.HasIndex(l => l.Name);
         x.HasIndex(l => l.NativeName);
         x.HasIndex(l => l.TwoLetterISOLanguageName);
      });

      // Adapter is excluded from the mapping, so it is never stored; PinCode is capped at 16 and
      // Manufacturer is not indexed, unlike Model and Type.
      modelBuilder.Entity<Models.Peripherals.Peripheral>(x =>
      {
         x.Ignore(p => p.Adapter);
         x.Property(p => p.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(p => p.Class).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(p => p.DisplayName).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(p => p.Manufacturer).HasMaxLength(LENGTH_64);
         x.Property(p => p.Model).HasMaxLength(LENGTH_64);
         x.Property(p => p.PinCode).HasMaxLength(LENGTH_16);
         x.Property(p => p.Type).HasMaxLength(LENGTH_64);

         x.HasIndex(p => p.Class);
         x.HasIndex(p => p.Type);
         x.HasIndex(p => p.Model);
         x.HasIndex(p => p.CustomerId);
         x.HasIndex(p => p.Created);
         x.HasIndex(p => p.Modified);
         x.HasIndex(p => p.BaseFlags);
      });

      // ReportData is excluded and not persisted with the row; Parameters is limited to 128
      // characters.
      modelBuilder.Entity<Models.Reports.Report>(x =>
      {
         x.Ignore(re => re.ReportData);
         x.Property(re => re.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(re => re.Parameters).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(re => re.Class).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(re => re.Description).HasMaxLength(LENGTH_512);
         x.Property(re => re.Name).HasMaxLength(BASE_CLASS_LENGTH);
         // All twelve report subclasses listed share the Report table and are told apart by their
         // simple type name in Class, so SmartReport is stored as "SmartReport" without its Smart
         // namespace. Two report classes with the same simple name in different namespaces would
         // therefore produce the same discriminator value.
         x.HasDiscriminator(re => re.Class)
            .HasValue<Models.Reports.BatteryChargeHistoryReport>(typeof(Models.Reports.BatteryChargeHistoryReport).Name)
            .HasValue<Models.Reports.DistanceHistogramReport>(typeof(Models.Reports.DistanceHistogramReport).Name)
            .HasValue<Models.Reports.ErrorReport>(typeof(Models.Reports.ErrorReport).Name)
            .HasValue<Models.Reports.GaitReport>(typeof(Models.Reports.GaitReport).Name)
            .HasValue<Models.Reports.LogReport>(typeof(Models.Reports.LogReport).Name)
            .HasValue<Models.Reports.SpeedHistogramReport>(typeof(Models.Reports.SpeedHistogramReport).Name)
            .HasValue<Models.Reports.StepHistogramReport>(typeof(Models.Reports.StepHistogramReport).Name)
            .HasValue<Models.Reports.StepCountByDaysReport>(typeof(Models.Reports.StepCountByDaysReport).Name)
            .HasValue<Models.Reports.StepCountByHoursReport>(typeof(Models.Reports.StepCountByHoursReport).Name)
            .HasValue<Models.Reports.StepCountByMonthsReport>(typeof(Models.Reports.StepCountByMonthsReport).Name)
            .HasValue<Models.Reports.SurfaceHistogramReport>(typeof(Models.Reports.SurfaceHistogramReport).Name)
            .HasValue<Models.Reports.Smart.SmartReport>(typeof(Models.Reports.Smart.SmartReport).Name)
            ;
         x.HasIndex(re => re.Name);
         x.HasIndex(re => re.Class);
         x.HasIndex(re => re.ClientId);
         x.HasIndex(re => re.PeripheralId);
         x.HasIndex(re => re.Created);
         x.HasIndex(re => re.BaseFlags);
      });

      // Description uses the 450 cap and is indexed, and so is AuthorId.
      modelBuilder.Entity<Models.Tag>(x =>
      {
         x.Property(t => t.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(t => t.Description).HasMaxLength(INDEX_MAX);
         x.HasIndex(t => t.Description);
         x.HasIndex(t => t.AuthorId);
      });

      // TranslationTerm ids use their own 128-character cap rather than the shared id cap,
      // matching the TranslationTermId columns that point to them.
      modelBuilder.Entity<Models.TranslationTerm>(x =>
      {
         x.Property(trt => trt.Id).HasMaxLength(TRANSLATION_TERM_ID_LENGTH);
         x.Property(trt => trt.TextLanguageId).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(trt => trt.Note).HasMaxLength(INDEX_MAX);

         // TextLanguageId, Note and Modified each get a separate index.
         x.HasIndex(trt => trt.TextLanguageId);
         x.HasIndex(trt => trt.Note);
         x.HasIndex(trt => trt.Modified);
      });

      // Id allows 144 characters; TranslationTermId matches the term id cap of 128.
      modelBuilder.Entity<Models.Translation>(x =>
      {
         x.Property(tr => tr.Id).HasMaxLength(TRANSLATION_ID_LENGTH);
         x.Property(tr => tr.TranslationTermId).HasMaxLength(TRANSLATION_TERM_ID_LENGTH);
         x.Property(tr => tr.AuthorId).HasMaxLength(BASE_GUID_ID_MAX);

         x.HasIndex(tr => tr.AuthorId);
         x.HasIndex(tr => tr.LanguageId);
         x.HasIndex(tr => tr.TranslationTermId);
         x.HasIndex(tr => tr.Modified);
      });

      modelBuilder.Entity<Models.TranslationTermTag>(x =>
      {
         // The key is the pair of term and tag, so a given tag can be attached to a given term
         // only once; adding the same pair again conflicts on the key.
         x.HasKey(ttt => new { ttt.TranslationTermId, ttt.TagId });
         x.HasIndex(ttt => ttt.AuthorId);
         x.HasIndex(ttt => ttt.TranslationTermId);
         x.HasIndex(ttt => ttt.TagId);
      });

      // Setting ids may be up to 256 characters, longer than the shared id cap; Value is capped at
      // 450 and indexed.
      modelBuilder.Entity<Models.Setting>(x =>
      {
         x.Property(vp => vp.Id).HasMaxLength(LENGTH_256);
         x.Property(vp => vp.Value).HasMaxLength(INDEX_MAX);
         x.HasIndex(vp => vp.Created);
         x.HasIndex(vp => vp.Modified);
         x.HasIndex(vp => vp.Value);
      });

      modelBuilder.Entity<Models.Variable>(x =>
      {
         // Flags is not mapped and stays in memory only, while BaseFlags is stored and indexed.
         x.Ignore(v => v.Flags);
         x.Property(v => v.Id).HasMaxLength(BASE_GUID_ID_MAX);
         // StringValue allows up to 1024 characters and is indexed below.
         x.Property(v => v.StringValue).HasMaxLength(LENGTH_1024);
         x.HasIndex(v => v.ClientId);
         x.HasIndex(v => v.PeripheralId);
         x.HasIndex(v => v.VariableTypeId);
         x.HasIndex(v => v.StringValue);
         x.HasIndex(v => v.Created);
         x.HasIndex(v => v.BaseFlags);
      });

      modelBuilder.Entity<Models.VariableType>(x =>
      {
         x.Property(vt => vt.Description).HasMaxLength(INDEX_MAX);
         x.Property(vt => vt.Name).HasMaxLength(LENGTH_64);
         x.Property(vt => vt.Unit).HasMaxLength(LENGTH_64);
         // As with EventType, the caller supplies VariableType ids; none are generated when a row
         // is saved.
         x.Property(vt => vt.Id).ValueGeneratedNever();

         x.HasIndex(vt => vt.Name);
         x.HasIndex(vt => vt.Description);
         x.HasIndex(vt => vt.Unit);
      });

      // Test results get three label slots for each kind of extra value (DutId, DateTime, Long,
      // Double and String), each label capped at 128. The Vut value columns are text capped at
      // 256.
      modelBuilder.Entity<Testing.TestResult>(x =>
      {
         x.Property(tst => tst.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(tst => tst.TestName).HasMaxLength(INDEX_MAX);
         x.Property(tst => tst.TestBaseClass).HasMaxLength(INDEX_MAX);
         x.Property(tst => tst.ClientId).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(tst => tst.PeripheralId).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(tst => tst.VutName).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.VutActual).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.VutExpectedMin).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.VutExpectedMax).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.VutClass).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.DutId).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.DutId0).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.DutId1).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.DutId2).HasMaxLength(LENGTH_256);
         x.Property(tst => tst.DutId0Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.DutId2Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.DutId1Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.DateTime0Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.DateTime1Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.DateTime2Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.Long0Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.Long1Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.Long2Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.Double0Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.Double1Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.Double2Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.String0Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.String1Label).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tst => tst.String2Label).HasMaxLength(BASE_CLASS_LENGTH);

         // TestName, TestBaseClass and the Vut and Dut columns each get a separate index, and so
         // do ReturnCode, Retries and Iterations.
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
         x.HasIndex(tst => tst.Created);
         x.HasIndex(tst => tst.BaseFlags);
      });

      // Test point lists belong to a TestResult through TestResultId, which is indexed so the
      // lists of one result can be found.
      modelBuilder.Entity<Testing.TestResultData.TestResultPointList>(x =>
      {
         x.Property(tpl => tpl.Id).HasMaxLength(BASE_GUID_ID_MAX);
         x.Property(tpl => tpl.Name).HasMaxLength(BASE_CLASS_LENGTH);
         x.Property(tpl => tpl.TestResultId).HasMaxLength(BASE_GUID_ID_MAX);
         // The point sequence is stored as a single column: CompressTestResultPoints turns it into
         // the stored value on save, and DecompressTestResultPoints rebuilds it on load. The
         // comparer lets change tracking see edits inside the collection. Two sequences are equal
         // only if they hold equal points in the same order, so [a, b] and [b, a] differ. The hash
         // folds each point's hash into a running value starting at 0, so an empty sequence hashes
         // to 0. ToList takes the snapshot that later contents are compared against.
         x.Property(p => p.TestResultPoints)
            .HasConversion(
               v => Testing.TestResultData.TestResultPointList.CompressTestResultPoints(v),
               v => Testing.TestResultData.TestResultPointList.DecompressTestResultPoints(v),
               new ValueComparer<IEnumerable<Testing.TestResultData.TestResultPoint>>(
                  (c1, c2) => c1.SequenceEqual(c2),
                  c => c.Aggregate(0, (a, v) => HashCode.Combine(a, v.GetHashCode())),
                  c => c.ToList())
            );
         x.HasIndex(tpl => tpl.TestResultId);
         x.HasIndex(tpl => tpl.BaseFlags);
      });

      // Records a user's agreement to a term, with LanguageId and both version timestamps each
      // indexed.
      modelBuilder.Entity<Models.UserAgreement>(x =>
      {
         // The key spans user, term and term version timestamp, so a user has at most one
         // agreement per version of a term; a newer TranslationTermVersionTimeStamp allows a new
         // row for the same user and term.
         x.HasKey(ua => new { ua.UserId, ua.TranslationTermId, ua.TranslationTermVersionTimeStamp });
         x.HasIndex(ua => ua.UserId);
         x.HasIndex(ua => ua.TranslationTermId);
         x.HasIndex(ua => ua.LanguageId);
         x.HasIndex(ua => ua.Created);
         x.HasIndex(ua => ua.TranslationTermVersionTimeStamp);
         x.HasIndex(ua => ua.TranslationVersionTimeStamp);
      });
   }
}
