using System;
using System.IO;
using Launcher.Core.DataManagers;
using Launcher.Core.ViewModels;
using Xunit;

namespace Bellabex.Tests.Launcher
{
    /// <summary>
    /// Points the launcher's data folder at a new temporary folder for each test.
    /// </summary>
    public abstract class LauncherTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "BellabexTests", Guid.NewGuid().ToString("N"));

        protected LauncherTest()
        {
            DataWrapper.DataDirectory = Folder;
            DataWrapper.CategoryViewModels.Clear();
        }

        public void Dispose()
        {
            DataWrapper.CategoryViewModels.Clear();
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }

        protected static ApplicationViewModel Program(string name, string appPath = null)
        {
            var application = new ApplicationViewModel();
            application.Model.NameFolder = name + "Folder";
            application.Model.Name = name;
            application.Model.PictureLinePath = name + ".png";
            application.Model.AppPath = appPath;
            return application;
        }
    }

    /// <summary>
    /// For the launcher's splash, whose view model reads the Program Files folder that Linux does
    /// not have.
    /// </summary>
    public sealed class WindowsFactAttribute : FactAttribute
    {
        public WindowsFactAttribute()
        {
            if (!OperatingSystem.IsWindows())
                Skip = "SplashScreenViewModel needs the Program Files folder of Windows";
        }
    }
}
