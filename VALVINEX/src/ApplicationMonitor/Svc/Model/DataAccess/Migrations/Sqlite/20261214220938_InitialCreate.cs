/*
 * Builds the service's whole SQLite schema in one step: Up creates every table with its primary
 * and foreign keys, then adds all indexes, and Down drops the tables again. Entity Framework Core
 * runs Up when this migration is applied and Down when it is reverted. Tables are created so that
 * each table a foreign key points to already exists before the table holding that key, and Down
 * removes them in the opposite dependency order. Column types follow SQLite's storage classes:
 * INTEGER for ints and bools, TEXT for strings, dates and times, and BLOB for byte arrays.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess.Migrations.Sqlite
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The first tables reference no other table, so every later foreign key finds its
            // principal already created. Each autoincrement Id is an INTEGER primary key, which
            // SQLite treats as the rowid. The Sqlite:Autoincrement annotation adds AUTOINCREMENT,
            // so an Id freed by a deleted row is never handed out again, and new Ids keep rising
            // past the largest one ever used.
            migrationBuilder.CreateTable(
                name: "ApiTokens",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Token = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Token is nullable but gets a unique index after all tables exist. SQLite
                    // treats NULLs as distinct in a unique index, so any number of rows without a
                    // token can coexist, while two rows with the same non-null token cannot.
                    table.PrimaryKey("PK_ApiTokens", x => x.Id);
                });

            // BusinessRules.TemplateId refers to these rows with a cascading delete. Removing a
            // template therefore also removes every rule built from it, then those rules' runs,
            // then the order results recorded for those runs.
            migrationBuilder.CreateTable(
                name: "BusinessRuleTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Name and Description are both optional, so a template row can be inserted
                    // with nothing but its generated Id.
                    table.PrimaryKey("PK_BusinessRuleTemplates", x => x.Id);
                });

            // Company names are unique only among non-null values, because of the nullable Name
            // and its unique index. Deleting a company cascades into Projects, and from each
            // project into everything the project owns.
            migrationBuilder.CreateTable(
                name: "Companies",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Companies", x => x.Id);
                });

            // Holds the parent rows for DataDictionaryValue. A dictionary's Name is unique when
            // set, and deleting a dictionary deletes all of its values through the cascade
            // declared on the child table.
            migrationBuilder.CreateTable(
                name: "DataDictionaries",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DataDictionaries", x => x.Id);
                });

            // File contents are stored directly in the database as a BLOB next to their content
            // type. No foreign key in this schema points at these rows, so deleting one affects no
            // other table.
            migrationBuilder.CreateTable(
                name: "FileResources",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ContentType = table.Column<string>(type: "TEXT", nullable: true),
                    Data = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FileResources", x => x.Id);
                });

            // Structure is free TEXT whose format the database never checks. The same Name and
            // Structure shape recurs in SlaMetricsTemplates, and no foreign key points at either
            // template table.
            migrationBuilder.CreateTable(
                name: "KpiMetricsTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Structure = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KpiMetricsTemplates", x => x.Id);
                });

            // Created and CreatedById are required, while Modified and ModifiedById are optional,
            // so a newly inserted license needs only its creation values. Neither person column is
            // a foreign key, so the database accepts any integer there, and deleting a person
            // leaves these numbers unchanged.
            migrationBuilder.CreateTable(
                name: "Licenses",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LicenseKey = table.Column<string>(type: "TEXT", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    CreatedById = table.Column<int>(type: "INTEGER", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: true),
                    ModifiedById = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Licenses", x => x.Id);
                });

            // The table holds nothing but its key. Its rows exist to be referenced by
            // AttTemplates, UserAttributesTemplates, OrderTypes and Projects.PackageTemplateId.
            // Deleting one cascades to its attribute templates and user attribute templates. When
            // foreign keys are enforced, an order type or project still referencing it makes the
            // delete fail, because those keys declare no delete action.
            migrationBuilder.CreateTable(
                name: "ObjTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ObjTemplates", x => x.Id);
                });

            // The primary key is TEXT with no autoincrement, so every permission row must be
            // inserted with its own string Id, and a duplicate Id is rejected.
            // RolePermissions.PermissionId stores that same string.
            migrationBuilder.CreateTable(
                name: "Permissions",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Permissions", x => x.Id);
                });

            // Most user-related keys in the schema point at Persons. A person delete cascades into
            // History, Logons, OrderArtifacts, OrderMessages, PersonTableConfigs, Subscriptions,
            // PersonRoles, Packages, ProjectDocuments and ProjectMembers. Keys in BusinessRules,
            // NotificationMessages, Projects and BusinessRuleRuns declare no action, so under
            // enforced foreign keys the delete fails while any of them still points at the person.
            migrationBuilder.CreateTable(
                name: "Persons",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FullName = table.Column<string>(type: "TEXT", nullable: true),
                    Email = table.Column<string>(type: "TEXT", nullable: true),
                    Phone = table.Column<string>(type: "TEXT", nullable: true),
                    IsBlocked = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsRemoved = table.Column<bool>(type: "INTEGER", nullable: false),
                    OrderEmailNotificationsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    PackageEmailNotificationsEnabled = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The four bool flags above are stored as INTEGER 0 or 1 and are NOT NULL
                    // without a default. A plain SQL insert into Persons must therefore name every
                    // one of them, or SQLite rejects the row.
                    table.PrimaryKey("PK_Persons", x => x.Id);
                });

            // PersonRoles links roles to persons, and RolePermissions links them to permissions.
            // Both join tables cascade when a role is deleted, so removing a role drops its
            // assignments and grants but never the persons or permissions themselves.
            migrationBuilder.CreateTable(
                name: "Roles",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RoleName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Roles", x => x.Id);
                });

            // Same shape as KpiMetricsTemplates: an optional Name and a free-text Structure, with
            // no foreign key pointing here.
            migrationBuilder.CreateTable(
                name: "SlaMetricsTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Structure = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SlaMetricsTemplates", x => x.Id);
                });

            // Port is a required integer and EnableSsl a required 0 or 1 flag, while host, user
            // name, password and sender address may all be null. The schema places no limit on how
            // many settings rows exist.
            migrationBuilder.CreateTable(
                name: "SmtpSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Host = table.Column<string>(type: "TEXT", nullable: true),
                    Port = table.Column<int>(type: "INTEGER", nullable: false),
                    EnableSsl = table.Column<bool>(type: "INTEGER", nullable: false),
                    UserName = table.Column<string>(type: "TEXT", nullable: true),
                    Password = table.Column<string>(type: "TEXT", nullable: true),
                    SenderEmail = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SmtpSettings", x => x.Id);
                });

            // Date and time formats are kept as free text. The two Enable flags are required
            // integers holding 0 or 1, and ServerBaseUrl is optional. As with SmtpSettings,
            // nothing restricts the table to a single row.
            migrationBuilder.CreateTable(
                name: "SystemSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DateFormat = table.Column<string>(type: "TEXT", nullable: true),
                    TimeFormat = table.Column<string>(type: "TEXT", nullable: true),
                    EnableEmailNotifications = table.Column<bool>(type: "INTEGER", nullable: false),
                    EnableApi = table.Column<bool>(type: "INTEGER", nullable: false),
                    ServerBaseUrl = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SystemSettings", x => x.Id);
                });

            // This is the first table with a foreign key, created after DataDictionaries, its
            // principal. DisplayOrder is a required integer with no uniqueness, so two values in
            // one dictionary may share the same order number.
            migrationBuilder.CreateTable(
                name: "DataDictionaryValue",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DataDictionaryId = table.Column<int>(type: "INTEGER", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true),
                    DisplayOrder = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DataDictionaryValue", x => x.Id);
                    // With Cascade, deleting dictionary 3 deletes every value row whose
                    // DataDictionaryId is 3 within the same statement.
                    table.ForeignKey(
                        name: "FK_DataDictionaryValue_DataDictionaries_DataDictionaryId",
                        column: x => x.DataDictionaryId,
                        principalTable: "DataDictionaries",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Holds attribute definitions belonging to an ObjTemplate. Type is an integer code,
            // and Domain and DefaultValue are free text; the database checks none of them against
            // one another. OrderAttributeValues and PackageAttributeValues refer to these rows
            // through AttributeId, and both cascade.
            migrationBuilder.CreateTable(
                name: "AttTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ObjTemplateId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    DisplayName = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    IsRequired = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsHidden = table.Column<bool>(type: "INTEGER", nullable: false),
                    DefaultValue = table.Column<string>(type: "TEXT", nullable: true),
                    DisplayOrder = table.Column<int>(type: "INTEGER", nullable: false),
                    Domain = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_AttTemplates", x => x.Id);
                    // Deleting an ObjTemplate removes its attribute templates, and through them
                    // every order and package attribute value stored for those attributes.
                    table.ForeignKey(
                        name: "FK_AttTemplates_ObjTemplates_ObjTemplateId",
                        column: x => x.ObjTemplateId,
                        principalTable: "ObjTemplates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row names a user attribute set tied to one ObjTemplate. ObjTemplateId is
            // required and indexed, and the cascade below removes the row together with its
            // template.
            migrationBuilder.CreateTable(
                name: "UserAttributesTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ObjTemplateId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_UserAttributesTemplates", x => x.Id);
                    table.ForeignKey(
                        name: "FK_UserAttributesTemplates_ObjTemplates_ObjTemplateId",
                        column: x => x.ObjTemplateId,
                        principalTable: "ObjTemplates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ProjectId is nullable and has no foreign key, so a rule may exist without a project,
            // and deleting a project leaves its rules in place with the old number. ProjectId
            // still leads the (ProjectId, Name) index, which is not unique, so two rules in one
            // project may share a name.
            migrationBuilder.CreateTable(
                name: "BusinessRules",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: true),
                    TemplateId = table.Column<int>(type: "INTEGER", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsDisabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    Conditions = table.Column<string>(type: "TEXT", nullable: true),
                    Actions = table.Column<string>(type: "TEXT", nullable: true),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: true),
                    ModifiedById = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BusinessRules", x => x.Id);
                    // TemplateId is nullable with a cascade. Rules with a null TemplateId are
                    // never touched by template deletes, while all rules built from template 7
                    // disappear along with it.
                    table.ForeignKey(
                        name: "FK_BusinessRules_BusinessRuleTemplates_TemplateId",
                        column: x => x.TemplateId,
                        principalTable: "BusinessRuleTemplates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // ModifiedById declares no delete action. Under enforced foreign keys, a
                    // person who last modified any rule cannot be deleted until that rule's
                    // ModifiedById is cleared or changed.
                    table.ForeignKey(
                        name: "FK_BusinessRules_Persons_ModifiedById",
                        column: x => x.ModifiedById,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // Subject and Action are integer codes, and EntityId has no foreign key. An entry can
            // therefore describe any kind of entity and outlives that entity's deletion. Old and
            // new values are kept as text, and CreationDate is stored as TEXT like every DateTime
            // here.
            migrationBuilder.CreateTable(
                name: "History",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Subject = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityId = table.Column<int>(type: "INTEGER", nullable: false),
                    Action = table.Column<int>(type: "INTEGER", nullable: false),
                    InitiatorId = table.Column<int>(type: "INTEGER", nullable: false),
                    CreationDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    OldValue = table.Column<string>(type: "TEXT", nullable: true),
                    NewValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_History", x => x.Id);
                    // InitiatorId is required and cascades, so deleting a person also deletes
                    // every history entry that person initiated.
                    table.ForeignKey(
                        name: "FK_History_Persons_InitiatorId",
                        column: x => x.InitiatorId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Login has a unique index that applies only to non-null values, and PersonId has a
            // unique index too. Each person therefore has at most one logon row, and no two logons
            // share a login name. The cascade below removes the logon along with its person.
            migrationBuilder.CreateTable(
                name: "Logons",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PersonId = table.Column<int>(type: "INTEGER", nullable: false),
                    Login = table.Column<string>(type: "TEXT", nullable: true),
                    Password = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Logons", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Logons_Persons_PersonId",
                        column: x => x.PersonId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PersonId is required and indexed but is not a foreign key, so messages addressed to
            // a deleted person stay in the table. InitiatorId, by contrast, is an optional foreign
            // key with no delete action. IsRead is a required 0 or 1 flag.
            migrationBuilder.CreateTable(
                name: "NotificationMessages",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PersonId = table.Column<int>(type: "INTEGER", nullable: false),
                    Subject = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityId = table.Column<int>(type: "INTEGER", nullable: false),
                    Action = table.Column<int>(type: "INTEGER", nullable: false),
                    InitiatorId = table.Column<int>(type: "INTEGER", nullable: true),
                    CreationDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Text = table.Column<string>(type: "TEXT", nullable: true),
                    IsRead = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_NotificationMessages", x => x.Id);
                    // Because this key declares no action, under enforced foreign keys a person
                    // named as initiator in any message cannot be deleted while that message
                    // exists. Messages with a null initiator never block a delete.
                    table.ForeignKey(
                        name: "FK_NotificationMessages_Persons_InitiatorId",
                        column: x => x.InitiatorId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // OrderId and RepositoryId are plain integers without foreign keys, so deleting an
            // order or a repository leaves these rows in place. Only deleting the creating person
            // removes them, through the cascade below. Url, Path, FileName and ContentType are all
            // optional.
            migrationBuilder.CreateTable(
                name: "OrderArtifacts",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OrderId = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    Url = table.Column<string>(type: "TEXT", nullable: true),
                    RepositoryId = table.Column<int>(type: "INTEGER", nullable: true),
                    Path = table.Column<string>(type: "TEXT", nullable: true),
                    FileName = table.Column<string>(type: "TEXT", nullable: true),
                    ContentType = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedById = table.Column<int>(type: "INTEGER", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderArtifacts", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderArtifacts_Persons_CreatedById",
                        column: x => x.CreatedById,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OrderId has no foreign key, so messages stay after their order is deleted.
            // CreatedById is the only enforced link, and it cascades. Modified stays null until
            // set, while Created is required.
            migrationBuilder.CreateTable(
                name: "OrderMessages",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OrderId = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Text = table.Column<string>(type: "TEXT", nullable: true),
                    CreatedById = table.Column<int>(type: "INTEGER", nullable: false),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderMessages", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderMessages_Persons_CreatedById",
                        column: x => x.CreatedById,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Stores per-person configurations, with Config as free text and Type as an integer
            // code. Nothing makes (PersonId, Name) or (PersonId, Type) unique, so one person may
            // hold several configs of the same kind. The cascade removes them with the person.
            migrationBuilder.CreateTable(
                name: "PersonTableConfigs",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PersonId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Config = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PersonTableConfigs", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PersonTableConfigs_Persons_PersonId",
                        column: x => x.PersonId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Most project data hangs from this table. CompanyId is required and cascades;
            // CreatorId and PackageTemplateId are optional and declare no action. Deleting a
            // project cascades into Calendars, EmailTemplates, OrderTemplates, OrderTypes,
            // PackageFolders, Packages, ProjectAutomations, ProjectDocuments, ProjectMembers,
            // ProjectRepositories and Orders, and each of these cascades further down.
            migrationBuilder.CreateTable(
                name: "Projects",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ShortName = table.Column<string>(type: "TEXT", nullable: true),
                    PackagePrefix = table.Column<string>(type: "TEXT", nullable: true),
                    CompanyId = table.Column<int>(type: "INTEGER", nullable: false),
                    IsBlocked = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsRemoved = table.Column<bool>(type: "INTEGER", nullable: false),
                    CreatorId = table.Column<int>(type: "INTEGER", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    PackageTemplateId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Projects", x => x.Id);
                    // As a worked trace, deleting company 1 removes its project 4, which removes
                    // order type 6 of that project, which in turn removes the KPI metric, SLA
                    // metric, statuses and orders of order type 6.
                    table.ForeignKey(
                        name: "FK_Projects_Companies_CompanyId",
                        column: x => x.CompanyId,
                        principalTable: "Companies",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // PackageTemplateId has no delete action. Under enforced foreign keys, an
                    // ObjTemplate chosen as the package template of any project cannot be deleted
                    // while that project references it.
                    table.ForeignKey(
                        name: "FK_Projects_ObjTemplates_PackageTemplateId",
                        column: x => x.PackageTemplateId,
                        principalTable: "ObjTemplates",
                        principalColumn: "Id");
                    // A null CreatorId is allowed, so a project can exist without a recorded
                    // creator. A non-null CreatorId blocks deleting that person under enforced
                    // foreign keys.
                    table.ForeignKey(
                        name: "FK_Projects_Persons_CreatorId",
                        column: x => x.CreatorId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // The unique index on (Subject, EntityId, PersonId) makes a second subscription of
            // person 4 to entity 10 of subject 2 fail on insert. EntityId has no foreign key, so a
            // subscription outlives the entity it names.
            migrationBuilder.CreateTable(
                name: "Subscriptions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PersonId = table.Column<int>(type: "INTEGER", nullable: false),
                    Subject = table.Column<int>(type: "INTEGER", nullable: false),
                    EntityId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Subscriptions", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Subscriptions_Persons_PersonId",
                        column: x => x.PersonId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This join table has a composite primary key on (PersonId, RoleId). The key forbids
            // assigning the same role twice and also serves lookups that start with PersonId, so
            // only RoleId gets a separate index below.
            migrationBuilder.CreateTable(
                name: "PersonRoles",
                columns: table => new
                {
                    PersonId = table.Column<int>(type: "INTEGER", nullable: false),
                    RoleId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PersonRoles", x => new { x.PersonId, x.RoleId });
                    table.ForeignKey(
                        name: "FK_PersonRoles_Persons_PersonId",
                        column: x => x.PersonId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PersonRoles_Roles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "Roles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The composite key (RoleId, PermissionId) mixes an integer and a string column and
            // prevents granting the same permission to a role twice. Lookups by permission alone
            // use the separate PermissionId index.
            migrationBuilder.CreateTable(
                name: "RolePermissions",
                columns: table => new
                {
                    RoleId = table.Column<int>(type: "INTEGER", nullable: false),
                    PermissionId = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RolePermissions", x => new { x.RoleId, x.PermissionId });
                    table.ForeignKey(
                        name: "FK_RolePermissions_Permissions_PermissionId",
                        column: x => x.PermissionId,
                        principalTable: "Permissions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_RolePermissions_Roles_RoleId",
                        column: x => x.RoleId,
                        principalTable: "Roles",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RunId is a nullable text identifier with a unique index, so there is at most one row
            // per non-null RunId. UserId is an optional person reference with no delete action.
            // Deleting a rule removes its runs, and each run's BusinessRuleRunOrder rows go with
            // it.
            migrationBuilder.CreateTable(
                name: "BusinessRuleRuns",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    RunId = table.Column<string>(type: "TEXT", nullable: true),
                    BusinessRuleId = table.Column<int>(type: "INTEGER", nullable: false),
                    Date = table.Column<DateTime>(type: "TEXT", nullable: false),
                    UserId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BusinessRuleRuns", x => x.Id);
                    // This cascade is the middle link of the chain from BusinessRuleTemplates
                    // through BusinessRules and BusinessRuleRuns to BusinessRuleRunOrder.
                    table.ForeignKey(
                        name: "FK_BusinessRuleRuns_BusinessRules_BusinessRuleId",
                        column: x => x.BusinessRuleId,
                        principalTable: "BusinessRules",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_BusinessRuleRuns_Persons_UserId",
                        column: x => x.UserId,
                        principalTable: "Persons",
                        principalColumn: "Id");
                });

            // ProjectId is nullable with a cascade. Calendars without a project survive every
            // project deletion, while project calendars are removed with their project. IsTemplate
            // and IsDefault are plain flags, and nothing here limits how many rows set them.
            // WorkingDays is free text.
            migrationBuilder.CreateTable(
                name: "Calendars",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: true),
                    IsTemplate = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDefault = table.Column<bool>(type: "INTEGER", nullable: false),
                    WorkingDays = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Calendars", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Calendars_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The unique index on ProjectId limits each project to one email template. The
            // template text is kept in four separate optional parts: subject, header, item and
            // footer.
            migrationBuilder.CreateTable(
                name: "EmailTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    Subject = table.Column<string>(type: "TEXT", nullable: true),
                    Header = table.Column<string>(type: "TEXT", nullable: true),
                    Item = table.Column<string>(type: "TEXT", nullable: true),
                    Footer = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EmailTemplates", x => x.Id);
                    table.ForeignKey(
                        name: "FK_EmailTemplates_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OrderStatuses.OrderTemplateId refers to these rows with a cascade, so deleting an
            // order template removes the statuses defined under it.
            migrationBuilder.CreateTable(
                name: "OrderTemplates",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderTemplates", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderTemplates_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // ProjectId cascades, but ObjTemplateId declares no action, so deleting a project
            // removes its order types while an ObjTemplate in use by an order type cannot be
            // deleted. IsEnabled and IsRemoved are independent required flags. KpiMetrics,
            // SlaMetrics, OrderStatuses and Orders all point here and all cascade.
            migrationBuilder.CreateTable(
                name: "OrderTypes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Color = table.Column<string>(type: "TEXT", nullable: true),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsRemoved = table.Column<bool>(type: "INTEGER", nullable: false),
                    ObjTemplateId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderTypes", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderTypes_ObjTemplates_ObjTemplateId",
                        column: x => x.ObjTemplateId,
                        principalTable: "ObjTemplates",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_OrderTypes_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Folders form a tree through the nullable ParentId, which points into this same
            // table. A null ParentId marks a root folder of the project.
            migrationBuilder.CreateTable(
                name: "PackageFolders",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    ParentId = table.Column<int>(type: "INTEGER", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PackageFolders", x => x.Id);
                    // The self-reference declares no delete action. Under enforced foreign keys, a
                    // folder that still has child folders cannot be deleted on its own, whereas
                    // the project cascade below removes every folder of the project.
                    table.ForeignKey(
                        name: "FK_PackageFolders_PackageFolders_ParentId",
                        column: x => x.ParentId,
                        principalTable: "PackageFolders",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_PackageFolders_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Number is required, but the (ProjectId, Number) index is not unique, so the database
            // does not stop duplicate numbers within a project. TemplateId, RepositoryId and
            // ModifiedById are not foreign keys. IsRemoved is required, while RemovingStatus and
            // RemovingError are optional.
            migrationBuilder.CreateTable(
                name: "Packages",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Number = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    TemplateId = table.Column<int>(type: "INTEGER", nullable: true),
                    PackagingTechnology = table.Column<string>(type: "TEXT", nullable: true),
                    SupportedOs = table.Column<string>(type: "TEXT", nullable: true),
                    Architecture = table.Column<string>(type: "TEXT", nullable: true),
                    Reboot = table.Column<string>(type: "TEXT", nullable: true),
                    RepositoryId = table.Column<int>(type: "INTEGER", nullable: true),
                    Path = table.Column<string>(type: "TEXT", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    CreatedById = table.Column<int>(type: "INTEGER", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: true),
                    ModifiedById = table.Column<int>(type: "INTEGER", nullable: true),
                    IsRemoved = table.Column<bool>(type: "INTEGER", nullable: false),
                    RemovingStatus = table.Column<int>(type: "INTEGER", nullable: true),
                    RemovingError = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Packages", x => x.Id);
                    // Two cascade paths reach a package: deleting its creator and deleting its
                    // project. Either one removes the package together with its attribute values,
                    // deliveries, folder attributes and order links.
                    table.ForeignKey(
                        name: "FK_Packages_Persons_CreatedById",
                        column: x => x.CreatedById,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_Packages_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Type is a required integer code. CommandLine, FileName and Script are all optional
            // text, so the schema does not require any particular one of them to be set for a
            // given Type.
            migrationBuilder.CreateTable(
                name: "ProjectAutomations",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    IsEnabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    CommandLine = table.Column<string>(type: "TEXT", nullable: true),
                    FileName = table.Column<string>(type: "TEXT", nullable: true),
                    Script = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProjectAutomations", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ProjectAutomations_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A document can carry a Link, inline Content as a BLOB, or both; the schema enforces
            // neither. CreatorId and ProjectId both cascade, so the document disappears when
            // either its project or its creator is deleted.
            migrationBuilder.CreateTable(
                name: "ProjectDocuments",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Link = table.Column<string>(type: "TEXT", nullable: true),
                    IsInternal = table.Column<bool>(type: "INTEGER", nullable: false),
                    FileName = table.Column<string>(type: "TEXT", nullable: true),
                    ContentType = table.Column<string>(type: "TEXT", nullable: true),
                    Content = table.Column<byte[]>(type: "BLOB", nullable: true),
                    CreatorId = table.Column<int>(type: "INTEGER", nullable: false),
                    CreateDate = table.Column<DateTime>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProjectDocuments", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ProjectDocuments_Persons_CreatorId",
                        column: x => x.CreatorId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ProjectDocuments_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // The composite primary key (ProjectId, PersonId) stops a person from being added
            // twice to the same project. Lookups by person alone use the separate PersonId index,
            // because the key's index leads with ProjectId.
            migrationBuilder.CreateTable(
                name: "ProjectMembers",
                columns: table => new
                {
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    PersonId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProjectMembers", x => new { x.ProjectId, x.PersonId });
                    table.ForeignKey(
                        name: "FK_ProjectMembers_Persons_PersonId",
                        column: x => x.PersonId,
                        principalTable: "Persons",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_ProjectMembers_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Port and ProjectSftpRepository_Port are separate nullable columns, so a row may
            // carry a value in either one. Type and StoreType are required integer codes. No
            // foreign key points here: Packages, PackageDeliveries and OrderArtifacts hold
            // RepositoryId as a bare integer, so deleting a repository leaves those numbers
            // unchanged.
            migrationBuilder.CreateTable(
                name: "ProjectRepositories",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Address = table.Column<string>(type: "TEXT", nullable: true),
                    Path = table.Column<string>(type: "TEXT", nullable: true),
                    Login = table.Column<string>(type: "TEXT", nullable: true),
                    Password = table.Column<string>(type: "TEXT", nullable: true),
                    DisplayOrder = table.Column<int>(type: "INTEGER", nullable: false),
                    StoreType = table.Column<int>(type: "INTEGER", nullable: false),
                    Port = table.Column<int>(type: "INTEGER", nullable: true),
                    ProjectSftpRepository_Port = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ProjectRepositories", x => x.Id);
                    table.ForeignKey(
                        name: "FK_ProjectRepositories_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OrderId has no foreign key, so the recorded result for an order survives that
            // order's deletion. Number and Result are required integer values, and Message is
            // optional text. Deleting the run cascades to these rows.
            migrationBuilder.CreateTable(
                name: "BusinessRuleRunOrder",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    BusinessRuleRunId = table.Column<int>(type: "INTEGER", nullable: false),
                    OrderId = table.Column<int>(type: "INTEGER", nullable: false),
                    Number = table.Column<int>(type: "INTEGER", nullable: false),
                    Result = table.Column<int>(type: "INTEGER", nullable: false),
                    Message = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_BusinessRuleRunOrder", x => x.Id);
                    table.ForeignKey(
                        name: "FK_BusinessRuleRunOrder_BusinessRuleRuns_BusinessRuleRunId",
                        column: x => x.BusinessRuleRunId,
                        principalTable: "BusinessRuleRuns",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // StartDate and EndDate are required and stored as TEXT. StartTime and EndTime are
            // optional TimeSpan values, also stored as TEXT, so an exception can be given by dates
            // alone. Nothing here checks that the start precedes the end.
            migrationBuilder.CreateTable(
                name: "CalendarExceptions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CalendarId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Type = table.Column<int>(type: "INTEGER", nullable: false),
                    StartDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    EndDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    StartTime = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    EndTime = table.Column<TimeSpan>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_CalendarExceptions", x => x.Id);
                    table.ForeignKey(
                        name: "FK_CalendarExceptions_Calendars_CalendarId",
                        column: x => x.CalendarId,
                        principalTable: "Calendars",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // OrderTypeId is unique, so an order type has at most one KPI metric row, which holds
            // both a Structure and a Draft text. EffectiveDate is required.
            migrationBuilder.CreateTable(
                name: "KpiMetrics",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OrderTypeId = table.Column<int>(type: "INTEGER", nullable: false),
                    CalendarId = table.Column<int>(type: "INTEGER", nullable: true),
                    EffectiveDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Structure = table.Column<string>(type: "TEXT", nullable: true),
                    Draft = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KpiMetrics", x => x.Id);
                    // SetNull keeps the metric when its calendar is deleted and writes null into
                    // CalendarId, which is why that column is nullable. For example, deleting
                    // calendar 2 turns every KpiMetrics row with CalendarId 2 into one with
                    // CalendarId null.
                    table.ForeignKey(
                        name: "FK_KpiMetrics_Calendars_CalendarId",
                        column: x => x.CalendarId,
                        principalTable: "Calendars",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                    table.ForeignKey(
                        name: "FK_KpiMetrics_OrderTypes_OrderTypeId",
                        column: x => x.OrderTypeId,
                        principalTable: "OrderTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // A status belongs to an order type, an order template, or neither, since both keys
            // are nullable and each cascades from its own parent. AppliedStatusId is not a foreign
            // key. IsInitial and IsFinal are independent flags, and the schema does not require
            // exactly one initial status per type.
            migrationBuilder.CreateTable(
                name: "OrderStatuses",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OrderTypeId = table.Column<int>(type: "INTEGER", nullable: true),
                    OrderTemplateId = table.Column<int>(type: "INTEGER", nullable: true),
                    IsDraft = table.Column<bool>(type: "INTEGER", nullable: false),
                    AppliedStatusId = table.Column<int>(type: "INTEGER", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    Color = table.Column<string>(type: "TEXT", nullable: true),
                    IsInitial = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsFinal = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderStatuses", x => x.Id);
                    // A status row with a null OrderTemplateId is not affected by template
                    // deletes, and one with a null OrderTypeId is not affected by order type
                    // deletes.
                    table.ForeignKey(
                        name: "FK_OrderStatuses_OrderTemplates_OrderTemplateId",
                        column: x => x.OrderTemplateId,
                        principalTable: "OrderTemplates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_OrderStatuses_OrderTypes_OrderTypeId",
                        column: x => x.OrderTypeId,
                        principalTable: "OrderTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Mirrors KpiMetrics but has no EffectiveDate. The unique OrderTypeId index allows at
            // most one SLA metric per order type, and the calendar link is likewise cleared, not
            // cascaded, when the calendar goes.
            migrationBuilder.CreateTable(
                name: "SlaMetrics",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OrderTypeId = table.Column<int>(type: "INTEGER", nullable: false),
                    CalendarId = table.Column<int>(type: "INTEGER", nullable: true),
                    Structure = table.Column<string>(type: "TEXT", nullable: true),
                    Draft = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_SlaMetrics", x => x.Id);
                    table.ForeignKey(
                        name: "FK_SlaMetrics_Calendars_CalendarId",
                        column: x => x.CalendarId,
                        principalTable: "Calendars",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.SetNull);
                    table.ForeignKey(
                        name: "FK_SlaMetrics_OrderTypes_OrderTypeId",
                        column: x => x.OrderTypeId,
                        principalTable: "OrderTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Value is stored as TEXT whatever the attribute's Type is. There is no unique
            // (PackageId, AttributeId), so one package can hold several values for the same
            // attribute.
            migrationBuilder.CreateTable(
                name: "PackageAttributeValues",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PackageId = table.Column<int>(type: "INTEGER", nullable: false),
                    AttributeId = table.Column<int>(type: "INTEGER", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PackageAttributeValues", x => x.Id);
                    // Deleting an attribute template removes that attribute's value from every
                    // package, even when the package itself remains.
                    table.ForeignKey(
                        name: "FK_PackageAttributeValues_AttTemplates_AttributeId",
                        column: x => x.AttributeId,
                        principalTable: "AttTemplates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PackageAttributeValues_Packages_PackageId",
                        column: x => x.PackageId,
                        principalTable: "Packages",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // RepositoryId is required but not a foreign key. Number has no uniqueness per
            // package, so two deliveries of one package may carry the same number. Modified stays
            // null until set.
            migrationBuilder.CreateTable(
                name: "PackageDeliveries",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PackageId = table.Column<int>(type: "INTEGER", nullable: false),
                    Number = table.Column<int>(type: "INTEGER", nullable: false),
                    Comment = table.Column<string>(type: "TEXT", nullable: true),
                    RepositoryId = table.Column<int>(type: "INTEGER", nullable: false),
                    Path = table.Column<string>(type: "TEXT", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PackageDeliveries", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PackageDeliveries_Packages_PackageId",
                        column: x => x.PackageId,
                        principalTable: "Packages",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row records a named folder for one package with a required IsDelivered flag. It
            // is removed with the package through the cascade below.
            migrationBuilder.CreateTable(
                name: "PackageFolderAttributes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PackageId = table.Column<int>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    IsDelivered = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PackageFolderAttributes", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PackageFolderAttributes_Packages_PackageId",
                        column: x => x.PackageId,
                        principalTable: "Packages",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Created only after OrderStatuses, OrderTypes and Projects, because all three are its
            // principals. ParentId makes orders a tree within this table. CreatedById and
            // ModifiedById are not foreign keys. The non-unique (ProjectId, Number) index also
            // serves lookups by project alone, and no separate ProjectId index exists.
            migrationBuilder.CreateTable(
                name: "Orders",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Number = table.Column<int>(type: "INTEGER", nullable: false),
                    ProjectId = table.Column<int>(type: "INTEGER", nullable: false),
                    OrderTypeId = table.Column<int>(type: "INTEGER", nullable: false),
                    StatusId = table.Column<int>(type: "INTEGER", nullable: false),
                    ParentId = table.Column<int>(type: "INTEGER", nullable: true),
                    Created = table.Column<DateTime>(type: "TEXT", nullable: false),
                    CreatedById = table.Column<int>(type: "INTEGER", nullable: false),
                    Modified = table.Column<DateTime>(type: "TEXT", nullable: true),
                    DueDate = table.Column<DateTime>(type: "TEXT", nullable: true),
                    ModifiedById = table.Column<int>(type: "INTEGER", nullable: true),
                    IsRemoved = table.Column<bool>(type: "INTEGER", nullable: false),
                    RemovingStatus = table.Column<int>(type: "INTEGER", nullable: true),
                    RemovingError = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Orders", x => x.Id);
                    // Restrict appears only here. A status that any order still uses cannot be
                    // deleted, and SQLite checks a RESTRICT key immediately rather than at the end
                    // of the statement.
                    table.ForeignKey(
                        name: "FK_Orders_OrderStatuses_StatusId",
                        column: x => x.StatusId,
                        principalTable: "OrderStatuses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_Orders_OrderTypes_OrderTypeId",
                        column: x => x.OrderTypeId,
                        principalTable: "OrderTypes",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    // The parent link declares no delete action, so under enforced foreign keys an
                    // order that still has child orders cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Orders_Orders_ParentId",
                        column: x => x.ParentId,
                        principalTable: "Orders",
                        principalColumn: "Id");
                    // Together with the OrderTypeId cascade, this gives orders two cascade paths:
                    // deleting either the project or the order type removes the order and its
                    // attribute values and links.
                    table.ForeignKey(
                        name: "FK_Orders_Projects_ProjectId",
                        column: x => x.ProjectId,
                        principalTable: "Projects",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each row is an allowed move from one status to another. Both ends cascade, so
            // deleting a status removes every transition into or out of it. A transition from a
            // status back to itself is not prevented.
            migrationBuilder.CreateTable(
                name: "OrderTransitions",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    FromStatusId = table.Column<int>(type: "INTEGER", nullable: false),
                    ToStatusId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderTransitions", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderTransitions_OrderStatuses_FromStatusId",
                        column: x => x.FromStatusId,
                        principalTable: "OrderStatuses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_OrderTransitions_OrderStatuses_ToStatusId",
                        column: x => x.ToStatusId,
                        principalTable: "OrderStatuses",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Holds one textual value of one attribute template for one order. Nothing makes
            // (OrderId, AttributeId) unique, and deleting either the order or the attribute
            // template removes the row.
            migrationBuilder.CreateTable(
                name: "OrderAttributeValues",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    OrderId = table.Column<int>(type: "INTEGER", nullable: false),
                    AttributeId = table.Column<int>(type: "INTEGER", nullable: false),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderAttributeValues", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderAttributeValues_AttTemplates_AttributeId",
                        column: x => x.AttributeId,
                        principalTable: "AttTemplates",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_OrderAttributeValues_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Both FromId and ToId cascade, so deleting order 8 removes the link 8 to 9 as well as
            // the link 5 to 8. Type is an integer code, and the same pair of orders may be linked
            // more than once.
            migrationBuilder.CreateTable(
                name: "OrderLinks",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    FromId = table.Column<int>(type: "INTEGER", nullable: false),
                    ToId = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_OrderLinks", x => x.Id);
                    table.ForeignKey(
                        name: "FK_OrderLinks_Orders_FromId",
                        column: x => x.FromId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_OrderLinks_Orders_ToId",
                        column: x => x.ToId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // There is no unique index on (PackageId, OrderId), so the same package and order can
            // be linked repeatedly. Deleting either side removes the link.
            migrationBuilder.CreateTable(
                name: "PackageOrderLinks",
                columns: table => new
                {
                    Id = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    PackageId = table.Column<int>(type: "INTEGER", nullable: false),
                    OrderId = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PackageOrderLinks", x => x.Id);
                    table.ForeignKey(
                        name: "FK_PackageOrderLinks_Orders_OrderId",
                        column: x => x.OrderId,
                        principalTable: "Orders",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_PackageOrderLinks_Packages_PackageId",
                        column: x => x.PackageId,
                        principalTable: "Packages",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Indexes are created only once every table exists. Indexes on foreign-key columns let
            // SQLite find the child rows of a parent quickly when a cascade or a key check runs on
            // delete, instead of scanning the whole child table.
            migrationBuilder.CreateIndex(
                name: "IX_ApiTokens_Token",
                table: "ApiTokens",
                column: "Token",
                unique: true);

            // A non-unique index on ObjTemplateId, so one template can own many attribute
            // templates.
            migrationBuilder.CreateIndex(
                name: "IX_AttTemplates_ObjTemplateId",
                table: "AttTemplates",
                column: "ObjTemplateId");

            // Serves finding the per-order results of one run and running the cascade from
            // BusinessRuleRuns.
            migrationBuilder.CreateIndex(
                name: "IX_BusinessRuleRunOrder_BusinessRuleRunId",
                table: "BusinessRuleRunOrder",
                column: "BusinessRuleRunId");

            migrationBuilder.CreateIndex(
                name: "IX_BusinessRuleRuns_BusinessRuleId",
                table: "BusinessRuleRuns",
                column: "BusinessRuleId");

            // Allows at most one run per non-null RunId; any number of runs may have a null RunId.
            migrationBuilder.CreateIndex(
                name: "IX_BusinessRuleRuns_RunId",
                table: "BusinessRuleRuns",
                column: "RunId",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_BusinessRuleRuns_UserId",
                table: "BusinessRuleRuns",
                column: "UserId");

            // ModifiedById is the key whose missing delete action can block deleting a person;
            // this index makes that check cheap.
            migrationBuilder.CreateIndex(
                name: "IX_BusinessRules_ModifiedById",
                table: "BusinessRules",
                column: "ModifiedById");

            // ProjectId is not a foreign key, yet it leads this composite index, so lookups by
            // project or by project and name use it. It is not unique.
            migrationBuilder.CreateIndex(
                name: "IX_BusinessRules_ProjectId_Name",
                table: "BusinessRules",
                columns: new[] { "ProjectId", "Name" });

            migrationBuilder.CreateIndex(
                name: "IX_BusinessRules_TemplateId",
                table: "BusinessRules",
                column: "TemplateId");

            // Serves the cascade from Calendars and lookups of one calendar's exceptions.
            migrationBuilder.CreateIndex(
                name: "IX_CalendarExceptions_CalendarId",
                table: "CalendarExceptions",
                column: "CalendarId");

            // Rows with a null ProjectId are indexed too, so shared calendars can be found by a
            // null lookup.
            migrationBuilder.CreateIndex(
                name: "IX_Calendars_ProjectId",
                table: "Calendars",
                column: "ProjectId");

            // Unique among non-null names only, since SQLite counts each NULL as distinct.
            migrationBuilder.CreateIndex(
                name: "IX_Companies_Name",
                table: "Companies",
                column: "Name",
                unique: true);

            // Same rule as company names: two dictionaries cannot share a non-null Name.
            migrationBuilder.CreateIndex(
                name: "IX_DataDictionaries_Name",
                table: "DataDictionaries",
                column: "Name",
                unique: true);

            migrationBuilder.CreateIndex(
                name: "IX_DataDictionaryValue_DataDictionaryId",
                table: "DataDictionaryValue",
                column: "DataDictionaryId");

            // Being unique, this index turns the project to email template link into at most one
            // template per project; a second insert for the same ProjectId fails.
            migrationBuilder.CreateIndex(
                name: "IX_EmailTemplates_ProjectId",
                table: "EmailTemplates",
                column: "ProjectId",
                unique: true);

            // Serves the cascade that removes a person's history entries.
            migrationBuilder.CreateIndex(
                name: "IX_History_InitiatorId",
                table: "History",
                column: "InitiatorId");

            // Subject comes first, so the index answers queries for one subject, or for one
            // subject and entity, but not for EntityId alone.
            migrationBuilder.CreateIndex(
                name: "IX_History_Subject_EntityId",
                table: "History",
                columns: new[] { "Subject", "EntityId" });

            // Serves the SetNull update run when a calendar is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_KpiMetrics_CalendarId",
                table: "KpiMetrics",
                column: "CalendarId");

            // Unique, so inserting a second KPI metric for the same order type fails.
            migrationBuilder.CreateIndex(
                name: "IX_KpiMetrics_OrderTypeId",
                table: "KpiMetrics",
                column: "OrderTypeId",
                unique: true);

            // Unique among non-null logins; several logons may have a null Login.
            migrationBuilder.CreateIndex(
                name: "IX_Logons_Login",
                table: "Logons",
                column: "Login",
                unique: true);

            // Unique on a required column, so each person has at most one logon.
            migrationBuilder.CreateIndex(
                name: "IX_Logons_PersonId",
                table: "Logons",
                column: "PersonId",
                unique: true);

            // Serves the no-action check that blocks deleting a person referenced as initiator.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationMessages_InitiatorId",
                table: "NotificationMessages",
                column: "InitiatorId");

            // Indexed for lookups even though PersonId is not a foreign key, so nothing happens to
            // these rows when a person is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_NotificationMessages_PersonId",
                table: "NotificationMessages",
                column: "PersonId");

            // Supports the cascade from Persons into OrderArtifacts.
            migrationBuilder.CreateIndex(
                name: "IX_OrderArtifacts_CreatedById",
                table: "OrderArtifacts",
                column: "CreatedById");

            // The next two indexes support the two cascades into OrderAttributeValues, from
            // AttTemplates and from Orders.
            migrationBuilder.CreateIndex(
                name: "IX_OrderAttributeValues_AttributeId",
                table: "OrderAttributeValues",
                column: "AttributeId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderAttributeValues_OrderId",
                table: "OrderAttributeValues",
                column: "OrderId");

            // FromId and ToId are indexed separately, so the cascade for either end finds its
            // links without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_OrderLinks_FromId",
                table: "OrderLinks",
                column: "FromId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderLinks_ToId",
                table: "OrderLinks",
                column: "ToId");

            // Supports the cascade from Persons into OrderMessages.
            migrationBuilder.CreateIndex(
                name: "IX_OrderMessages_CreatedById",
                table: "OrderMessages",
                column: "CreatedById");

            // Order types can have many orders; this index serves the cascade and lookups by type.
            migrationBuilder.CreateIndex(
                name: "IX_Orders_OrderTypeId",
                table: "Orders",
                column: "OrderTypeId");

            // Serves listing an order's children and the no-action check on deleting a parent
            // order.
            migrationBuilder.CreateIndex(
                name: "IX_Orders_ParentId",
                table: "Orders",
                column: "ParentId");

            // Not unique, so two orders in one project may share a Number; this index only speeds
            // up lookups by project and number.
            migrationBuilder.CreateIndex(
                name: "IX_Orders_ProjectId_Number",
                table: "Orders",
                columns: new[] { "ProjectId", "Number" });

            // Serves the immediate Restrict check run when an order status is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Orders_StatusId",
                table: "Orders",
                column: "StatusId");

            // The next two indexes cover the two nullable parent keys of OrderStatuses.
            migrationBuilder.CreateIndex(
                name: "IX_OrderStatuses_OrderTemplateId",
                table: "OrderStatuses",
                column: "OrderTemplateId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderStatuses_OrderTypeId",
                table: "OrderStatuses",
                column: "OrderTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderTemplates_ProjectId",
                table: "OrderTemplates",
                column: "ProjectId");

            // The from and to ends of transitions are indexed separately, matching their two
            // cascades.
            migrationBuilder.CreateIndex(
                name: "IX_OrderTransitions_FromStatusId",
                table: "OrderTransitions",
                column: "FromStatusId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderTransitions_ToStatusId",
                table: "OrderTransitions",
                column: "ToStatusId");

            // Serves the no-action check that protects ObjTemplates still used by order types.
            migrationBuilder.CreateIndex(
                name: "IX_OrderTypes_ObjTemplateId",
                table: "OrderTypes",
                column: "ObjTemplateId");

            migrationBuilder.CreateIndex(
                name: "IX_OrderTypes_ProjectId",
                table: "OrderTypes",
                column: "ProjectId");

            // The next four indexes cover the package-owned tables that cascade from Packages.
            migrationBuilder.CreateIndex(
                name: "IX_PackageAttributeValues_AttributeId",
                table: "PackageAttributeValues",
                column: "AttributeId");

            migrationBuilder.CreateIndex(
                name: "IX_PackageAttributeValues_PackageId",
                table: "PackageAttributeValues",
                column: "PackageId");

            migrationBuilder.CreateIndex(
                name: "IX_PackageDeliveries_PackageId",
                table: "PackageDeliveries",
                column: "PackageId");

            migrationBuilder.CreateIndex(
                name: "IX_PackageFolderAttributes_PackageId",
                table: "PackageFolderAttributes",
                column: "PackageId");

            // Serves listing a folder's children and the check that blocks deleting a folder that
            // still has children.
            migrationBuilder.CreateIndex(
                name: "IX_PackageFolders_ParentId",
                table: "PackageFolders",
                column: "ParentId");

            migrationBuilder.CreateIndex(
                name: "IX_PackageFolders_ProjectId",
                table: "PackageFolders",
                column: "ProjectId");

            // Both sides of a package-order link are indexed, so either cascade is cheap.
            migrationBuilder.CreateIndex(
                name: "IX_PackageOrderLinks_OrderId",
                table: "PackageOrderLinks",
                column: "OrderId");

            migrationBuilder.CreateIndex(
                name: "IX_PackageOrderLinks_PackageId",
                table: "PackageOrderLinks",
                column: "PackageId");

            // Supports the cascade from Persons into Packages.
            migrationBuilder.CreateIndex(
                name: "IX_Packages_CreatedById",
                table: "Packages",
                column: "CreatedById");

            // Not unique, so duplicate package numbers within a project are accepted by the
            // database.
            migrationBuilder.CreateIndex(
                name: "IX_Packages_ProjectId_Number",
                table: "Packages",
                columns: new[] { "ProjectId", "Number" });

            // The composite key already indexes by PersonId, so only RoleId needs its own index.
            migrationBuilder.CreateIndex(
                name: "IX_PersonRoles_RoleId",
                table: "PersonRoles",
                column: "RoleId");

            // Supports the cascade from Persons into PersonTableConfigs.
            migrationBuilder.CreateIndex(
                name: "IX_PersonTableConfigs_PersonId",
                table: "PersonTableConfigs",
                column: "PersonId");

            // The next two indexes serve the project cascades into automations and documents.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectAutomations_ProjectId",
                table: "ProjectAutomations",
                column: "ProjectId");

            // Also serves the cascade that deletes a creator's documents.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectDocuments_CreatorId",
                table: "ProjectDocuments",
                column: "CreatorId");

            migrationBuilder.CreateIndex(
                name: "IX_ProjectDocuments_ProjectId",
                table: "ProjectDocuments",
                column: "ProjectId");

            // Covers lookups by person, which the (ProjectId, PersonId) key cannot serve.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectMembers_PersonId",
                table: "ProjectMembers",
                column: "PersonId");

            // Serves the cascade from Projects into ProjectRepositories.
            migrationBuilder.CreateIndex(
                name: "IX_ProjectRepositories_ProjectId",
                table: "ProjectRepositories",
                column: "ProjectId");

            // The next three indexes cover each foreign key of Projects: the company cascade and
            // the two no-action checks.
            migrationBuilder.CreateIndex(
                name: "IX_Projects_CompanyId",
                table: "Projects",
                column: "CompanyId");

            migrationBuilder.CreateIndex(
                name: "IX_Projects_CreatorId",
                table: "Projects",
                column: "CreatorId");

            migrationBuilder.CreateIndex(
                name: "IX_Projects_PackageTemplateId",
                table: "Projects",
                column: "PackageTemplateId");

            // Covers lookups by permission, which the (RoleId, PermissionId) key cannot serve.
            migrationBuilder.CreateIndex(
                name: "IX_RolePermissions_PermissionId",
                table: "RolePermissions",
                column: "PermissionId");

            // Serves the SetNull update when a calendar is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_SlaMetrics_CalendarId",
                table: "SlaMetrics",
                column: "CalendarId");

            // Unique, so each order type has at most one SLA metric row.
            migrationBuilder.CreateIndex(
                name: "IX_SlaMetrics_OrderTypeId",
                table: "SlaMetrics",
                column: "OrderTypeId",
                unique: true);

            // The unique index below starts with Subject, so it cannot serve lookups by person
            // alone; this separate index covers them.
            migrationBuilder.CreateIndex(
                name: "IX_Subscriptions_PersonId",
                table: "Subscriptions",
                column: "PersonId");

            // Because it is unique, a person can subscribe to a given entity of a given subject
            // only once.
            migrationBuilder.CreateIndex(
                name: "IX_Subscriptions_Subject_EntityId_PersonId",
                table: "Subscriptions",
                columns: new[] { "Subject", "EntityId", "PersonId" },
                unique: true);

            // Serves the cascade from ObjTemplates into UserAttributesTemplates.
            migrationBuilder.CreateIndex(
                name: "IX_UserAttributesTemplates_ObjTemplateId",
                table: "UserAttributesTemplates",
                column: "ObjTemplateId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes every table, and all their data, in dependency order: each table goes
            // only after every table holding a foreign key to it is gone. SQLite drops a table's
            // indexes with the table, so no index needs its own drop. The first group holds tables
            // that no remaining table references.
            migrationBuilder.DropTable(
                name: "ApiTokens");

            // Goes before BusinessRuleRuns, which it references.
            migrationBuilder.DropTable(
                name: "BusinessRuleRunOrder");

            migrationBuilder.DropTable(
                name: "CalendarExceptions");

            // Goes before DataDictionaries, its principal.
            migrationBuilder.DropTable(
                name: "DataDictionaryValue");

            migrationBuilder.DropTable(
                name: "EmailTemplates");

            migrationBuilder.DropTable(
                name: "FileResources");

            migrationBuilder.DropTable(
                name: "History");

            // KpiMetrics and SlaMetrics must go before Calendars and OrderTypes.
            migrationBuilder.DropTable(
                name: "KpiMetrics");

            migrationBuilder.DropTable(
                name: "KpiMetricsTemplates");

            migrationBuilder.DropTable(
                name: "Licenses");

            migrationBuilder.DropTable(
                name: "Logons");

            migrationBuilder.DropTable(
                name: "NotificationMessages");

            migrationBuilder.DropTable(
                name: "OrderArtifacts");

            // The three order-linked tables here and PackageOrderLinks below all go before Orders.
            migrationBuilder.DropTable(
                name: "OrderAttributeValues");

            migrationBuilder.DropTable(
                name: "OrderLinks");

            migrationBuilder.DropTable(
                name: "OrderMessages");

            // Goes before OrderStatuses, which both of its keys reference.
            migrationBuilder.DropTable(
                name: "OrderTransitions");

            // The package-owned tables go before Packages and AttTemplates.
            migrationBuilder.DropTable(
                name: "PackageAttributeValues");

            migrationBuilder.DropTable(
                name: "PackageDeliveries");

            migrationBuilder.DropTable(
                name: "PackageFolderAttributes");

            // Its self-reference needs no special order, since the whole table goes in one drop,
            // and Projects is still present.
            migrationBuilder.DropTable(
                name: "PackageFolders");

            migrationBuilder.DropTable(
                name: "PackageOrderLinks");

            // The join tables go before Roles, Permissions, Persons and Projects.
            migrationBuilder.DropTable(
                name: "PersonRoles");

            migrationBuilder.DropTable(
                name: "PersonTableConfigs");

            migrationBuilder.DropTable(
                name: "ProjectAutomations");

            migrationBuilder.DropTable(
                name: "ProjectDocuments");

            migrationBuilder.DropTable(
                name: "ProjectMembers");

            migrationBuilder.DropTable(
                name: "ProjectRepositories");

            // Goes before both Permissions and Roles.
            migrationBuilder.DropTable(
                name: "RolePermissions");

            migrationBuilder.DropTable(
                name: "SlaMetrics");

            migrationBuilder.DropTable(
                name: "SlaMetricsTemplates");

            migrationBuilder.DropTable(
                name: "SmtpSettings");

            migrationBuilder.DropTable(
                name: "Subscriptions");

            migrationBuilder.DropTable(
                name: "SystemSettings");

            // Goes before ObjTemplates.
            migrationBuilder.DropTable(
                name: "UserAttributesTemplates");

            // From here on, the drops reach principal tables, each one only after its dependents
            // above.
            migrationBuilder.DropTable(
                name: "BusinessRuleRuns");

            migrationBuilder.DropTable(
                name: "DataDictionaries");

            // AttTemplates can go now, because both attribute value tables are already gone.
            migrationBuilder.DropTable(
                name: "AttTemplates");

            // Orders goes after every table referencing it and before OrderStatuses, OrderTypes
            // and Projects, which it references.
            migrationBuilder.DropTable(
                name: "Orders");

            // Packages goes after its four dependent tables and before Projects and Persons.
            migrationBuilder.DropTable(
                name: "Packages");

            // Permissions and Roles can go once RolePermissions and PersonRoles are gone.
            migrationBuilder.DropTable(
                name: "Permissions");

            migrationBuilder.DropTable(
                name: "Roles");

            // Calendars goes after CalendarExceptions and both metric tables, and before Projects.
            migrationBuilder.DropTable(
                name: "Calendars");

            // BusinessRules goes after its runs and before BusinessRuleTemplates and Persons.
            migrationBuilder.DropTable(
                name: "BusinessRules");

            // OrderStatuses goes after Orders and OrderTransitions, and before its two parents.
            migrationBuilder.DropTable(
                name: "OrderStatuses");

            migrationBuilder.DropTable(
                name: "BusinessRuleTemplates");

            // OrderTemplates and OrderTypes follow the statuses that referenced them and precede
            // Projects.
            migrationBuilder.DropTable(
                name: "OrderTemplates");

            migrationBuilder.DropTable(
                name: "OrderTypes");

            // Projects goes after every table it owns, and before Companies, ObjTemplates and
            // Persons, which it references.
            migrationBuilder.DropTable(
                name: "Projects");

            // Companies is free to go once Projects is gone.
            migrationBuilder.DropTable(
                name: "Companies");

            // ObjTemplates is free to go once AttTemplates, UserAttributesTemplates, OrderTypes
            // and Projects are gone.
            migrationBuilder.DropTable(
                name: "ObjTemplates");

            // Persons goes last because more tables reference it than any other table.
            migrationBuilder.DropTable(
                name: "Persons");
        }
    }
}
