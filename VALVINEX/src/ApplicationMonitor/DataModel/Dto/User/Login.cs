/*
 * The login request carries a login and a password. The result returns the user's name, email,
 * phone and a token string.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class LoginData
    {
        public string Login { get; set; }
        public string Password { get; set; }
    }

    public class LoginResult
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Token { get; set; }
    }
}
