/*
 * Seeds the database so that a rerun adds only what is missing. It adds any absent permission rows
 * and creates any missing roles. It grants each role the permissions listed for it, and inserts
 * one default system-settings row and one default SMTP-settings row only when their tables are
 * empty. All changes are staged on the context and written by the single SaveChanges call at the
 * end, and existing rows are never changed or removed.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Seeds the permissions, the roles that hold them and the single rows of the system settings; the permission ids become the role claims of a token.
    /// </summary>
    public class StartupService : IStartupService
    {
        private static readonly string[] PermissionIds = { "Administrator", "Engineer", "Customer", "ResetPassword", "Supervisor", "Integration" };

        /// <summary>
        /// Supervisor holds two permissions, the others one each; every id used here is also in
        /// PermissionIds, so the RolePermission rows added below point at permissions seeded in the
        /// same save.
        /// </summary>
        private static readonly Dictionary<string, string[]> RolePermissions = new Dictionary<string, string[]>
        {
            ["Supervisor"] = new[] { "Supervisor", "Administrator" },
            ["Administrator"] = new[] { "Administrator" },
            ["Engineer"] = new[] { "Engineer" },
            ["Customer"] = new[] { "Customer" }
        };

        private readonly AppDbContext _context;

        public StartupService(AppDbContext context)
        {
            _context = context;
        }

        public void EnsureConfiguration()
        {
            foreach (var id in PermissionIds.Except(_context.Permissions.Select(p => p.Id).ToList()))
            {
                _context.Permissions.Add(new Permission { Id = id });
            }

            // Permissions are included so the check below compares against grants already stored
            // and adds no duplicate grant.
            var roles = _context.Roles.Include(r => r.Permissions).ToList();
            foreach (var pair in RolePermissions)
            {
                var role = roles.FirstOrDefault(r => r.RoleName == pair.Key);
                if (role == null)
                {
                    role = new Role { RoleName = pair.Key };
                    _context.Roles.Add(role);
                }
                // Only grants the role lacks are added; for example a stored Supervisor holding
                // only Administrator gains just Supervisor.
                foreach (var permissionId in pair.Value.Where(p => role.Permissions.All(rp => rp.PermissionId != p)))
                {
                    role.Permissions.Add(new RolePermission { PermissionId = permissionId });
                }
            }

            // Only emptiness is checked, so settings already edited are kept as they are.
            if (!_context.SystemSettings.Any())
                _context.SystemSettings.Add(new SystemSettings { DateFormat = "dd.MM.yyyy", TimeFormat = "HH:mm" });
            if (!_context.SmtpSettings.Any())
                _context.SmtpSettings.Add(new SmtpSettings { Port = 25 });

            _context.SaveChanges();
        }
    }
}
