/*
 * Lookless control whose visuals come from the default style keyed by its own type, as the static
 * constructor selects.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellabex.Modules.Weather.Btn
{
    /// <summary>
    /// Logique d'interaction pour RefreshBtn.xaml
    /// </summary>
    public class RefreshBtn : Control
    {
        static RefreshBtn()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RefreshBtn),
                new FrameworkPropertyMetadata(typeof(RefreshBtn)));
        }
    }
}
