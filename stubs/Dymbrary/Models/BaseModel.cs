// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.ComponentModel;

namespace Dymbrary.Models
{
    /// <summary>
    /// Base of the bindable models.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
