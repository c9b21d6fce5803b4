// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Globalization;
using System.Threading;

namespace Dymbrary.Converters.Async
{
    /// <summary>
    /// A view model whose costly properties read DependencyProperty.UnsetValue until built. It
    /// builds the named one and raises its change notification through callbackExecutionContext.
    /// </summary>
    public interface IInstantiateProperty
    {
        void InstantiateProperty(string propertyName, CultureInfo culture, SynchronizationContext callbackExecutionContext);
    }
}
