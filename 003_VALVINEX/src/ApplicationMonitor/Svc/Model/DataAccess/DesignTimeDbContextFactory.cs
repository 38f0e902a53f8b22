using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess
{
    /// <summary>
    /// Lets `dotnet ef migrations` build the context without starting the program.
    /// </summary>
    public class SqliteAppDbContextFactory : IDesignTimeDbContextFactory<SqliteAppDbContext>
    {
        public SqliteAppDbContext CreateDbContext(string[] args) =>
            new SqliteAppDbContext(new DbContextOptionsBuilder<SqliteAppDbContext>().UseSqlite("Data Source=design.db").Options);
    }
}
