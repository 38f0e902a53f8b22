/*
 * Manages application packages within projects. It lists and filters the packages a user can see,
 * reads one package with its attribute values, folders and deliveries, and creates and updates
 * packages. It also copies package files into numbered deliveries and queues package removal.
 * Almost every entry point reaches a package through FindAsync or the visible set from
 * VisibleAsync, so access always depends on the projects ProjectService.VisibleProjectsAsync
 * returns for the user. Attribute values are stored as serialized JSON text and parsed back into
 * JToken on read. Changes made by a known user become history entries that are handed to the
 * notification service. Removal happens in two steps: the request marks the package Queued, then a
 * background task deletes its repository folders and reports progress through RemovingStatus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Utils;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class PackageService : IPackageService
    {
        /// <summary>
        /// Every query and save in this class goes through this context. The removal task does not
        /// use it; it resolves its own context from the service provider it is run with.
        /// </summary>
        private readonly AppDbContext _context;
        private readonly IUserService _userService;
        private readonly IProjectService _projectService;
        private readonly ITaskQueue _taskQueue;
        private readonly INotificationService _notificationService;

        public PackageService(AppDbContext context, IUserService userService, IProjectService projectService, ITaskQueue taskQueue, INotificationService notificationService)
        {
            _context = context;
            _userService = userService;
            _projectService = projectService;
            _taskQueue = taskQueue;
            _notificationService = notificationService;
        }

        /// <summary>
        /// Builds the visible, filtered package query and projects it to PackageShortData inside
        /// the database query. Without OData options it returns every match ordered by Id and
        /// leaves TotalCount unset. With options, the result is what ApplyTo returns, and the count
        /// comes from the request's OData feature after ApplyTo has run.
        /// </summary>
        public async Task<PackageListResult> GetAll(ODataQueryOptions<PackageShortData> options, string uid, int? clientId = null, int? projectId = null)
        {
            var query = (await FilterAsync(uid, projectId, clientId)).Select(p => new PackageShortData
            {
                Id = p.Id, Number = p.Number, Name = p.Name, ProjectId = p.ProjectId, ProjectName = p.Project.Name,
                CompanyId = p.Project.CompanyId, CompanyName = p.Project.Company.Name, PackagingTechnology = p.PackagingTechnology,
                SupportedOs = p.SupportedOs, Architecture = p.Architecture, Reboot = p.Reboot, Created = p.Created, Modified = p.Modified
            });
            if (options == null)
                return new PackageListResult { Packages = await query.OrderBy(p => p.Id).ToListAsync() };
            var packages = options.ApplyTo(query) as IQueryable<PackageShortData>;
            return new PackageListResult { Packages = packages.ToList(), TotalCount = options.Request.ODataFeature().TotalCount };
        }

        /// <summary>
        /// FindAsync checks that the package exists, is not removed and is accessible. Navigation
        /// properties are not included by that lookup, so the project, company and creator are
        /// loaded explicitly before their names are read.
        /// </summary>
        public async Task<PackageDto> GetPackage(int id, int userId)
        {
            var package = await FindAsync(id, userId);
            // Loads the project and its company in one query, so the company name can be read
            // further down without another lookup.
            await _context.Entry(package).Reference(p => p.Project).Query().Include(p => p.Company).LoadAsync();
            await _context.Entry(package).Reference(p => p.CreatedBy).LoadAsync();
            // Passes visibleOnly false, so values of hidden attributes are included in the full
            // package view.
            var dto = await ToDataAsync(package, new PackageDto(), false);
            dto.ProjectName = package.Project.Name;
            dto.CompanyName = package.Project.Company.Name;
            dto.Created = package.Created;
            dto.CreatedBy = package.CreatedBy.FullName;
            dto.Modified = package.Modified;
            dto.RemovingStatus = package.RemovingStatus;
            dto.Folders = await _context.PackageFolderAttributes.Where(f => f.PackageId == id).OrderBy(f => f.Name)
                .Select(f => new PackageFolderAttributeDto { Name = f.Name, IsDelivered = f.IsDelivered }).ToListAsync();
            dto.Deliveries = await _context.PackageDeliveries.Where(d => d.PackageId == id).OrderBy(d => d.Number)
                .Select(d => new PackageDeliveryShortDto { Id = d.Id, Number = d.Number, Comment = d.Comment, Created = d.Created }).ToListAsync();
            return dto;
        }

        /// <summary>
        /// Returns every attribute value, including hidden ones. GetPackageInfo below is the same
        /// call with hidden attributes left out.
        /// </summary>
        public async Task<PackageData> GetPackageData(int id, int userId)
        {
            return await ToDataAsync(await FindAsync(id, userId), new PackageData(), false);
        }

        public async Task<PackageData> GetPackageInfo(int id, int userId)
        {
            return await ToDataAsync(await FindAsync(id, userId), new PackageData(), true);
        }

        /// <summary>
        /// The order of steps matters. The project and access are resolved first, then the name is
        /// validated, the number is assigned, the general fields and values are set, the package is
        /// saved, and only then are the repository directories created. A failure before the save
        /// leaves nothing in the database or in storage.
        /// </summary>
        public async Task<PackageDto> CreatePackage(PackageGeneralData generalData, ObjectData packageData, int? orderId, int userId)
        {
            // When generalData is null, the lookup uses id 0. Later lines read generalData.Name,
            // so the method only gets past this point with real data.
            var project = await _context.Projects.FindAsync(generalData?.ProjectId ?? 0) ?? throw new NotFoundEntityException("Project is not found");
            // Access is checked before the name is validated, so a user without access gets the
            // access error rather than a validation message.
            await CheckProjectAccessAsync(project.Id, userId);
            if (string.IsNullOrWhiteSpace(generalData.Name))
                throw new BusinesException("Package name is required");
            var order = orderId.HasValue
                ? await _context.Orders.FindAsync(orderId.Value) ?? throw new NotFoundEntityException("Order is not found")
                : null;

            // Numbers count up per project starting at 1. For example, with existing numbers 1, 2
            // and 5 the new package gets 6, and a project prefix of "PKG-" gives the path "PKG-6".
            var number = (await _context.Packages.Where(p => p.ProjectId == project.Id).MaxAsync(p => (int?)p.Number) ?? 0) + 1;
            var package = new Package
            {
                Number = number, ProjectId = project.Id, TemplateId = project.PackageTemplateId, Path = $"{project.PackagePrefix}{number}",
                Created = DateTime.UtcNow, CreatedById = userId
            };
            // No user is passed, so the initial general values produce no history. The package has
            // no Id yet at this point.
            ApplyGeneral(package, generalData);
            // This runs after ApplyGeneral, so the Name and Type attributes can fall back to the
            // general name and technology when they have no default.
            await SetValuesAsync(package, packageData?.Values ?? new Dictionary<string, JToken>(), true, userId);
            if (order != null)
                package.Orders.Add(new PackageOrderLink { OrderId = order.Id });

            // Picks the project's first operational repository. If there is none, RepositoryId
            // stays null and no directories are created.
            var repository = await FirstRepositoryAsync(project.Id, RepositoryType.Operational);
            package.RepositoryId = repository?.Id;
            // Copies the template folder list into the package as folder attributes. Their
            // IsDelivered flags are later used to decide which folders a delivery excludes.
            foreach (var folder in await GetTemplateFoldersAsync(project.Id))
                package.Folders.Add(new PackageFolderAttribute { Name = folder });
            _context.Packages.Add(package);
            // The first save assigns package.Id, which the history entry needs. That is why there
            // are two saves.
            await _context.SaveChangesAsync();
            AddHistory(package.Id, HistoryAction.Created, userId, null, null, package.Number.ToString());
            await _context.SaveChangesAsync();

            // Folders come parent first from GetTemplateFoldersAsync, so for a nested entry such
            // as "a/b" the directory "a" has already been created.
            if (repository != null)
            {
                using var storage = RepositoryStorage.Open(repository);
                storage.CreateDirectory(package.Path);
                foreach (var folder in package.Folders)
                    storage.CreateDirectory($"{package.Path}/{folder.Name}");
            }
            // Re-reads the package through GetPackage, which checks access again and returns the
            // full DTO.
            return await GetPackage(package.Id, userId);
        }

        /// <summary>
        /// General fields are applied with the user, so each changed field is recorded in history.
        /// The name is checked after applying, because only fields marked as changed are
        /// overwritten.
        /// </summary>
        public async Task<PackageDto> UpdatePackage(int id, PackageGeneralData generalData, PackageObject packageData, int userId)
        {
            var package = await FindAsync(id, userId);
            if (generalData != null)
            {
                ApplyGeneral(package, generalData, userId);
                if (string.IsNullOrWhiteSpace(package.Name))
                    throw new BusinesException("Package name is required");
            }
            // Loads the stored values so SetValuesAsync updates existing rows and can compare old
            // and new values, instead of adding a second row for the same attribute.
            await _context.Entry(package).Collection(p => p.Values).LoadAsync();
            // Because isNew is false, attributes that are not given keep their stored value. The
            // exceptions are Name and Type, which are resynced from the general fields without a
            // history entry.
            await SetValuesAsync(package, packageData?.Values ?? new Dictionary<string, JToken>(), false, userId);
            package.Modified = DateTime.UtcNow;
            package.ModifiedById = userId;
            await _context.SaveChangesAsync();
            return await GetPackage(id, userId);
        }

        /// <summary>
        /// Every flag must name a folder of this package. An unknown name throws before the save,
        /// so nothing is changed. Null flags result in a save with no changes.
        /// </summary>
        public async Task UpdatePackageFoldersFlags(int id, PackageFolderAttributeDto[] flags)
        {
            var folders = await _context.PackageFolderAttributes.Where(f => f.PackageId == id).ToListAsync();
            foreach (var flag in flags ?? new PackageFolderAttributeDto[0])
            {
                var folder = folders.FirstOrDefault(f => f.Name == flag.Name) ?? throw new BusinesException($"Folder {flag.Name} is not found");
                folder.IsDelivered = flag.IsDelivered;
            }
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Clearing RemovingError lets a retry after a failed removal start with a clean status.
        /// </summary>
        public async Task SetPackageAsRemoving(int id, int userId)
        {
            var package = await FindAsync(id, userId);
            package.RemovingStatus = RemovingStatus.Queued;
            package.RemovingError = null;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// The Queued status is saved before the task is queued, so a status poll sees Queued until
        /// the task starts. The method always returns true; the outcome of the removal is read
        /// later through GetRemovingStatus.
        /// </summary>
        public async Task<bool> RemovePackage(int id, int userId, bool operational, bool delivery)
        {
            await SetPackageAsRemoving(id, userId);
            _taskQueue.QueueTask(new PackageRemovalTask(id, userId, operational, delivery));
            return true;
        }

        /// <summary>
        /// Looks the package up by key without filtering on IsRemoved, so the Completed status can
        /// still be read after the package has been removed.
        /// </summary>
        public async Task<OrderJobStatus> GetRemovingStatus(int id)
        {
            var package = await _context.Packages.FindAsync(id) ?? throw new NotFoundEntityException("Package is not found");
            return new OrderJobStatus { Status = package.RemovingStatus, Error = package.RemovingError };
        }

        /// <summary>
        /// Returns null when the project does not exist.
        /// </summary>
        public async Task<int?> GetProjectPackageTemplateId(int id)
        {
            return (await _context.Projects.FindAsync(id))?.PackageTemplateId;
        }

        /// <summary>
        /// Returns null when the package does not exist.
        /// </summary>
        public async Task<int?> GetPackageTemplateId(int id)
        {
            return (await _context.Packages.FindAsync(id))?.TemplateId;
        }

        /// <summary>
        /// Lists the links to orders that are not removed, ordered by order number. Each link is
        /// reported with type Related, from the package to the order.
        /// </summary>
        public async Task<IEnumerable<OrderRelationItem>> GetLinks(int id)
        {
            return await _context.PackageOrderLinks.Where(l => l.PackageId == id && !l.Order.IsRemoved).OrderBy(l => l.Order.Number)
                .Select(l => new OrderRelationItem
                {
                    Id = l.Id, Type = OrderLinkType.Related, FromId = l.PackageId, FromNumber = l.Package.Number, ToId = l.OrderId, ToNumber = l.Order.Number
                }).ToListAsync();
        }

        /// <summary>
        /// Builds prefill data for a new package from an order. Only attributes of the project's
        /// package template are filled. Everything else is left out, and nothing is saved.
        /// </summary>
        public async Task<PackageData> CopyOrderDataToPackage(int orderId, UserValue userValue)
        {
            var order = await _context.Orders.Include(o => o.Values).ThenInclude(v => v.Attribute).FirstOrDefaultAsync(o => o.Id == orderId && !o.IsRemoved)
                ?? throw new NotFoundEntityException("Order is not found");
            await CheckProjectAccessAsync(order.ProjectId, userValue.Id);
            var templateId = (await _context.Projects.FindAsync(order.ProjectId)).PackageTemplateId;
            // When several order values share an attribute name, only the first is kept.
            var orderValues = order.Values.GroupBy(v => v.Attribute.Name).ToDictionary(g => g.Key, g => g.First().Value);
            var values = new Dictionary<string, JToken>();
            // A non-null order value under the same attribute name is copied as parsed JSON.
            // Otherwise, User-type attributes receive the calling user, serialized with camelCase
            // property names.
            foreach (var attribute in await _context.AttTemplates.Where(a => a.ObjTemplateId == templateId).ToListAsync())
            {
                if (orderValues.TryGetValue(attribute.Name, out var value) && value != null)
                    values[attribute.Name] = JToken.Parse(value);
                else if (attribute.Type == AttributeType.User)
                    values[attribute.Name] = JToken.FromObject(userValue, JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() }));
            }
            // No Id or Number is set, because the package does not exist yet.
            return new PackageData { General = new PackageGeneralData { ProjectId = order.ProjectId }, Package = values };
        }

        /// <summary>
        /// An empty term returns nothing unless allowEmptyTerm is set, in which case every
        /// candidate is listed.
        /// </summary>
        public async Task<List<PackageShortData>> SearchPackageForOrderLink(int orderId, string term, bool allowEmptyTerm)
        {
            var order = await _context.Orders.FindAsync(orderId) ?? throw new NotFoundEntityException("Order is not found");
            if (string.IsNullOrWhiteSpace(term) && !allowEmptyTerm)
                return new List<PackageShortData>();
            // Candidates are packages of the order's project that are not removed and not already
            // linked to this order.
            var packages = _context.Packages.Where(p => p.ProjectId == order.ProjectId && !p.IsRemoved && !p.Orders.Any(l => l.OrderId == orderId));
            if (!string.IsNullOrWhiteSpace(term))
                packages = packages.Where(p => p.Name.Contains(term) || p.Number.ToString() == term);
            return await packages.OrderBy(p => p.Number)
                .Select(p => new PackageShortData { Id = p.Id, Number = p.Number, Name = p.Name, ProjectId = p.ProjectId }).ToListAsync();
        }

        /// <summary>
        /// This method and the next three feed filter lists. Each returns the distinct non-empty
        /// values of one column among the packages the user can see, sorted.
        /// </summary>
        public Task<List<string>> GetPackagingTechnologiesAsync(int? projectId, int? organizationId, string uid)
        {
            return DistinctAsync(projectId, organizationId, uid, p => p.PackagingTechnology);
        }

        public Task<List<string>> GetSupportedOsAsync(int? projectId, int? organizationId, string uid)
        {
            return DistinctAsync(projectId, organizationId, uid, p => p.SupportedOs);
        }

        public Task<List<string>> GetArchitecturesAsync(int? projectId, int? organizationId, string uid)
        {
            return DistinctAsync(projectId, organizationId, uid, p => p.Architecture);
        }

        public Task<List<string>> GetRebootValues(int? projectId, int? organizationId, string uid)
        {
            return DistinctAsync(projectId, organizationId, uid, p => p.Reboot);
        }

        /// <summary>
        /// Stored values are JSON, so they are parsed in memory after the query. A JSON object
        /// contributes its "name" property, matched case-insensitively, and a JSON string
        /// contributes itself. For example, {"Name":"Ann"} gives "Ann", "\"Bob\"" gives "Bob", and
        /// 5 is dropped.
        /// </summary>
        public async Task<List<string>> GetUserAttributeValuesAsync(int? projectId, int? organizationId, string uid, string attributeName)
        {
            var values = await (await FilterAsync(uid, projectId, organizationId)).SelectMany(p => p.Values)
                .Where(v => v.Attribute.Name == attributeName && v.Value != null).Select(v => v.Value).ToListAsync();
            return values.Select(JToken.Parse).Select(v => v is JObject user ? (string)user.GetValue("name", StringComparison.OrdinalIgnoreCase) : v.Type == JTokenType.String ? (string)v : null)
                .Where(v => !string.IsNullOrEmpty(v)).Distinct().OrderBy(v => v).ToList();
        }

        /// <summary>
        /// Returns null when the package has no operational repository. Otherwise the repository is
        /// described together with the package's path.
        /// </summary>
        public async Task<Repository> PackageRepository(int id)
        {
            var package = await _context.Packages.FindAsync(id) ?? throw new NotFoundEntityException("Package is not found");
            var repository = package.RepositoryId.HasValue ? await FindRepositoryAsync(package.RepositoryId.Value) : null;
            return repository == null ? null : RepositoryStorage.Describe(repository, package.Path);
        }

        /// <summary>
        /// Uses the delivery with the highest number and returns null when the package has none.
        /// Directories are added first so that empty folders still appear, then each file is
        /// attached to the node of its directory.
        /// </summary>
        public async Task<PackageDeliveryFoldersStructureDto> GetLastDelivery(int id)
        {
            var delivery = await _context.PackageDeliveries.Where(d => d.PackageId == id).OrderByDescending(d => d.Number).FirstOrDefaultAsync();
            if (delivery == null)
                return null;
            using var storage = RepositoryStorage.Open(await FindRepositoryAsync(delivery.RepositoryId));
            var root = new PackageDeliveryFoldersStructureDto { DeliveryId = delivery.Id, Name = delivery.Number.ToString() };
            foreach (var folder in storage.ListDirectories(delivery.Path))
                Node(root, folder);
            foreach (var file in storage.ListFiles(delivery.Path))
                Node(root, System.IO.Path.GetDirectoryName(file)).Files.Add(System.IO.Path.GetFileName(file));
            return root;
        }

        /// <summary>
        /// Deliveries are numbered per package and stored under the package path. For example,
        /// package path "PKG-6" and delivery 3 give "PKG-6/3". Files are copied before the row is
        /// saved, so a failed copy leaves no delivery row.
        /// </summary>
        public async Task<PackageDeliveryShortDto> CreateDelivery(int id, PackageDeliveryShortDto deliveryDto)
        {
            var package = await _context.Packages.FirstOrDefaultAsync(p => p.Id == id && !p.IsRemoved) ?? throw new NotFoundEntityException("Package is not found");
            var repository = await FirstRepositoryAsync(package.ProjectId, RepositoryType.Delivery)
                ?? throw new BusinesException("The project has no delivery repository");
            var number = (await _context.PackageDeliveries.Where(d => d.PackageId == id).MaxAsync(d => (int?)d.Number) ?? 0) + 1;
            var delivery = new PackageDelivery
            {
                PackageId = id, Number = number, Comment = deliveryDto?.Comment, RepositoryId = repository.Id,
                Path = $"{package.Path}/{number}", Created = DateTime.UtcNow
            };
            await CopyFilesAsync(package, delivery);
            _context.PackageDeliveries.Add(delivery);
            await _context.SaveChangesAsync();
            return new PackageDeliveryShortDto { Id = delivery.Id, Number = delivery.Number, Comment = delivery.Comment, Created = delivery.Created };
        }

        /// <summary>
        /// A null dto clears the comment. The package's current files are copied again into the
        /// same delivery path.
        /// </summary>
        public async Task<PackageDeliveryUpdateDto> UpdateDelivery(int id, int deliveryId, PackageDeliveryUpdateDto deliveryDto)
        {
            var delivery = await _context.PackageDeliveries.Include(d => d.Package).FirstOrDefaultAsync(d => d.Id == deliveryId && d.PackageId == id)
                ?? throw new NotFoundEntityException("Delivery is not found");
            delivery.Comment = deliveryDto?.Comment;
            delivery.Modified = DateTime.UtcNow;
            await CopyFilesAsync(delivery.Package, delivery);
            await _context.SaveChangesAsync();
            return new PackageDeliveryUpdateDto { Id = delivery.Id, Comment = delivery.Comment, Modified = delivery.Modified };
        }

        /// <summary>
        /// The target directory is always created, so a package without an operational repository
        /// still gets an empty delivery folder. Paths from ListFiles are treated as relative to the
        /// package folder.
        /// </summary>
        private async Task CopyFilesAsync(Package package, PackageDelivery delivery)
        {
            using var target = RepositoryStorage.Open(await FindRepositoryAsync(delivery.RepositoryId));
            target.CreateDirectory(delivery.Path);
            if (!package.RepositoryId.HasValue)
                return;
            // Folders not marked as delivered become prefixes ending in "/". For example, "bin"
            // excludes "bin/a.dll" but not "binary/a.dll".
            var excluded = await _context.PackageFolderAttributes.Where(f => f.PackageId == package.Id && !f.IsDelivered).Select(f => f.Name + "/").ToListAsync();
            using var source = RepositoryStorage.Open(await FindRepositoryAsync(package.RepositoryId.Value));
            foreach (var file in source.ListFiles(package.Path).Where(f => !excluded.Any(f.StartsWith)))
                target.WriteFile($"{delivery.Path}/{file}", source.ReadFile($"{package.Path}/{file}"));
        }

        /// <summary>
        /// Throws not-found instead of returning null, so callers can open the storage directly.
        /// </summary>
        private async Task<ProjectRepository> FindRepositoryAsync(int id)
        {
            return await _context.Set<ProjectRepository>().FindAsync(id) ?? throw new NotFoundEntityException("Repository is not found");
        }

        /// <summary>
        /// Sorting by Id after DisplayOrder makes the choice stable when display orders are equal.
        /// Returns null when the project has no repository of that type.
        /// </summary>
        private Task<ProjectRepository> FirstRepositoryAsync(int projectId, RepositoryType type)
        {
            return _context.Set<ProjectRepository>().Where(r => r.ProjectId == projectId && r.Type == type).OrderBy(r => r.DisplayOrder).ThenBy(r => r.Id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// The folders of the project's package folder template, each as a path from the package's folder.
        /// </summary>
        private async Task<List<string>> GetTemplateFoldersAsync(int projectId)
        {
            // Walks the tree depth first with each parent before its children. For example, folder
            // A containing B, followed by folder C, gives "A", "A/B", "C".
            IEnumerable<string> Paths(IEnumerable<PackageFolder> folders, string prefix) =>
                folders.SelectMany(f => new[] { prefix + f.Name }.Concat(Paths(f.Folders, prefix + f.Name + "/")));
            return Paths(await _projectService.GetFolders(projectId), "").ToList();
        }

        /// <summary>
        /// Walks the tree by path segments, creating any missing child, and returns the deepest
        /// node. An empty path returns the root itself.
        /// </summary>
        private static PackageDeliveryFoldersStructureDto Node(PackageDeliveryFoldersStructureDto root, string path)
        {
            var node = root;
            foreach (var name in path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = node.Folders.FirstOrDefault(f => f.Name == name);
                if (child == null)
                    node.Folders.Add(child = new PackageDeliveryFoldersStructureDto { Name = name });
                node = child;
            }
            return node;
        }

        /// <summary>
        /// Nulls and empty strings are dropped. Distinct and sorting run in the database.
        /// </summary>
        private async Task<List<string>> DistinctAsync(int? projectId, int? organizationId, string uid, Expression<Func<Package, string>> field)
        {
            return await (await FilterAsync(uid, projectId, organizationId)).Select(field).Where(v => v != null && v != "")
                .Distinct().OrderBy(v => v).ToListAsync();
        }

        /// <summary>
        /// The uid is resolved to a user id first. The project and company filters are combined
        /// with AND, and the query is returned unexecuted so callers can extend it.
        /// </summary>
        private async Task<IQueryable<Package>> FilterAsync(string uid, int? projectId, int? companyId)
        {
            var packages = await VisibleAsync(await _userService.GetUserIdAsync(uid));
            if (projectId.HasValue)
                packages = packages.Where(p => p.ProjectId == projectId);
            if (companyId.HasValue)
                packages = packages.Where(p => p.Project.CompanyId == companyId);
            return packages;
        }

        /// <summary>
        /// Only packages that are not removed and belong to a project visible to the user pass.
        /// </summary>
        private async Task<IQueryable<Package>> VisibleAsync(int userId)
        {
            var projects = await ProjectService.VisibleProjectsAsync(_context, p => p.Id == userId);
            return _context.Packages.Where(p => !p.IsRemoved && projects.Any(x => x.Id == p.ProjectId));
        }

        /// <summary>
        /// Also throws when the project does not exist, because it then cannot be among the visible
        /// projects.
        /// </summary>
        private async Task CheckProjectAccessAsync(int projectId, int userId)
        {
            if (!await (await ProjectService.VisibleProjectsAsync(_context, p => p.Id == userId)).AnyAsync(p => p.Id == projectId))
                throw new ForbidenException("Access denied");
        }

        /// <summary>
        /// Removed packages are reported as not found. Existence is checked before access.
        /// </summary>
        private async Task<Package> FindAsync(int id, int userId)
        {
            var package = await _context.Packages.FirstOrDefaultAsync(p => p.Id == id && !p.IsRemoved) ?? throw new NotFoundEntityException("Package is not found");
            await CheckProjectAccessAsync(package.ProjectId, userId);
            return package;
        }

        /// <summary>
        /// The entry is only added to the context; the caller's next save persists it. Subscribers
        /// receive the tracked entity before that save.
        /// </summary>
        private void AddHistory(int packageId, HistoryAction action, int userId, string name, string oldValue = null, string newValue = null)
        {
            _notificationService.NotifySubscribers(_context.History.Add(new HistoryEntry
            {
                Subject = ActionSubjectType.Package, EntityId = packageId, Action = action, InitiatorId = userId, CreationDate = DateTime.UtcNow,
                Name = name, OldValue = oldValue, NewValue = newValue
            }).Entity);
        }

        /// <summary>
        /// Sets the general fields sent; with a user, each change is recorded in the package's history.
        /// </summary>
        private void ApplyGeneral(Package package, PackageGeneralData general, int? userId = null)
        {
            // Fields not marked as changed keep their old value. For example, Reboot sent as "Yes"
            // over "No" with user 7 records Reboot No→Yes, while the same value sent again records
            // nothing.
            string Set(string name, string old, string value)
            {
                if (!general.IsChanged(name))
                    return old;
                if (userId.HasValue && old != value)
                    AddHistory(package.Id, HistoryAction.AttributeChanged, userId.Value, name, old, value);
                return value;
            }
            package.Name = Set(nameof(general.Name), package.Name, general.Name);
            package.PackagingTechnology = Set(nameof(general.PackagingTechnology), package.PackagingTechnology, general.PackagingTechnology);
            package.SupportedOs = Set(nameof(general.SupportedOs), package.SupportedOs, general.SupportedOs);
            package.Architecture = Set(nameof(general.Architecture), package.Architecture, general.Architecture);
            package.Reboot = Set(nameof(general.Reboot), package.Reboot, general.Reboot);
        }

        /// <summary>
        /// Sets the given values by attribute name; a new package also takes the defaults of the attributes not given.
        /// A required attribute must end with a value. The changes of a package that is not new are recorded in its history.
        /// </summary>
        private async Task SetValuesAsync(Package package, IDictionary<string, JToken> values, bool isNew, int userId)
        {
            var attributes = await _context.AttTemplates.Where(a => a.ObjTemplateId == package.TemplateId).ToListAsync();
            // Any key that is not an attribute of the package's template throws before any value
            // is touched.
            foreach (var name in values.Keys.Where(n => attributes.All(a => a.Name != n)))
                throw new BusinesException($"Attribute {name} is not found");
            foreach (var attribute in attributes)
            {
                // This is empty for a new package. For an existing one it needs the Values
                // collection loaded beforehand.
                var stored = package.Values.FirstOrDefault(v => v.AttributeId == attribute.Id);
                // The project's protected Name and Type (Technology) attributes are the general name and technology.
                var general = attribute.Name == "Name" ? package.Name : attribute.Name == "Type" ? package.PackagingTechnology : null;
                var given = values.TryGetValue(attribute.Name, out var token);
                string value;
                // A given null clears the value. Anything else is stored as JSON text, so the
                // string App is stored as "App" with its quotes.
                if (given)
                    value = token == null || token.Type == JTokenType.Null ? null : JsonConvert.SerializeObject(token);
                else if (isNew || general != null)
                {
                    // A new package takes the attribute default, or else the general field. An
                    // existing package resyncs only Name and Type from the general fields.
                    var initial = isNew ? attribute.DefaultValue ?? general : general;
                    value = initial == null ? null : JsonConvert.SerializeObject(initial);
                }
                else
                    value = stored?.Value;
                // Surrounding quotes are trimmed, so an empty JSON string "" counts as missing for
                // a required attribute.
                if (attribute.IsRequired && string.IsNullOrWhiteSpace(value?.Trim('"')))
                    throw new BusinesException($"Attribute {attribute.DisplayName ?? attribute.Name} is required");
                // A given Name or Type attribute overwrites the general field, so it takes
                // precedence over what ApplyGeneral set.
                if (given && attribute.Name == "Name")
                    package.Name = BusinessRuleService.ToText(value);
                else if (given && attribute.Name == "Type")
                    package.PackagingTechnology = BusinessRuleService.ToText(value);
                // Only values that were given and actually changed on an existing package are
                // recorded. Both sides are recorded as text.
                if (given && !isNew && value != stored?.Value)
                    AddHistory(package.Id, HistoryAction.AttributeChanged, userId, attribute.Name, BusinessRuleService.ToText(stored?.Value), BusinessRuleService.ToText(value));
                // Updates the existing row in place, or adds one, so each attribute keeps exactly
                // one value row.
                if (stored == null)
                    package.Values.Add(new PackageAttributeValue { AttributeId = attribute.Id, Value = value });
                else
                    stored.Value = value;
            }
        }

        /// <summary>
        /// With visibleOnly set, values of hidden attributes are left out. The general block always
        /// reflects the package row.
        /// </summary>
        private async Task<T> ToDataAsync<T>(Package package, T data, bool visibleOnly) where T : PackageData
        {
            var values = await _context.PackageAttributeValues.Where(v => v.PackageId == package.Id && !(visibleOnly && v.Attribute.IsHidden))
                .Select(v => new { v.Attribute.Name, v.Value }).ToListAsync();
            data.Id = package.Id;
            data.Number = package.Number;
            data.General = new PackageGeneralData
            {
                ProjectId = package.ProjectId, Name = package.Name, PackagingTechnology = package.PackagingTechnology,
                SupportedOs = package.SupportedOs, Architecture = package.Architecture, Reboot = package.Reboot
            };
            // A null stored value becomes a JSON null token. Other values are parsed back from
            // their stored JSON.
            data.Package = values.ToDictionary(v => v.Name, v => v.Value == null ? JValue.CreateNull() : JToken.Parse(v.Value));
            return data;
        }

        /// <summary>
        /// Carries only ids and flags, so the task does not depend on the request's context or
        /// services.
        /// </summary>
        private class PackageRemovalTask : IQueueTask
        {
            private readonly int _id;
            private readonly int _userId;
            private readonly bool _operational;
            private readonly bool _delivery;

            public PackageRemovalTask(int id, int userId, bool operational, bool delivery)
            {
                _id = id;
                _userId = userId;
                _operational = operational;
                _delivery = delivery;
            }

            /// <summary>
            /// Resolves its own context and notification service from the provider it is given,
            /// because the task runs outside the request.
            /// </summary>
            public void Execute(IServiceProvider serviceProvider, CancellationToken cancellationToken)
            {
                var context = serviceProvider.GetRequiredService<AppDbContext>();
                var package = context.Packages.Include(p => p.Deliveries).Include(p => p.Orders).First(p => p.Id == _id);
                package.RemovingStatus = RemovingStatus.Running;
                // Running is saved right away, so status polls see progress before the storage
                // work starts.
                context.SaveChanges();
                try
                {
                    // The operational folder is deleted only when requested and when the package
                    // has a repository.
                    if (_operational && package.RepositoryId.HasValue)
                    {
                        using var storage = RepositoryStorage.Open(context.Set<ProjectRepository>().Find(package.RepositoryId.Value));
                        storage.DeleteDirectory(package.Path);
                    }
                    if (_delivery)
                    {
                        // Deliveries are stored under the package path, so deleting that path in
                        // each distinct delivery repository removes all deliveries there.
                        foreach (var repositoryId in package.Deliveries.Select(d => d.RepositoryId).Distinct())
                        {
                            using var storage = RepositoryStorage.Open(context.Set<ProjectRepository>().Find(repositoryId));
                            storage.DeleteDirectory(package.Path);
                        }
                    }
                    // Removes the links to orders and marks the package removed. Delivery rows are
                    // kept.
                    context.PackageOrderLinks.RemoveRange(package.Orders);
                    package.IsRemoved = true;
                    package.RemovingStatus = RemovingStatus.Completed;
                    serviceProvider.GetRequiredService<INotificationService>().NotifySubscribers(context.History.Add(new HistoryEntry
                    {
                        Subject = ActionSubjectType.Package, EntityId = _id, Action = HistoryAction.Removed, InitiatorId = _userId, CreationDate = DateTime.UtcNow
                    }).Entity);
                }
                catch (Exception ex)
                {
                    package.RemovingStatus = RemovingStatus.Failed;
                    package.RemovingError = ex.Message;
                }
                // A single final save persists either the completed removal with its history
                // entry, or the Failed status with the exception message.
                context.SaveChanges();
            }
        }
    }
}
