using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Dalreren.Sysanex.Common.Model;

#nullable disable

namespace MiraTor.Db.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20240430140348_Init")]
    public partial class Init : Migration
    {
    }
}
