/*
 * Holds a collection of regions and marks one of them as the current region. Each setter raises a
 * change notification so that bound views refresh. Neither setter checks that CurrentRegion
 * belongs to Regions, and replacing Regions leaves CurrentRegion as it was.
 */
#region Using Directives

using Dymbrary.ViewModels;

using System.Collections.ObjectModel;

#endregion

namespace Launcher.Core.Models
{
    public abstract class AbstractContainer : BaseViewModel, IContainer
    {
        #region Fields

        private IRegion _currentRegion;

        private ObservableCollection<IRegion> _regions;

        #endregion

        #region Properties

        public IRegion CurrentRegion
        {
            get
            {
                return this._currentRegion;
            }
            set
            {
                this._currentRegion = value;
                OnPropertyChanged("CurrentRegion");
            }
        }

        public ObservableCollection<IRegion> Regions
        {
            get
            {
                return this._regions;
            }
            set
            {
                this._regions = value;
                // Fires only when a whole new collection is assigned; adding or removing items is
                // reported by the ObservableCollection itself.
                OnPropertyChanged("Regions");
            }
        }

        #endregion
    }
}
