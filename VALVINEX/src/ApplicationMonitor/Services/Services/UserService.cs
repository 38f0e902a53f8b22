/*
 * Manages user accounts, where a Person has an optional Logon holding the login and stored
 * password, plus its roles. Lookups by login go through Logon. FindPersonAsync only finds people
 * who still have a Logon, and RemovePersonsAsync deletes the Logon while marking the person
 * removed, so removed users drop out of most operations. Rights are checked against the caller's
 * "id" claim or an Administrator permission on one of the actor's roles. User mail goes through
 * SendUserMailAsync after the save; its errors are logged and never fail the operation.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class UserService : IUserService
    {
        /// <summary>
        /// Lifetime of the reset-password token, so a link stays valid for one hour after it is
        /// sent.
        /// </summary>
        private const int ResetPasswordExpireMinutes = 60;

        private readonly AppDbContext _context;
        private readonly EmailSender _emailSender;
        private readonly IEmailTemplatesService _emailTemplatesService;
        private readonly ISystemSettingsService _systemSettingsService;
        private readonly IConfiguration _configuration;
        private readonly ILogger<UserService> _logger;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public UserService(AppDbContext context, EmailSender emailSender, IEmailTemplatesService emailTemplatesService,
            ISystemSettingsService systemSettingsService, IConfiguration configuration, ILogger<UserService> logger,
            IHttpContextAccessor httpContextAccessor)
        {
            _context = context;
            _emailSender = emailSender;
            _emailTemplatesService = emailTemplatesService;
            _systemSettingsService = systemSettingsService;
            _configuration = configuration;
            _logger = logger;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Eager-loads the logon and the whole role-to-permission chain so callers can read the
        /// login and permissions without further queries.
        /// </summary>
        private IQueryable<Person> PersonsWithRoles => _context.Persons
            .Include(p => p.Logon)
            .Include(p => p.PersonRoles).ThenInclude(pr => pr.Role).ThenInclude(r => r.Permissions).ThenInclude(rp => rp.Permission);

        public int GetUserId(string login)
        {
            // Blocks on the async lookup; through .Result, a not-found error arrives wrapped in an
            // AggregateException.
            return GetUserIdAsync(login).Result;
        }

        public async Task<int> GetUserIdAsync(string login)
        {
            var logon = await _context.Logons.FirstOrDefaultAsync(l => l.Login == login);
            // Removed users have no Logon, so their former login is reported as not found.
            return logon?.PersonId ?? throw new NotFoundEntityException("User is not found");
        }

        public bool IsUserExist(string login)
        {
            // Only logins are checked; CreateUser and UpdateUser add their own check on the
            // e-mails of persons that are not removed.
            return _context.Logons.Any(l => l.Login == login);
        }

        public async Task<Person> Login(LoginData loginData)
        {
            var person = await PersonsWithRoles.FirstOrDefaultAsync(p => p.Logon.Login == loginData.Login);
            // The stored and given values are compared ignoring letter case. An unknown login and
            // a wrong password give the same message, so the reply does not reveal which was
            // wrong.
            if (person == null || !string.Equals(person.Logon.Password, loginData.Password, StringComparison.OrdinalIgnoreCase))
                throw new BusinesException("Wrong user name or password");
            // The blocked state is reported only after the credentials have matched.
            if (person.IsBlocked)
                throw new BusinesException("User is blocked");
            return person;
        }

        public async Task<Person> LoginInfo(string login)
        {
            var person = await PersonsWithRoles.FirstOrDefaultAsync(p => p.Logon.Login == login);
            // For an already signed-in login, a missing or blocked user gives ForbidenException
            // rather than a business error.
            if (person == null || person.IsBlocked)
                throw new ForbidenException("User is not found or blocked");
            return person;
        }

        public async Task<UserInfo> GetUserInfo(string login)
        {
            var person = await _context.Persons.Include(p => p.PersonRoles).FirstOrDefaultAsync(p => p.Logon.Login == login)
                ?? throw new NotFoundEntityException("User is not found");
            return new UserInfo
            {
                Id = person.Id, FullName = person.FullName, Email = person.Email, Phone = person.Phone,
                RoleId = person.PersonRoles.Select(pr => pr.RoleId).FirstOrDefault(),
                EmailNotificationsSettings = new UserEmailNotificationsSettingsDto
                {
                    OrderNotificationsEnabled = person.OrderEmailNotificationsEnabled,
                    PackageNotificationsEnabled = person.PackageEmailNotificationsEnabled
                }
            };
        }

        public async Task<IEnumerable<RoleData>> GetRoles()
        {
            return await _context.Roles.Select(r => new RoleData { Id = r.Id, Name = r.RoleName }).ToListAsync();
        }

        public async Task<UserData> CreateUser(UserData user, int? createdById = null)
        {
            // The e-mail must be free both as a login and as the e-mail of a person who is not
            // removed, so removed users' addresses can be reused.
            if (IsUserExist(user.Email) || await _context.Persons.AnyAsync(p => p.Email == user.Email && !p.IsRemoved))
                throw new BusinesException("User already exists");
            if (!await _context.Roles.AnyAsync(r => r.Id == user.RoleId))
                throw new BusinesException("Role is not found");

            var person = new Person
            {
                FullName = user.FullName,
                Email = user.Email,
                Phone = user.Phone,
                Logon = new Logon { Login = user.Email, Password = user.Password }
            };
            person.PersonRoles.Add(new PersonRole { RoleId = user.RoleId });
            _context.Persons.Add(person);
            // Saving first gives the person its Id; a failed welcome mail is only logged.
            await _context.SaveChangesAsync();
            await SendUserMailAsync(person, "User created", _emailTemplatesService.GetUserCreatedEmailTemplateAsync());

            user.Id = person.Id;
            // The caller's object is modified and returned, with the password cleared.
            user.Password = null;
            return user;
        }

        public async Task ResetPassword(int id, string passwordHash)
        {
            var person = await FindPersonAsync(id);
            // Only the user whose login equals the token's "id" claim may set this password, which
            // is what the reset token carries. With no HttpContext the value is null and access is
            // denied.
            if (person.Logon.Login != _httpContextAccessor.HttpContext?.User.FindFirstValue("id"))
                throw new ForbidenException("Access denied");
            person.Logon.Password = passwordHash;
            await _context.SaveChangesAsync();
        }

        public async Task ForgotPassword(string email)
        {
            // Matches either the e-mail or the login; Logon != null excludes removed users.
            var person = await PersonsWithRoles.FirstOrDefaultAsync(p => p.Logon != null && (p.Email == email || p.Logon.Login == email))
                ?? throw new NotFoundEntityException("User is not found");
            await SendChangePasswordMailAsync(person);
        }

        public async Task<UserValue> GetUserValue(string login)
        {
            var person = await _context.Persons.FirstOrDefaultAsync(p => p.Logon.Login == login)
                ?? throw new NotFoundEntityException("User is not found");
            return new UserValue { Id = person.Id, Name = person.FullName, Email = person.Email };
        }

        public async Task<UserData> UpdateUser(UserData user, int actorUserId)
        {
            var person = await FindPersonAsync(user.Id);
            var changes = new List<string[]>();
            // A null field means "keep". Each change is recorded as label, old value and new value
            // for the change-details mail.
            if (user.FullName != null && user.FullName != person.FullName)
            {
                changes.Add(new[] { "Full name", person.FullName, user.FullName });
                person.FullName = user.FullName;
            }
            if (user.Phone != null && user.Phone != person.Phone)
            {
                changes.Add(new[] { "Phone", person.Phone, user.Phone });
                person.Phone = user.Phone;
            }
            if (user.Email != null && user.Email != person.Email)
            {
                // This is the same uniqueness rule as CreateUser. The login follows the e-mail, so
                // the user signs in with the new address.
                if (IsUserExist(user.Email) || await _context.Persons.AnyAsync(p => p.Email == user.Email && !p.IsRemoved))
                    throw new BusinesException("User already exists");
                changes.Add(new[] { "E-mail", person.Email, user.Email });
                person.Email = user.Email;
                person.Logon.Login = user.Email;
            }
            var personRole = person.PersonRoles.FirstOrDefault();
            // RoleId 0 means "keep". Changing a role, even one's own, needs an administrator
            // actor.
            if (user.RoleId != 0 && user.RoleId != personRole?.RoleId)
            {
                if (!await IsAdministratorAsync(actorUserId))
                    throw new ForbidenException("Access denied");
                var role = await _context.Roles.FindAsync(user.RoleId) ?? throw new BusinesException("Role is not found");
                // The old role name comes from the role that PersonsWithRoles loaded, and is null
                // if the person had none.
                changes.Add(new[] { "Role", personRole?.Role.RoleName, role.RoleName });
                // Clearing before adding keeps exactly one role.
                person.PersonRoles.Clear();
                person.PersonRoles.Add(new PersonRole { RoleId = role.Id });
            }
            await _context.SaveChangesAsync();

            // The change mail is sent only when at least one field actually changed.
            if (changes.Count > 0)
                await SendUserMailAsync(person, "User changed", _emailTemplatesService.GetUserChangedEmailTemplateAsync(), changes: changes);
            return new UserData { Id = person.Id, Email = person.Email, FullName = person.FullName, Phone = person.Phone, RoleId = person.PersonRoles.Select(pr => pr.RoleId).FirstOrDefault() };
        }

        public async Task<IEnumerable<UserProjectDto>> GetUserProjectsAsync(int userId)
        {
            // Projects where the user is a member, sorted by name, each with its company name.
            return await _context.ProjectMembers.Where(m => m.PersonId == userId).Select(m => m.Project).OrderBy(p => p.Name)
                .Select(p => new UserProjectDto { Id = p.Id, Name = p.Name, ShortName = p.ShortName, Company = p.Company.Name }).ToListAsync();
        }

        public async Task UpdateUserEmailNotificationsSettingsAsync(int userId, UserEmailNotificationsSettingsDto settings)
        {
            var person = await FindPersonAsync(userId);
            person.OrderEmailNotificationsEnabled = settings.OrderNotificationsEnabled;
            person.PackageEmailNotificationsEnabled = settings.PackageNotificationsEnabled;
            await _context.SaveChangesAsync();
        }

        public async Task ChangePassword(int userId, ChangePasswordDto dto, int actorUserId)
        {
            var person = await FindPersonAsync(userId);
            // Users changing their own password must give the old one, compared ignoring case.
            // Changing someone else's needs an administrator and no old password.
            if (userId == actorUserId)
            {
                if (!string.Equals(person.Logon.Password, dto.OldPassword, StringComparison.OrdinalIgnoreCase))
                    throw new BusinesException("Wrong password");
            }
            else if (!await IsAdministratorAsync(actorUserId))
            {
                throw new ForbidenException("Access denied");
            }
            person.Logon.Password = dto.NewPassword;
            await _context.SaveChangesAsync();
            // After the change, the user gets a mail with a fresh reset link.
            await SendChangePasswordMailAsync(person);
        }

        public async Task RemoveUser(int userId, string actorLogin)
        {
            // The actor is resolved from the login, and self-removal is refused before anything
            // changes.
            if (await GetUserIdAsync(actorLogin) == userId)
                throw new BusinesException("You cannot remove yourself");
            // A count of 0 also covers users that were already removed, since they no longer have
            // a Logon.
            if (await RemovePersonsAsync(new[] { userId }) == 0)
                throw new NotFoundEntityException("User is not found");
        }

        public async Task BlockUser(int userId, int actorUserId)
        {
            // Self-blocking is refused; UnblockUser needs no such check.
            if (userId == actorUserId)
                throw new BusinesException("You cannot block yourself");
            // SetBlockedAsync skips removed users, so they count as not found.
            if (await SetBlockedAsync(new[] { userId }, true) == 0)
                throw new NotFoundEntityException("User is not found");
        }

        public async Task UnblockUser(int userId, int actorUserId)
        {
            if (await SetBlockedAsync(new[] { userId }, false) == 0)
                throw new NotFoundEntityException("User is not found");
        }

        public IQueryable<UserListItem> GetUsers()
        {
            // Returned as a query so callers can add filtering, sorting and paging that run in the
            // database.
            return _context.Persons.Where(p => !p.IsRemoved).Select(p => new UserListItem
            {
                Id = p.Id,
                FullName = p.FullName,
                Email = p.Email,
                Phone = p.Phone,
                Role = p.PersonRoles.Select(pr => pr.Role.RoleName).FirstOrDefault(),
                IsBlocked = p.IsBlocked
            });
        }

        public async Task<IEnumerable<UserListItem>> SearchUsers(string term)
        {
            // A null term becomes empty, which every name contains, so all users are listed.
            term = (term ?? "").ToLower();
            return await GetUsers().Where(u => u.FullName.ToLower().Contains(term) || u.Email.ToLower().Contains(term)).OrderBy(u => u.FullName).ToListAsync();
        }

        /// <summary>
        /// The bulk variants neither refuse the actor's own id nor report unknown ids.
        /// </summary>
        public Task BlockUsers(int[] ids) => SetBlockedAsync(ids, true);

        public Task UnblockUsers(int[] ids) => SetBlockedAsync(ids, false);

        public Task RemoveUsers(int[] ids) => RemovePersonsAsync(ids);

        public async Task<ListItem> FindUser(string fullName, string email)
        {
            // Either field matching is enough; with several matches, the row the database returns
            // first wins.
            var person = await _context.Persons.FirstOrDefaultAsync(p => !p.IsRemoved && (p.FullName == fullName || p.Email == email));
            return person == null ? null : new ListItem(person.Id, person.FullName);
        }

        public async Task<TableConfigDto> CreateTableConfigAsync(int userId, TableConfigDto dto, CancellationToken cancellationToken)
        {
            // Names are not checked for uniqueness.
            var config = new PersonTableConfig { PersonId = userId, Name = dto.Name, Type = dto.Type, Config = dto.Config };
            _context.PersonTableConfigs.Add(config);
            await _context.SaveChangesAsync(cancellationToken);
            // The database-assigned id is written back into the caller's DTO.
            dto.Id = config.Id;
            return dto;
        }

        public IEnumerable<ListItem> SearchTableConfig(int userId, PersonTableConfigType type, string term)
        {
            term = (term ?? "").ToLower();
            // The filter is added to the query and runs in the database when ToList executes; a
            // null term lists every configuration of that type.
            return TableConfigList(userId, type).Where(c => c.Name.ToLower().Contains(term)).ToList();
        }

        public async Task DeleteTableConfigAsync(int userId, int configId, CancellationToken cancellationToken)
        {
            // The lookup is scoped to userId, so another user's configuration id gives not found
            // instead of being deleted.
            _context.PersonTableConfigs.Remove(await FindTableConfigAsync(userId, configId, cancellationToken));
            await _context.SaveChangesAsync(cancellationToken);
        }

        public async Task<TableConfigDto> GetTableConfigAsync(int userId, int configId, CancellationToken cancellationToken)
        {
            var config = await FindTableConfigAsync(userId, configId, cancellationToken);
            return new TableConfigDto { Id = config.Id, Name = config.Name, Type = config.Type, Config = config.Config };
        }

        public async Task<IEnumerable<ListItem>> GetTableConfigListAsync(int userId, PersonTableConfigType type, CancellationToken cancellationToken)
        {
            return await TableConfigList(userId, type).ToListAsync(cancellationToken);
        }

        private async Task<Person> FindPersonAsync(int id)
        {
            // Logon != null leaves out removed users.
            return await PersonsWithRoles.FirstOrDefaultAsync(p => p.Id == id && p.Logon != null)
                ?? throw new NotFoundEntityException("User is not found");
        }

        private Task<bool> IsAdministratorAsync(int personId)
        {
            // True if any role of the person grants the permission with id "Administrator".
            return _context.PersonRoles.AnyAsync(pr => pr.PersonId == personId && pr.Role.Permissions.Any(rp => rp.PermissionId == "Administrator"));
        }

        private async Task<int> SetBlockedAsync(int[] ids, bool isBlocked)
        {
            // Returns the number of people found, including those already in the requested state.
            var persons = await _context.Persons.Where(p => ids.Contains(p.Id) && !p.IsRemoved).ToListAsync();
            persons.ForEach(p => p.IsBlocked = isBlocked);
            await _context.SaveChangesAsync();
            return persons.Count;
        }

        private async Task<int> RemovePersonsAsync(int[] ids)
        {
            // Logon != null skips people already removed. Removal is soft: the Person row stays
            // while its roles and logon are deleted.
            var persons = await PersonsWithRoles.Where(p => ids.Contains(p.Id) && p.Logon != null).ToListAsync();
            foreach (var person in persons)
            {
                person.IsRemoved = true;
                person.PersonRoles.Clear();
                _context.Logons.Remove(person.Logon);
            }
            await _context.SaveChangesAsync();

            // Mails go out only after the save succeeded, one per removed user.
            foreach (var person in persons)
                await SendUserMailAsync(person, "User removed", _emailTemplatesService.GetUserRemovedEmailTemplateAsync());
            return persons.Count;
        }

        private IQueryable<ListItem> TableConfigList(int userId, PersonTableConfigType type)
        {
            return _context.PersonTableConfigs.Where(c => c.PersonId == userId && c.Type == type).OrderBy(c => c.Name).Select(c => new ListItem { Id = c.Id, Name = c.Name });
        }

        private async Task<PersonTableConfig> FindTableConfigAsync(int userId, int configId, CancellationToken cancellationToken)
        {
            return await _context.PersonTableConfigs.FirstOrDefaultAsync(c => c.Id == configId && c.PersonId == userId, cancellationToken)
                ?? throw new NotFoundEntityException("Table configuration is not found");
        }

        private async Task SendChangePasswordMailAsync(Person person)
        {
            // For example, a base of "x/" and person 7 give "x/resetPassword?id=7&token=" followed
            // by the JWT.
            var link = $"{_systemSettingsService.GetServerBaseUrl()?.TrimEnd('/')}/resetPassword?id={person.Id}&token={CreateResetPasswordToken(person.Logon.Login)}";
            await SendUserMailAsync(person, "Change password", _emailTemplatesService.GetChangePasswordEmailTemplateAsync(), link);
        }

        /// <summary>
        /// A token for the resetPassword action only: signed like the sign-in token, with the single role ResetPassword.
        /// </summary>
        private string CreateResetPasswordToken(string login)
        {
            var tokenHandler = new JwtSecurityTokenHandler();
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Role, "ResetPassword"), new Claim("id", login) }),
                Expires = DateTime.UtcNow.AddMinutes(ResetPasswordExpireMinutes),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(_configuration["Authentication:Secret"])), SecurityAlgorithms.HmacSha256Signature),
                Issuer = _configuration["Authentication:Issuer"],
                Audience = _configuration["Authentication:Audience"]
            };
            return tokenHandler.WriteToken(tokenHandler.CreateToken(tokenDescriptor));
        }

        /// <summary>
        /// The template task is awaited inside the try, so a template load failure is logged like a
        /// send failure.
        /// </summary>
        private async Task SendUserMailAsync(Person person, string subject, Task<string> template, string link = null, List<string[]> changes = null)
        {
            try
            {
                var details = "";
                if (changes != null)
                {
                    var item = await _emailTemplatesService.GetUserChangeDetailsItemEmailTemplateAsync();
                    // Each change renders one item; labels are inserted as they are and values are
                    // HTML-encoded.
                    details = string.Concat(changes.Select(c => item.Replace("{Name}", c[0]).Replace("{OldValue}", WebUtility.HtmlEncode(c[1])).Replace("{NewValue}", WebUtility.HtmlEncode(c[2]))));
                }
                // {Login} falls back to the e-mail when there is no Logon, and {Link} falls back
                // to the server base URL.
                var body = (await template).Replace("{FullName}", WebUtility.HtmlEncode(person.FullName)).Replace("{Login}", WebUtility.HtmlEncode(person.Logon?.Login ?? person.Email))
                    .Replace("{Changes}", details).Replace("{Link}", link ?? _systemSettingsService.GetServerBaseUrl());
                await _emailSender.SendAsync(new[] { person.Email }, subject, body);
            }
            catch (Exception e)
            {
                // Failures are logged with the subject and address and not rethrown, so the
                // calling operation still succeeds.
                _logger.LogError(e, "The mail \"{0}\" to {1} is not sent.", subject, person.Email);
            }
        }
    }
}
