#region Using Directives

using System.Collections.ObjectModel;

#endregion

namespace Launcher.Core.Models
{
    /// <summary>
    /// A set of regions and the one currently shown.
    /// </summary>
    public interface IContainer
    {
        IRegion CurrentRegion { get; set; }

        ObservableCollection<IRegion> Regions { get; set; }
    }
}
