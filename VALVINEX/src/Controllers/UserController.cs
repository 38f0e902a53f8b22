/*
 * Serves the user-account HTTP API and hands nearly every operation to the injected user service.
 * Login and renew build a signed JWT whose role claims are the caller's permission ids and whose
 * "id" claim is the login name. Every authenticated action reads that "id" claim back and, when
 * the service needs a numeric id, resolves it through GetUserIdAsync first. Authorize role lists
 * and IsInRole checks therefore match against the permission strings put in the token. Endpoints
 * that act on one user record let callers touch only their own record unless they hold Supervisor
 * or Administrator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Permissions;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Microsoft.AspNetCore.WebUtilities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Microsoft.Extensions.Logging;
using VALVINEX.Utils;
using Microsoft.AspNetCore.Http;
using System.Threading;

namespace VALVINEX.Controllers
{
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    [ApiController]
    [Route("api/[controller]")]
    [ApiExplorerSettings(IgnoreApi = false)]
    public class UserController : ODataController
    {
        private readonly IUserService _userService;
        /// <summary>
        /// Read each time a token is issued rather than copied into fields, so the Authentication
        /// settings are looked up per token.
        /// </summary>
        private readonly IConfiguration Configuration;

        public UserController(
            IUserService userService,
            IConfiguration configuration)
        {
            _userService = userService;
            Configuration = configuration;
        }

        #region Http requests

        [HttpPost, Route("login")]
        public async Task<LoginResult> Login(LoginData loginData)
        {
            Person person = await _userService.Login(loginData);

            return new LoginResult
            {
                Name = person.FullName,
                Email = person.Email,
                Phone = person.Phone,
                Token = GetToken(person)
            };
        }

        /// <summary>
        /// Builds the signed token string used by both Login and Renew, so both produce identical
        /// claim sets and lifetimes for the same person.
        /// </summary>
        private string GetToken(Person person)
        {
            var tokenHandler = new JwtSecurityTokenHandler();
            var key = Encoding.ASCII.GetBytes(Configuration["Authentication:Secret"]);
            // Flattens every role's permissions into their ids, and Distinct makes a permission
            // shared by several roles yield one claim; roles with permissions {1,2} and {2,3} give
            // role claims "1", "2", "3".
            var userRoles = person.PersonRoles.SelectMany(pr => pr.Role.Permissions).Select(p => p.Permission.Id).Distinct().Select(p => new Claim(ClaimTypes.Role, p.ToString()));
            // The login name becomes the "id" claim, the value all other actions read with
            // FindFirstValue("id").
            var userClaims = userRoles.Append(new Claim("id", person.Logon.Login)).ToArray();

            // Uses role names on the loaded PersonRoles entities, not the permission claims built
            // above.
            var isSupervisorOrEngineer = person.PersonRoles.Any(r => r.Role.RoleName == "Supervisor" || r.Role.RoleName == "Engineer");
            var expireMinutes = Convert.ToDouble(Configuration["Authentication:ExpireMinutes"]);
            if (isSupervisorOrEngineer)
            {
                // Supervisors and Engineers get their own lifetime, parsed as a whole number of
                // minutes; "600" gives 600, while a missing or non-integer value such as "7.5"
                // falls back to 480.
                expireMinutes = int.TryParse(Configuration["Authentication:ExpireMinutesForSupervisorAndEngineer"], out var expireMinutesForSupervisorAndEngineer) ? expireMinutesForSupervisorAndEngineer : 480;
            }

            // Expiry counts from the current UTC time; the signing key is the ASCII bytes of the
            // configured secret used with HMAC-SHA256, and issuer and audience come from
            // configuration.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(userClaims),
                Expires = DateTime.UtcNow.AddMinutes(expireMinutes),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature),
                Issuer = Configuration["Authentication:Issuer"],
                Audience = Configuration["Authentication:Audience"],
            };
            var token = tokenHandler.CreateToken(tokenDescriptor);
            // Serializes the token into its compact string form for the response.
            return tokenHandler.WriteToken(token);
        }

        /// <summary>
        /// Reloads the person by the login name in the current token, so the new token carries the
        /// current permissions and a restarted lifetime.
        /// </summary>
        [HttpGet, Route("renew")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<LoginResult> Renew()
        {
            string username = HttpContext.User.FindFirstValue("id");
            var person = await _userService.LoginInfo(username);
            return new LoginResult
            {
                Name = person.FullName,
                Email = person.Email,
                Phone = person.Phone,
                Token = GetToken(person)
            };
        }

        /// <summary>
        /// Takes an already hashed password as a raw JSON string body and applies it to the user in
        /// the route.
        /// </summary>
        [HttpPut]
        [Route("{id}/resetPassword")]
        [Authorize(Roles = "ResetPassword")]
        public async Task ResetPassword(int id, [FromBody] string passwordHash)
        {
            await _userService.ResetPassword(id, passwordHash);
        }
        
        /// <summary>
        /// Carries no Authorize attribute, so it is reachable without a token.
        /// </summary>
        [HttpPost, Route("forgotPassword")]
        public async Task ForgotPassword([FromBody] string email)
        {
            await _userService.ForgotPassword(email);
        }

        [HttpGet, Route("info")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<UserInfo> Info()
        {
            string username = HttpContext.User.FindFirstValue("id");
            var userInfo = await _userService.GetUserInfo(username);
            // Permissions come from the caller's token claims, so they reflect what was granted
            // when the token was issued, not the current database state.
            userInfo.Permissions = HttpContext.User.Claims.Where(c => c.Type == ClaimTypes.Role).Select(c => c.Value).ToArray();
            return userInfo;
        }

        [HttpGet, Route("value")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<UserValue> GetUserValue()
        {
            string username = HttpContext.User.FindFirstValue("id");
            return await _userService.GetUserValue(username);
        }

        [HttpGet, Route("roles")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<RoleData>> GetRoles()
        {
            return await _userService.GetRoles();
        }

        [HttpPost]
        [Authorize(Roles = "Administrator")]
        public async Task<UserData> CreateUser([FromBody] UserData user)
        {
            // The acting administrator's numeric id is passed along with the new user.
            string userName = HttpContext.User.FindFirstValue("id");
            int userId = await _userService.GetUserIdAsync(userName);

            return await _userService.CreateUser(user, userId);
        }

        [HttpPut]
        [Route("{id}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<UserData> UpdateUser(int id, [FromBody] UserData user)
        {
            string userName = HttpContext.User.FindFirstValue("id");
            var currentUser = await _userService.GetUserInfo(userName);
            // Lets Supervisor or Administrator holders edit anyone; everyone else gets
            // ForbidenException unless the route id is their own.
            if (!HttpContext.User.IsInRole("Supervisor") && !HttpContext.User.IsInRole("Administrator") && currentUser.Id != id)
            {
                throw new ForbidenException("Access denied");
            }

            // The route id overwrites any id in the body, so the record updated is always the one
            // in the URL.
            user.Id = id;
            int userId = await _userService.GetUserIdAsync(userName);
            return await _userService.UpdateUser(user, userId);
        }

        [HttpGet]
        [Route("{userId}/projects")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<UserProjectDto>> GetUserProjects(int userId)
        {
            string userName = HttpContext.User.FindFirstValue("id");
            int currentUserId = await _userService.GetUserIdAsync(userName);
            // Same ownership rule, compared against the numeric id resolved from the login name.
            if (!HttpContext.User.IsInRole("Supervisor") && !HttpContext.User.IsInRole("Administrator") && currentUserId != userId)
            {
                throw new ForbidenException("Access denied");
            }

            return await _userService.GetUserProjectsAsync(userId);
        }

        [HttpPut]
        [Route("{id}/emailnotificationssettings")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task UpadteEmailNotificationsSettings(int id, [FromBody] UserEmailNotificationsSettingsDto settings)
        {
            string userName = HttpContext.User.FindFirstValue("id");
            UserInfo currentUser = await _userService.GetUserInfo(userName);
            // Same ownership rule as for updating a user, using the id from the caller's user
            // info.
            if (!HttpContext.User.IsInRole("Supervisor") && !HttpContext.User.IsInRole("Administrator") && currentUser.Id != id)
            {
                throw new ForbidenException("Access denied");
            }

            await _userService.UpdateUserEmailNotificationsSettingsAsync(id, settings);
        }

        [HttpPut]
        [Route("{id}/password")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task ChangePassword(int id, [FromBody] ChangePasswordDto newPasswordHash)
        {
            // Passes the target id, the new password DTO and the caller's numeric id to the
            // service.
            string userName = HttpContext.User.FindFirstValue("id");
            int userId = await _userService.GetUserIdAsync(userName);

            await _userService.ChangePassword(id, newPasswordHash, userId);
        }

        [Route("{id}")]
        [HttpDelete, Authorize(Roles = "Administrator")]
        public async Task RemoveUser(int id)
        {
            // Unlike blocking, this passes the caller's login name string rather than a resolved
            // numeric id.
            string clientId = HttpContext.User.FindFirstValue("id");
            await _userService.RemoveUser(id, clientId);
        }

        [HttpPut, Route("block/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task BlockUser(int id)
        {
            // Resolves the acting administrator's numeric id before blocking the target.
            string clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            await _userService.BlockUser(id, userId);
        }

        [HttpPut, Route("unblock/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task UnblockUser(int id)
        {
            // Resolves the acting administrator's numeric id before unblocking the target.
            string clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            await _userService.UnblockUser(id, userId);
        }

        [HttpGet, Route("users")]
        [Authorize(Roles = "Administrator")]
        public PageResult<UserListItem> GetUsers(ODataQueryOptions<UserListItem> options)
        {
            // These must be switched on before ApplyTo, otherwise client $count, $orderby and
            // $filter options are not accepted.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            // Applies the client's query options to the service's queryable of users.
            var result = options.ApplyTo(_userService.GetUsers()) as IQueryable<UserListItem>;

            // The next-page link is built for a page size of 5, and TotalCount is filled by
            // ApplyTo when the client asked for $count.
            return new PageResult<UserListItem>(result, Request.GetNextPageLink(5), Request.ODataFeature().TotalCount);
        }

        [HttpGet, Route("search")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<UserListItem>> SearchUsers(string term)
        {
            // The search term is passed to the service unchanged.
            return await _userService.SearchUsers(term);
        }

        [HttpPost, Route("users/block")]
        [Authorize(Roles = "Administrator")]
        public async Task BlockUsers([FromBody]int[] usersId)
        {
            // Bulk actions pass only the id array; no acting user id reaches the service.
            await _userService.BlockUsers(usersId);
        }

        [HttpPost, Route("users/unblock")]
        [Authorize(Roles = "Administrator")]
        public async Task UnblockUsers([FromBody]int[] usersId)
        {
            await _userService.UnblockUsers(usersId);
        }

        [HttpPost, Route("users/remove")]
        [Authorize(Roles = "Administrator")]
        public async Task RemoveUsers([FromBody]int[] usersId)
        {
            await _userService.RemoveUsers(usersId);
        }

        [HttpGet, Route("find")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ListItem> FindUser([FromQuery] string fullName, [FromQuery] string email)
        {
            // Both name and email come from the query string and go to the service as given.
            return await _userService.FindUser(fullName, email);
        }

        [HttpPost, Route("tableconfig")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<TableConfigDto> CreateTableConfig([FromBody]TableConfigDto tableConfigDto, CancellationToken token)
        {
            // Table configurations are always scoped to the caller's numeric id, so each user
            // works only with their own set.
            string clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            return await _userService.CreateTableConfigAsync(userId, tableConfigDto, token);
        }

        [HttpGet, Route("tableconfig/search")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<ListItem>> SearchTableConfig([FromQuery]PersonTableConfigType configType, [FromQuery] string term)
        {
            string clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            // The service call is synchronous here and its result is returned directly.
            return _userService.SearchTableConfig(userId, configType, term);
        }

        [HttpDelete, Route("tableconfig/{configId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task DeleteTableConfig(int configId, CancellationToken token)
        {
            var clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            // The caller's id goes with the config id, so deletion is scoped to that user.
            await _userService.DeleteTableConfigAsync(userId, configId, token);
        }

        [HttpGet, Route("tableconfig/{configId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<TableConfigDto> GetTableConfig(int configId, CancellationToken token)
        {
            var clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            // Reads one configuration by id within the caller's scope, honouring request
            // cancellation.
            return await _userService.GetTableConfigAsync(userId, configId, token);
        }

        [HttpGet, Route("tableconfiglist")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<ListItem>> GetTableConfigList([FromQuery]PersonTableConfigType configType, CancellationToken token)
        {
            string clientId = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(clientId);
            // Lists the caller's configurations of the requested type.
            return await _userService.GetTableConfigListAsync(userId, configType, token);
        }

        #endregion
    }
}
