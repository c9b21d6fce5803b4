/*
 * Each test fills the static DataWrapper, which the LauncherTest base points at a fresh folder,
 * then calls Save, SaveHelper.CanSave or DeleteApplication and reads the folder back with Load.
 * Load replaces the in-memory view models, so the assertions after it check what reached the file
 * and not the objects the test made. GlobalSettings is a separate shared instance that the save
 * also carries. The base class does not clear it, so the test resets it by hand.
 */
using System.IO;
using System.Linq;
using Dymbrary.Models;
using Launcher.Core.DataManagers;
using Launcher.Core.Helpers;
using Launcher.Core.Resources;
using Launcher.Core.ViewModels;
using Xunit;

namespace Bellabex.Tests.Launcher
{
    /// <summary>
    /// Saved categories, names and programs come back; saving checks each field;
    /// deleting a program saves without it.
    /// </summary>
    public class DataTests : LauncherTest
    {
        [Fact]
        public void SaveThenLoad_KeepsCategoriesNamesAndPrograms()
        {
            // The first category has an id and two localized names. The second has only a German
            // name and no id, and it still comes back from the file.
            var games = new CategoryViewModel();
            games.Model.CategoryId = "20261213120000";
            games.Model.LocalizedName.Add(ELanguage.FR, "Jeux");
            games.Model.LocalizedName.Add(ELanguage.UK, "Games");
            games.Applications.Add(Program("Chess", "/opt/chess"));
            // Go has no path, yet it is still written and read back, as the Chess, Go order below
            // shows.
            games.Applications.Add(Program("Go"));
            var tools = new CategoryViewModel();
            tools.Model.LocalizedName.Add(ELanguage.DE, "Werkzeuge");
            DataWrapper.CategoryViewModels.Add(games);
            DataWrapper.CategoryViewModels.Add(tools);
            GlobalSettings.Instance.DisplayMode = EDisplayMode.Grid;

            DataWrapper.Save();
            // Changed after the save so that only Load can bring Grid back.
            GlobalSettings.Instance.DisplayMode = EDisplayMode.Line;
            DataWrapper.Load();

            Assert.Equal(EDisplayMode.Grid, GlobalSettings.Instance.DisplayMode);
            // Set back because GlobalSettings.Instance outlives the test, and later tests would
            // otherwise see Grid.
            GlobalSettings.Instance.DisplayMode = EDisplayMode.Line;
            Assert.Equal(2, DataWrapper.CategoryViewModels.Count);
            var loaded = DataWrapper.CategoryViewModels[0];
            // Load builds new view models instead of keeping the ones added above.
            Assert.NotSame(games, loaded);
            Assert.Equal("20261213120000", loaded.Model.CategoryId);
            Assert.Equal("Jeux", loaded.Model.LocalizedName[ELanguage.FR]);
            Assert.Equal("Games", loaded.Model.LocalizedName[ELanguage.UK]);
            Assert.Equal(new[] { "Chess", "Go" }, loaded.Applications.Select(a => a.Model.Name));
            Assert.Equal("/opt/chess", loaded.Applications[0].Model.AppPath);
            // The Program helper gives every tile a folder name made of its name plus Folder, here
            // ChessFolder.
            Assert.Equal("ChessFolder", loaded.Applications[0].Model.NameFolder);
            Assert.Equal("Werkzeuge", DataWrapper.CategoryViewModels[1].Model.LocalizedName[ELanguage.DE]);
        }

        [Fact]
        public void CanSave_NamesTheFirstMissingField()
        {
            var exe = Path.Combine(Folder, "program.exe");
            Directory.CreateDirectory(Folder);
            // An empty file passes the executable check, so the first two cases fail on the name
            // and on the picture alone.
            File.WriteAllText(exe, "");
            string error;

            // Program(null, ...) leaves the name null while the picture still becomes .png, so the
            // name field is the only thing missing.
            Assert.False(SaveHelper.CanSave(Program(null, exe), out error));
            Assert.Equal(LocalizableStrings.AppSave_ErrorField, error);

            var noPicture = Program("Chess", exe);
            noPicture.Model.PictureLinePath = "";
            Assert.False(SaveHelper.CanSave(noPicture, out error));
            Assert.Equal(LocalizableStrings.AppSave_ErrorPicture, error);

            // Name and picture are set here, so the absent file is the only reason left.
            Assert.False(SaveHelper.CanSave(Program("Chess", Path.Combine(Folder, "missing.exe")), out error));
            Assert.Equal(LocalizableStrings.AppSave_ErrorExe, error);
            // A refused program writes no data file to the folder.
            Assert.False(File.Exists(Path.Combine(Folder, "LauncherData.xml")));
        }

        [Fact]
        public void CanSave_SavesACompleteProgram()
        {
            var exe = Path.Combine(Folder, "program.exe");
            Directory.CreateDirectory(Folder);
            File.WriteAllText(exe, "");
            var category = new CategoryViewModel();
            var program = Program("Chess", exe);
            category.Applications.Add(program);
            DataWrapper.CategoryViewModels.Add(category);
            string error;

            // A passing check also saves: the Load below finds the program and its path in the
            // file.
            Assert.True(SaveHelper.CanSave(program, out error));

            DataWrapper.Load();
            Assert.Equal(exe, DataWrapper.CategoryViewModels[0].Applications[0].Model.AppPath);
        }

        [Fact]
        public void DeleteApplication_RemovesProgramAndSaves()
        {
            var category = new CategoryViewModel();
            var chess = Program("Chess");
            var go = Program("Go");
            var poker = Program("Poker");
            category.Applications.Add(chess);
            category.Applications.Add(go);
            category.Applications.Add(poker);
            DataWrapper.CategoryViewModels.Add(category);

            // One overload takes the category, and the other finds the category that holds the
            // program. Both remove the program and save.
            DataWrapper.DeleteApplication(category, chess);
            DataWrapper.DeleteApplication(poker);

            // The in-memory category keeps only the untouched Go instance.
            Assert.Equal(new[] { go }, category.Applications);
            DataWrapper.Load();
            Assert.Equal(new[] { "Go" }, DataWrapper.CategoryViewModels[0].Applications.Select(a => a.Model.Name));
        }
    }
}
