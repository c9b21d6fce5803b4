namespace Launcher.Core.Models
{
    /// <summary>
    /// A screen of a container, with the name its tab shows.
    /// </summary>
    public interface IRegion
    {
        string Name { get; set; }

        void Close();
    }
}
