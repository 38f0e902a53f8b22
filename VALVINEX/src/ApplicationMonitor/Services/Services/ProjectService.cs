/*
 * Manages projects and the data that hangs off them: repositories, automations, members, package
 * folders and a per-project order email template. Visibility rules live in the static
 * VisibleProjectsAsync, which ProjectDocumentService also uses; other reads go through Projects,
 * which only drops soft-removed rows. Adding or copying a project passes through ApplyAsync, which
 * checks name uniqueness and resolves the company before the first save. CopyProject then
 * duplicates repositories, automations, the order template and the folder tree through the same
 * public methods used for single items, and each of those saves on its own. Block, remove and
 * membership changes save first and then mail the affected people through SendProjectMailAsync,
 * which logs failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;
using FluentFTP;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Renci.SshNet;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class ProjectService : IProjectService
    {
        /// <summary>
        /// Internal so that ProjectDocumentService checks the same permission id.
        /// </summary>
        internal const string AdministratorPermission = "Administrator";
        private const string SupervisorPermission = "Supervisor";

        private readonly AppDbContext _context;
        private readonly EmailSender _emailSender;
        private readonly IEmailTemplatesService _emailTemplatesService;
        private readonly ISystemSettingsService _systemSettingsService;
        private readonly ILogger<ProjectService> _logger;

        public ProjectService(AppDbContext context, EmailSender emailSender, IEmailTemplatesService emailTemplatesService,
            ISystemSettingsService systemSettingsService, ILogger<ProjectService> logger)
        {
            _context = context;
            _emailSender = emailSender;
            _emailTemplatesService = emailTemplatesService;
            _systemSettingsService = systemSettingsService;
            _logger = logger;
        }

        /// <summary>
        /// Repository projection for lists. StoreType is read by name through EF.Property. Port
        /// comes from whichever FTP or SFTP subtype the row is; other repository types give null.
        /// </summary>
        private static readonly Expression<Func<ProjectRepository, RepositoryListItem>> RepositoryItem = r => new RepositoryListItem
        {
            Id = r.Id, ProjectId = r.ProjectId, Type = r.Type, StoreType = EF.Property<RepositoryStoreType>(r, "StoreType"), Name = r.Name,
            Address = r.Address, Path = r.Path, Login = r.Login, DisplayOrder = r.DisplayOrder,
            Port = r is ProjectFtpRepository ? ((ProjectFtpRepository)r).Port : r is ProjectSftpRepository ? ((ProjectSftpRepository)r).Port : (int?)null
        };

        /// <summary>
        /// Excludes only soft-removed projects; blocked projects stay in.
        /// </summary>
        private IQueryable<Project> Projects => _context.Projects.Where(p => !p.IsRemoved);

        /// <summary>
        /// Administrators see every project; other users see the unblocked projects they are members of.
        /// </summary>
        internal static async Task<IQueryable<Project>> VisibleProjectsAsync(AppDbContext context, Expression<Func<Person, bool>> user)
        {
            // Loads just the id and an administrator flag; the result is null when no person
            // matches.
            var person = await context.Persons.Where(user)
                .Select(p => new { p.Id, IsAdmin = p.PersonRoles.Any(r => r.Role.Permissions.Any(x => x.PermissionId == AdministratorPermission)) })
                .FirstOrDefaultAsync();
            var projects = context.Projects.Where(p => !p.IsRemoved);
            // An unmatched user gets id 0, so unless some member has person id 0 the filtered
            // query is empty.
            var id = person?.Id ?? 0;
            // Administrators also see blocked projects. Everyone else needs an unblocked project
            // that lists them as a member.
            return person?.IsAdmin == true ? projects : projects.Where(p => !p.IsBlocked && p.Members.Any(m => m.PersonId == id));
        }

        private Task<IQueryable<Project>> VisibleProjectsAsync(string login) => VisibleProjectsAsync(_context, p => p.Logon.Login == login);

        private async Task<Project> GetProjectEntityAsync(int id)
        {
            // A removed project is reported the same way as a missing one.
            return await Projects.FirstOrDefaultAsync(p => p.Id == id) ?? throw new NotFoundEntityException("Project is not found");
        }

        public async Task<IEnumerable<ListItem>> GetAvailableProjects(string userId, int? company)
        {
            // The string argument is used as a login. A null company means all companies.
            return await (await VisibleProjectsAsync(userId)).Where(p => company == null || p.CompanyId == company)
                .OrderBy(p => p.Name).Select(p => new ListItem { Id = p.Id, Name = p.Name }).ToListAsync();
        }

        public async Task<RepositoryListItem> GetRepository(int id)
        {
            // Looks the repository up by id alone, with no project or user filter.
            return await _context.ProjectRepositories.Where(r => r.Id == id).Select(RepositoryItem).FirstOrDefaultAsync()
                ?? throw new NotFoundEntityException("Repository is not found");
        }

        public async Task<ProjectShortData> AddProject(ProjectShortData project, int userId)
        {
            // Every new project starts with a package template that holds default attributes.
            var entity = new Project { CreatorId = userId, CreateDate = DateTime.UtcNow, PackageTemplate = new ObjTemplate() };
            // Each tuple gives a name, a display name and a type. String attributes are required
            // and the date one is not. DisplayOrder is taken from the count before each add, so
            // the three attributes get 0, 1 and 2.
            foreach (var (name, displayName, type) in new[] { ("Name", "Name", AttributeType.String), ("Type", "Technology", AttributeType.String), ("CreateDate", "Create date", AttributeType.Date) })
                entity.PackageTemplate.Attributes.Add(new AttTemplate { Name = name, DisplayName = displayName, Type = type, IsRequired = type == AttributeType.String, DisplayOrder = entity.PackageTemplate.Attributes.Count });
            // A name clash or a missing company throws here, before the project is added to the
            // context.
            await ApplyAsync(entity, project);
            _context.Projects.Add(entity);
            await _context.SaveChangesAsync();
            // GetProject runs with its default checkAccess, so no visibility filter applies to
            // this reread.
            return await GetProject(entity.Id);
        }

        public async Task<ProjectShortData> CopyProject(int id, ProjectShortData project)
        {
            // Members and template attributes load with the source in one query; the other parts
            // are copied after the first save.
            var source = await Projects.Include(p => p.Members).Include(p => p.PackageTemplate).ThenInclude(t => t.Attributes)
                .FirstOrDefaultAsync(p => p.Id == id) ?? throw new NotFoundEntityException("Project is not found");
            // The copy keeps the source's creator and member person ids but gets a new create
            // date. Attributes become new rows.
            var copy = new Project
            {
                CreatorId = source.CreatorId,
                CreateDate = DateTime.UtcNow,
                Members = source.Members.Select(m => new ProjectMember { PersonId = m.PersonId }).ToList(),
                PackageTemplate = source.PackageTemplate == null ? null : new ObjTemplate
                {
                    Attributes = source.PackageTemplate.Attributes.Select(a => new AttTemplate
                    {
                        Name = a.Name, DisplayName = a.DisplayName, Type = a.Type, IsRequired = a.IsRequired, IsHidden = a.IsHidden,
                        DefaultValue = a.DefaultValue, DisplayOrder = a.DisplayOrder, Domain = a.Domain
                    }).ToList()
                }
            };
            // Each attribute with a domain gets its own copy of the dictionary, so editing the
            // copy's values leaves the source's untouched. The new name is a GUID in "N" format
            // and is assigned to attribute.Domain inside the Add call.
            foreach (var attribute in copy.PackageTemplate?.Attributes.Where(a => a.Domain != null) ?? Enumerable.Empty<AttTemplate>())
            {
                // Values of every dictionary with that name are merged; if none matches, the new
                // dictionary is empty.
                var values = await _context.DataDictionaries.Where(d => d.Name == attribute.Domain).SelectMany(d => d.Values)
                    .Select(v => new DataDictionaryValue { Value = v.Value, DisplayOrder = v.DisplayOrder }).ToListAsync();
                _context.DataDictionaries.Add(new DataDictionary { Name = attribute.Domain = Guid.NewGuid().ToString("N"), Values = values });
            }
            await ApplyAsync(copy, project);
            _context.Projects.Add(copy);
            // This save assigns copy.Id, which all the following calls need.
            await _context.SaveChangesAsync();

            // AsNoTracking yields detached instances, and AddRepository resets Id and ProjectId,
            // so each becomes a new row. Going in DisplayOrder keeps the relative order, because
            // AddRepository appends at max+1 per type. Each call saves on its own.
            foreach (var repository in await _context.ProjectRepositories.AsNoTracking().Where(r => r.ProjectId == id).OrderBy(r => r.DisplayOrder).ToListAsync())
                await AddRepository(copy.Id, repository);
            // AddAutomation resets Id as well. Copied script automations already carry Script, so
            // no file is needed.
            foreach (var automation in await _context.ProjectAutomations.AsNoTracking().Where(a => a.ProjectId == id).ToListAsync())
                await AddAutomation(copy.Id, automation);
            var template = await _context.EmailTemplates.AsNoTracking().FirstOrDefaultAsync(t => t.ProjectId == id);
            // The template is copied only when the source has a saved one; otherwise the copy
            // falls back to the defaults when read.
            if (template != null)
                await SaveOrderTemplateAsync(copy.Id, template);
            // GetFolders returns a detached tree, and NewFolders rebuilds it as fresh entities
            // under the new project id.
            _context.PackageFolders.AddRange(NewFolders(await GetFolders(id), copy.Id));
            await _context.SaveChangesAsync();
            return await GetProject(copy.Id);
        }

        /// <summary>
        /// Sets the name, short name, prefix and company; a company named but not stored yet is created.
        /// </summary>
        private async Task ApplyAsync(Project entity, ProjectShortData project)
        {
            // The search covers non-removed projects by name or short name. A match on the entity
            // itself is allowed so updates pass, while a new entity has Id 0, so any match throws.
            var found = await FindProjectAsync(project.Name, project.ShortName);
            if (found != null && found.Id != entity.Id)
                throw new BusinesException("A project with this name or short name already exists");

            entity.Name = project.Name;
            entity.ShortName = project.ShortName;
            entity.PackagePrefix = project.PackagePrefix;
            // CompanyId wins, and FindAsync gives null for an unknown id. Without an id the
            // company is matched by name; a blank name gives null, and an unknown name creates a
            // Company that is saved with the project.
            entity.Company = project.CompanyId != null
                ? await _context.Companies.FindAsync(project.CompanyId.Value)
                : await _context.Companies.FirstOrDefaultAsync(c => c.Name == project.CompanyName)
                    ?? (string.IsNullOrWhiteSpace(project.CompanyName) ? null : new Company { Name = project.CompanyName });
            // Both an unknown company id and a blank company name end here.
            if (entity.Company == null)
                throw new BusinesException("Company is not found");
        }

        public async Task<ProjectData> GetProject(int id, bool? checkAccess = false, int? userId = null)
        {
            // Only checkAccess == true applies the visibility filter, and then userId is matched
            // against the person id.
            var projects = checkAccess == true ? await VisibleProjectsAsync(_context, p => p.Id == userId) : Projects;
            return await projects.Where(p => p.Id == id).Select(p => new ProjectData
            {
                Id = p.Id, Name = p.Name, ShortName = p.ShortName, PackagePrefix = p.PackagePrefix, CompanyId = p.CompanyId, CompanyName = p.Company.Name,
                PackageTemplateId = p.PackageTemplateId, IsBlocked = p.IsBlocked, CreatorId = p.CreatorId, CreatorName = p.Creator.FullName, CreateDate = p.CreateDate
            }).FirstOrDefaultAsync() ?? throw new NotFoundEntityException("Project is not found");
        }

        public async Task<ProjectData> UpdateProject(ProjectData project)
        {
            var entity = await GetProjectEntityAsync(project.Id);
            // The entity is tracked, so the values ApplyAsync sets are written by the next save.
            await ApplyAsync(entity, project);
            await _context.SaveChangesAsync();
            return await GetProject(project.Id);
        }

        public async Task RemoveProjectAsync(int projectId, int userId)
        {
            var project = await GetProjectEntityAsync(projectId);
            // Soft delete: the row stays, and Projects filters it out from now on.
            project.IsRemoved = true;
            await _context.SaveChangesAsync();
            // Mail is sent only after the save, so a mail failure never undoes the removal. The
            // template task starts here and is awaited inside SendProjectMailAsync.
            await SendProjectMailAsync(project, await MembersAsync(projectId), $"Project {project.Name} removed", _emailTemplatesService.GetProjectRemovedEmailTemplateAsync());
        }

        public IQueryable<ProjectListItem> GetProjects()
        {
            // An unexecuted query over all non-removed projects, without any user filter.
            return Projects.Select(p => new ProjectListItem
            {
                Id = p.Id, Name = p.Name, ShortName = p.ShortName, PackagePrefix = p.PackagePrefix, CompanyId = p.CompanyId, CompanyName = p.Company.Name,
                IsBlocked = p.IsBlocked, CreatorName = p.Creator.FullName, CreateDate = p.CreateDate
            });
        }

        public async Task<IEnumerable<ListItem>> GetProjectsList()
        {
            return await Projects.OrderBy(p => p.Name).Select(p => new ListItem { Id = p.Id, Name = p.Name }).ToListAsync();
        }

        public async Task<IEnumerable<ProjectListItemShort>> SearchProject(string term, int? companyId, string login)
        {
            // Both sides are lowered, making the match case-insensitive. A null term turns the
            // text filter off.
            var text = term?.ToLower();
            return await (await VisibleProjectsAsync(login))
                .Where(p => (companyId == null || p.CompanyId == companyId) && (text == null || p.Name.ToLower().Contains(text) || p.ShortName.ToLower().Contains(text)))
                .OrderBy(p => p.Name)
                .Select(p => new ProjectListItemShort { Id = p.Id, Name = p.Name, ShortName = p.ShortName, CompanyId = p.CompanyId, CompanyName = p.Company.Name })
                .ToListAsync();
        }

        public async Task<bool> IsExistsProject(int id, int? companyId, string login, string projectName)
        {
            // True only when the project is visible to the login and matches the optional company
            // and name.
            return await (await VisibleProjectsAsync(login))
                .AnyAsync(p => p.Id == id && (companyId == null || p.CompanyId == companyId) && (projectName == null || p.Name == projectName));
        }

        public async Task<ListItem> FindProjectAsync(string name, string shortName)
        {
            // A null name or short name is skipped instead of matching null columns, so when both
            // are null nothing is found. When one project matches the name and another the short
            // name, only the first is returned.
            return await Projects.Where(p => (name != null && p.Name == name) || (shortName != null && p.ShortName == shortName))
                .Select(p => new ListItem { Id = p.Id, Name = p.Name }).FirstOrDefaultAsync();
        }

        public async Task<ListItem> FindProjectByPackagePrefixAsync(string packagePrefix)
        {
            return await Projects.Where(p => packagePrefix != null && p.PackagePrefix == packagePrefix)
                .Select(p => new ListItem { Id = p.Id, Name = p.Name }).FirstOrDefaultAsync();
        }

        public IQueryable<UserListItem> GetProjectUsers(int projectId)
        {
            // Role is the person's first role name, or null when the person has none.
            return _context.ProjectMembers.Where(m => m.ProjectId == projectId && !m.Person.IsRemoved).Select(m => new UserListItem
            {
                Id = m.PersonId, FullName = m.Person.FullName, Email = m.Person.Email, Phone = m.Person.Phone,
                Role = m.Person.PersonRoles.Select(r => r.Role.RoleName).FirstOrDefault(), IsBlocked = m.Person.IsBlocked
            });
        }

        public async Task<ProjectRepository> AddRepository(int projectId, ProjectRepository repository)
        {
            // Called only for its exception on a missing or removed project.
            await GetProjectEntityAsync(projectId);
            repository.Id = 0;
            repository.ProjectId = projectId;
            // Appends after the last repository of the same type in the project. The cast makes
            // Max give null on an empty set, so the first repository gets -1 + 1 = 0, and existing
            // orders 0, 1 and 4 give 5.
            repository.DisplayOrder = (await _context.ProjectRepositories.Where(r => r.ProjectId == projectId && r.Type == repository.Type)
                .MaxAsync(r => (int?)r.DisplayOrder) ?? -1) + 1;
            _context.ProjectRepositories.Add(repository);
            await _context.SaveChangesAsync();
            return repository;
        }

        public async Task ChangeDisplayOrder(DisplayOrderItem[] orders)
        {
            // Ids that are not stored are ignored, and for an id listed twice First takes the
            // earlier entry.
            var ids = orders.Select(o => o.Id).ToList();
            foreach (var repository in await _context.ProjectRepositories.Where(r => ids.Contains(r.Id)).ToListAsync())
                repository.DisplayOrder = orders.First(o => o.Id == repository.Id).DisplayOrder;
            await _context.SaveChangesAsync();
        }

        public async Task<ProjectRepository> UpdateRepository(int id, ProjectRepository repository)
        {
            var stored = await _context.ProjectRepositories.FindAsync(id);
            // A change of repository kind is also reported as not found.
            if (stored == null || stored.GetType() != repository.GetType())
                throw new NotFoundEntityException("Repository is not found");

            repository.Id = id;
            repository.ProjectId = stored.ProjectId;
            repository.DisplayOrder = stored.DisplayOrder;
            // A null password keeps the stored one, so an update need not resend it.
            repository.Password ??= stored.Password;
            // SetValues copies the scalar values onto the tracked entity, so the returned stored
            // object shows the update.
            _context.Entry(stored).CurrentValues.SetValues(repository);
            await _context.SaveChangesAsync();
            return stored;
        }

        /// <summary>
        /// Connects with the given settings and the stored password of repository id; answers "Success" or "Failed: " and the reason.
        /// </summary>
        public async Task<string> TestConnectionToRepository(int id, ProjectRepository repository)
        {
            // A null password is filled from the stored repository; for an unknown id it stays
            // null.
            repository.Password ??= await _context.ProjectRepositories.Where(r => r.Id == id).Select(r => r.Password).FirstOrDefaultAsync();
            try
            {
                switch (repository)
                {
                    case ProjectFtpRepository ftp:
                        // A missing login becomes anonymous and a missing password becomes empty.
                        // ConnectTimeout is in milliseconds, so 10000 is 10 seconds.
                        await using (var client = new AsyncFtpClient(ftp.Address, ftp.Login ?? "anonymous", ftp.Password ?? "", ftp.Port))
                        {
                            client.Config.ConnectTimeout = 10000;
                            await client.Connect();
                            // With an empty path only the connection is tested.
                            if (!string.IsNullOrEmpty(ftp.Path) && !await client.DirectoryExists(ftp.Path))
                                throw new DirectoryNotFoundException($"The folder {ftp.Path} is not found");
                        }
                        break;
                    case ProjectSftpRepository sftp:
                        using (var client = new SftpClient(sftp.Address, sftp.Port, sftp.Login, sftp.Password ?? ""))
                        {
                            client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                            await client.ConnectAsync(default);
                            if (!string.IsNullOrEmpty(sftp.Path) && !await client.ExistsAsync(sftp.Path))
                                throw new DirectoryNotFoundException($"The folder {sftp.Path} is not found");
                        }
                        break;
                    default:
                        // Other store types are treated as a folder path and checked on the
                        // machine running this service.
                        if (!Directory.Exists(repository.Path))
                            throw new DirectoryNotFoundException($"The folder {repository.Path} is not found");
                        break;
                }
                return "Success";
            }
            catch (Exception e)
            {
                return "Failed: " + e.Message;
            }
        }

        public async Task<IEnumerable<RepositoryListItem>> GetRepositories(int projectId, RepositoryType type)
        {
            return await _context.ProjectRepositories.Where(r => r.ProjectId == projectId && r.Type == type)
                .OrderBy(r => r.DisplayOrder).Select(RepositoryItem).ToListAsync();
        }

        public async Task DeleteRepository(int id)
        {
            _context.ProjectRepositories.Remove(await _context.ProjectRepositories.FindAsync(id) ?? throw new NotFoundEntityException("Repository is not found"));
            await _context.SaveChangesAsync();
        }

        public async Task AddUserAsync(int projectId, UserData user, int actorUserId)
        {
            var project = await GetProjectEntityAsync(projectId);
            // Removed persons cannot be added.
            var person = await _context.Persons.FirstOrDefaultAsync(p => p.Id == user.Id && !p.IsRemoved) ?? throw new NotFoundEntityException("User is not found");
            // A duplicate membership is rejected before the insert.
            if (await FindUser(projectId, person.Id) != null)
                throw new BusinesException("The user is already in the project");

            _context.ProjectMembers.Add(new ProjectMember { ProjectId = projectId, PersonId = person.Id });
            await _context.SaveChangesAsync();
            await SendProjectMailAsync(project, new[] { person }, $"You are added to project {project.Name}", _emailTemplatesService.GetUserAddedToProjectEmailTemplateAsync());
        }

        public async Task RemoveUserAsync(int projectId, int userIdToRemove, int actorUserId)
        {
            var project = await GetProjectEntityAsync(projectId);
            // Person is loaded now so its email and name are still at hand for the mail after the
            // member row is deleted.
            var member = await _context.ProjectMembers.Include(m => m.Person).FirstOrDefaultAsync(m => m.ProjectId == projectId && m.PersonId == userIdToRemove)
                ?? throw new NotFoundEntityException("The user is not in the project");
            _context.ProjectMembers.Remove(member);
            await _context.SaveChangesAsync();
            await SendProjectMailAsync(project, new[] { member.Person }, $"You are removed from project {project.Name}", _emailTemplatesService.GetUserRemovedFromProjectEmailTemplateAsync());
        }

        public async Task<ListItem> FindUser(int projectId, int userId)
        {
            return await _context.ProjectMembers.Where(m => m.ProjectId == projectId && m.PersonId == userId)
                .Select(m => new ListItem { Id = m.PersonId, Name = m.Person.FullName }).FirstOrDefaultAsync();
        }

        public async Task<ListItem> FindAutomation(int projectId, string term)
        {
            return await _context.ProjectAutomations.Where(a => a.ProjectId == projectId && a.Name == term)
                .Select(a => new ListItem { Id = a.Id, Name = a.Name }).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Members matching term; the system users (Supervisors) too when asked.
        /// </summary>
        private IQueryable<Person> ProjectPersons(int projectId, string term, bool includeSystemUsers)
        {
            var text = term?.ToLower();
            // Members of the project, plus, when includeSystemUsers is set, every person holding
            // the Supervisor permission whether a member or not. The term matches name or email
            // case-insensitively.
            return _context.Persons.Where(p => !p.IsRemoved
                    && (_context.ProjectMembers.Any(m => m.ProjectId == projectId && m.PersonId == p.Id)
                        || includeSystemUsers && p.PersonRoles.Any(r => r.Role.Permissions.Any(x => x.PermissionId == SupervisorPermission)))
                    && (text == null || p.FullName.ToLower().Contains(text) || p.Email.ToLower().Contains(text)))
                .OrderBy(p => p.FullName);
        }

        public async Task<IEnumerable<UserShortItemWithSystem>> GetProjectUsersShort(int projectId, string term, bool includeSystemUsers)
        {
            return await ProjectPersons(projectId, term, includeSystemUsers).Select(p => new UserShortItemWithSystem
            {
                Id = p.Id, Name = p.FullName, IsSystem = p.PersonRoles.Any(r => r.Role.Permissions.Any(x => x.PermissionId == SupervisorPermission))
            }).ToListAsync();
        }

        public async Task<IEnumerable<UserShortListItemDto>> GetProjectUsersDetailedAsync(int projectId, string term, bool includeSystemUsers)
        {
            return await ProjectPersons(projectId, term, includeSystemUsers).Select(p => new UserShortListItemDto
            {
                Id = p.Id, FullName = p.FullName, Email = p.Email, Phone = p.Phone, Role = p.PersonRoles.Select(r => r.Role.RoleName).FirstOrDefault(),
                IsBlocked = p.IsBlocked, IsSystem = p.PersonRoles.Any(r => r.Role.Permissions.Any(x => x.PermissionId == SupervisorPermission))
            }).ToListAsync();
        }

        public async Task<IEnumerable<PackageFolder>> SaveFolders(int projectId, IEnumerable<PackageFolder> folders)
        {
            // The whole folder set is replaced: old rows are removed and new ones added, all in
            // one SaveChangesAsync.
            await GetProjectEntityAsync(projectId);
            _context.PackageFolders.RemoveRange(await _context.PackageFolders.Where(f => f.ProjectId == projectId).ToListAsync());
            var saved = NewFolders(folders, projectId);
            _context.PackageFolders.AddRange(saved);
            await _context.SaveChangesAsync();
            return saved;
        }

        private static List<PackageFolder> NewFolders(IEnumerable<PackageFolder> folders, int projectId)
        {
            // Recursive, copying only names and children, so incoming ids and parent ids are
            // ignored and EF links children through Folders. Null gives an empty list, which also
            // ends the recursion at the leaves.
            return folders?.Select(f => new PackageFolder { ProjectId = projectId, Name = f.Name, Folders = NewFolders(f.Folders, projectId) }).ToList()
                ?? new List<PackageFolder>();
        }

        public async Task<IEnumerable<PackageFolder>> GetFolders(int projectId)
        {
            // All folders load in one detached query, ordered by Id so siblings keep their
            // insertion order.
            var folders = await _context.PackageFolders.AsNoTracking().Where(f => f.ProjectId == projectId).OrderBy(f => f.Id).ToListAsync();
            // Each folder's Folders is set to the rows whose ParentId points to it, which builds
            // the tree in memory.
            folders.ForEach(f => f.Folders = folders.Where(c => c.ParentId == f.Id).ToList());
            // Only roots are returned; deeper levels are reached through Folders.
            return folders.Where(f => f.ParentId == null).ToList();
        }

        public async Task<ProjectAutomation> AddAutomation(int projectId, ProjectAutomation automation, IFormFile file = null)
        {
            await GetProjectEntityAsync(projectId);
            // A script automation without a script needs a file; other automation types ignore
            // file.
            if (automation is ProjectScriptAutomation script && script.Script == null)
                await ReadScriptAsync(script, file ?? throw new BusinesException("No script file"));
            automation.Id = 0;
            automation.ProjectId = projectId;
            _context.ProjectAutomations.Add(automation);
            await _context.SaveChangesAsync();
            return automation;
        }

        private static async Task ReadScriptAsync(ProjectScriptAutomation script, IFormFile file)
        {
            // The file is read as text; StreamReader defaults to UTF-8 and detects a byte order
            // mark.
            using var reader = new StreamReader(file.OpenReadStream());
            script.Script = await reader.ReadToEndAsync();
            script.FileName = file.FileName;
        }

        public async Task<IEnumerable<AutomationListItem>> GetAutomations(int projectId)
        {
            // FileName and CommandLine come from the matching subtype and are null for the others.
            return await _context.ProjectAutomations.Where(a => a.ProjectId == projectId).OrderBy(a => a.Name).Select(a => new AutomationListItem
            {
                Id = a.Id, Name = a.Name, Type = a.Type, IsEnabled = a.IsEnabled,
                FileName = a is ProjectScriptAutomation ? ((ProjectScriptAutomation)a).FileName : null,
                CommandLine = a is ProjectCommandLineAutomation ? ((ProjectCommandLineAutomation)a).CommandLine : null
            }).ToListAsync();
        }

        public async Task<ProjectAutomation> UpdateAutomation(int id, ProjectAutomation automation, IFormFile file = null)
        {
            var stored = await _context.ProjectAutomations.FindAsync(id);
            if (stored == null || stored.GetType() != automation.GetType())
                throw new NotFoundEntityException("Automation is not found");

            automation.Id = id;
            automation.ProjectId = stored.ProjectId;
            // IsEnabled is kept as stored, so only ChangeAutomationStatus changes it.
            automation.IsEnabled = stored.IsEnabled;
            if (stored is ProjectScriptAutomation storedScript && automation is ProjectScriptAutomation script)
            {
                // The request's script text is replaced by the stored one, and only a new file
                // replaces the script.
                script.Script = storedScript.Script;
                script.FileName = storedScript.FileName;
                if (file != null)
                    await ReadScriptAsync(script, file);
            }
            _context.Entry(stored).CurrentValues.SetValues(automation);
            await _context.SaveChangesAsync();
            return stored;
        }

        public async Task DeleteAutomation(int id)
        {
            _context.ProjectAutomations.Remove(await _context.ProjectAutomations.FindAsync(id) ?? throw new NotFoundEntityException("Automation is not found"));
            await _context.SaveChangesAsync();
        }

        public async Task ChangeAutomationStatus(int id)
        {
            var automation = await _context.ProjectAutomations.FindAsync(id) ?? throw new NotFoundEntityException("Automation is not found");
            // A toggle, so two calls restore the original state.
            automation.IsEnabled = !automation.IsEnabled;
            await _context.SaveChangesAsync();
        }

        public async Task<ListItem> FindRepo(int? projectId, string name, string address, string path, RepositoryStoreType type)
        {
            // StoreType is filtered by name through EF.Property, as in RepositoryItem.
            var repositories = _context.ProjectRepositories.Where(r => EF.Property<RepositoryStoreType>(r, "StoreType") == type);
            // With a project id, the repository is matched by project and name; without one, by
            // address and path across all projects.
            repositories = projectId != null
                ? repositories.Where(r => r.ProjectId == projectId && r.Name == name)
                : repositories.Where(r => r.Address == address && r.Path == path);
            return await repositories.Select(r => new ListItem { Id = r.Id, Name = r.Name }).FirstOrDefaultAsync();
        }

        public async Task BlockProject(int id, bool block, int actorUserId)
        {
            var project = await GetProjectEntityAsync(id);
            project.IsBlocked = block;
            await _context.SaveChangesAsync();
            // Mail goes out even when the flag already had this value.
            await SendProjectMailAsync(project, await MembersAsync(id), $"Project {project.Name} {(block ? "blocked" : "unblocked")}",
                block ? _emailTemplatesService.GetProjectBlockedEmailTemplateAsync() : _emailTemplatesService.GetProjectUnblockedEmailTemplateAsync());
        }

        public async Task<EmailTemplate> GetOrderTemplateAsync(int projectId)
        {
            await GetProjectEntityAsync(projectId);
            // The order template is read untracked. Without a saved one, an unsaved default is
            // built from the email template service.
            return await _context.EmailTemplates.AsNoTracking().FirstOrDefaultAsync(t => t.ProjectId == projectId) ?? await DefaultOrderTemplateAsync(projectId);
        }

        public async Task SaveOrderTemplateAsync(int projectId, EmailTemplate template)
        {
            await GetProjectEntityAsync(projectId);
            var stored = await _context.EmailTemplates.FirstOrDefaultAsync(t => t.ProjectId == projectId);
            // Upsert: the first template for the project is updated, or a new one is added.
            if (stored == null)
                _context.EmailTemplates.Add(stored = new EmailTemplate { ProjectId = projectId });
            stored.Subject = template.Subject;
            stored.Header = template.Header;
            stored.Item = template.Item;
            stored.Footer = template.Footer;
            await _context.SaveChangesAsync();
        }

        public async Task<EmailTemplate> ResetOrderTemplateAsync(int projectId)
        {
            await GetProjectEntityAsync(projectId);
            // ExecuteDeleteAsync deletes directly in the database, bypassing the change tracker,
            // so no SaveChangesAsync is needed.
            await _context.EmailTemplates.Where(t => t.ProjectId == projectId).ExecuteDeleteAsync();
            return await DefaultOrderTemplateAsync(projectId);
        }

        private async Task<EmailTemplate> DefaultOrderTemplateAsync(int projectId)
        {
            // The default template is built only in memory and is never saved here.
            return new EmailTemplate
            {
                ProjectId = projectId,
                Subject = await _emailTemplatesService.GetDefaultOrderNotificationSubjectTemplateAsync(),
                Header = await _emailTemplatesService.GetDefaultOrderNotificationHeaderTemplateAsync(),
                Item = await _emailTemplatesService.GetDefaultOrderNotificationItemTemplateAsync(),
                Footer = await _emailTemplatesService.GetDefaultOrderNotificationFooterTemplateAsync()
            };
        }

        private async Task<List<Person>> MembersAsync(int projectId)
        {
            // Removed persons get no mail.
            return await _context.ProjectMembers.Where(m => m.ProjectId == projectId && !m.Person.IsRemoved).Select(m => m.Person).ToListAsync();
        }

        private async Task SendProjectMailAsync(Project project, IEnumerable<Person> persons, string subject, Task<string> template)
        {
            try
            {
                // Shared placeholders are replaced once. The project name is HTML-encoded, while
                // the server base URL is inserted as given.
                var body = (await template).Replace("{ProjectName}", WebUtility.HtmlEncode(project.Name)).Replace("{Link}", _systemSettingsService.GetServerBaseUrl());
                foreach (var person in persons)
                    await _emailSender.SendAsync(new[] { person.Email }, subject, body.Replace("{FullName}", WebUtility.HtmlEncode(person.FullName)));
            }
            catch (Exception e)
            {
                // A failure in the template or in any send is only logged, so mails already sent
                // stay sent and the rest are skipped.
                _logger.LogError(e, "The mail \"{0}\" is not sent.", subject);
            }
        }
    }
}
