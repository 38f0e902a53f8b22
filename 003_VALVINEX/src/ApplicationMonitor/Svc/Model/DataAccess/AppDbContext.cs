using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess
{
    public abstract class AppDbContext : DbContext
    {
        protected AppDbContext(DbContextOptions options) : base(options)
        {
        }

        public DbSet<License> Licenses { get; set; }
        public DbSet<Person> Persons { get; set; }
        public DbSet<Logon> Logons { get; set; }
        public DbSet<Role> Roles { get; set; }
        public DbSet<Permission> Permissions { get; set; }
        public DbSet<PersonRole> PersonRoles { get; set; }
        public DbSet<RolePermission> RolePermissions { get; set; }
        public DbSet<PersonTableConfig> PersonTableConfigs { get; set; }
        public DbSet<SystemSettings> SystemSettings { get; set; }
        public DbSet<SmtpSettings> SmtpSettings { get; set; }
        public DbSet<ApiToken> ApiTokens { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProjectMember> ProjectMembers { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Logon>().HasIndex(l => l.Login).IsUnique();
            modelBuilder.Entity<Person>().HasOne(p => p.Logon).WithOne(l => l.Person).HasForeignKey<Logon>(l => l.PersonId);
            modelBuilder.Entity<PersonRole>().HasKey(pr => new { pr.PersonId, pr.RoleId });
            modelBuilder.Entity<RolePermission>().HasKey(rp => new { rp.RoleId, rp.PermissionId });
            modelBuilder.Entity<ApiToken>().HasIndex(t => t.Token).IsUnique();
            modelBuilder.Entity<ProjectMember>().HasKey(m => new { m.ProjectId, m.PersonId });
            modelBuilder.Entity<Company>().HasIndex(c => c.Name).IsUnique();
            modelBuilder.Entity<SystemSettings>().HasData(new SystemSettings { Id = 1, DateFormat = "dd.MM.yyyy", TimeFormat = "HH:mm" });
            modelBuilder.Entity<SmtpSettings>().HasData(new SmtpSettings { Id = 1, Port = 25 });
        }
    }

    public class SqliteAppDbContext : AppDbContext
    {
        public SqliteAppDbContext(DbContextOptions<SqliteAppDbContext> options) : base(options)
        {
        }
    }

    public class NpgsqlAppDbContext : AppDbContext
    {
        static NpgsqlAppDbContext()
        {
            // The code stores local DateTime values, as SQLite does: keep them as timestamps without time zone.
            System.AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public NpgsqlAppDbContext(DbContextOptions<NpgsqlAppDbContext> options) : base(options)
        {
        }
    }
}
