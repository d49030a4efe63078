/*
 * Binds PhraseList to phrase.data on Loaded, so phrase must be assigned before the window loads or
 * a NullReferenceException follows.
 */
using System.Windows;
using WekChat.Models;

namespace WekChat.Views
{
    /// <summary>主窗口：列出登录后取得的话术</summary>
    public partial class MainWindow : Window
    {
        public Phrase phrase;
        public UserInfo user;

        public MainWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) => PhraseList.ItemsSource = phrase.data;
        }
    }
}
