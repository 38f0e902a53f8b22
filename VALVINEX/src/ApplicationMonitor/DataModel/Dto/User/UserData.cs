/*
 * User fields with a password and a single RoleId. Person, by contrast, links to any number of
 * roles through PersonRoles.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserData
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }
        public string Password { get; set; }
        public int RoleId { get; set; }
    }
}
