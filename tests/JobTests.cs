/*
 * Drives HttpRequestHelper and the client's model types against a server from StandIn.Build
 * running in this process, and checks settings persistence through Util. xUnit makes a new
 * ServerJobTests instance for each test, so InitializeAsync starts a fresh server with an empty
 * token table and points Constant.BaseUri at it, and DisposeAsync shuts that server down. Replies
 * go through Json.NET into the same model classes, so a renamed JSON key would show up as a null
 * field.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using WekChat.Common;
using WekChat.Models;
using Xunit;

namespace WekChat.Tests
{
    // 按 LoginWindow 发出的路径和字段调用 HttpRequestHelper.Post，解析进它用的模型；替身服务器在本进程的回环地址上
    public class ServerJobTests : IAsyncLifetime
    {
        private WebApplication server;

        public async Task InitializeAsync()
        {
            // Port 0 lets the OS pick a free port, and the logging argument keeps output below
            // Warning quiet.
            server = StandIn.Build(new[] { "--Logging:LogLevel:Default=Warning" }, "http://127.0.0.1:0");
            await server.StartAsync();
            Constant.BaseUri = server.Urls.First() + "/";
        }

        public async Task DisposeAsync() => await server.DisposeAsync();

        private static T Post<T>(string path, Dictionary<string, string> data) =>
            JsonConvert.DeserializeObject<T>(HttpRequestHelper.Post(path, data));

        /// <summary>
        /// The job number and user name are fixed, so only the password decides success; the server
        /// ignores the source field.
        /// </summary>
        private static UserInfo Login(string password) => Post<UserInfo>("index.php/api/account/login",
            new Dictionary<string, string>
            {
                {"job_number", "1001"}, {"username", "test"}, {"password", password}, {"source", "pc"}
            });

        [Fact]
        public void Login_RightAccountGivesToken_WrongPasswordGivesMessage()
        {
            var user = Login("123456");
            Assert.Equal(200, user.code);
            Assert.False(string.IsNullOrEmpty(user.data.token));

            // 654321 belongs to the other account, so a real password paired with the wrong user
            // must still fail with 401.
            var wrong = Login("654321");
            Assert.NotEqual(200, wrong.code);
            Assert.False(string.IsNullOrEmpty(wrong.message));
        }

        [Fact]
        public void PhraseList_OnlyForAnIssuedToken()
        {
            var phrase = Post<Phrase>("index.php/api/phrase/list",
                new Dictionary<string, string> {{"token", Login("123456").data.token}});
            Assert.Equal(200, phrase.code);
            Assert.NotEmpty(phrase.data);
            Assert.All(phrase.data, p => Assert.False(string.IsNullOrEmpty(p.content)));

            var other = Post<Phrase>("index.php/api/phrase/list",
                new Dictionary<string, string> {{"token", "never-issued"}});
            Assert.NotEqual(200, other.code);
            Assert.False(string.IsNullOrEmpty(other.message));
        }

        [Fact]
        public void SiteInfoAndAppVersion_GiveWhatTheLoginWindowShows()
        {
            var info = Post<SoftwareInfo>("index.php/api/system/siteInfo", new Dictionary<string, string>());
            Assert.Equal(200, info.code);
            Assert.False(string.IsNullOrEmpty(info.data.service_qq));
            Assert.False(string.IsNullOrEmpty(info.data.service_wechat));
            Assert.NotNull(info.data.notice_show);
            Assert.NotNull(info.data.notice);

            var version = Post<SoftwareVersion>("index.php/api/system/appVersion",
                new Dictionary<string, string> {{"type", "pc"}});
            Assert.Equal(200, version.code);
            // Parsed versions are compared; "1.0.0" would parse with Revision -1 and fail to equal
            // 1.0.0.0.
            Assert.Equal(new Version(1, 0, 0, 0), Version.Parse(version.data.versionNumber));
            Assert.True(Uri.IsWellFormedUriString(version.data.downloadPath, UriKind.Absolute));
        }

        [Fact]
        public async Task ServerNotThere_PostGivesWhatDeserializesToNull()
        {
            // Once stopped, the connection fails, so Post logs and returns an empty string, and
            // Login returns null.
            await server.StopAsync();
            Assert.Null(Login("123456"));
        }
    }

    public class SettingsJobTests
    {
        [Fact]
        public void SavedSettingComesBackFromTheFile_UnsetKeyIsNull()
        {
            // A fresh GUID key means no earlier run left a value behind, so the null check tests
            // the unset case.
            var key = "test_" + Guid.NewGuid().ToString("N");
            Assert.Null(Util.GetSettingString(key));

            // The two writes cover both branches: Add for the new key, then overwrite of the
            // existing entry.
            Util.UpdateSettingString(key, "1001");
            Util.UpdateSettingString(key, "1002");
            Assert.Equal("1002", Util.GetSettingString(key));
            // Reopening the file bypasses the ConfigurationManager cache, which shows the value
            // was saved to disk.
            var file = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Assert.Equal("1002", file.AppSettings.Settings[key].Value);
        }
    }
}
