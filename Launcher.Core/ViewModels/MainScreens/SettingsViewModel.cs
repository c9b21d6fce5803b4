using System.Collections.ObjectModel;
using Launcher.Core.DataManagers;
using Launcher.Core.Models;

namespace Launcher.Core.ViewModels.MainScreens
{
    /// <summary>
    /// The settings screens. The account comes first, so the licence, whose limits the program
    /// settings read, is checked before anything else is shown.
    /// </summary>
    public class SettingsViewModel : AbstractContainer
    {
        public SettingsViewModel()
        {
            Regions = new ObservableCollection<IRegion>
            {
                new AccountScreenViewModel(),
                new ApplicationSettingViewModel(),
                new GeneralSettingViewModel()
            };
            CurrentRegion = Regions[0];
        }

        /// <summary>
        /// Closes every region and saves the launcher's data.
        /// </summary>
        public void Close()
        {
            foreach (var region in Regions)
            {
                region.Close();
            }
            DataWrapper.Save();
        }
    }
}
