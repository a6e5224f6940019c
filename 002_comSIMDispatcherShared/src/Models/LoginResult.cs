/*
 * Pairs the access token returned by a login with the logged-in user.
 */
namespace com.SIMDispatcher.Shared.Models
{
    public class LoginResult
    {
        public string AccessToken { get; set; }

        public User User { get; set; }
    }
}
