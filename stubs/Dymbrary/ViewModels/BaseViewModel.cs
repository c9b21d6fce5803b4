// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Dymbrary.ViewModels
{
    /// <summary>
    /// Base of every bindable view model: raises PropertyChanged by name or by property expression.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells bindings that every property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
