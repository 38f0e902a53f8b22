/*
 * Covers user accounts: login and lookup, password reset and change, creation, update, block,
 * unblock and removal alone or in batches, email notification settings, project membership, and
 * saved table configurations. Actions on another account record the actor, mostly as an int id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IUserService
    {
        /// <summary>
        /// GetUserId and IsUserExist are synchronous, while GetUserIdAsync offers the same lookup
        /// as a task.
        /// </summary>
        int GetUserId(string login);
        Task<int> GetUserIdAsync(string login);
        bool IsUserExist(string login);
        Task<Person> Login(LoginData loginData);
        Task<Person> LoginInfo(string login);
        /// <summary>
        /// The reset takes a password hash rather than a plain password.
        /// </summary>
        Task ResetPassword(int id, string passwordHash);
        Task ForgotPassword(string email);
        Task<UserInfo> GetUserInfo(string login);
        Task<UserValue> GetUserValue(string login);
        Task<IEnumerable<RoleData>> GetRoles();
        /// <summary>
        /// createdById is optional and defaults to null.
        /// </summary>
        Task<UserData> CreateUser(UserData user, int? createdById = null);
        Task<UserData> UpdateUser(UserData user, int actorUserId);
        Task<IEnumerable<UserProjectDto>> GetUserProjectsAsync(int userId);
        Task UpdateUserEmailNotificationsSettingsAsync(int userId, UserEmailNotificationsSettingsDto settings);
        Task ChangePassword(int userId, ChangePasswordDto dto, int actorUserId);
        /// <summary>
        /// Removal names the actor by login, unlike block and unblock, which take an actor user id.
        /// </summary>
        Task RemoveUser(int userId, string actorLogin);
        Task BlockUser(int userId, int actorUserId);
        Task UnblockUser(int userId, int actorUserId);
        /// <summary>
        /// Returns a synchronous IQueryable that the caller can filter and page.
        /// </summary>
        IQueryable<UserListItem> GetUsers();
        Task<IEnumerable<UserListItem>> SearchUsers(string term);
        /// <summary>
        /// The batch calls take arrays of user ids and record no actor.
        /// </summary>
        Task BlockUsers(int[] ids);
        Task UnblockUsers(int[] ids);
        Task RemoveUsers(int[] ids);
        /// <summary>
        /// Finds a user by both full name and email.
        /// </summary>
        Task<ListItem> FindUser(string fullName, string email);
        /// <summary>
        /// Table configurations are always scoped to a userId, are typed by PersonTableConfigType,
        /// and search by term runs synchronously.
        /// </summary>
        Task<TableConfigDto> CreateTableConfigAsync(int userId, TableConfigDto dto, CancellationToken cancellationToken);
        IEnumerable<ListItem> SearchTableConfig(int userId, PersonTableConfigType type, string term);
        Task DeleteTableConfigAsync(int userId, int configId, CancellationToken cancellationToken);
        Task<TableConfigDto> GetTableConfigAsync(int userId, int configId, CancellationToken cancellationToken);
        Task<IEnumerable<ListItem>> GetTableConfigListAsync(int userId, PersonTableConfigType type, CancellationToken cancellationToken);
    }
}
