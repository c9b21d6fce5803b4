/*
 * A tile's OnTouchUp publishes an ApplicationEvent on the shared LauncherAggregator. The static
 * LauncherViewModel then starts the tile's program, or publishes a PopupEvent when it cannot. The
 * start test writes a small script that creates a marker file, then polls for that file, because
 * the started process runs apart from the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Launcher.Core.Events;
using Launcher.Core.Helpers;
using Launcher.Core.Resources;
using Launcher.Core.ViewModels.MainScreens;
using Xunit;

namespace Bellabex.Tests.Launcher
{
    /// <summary>
    /// A tap on an enabled, not dragged tile starts its program; a failure shows a popup.
    /// </summary>
    public class LaunchTests : LauncherTest
    {
        // One launcher for the run, since each one starts every requested program.
        private static readonly LauncherViewModel Launcher = new LauncherViewModel();

        [Fact]
        public void TouchUp_StartsTheExecutable()
        {
            // Reading the static field makes sure the launcher exists, and so listens, before the
            // tap.
            Assert.NotNull(Launcher);
            var marker = Path.Combine(Folder, "started");
            var tile = Program("Marker", WriteProgram(marker));
            // Tiles start disabled: the second test's disabled tile shows that a tap on one starts
            // nothing.
            tile.IsEnabled = true;

            tile.OnTouchUp();

            // Waits up to ten seconds, in 50 ms steps, for the script to create the marker.
            var watch = Stopwatch.StartNew();
            while (!File.Exists(marker) && watch.Elapsed < TimeSpan.FromSeconds(10))
                Thread.Sleep(50);
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void DraggedOrDisabledTile_StartsNothing()
        {
            var published = 0;
            // Counts every ApplicationEvent on the shared aggregator, the signal a tap sends to
            // start a program.
            LauncherAggregator.Instance.GetEvent<ApplicationEvent>().Subscribe(args => published++);
            var dragged = Program("Dragged");
            dragged.IsEnabled = true;
            dragged.IsManipulated = true;
            var disabled = Program("Disabled");

            dragged.OnTouchUp();
            disabled.OnTouchUp();

            Assert.Equal(0, published);
            // The tap that ends a drag clears IsManipulated without starting anything, so the next
            // tap does publish.
            Assert.False(dragged.IsManipulated);
            dragged.OnTouchUp();
            Assert.Equal(1, published);
        }

        [Fact]
        public void MissingExecutable_PublishesPopup()
        {
            Assert.NotNull(Launcher);
            PopupEventArgs popup = null;
            LauncherAggregator.Instance.GetEvent<PopupEvent>().Subscribe(args => popup = args);
            // The folder part of the path does not exist either.
            var tile = Program("Missing", Path.Combine(Folder, "missing", "program.exe"));
            tile.IsEnabled = true;

            tile.OnTouchUp();

            Assert.Equal(LocalizableStrings.Licence_ErrorApp, popup.Message);
        }

        private string WriteProgram(string marker)
        {
            Directory.CreateDirectory(Folder);
            // On Windows a batch file's echo redirect creates the marker; elsewhere a shell script
            // touches it.
            if (OperatingSystem.IsWindows())
            {
                var script = Path.Combine(Folder, "program.cmd");
                File.WriteAllText(script, "@echo started> \"" + marker + "\"\r\n");
                return script;
            }
            var shell = Path.Combine(Folder, "program.sh");
            File.WriteAllText(shell, "#!/bin/sh\ntouch '" + marker + "'\n");
            // The script is started directly, so the owner needs the execute bit.
            File.SetUnixFileMode(shell, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            return shell;
        }
    }
}
