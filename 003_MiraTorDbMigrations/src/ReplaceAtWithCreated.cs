/*
 * Reshapes the schema's timestamp and bookkeeping columns as a single EF Core migration. Up first
 * drops the BaseFlags and _props columns from TranslationTerms and Translations. It then renames
 * each table's At column to either Created or Modified, renaming any index on it to match. Finally
 * it adds Created columns to Tags and Peripherals and creates indexes on the resulting timestamp
 * columns. Down undoes these steps in reverse order, so indexes are removed before the columns
 * they cover and every name returns to At.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    public partial class ReplaceAtWithCreated : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The dropped flag values are discarded here, and Down re-creates the column but
            // cannot bring the old values back.
            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "TranslationTerms");

            // _props is dropped together with BaseFlags, so both translation tables lose the same
            // pair of columns.
            migrationBuilder.DropColumn(
                name: "_props",
                table: "TranslationTerms");

            // Translations mirrors TranslationTerms: the same two columns go, and its At becomes
            // Modified further down.
            migrationBuilder.DropColumn(
                name: "BaseFlags",
                table: "Translations");

            migrationBuilder.DropColumn(
                name: "_props",
                table: "Translations");

            // The rename keeps the stored values, so a row's former At time is read from now on as
            // its creation time.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Variables",
                newName: "Created");

            // Only the index name changes, and the index still covers the renamed column, so
            // lookups by Created keep using it.
            migrationBuilder.RenameIndex(
                name: "IX_Variables_At",
                table: "Variables",
                newName: "IX_Variables_Created");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "Users",
                newName: "Created");

            migrationBuilder.RenameIndex(
                name: "IX_Users_At",
                table: "Users",
                newName: "IX_Users_Created");

            // Unlike Users and Variables, TranslationTermTags has no At index to rename, so only
            // the column is renamed.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "TranslationTermTags",
                newName: "Created");

            // TranslationTerms maps At to Modified rather than Created, so its existing values
            // become last-change times.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "TranslationTerms",
                newName: "Modified");

            migrationBuilder.RenameIndex(
                name: "IX_TranslationTerms_At",
                table: "TranslationTerms",
                newName: "IX_TranslationTerms_Modified");

            // Translations had no At index to rename, so an index on Modified is created at the
            // end of Up instead.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Translations",
                newName: "Modified");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "TestResults",
                newName: "Created");

            migrationBuilder.RenameIndex(
                name: "IX_TestResults_At",
                table: "TestResults",
                newName: "IX_TestResults_Created");

            // No index is renamed for TestResultPoints or TestResultPointLists, and none is
            // created for them, so their Created columns stay unindexed.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "TestResultPoints",
                newName: "Created");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "TestResultPointLists",
                newName: "Created");

            // Turning Tags' At into Modified frees the Created name for the new column that is
            // added to Tags further down.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Tags",
                newName: "Modified");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "Reports",
                newName: "Created");

            migrationBuilder.RenameIndex(
                name: "IX_Reports_At",
                table: "Reports",
                newName: "IX_Reports_Created");

            // Peripherals follows the same pattern as Tags: At becomes Modified here, and a fresh
            // Created column with its own index is added later.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Peripherals",
                newName: "Modified");

            migrationBuilder.RenameIndex(
                name: "IX_Peripherals_At",
                table: "Peripherals",
                newName: "IX_Peripherals_Modified");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "Languages",
                newName: "Created");

            // Firmwares gets no Created column in this migration, so IX_Firmwares_Created, created
            // at the end, relies on that column already being in the table.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Firmwares",
                newName: "Modified");

            migrationBuilder.RenameIndex(
                name: "IX_Firmwares_At",
                table: "Firmwares",
                newName: "IX_Firmwares_Modified");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "Events",
                newName: "Created");

            migrationBuilder.RenameIndex(
                name: "IX_Events_At",
                table: "Events",
                newName: "IX_Events_Created");

            // Like Firmwares, Documents is later indexed on a Created column that this migration
            // does not add, so that column must already exist.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Documents",
                newName: "Modified");

            migrationBuilder.RenameIndex(
                name: "IX_Documents_At",
                table: "Documents",
                newName: "IX_Documents_Modified");

            // The table name here is singular, Customer, and it must match the existing table
            // exactly or the rename fails.
            migrationBuilder.RenameColumn(
                name: "At",
                table: "Customer",
                newName: "Created");

            migrationBuilder.RenameIndex(
                name: "IX_Customer_At",
                table: "Customer",
                newName: "IX_Customer_Created");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "Countries",
                newName: "Created");

            migrationBuilder.RenameColumn(
                name: "At",
                table: "Clients",
                newName: "Created");

            migrationBuilder.RenameIndex(
                name: "IX_Clients_At",
                table: "Clients",
                newName: "IX_Clients_Created");

            // Existing Tags rows take the default of midnight on 1 January of year 1 with an
            // unspecified kind, stored as TEXT, so a tag that already existed reads back Created
            // as 0001-01-01 00:00:00.
            migrationBuilder.AddColumn<DateTime>(
                name: "Created",
                table: "Tags",
                type: "TEXT",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Peripherals.Created is added before IX_Peripherals_Created is created below, because
            // the index needs the column to exist first.
            migrationBuilder.AddColumn<DateTime>(
                name: "Created",
                table: "Peripherals",
                type: "TEXT",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            // Indexes are created last, after every rename and added column, so each one names a
            // column under its final name.
            migrationBuilder.CreateIndex(
                name: "IX_Translations_Modified",
                table: "Translations",
                column: "Modified");

            migrationBuilder.CreateIndex(
                name: "IX_Peripherals_Created",
                table: "Peripherals",
                column: "Created");

            // This index covers Firmwares.Created rather than the Modified column renamed above.
            migrationBuilder.CreateIndex(
                name: "IX_Firmwares_Created",
                table: "Firmwares",
                column: "Created");

            migrationBuilder.CreateIndex(
                name: "IX_Documents_Created",
                table: "Documents",
                column: "Created");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the four new indexes first, because IX_Peripherals_Created must be gone
            // before the Peripherals.Created column it covers is dropped below.
            migrationBuilder.DropIndex(
                name: "IX_Translations_Modified",
                table: "Translations");

            migrationBuilder.DropIndex(
                name: "IX_Peripherals_Created",
                table: "Peripherals");

            migrationBuilder.DropIndex(
                name: "IX_Firmwares_Created",
                table: "Firmwares");

            migrationBuilder.DropIndex(
                name: "IX_Documents_Created",
                table: "Documents");

            // Dropping the added Created columns throws away any values written to them; Tags and
            // Peripherals keep only the timestamp that goes back to At.
            migrationBuilder.DropColumn(
                name: "Created",
                table: "Tags");

            migrationBuilder.DropColumn(
                name: "Created",
                table: "Peripherals");

            // Each rename in Up is undone here by turning Created or Modified back into At, with
            // the same tables and index names in the same order.
            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Variables",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Variables_Created",
                table: "Variables",
                newName: "IX_Variables_At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Users",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Users_Created",
                table: "Users",
                newName: "IX_Users_At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "TranslationTermTags",
                newName: "At");

            // TranslationTerms and Translations go back from Modified to At, so their last-change
            // times become At values again.
            migrationBuilder.RenameColumn(
                name: "Modified",
                table: "TranslationTerms",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_TranslationTerms_Modified",
                table: "TranslationTerms",
                newName: "IX_TranslationTerms_At");

            migrationBuilder.RenameColumn(
                name: "Modified",
                table: "Translations",
                newName: "At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "TestResults",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_TestResults_Created",
                table: "TestResults",
                newName: "IX_TestResults_At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "TestResultPoints",
                newName: "At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "TestResultPointLists",
                newName: "At");

            // Tags' Modified returns to At only after Tags.Created has been dropped above, so the
            // table is left with one timestamp column, as before Up.
            migrationBuilder.RenameColumn(
                name: "Modified",
                table: "Tags",
                newName: "At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Reports",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Reports_Created",
                table: "Reports",
                newName: "IX_Reports_At");

            // Peripherals' index is renamed back with its column, while the separate Created index
            // was already dropped at the start of Down.
            migrationBuilder.RenameColumn(
                name: "Modified",
                table: "Peripherals",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Peripherals_Modified",
                table: "Peripherals",
                newName: "IX_Peripherals_At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Languages",
                newName: "At");

            migrationBuilder.RenameColumn(
                name: "Modified",
                table: "Firmwares",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Firmwares_Modified",
                table: "Firmwares",
                newName: "IX_Firmwares_At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Events",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Events_Created",
                table: "Events",
                newName: "IX_Events_At");

            migrationBuilder.RenameColumn(
                name: "Modified",
                table: "Documents",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Documents_Modified",
                table: "Documents",
                newName: "IX_Documents_At");

            // The singular Customer table name is used here as well, so it matches the name
            // renamed in Up.
            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Customer",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Customer_Created",
                table: "Customer",
                newName: "IX_Customer_At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Countries",
                newName: "At");

            migrationBuilder.RenameColumn(
                name: "Created",
                table: "Clients",
                newName: "At");

            migrationBuilder.RenameIndex(
                name: "IX_Clients_Created",
                table: "Clients",
                newName: "IX_Clients_At");

            // BaseFlags comes back as a non-null INTEGER with a default of 0, so every existing
            // row holds 0 instead of the value dropped in Up.
            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "TranslationTerms",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            // _props comes back nullable and with no default, so every existing row holds null.
            migrationBuilder.AddColumn<string>(
                name: "_props",
                table: "TranslationTerms",
                type: "TEXT",
                nullable: true);

            // Translations gets the same restored BaseFlags column, again filled with 0 for
            // existing rows.
            migrationBuilder.AddColumn<long>(
                name: "BaseFlags",
                table: "Translations",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0L);

            // Translations' _props column is likewise restored as nullable TEXT, with null in
            // every existing row.
            migrationBuilder.AddColumn<string>(
                name: "_props",
                table: "Translations",
                type: "TEXT",
                nullable: true);
        }
    }
}
