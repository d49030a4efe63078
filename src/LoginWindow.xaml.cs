/*
 * Runs the login window: on load it restores saved credentials from settings, and it enables login
 * only while job number, user name and password are all non-empty. Each network call runs on its
 * own new thread. That thread posts form data, deserializes the reply, and returns to the UI
 * thread through Dispatcher.Invoke before it touches bound properties or controls. A successful
 * login saves settings and stores the token in Constant, then chains into the phrase request. When
 * that request succeeds, the window opens MainWindow with both results and closes itself. Loading
 * also starts separate site-info and version requests, which fill contact fields and may offer an
 * update download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using WekChat.Common;
using WekChat.Models;
using Application = System.Windows.Application;
using Log = WekChat.Common.Log;
using MessageBox = System.Windows.MessageBox;
using Newtonsoft.Json;
using Thread = System.Threading.Thread;

namespace WekChat.Views
{
    public partial class LoginWindow : Window, INotifyPropertyChanged
    {

        /// <summary>
        /// Holds the three credential values; the UserName, JobNumber and Password properties read
        /// and write straight through to it.
        /// </summary>
        private readonly LoginModel loginModel = new LoginModel();
        /// <summary>
        /// Written on the GetPhrase worker thread and read in its dispatcher callback, which runs
        /// after the write.
        /// </summary>
        private Phrase phrase;
        private bool isRemind;

        public LoginWindow()
        {
            InitializeComponent();
            Topmost = true;
            // Restoring settings and starting the network requests wait until the window has
            // loaded.
            Loaded += LoginWindow_Loaded;
            DataContext = this;
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Logintxt = "登录";

            // Each setter runs VerifyInputContent, so IsValid is recomputed as each saved value is
            // assigned.
            UserName = Util.GetSettingString("username");
            JobNumber = Util.GetSettingString("job_number");

            // Login writes this flag with bool.ToString, and bool.Parse reads that back; a missing
            // or empty value skips the restore entirely.
            var strIsRemind = Util.GetSettingString("isRemind");
            if (strIsRemind != null && strIsRemind.Length != 0)
            {
                var isC = bool.Parse(strIsRemind);

                if (isC)
                {
                    // The password is restored only when the saved flag is true, and IsValid is
                    // then set directly rather than through VerifyInputContent.
                    Password = Util.GetSettingString("password");
                    IsValid = true;
                }
                IsRemind = isC;
               
            }

            Version.Text = "软件版本：" + Application.ResourceAssembly.GetName().Version.ToString();

            // Both calls return at once; their results reach the UI later through the dispatcher.
            GetSoftwareInfo();
            GetSoftwareVersion();
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
       

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is down, because WPF throws if it
                // is called otherwise.
                DragMove();
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Logintxt = "正在登录...";
            Log.i("正在登录...");

            // IsValid stays false until a failure path in Login or GetPhrase sets it back to true.
            IsValid = false;
            Login();
        }

        #region 获取、设置属性
        public string UserName
        {
            get => loginModel.UserName;
            set
            {
                loginModel.UserName = value;
                RaisePropertyChanged("UserName");
                VerifyInputContent();
            }
        }
        public string JobNumber
        {
            get
            {
                // Logs on every read, including the reads made by VerifyInputContent on each
                // property change.
                Log.i("JobNumber=" + loginModel.JobNumber);
                return loginModel.JobNumber;
            }
               
            set
            {
                loginModel.JobNumber = value;
                RaisePropertyChanged("JobNumber");
                VerifyInputContent();
            }
        }

        public string Password
        {
            get
            {
                return loginModel.Password;
                
            }

            set
            {
                loginModel.Password = value;
                RaisePropertyChanged("Password");
                VerifyInputContent();
            }
        }
        public bool IsRemind
        {
            get { return isRemind; }

            set
            {
                isRemind = value;
                RaisePropertyChanged("IsRemind");
            }
        }

        private string logintxt;
        public string Logintxt
        {
            get { return logintxt; }

            set
            {
                logintxt = value;
                RaisePropertyChanged("Logintxt");
            }
        }

        #endregion

        /// <summary>
        /// Checks run in order, and the first empty field sets IsValid false and returns. For
        /// example, job "A", user "" and password "x" stop at the user check with false; IsValid is
        /// true only when all three fields are non-empty.
        /// </summary>
        private void VerifyInputContent()
        {
            Log.i("==================>         JobNumber=" + JobNumber + "   UserName=" + UserName);
            if (JobNumber == null || JobNumber.Length == 0)
            {
                IsValid = false;
                return;
            }

            if (UserName == null || UserName.Length == 0)
            {
                IsValid = false;
                return;
            }

            if (Password == null || Password.Length == 0)
            {
                IsValid = false;
                return;
            }

            IsValid = true;

        }

        private bool isValid;
        public bool IsValid
        {
            get => isValid;
            set
            {
                isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        #region 逻辑处理  登录
        private UserInfo user;

        /// <summary>
        /// Both the request and the parsing run off the UI thread. The callback then either
        /// re-enables login, shows the server message, or moves on to GetPhrase.
        /// </summary>
        private void Login()
        {
            var work = new Thread(() =>
            {
                // The properties are read on the worker thread; they only return the loginModel
                // fields.
                var data = new Dictionary<string, string>
                {
                    {"job_number", JobNumber},
                    {"username", UserName},
                    {"password", Password},
                    {"source", "pc"}
                };
                var result = HttpRequestHelper.Post("index.php/api/account/login", data);
                // A reply that is not valid JSON gives a null user, which the callback treats as a
                // silent failure.
                try { user = JsonConvert.DeserializeObject<UserInfo>(result); }
                catch (JsonException) { user = null; }

                //主线更新UI
                Dispatcher.Invoke(() =>
                {
                    // On a null result, login is re-enabled with no message box.
                    if (user == null)
                    {
                        IsValid = true;
                        Logintxt = "登录";
                        return;
                    }

                    // Only code 200 counts as success; any other code shows the server's message.
                    if (user.code == 200)
                    {
                        Logintxt = "正在获取话术...请稍后";

                        // Login stays disabled while the phrase request is running.
                        IsValid = false;

                        Util.UpdateSettingString("username", UserName);
                        Util.UpdateSettingString("job_number", JobNumber);

                        // The password is cleared when "remember" is off, so a stale saved
                        // password cannot be restored on the next load.
                        if (isRemind)
                        {
                            Util.UpdateSettingString("password", Password);
                        }
                        else
                        {
                            Util.UpdateSettingString("password", "");
                        }


                        // This is saved as "True" or "False", which LoginWindow_Loaded parses back
                        // with bool.Parse.
                        Util.UpdateSettingString("isRemind", isRemind.ToString());

                        // GetPhrase reads Constant.token, so it has to be set before the call
                        // below.
                        Constant.token = user?.data.token;

                        // Called on the UI thread; GetPhrase starts its own worker thread.
                        GetPhrase();

                    }
                    else
                    {
                        IsValid = true;
                        Logintxt = "登录";
                        MessageBox.Show(user.message);
                    }
                });
            });
            work.Start();
        }
        #endregion

        #region 获取话术
        private void GetPhrase()
        {
            var work = new Thread(() =>
            {
                var data = new Dictionary<string, string>
                {
                    {"token", Constant.token}
                };
                // Authenticated only by the token stored from the login reply.
                var results = HttpRequestHelper.Post("index.php/api/phrase/list", data);
                try { phrase = JsonConvert.DeserializeObject<Phrase>(results); }
                catch (JsonException) { phrase = null; }
                
                //主线更新UI
                Dispatcher.Invoke(() =>
                {
                    // An unparseable reply re-enables login without telling the user.
                    if (phrase == null)
                    {
                        IsValid = true;
                        Logintxt = "登录";
                        return;
                    }
                    if (phrase.code == 200)
                    {
                        Logintxt = "获取成功";

                        // Show runs before Close; under WPF's default shutdown mode, closing the
                        // only open window first would end the application.
                        MainWindow w = new MainWindow {phrase = phrase, user = user};
                        
                        w.Show();
                        this.Close();
                    }
                    else
                    {
                        IsValid = true;
                        Logintxt = "登录";
                        MessageBox.Show(phrase.message);
                    }
                });
            });
            work.Start();
        }
        #endregion

        #region 关闭程序
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Environment.Exit ends the process at once. Without it, the worker threads, which are
            // created as foreground threads, would keep the process alive.
            Environment.Exit(0);
        }
        #endregion


        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The URL is passed to explorer.exe, which opens it in the default handler.
            Process.Start("explorer.exe", Constant.BaseUri);
        }

        private void TextBlock_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            Process.Start("explorer.exe", Constant.BaseUri + "index.php/web/findpwd");
        }


        /// <summary>
        /// Posts an empty form and fills the contact fields and the shared Constant values. An
        /// unparseable reply is ignored; a non-200 code shows the server message.
        /// </summary>
        private void GetSoftwareInfo()
        {
            var work = new Thread(() =>
            {
                var data = new Dictionary<string, string>();
                var result = HttpRequestHelper.Post("index.php/api/system/siteInfo", data);
                SoftwareInfo softwareInfo;
                try { softwareInfo = JsonConvert.DeserializeObject<SoftwareInfo>(result); }
                catch (JsonException) { softwareInfo = null; }

                //主线更新UI
                Dispatcher.Invoke(() =>
                {
                    if (softwareInfo == null)
                        return;

                    if (softwareInfo.code == 200)
                    {
                        QQ.Text = softwareInfo.data.service_qq;
                        Wechat.Text = softwareInfo.data.service_wechat;

                        // These are stored in static Constant fields so that code outside this
                        // window can read them.
                        Constant.qq = softwareInfo.data.service_qq;
                        Constant.wechat = softwareInfo.data.service_wechat;
                        Constant.web = softwareInfo.data.site_url;
                        Constant.img_url = softwareInfo.data.image_url;

                        // The notice is shown only when notice_show is exactly the string "1".
                        if (softwareInfo.data.notice_show.Equals("1"))
                        {
                            MessageBox.Show(softwareInfo.data.notice,"微快聊");
                        }
                    }
                    else
                    {
                        MessageBox.Show(softwareInfo.message);
                    }
                });
            });
            work.Start();
        }


        private void GetSoftwareVersion()
        {
            var work = new Thread(() =>
            {
                var data = new Dictionary<string, string>
                {
                    {"type", "pc"}
                };
                var result = HttpRequestHelper.Post("index.php/api/system/appVersion", data);
                SoftwareVersion softwareVersion;
                try { softwareVersion = JsonConvert.DeserializeObject<SoftwareVersion>(result); }
                catch (JsonException) { softwareVersion = null; }

                //主线更新UI
                Dispatcher.Invoke(() =>
                {
                    if (softwareVersion == null)
                        return;

                    // A non-200 code shows the server message; an unparseable reply is ignored
                    // silently.
                    if (softwareVersion.code == 200)
                    {
                        var v = Application.ResourceAssembly.GetName().Version;
                        if (System.Version.TryParse(softwareVersion.data.versionNumber, out var newVersion) && newVersion > v)
                        {
                            if (MessageBox.Show("发现新版本，立即下载", "微快聊",
                                System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
                            {
                                   // The download path goes to explorer.exe, so the download runs
                                   // in the default handler rather than inside this app.
                                   Process.Start("explorer.exe", softwareVersion.data.downloadPath);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(softwareVersion.message);
                    }
                });
            });
            work.Start();
        }
    }
}
