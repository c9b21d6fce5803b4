namespace Bellabex.Modules
{
    /// <summary>
    /// Marks the arguments of a module update.
    /// </summary>
    public interface IUpdateParameters
    {
    }
}
