using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using MiraTor.Db;

#nullable disable

namespace MiraTor.Db.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20251024143527_TestSuiteResults")]
    partial class TestSuiteResults
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "9.0.10");

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Client", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("Idiom")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    b.Property<string>("Manufacturer")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("Model")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("OSVersion")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    b.Property<string>("Platform")
                        .HasMaxLength(32)
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Created");

                    b.HasIndex("Idiom");

                    b.HasIndex("Manufacturer");

                    b.HasIndex("Model");

                    b.HasIndex("OSVersion");

                    b.HasIndex("Platform");

                    b.HasIndex("UserId");

                    b.ToTable("Clients");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Country", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<string>("Alpha3")
                        .HasMaxLength(3)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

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

                    b.ToTable("Countries");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Customer", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("Address")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("City")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("CountryId")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("PostalCode")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("Region")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("CountryId");

                    b.HasIndex("Created");

                    b.HasIndex("Name");

                    b.HasIndex("Region");

                    b.ToTable("Customer");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Document", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Comment")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("Content")
                        .HasColumnType("BLOB");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("MimeType")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<int>("Size")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Version")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("MimeType");

                    b.HasIndex("Modified");

                    b.HasIndex("Name");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("Size");

                    b.ToTable("Documents");

                    b.HasDiscriminator<string>("Class").HasValue("Document");

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Event", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("AppId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("ErrCode")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<long>("EventTypeId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserId")
                        .HasColumnType("TEXT");

                    b.Property<string>("What")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AppId");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("ErrCode");

                    b.HasIndex("EventTypeId");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("UserId");

                    b.HasIndex("What");

                    b.ToTable("Events");
                });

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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Firmware", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<int>("BoardType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClientId")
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

                    b.Property<string>("FileName")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("FileType")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("MimeType")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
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

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("BoardType");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("DistributionType");

                    b.HasIndex("FileName")
                        .IsUnique();

                    b.HasIndex("FileType");

                    b.HasIndex("MimeType");

                    b.HasIndex("Modified");

                    b.HasIndex("Name");

                    b.HasIndex("Prefix");

                    b.HasIndex("Type");

                    b.ToTable("Firmwares");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.FirmwareRelease", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsActive")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Major")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Minor")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<int>("Patch")
                        .HasColumnType("INTEGER");

                    b.Property<int>("PeripheralType")
                        .HasColumnType("INTEGER");

                    b.Property<Guid?>("PrerequisiteFirmwareReleaseId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("ReleaseDate")
                        .HasColumnType("TEXT");

                    b.Property<string>("ReleaseNotes")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("Created");

                    b.HasIndex("Major");

                    b.HasIndex("Minor");

                    b.HasIndex("Modified");

                    b.HasIndex("Name");

                    b.HasIndex("Patch");

                    b.HasIndex("PeripheralType");

                    b.HasIndex("PrerequisiteFirmwareReleaseId");

                    b.HasIndex("ReleaseDate");

                    b.ToTable("FirmwareReleases");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.FirmwareReleaseFirmware", b =>
                {
                    b.Property<Guid>("FirmwareId")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("FirmwareReleaseId")
                        .HasColumnType("TEXT");

                    b.HasKey("FirmwareId", "FirmwareReleaseId");

                    b.HasIndex("FirmwareId");

                    b.HasIndex("FirmwareReleaseId");

                    b.ToTable("FirmwareReleaseFirmwares");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Language", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("NativeName")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("TwoLetterISOLanguageName")
                        .HasMaxLength(2)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Name");

                    b.HasIndex("NativeName");

                    b.HasIndex("TwoLetterISOLanguageName");

                    b.ToTable("Languages");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Class")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("CustomerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("DisplayName")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("Manufacturer")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("Model")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<string>("PinCode")
                        .HasMaxLength(16)
                        .HasColumnType("TEXT");

                    b.Property<string>("Type")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("Created");

                    b.HasIndex("CustomerId");

                    b.HasIndex("Model");

                    b.HasIndex("Modified");

                    b.HasIndex("Type");

                    b.ToTable("Peripherals");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Reports.Report", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("BionicConstantsVersion")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Bulk")
                        .HasColumnType("BLOB");

                    b.Property<string>("Class")
                        .IsRequired()
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasMaxLength(512)
                        .HasColumnType("TEXT");

                    b.Property<long>("DeviceReportId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime>("From")
                        .HasColumnType("TEXT");

                    b.Property<byte>("GetFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("Name")
                        .HasMaxLength(128)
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

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("Class");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("Name");

                    b.HasIndex("PeripheralId");

                    b.ToTable("Reports");

                    b.HasDiscriminator<string>("Class").HasValue("Report");

                    b.UseTphMappingStrategy();
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Setting", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Created");

                    b.HasIndex("Modified");

                    b.HasIndex("Value");

                    b.ToTable("Settings");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Tag", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("Description");

                    b.ToTable("Tags");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Translation", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(144)
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("LanguageId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    b.Property<string>("TranslationTermId")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("LanguageId");

                    b.HasIndex("Modified");

                    b.HasIndex("TranslationTermId");

                    b.ToTable("Translations");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTerm", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(128)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Modified")
                        .HasColumnType("TEXT");

                    b.Property<string>("Note")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("Text")
                        .HasColumnType("TEXT");

                    b.Property<string>("TextLanguageId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("Modified");

                    b.HasIndex("Note");

                    b.HasIndex("TextLanguageId");

                    b.ToTable("TranslationTerms");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTermTag", b =>
                {
                    b.Property<string>("TranslationTermId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TagId")
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.HasKey("TranslationTermId", "TagId");

                    b.HasIndex("AuthorId");

                    b.HasIndex("TagId");

                    b.HasIndex("TranslationTermId");

                    b.ToTable("TranslationTermTags");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("CountryId")
                        .HasMaxLength(4)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("CustomerId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Email")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("First")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("Last")
                        .HasMaxLength(64)
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("PasswordHash")
                        .HasMaxLength(256)
                        .HasColumnType("TEXT");

                    b.Property<string>("Permissions")
                        .HasColumnType("TEXT");

                    b.Property<string>("Roles")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("CountryId");

                    b.HasIndex("Created");

                    b.HasIndex("CustomerId");

                    b.HasIndex("Email");

                    b.HasIndex("First");

                    b.HasIndex("Last");

                    b.ToTable("Users");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.UserAgreement", b =>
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

                    b.HasKey("UserId", "TranslationTermId", "TranslationTermVersionTimeStamp");

                    b.HasIndex("Created");

                    b.HasIndex("LanguageId");

                    b.HasIndex("TranslationTermId");

                    b.HasIndex("TranslationTermVersionTimeStamp");

                    b.HasIndex("TranslationVersionTimeStamp");

                    b.HasIndex("UserId");

                    b.ToTable("UserAgreements");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Variable", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<double>("NumValue")
                        .HasColumnType("REAL");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<string>("StringValue")
                        .HasMaxLength(1024)
                        .HasColumnType("TEXT");

                    b.Property<long>("VariableTypeId")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("StringValue");

                    b.HasIndex("VariableTypeId");

                    b.ToTable("Variables");
                });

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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResult", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClientId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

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

                    b.Property<string>("ExceptionMessage")
                        .HasColumnType("TEXT");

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

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("ParentId")
                        .HasColumnType("TEXT");

                    b.Property<string>("PeripheralId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("RenderOptions")
                        .HasColumnType("BLOB");

                    b.Property<int>("Retries")
                        .HasColumnType("INTEGER");

                    b.Property<int>("ReturnCode")
                        .HasColumnType("INTEGER");

                    b.Property<int>("SiblingIndex")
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

                    b.Property<string>("TestDescription")
                        .HasColumnType("TEXT");

                    b.Property<string>("TestId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TestName")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TestResultPointLists")
                        .HasColumnType("BLOB");

                    b.Property<string>("TestResultsId")
                        .HasColumnType("TEXT");

                    b.Property<string>("TestSuiteResultId")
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

                    b.Property<string>("_logReportIds")
                        .HasColumnType("TEXT");

                    b.Property<string>("_logs")
                        .HasColumnType("TEXT");

                    b.Property<string>("_results")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("DutId");

                    b.HasIndex("Iterations");

                    b.HasIndex("ParentId");

                    b.HasIndex("PeripheralId");

                    b.HasIndex("Retries");

                    b.HasIndex("ReturnCode");

                    b.HasIndex("SiblingIndex");

                    b.HasIndex("TestBaseClass");

                    b.HasIndex("TestName");

                    b.HasIndex("TestSuiteResultId");

                    b.HasIndex("VutActual");

                    b.HasIndex("VutClass");

                    b.HasIndex("VutExpectedMax");

                    b.HasIndex("VutExpectedMin");

                    b.HasIndex("VutName");

                    b.ToTable("TestResults");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestSuiteResult", b =>
                {
                    b.Property<string>("Id")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<string>("AuthorId")
                        .HasColumnType("TEXT");

                    b.Property<long>("BaseFlags")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ClientId")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("Created")
                        .HasColumnType("TEXT");

                    b.Property<string>("MetadataJson")
                        .HasColumnType("TEXT")
                        .HasColumnName("Metadata")
                        .HasAnnotation("Relational:JsonPropertyName", "_props");

                    b.Property<string>("Name")
                        .HasMaxLength(450)
                        .HasColumnType("TEXT");

                    b.Property<string>("PeripheralId")
                        .HasColumnType("TEXT");

                    b.Property<int>("ReturnCode")
                        .HasColumnType("INTEGER");

                    b.Property<string>("RootId")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("SyncedAt")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("AuthorId");

                    b.HasIndex("BaseFlags");

                    b.HasIndex("ClientId");

                    b.HasIndex("Created");

                    b.HasIndex("Name");

                    b.HasIndex("PeripheralId");

                    b.ToTable("TestSuiteResults");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.ConfigDocument", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Document");

                    b.HasDiscriminator().HasValue("ConfigDocument");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TestResults", b =>
                {
                    b.HasBaseType("Dalreren.Sysanex.Common.Models.Document");

                    b.HasDiscriminator().HasValue("TestResults");
                });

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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Client", b =>
                {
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

                    b.HasOne("Dalreren.Sysanex.Common.Models.EventType", "EventType")
                        .WithMany()
                        .HasForeignKey("EventTypeId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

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
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany("UserFirmwares")
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Client", "Client")
                        .WithMany()
                        .HasForeignKey("ClientId");

                    b.Navigation("Author");

                    b.Navigation("Client");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.FirmwareRelease", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.FirmwareRelease", "PrerequisiteFirmwareRelease")
                        .WithMany()
                        .HasForeignKey("PrerequisiteFirmwareReleaseId");

                    b.Navigation("Author");

                    b.Navigation("PrerequisiteFirmwareRelease");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.FirmwareReleaseFirmware", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Firmware", "Firmware")
                        .WithMany("FirmwaresReleaseFirmwares")
                        .HasForeignKey("FirmwareId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Dalreren.Sysanex.Common.Models.FirmwareRelease", "FirmwareRelease")
                        .WithMany("FirmwareReleaseFirmwares")
                        .HasForeignKey("FirmwareReleaseId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Firmware");

                    b.Navigation("FirmwareRelease");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Customer", "Customer")
                        .WithMany("Peripherals")
                        .HasForeignKey("CustomerId");

                    b.Navigation("Customer");
                });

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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Translation", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Language", "Language")
                        .WithMany()
                        .HasForeignKey("LanguageId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany("Translations")
                        .HasForeignKey("TranslationTermId");

                    b.Navigation("Language");

                    b.Navigation("TranslationTerm");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.TranslationTermTag", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
                        .HasForeignKey("AuthorId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Tag", "Tag")
                        .WithMany("TranslationTermTags")
                        .HasForeignKey("TagId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany("TranslationTermTags")
                        .HasForeignKey("TranslationTermId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Author");

                    b.Navigation("Tag");

                    b.Navigation("TranslationTerm");
                });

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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.UserAgreement", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.Language", "Language")
                        .WithMany()
                        .HasForeignKey("LanguageId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.TranslationTerm", "TranslationTerm")
                        .WithMany()
                        .HasForeignKey("TranslationTermId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "User")
                        .WithMany()
                        .HasForeignKey("UserId")
                        .OnDelete(DeleteBehavior.Cascade)
                        .IsRequired();

                    b.Navigation("Language");

                    b.Navigation("TranslationTerm");

                    b.Navigation("User");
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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestResult", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Testing.TestResult", "Parent")
                        .WithMany()
                        .HasForeignKey("ParentId");

                    b.HasOne("Dalreren.Sysanex.Common.Models.Peripherals.Peripheral", "Peripheral")
                        .WithMany()
                        .HasForeignKey("PeripheralId");

                    b.HasOne("Dalreren.Sysanex.Common.Testing.TestSuiteResult", "TestSuiteResult")
                        .WithMany("TestResults")
                        .HasForeignKey("TestSuiteResultId");

                    b.Navigation("Parent");

                    b.Navigation("Peripheral");

                    b.Navigation("TestSuiteResult");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestSuiteResult", b =>
                {
                    b.HasOne("Dalreren.Sysanex.Common.Models.User", "Author")
                        .WithMany()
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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Customer", b =>
                {
                    b.Navigation("Peripherals");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.Firmware", b =>
                {
                    b.Navigation("FirmwaresReleaseFirmwares");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.FirmwareRelease", b =>
                {
                    b.Navigation("FirmwareReleaseFirmwares");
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

            modelBuilder.Entity("Dalreren.Sysanex.Common.Models.User", b =>
                {
                    b.Navigation("UserClients");

                    b.Navigation("UserDocuments");

                    b.Navigation("UserEvents");

                    b.Navigation("UserFirmwares");
                });

            modelBuilder.Entity("Dalreren.Sysanex.Common.Testing.TestSuiteResult", b =>
                {
                    b.Navigation("TestResults");
                });
#pragma warning restore 612, 618
        }
    }
}
