/*
 * An ObservableCollection that creates one ListCollectionView over itself on first access and
 * reuses it afterwards, so sorting or filtering set on View persists.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace Launcher.Core.Models
{
    public class ViewableCollection<T> : ObservableCollection<T>
    {
        private ListCollectionView _view;

        public ListCollectionView View
        {
            get
            {
                return _view ?? (_view = new ListCollectionView(this));
            }
        }
    }
}
