/*
 * Keeps the launcher's state in static members shared by the whole program. Load replaces the
 * contents of CategoryViewModels and two GlobalSettings values with what LauncherData.xml holds.
 * Save does the reverse and rebuilds the whole file from the collection and GlobalSettings. The
 * delete methods edit the collection and then save the whole file at once. Since Save writes only
 * what is in memory, calling it before Load would replace the file with one that has no
 * categories.
 */
#region Using Directives

using Bellabex.LicenseCheck;
using Bellabex.LicenseCheck.Rights;
using Dymbrary.Models;
using Launcher.Core.ViewModels;

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

#endregion

namespace Launcher.Core.DataManagers
{
    /// <summary>
    /// The launcher's data: its settings, categories and their programs, kept in one XML file of
    /// DataDirectory; also the licence rights of this run.
    /// </summary>
    public static class DataWrapper
    {
        #region Fields

        private const string DataFileName = "LauncherData.xml";

        /// <summary>
        /// Default folder: a Bellabex\LauncherV2 subfolder of the machine-wide application data
        /// folder.
        /// </summary>
        private static string _dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Bellabex", "LauncherV2");

        #endregion

        #region Properties

        /// <summary>
        /// A move shorter than this, in pixels, along either axis still counts as a tap.
        /// </summary>
        public const double TapTolerance = 20;

        /// <summary>
        /// The folder of the data file, and of the licence key file.
        /// </summary>
        public static string DataDirectory
        {
            get { return _dataDirectory; }
            set
            {
                _dataDirectory = value;
                Utils.KeyDirectory = value;
            }
        }

        public static LauncherV2Rights LauncherRights { get; set; }

        public static bool LicenseActive { get; set; }

        /// <summary>
        /// Read from the assembly's version each time it is asked for.
        /// </summary>
        public static string Version => typeof(DataWrapper).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Created once and never replaced; Load clears and refills this same instance, so anything
        /// holding it sees the reload.
        /// </summary>
        public static ObservableCollection<CategoryViewModel> CategoryViewModels { get; } = new ObservableCollection<CategoryViewModel>();

        #endregion

        #region Methods

        /// <summary>
        /// Replaces the settings and categories with those of the data file; with no file there
        /// are no categories.
        /// </summary>
        public static void Load()
        {
            // Cleared before the file check, so with no file the old categories do not survive.
            CategoryViewModels.Clear();
            var file = Path.Combine(DataDirectory, DataFileName);
            if (!File.Exists(file))
                return;

            // A malformed file throws here and leaves the collection empty; the root element's
            // name is not checked.
            var root = XDocument.Load(file).Root;
            var settings = root.Element("Settings");
            ELanguage language;
            // A missing attribute gives null, which TryParse rejects, so the current setting
            // stays; an unknown name does the same.
            if (settings != null && Enum.TryParse((string)settings.Attribute("Language"), out language))
                GlobalSettings.Instance.CurrentLanguage = language;
            EDisplayMode displayMode;
            if (settings != null && Enum.TryParse((string)settings.Attribute("DisplayMode"), out displayMode))
                GlobalSettings.Instance.DisplayMode = displayMode;

            // Categories are read in Order, and a missing Order counts as 0. OrderBy is stable, so
            // ties keep file order: orders 2, none and 1 load as none, 1, 2.
            foreach (var xCategory in root.Elements("Category").OrderBy(c => (int?)c.Attribute("Order") ?? 0))
            {
                var category = new CategoryViewModel();
                category.Model.CategoryId = (string)xCategory.Attribute("Id");
                // Casting to int? gives null for a missing attribute but throws for text that is
                // not a number.
                category.Model.Order = (int?)xCategory.Attribute("Order") ?? 0;
                category.Model.Directory = (string)xCategory.Attribute("Directory");
                category.Model.IsBellabex = (bool?)xCategory.Attribute("IsBellabex") ?? false;
                category.GetLocalizedName(xCategory);

                // Programs keep their file order; any missing attribute leaves the property null.
                foreach (var xApplication in xCategory.Elements("Application"))
                {
                    var application = new ApplicationViewModel();
                    application.Model.NameFolder = (string)xApplication.Attribute("NameFolder");
                    application.Model.Name = (string)xApplication.Attribute("Name");
                    application.Model.Description = (string)xApplication.Attribute("Description");
                    application.Model.AppPath = (string)xApplication.Attribute("AppPath");
                    application.Model.PictureLinePath = (string)xApplication.Attribute("PictureLinePath");
                    application.Model.PictureGridPath = (string)xApplication.Attribute("PictureGridPath");
                    category.Applications.Add(application);
                }
                CategoryViewModels.Add(category);
            }
        }

        /// <summary>
        /// Writes the settings and every category, in their current order, with its names in each
        /// language and its programs.
        /// </summary>
        public static void Save()
        {
            // The enums are written as their names, which Load's TryParse reads back.
            var root = new XElement("Launcher",
                new XElement("Settings",
                    new XAttribute("Language", GlobalSettings.Instance.CurrentLanguage),
                    new XAttribute("DisplayMode", GlobalSettings.Instance.DisplayMode)));

            var order = 0;
            foreach (var category in CategoryViewModels)
            {
                // Order is renumbered from 0 in collection order, in both the model and the file,
                // so loaded orders 5, 5 and 9 save as 0, 1 and 2.
                category.Model.Order = order++;
                // XAttribute does not take a null value, so null strings are written as empty
                // ones; Load then reads them back as empty, not null.
                root.Add(new XElement("Category",
                    new XAttribute("Id", category.Model.CategoryId ?? string.Empty),
                    new XAttribute("Order", category.Model.Order),
                    new XAttribute("Directory", category.Model.Directory ?? string.Empty),
                    new XAttribute("IsBellabex", category.Model.IsBellabex),
                    category.Model.LocalizedName.Select(name => new XElement(name.Key.ToString(), name.Value)),
                    category.Applications.Select(application => new XElement("Application",
                        new XAttribute("NameFolder", application.Model.NameFolder ?? string.Empty),
                        new XAttribute("Name", application.Model.Name ?? string.Empty),
                        new XAttribute("Description", application.Model.Description ?? string.Empty),
                        new XAttribute("AppPath", application.Model.AppPath ?? string.Empty),
                        new XAttribute("PictureLinePath", application.Model.PictureLinePath ?? string.Empty),
                        new XAttribute("PictureGridPath", application.Model.PictureGridPath ?? string.Empty)))));
            }

            // Does nothing when the folder exists; it is needed for a first save when no file was
            // ever loaded.
            Directory.CreateDirectory(DataDirectory);
            root.Save(Path.Combine(DataDirectory, DataFileName));
        }

        /// <summary>
        /// Takes the program out of the category and saves.
        /// </summary>
        public static void DeleteApplication(CategoryViewModel category, ApplicationViewModel application)
        {
            // Save runs even when the category did not hold the program.
            category.Applications.Remove(application);
            Save();
        }

        /// <summary>
        /// Takes the program out of whichever category holds it and saves.
        /// </summary>
        public static void DeleteApplication(ApplicationViewModel application)
        {
            foreach (var category in CategoryViewModels)
            {
                // Remove returns true only for the category that held the program, so the search
                // stops there; when no category holds it, the file is still saved.
                if (category.Applications.Remove(application))
                    break;
            }
            Save();
        }

        #endregion
    }
}
