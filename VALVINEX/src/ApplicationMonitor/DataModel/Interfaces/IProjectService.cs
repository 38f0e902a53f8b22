/*
 * Administers projects and the objects they own: repositories, users, package folders,
 * automations, blocking state and the per-project order email template. Reads mix synchronous
 * IQueryable sources with asynchronous lists, so callers can compose queries over projects and
 * project users before they run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IProjectService
    {
        /// <summary>
        /// The company argument may be null; the list is filtered by userId.
        /// </summary>
        Task<IEnumerable<ListItem>> GetAvailableProjects(string userId, int? company);
        Task<RepositoryListItem> GetRepository(int id);
        Task<ProjectShortData> AddProject(ProjectShortData project, int userId);
        /// <summary>
        /// CopyProject creates a new project from the source id, using the given short data for the
        /// copy.
        /// </summary>
        Task<ProjectShortData> CopyProject(int id, ProjectShortData project);
        /// <summary>
        /// checkAccess defaults to false and userId to null, so a plain call reads the project
        /// without an access check.
        /// </summary>
        Task<ProjectData> GetProject(int id, bool? checkAccess = false, int? userId = null);
        Task<ProjectData> UpdateProject(ProjectData project);
        Task RemoveProjectAsync(int projectId, int userId);
        /// <summary>
        /// Returns a synchronous IQueryable, unlike most calls here, so filtering and paging are
        /// left to the caller.
        /// </summary>
        IQueryable<ProjectListItem> GetProjects();
        Task<IEnumerable<ListItem>> GetProjectsList();
        Task<IEnumerable<ProjectListItemShort>> SearchProject(string term, int? companyId, string login);
        /// <summary>
        /// IsExistsProject takes an id as well as a name, company and login when checking for an
        /// existing project.
        /// </summary>
        Task<bool> IsExistsProject(int id, int? companyId, string login, string projectName);
        Task<ListItem> FindProjectAsync(string name, string shortName);
        Task<ListItem> FindProjectByPackagePrefixAsync(string packagePrefix);
        IQueryable<UserListItem> GetProjectUsers(int projectId);
        Task<ProjectRepository> AddRepository(int projectId, ProjectRepository repository);
        Task ChangeDisplayOrder(DisplayOrderItem[] orders);
        Task<ProjectRepository> UpdateRepository(int id, ProjectRepository repository);
        /// <summary>
        /// Tries the repository settings given and reports the result as a string rather than by
        /// throwing or returning a bool.
        /// </summary>
        Task<string> TestConnectionToRepository(int id, ProjectRepository repository);
        /// <summary>
        /// Repositories are listed per project and filtered by RepositoryType.
        /// </summary>
        Task<IEnumerable<RepositoryListItem>> GetRepositories(int projectId, RepositoryType type);
        Task DeleteRepository(int id);
        /// <summary>
        /// Adding and removing users both record the acting user through actorUserId.
        /// </summary>
        Task AddUserAsync(int projectId, UserData user, int actorUserId);
        Task RemoveUserAsync(int projectId, int userIdToRemove, int actorUserId);
        Task<ListItem> FindUser(int projectId, int userId);
        Task<ListItem> FindAutomation(int projectId, string term);
        /// <summary>
        /// includeSystemUsers chooses whether system users appear next to regular members; the
        /// detailed variant returns a richer DTO.
        /// </summary>
        Task<IEnumerable<UserShortItemWithSystem>> GetProjectUsersShort(int projectId, string term, bool includeSystemUsers);
        Task<IEnumerable<UserShortListItemDto>> GetProjectUsersDetailedAsync(int projectId, string term, bool includeSystemUsers);
        /// <summary>
        /// Saves the whole folder collection for a project and returns the saved folders.
        /// </summary>
        Task<IEnumerable<PackageFolder>> SaveFolders(int projectId, IEnumerable<PackageFolder> folders);
        Task<IEnumerable<PackageFolder>> GetFolders(int projectId);
        /// <summary>
        /// The uploaded file is optional and defaults to null, both on creation and on update of an
        /// automation.
        /// </summary>
        Task<ProjectAutomation> AddAutomation(int projectId, ProjectAutomation automation, IFormFile file = null);
        Task<IEnumerable<AutomationListItem>> GetAutomations(int projectId);
        Task<ProjectAutomation> UpdateAutomation(int id, ProjectAutomation automation, IFormFile file = null);
        Task DeleteAutomation(int id);
        Task ChangeAutomationStatus(int id);
        /// <summary>
        /// projectId may be null here, and a repository is matched by name, address, path and store
        /// type.
        /// </summary>
        Task<ListItem> FindRepo(int? projectId, string name, string address, string path, RepositoryStoreType type);
        /// <summary>
        /// The block flag selects between blocking and unblocking, so one call covers both
        /// directions.
        /// </summary>
        Task BlockProject(int id, bool block, int actorUserId);
        Task<EmailTemplate> GetOrderTemplateAsync(int projectId);
        Task SaveOrderTemplateAsync(int projectId, EmailTemplate template);
        /// <summary>
        /// Resetting returns the order email template now in effect for the project.
        /// </summary>
        Task<EmailTemplate> ResetOrderTemplateAsync(int projectId);
    }
}
