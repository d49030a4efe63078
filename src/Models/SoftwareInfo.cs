/*
 * Shape of the site-info reply; the snake_case names match the JSON keys Json.NET binds, and
 * notice_show arrives as a string.
 */
namespace WekChat.Models
{
    public class SoftwareInfo : Result<SiteInfo>
    {
    }

    public class SiteInfo
    {
        public string service_qq { get; set; }
        public string service_wechat { get; set; }
        public string site_url { get; set; }
        public string image_url { get; set; }
        public string notice_show { get; set; }
        public string notice { get; set; }
    }
}
