// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

namespace Dymbrary.Converters.Async
{
    /// <summary>
    /// For a MultiBinding of the view model ({Binding}) and one of its properties, with the
    /// property's name as ConverterParameter. While the property reads UnsetValue, the view model
    /// is asked off the UI thread to build it; its change notification then updates the binding.
    /// </summary>
    public class AsyncPropertyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var value = values.Length > 1 ? values[1] : DependencyProperty.UnsetValue;
            if (value != DependencyProperty.UnsetValue)
                return value;

            var viewModel = values[0] as IInstantiateProperty;
            var context = SynchronizationContext.Current;
            if (viewModel != null && context != null)
                Task.Run(() => viewModel.InstantiateProperty((string)parameter, culture, context));
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
