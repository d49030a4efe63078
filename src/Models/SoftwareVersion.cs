/*
 * Shape of the app-version reply: a version string and a download address.
 */
namespace WekChat.Models
{
    public class SoftwareVersion : Result<VersionInfo>
    {
    }

    public class VersionInfo
    {
        public string versionNumber { get; set; }
        public string downloadPath { get; set; }
    }
}
