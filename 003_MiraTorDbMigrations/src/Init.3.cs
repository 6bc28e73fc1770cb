/*
 * Declares the keys for the join table that links translation terms to tags, as part of creating
 * that table in the initial migration. It adds one composite primary key and three foreign keys to
 * columns already defined in the builder's column set, and creates no columns itself.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    public partial class Init : Migration
    {
        private sealed partial class CreateTableActions
        {
            /// <summary>
            /// The column selectors below read properties of the builder's column object, so each
            /// property they name must exist on its type argument for this to compile.
            /// </summary>
            internal void ConfigureTranslationTermTags(Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.CreateTableBuilder<ac<Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>, Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>, Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>, Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>, Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>, Microsoft.EntityFrameworkCore.Migrations.Operations.Builders.OperationBuilder<Microsoft.EntityFrameworkCore.Migrations.Operations.AddColumnOperation>>> table) {
                // The key order is term then tag, and each pair is unique, so a tag can be
                // attached to a given term only once.
                table.PrimaryKey("PK_TranslationTermTags", x => new { x.TranslationTermId, x.TagId });
                // Deleting a tag removes its link rows here, and deleting a term does the same
                // through the next key.
                table.ForeignKey(
                        name: "FK_TranslationTermTags_Tags_TagId",
                        column: x => x.TagId,
                        principalTable: "Tags",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                table.ForeignKey(
                        name: "FK_TranslationTermTags_TranslationTerms_TranslationTermId",
                        column: x => x.TranslationTermId,
                        principalTable: "TranslationTerms",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                // With NoAction the database does not cascade, so deleting a user is refused while
                // any row still names that user as author.
                table.ForeignKey(
                        name: "FK_TranslationTermTags_Users_AuthorId",
                        column: x => x.AuthorId,
                        principalTable: "Users",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.NoAction);
            }
        }
    }
}
