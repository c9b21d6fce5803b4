using System.IO;
using Launcher.Core.DataManagers;
using Launcher.Core.Resources;
using Launcher.Core.ViewModels;

namespace Launcher.Core.Helpers
{
    public static class SaveHelper
    {
        /// <summary>
        /// Saves the launcher's data when the program has a name, a line picture and an existing
        /// executable; otherwise error names the first missing field.
        /// </summary>
        public static bool CanSave(ApplicationViewModel application, out string error)
        {
            var model = application.Model;
            if (string.IsNullOrEmpty(model.Name))
                error = LocalizableStrings.AppSave_ErrorField;
            else if (string.IsNullOrEmpty(model.PictureLinePath))
                error = LocalizableStrings.AppSave_ErrorPicture;
            else if (!File.Exists(model.AppPath))
                error = LocalizableStrings.AppSave_ErrorExe;
            else
            {
                DataWrapper.Save();
                error = null;
                return true;
            }
            return false;
        }
    }
}
