/*
 * Collects pending inserts, updates and deletes of data objects in three sets and writes them to a
 * SQLite connection in one transaction on Commit. The Mark methods keep each entity in at most one
 * set and reject orders that make no sense, such as updating after deleting. One lock guards the
 * sets, the connection setter and the whole of Commit.
 */
namespace Melsatra.Data
{
    using System;
    using System.Collections.Generic;
    using SQLite4Unity3d;
    public class UnitOfWork : IUnitOfWork
    {
        public UnitOfWork ()
        {
        }

        /// <summary>
        /// The connection is held weakly, so once no other code keeps it alive the getter returns
        /// null; Commit then writes nothing and keeps every pending entity.
        /// </summary>
        WeakReference _Connection = new WeakReference(null);
        public SQLiteConnection Connection {
            get {
                return _Connection.Target as SQLiteConnection;
            }
            set {
                lock(lockObject){ _Connection.Target = value; }
            }
        }

        object lockObject = new object ();

        /// <summary>
        /// The sets compare entities by their Equals and GetHashCode, so marking the same entity
        /// twice finds it.
        /// </summary>
        HashSet<IDataAccessObject> Inserted = new HashSet<IDataAccessObject>();

        HashSet<IDataAccessObject> Updated = new HashSet<IDataAccessObject>();

        HashSet<IDataAccessObject> Deleted = new HashSet<IDataAccessObject>();

        bool Insert(IDataAccessObject dao)
        {
            var con = this.Connection;
            // A write counts as done only when SQLite reports at least one affected row; Commit
            // ignores the result.
            return (con != null && con.Insert(dao) > 0);
        }

        bool Update(IDataAccessObject dao)
        {
            var con = this.Connection;
            return (con != null && con.Update(dao) > 0);
        }

        bool Delete(IDataAccessObject dao)
        {
            var con = this.Connection;
            return (con != null && con.Delete(dao) > 0);
        }

        public void MarkNew(IDataAccessObject entity)
        {
            lock(this.lockObject){
                if(this.Inserted.Contains(entity) || this.Updated.Contains(entity))
                    throw new InvalidOperationException(string.Format("attempt to create {0}, already exist", entity.ToString()));

                // Remove runs before the throw, so an entity marked deleted leaves the Deleted set
                // here and a later Commit will not delete it.
                if(this.Deleted.Remove(entity))
                    // mark new after deleted
                    throw new InvalidOperationException(string.Format("attempt to re-create {0}, already removed", entity.ToString()));

                this.Inserted.Add(entity);

            }
        }

        public void MarkDirty(IDataAccessObject entity)
        {
            lock(this.lockObject){
                if(this.Deleted.Contains(entity))
                    throw new InvalidOperationException(string.Format("attempt to update {0} after deleted", entity.ToString()));

                if(this.Inserted.Contains(entity))
                    // in case of multiple update occurs after insert, 
                    // we only have to insert to check once at the commit process.
                    return;

                if(!this.Updated.Contains(entity))
                    this.Updated.Add(entity);
            }
        }

        public void MarkDeleted(IDataAccessObject entity)
        {
            lock(lockObject){
                if(this.Deleted.Contains(entity))
                    throw new InvalidOperationException(string.Format("attempt to delete {0} after deleted", entity.ToString()));

                if(this.Inserted.Remove(entity))
                    // after inserted and delete case it only removes
                    return;

                // A pending update is replaced by the delete, so only the delete is written.
                if(this.Updated.Remove(entity))
                {
                    this.Deleted.Add(entity);
                    return;
                }

                this.Deleted.Add(entity);
            }
        }

        /// <summary>
        /// Writes inserts, then updates, then deletes, in one transaction. The sets are cleared
        /// once it commits; a failed one rolls back and keeps them all for a later Commit.
        /// </summary>
        public void Commit()
        {
            lock(lockObject){
                if(this.Inserted.Count <= 0 && this.Updated.Count <= 0 && this.Deleted.Count <= 0)
                    return;

                if(this.Connection != null)
                {
                    // The lock is held for the whole transaction, so Mark calls from other threads
                    // wait until the writes finish.
                    this.Connection.RunInTransaction(
                        () => {

                            foreach(var entity in this.Inserted)
                            {
                                Insert(entity);
                            }

                            foreach(var entity in this.Updated)
                            {
                                Update(entity);
                            }

                            foreach(var entity in this.Deleted)
                            {
                                Delete(entity);
                            }
                        });
                    this.Inserted.Clear();
                    this.Updated.Clear();
                    this.Deleted.Clear();
                }
            }
        }

        public void Rollback()
        {
            // nothing to rollback in case of no transaction
        }
    }
}
