/*
 * Gives each provider context fixed design-time options, so the tools build the SQLite and
 * PostgreSQL models separately from the same AppDbContext rules.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess
{
    /// <summary>
    /// Let `dotnet ef migrations` build the contexts without starting the program.
    /// </summary>
    public class SqliteAppDbContextFactory : IDesignTimeDbContextFactory<SqliteAppDbContext>
    {
        /// <summary>
        /// Points at a local SQLite file; the tool arguments are ignored.
        /// </summary>
        public SqliteAppDbContext CreateDbContext(string[] args) =>
            new SqliteAppDbContext(new DbContextOptionsBuilder<SqliteAppDbContext>().UseSqlite("Data Source=design.db").Options);
    }

    public class NpgsqlAppDbContextFactory : IDesignTimeDbContextFactory<NpgsqlAppDbContext>
    {
        /// <summary>
        /// Uses a fixed local PostgreSQL connection string; the tool arguments are ignored.
        /// </summary>
        public NpgsqlAppDbContext CreateDbContext(string[] args) =>
            new NpgsqlAppDbContext(new DbContextOptionsBuilder<NpgsqlAppDbContext>().UseNpgsql("Host=127.0.0.1;Database=design").Options);
    }
}
