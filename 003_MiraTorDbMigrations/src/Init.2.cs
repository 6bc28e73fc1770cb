using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using MiraTor.Db;

#nullable disable

namespace MiraTor.Db.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20240430140348_Init")]
    public partial class Init : Migration
    {
    }
}
