using System;

namespace Bellabex.Modules.SplashScreen.Models
{
    /// <summary>
    /// What a host calls on a splash screen: start its checks, learn when to launch, and tell it
    /// when the launch is done.
    /// </summary>
    public interface ISplashScreenViewModel
    {
        event EventHandler LaunchRequested;

        void Initialize();

        void OnLaunchCompleted();
    }
}
