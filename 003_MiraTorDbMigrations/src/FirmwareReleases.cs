/*
 * Moves the database schema one step forward in Up and back in Down. Up removes the
 * TestResultPoints table and the BaseFlags columns, renames each _props column to Metadata, and
 * adds three nullable columns. It also creates a FirmwareReleases table and a join table that
 * links releases to Firmwares rows. The MigrationBuilder records operations in the order they are
 * written, so a table must exist before a key points at it, and referencing tables must go before
 * the table they reference. Down rebuilds structure only: rows of the dropped table and the
 * dropped flag values come back empty or as defaults.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    public partial class FirmwareReleases : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The table is dropped first, while TestResultPointLists still exists unchanged; its
            // rows are deleted with it and are not carried into the new TestResultPoints column
            // that Up adds later.
            migrationBuilder.DropTable(
                name: "TestResultPoints");

            // Dropping the column discards every stored flag value in these four tables; Down can
            // only re-add the column filled with 0.
            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "TranslationTermTags");

            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "Tags");

            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "Languages");

            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "Countries");

            // A rename keeps each row's existing value, so the same data becomes readable under
            // Metadata in all ten tables; Down reverses each rename one for one.
            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Variables",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Users",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "TestResults",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "TestResultPointLists",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Reports",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Peripherals",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Events",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Documents",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Customer",
                newName: "Metadata");

            migrationBuilder.RenameColumn(
                name: "_props",
                table: "Clients",
                newName: "Metadata");

            // The new column reuses the dropped table's name as a column name on
            // TestResultPointLists and stores bytes; it is nullable, so existing rows get no
            // value.
            migrationBuilder.AddColumn<byte[]>(
                name: "TestResultPoints",
                table: "TestResultPointLists",
                type: "BLOB",
                nullable: true);

            // Nullable so existing Reports rows can take the column without a default value;
            // stored as an integer-typed column holding a 64-bit value.
            migrationBuilder.AddColumn<long>(
                name: "BionicConstantsVersion",
                table: "Reports",
                type: "INTEGER",
                nullable: true);

            // The 128-character limit is part of the column definition, and existing Peripherals
            // rows start with no display name.
            migrationBuilder.AddColumn<string>(
                name: "DisplayName",
                table: "Peripherals",
                type: "TEXT",
                maxLength: 128,
                nullable: true);

            // Guid and DateTime values are declared with store type TEXT and bool with INTEGER, so
            // every key, timestamp and flag in this table is held in those two store types. A
            // version such as 2.5.1 is kept as Major 2, Minor 5 and Patch 1 in three separate
            // non-null integer columns.
            migrationBuilder.CreateTable(
                name: "FirmwareReleases",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 128, nullable: true),
                    Description = table.Column<string>(type: "TEXT", maxLength: 256, nullable: true),
                    AuthorId = table.Column<string>(type: "TEXT", nullable: true),
                    Major = table.Column<int>(type: "INTEGER", nullable: false),
                    Minor = table.Column<int>(type: "INTEGER", nullable: false),
                    Patch = table.Column<int>(type: "INTEGER", nullable: false),
                    PeripheralType = table.Column<int>(type: "INTEGER", nullable: false),
                    ReleaseDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IsActive = table.Column<bool>(type: "INTEGER", nullable: false),
                    ReleaseNotes = table.Column<string>(type: "TEXT", nullable: true),
                    PrerequisiteFirmwareReleaseId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id alone is the key, so each release row has one Guid that the
                    // self-reference and the join table both point at.
                    table.PrimaryKey("PK_FirmwareReleases", x => x.Id);
                    // The self-reference lets a release name another release as its prerequisite;
                    // the column is nullable, so a release with no prerequisite holds no value
                    // here.
                    table.ForeignKey(
                        name: "FK_FirmwareReleases_FirmwareReleases_PrerequisiteFirmwareReleaseId",
                        column: x => x.PrerequisiteFirmwareReleaseId,
                        principalTable: "FirmwareReleases",
                        principalColumn: "Id");
                    // AuthorId is a string column that points at the Id of Users, and it is
                    // nullable, so a release may have no author. Neither this key nor the
                    // prerequisite key gives an onDelete action, unlike the cascading keys of the
                    // join table.
                    table.ForeignKey(
                        name: "FK_FirmwareReleases_Users_AuthorId",
                        column: x => x.AuthorId,
                        principalTable: "Users",
                        principalColumn: "Id");
                });

            // Join table for a many-to-many link, created after FirmwareReleases because its
            // foreign key targets that table.
            migrationBuilder.CreateTable(
                name: "FirmwareReleaseFirmwares",
                columns: table => new
                {
                    FirmwareId = table.Column<Guid>(type: "TEXT", nullable: false),
                    FirmwareReleaseId = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key makes each (FirmwareId, FirmwareReleaseId) pair unique, so
                    // the same firmware cannot be linked twice to one release.
                    table.PrimaryKey("PK_FirmwareReleaseFirmwares", x => new { x.FirmwareId, x.FirmwareReleaseId });
                    // Cascade means deleting a release also deletes its link rows, leaving the
                    // linked Firmwares rows in place.
                    table.ForeignKey(
                        name: "FK_FirmwareReleaseFirmwares_FirmwareReleases_FirmwareReleaseId",
                        column: x => x.FirmwareReleaseId,
                        principalTable: "FirmwareReleases",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a Firmwares row likewise removes its link rows from every release
                    // it belonged to.
                    table.ForeignKey(
                        name: "FK_FirmwareReleaseFirmwares_Firmwares_FirmwareId",
                        column: x => x.FirmwareId,
                        principalTable: "Firmwares",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // One index per foreign key column supports lookups from either side of the link.
            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleaseFirmwares_FirmwareId",
                table: "FirmwareReleaseFirmwares",
                column: "FirmwareId");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleaseFirmwares_FirmwareReleaseId",
                table: "FirmwareReleaseFirmwares",
                column: "FirmwareReleaseId");

            // Indexes on AuthorId and PrerequisiteFirmwareReleaseId cover the two foreign keys;
            // the remaining indexes cover single columns used for filtering or sorting.
            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_AuthorId",
                table: "FirmwareReleases",
                column: "AuthorId");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_Created",
                table: "FirmwareReleases",
                column: "Created");

            // Major, Minor and Patch are indexed separately, not as one composite index, so each
            // index helps filtering on a single version part.
            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_Major",
                table: "FirmwareReleases",
                column: "Major");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_Minor",
                table: "FirmwareReleases",
                column: "Minor");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_Modified",
                table: "FirmwareReleases",
                column: "Modified");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_Name",
                table: "FirmwareReleases",
                column: "Name");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_Patch",
                table: "FirmwareReleases",
                column: "Patch");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_PeripheralType",
                table: "FirmwareReleases",
                column: "PeripheralType");

            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_PrerequisiteFirmwareReleaseId",
                table: "FirmwareReleases",
                column: "PrerequisiteFirmwareReleaseId");

            // The last index created; Up ends here with all new tables, columns and indexes in
            // place.
            migrationBuilder.CreateIndex(
                name: "IX_FirmwareReleases_ReleaseDate",
                table: "FirmwareReleases",
                column: "ReleaseDate");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The join table is dropped first because its foreign key points at FirmwareReleases;
            // dropping FirmwareReleases first would leave that key pointing at a missing table.
            migrationBuilder.DropTable(
                name: "FirmwareReleaseFirmwares");

            // The prerequisite and author keys go with the table, so no separate key drops are
            // needed.
            migrationBuilder.DropTable(
                name: "FirmwareReleases");

            // Dropping this column discards any bytes stored since Up ran; the TestResultPoints
            // table rebuilt below does not receive them.
            migrationBuilder.DropColumn(
                name: "TestResultPoints",
                table: "TestResultPointLists");

            migrationBuilder.DropColumn(
                name: "BionicConstantsVersion",
                table: "Reports");

            migrationBuilder.DropColumn(
                name: "DisplayName",
                table: "Peripherals");

            // Each rename restores the _props name while keeping the row values that were written
            // under Metadata.
            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Variables",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Users",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "TestResults",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "TestResultPointLists",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Reports",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Peripherals",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Events",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Documents",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Customer",
                newName: "_props");

            migrationBuilder.RenameColumn(
                name: "Metadata",
                table: "Clients",
                newName: "_props");

            // A non-null column added to a table with existing rows needs a default, so every
            // existing row gets 0; the flag values dropped in Up are not recovered.
            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "TranslationTermTags",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "Tags",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "Languages",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "Countries",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            // Rebuilds the dropped table's structure only, and it starts empty. Its Id is a string
            // of at most 40 characters, unlike the Guid keys of the firmware tables, and it has
            // its own _props column.
            migrationBuilder.CreateTable(
                name: "TestResultPoints",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", maxLength: 40, nullable: false),
                    BaseFlags = table.Column<long>(type: "INTEGER", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TestResultPointListId = table.Column<string>(type: "TEXT", maxLength: 40, nullable: true),
                    Value = table.Column<double>(type: "REAL", nullable: false),
                    _props = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id alone is the primary key of the rebuilt table, matching the key name
                    // PK_TestResultPoints.
                    table.PrimaryKey("PK_TestResultPoints", x => x.Id);
                    // The key back to TestResultPointLists is nullable and gives no onDelete
                    // action; the parent table exists throughout Down, so this key can be created
                    // here.
                    table.ForeignKey(
                        name: "FK_TestResultPoints_TestResultPointLists_TestResultPointListId",
                        column: x => x.TestResultPointListId,
                        principalTable: "TestResultPointLists",
                        principalColumn: "Id");
                });

            // Both indexes are rebuilt after the table exists, one on BaseFlags and one on the
            // foreign key column.
            migrationBuilder.CreateIndex(
                name: "IX_TestResultPoints_BaseFlags",
                table: "TestResultPoints",
                column: "BaseFlags");

            migrationBuilder.CreateIndex(
                name: "IX_TestResultPoints_TestResultPointListId",
                table: "TestResultPoints",
                column: "TestResultPointListId");
        }
    }
}
