/*
 * Holds one program's settings as bindable properties: each setter stores its value and raises
 * PropertyChanged with its own name, even when the value is unchanged. Initialize subscribes the
 * model to ResourceManagerService.LocaleChanged, whose handler raises a change with an empty name
 * for all properties at once, and Dispose removes that subscription. While subscribed, the event
 * keeps the model reachable, so each Initialize needs its Dispose.
 */
#region Using Directives

using Dymbrary.Localization;
using Dymbrary.Models;

#endregion

namespace Launcher.Core.Models
{
    /// <summary>
    /// A program the launcher starts: its unique folder name, display texts, executable and
    /// pictures.
    /// </summary>
    public class ApplicationModel : BaseModel
    {
        #region Fields

        private string _nameFolder;

        private string _name;

        private string _description;

        private string _appPath;

        private string _pictureLinePath;

        private string _pictureGridPath;

        #endregion

        #region Properties

        /// <summary>
        /// Read from the NameFolder attribute by DataWrapper.Load and written back by Save.
        /// </summary>
        public string NameFolder
        {
            get { return _nameFolder; }
            set
            {
                _nameFolder = value;
                OnPropertyChanged("NameFolder");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public string AppPath
        {
            get { return _appPath; }
            set
            {
                _appPath = value;
                OnPropertyChanged("AppPath");
            }
        }

        public string PictureLinePath
        {
            get { return _pictureLinePath; }
            set
            {
                _pictureLinePath = value;
                OnPropertyChanged("PictureLinePath");
            }
        }

        public string PictureGridPath
        {
            get { return _pictureGridPath; }
            set
            {
                _pictureGridPath = value;
                OnPropertyChanged("PictureGridPath");
            }
        }

        #endregion

        #region Event Handlers

        private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            // Bindings re-read every property in the new language.
            OnPropertyChanged("");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Must be paired with Dispose, as for CategoryModel.
        /// </summary>
        public void Initialize()
        {
            // Each call adds one more handler, so two calls without a Dispose raise the change
            // twice per locale switch; one Dispose removes only one of them.
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        public void Dispose()
        {
            // Removing a handler that was never added does nothing, so Dispose without Initialize
            // changes nothing.
            ResourceManagerService.LocaleChanged -= OnLocaleChanged;
        }

        #endregion
    }
}
