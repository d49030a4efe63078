using System.Windows;

namespace WekChat
{
    public partial class App : Application
    {
    }
}
