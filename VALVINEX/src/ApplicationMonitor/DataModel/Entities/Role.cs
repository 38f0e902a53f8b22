using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public class Role
    {
        public int Id { get; set; }
        public string RoleName { get; set; }
        public ICollection<RolePermission> Permissions { get; set; } = new List<RolePermission>();
    }

    public class RolePermission
    {
        public int RoleId { get; set; }
        public Role Role { get; set; }
        public string PermissionId { get; set; }
        public Permission Permission { get; set; }
    }

    /// <summary>
    /// The Id is the name that becomes the role claim of a signed-in user.
    /// </summary>
    public class Permission
    {
        public string Id { get; set; }
    }
}
