/*
 * Holds the three login fields: user name, job number and password.
 */
namespace WekChat.Models
{
    public class LoginModel
    {
        public string UserName { get; set; }
        public string JobNumber { get; set; }
        public string Password { get; set; }
    }
}
