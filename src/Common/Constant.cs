/*
 * Shared static values: the server base address, read from appSettings when the class is first
 * used and falling back to localhost, and public fields that start null.
 */
namespace WekChat.Common
{
    public static class Constant
    {
        /// <summary>后端服务器地址，以 / 结尾，取自 App.config 的 BaseUri</summary>
        public static string BaseUri = Util.GetSettingString("BaseUri") ?? "http://localhost:5000/";

        public static string token;
        public static string qq;
        public static string wechat;
        public static string web;
        public static string img_url;
    }
}
