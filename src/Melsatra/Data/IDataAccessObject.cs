namespace Melsatra.Data
{
    /// <summary>
    /// Marks a class whose instances are rows of a SQLite table, so the unit of work and the
    /// Create/Save/Remove extension methods accept it.
    /// </summary>
    public interface IDataAccessObject
    {
    }

    /// <summary>
    /// The generated row classes of the older generator name themselves as the type argument.
    /// </summary>
    public interface IDataAccessObject<T> : IDataAccessObject
    {
    }
}
