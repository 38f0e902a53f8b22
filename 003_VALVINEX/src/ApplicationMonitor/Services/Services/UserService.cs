using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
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
        private readonly AppDbContext _context;

        public UserService(AppDbContext context)
        {
            _context = context;
        }

        private IQueryable<Person> PersonsWithRoles => _context.Persons
            .Include(p => p.Logon)
            .Include(p => p.PersonRoles).ThenInclude(pr => pr.Role).ThenInclude(r => r.Permissions).ThenInclude(rp => rp.Permission);

        public int GetUserId(string login)
        {
            return GetUserIdAsync(login).Result;
        }

        public async Task<int> GetUserIdAsync(string login)
        {
            var logon = await _context.Logons.FirstOrDefaultAsync(l => l.Login == login);
            return logon?.PersonId ?? throw new NotFoundEntityException("User is not found");
        }

        public bool IsUserExist(string login)
        {
            return _context.Logons.Any(l => l.Login == login);
        }

        public async Task<Person> Login(LoginData loginData)
        {
            var person = await PersonsWithRoles.FirstOrDefaultAsync(p => p.Logon.Login == loginData.Login);
            if (person == null || !string.Equals(person.Logon.Password, loginData.Password, StringComparison.OrdinalIgnoreCase))
                throw new BusinesException("Wrong user name or password");
            if (person.IsBlocked)
                throw new BusinesException("User is blocked");
            return person;
        }

        public async Task<Person> LoginInfo(string login)
        {
            var person = await PersonsWithRoles.FirstOrDefaultAsync(p => p.Logon.Login == login);
            if (person == null || person.IsBlocked)
                throw new ForbidenException("User is not found or blocked");
            return person;
        }

        public async Task<UserInfo> GetUserInfo(string login)
        {
            var person = await _context.Persons.FirstOrDefaultAsync(p => p.Logon.Login == login)
                ?? throw new NotFoundEntityException("User is not found");
            return new UserInfo { Id = person.Id, FullName = person.FullName, Email = person.Email, Phone = person.Phone };
        }

        public async Task<IEnumerable<RoleData>> GetRoles()
        {
            return await _context.Roles.Select(r => new RoleData { Id = r.Id, Name = r.RoleName }).ToListAsync();
        }

        public async Task<UserData> CreateUser(UserData user, int? createdById = null)
        {
            if (IsUserExist(user.Email))
                throw new BusinesException("User already exists");
            if (!await _context.Roles.AnyAsync(r => r.Id == user.RoleId))
                throw new BusinesException("Role is not found");

            var person = new Person
            {
                FullName = user.FullName,
                Email = user.Email,
                Logon = new Logon { Login = user.Email, Password = user.Password }
            };
            person.PersonRoles.Add(new PersonRole { RoleId = user.RoleId });
            _context.Persons.Add(person);
            await _context.SaveChangesAsync();

            user.Id = person.Id;
            user.Password = null;
            return user;
        }

        public Task ResetPassword(int id, string passwordHash) => throw new NotImplementedException();
        public Task ForgotPassword(string email) => throw new NotImplementedException();
        public Task<UserValue> GetUserValue(string login) => throw new NotImplementedException();
        public Task<UserData> UpdateUser(UserData user, int actorUserId) => throw new NotImplementedException();
        public Task<IEnumerable<UserProjectDto>> GetUserProjectsAsync(int userId) => throw new NotImplementedException();
        public Task UpdateUserEmailNotificationsSettingsAsync(int userId, UserEmailNotificationsSettingsDto settings) => throw new NotImplementedException();
        public Task ChangePassword(int userId, ChangePasswordDto dto, int actorUserId) => throw new NotImplementedException();
        public Task RemoveUser(int userId, string actorLogin) => throw new NotImplementedException();
        public Task BlockUser(int userId, int actorUserId) => throw new NotImplementedException();
        public Task UnblockUser(int userId, int actorUserId) => throw new NotImplementedException();
        public IQueryable<UserListItem> GetUsers() => throw new NotImplementedException();
        public Task<IEnumerable<UserListItem>> SearchUsers(string term) => throw new NotImplementedException();
        public Task BlockUsers(int[] ids) => throw new NotImplementedException();
        public Task UnblockUsers(int[] ids) => throw new NotImplementedException();
        public Task RemoveUsers(int[] ids) => throw new NotImplementedException();
        public Task<ListItem> FindUser(string fullName, string email) => throw new NotImplementedException();
        public Task<TableConfigDto> CreateTableConfigAsync(int userId, TableConfigDto dto, CancellationToken cancellationToken) => throw new NotImplementedException();
        public IEnumerable<ListItem> SearchTableConfig(int userId, PersonTableConfigType type, string term) => throw new NotImplementedException();
        public Task DeleteTableConfigAsync(int userId, int configId, CancellationToken cancellationToken) => throw new NotImplementedException();
        public Task<TableConfigDto> GetTableConfigAsync(int userId, int configId, CancellationToken cancellationToken) => throw new NotImplementedException();
        public Task<IEnumerable<ListItem>> GetTableConfigListAsync(int userId, PersonTableConfigType type, CancellationToken cancellationToken) => throw new NotImplementedException();
    }
}
