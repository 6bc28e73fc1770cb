/*
 * Extends the TestResults table and adds a TestSuiteResults table, so that a test result can point
 * at a suite row and at a parent result. Up first adds five columns to TestResults and then
 * creates the suite table with its own keys. It then builds the indexes, and only then adds the
 * three foreign keys from TestResults, because one of them references the table created just
 * before. Down works in reverse: it drops those foreign keys before the table they reference, and
 * the indexes before the columns they cover. Every new TestResults column except SiblingIndex is
 * nullable, so existing rows stay valid.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    public partial class TestSuiteResults : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ParentId refers to another row of the same table through the self foreign key added
            // below; null means the result has no parent.
            migrationBuilder.AddColumn<string>(
                name: "ParentId",
                table: "TestResults",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "RenderOptions",
                table: "TestResults",
                type: "BLOB",
                nullable: true);

            // Because this column is non-nullable, rows already in the table need a value, and
            // each of them gets 0.
            migrationBuilder.AddColumn<int>(
                name: "SiblingIndex",
                table: "TestResults",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "TestDescription",
                table: "TestResults",
                type: "TEXT",
                nullable: true);

            // Nullable, so results stored before this migration simply have no suite; the
            // constraint linking it to TestSuiteResults is added only after that table exists.
            migrationBuilder.AddColumn<string>(
                name: "TestSuiteResultId",
                table: "TestResults",
                type: "TEXT",
                nullable: true);

            // Metadata holds the entity's MetadataJson property under a different column name.
            // RootId is a plain string with no foreign key or index. DateTime values are stored as
            // TEXT.
            migrationBuilder.CreateTable(
                name: "TestSuiteResults",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", maxLength: 40, nullable: false),
                    Name = table.Column<string>(type: "TEXT", maxLength: 450, nullable: true),
                    ClientId = table.Column<string>(type: "TEXT", nullable: true),
                    PeripheralId = table.Column<string>(type: "TEXT", nullable: true),
                    AuthorId = table.Column<string>(type: "TEXT", nullable: true),
                    RootId = table.Column<string>(type: "TEXT", maxLength: 40, nullable: true),
                    ReturnCode = table.Column<int>(type: "INTEGER", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    SyncedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    BaseFlags = table.Column<long>(type: "INTEGER", nullable: false),
                    Metadata = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The string Id of at most 40 characters has no value generation configured,
                    // so the caller must set it before insert.
                    table.PrimaryKey("PK_TestSuiteResults", x => x.Id);
                    // None of the three foreign keys sets a delete action, so deleting a client,
                    // peripheral or user does not cascade to suite rows.
                    table.ForeignKey(
                        name: "FK_TestSuiteResults_Clients_ClientId",
                        column: x => x.ClientId,
                        principalTable: "Clients",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TestSuiteResults_Peripherals_PeripheralId",
                        column: x => x.PeripheralId,
                        principalTable: "Peripherals",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TestSuiteResults_Users_AuthorId",
                        column: x => x.AuthorId,
                        principalTable: "Users",
                        principalColumn: "Id");
                });

            // Down drops each index by this exact name, so renaming one here requires the same
            // change there.
            migrationBuilder.CreateIndex(
                name: "IX_TestResults_ParentId",
                table: "TestResults",
                column: "ParentId");

            migrationBuilder.CreateIndex(
                name: "IX_TestResults_SiblingIndex",
                table: "TestResults",
                column: "SiblingIndex");

            migrationBuilder.CreateIndex(
                name: "IX_TestResults_TestSuiteResultId",
                table: "TestResults",
                column: "TestSuiteResultId");

            migrationBuilder.CreateIndex(
                name: "IX_TestSuiteResults_AuthorId",
                table: "TestSuiteResults",
                column: "AuthorId");

            migrationBuilder.CreateIndex(
                name: "IX_TestSuiteResults_BaseFlags",
                table: "TestSuiteResults",
                column: "BaseFlags");

            migrationBuilder.CreateIndex(
                name: "IX_TestSuiteResults_ClientId",
                table: "TestSuiteResults",
                column: "ClientId");

            migrationBuilder.CreateIndex(
                name: "IX_TestSuiteResults_Created",
                table: "TestSuiteResults",
                column: "Created");

            migrationBuilder.CreateIndex(
                name: "IX_TestSuiteResults_Name",
                table: "TestSuiteResults",
                column: "Name");

            migrationBuilder.CreateIndex(
                name: "IX_TestSuiteResults_PeripheralId",
                table: "TestSuiteResults",
                column: "PeripheralId");

            // TestResults.PeripheralId already exists and is not added above; this only adds its
            // constraint to Peripherals, which Down removes again without dropping the column.
            migrationBuilder.AddForeignKey(
                name: "FK_TestResults_Peripherals_PeripheralId",
                table: "TestResults",
                column: "PeripheralId",
                principalTable: "Peripherals",
                principalColumn: "Id");

            // With this constraint in place, a non-null ParentId must name an existing TestResults
            // Id, and deleting a parent is not cascaded to its children.
            migrationBuilder.AddForeignKey(
                name: "FK_TestResults_TestResults_ParentId",
                table: "TestResults",
                column: "ParentId",
                principalTable: "TestResults",
                principalColumn: "Id");

            // This must come after CreateTable, because the principal table has to exist before a
            // constraint can reference it.
            migrationBuilder.AddForeignKey(
                name: "FK_TestResults_TestSuiteResults_TestSuiteResultId",
                table: "TestResults",
                column: "TestSuiteResultId",
                principalTable: "TestSuiteResults",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys go first, because TestSuiteResults cannot be dropped while a
            // TestResults constraint still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_TestResults_Peripherals_PeripheralId",
                table: "TestResults");

            migrationBuilder.DropForeignKey(
                name: "FK_TestResults_TestResults_ParentId",
                table: "TestResults");

            migrationBuilder.DropForeignKey(
                name: "FK_TestResults_TestSuiteResults_TestSuiteResultId",
                table: "TestResults");

            migrationBuilder.DropTable(
                name: "TestSuiteResults");

            // Indexes are removed before their columns, so no index is left covering a column that
            // is about to be dropped.
            migrationBuilder.DropIndex(
                name: "IX_TestResults_ParentId",
                table: "TestResults");

            migrationBuilder.DropIndex(
                name: "IX_TestResults_SiblingIndex",
                table: "TestResults");

            migrationBuilder.DropIndex(
                name: "IX_TestResults_TestSuiteResultId",
                table: "TestResults");

            // Dropping these columns discards whatever they hold: parent links, suite links,
            // render options and descriptions.
            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "TestResults");

            migrationBuilder.DropColumn(
                name: "RenderOptions",
                table: "TestResults");

            migrationBuilder.DropColumn(
                name: "SiblingIndex",
                table: "TestResults");

            migrationBuilder.DropColumn(
                name: "TestDescription",
                table: "TestResults");

            migrationBuilder.DropColumn(
                name: "TestSuiteResultId",
                table: "TestResults");
        }
    }
}
