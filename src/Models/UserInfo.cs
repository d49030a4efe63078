/*
 * Shape of the login reply, whose data carries the session token.
 */
namespace WekChat.Models
{
    public class UserInfo : Result<UserData>
    {
    }

    public class UserData
    {
        public string token { get; set; }
    }
}
