// Stand-in for the shared repository library's base repository (Sellerix.DAL), which is not
// published: the members that the project's repositories use or hide.
namespace Sellerix.DAL.Repositories
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using DbHelper;

    internal interface IBoundRepository
    {
        void Bind(
            DbContext context
        );
    }

    public abstract class BaseRepository<T> : IBoundRepository where T : class
    {
        protected DbSet<T> DbSet { get; private set; }

        protected IEFDbContext Context { get; private set; }

        void IBoundRepository.Bind(
            DbContext context
        )
        {
            DbSet = context.Set<T> ();
            Context = (IEFDbContext) context;
        }

        public void AddRange(
            IEnumerable<T> entries
        )
        {
            DbSet.AddRange (entries);
        }

        public T Remove(
            T entry
        )
        {
            return DbSet.Remove (entry);
        }

        public IEnumerable<T> Remove(
            IEnumerable<T> entries
        )
        {
            return DbSet.RemoveRange (entries);
        }
    }
}
