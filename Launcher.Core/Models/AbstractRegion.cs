/*
 * Base for a named region that each subclass must be able to close. Every set of Name raises a
 * change notification.
 */
#region usings

using Dymbrary.ViewModels;

#endregion

namespace Launcher.Core.Models
{
    public abstract class AbstractRegion : BaseViewModel, IRegion
    {
        public abstract void Close();

        #region Properties

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                this._name = value;
                OnPropertyChanged("Name");
            }
        }

        #endregion  
    }
}
