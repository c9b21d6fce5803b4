/*
 * These tests drive CategoryViewModel and the settings screen view models directly, with no
 * window. Each test builds its own category, but the language test changes the shared
 * GlobalSettings.Instance and must put French back before it ends. Navigation is checked on three
 * programs and on an empty list, and names are read both after switching to UK and after switching
 * back.
 */
using Dymbrary.Models;
using Launcher.Core.DataManagers;
using Launcher.Core.Models;
using Launcher.Core.ViewModels;
using Launcher.Core.ViewModels.MainScreens;
using Xunit;

namespace Bellabex.Tests.Launcher
{
    /// <summary>
    /// Moving through a category's programs, which tile a tap may start, and the
    /// language switch.
    /// </summary>
    public class BrowseTests : LauncherTest
    {
        /// <summary>
        /// Adds one program per name, in order, so Applications[i] holds the i-th name; with no
        /// names the category is empty.
        /// </summary>
        private static CategoryViewModel Category(params string[] programs)
        {
            var category = new CategoryViewModel();
            foreach (var program in programs)
                category.Applications.Add(Program(program));
            return category;
        }

        [Fact]
        public void Initialize_MakesFirstProgramCurrent()
        {
            var category = Category("Chess", "Go");

            category.Initialize();

            Assert.Same(category.Applications[0], category.CurrentApplication);
            Assert.Equal(ESelectionState.Normal, category.SelectionState);
        }

        [Fact]
        public void Navigation_WrapsBothWays()
        {
            var category = Category("Chess", "Go", "Poker");
            category.Initialize();

            // With three programs, left from index 0 wraps to index 2, right from 2 wraps back to
            // 0, and one more right gives 1.
            category.OnApplicationNavigation(EDirection.LEFT);
            Assert.Same(category.Applications[2], category.CurrentApplication);

            category.OnApplicationNavigation(EDirection.RIGHT);
            Assert.Same(category.Applications[0], category.CurrentApplication);

            category.OnApplicationNavigation(EDirection.RIGHT);
            Assert.Same(category.Applications[1], category.CurrentApplication);

            // An empty, uninitialized category must take both directions without throwing and
            // still have no current program.
            var empty = Category();
            empty.OnApplicationNavigation(EDirection.LEFT);
            empty.OnApplicationNavigation(EDirection.RIGHT);
            Assert.Null(empty.CurrentApplication);
        }

        [Fact]
        public void Enable_ArmsOnlyCurrentTile_DisableDisarmsAll()
        {
            var category = Category("Chess", "Go");
            category.Initialize();
            // The second tile is made current after Initialize chose the first, so Enable must
            // follow the current program, not index 0.
            category.CurrentApplication = category.Applications[1];

            category.Enable();

            Assert.Null(category.Applications[0].LineTouchUpCommand);
            Assert.NotNull(category.Applications[1].LineTouchUpCommand);
            Assert.True(category.Applications[0].IsEnabled);

            category.Disable();

            Assert.All(category.Applications, a => Assert.Null(a.LineTouchUpCommand));
            Assert.All(category.Applications, a => Assert.False(a.IsEnabled));

            // On an empty category, Enable and a selection change with a null parameter must leave
            // no current program.
            var empty = Category();
            empty.Initialize();
            empty.Enable();
            empty.SelectionChangedCommand.Execute(null);
            Assert.Null(empty.CurrentApplication);
        }

        [Fact]
        public void LanguageSwitch_RenamesCategoriesAndScreens()
        {
            var category = Category();
            category.Model.LocalizedName.Add(ELanguage.FR, "Jeux");
            category.Model.LocalizedName.Add(ELanguage.UK, "Games");
            category.Initialize();
            var renamed = false;
            // An empty property name tells bindings that every property changed; the model must
            // raise it on the switch.
            category.Model.PropertyChanged += (s, e) => renamed |= e.PropertyName == "";
            var account = new AccountScreenViewModel();
            var programs = new ApplicationSettingViewModel();
            var general = new GeneralSettingViewModel();
            var french = account.Name;
            try
            {
                // The switch goes through the settings screen's command, and the screens were
                // built earlier, so each must rename itself when the language changes.
                general.LanguageCommand.Execute(ELanguage.UK);

                Assert.Equal(ELanguage.UK, GlobalSettings.Instance.CurrentLanguage);
                Assert.Equal("Games", category.Model.Name);
                Assert.True(renamed);
                Assert.Equal("ACCOUNT", account.Name);
                Assert.Equal("APPLICATIONS", programs.Name);
                Assert.Equal("GENERAL", general.Name);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests still start in French.
                GlobalSettings.Instance.SwitchLanguage(ELanguage.FR);
            }
            Assert.Equal("Jeux", category.Model.Name);
            Assert.Equal(french, account.Name);
        }
    }
}
