// Stand-in for the shared repository library's base context (Sellerix.DAL), which is not
// published: the constructor, Added and the one SQL method that the project's context serves.
namespace Sellerix.DAL.Repositories.DbHelper
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;

    public abstract class BaseEntityContext : DbContext, IEFDbContext
    {
        protected BaseEntityContext(
            string nameOrConnectionString
        ) : base (nameOrConnectionString)
        {
        }

        public IEnumerable<DbEntityEntry<T>> Added<T>(
        ) where T : class
        {
            return ChangeTracker.Entries<T> ()
                .Where (entry => entry.State == EntityState.Added);
        }

        /// <summary>
        /// Runs a SQL command whose named values come from the dictionary; returns the rows affected.
        /// </summary>
        public int ExecuteSqlCommand(
            string sql,
            Dictionary<string, object> parameters
        )
        {
            return Database.ExecuteSqlCommand (sql, CreateParameters (parameters));
        }

        protected abstract object[] CreateParameters(
            Dictionary<string, object> dictionary
        );
    }
}
