/*
 * Reshapes the Firmwares table so that each row is keyed by a unique file name, instead of linking
 * to a peripheral and carrying flags and a props column. Up removes the foreign key, the two
 * indexes and three columns, then renames Class to FileName and indexes it as unique. Down undoes
 * these steps in reverse order, but it does not bring back the values held in the dropped columns.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    public partial class FirmwareUpdate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first because the PeripheralId index and column it depends on
            // are dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_Firmwares_Peripherals_PeripheralId",
                table: "Firmwares");

            migrationBuilder.DropIndex(
                name: "IX_Firmwares_BaseFlags",
                table: "Firmwares");

            migrationBuilder.DropIndex(
                name: "IX_Firmwares_PeripheralId",
                table: "Firmwares");

            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "Firmwares");

            migrationBuilder.DropColumn(
                name: "PeripheralId",
                table: "Firmwares");

            migrationBuilder.DropColumn(
                name: "_props",
                table: "Firmwares");

            // Renaming rather than dropping keeps the existing Class values as the file names.
            migrationBuilder.RenameColumn(
                name: "Class",
                table: "Firmwares",
                newName: "FileName");

            // Creating this unique index fails if two rows already share a Class value.
            migrationBuilder.CreateIndex(
                name: "IX_Firmwares_FileName",
                table: "Firmwares",
                column: "FileName",
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The unique index is removed first, so Class no longer requires distinct values once
            // it is renamed back.
            migrationBuilder.DropIndex(
                name: "IX_Firmwares_FileName",
                table: "Firmwares");

            migrationBuilder.RenameColumn(
                name: "FileName",
                table: "Firmwares",
                newName: "Class");

            // Non-nullable, so every existing row gets 0 rather than its former flags.
            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "Firmwares",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            // Nullable, so restored rows hold no peripheral and the foreign key added last accepts
            // them.
            migrationBuilder.AddColumn<string>(
                name: "PeripheralId",
                table: "Firmwares",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "_props",
                table: "Firmwares",
                type: "TEXT",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Firmwares_BaseFlags",
                table: "Firmwares",
                column: "BaseFlags");

            migrationBuilder.CreateIndex(
                name: "IX_Firmwares_PeripheralId",
                table: "Firmwares",
                column: "PeripheralId");

            migrationBuilder.AddForeignKey(
                name: "FK_Firmwares_Peripherals_PeripheralId",
                table: "Firmwares",
                column: "PeripheralId",
                principalTable: "Peripherals",
                principalColumn: "Id");
        }
    }
}
