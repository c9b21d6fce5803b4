namespace Bellabex.Modules.Horoscope
{
    /// <summary>
    /// Marks the view model of a module.
    /// </summary>
    public interface IModuleViewModel
    {
    }
}
