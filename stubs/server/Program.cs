// 微快聊后端服务器的替身（stand-in）：真正的服务器这里拿不到。它只回答程序用到的接口（见 ../shared/api.md），
// 只绑本机回环地址，供开发和测试用。
using System.Collections.Concurrent;
using System.Security.Cryptography;

StandIn.Build(args, "http://localhost:5000").Run();

public static class StandIn
{
    // 替身持有的账号：工号、用户名、密码
    static readonly (string jobNumber, string username, string password)[] accounts =
        { ("1001", "test", "123456"), ("1002", "demo", "654321") };

    static readonly string[] phrases = { "您好，请问有什么可以帮您？", "请稍等，我帮您查询一下。", "感谢您的耐心等待，祝您生活愉快！" };

    // 已发出的令牌 → 用户名
    static readonly ConcurrentDictionary<string, string> tokens = new();

    public static WebApplication Build(string[] args, string url)
    {
        var app = WebApplication.Create(args);
        app.Urls.Add(url);
        // 替身自己的设置，可用命令行改，如 --versionNumber 1.0.0.1
        string Setting(string key, string value) => app.Configuration[key] ?? value;
        string Site(HttpRequest r) => $"{r.Scheme}://{r.Host}/";

        app.MapPost("/index.php/api/account/login", async (HttpRequest r) =>
        {
            var f = await r.ReadFormAsync();
            if (!accounts.Contains((f["job_number"].ToString(), f["username"].ToString(), f["password"].ToString())))
                return Fail(401, "工号、用户名或密码错误");
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            tokens[token] = f["username"].ToString();
            return Ok(new { token });
        });
        app.MapPost("/index.php/api/phrase/list", async (HttpRequest r) =>
        {
            var f = await r.ReadFormAsync();
            return tokens.ContainsKey(f["token"].ToString())
                ? Ok(phrases.Select(content => new { content }))
                : Fail(403, "登录已失效，请重新登录");
        });
        app.MapPost("/index.php/api/system/siteInfo", (HttpRequest r) => Ok(new
        {
            service_qq = Setting("service_qq", "800000001"),
            service_wechat = Setting("service_wechat", "wekchat_service"),
            site_url = Site(r),
            image_url = Site(r),
            notice_show = Setting("notice_show", "0"),
            notice = Setting("notice", "欢迎使用微快聊"),
        }));
        app.MapPost("/index.php/api/system/appVersion", async (HttpRequest r) =>
            (await r.ReadFormAsync())["type"] == "pc"
                ? Ok(new { versionNumber = Setting("versionNumber", "1.0.0.0"), downloadPath = Site(r) })
                : Fail(404, "没有这个类型的版本"));
        app.MapGet("/", () => Page("微快聊"));
        app.MapGet("/index.php/web/findpwd", () => Page("忘记密码：请联系客服重置"));
        return app;
    }

    static object Ok(object data) => new { code = 200, message = "成功", data };
    static object Fail(int code, string message) => new { code, message };
    static IResult Page(string text) => Results.Content($"<html><body><h1>{text}</h1></body></html>", "text/html; charset=utf-8");
}
