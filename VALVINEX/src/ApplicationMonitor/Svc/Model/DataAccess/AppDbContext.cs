/*
 * Describes the whole relational model for Entity Framework Core. The abstract context exposes one
 * DbSet per stored entity, and OnModelCreating adds what conventions alone would not infer:
 * composite keys, unique and composite indexes, relationships without navigations, delete
 * behaviors, one-table inheritance discriminators and a JSON-mapped collection. Two thin
 * subclasses, one for SQLite and one for PostgreSQL, share that model unchanged, and each has its
 * own typed options so each provider gets a context type of its own. Before any instance exists,
 * the PostgreSQL subclass switches Npgsql to store DateTime values as timestamps without time
 * zone.
 */
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess
{
    /// <summary>
    /// Abstract, so only the provider subclasses are ever instantiated; every rule configured below
    /// applies to both providers alike.
    /// </summary>
    public abstract class AppDbContext : DbContext
    {
        /// <summary>
        /// Takes the non-generic base options so each subclass can pass its own typed
        /// DbContextOptions&lt;T&gt; straight through.
        /// </summary>
        protected AppDbContext(DbContextOptions options) : base(options)
        {
        }

        /// <summary>
        /// Each DbSet property names its table by convention; entity types reached only through
        /// navigations, such as DataDictionaryValue and BusinessRuleRunOrder in the PostgreSQL
        /// schema, take their type name instead.
        /// </summary>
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
        public DbSet<ProjectRepository> ProjectRepositories { get; set; }
        public DbSet<ProjectAutomation> ProjectAutomations { get; set; }
        public DbSet<PackageFolder> PackageFolders { get; set; }
        public DbSet<EmailTemplate> EmailTemplates { get; set; }
        public DbSet<ProjectDocument> ProjectDocuments { get; set; }
        public DbSet<ObjTemplate> ObjTemplates { get; set; }
        public DbSet<AttTemplate> AttTemplates { get; set; }
        public DbSet<DataDictionary> DataDictionaries { get; set; }
        public DbSet<UserAttributesTemplate> UserAttributesTemplates { get; set; }
        public DbSet<OrderType> OrderTypes { get; set; }
        public DbSet<OrderStatus> OrderStatuses { get; set; }
        public DbSet<OrderTransition> OrderTransitions { get; set; }
        public DbSet<OrderTemplate> OrderTemplates { get; set; }
        /// <summary>
        /// The TabOrder entity is exposed as Orders, so its table is named Orders rather than
        /// TabOrder.
        /// </summary>
        public DbSet<TabOrder> Orders { get; set; }
        public DbSet<OrderAttributeValue> OrderAttributeValues { get; set; }
        public DbSet<OrderMessage> OrderMessages { get; set; }
        public DbSet<OrderLink> OrderLinks { get; set; }
        public DbSet<OrderArtifact> OrderArtifacts { get; set; }
        public DbSet<FileResource> FileResources { get; set; }
        /// <summary>
        /// HistoryEntry rows land in a table named History, after this property.
        /// </summary>
        public DbSet<HistoryEntry> History { get; set; }
        public DbSet<BusinessRule> BusinessRules { get; set; }
        public DbSet<BusinessRuleTemplate> BusinessRuleTemplates { get; set; }
        public DbSet<BusinessRuleRun> BusinessRuleRuns { get; set; }
        public DbSet<NotificationMessage> NotificationMessages { get; set; }
        public DbSet<Subscription> Subscriptions { get; set; }
        public DbSet<Calendar> Calendars { get; set; }
        public DbSet<CalendarException> CalendarExceptions { get; set; }
        public DbSet<SlaMetrics> SlaMetrics { get; set; }
        public DbSet<SlaMetricsTemplate> SlaMetricsTemplates { get; set; }
        public DbSet<KpiMetrics> KpiMetrics { get; set; }
        public DbSet<KpiMetricsTemplate> KpiMetricsTemplates { get; set; }
        public DbSet<Package> Packages { get; set; }
        public DbSet<PackageAttributeValue> PackageAttributeValues { get; set; }
        public DbSet<PackageOrderLink> PackageOrderLinks { get; set; }
        public DbSet<PackageDelivery> PackageDeliveries { get; set; }
        public DbSet<PackageFolderAttribute> PackageFolderAttributes { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Two Logon rows can't share a login; in both SQLite and PostgreSQL several rows with
            // a null Login still pass the unique index.
            modelBuilder.Entity<Logon>().HasIndex(l => l.Login).IsUnique();
            // One-to-one with the foreign key on Logon.PersonId, so EF adds a unique index there:
            // a person has at most one logon, and deleting the person cascades to it.
            modelBuilder.Entity<Person>().HasOne(p => p.Logon).WithOne(l => l.Person).HasForeignKey<Logon>(l => l.PersonId);
            // The composite key makes each person–role pair unique and leaves the join row with no
            // surrogate Id.
            modelBuilder.Entity<PersonRole>().HasKey(pr => new { pr.PersonId, pr.RoleId });
            // Same pattern for role–permission pairs; PermissionId is text because Permission keys
            // are strings.
            modelBuilder.Entity<RolePermission>().HasKey(rp => new { rp.RoleId, rp.PermissionId });
            // Tokens must match exactly one row; inserting a duplicate token fails in the
            // database.
            modelBuilder.Entity<ApiToken>().HasIndex(t => t.Token).IsUnique();
            // One membership row per project–person pair; adding the same member twice violates
            // the key.
            modelBuilder.Entity<ProjectMember>().HasKey(m => new { m.ProjectId, m.PersonId });
            // Company names are unique across the database; a second company with the same name
            // fails on insert.
            modelBuilder.Entity<Company>().HasIndex(c => c.Name).IsUnique();
            // No navigation exists on either side: only the ProjectId foreign key and its cascade
            // delete tie repositories to a project.
            modelBuilder.Entity<ProjectRepository>().HasOne<Project>().WithMany().HasForeignKey(r => r.ProjectId);
            // All repository kinds share one table; the StoreType column holds the
            // RepositoryStoreType value that tells EF which subclass to build when it reads a row,
            // so a new subclass needs its own HasValue here before EF can store it.
            modelBuilder.Entity<ProjectRepository>().HasDiscriminator<RepositoryStoreType>("StoreType")
                .HasValue<ProjectFtpRepository>(RepositoryStoreType.Ftp).HasValue<NetworkShareRepository>(RepositoryStoreType.Share).HasValue<ProjectSftpRepository>(RepositoryStoreType.Sftp);
            // Same one-table layout for automations, but the discriminator is the entity's own
            // Type property, so the stored Type value is what picks ProjectScriptAutomation or
            // ProjectCommandLineAutomation on read.
            modelBuilder.Entity<ProjectAutomation>().HasOne<Project>().WithMany().HasForeignKey(a => a.ProjectId);
            modelBuilder.Entity<ProjectAutomation>().HasDiscriminator(a => a.Type)
                .HasValue<ProjectScriptAutomation>(AutomationType.PsScript).HasValue<ProjectCommandLineAutomation>(AutomationType.CommandLineExecutable);
            // Folders belong to a project; deleting the project cascades to every folder.
            modelBuilder.Entity<PackageFolder>().HasOne<Project>().WithMany().HasForeignKey(f => f.ProjectId);
            // Self-reference: Folders holds the children whose ParentId points at this folder, and
            // a null ParentId marks a top-level folder.
            modelBuilder.Entity<PackageFolder>().HasMany(f => f.Folders).WithOne().HasForeignKey(f => f.ParentId);
            // One-to-one with Project, so EF puts a unique index on EmailTemplate.ProjectId and
            // each project has at most one template.
            modelBuilder.Entity<EmailTemplate>().HasOne<Project>().WithOne().HasForeignKey<EmailTemplate>(t => t.ProjectId);
            // Dictionary names are unique across the whole database, not per project.
            modelBuilder.Entity<DataDictionary>().HasIndex(d => d.Name).IsUnique();
            // A status hangs off either an order type or an order template; both foreign keys are
            // optional and each owner's deletion cascades to its statuses.
            modelBuilder.Entity<OrderStatus>().HasOne(s => s.OrderType).WithMany(t => t.Statuses).OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<OrderStatus>().HasOne(s => s.OrderTemplate).WithMany(t => t.Statuses).OnDelete(DeleteBehavior.Cascade);
            // Transitions are owned by their source status, which lists them in Transitions.
            modelBuilder.Entity<OrderTransition>().HasOne(t => t.FromStatus).WithMany(s => s.Transitions).HasForeignKey(t => t.FromStatusId);
            // The target side has no inverse collection; because both ends point at OrderStatuses,
            // removing a status removes transitions into it as well as out of it.
            modelBuilder.Entity<OrderTransition>().HasOne(t => t.ToStatus).WithMany().HasForeignKey(t => t.ToStatusId);
            // Speeds lookup of an order by its number inside a project; the index is not unique,
            // so the database itself does not stop two orders sharing a number.
            modelBuilder.Entity<TabOrder>().HasIndex(o => new { o.ProjectId, o.Number });
            // Restrict blocks deleting a status that any order still uses; the orders must move to
            // another status first.
            modelBuilder.Entity<TabOrder>().HasOne(o => o.Status).WithMany().OnDelete(DeleteBehavior.Restrict);
            // Parent and child orders are linked only through ParentId with no navigations; no
            // cascade is configured, so the database refuses to delete a parent while child rows
            // still point at it.
            modelBuilder.Entity<TabOrder>().HasOne<TabOrder>().WithMany().HasForeignKey(o => o.ParentId);
            // Attribute values belong to an order and load through its Values collection; deleting
            // the order deletes them.
            modelBuilder.Entity<OrderAttributeValue>().HasOne<TabOrder>().WithMany(o => o.Values).HasForeignKey(v => v.OrderId);
            // Both ends of a link are orders and neither has an inverse collection; deleting
            // either order removes the link.
            modelBuilder.Entity<OrderLink>().HasOne(l => l.From).WithMany().HasForeignKey(l => l.FromId);
            modelBuilder.Entity<OrderLink>().HasOne(l => l.To).WithMany().HasForeignKey(l => l.ToId);
            // Serves reading one entity's history: rows are filtered by Subject first, then
            // EntityId.
            modelBuilder.Entity<HistoryEntry>().HasIndex(h => new { h.Subject, h.EntityId });
            // Finds a rule by name inside a project; names are not forced unique.
            modelBuilder.Entity<BusinessRule>().HasIndex(r => new { r.ProjectId, r.Name });
            // Rules made from a template keep its id in TemplateId, and deleting the template
            // deletes those rules too.
            modelBuilder.Entity<BusinessRuleTemplate>().HasMany(t => t.Rules).WithOne().HasForeignKey(r => r.TemplateId).OnDelete(DeleteBehavior.Cascade);
            // Each RunId can be recorded only once; writing the same id twice fails.
            modelBuilder.Entity<BusinessRuleRun>().HasIndex(r => r.RunId).IsUnique();
            // Index only, with no relationship: notifications are fetched per recipient.
            modelBuilder.Entity<NotificationMessage>().HasIndex(n => n.PersonId);
            // A person subscribes to a given Subject and EntityId pair at most once; a repeated
            // insert fails on this unique index.
            modelBuilder.Entity<Subscription>().HasIndex(s => new { s.Subject, s.EntityId, s.PersonId }).IsUnique();
            // WorkingDays is stored inside the Calendar row as a JSON document instead of in a
            // table of its own.
            modelBuilder.Entity<Calendar>().OwnsMany(c => c.WorkingDays, d => d.ToJson());
            // A calendar may belong to a project and is deleted with it.
            modelBuilder.Entity<Calendar>().HasOne<Project>().WithMany().HasForeignKey(c => c.ProjectId).OnDelete(DeleteBehavior.Cascade);
            // At most one SLA definition per order type.
            modelBuilder.Entity<SlaMetrics>().HasIndex(m => m.OrderTypeId).IsUnique();
            modelBuilder.Entity<SlaMetrics>().HasOne<OrderType>().WithMany().HasForeignKey(m => m.OrderTypeId);
            // Deleting a calendar keeps the SLA metrics and sets their CalendarId to null instead
            // of deleting them.
            modelBuilder.Entity<SlaMetrics>().HasOne<Calendar>().WithMany().HasForeignKey(m => m.CalendarId).OnDelete(DeleteBehavior.SetNull);
            // The same non-unique per-project number index as for orders.
            modelBuilder.Entity<Package>().HasIndex(p => new { p.ProjectId, p.Number });
            // Package attribute values load through Package.Values and are deleted with the
            // package.
            modelBuilder.Entity<PackageAttributeValue>().HasOne<Package>().WithMany(p => p.Values).HasForeignKey(v => v.PackageId);
            // KPI metrics mirror the SLA rules: one row per order type, and a deleted calendar
            // leaves CalendarId null.
            modelBuilder.Entity<KpiMetrics>().HasIndex(m => m.OrderTypeId).IsUnique();
            modelBuilder.Entity<KpiMetrics>().HasOne<OrderType>().WithMany().HasForeignKey(m => m.OrderTypeId);
            modelBuilder.Entity<KpiMetrics>().HasOne<Calendar>().WithMany().HasForeignKey(m => m.CalendarId).OnDelete(DeleteBehavior.SetNull);
        }
    }

    /// <summary>
    /// SQLite variant; it adds nothing to the shared model, only its own options type.
    /// </summary>
    public class SqliteAppDbContext : AppDbContext
    {
        public SqliteAppDbContext(DbContextOptions<SqliteAppDbContext> options) : base(options)
        {
        }
    }

    /// <summary>
    /// PostgreSQL variant of the same model.
    /// </summary>
    public class NpgsqlAppDbContext : AppDbContext
    {
        /// <summary>
        /// A static constructor runs once per process, before the first instance is created, so the
        /// switch is already set when Npgsql handles the first timestamp.
        /// </summary>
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
