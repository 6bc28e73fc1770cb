/*
 * Moves the Languages table of a SQLite-typed schema from a Class column to a short
 * TwoLetterISOLanguageName column. Up drops Class, adds the new nullable text column, then indexes
 * it. Down undoes these steps in reverse order. BuildTargetModel describes the whole entity model
 * as it stands once Up has run, and EF reads that as this migration's target model. Entity types,
 * properties and relationships are named there by string, so the description does not depend on
 * the current CLR classes and stays valid after they change.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20240612153828_LangFullId")]
    public class LangFullId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Any values held in Class are lost when it is dropped. Down re-creates the column but
            // cannot bring them back, so a round trip of Up then Down leaves Class NULL on every
            // existing row.
            migrationBuilder.DropColumn(
                name: "Class",
                table: "Languages");

            // The column is nullable and has no default, so each existing language row gets NULL
            // here. A code such as "en" has to be written by later application code or a data
            // update. The type is plain TEXT with no length in it, so the 2-character limit lives
            // in the EF model and not in the database schema.
            migrationBuilder.AddColumn<string>(
                name: "TwoLetterISOLanguageName",
                table: "Languages",
                type: "TEXT",
                maxLength: 2,
                nullable: true);

            // The index has to come after AddColumn because it names the new column. It is not
            // declared unique, so several languages may share one code, and any number of rows may
            // leave it NULL.
            migrationBuilder.CreateIndex(
                name: "IX_Languages_TwoLetterISOLanguageName",
                table: "Languages",
                column: "TwoLetterISOLanguageName");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped before its column because it depends on that column. This
            // mirrors the last step of Up, so Down walks the steps of Up in reverse order.
            migrationBuilder.DropIndex(
                name: "IX_Languages_TwoLetterISOLanguageName",
                table: "Languages");

            // Any two-letter codes stored since Up ran are discarded here.
            migrationBuilder.DropColumn(
                name: "TwoLetterISOLanguageName",
                table: "Languages");

            // Restores the shape Class had before Up (nullable TEXT, up to 128 characters), but
            // not its contents: every row comes back with NULL in it.
            migrationBuilder.AddColumn<string>(
                name: "Class",
                table: "Languages",
                type: "TEXT",
                maxLength: 128,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core product version string alongside this model description. It is
            // metadata only and creates no schema object.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.6");

            // Agreement rows link a user to a translation term at one version time stamp, and also
            // store the language and translation version that were in force. The three date/time
            // values are stored as TEXT, which is how the SQLite provider maps DateTime and
            // DateTimeOffset.
            modelBuilder.Entity("Dalreren.Sysanex.Cloud.RegistryWeb.Data.UserAgreement", b =>
                {
                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TranslationTermId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("TranslationTermVersionTimeStamp")
                        .HasColumnType("TEXT");

                    b.Property<DateTimeOffset>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("LanguageId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("TranslationVersionTimeStamp")
                        .HasColumnType("TEXT");

                    // The key has three parts, so the same user and term can have several rows
                    // only when TranslationTermVersionTimeStamp differs. For example, user U
                    // accepting term T at version times t1 and t2 gives two rows, while a second
                    // insert at t1 is rejected as a duplicate key.
                    b.HasKey("UserId", "TranslationTermId", "TranslationTermVersionTimeStamp");

                    // Each HasIndex here builds a separate single-column, non-unique index, which
                    // serves lookups and sorts on that one column.
                    b.HasIndex("Created");

                    b.HasIndex("LanguageId");

                    b.HasIndex("TranslationTermId");

                    b.HasIndex("TranslationTermVersionTimeStamp");

                    b.HasIndex("TranslationVersionTimeStamp");

                    b.HasIndex("UserId");

                    b.ToTable("UserAgreements");
                });

            // Client rows keep an optional link to a user through UserId. They also carry several
            // descriptive text fields, each with its own length cap and index.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Client", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    // BaseFlags is a 64-bit integer stored as INTEGER. It is non-nullable because
                    // long is a value type, so every row must carry a value.
                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // On Client, Class is an ordinary optional column capped at 128 characters; no
                    // discriminator is configured on this entity.
                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("Idiom")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    b.Property<string>("Manufacturer")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("Model")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("OSVersion")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    b.Property<string>("Platform")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    // _props is mapped as an unbounded nullable TEXT column with no index, so it
                    // cannot be searched efficiently by value.
                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Idiom");

                    b.HasIndex("Manufacturer");

                    b.HasIndex("Model");

                    b.HasIndex("Name");

                    b.HasIndex("OSVersion");

                    b.HasIndex("Platform");

                    b.HasIndex("Type");

                    b.HasIndex("UserId");

                    b.ToTable("Clients");
                });

            // Country keys are short strings of up to 4 characters. Customer.CountryId and
            // User.CountryId repeat that same 4-character limit, so they can hold any Country key.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Country", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Alpha3")
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Num3")
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    // The primary key is the string Id, so two countries cannot share one.
                    b.HasKey("Id");

                    b.HasIndex("Alpha3");

                    b.HasIndex("Name");

                    b.HasIndex("Num3");

                    b.ToTable("Countries");
                });

            // Customer holds address-like fields capped at 64 or 16 characters, plus an optional
            // CountryId that points at Country. Its Peripherals collection is filled from
            // Peripheral.CustomerId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Customer", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("Address")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("City")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Class")
                        .HasColumnType("TEXT");

                    b.Property<string>("CountryId")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("PostalCode")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("Region")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("CountryId");

                    b.HasIndex("Name");

                    b.HasIndex("Region");

                    // This table is named Customer in the singular, unlike the plural names used
                    // elsewhere in this model, so any raw SQL has to use that exact name.
                    b.ToTable("Customer");
                });

            // Document is the root of a table-per-hierarchy mapping. Document, ConfigDocument and
            // TestResults rows all live in the one Documents table, and relationships declared on
            // Document also apply to the derived types.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Document", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // Class is required here because it serves as the discriminator, and every row
                    // in Documents must name the CLR type EF should build from it.
                    b.Property<string>("Class")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("Comment")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    // Content is stored as a BLOB with no length limit; Size is a separate integer
                    // column and is not derived from the blob by the database.
                    b.Property<byte[]>("Content")
                        .HasColumnType("BLOB");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("MimeType")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("PeripheralId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<int>("Size")
                        .HasColumnType("INTEGER");

                    // Version is a non-nullable integer column and is not indexed, unlike Size
                    // just above it.
                    b.Property<int>("Version")
                        .HasColumnType("INTEGER");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("AuthorId");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("ClientId");

                    b.HasIndex("MimeType");

                    b.HasIndex("Name");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("Size");

                    b.ToTable("Documents");

                    // A row whose Class is "Document" materializes as the base type.
                    // ConfigDocument and TestResults set their own values further down. For
                    // example, saving a ConfigDocument writes Class = "ConfigDocument", which is
                    // 14 characters and well inside the 128 limit.
                    b.HasDiscriminator<string>("Class").HasValue("Document");

                    // Selects table-per-hierarchy, so derived types add no table of their own. Any
                    // column that belongs only to a subtype would appear in Documents, nullable.
                    b.UseTphMappingStrategy();
                });

            // Event rows record something that happened for a client, peripheral or user, plus an
            // error code and a short What text. EventTypeId is the one required link: it is
            // non-nullable and points at EventType.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Event", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<string>("ErrCode")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // EventTypeId is a 64-bit INTEGER so that it can match the long key of
                    // EventType.
                    b.Property<long>("EventTypeId")
                        .HasMaxLength(40)
                        .HasColumnType("INTEGER");

                    b.Property<string>("PeripheralId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("What")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("ClientId");

                    b.HasIndex("ErrCode");

                    b.HasIndex("EventTypeId");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("UserId");

                    b.HasIndex("What");

                    b.ToTable("Events");
                });

            // EventType is a lookup table keyed by a long Id. Unlike most entities here it has no
            // At or BaseFlags columns, only Name and Description.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.EventType", b =>
                {
                    b.Property<long>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("INTEGER");

                    b.Property<string>("Description")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Description");

                    b.HasIndex("Name");

                    b.ToTable("EventTypes");
                });

            // Firmware has columns much like Document but is mapped to its own Firmwares table
            // with no base type, so it is not part of the Documents hierarchy. Its Class column is
            // an ordinary optional field.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Firmware", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // BoardType, DistributionType and Type are int values stored as INTEGER. They
                    // are non-nullable and indexed, so queries can filter on them directly.
                    b.Property<int>("BoardType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("Comment")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("Content")
                        .HasColumnType("BLOB");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<int>("DistributionType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("FileType")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("MimeType")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<int>("Size")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Version")
                        .HasColumnType("INTEGER");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("AuthorId");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("BoardType");

                    b.HasIndex("DistributionType");

                    b.HasIndex("FileType");

                    b.HasIndex("MimeType");

                    b.HasIndex("Name");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("Prefix");

                    b.HasIndex("Type");

                    b.ToTable("Firmwares");
                });

            // This is the Language shape after Up: there is no Class property, and
            // TwoLetterISOLanguageName is present. That matches the DropColumn and AddColumn
            // above, so the model and the schema agree once the migration has been applied.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Language", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("NativeName")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // Same definition as the column Up adds: string, max length 2, no IsRequired,
                    // so it is nullable.
                    b.Property<string>("TwoLetterISOLanguageName")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Name");

                    b.HasIndex("NativeName");

                    // Matches the index Up creates; it is non-unique because no IsUnique call
                    // appears.
                    b.HasIndex("TwoLetterISOLanguageName");

                    b.ToTable("Languages");
                });

            // Peripheral rows belong optionally to a customer through CustomerId. Their Events
            // collection is filled from Event.PeripheralId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("CustomerId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("Manufacturer")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Model")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // PinCode is stored as plain TEXT with a 16-character cap.
                    b.Property<string>("PinCode")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("CustomerId");

                    b.HasIndex("Model");

                    b.HasIndex("Type");

                    b.ToTable("Peripherals");
                });

            // Report is the second table-per-hierarchy root: twelve derived report types share the
            // Reports table and are told apart by Class.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.Report", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // Bulk is an unbounded BLOB. Parameters is a BLOB with a 128-byte model limit
                    // that the BLOB column type itself does not carry.
                    b.Property<byte[]>("Bulk")
                        .HasColumnType("BLOB");

                    b.Property<string>("Class")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    b.Property<long>("DeviceReportId")
                        .HasColumnType("INTEGER");

                    // From and To are non-nullable date/time values stored as TEXT. Nothing in
                    // this model requires From to come before To.
                    b.Property<DateTime>("From")
                        .HasColumnType("TEXT");

                    // GetFlags and ReturnFlags are single bytes (0 to 255) stored as INTEGER.
                    b.Property<byte>("GetFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("Parameters")
                        .HasMaxLength(128)
                        .HasColumnType("BLOB");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<byte>("ReturnFlags")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("To")
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("ClientId");

                    b.HasIndex("Name");

                    b.HasIndex("PeripheralId");

                    b.ToTable("Reports");

                    // Rows of the base type carry Class = "Report". The longest subtype value,
                    // "BatteryChargeHistoryReport", is 26 characters, still inside the
                    // 128-character limit on Class.
                    b.HasDiscriminator<string>("Class").HasValue("Report");

                    b.UseTphMappingStrategy();
                });

            // Role rows are keyed by a string Id of up to 40 characters. UserRole links them to
            // users.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Role", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("Description");

                    b.ToTable("Roles");
                });

            // Tag rows may name an author through AuthorId. Their TranslationTermTags collection
            // is filled from the TranslationTermTag join table.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Tag", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("Description");

                    b.ToTable("Tags");
                });

            // Translation holds one text for a term in one language. LanguageId and
            // TranslationTermId are both optional links, and Status is a non-nullable integer.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Translation", b =>
                {
                    // The key allows up to 144 characters, longer than the 40 used by most other
                    // entities here.
                    b.Property<string>("Id")
                        .HasMaxLength(144)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("LanguageId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    // Text has no length limit and no index.
                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    // TranslationTermId is capped at 128 characters, the same cap as
                    // TranslationTerm.Id, so any term key fits in it.
                    b.Property<string>("TranslationTermId")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("LanguageId");

                    b.HasIndex("TranslationTermId");

                    b.ToTable("Translations");
                });

            // TranslationTerm is keyed by a string of up to 128 characters. It carries the source
            // Text and the language that text is written in, through TextLanguageId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTerm", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("Note")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    b.Property<string>("TextLanguageId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("Note");

                    b.HasIndex("TextLanguageId");

                    b.ToTable("TranslationTerms");
                });

            // TranslationTermTag is a join entity between terms and tags. Its two-part key allows
            // one row per term and tag pair, so tagging the same term twice with the same tag is a
            // duplicate-key error.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTermTag", b =>
                {
                    b.Property<string>("TranslationTermId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TagId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasColumnType("TEXT");

                    b.HasKey("TranslationTermId", "TagId");

                    b.HasIndex("AuthorId");

                    b.HasIndex("TagId");

                    b.HasIndex("TranslationTermId");

                    b.ToTable("TranslationTermTags");
                });

            // User rows hold account data, such as email, password hash, lockout and two-factor
            // settings, plus optional links to a country and a customer.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    // AccessFailedCount, EmailConfirmed and TwoFactorEnabled are value types and
                    // so are NOT NULL. The two booleans are stored as INTEGER.
                    b.Property<int>("AccessFailedCount")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthenticatorKey")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("CountryId")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("CustomerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<bool>("EmailConfirmed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("First")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Last")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // LockoutEnd is the one nullable date on User. NULL means no lockout end time
                    // is stored.
                    b.Property<DateTimeOffset?>("LockoutEnd")
                        .HasColumnType("TEXT");

                    b.Property<string>("PasswordHash")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<bool>("TwoFactorEnabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("CountryId");

                    b.HasIndex("CustomerId");

                    b.HasIndex("Email");

                    b.HasIndex("First");

                    b.HasIndex("Last");

                    b.ToTable("Users");
                });

            // UserRole is a join entity keyed by the pair (UserId, RoleId), so a user holds a
            // given role at most once.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.UserRole", b =>
                {
                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("RoleId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.HasKey("UserId", "RoleId");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("RoleId");

                    b.HasIndex("UserId");

                    b.ToTable("UserRoles");
                });

            // ValueNamePair is keyed by a string of up to 256 characters and has no Class column.
            // Value is capped at 450 characters and indexed.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ValueNamePair", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("ClientId");

                    b.HasIndex("Value");

                    b.ToTable("ValueNamePairs");
                });

            // Variable holds both a numeric value (REAL, non-nullable) and a string value (up to
            // 1024 characters). VariableTypeId is a non-nullable long.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Variable", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<double>("NumValue")
                        .HasColumnType("REAL");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<string>("StringValue")
                        .HasMaxLength(1024)
                        .HasColumnType("TEXT");

                    // No relationship is declared from VariableTypeId to VariableType in this
                    // model, so the database holds no foreign-key constraint between them.
                    b.Property<long>("VariableTypeId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("ClientId");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("StringValue");

                    b.HasIndex("VariableTypeId");

                    b.ToTable("Variables");
                });

            // VariableType is keyed by a long Id. DefaultValue, MinValue and MaxValue are
            // non-nullable REAL columns, so each type stores all three. Nothing in the model
            // forces MinValue <= DefaultValue <= MaxValue.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.VariableType", b =>
                {
                    b.Property<long>("Id")
                        .HasColumnType("INTEGER");

                    b.Property<double>("DefaultValue")
                        .HasColumnType("REAL");

                    b.Property<string>("Description")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<double>("MaxValue")
                        .HasColumnType("REAL");

                    b.Property<double>("MinValue")
                        .HasColumnType("REAL");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Unit")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Description");

                    b.HasIndex("Name");

                    b.HasIndex("Unit");

                    b.ToTable("VariableTypes");
                });

            // TestResult stores one test outcome in fixed numbered slots. Three each of date,
            // double, long, string and DUT identifier values can be stored, and each slot has a
            // matching label column of up to 128 characters.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResult", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    // The numbered slots are nullable, so an unused slot stays NULL. For example,
                    // a test that records one measurement would fill Double0 and Double0Label and
                    // leave Double1 and Double2 NULL.
                    b.Property<DateTime?>("DateTime0")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateTime0Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("DateTime1")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateTime1Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime?>("DateTime2")
                        .HasColumnType("TEXT");

                    b.Property<string>("DateTime2Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<double?>("Double0")
                        .HasColumnType("REAL");

                    b.Property<string>("Double0Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<double?>("Double1")
                        .HasColumnType("REAL");

                    b.Property<string>("Double1Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<double?>("Double2")
                        .HasColumnType("REAL");

                    b.Property<string>("Double2Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId0")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId0Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId1")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId1Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId2")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("DutId2Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    // ExceptionMessage has no length limit.
                    b.Property<string>("ExceptionMessage")
                        .HasColumnType("TEXT");

                    // Iterations, Retries and ReturnCode are non-nullable integers and are indexed
                    // for filtering.
                    b.Property<int>("Iterations")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("Long0")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Long0Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<long?>("Long1")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Long1Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<long?>("Long2")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Long2Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("PeripheralId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<int>("Retries")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ReturnCode")
                        .HasColumnType("INTEGER");

                    b.Property<string>("String0")
                        .HasColumnType("TEXT");

                    b.Property<string>("String0Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("String1")
                        .HasColumnType("TEXT");

                    b.Property<string>("String1Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("String2")
                        .HasColumnType("TEXT");

                    b.Property<string>("String2Label")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("TestBaseClass")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("TestId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TestName")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("TestResultsId")
                        .HasColumnType("TEXT");

                    b.Property<string>("VutActual")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("VutClass")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("VutExpectedMax")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("VutExpectedMin")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("VutName")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    // _logReportIds, _logs, _props and _results are unbounded nullable TEXT
                    // columns with no indexes.
                    b.Property<string>("_logReportIds")
                        .HasColumnType("TEXT");

                    b.Property<string>("_logs")
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.Property<string>("_results")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("ClientId");

                    b.HasIndex("DutId");

                    b.HasIndex("Iterations");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("Retries");

                    b.HasIndex("ReturnCode");

                    b.HasIndex("TestBaseClass");

                    b.HasIndex("TestName");

                    b.HasIndex("VutActual");

                    b.HasIndex("VutClass");

                    b.HasIndex("VutExpectedMax");

                    b.HasIndex("VutExpectedMin");

                    b.HasIndex("VutName");

                    b.ToTable("TestResults");
                });

            // TestResultPoint is a single REAL sample. It belongs optionally to a
            // TestResultPointList through TestResultPointListId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPoint", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("TestResultPointListId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<double>("Value")
                        .HasColumnType("REAL");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("TestResultPointListId");

                    b.ToTable("TestResultPoints");
                });

            // TestResultPointList groups points that share a start time and an interval.
            // IntervalMs is a uint stored as INTEGER, and TestResultId links the list optionally
            // to a TestResult.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<uint>("IntervalMs")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartAt")
                        .HasColumnType("TEXT");

                    b.Property<string>("TestResultId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("TestResultId");

                    b.ToTable("TestResultPointLists");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ConfigDocument", b =>
                {
                    // ConfigDocument adds no columns of its own. It shares the Documents table and
                    // is recognized by its Class value.
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Document");

                    b.HasDiscriminator().HasValue("ConfigDocument");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TestResults", b =>
                {
                    // TestResults is a Document subtype in the Documents table. It is a different
                    // entity from Testing.TestResult, which has its own TestResults table.
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Document");

                    b.HasDiscriminator().HasValue("TestResults");
                });

            // Each of the twelve Report subtypes is declared the same way: base type Report, with
            // its own class name as the discriminator value written to Reports.Class.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.BatteryChargeHistoryReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("BatteryChargeHistoryReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.DistanceHistogramReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("DistanceHistogramReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.ErrorReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("ErrorReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.GaitReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("GaitReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.LogReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("LogReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.Smart.SmartReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("SmartReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.SpeedHistogramReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("SpeedHistogramReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.StepCountByDaysReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("StepCountByDaysReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.StepCountByHoursReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("StepCountByHoursReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.StepCountByMonthsReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("StepCountByMonthsReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.StepHistogramReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("StepHistogramReport");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.SurfaceHistogramReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("SurfaceHistogramReport");
                });

            // Relationship configuration starts here and comes after the property and key setup of
            // every entity type above.
            modelBuilder.Entity("Dalreren.Sysanex.Cloud.RegistryWeb.Data.UserAgreement", b =>
                {
                    // The language link is optional, so UserAgreement.LanguageId may be NULL.
                    // WithMany() with no name means Language has no collection navigation back to
                    // agreements.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Language", "Language")
                        .WithMany()
                        .HasForeignKey("LanguageId");

                    // Required link with ClientSetNull: the database constraint takes no action on
                    // delete, and EF only nulls the key on tracked dependents. Because the key is
                    // required and part of the primary key, deleting a term that still has
                    // agreements cannot succeed by nulling them.
                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany()
                        .HasForeignKey("TranslationTermId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("Language");

                    b.Navigation("TranslationTerm");

                    b.Navigation("User");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Client", b =>
                {
                    // Optional link. Deleting or unlinking a user leaves Client.UserId free to be
                    // NULL, and the user reaches its clients through UserClients.
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany("UserClients")
                        .HasForeignKey("UserId");

                    b.Navigation("User");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Customer", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Country", "Country")
                        .WithMany()
                        .HasForeignKey("CountryId");

                    b.Navigation("Country");
                });

            // These three links are declared on the Document base, so ConfigDocument and
            // TestResults rows carry the same AuthorId, ClientId and PeripheralId foreign keys.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Document", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany("UserDocuments")
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany()
                        .HasForeignKey("PeripheralId");

                    b.Navigation("Author");

                    b.Navigation("Client");

                    b.Navigation("Peripheral");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Event", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    // EventType is the only required link on Event. Every event must name an
                    // existing EventType, and with ClientSetNull the database takes no action on
                    // delete.
                    b.HasOne("Dalreren.Sysanex.Common.Models.EventType", "EventType")
                        .WithMany()
                        .HasForeignKey("EventTypeId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    // Optional link whose inverse is Peripheral.Events, so events reach their
                    // peripheral and peripherals list their events.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany("Events")
                        .HasForeignKey("PeripheralId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany("UserEvents")
                        .HasForeignKey("UserId");

                    b.Navigation("Client");

                    b.Navigation("EventType");

                    b.Navigation("Peripheral");

                    b.Navigation("User");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Firmware", b =>
                {
                    // Firmware authors appear in User.UserFirmwares.
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany("UserFirmwares")
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany()
                        .HasForeignKey("PeripheralId");

                    b.Navigation("Author");

                    b.Navigation("Peripheral");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", b =>
                {
                    // Optional link to the customer that owns the peripheral; the inverse
                    // collection is Customer.Peripherals.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Customer", "Customer")
                        .WithMany("Peripherals")
                        .HasForeignKey("CustomerId");

                    b.Navigation("Customer");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.Report", b =>
                {
                    // Declared on the Report base, so all twelve report subtypes share these
                    // optional client and peripheral links.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany()
                        .HasForeignKey("PeripheralId");

                    b.Navigation("Client");

                    b.Navigation("Peripheral");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Tag", b =>
                {
                    // Tag.AuthorId is an optional link to User with no inverse collection on User.
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
                        .HasForeignKey("AuthorId");

                    b.Navigation("Author");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Translation", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany("UserTranslations")
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Language", "Language")
                        .WithMany()
                        .HasForeignKey("LanguageId");

                    // The inverse is TranslationTerm.Translations. The link is optional, so a
                    // translation row may exist without a term.
                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany("Translations")
                        .HasForeignKey("TranslationTermId");

                    b.Navigation("Author");

                    b.Navigation("Language");

                    b.Navigation("TranslationTerm");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTermTag", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
                        .HasForeignKey("AuthorId");

                    // Both sides of the join are required and use ClientSetNull. A tag or term
                    // that still has join rows cannot be removed by nulling them, because each key
                    // column is part of the primary key.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Tag", "Tag")
                        .WithMany("TranslationTermTags")
                        .HasForeignKey("TagId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany("TranslationTermTags")
                        .HasForeignKey("TranslationTermId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("Author");

                    b.Navigation("Tag");

                    b.Navigation("TranslationTerm");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    // Both user links are optional, and neither Country nor Customer exposes a
                    // collection of users.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Country", "Country")
                        .WithMany()
                        .HasForeignKey("CountryId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.Navigation("Country");

                    b.Navigation("Customer");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.UserRole", b =>
                {
                    // UserRole has two required links, both with ClientSetNull, so the database
                    // performs no cascade when a role or user is deleted. Only the user side has
                    // an inverse collection, User.UserRoles.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Role", "Role")
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany("UserRoles")
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.ClientSetNull)
                        .IsRequired();

                    b.Navigation("Role");

                    b.Navigation("User");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ValueNamePair", b =>
                {
                    // Optional link, with no inverse collection on Client.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.Navigation("Client");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Variable", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany()
                        .HasForeignKey("PeripheralId");

                    b.Navigation("Client");

                    b.Navigation("Peripheral");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPoint", b =>
                {
                    // No reference navigation is declared on the point (null), so a point reaches
                    // its list only through the TestResultPointListId value. The list reaches its
                    // points through TestResultPoints.
                    b.HasOne("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", null)
                        .WithMany("TestResultPoints")
                        .HasForeignKey("TestResultPointListId");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", b =>
                {
                    // The same pattern as the point-to-list link: a list has no navigation back to
                    // its TestResult, and TestResult.TestResultPointLists is the only navigation.
                    b.HasOne("Dalreren.Sysanex.Common.Testing.TestResult", null)
                        .WithMany("TestResultPointLists")
                        .HasForeignKey("TestResultId");
                });

            // These blocks register the collection navigations on the principal side, and each
            // name matches a WithMany argument above. For example, Customer.Peripherals pairs with
            // the WithMany("Peripherals") on Peripheral.CustomerId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Customer", b =>
                {
                    b.Navigation("Peripherals");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", b =>
                {
                    b.Navigation("Events");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Tag", b =>
                {
                    b.Navigation("TranslationTermTags");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTerm", b =>
                {
                    b.Navigation("TranslationTermTags");

                    b.Navigation("Translations");
                });

            // Each of these six collections is the inverse of one relationship above: clients,
            // documents, events, firmwares, roles and translations that point at the user.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.Navigation("UserClients");

                    b.Navigation("UserDocuments");

                    b.Navigation("UserEvents");

                    b.Navigation("UserFirmwares");

                    b.Navigation("UserRoles");

                    b.Navigation("UserTranslations");
                });

            // Pairs with WithMany("TestResultPointLists") on TestResultPointList.TestResultId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResult", b =>
                {
                    b.Navigation("TestResultPointLists");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", b =>
                {
                    b.Navigation("TestResultPoints");
                });
#pragma warning restore 612, 618
        }
    }
}
