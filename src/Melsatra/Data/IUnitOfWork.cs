namespace Melsatra.Data
{
    using SQLite4Unity3d;

    /// <summary>
    /// Collects new, changed and removed rows and writes them together on Commit.
    /// </summary>
    public interface IUnitOfWork
    {
        SQLiteConnection Connection { get; set; }

        void MarkNew(IDataAccessObject entity);

        void MarkDirty(IDataAccessObject entity);

        void MarkDeleted(IDataAccessObject entity);

        void Commit();

        void Rollback();
    }
}
