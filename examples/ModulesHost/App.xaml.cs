using System.Windows;

namespace ModulesHost
{
    public partial class App : Application
    {
    }
}
