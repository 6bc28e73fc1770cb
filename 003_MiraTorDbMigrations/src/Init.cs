/*
 * Describes to Entity Framework Core the whole data model as it stands once the Init migration has
 * been applied. For every entity it gives the columns with their SQLite storage types, the keys,
 * the indexes and the table names. It also sets up two table-per-hierarchy inheritance trees and
 * the relationships between tables. Entities are named by string, not by CLR type, so this
 * description stays fixed even if the model classes later change. BuildTargetModel fills the
 * supplied ModelBuilder in four passes: scalar properties, keys, indexes and tables; then derived
 * types that share a base table; then foreign keys with their reference navigations; and last the
 * collection navigations on principal entities.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(global::Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            // The annotation records the EF Core version string alongside the model. It carries no
            // schema information, and no table or column depends on it.
            modelBuilder
                .HasAnnotation("ProductVersion", "8.0.4");

            // First pass: one block per entity, giving only columns, keys, indexes and table
            // names. Foreign keys for the same entity names are added in the later relationship
            // pass, and EF Core merges both blocks into one entity type because they use the same
            // name.
            modelBuilder.Entity("Dalreren.Sysanex.Cloud.RegistryWeb.Data.UserAgreement", b =>
                {
                    // UserId and TranslationTermId are part of the primary key, so they are NOT
                    // NULL even though they are plain strings. No length is recorded for them
                    // here, although the Users and TranslationTerms keys they point to carry
                    // lengths of 40 and 128.
                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TranslationTermId")
                        .HasColumnType("TEXT");

                    // SQLite has no date type, so every DateTime and DateTimeOffset in this model
                    // lives in a TEXT column. Keys and indexes over such a column compare the
                    // stored text, so a timestamp must be written back in exactly the same text
                    // form to match an existing key.
                    b.Property<DateTime>("TranslationTermVersionTimeStamp")
                        .HasColumnType("TEXT");

                    // Created is a DateTimeOffset while the other timestamps in this model are
                    // DateTime. Like every non-nullable value type here, it becomes a NOT NULL
                    // column.
                    b.Property<DateTimeOffset>("Created")
                        .HasColumnType("TEXT");

                    // LanguageId is a nullable string. The optional link to Languages is declared
                    // later, so an agreement may have no language.
                    b.Property<string>("LanguageId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("TranslationVersionTimeStamp")
                        .HasColumnType("TEXT");

                    // The three-part key allows one row per user, term and term version. With term
                    // versions V1 and V2, the rows (u1, t1, V1) and (u1, t1, V2) can both exist,
                    // but a second (u1, t1, V1) is rejected as a duplicate key.
                    b.HasKey("UserId", "TranslationTermId", "TranslationTermVersionTimeStamp");

                    // None of the HasIndex calls in this model add IsUnique, so each index only
                    // speeds lookups and ordering. Duplicate values are allowed in every indexed
                    // column that is not part of a key.
                    b.HasIndex("Created");

                    b.HasIndex("LanguageId");

                    b.HasIndex("TranslationTermId");

                    // The version timestamp is indexed on its own even though it is also the last
                    // key column. The composite key index cannot serve a lookup on this column
                    // alone.
                    b.HasIndex("TranslationTermVersionTimeStamp");

                    b.HasIndex("TranslationVersionTimeStamp");

                    // UserId leads the composite key, and it also gets a separate single-column
                    // index.
                    b.HasIndex("UserId");

                    // ToTable fixes the SQLite table name. Renaming the entity class would not
                    // change this table name.
                    b.ToTable("UserAgreements");
                });

            // Client rows are keyed by a string Id recorded with a maximum length of 40. A user
            // may own many clients through the UserClients collection set up later.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Client", b =>
                {
                    // HasMaxLength is kept as model metadata. SQLite's TEXT type does not enforce
                    // a length, so the database itself does not reject a longer value.
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    // At is a non-nullable DateTime and BaseFlags a non-nullable long. The same
                    // pair appears on most entities in this model, usually indexed.
                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    // BaseFlags is a C# long stored in SQLite INTEGER. SQLite's signed 64-bit
                    // integer holds every long value without loss.
                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // Class here is an ordinary nullable column. Only Documents and Reports use
                    // their Class column as an inheritance discriminator.
                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("Idiom")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    // Manufacturer allows 450 characters on clients, while the Peripheral entity
                    // records 64 for its Manufacturer.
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

                    // Type has no recorded length but is indexed like the bounded columns around
                    // it.
                    b.Property<string>("Type")
                        .HasColumnType("TEXT");

                    // UserId is nullable. The later relationship pass links it to Users with the
                    // inverse collection UserClients, so a client can exist without a user.
                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    // _props keeps its leading underscore as the column name. It is unbounded TEXT
                    // and not indexed, so queries cannot use an index on it.
                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    // Id alone is the primary key, so two clients can never share an Id.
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

                    // Clients is also the principal table for the optional ClientId links from
                    // Documents, Events, Reports, ValueNamePairs and Variables.
                    b.ToTable("Clients");
                });

            // Countries are keyed by a string Id of at most 4 characters. The CountryId columns on
            // Customer and User are given the same length of 4.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Country", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    // Alpha3 and Num3 are both capped at 3 characters and indexed without
                    // uniqueness. Two rows with the same Alpha3 code are therefore accepted by the
                    // database.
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

                    b.HasKey("Id");

                    b.HasIndex("Alpha3");

                    b.HasIndex("Name");

                    b.HasIndex("Num3");

                    // Country has no _props column and no Class column, unlike most other
                    // entities.
                    b.ToTable("Countries");
                });

            // Customer carries postal address columns and owns peripherals through the Peripherals
            // collection set up at the end.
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

                    // CountryId is optional; the relationship pass points it at Countries.Id.
                    b.Property<string>("CountryId")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // PostalCode allows 16 characters and is not indexed, while Name, Region and
                    // CountryId are.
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

                    // The table name is the singular "Customer", while most other tables use
                    // plural names. Raw SQL must use the name exactly as given.
                    b.ToTable("Customer");
                });

            // Document is the root of a table-per-hierarchy tree. Document, ConfigDocument and
            // TestResults rows all go into the single Documents table and are told apart by the
            // Class column.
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

                    // Class is required because it is the discriminator. Every Documents row must
                    // hold one of the values "Document", "ConfigDocument" or "TestResults", and
                    // each of these fits in the 128-character limit.
                    b.Property<string>("Class")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    // ClientId here carries a length of 40, matching Clients.Id. The same column
                    // on Events and Reports has no recorded length.
                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("Comment")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    // Content holds the document body as an unbounded BLOB. Size is a separate
                    // non-nullable int, and nothing in this model ties Size to the actual length
                    // of Content.
                    b.Property<byte[]>("Content")
                        .HasColumnType("BLOB");

                    // Created and At are both non-nullable DateTime columns, so every row needs
                    // both values. Only At is indexed.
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

                    // Version is a NOT NULL int without an index, so lookups by version scan the
                    // table.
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

                    // Rows created as the root type carry the discriminator value "Document". The
                    // two derived types registered further down reuse this Class column with their
                    // own values.
                    b.HasDiscriminator<string>("Class").HasValue("Document");

                    // Table-per-hierarchy keeps every document type in Documents. Derived types
                    // that added properties would add nullable columns to this same table rather
                    // than new tables.
                    b.UseTphMappingStrategy();
                });

            // Event rows point at a client, a peripheral, a user and an event type. Only the event
            // type link is required.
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

                    // EventTypeId is a non-nullable long, so every event must name an event type.
                    // The later relationship makes this a required foreign key that cascades on
                    // delete.
                    b.Property<long>("EventTypeId")
                        .HasMaxLength(40)
                        .HasColumnType("INTEGER");

                    b.Property<string>("PeripheralId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    // What is indexed and capped at 256 characters. ErrCode is indexed with a cap
                    // of 64.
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

            // EventType is keyed by a long Id. No value generation is recorded for the key, so the
            // model expects each id to be supplied when a row is inserted.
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

                    // Description is indexed even though it may be 512 characters long. SQLite
                    // places no size limit on indexed TEXT.
                    b.HasIndex("Description");

                    b.HasIndex("Name");

                    b.ToTable("EventTypes");
                });

            // Firmware repeats many Document columns but has its own Firmwares table and is not
            // part of the Documents hierarchy. Its Class column is therefore an ordinary nullable
            // column, not a discriminator.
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

                    // BoardType, DistributionType and Type are non-nullable ints, and each has its
                    // own index. A query that filters on them together can use only one of these
                    // single-column indexes at a time.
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

                    // FileType and Prefix are capped at 16 characters and indexed.
                    b.Property<string>("FileType")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("MimeType")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // PeripheralId has no recorded length here, while Peripherals.Id, which it
                    // references, carries a length of 40.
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

            // Language rows are keyed by a string Id of at most 40 characters. Translations,
            // TranslationTerms.TextLanguageId and UserAgreements hold ids of this form.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Language", b =>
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

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // NativeName is indexed alongside Name, so lookups by either form of the
                    // language name can use an index.
                    b.Property<string>("NativeName")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Name");

                    b.HasIndex("NativeName");

                    b.ToTable("Languages");
                });

            // Peripheral rows belong optionally to a customer and have a one-to-many link to
            // events through the Events collection.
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

                    // PinCode is capped at 16 characters and not indexed.
                    b.Property<string>("PinCode")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    // Type here is a string of up to 64 characters, unlike the int Type on
                    // Firmware.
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

            // Report is the root of the second table-per-hierarchy tree. Twelve derived report
            // types registered below share the Reports table and are distinguished by the required
            // Class value.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.Report", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // Bulk is an unbounded BLOB. Parameters is a BLOB with a recorded limit of 128
                    // bytes, which SQLite itself does not enforce.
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

                    // DeviceReportId is a non-nullable long with no index and no relationship in
                    // this model.
                    b.Property<long>("DeviceReportId")
                        .HasColumnType("INTEGER");

                    // From and To are both required DateTime columns. Nothing in the schema checks
                    // that From is earlier than To.
                    b.Property<DateTime>("From")
                        .HasColumnType("TEXT");

                    // GetFlags and ReturnFlags are bytes, so the C# side holds values from 0 to
                    // 255. SQLite INTEGER would accept larger numbers written by raw SQL.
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

                    // Rows of the root Report type use "Report" as the discriminator value. Each
                    // derived type below supplies its own name in the same Class column.
                    b.HasDiscriminator<string>("Class").HasValue("Report");

                    // Because all report types map to this one table, a derived type that adds no
                    // properties, as every one below does, needs no extra columns.
                    b.UseTphMappingStrategy();
                });

            // Role rows are linked to users only through the UserRoles join table.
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

                    // Description is capped at 450 characters and indexed.
                    b.Property<string>("Description")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("At");

                    b.HasIndex("Description");

                    b.ToTable("Roles");
                });

            // Tag rows have an optional author and a collection of TranslationTermTags set up in
            // the last pass.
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

                    // Class on Tag has no recorded length and is not indexed.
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

            // Translation Ids carry a length of 131, three more than the 128 recorded for
            // TranslationTermId and for TranslationTerms.Id.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Translation", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(131)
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

                    // Status is a non-nullable int with no index.
                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    // Text has no length limit and no index, so large translated texts are stored
                    // in full.
                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    // TranslationTermId is nullable and linked later through an optional
                    // relationship, so a translation can exist without a term.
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

            // TranslationTerm rows are keyed by a string of up to 128 characters. UserAgreements,
            // Translations and TranslationTermTags all reference this key.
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

                    // TextLanguageId is indexed, but this model declares no relationship from it
                    // to Languages. The database therefore does not check that the id exists
                    // there.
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

            // TranslationTermTag is an explicit join entity between TranslationTerm and Tag that
            // carries its own columns: At, AuthorId, BaseFlags and Class.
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

                    // The composite key (TranslationTermId, TagId) lets a tag be attached to a
                    // term at most once. Adding the same pair again is a key violation.
                    b.HasKey("TranslationTermId", "TagId");

                    b.HasIndex("AuthorId");

                    b.HasIndex("TagId");

                    b.HasIndex("TranslationTermId");

                    b.ToTable("TranslationTermTags");
                });

            // User holds account data, including password hash, lockout and two-factor fields,
            // together with optional country and customer links.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    // AccessFailedCount is a non-nullable int stored as INTEGER.
                    b.Property<int>("AccessFailedCount")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    // AuthenticatorKey and PasswordHash are capped at 256 characters and not
                    // indexed.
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

                    // Email is indexed without uniqueness, so the database accepts two users with
                    // the same Email value.
                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    // EmailConfirmed and TwoFactorEnabled are bools that SQLite stores as INTEGER,
                    // with EF Core writing 0 for false and 1 for true.
                    b.Property<bool>("EmailConfirmed")
                        .HasColumnType("INTEGER");

                    b.Property<string>("First")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Last")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    // LockoutEnd is the only nullable value-type column on User. NULL stands for
                    // the absence of a lockout end time.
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

            // UserRole is the join entity between users and roles. It carries At and BaseFlags but
            // no Class column or _props column.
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

                    // The key (UserId, RoleId) keeps each role from being assigned twice to the
                    // same user.
                    b.HasKey("UserId", "RoleId");

                    b.HasIndex("At");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("RoleId");

                    b.HasIndex("UserId");

                    b.ToTable("UserRoles");
                });

            // ValueNamePair uses a string key of up to 256 characters as its name and stores
            // Value, of up to 450 characters, in an indexed column.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ValueNamePair", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("At")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    // ClientId is nullable and has no recorded length; the later pass makes it an
                    // optional link to Clients.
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

            // Variable stores a reading either as a REAL in NumValue or as text in StringValue,
            // tied optionally to a client and a peripheral.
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

                    // NumValue is a non-nullable double, so a row always carries a number even
                    // when StringValue is used.
                    b.Property<double>("NumValue")
                        .HasColumnType("REAL");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<string>("StringValue")
                        .HasMaxLength(1024)
                        .HasColumnType("TEXT");

                    // VariableTypeId is an indexed non-nullable long. No relationship in this
                    // model ties it to VariableTypes, so the database does not check that the type
                    // exists.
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

            // VariableType is keyed by a long Id with no value generation recorded, so callers
            // supply the id when inserting.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.VariableType", b =>
                {
                    b.Property<long>("Id")
                        .HasColumnType("INTEGER");

                    // DefaultValue, MaxValue and MinValue are non-nullable REAL columns. Nothing
                    // in the schema enforces MinValue <= DefaultValue <= MaxValue.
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

            // TestResult has three numbered slots for each value kind (DateTime, Double, DutId,
            // Long and String), and each slot has a matching label column. The value slots are all
            // nullable, so unused slots stay NULL.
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

                    // Each numbered value column is paired with a Label column capped at 128
                    // characters, for example Double1 with Double1Label.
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

                    // DutId stands alone and is indexed. The numbered DutId0 to DutId2 columns are
                    // not indexed.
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

                    // ExceptionMessage is unbounded TEXT.
                    b.Property<string>("ExceptionMessage")
                        .HasColumnType("TEXT");

                    // Iterations, Retries and ReturnCode are NOT NULL ints, and each is indexed.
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

                    // TestId and TestResultsId are plain nullable TEXT columns. No relationship in
                    // this model connects them to any table.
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

                    // The four underscore-prefixed columns (_logReportIds, _logs, _props,
                    // _results) are unbounded TEXT and keep their names as column names.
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

                    // This table is named "TestResults", but it holds the TestResult entity. The
                    // TestResults document type registered below lives in the Documents table
                    // instead.
                    b.ToTable("TestResults");
                });

            // TestResultPoint rows are single REAL values grouped under a TestResultPointList
            // through TestResultPointListId.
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

                    // TestResultPointListId is nullable with a length of 40, matching
                    // TestResultPointLists.Id, and indexed for loading a list's points.
                    b.Property<string>("TestResultPointListId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<double>("Value")
                        .HasColumnType("REAL");

                    b.Property<string>("_props")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // At is stored but not indexed here, unlike on most entities. Points are found
                    // through their list id rather than by time.
                    b.HasIndex("BaseFlags");

                    b.HasIndex("TestResultPointListId");

                    b.ToTable("TestResultPoints");
                });

            // TestResultPointList groups points under a TestResult, with a start time and a
            // sampling interval.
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

                    // IntervalMs is a uint stored in SQLite's signed 64-bit INTEGER, which covers
                    // the full uint range of 0 to 4294967295.
                    b.Property<uint>("IntervalMs")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartAt")
                        .HasColumnType("TEXT");

                    // TestResultId is nullable and indexed. It is the foreign key behind the
                    // TestResultPointLists collection on TestResult.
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

            // Second pass: derived types. ConfigDocument adds no properties, so its rows use only
            // the Documents columns and differ from base documents only by the Class value.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ConfigDocument", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Document");

                    // HasDiscriminator() with no argument reuses the Class discriminator already
                    // set on Document and only assigns this type its value.
                    b.HasDiscriminator().HasValue("ConfigDocument");
                });

            // TestResults is a Document subtype stored in Documents with Class set to
            // "TestResults". It is a different entity from TestResult, whose table happens to be
            // named TestResults.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TestResults", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Document");

                    b.HasDiscriminator().HasValue("TestResults");
                });

            // Twelve Report subtypes follow. Each names Report as its base and contributes only
            // its discriminator string, so all twelve share the Reports columns and the Report
            // relationships.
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

            // SmartReport sits in a nested namespace but belongs to the same Reports hierarchy as
            // its siblings.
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

            // SurfaceHistogramReport is the last of the twelve Report subtypes. A new subtype
            // needs its own discriminator string, and that string must fit the 128-character Class
            // column.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.SurfaceHistogramReport", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Reports.Report");

                    b.HasDiscriminator().HasValue("SurfaceHistogramReport");
                });

            // Third pass: foreign keys and reference navigations, added to the same entity names
            // declared above.
            modelBuilder.Entity("Dalreren.Sysanex.Cloud.RegistryWeb.Data.UserAgreement", b =>
                {
                    // The language link is optional: it has no IsRequired and no OnDelete, so EF
                    // Core's default for optional relationships applies. Deleting a language
                    // cascades nothing in the database, and EF Core sets the LanguageId of tracked
                    // agreements to null.
                    b.HasOne("Dalreren.Sysanex.Common.Models.Language", "Language")
                        .WithMany()
                        .HasForeignKey("LanguageId");

                    // Required with cascade: deleting a TranslationTerm also deletes every
                    // UserAgreements row that references it. WithMany() without a name means
                    // TranslationTerm has no collection of agreements.
                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany()
                        .HasForeignKey("TranslationTermId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // Deleting a User likewise cascades to that user's agreements. Both this
                    // cascade and the one above can remove the same row.
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // Navigation registers the reference navigations named in the HasOne calls so
                    // that they are part of the model.
                    b.Navigation("Language");

                    b.Navigation("TranslationTerm");

                    b.Navigation("User");
                });

            // Client to User is optional and is the inverse of User.UserClients, so loading a
            // user's clients follows Clients.UserId.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Client", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany("UserClients")
                        .HasForeignKey("UserId");

                    b.Navigation("User");
                });

            // Customer to Country is optional, and Country keeps no collection of customers.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Customer", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Country", "Country")
                        .WithMany()
                        .HasForeignKey("CountryId");

                    b.Navigation("Country");
                });

            // Relationships configured on Document apply to the whole hierarchy, so ConfigDocument
            // and TestResults rows have the same Author, Client and Peripheral links.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Document", b =>
                {
                    // Author is the User behind UserDocuments. It is optional, so deleting a user
                    // does not cascade to documents.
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

            // Of the four Event links, only EventType is required. Deleting an EventType cascades
            // to every event of that type.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Event", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.EventType", "EventType")
                        .WithMany()
                        .HasForeignKey("EventTypeId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // The Peripheral link is the inverse of Peripheral.Events. The Client and User
                    // links are optional, with User as the inverse of UserEvents.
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

            // Firmware links optionally to its author, through User.UserFirmwares, and to a
            // peripheral, which keeps no collection of firmwares.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Firmware", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany("UserFirmwares")
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany()
                        .HasForeignKey("PeripheralId");

                    b.Navigation("Author");

                    b.Navigation("Peripheral");
                });

            // Peripheral to Customer is optional and is the inverse of Customer.Peripherals, which
            // is registered in the final pass.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Customer", "Customer")
                        .WithMany("Peripherals")
                        .HasForeignKey("CustomerId");

                    b.Navigation("Customer");
                });

            // Links declared on the Report root are inherited by all twelve report subtypes stored
            // in the Reports table.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.Report", b =>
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

            // A tag's author is optional, and User keeps no collection of tags.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Tag", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
                        .HasForeignKey("AuthorId");

                    b.Navigation("Author");
                });

            // Translation links are all optional, so deleting a TranslationTerm does not cascade
            // here, unlike the TranslationTermTags and UserAgreements links to the same table.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Translation", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany("UserTranslations")
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Language", "Language")
                        .WithMany()
                        .HasForeignKey("LanguageId");

                    // This relationship is the inverse of TranslationTerm.Translations, registered
                    // in the final pass.
                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany("Translations")
                        .HasForeignKey("TranslationTermId");

                    b.Navigation("Author");

                    b.Navigation("Language");

                    b.Navigation("TranslationTerm");
                });

            // Both sides of the join are required with cascade: deleting either the Tag or the
            // TranslationTerm removes the link rows. The Author link stays optional.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTermTag", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Tag", "Tag")
                        .WithMany("TranslationTermTags")
                        .HasForeignKey("TagId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany("TranslationTermTags")
                        .HasForeignKey("TranslationTermId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Author");

                    b.Navigation("Tag");

                    b.Navigation("TranslationTerm");
                });

            // User links optionally to Country and Customer. Neither principal keeps a collection
            // of users.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Country", "Country")
                        .WithMany()
                        .HasForeignKey("CountryId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Customer", "Customer")
                        .WithMany()
                        .HasForeignKey("CustomerId");

                    b.Navigation("Country");

                    b.Navigation("Customer");
                });

            // Both UserRole links are required and cascade, so deleting a Role or a User removes
            // the matching assignment rows.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.UserRole", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Role", "Role")
                        .WithMany()
                        .HasForeignKey("RoleId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    // This relationship is the inverse of User.UserRoles.
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany("UserRoles")
                        .HasForeignKey("UserId")
                        .IsRequired()
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Role");

                    b.Navigation("User");
                });

            // ValueNamePair links optionally to Client with no inverse collection.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ValueNamePair", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.Navigation("Client");
                });

            // Variable links optionally to Client and to Peripheral. Neither principal keeps a
            // collection of variables.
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

            // The null navigation name means TestResultPoint has no property leading back to its
            // list. The relationship is reachable only through
            // TestResultPointList.TestResultPoints.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPoint", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", null)
                        .WithMany("TestResultPoints")
                        .HasForeignKey("TestResultPointListId");
                });

            // In the same way, TestResultPointList has no reference back to TestResult, only the
            // TestResultPointLists collection on TestResult. The link is optional and has no
            // cascade.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Testing.TestResult", null)
                        .WithMany("TestResultPointLists")
                        .HasForeignKey("TestResultId");
                });

            // Final pass: the collection navigations on principal entities that the relationships
            // above named as inverses are registered here.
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

            // These six collections on User mirror the WithMany names given in the Client,
            // Document, Event, Firmware, UserRole and Translation relationships.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.Navigation("UserClients");

                    b.Navigation("UserDocuments");

                    b.Navigation("UserEvents");

                    b.Navigation("UserFirmwares");

                    b.Navigation("UserRoles");

                    b.Navigation("UserTranslations");
                });

            // TestResultPointLists is the collection side of the relationship declared on
            // TestResultPointList with no reference navigation.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResult", b =>
                {
                    b.Navigation("TestResultPointLists");
                });

            // TestResultPoints completes the chain from TestResult through its point lists to the
            // individual points.
            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResultData.TestResultPointList", b =>
                {
                    b.Navigation("TestResultPoints");
                });
        }
    }
}
