namespace Bellabex.Modules
{
    /// <summary>
    /// Marks a module that a host can update.
    /// </summary>
    public interface IUpdatableModule
    {
    }

    /// <summary>
    /// A module updated with arguments of type T.
    /// </summary>
    public interface IUpdatableModule<T> : IUpdatableModule where T : IUpdateParameters
    {
        UpdateError UpdateModule(T args);
    }
}
