// Stand-in for the shared repository library (Sellerix.DAL), which is not published: hands out
// repositories bound to one context and saves it.
namespace Sellerix.DAL.Repositories
{
    using System;
    using DbHelper;

    public class RepositoryLibrary<TContext> : IDisposable where TContext : BaseEntityContext, new()
    {
        private readonly bool ownsContext;

        /// <summary>
        /// Makes its own context and disposes it with the library.
        /// </summary>
        public RepositoryLibrary(
        )
        {
            Context = new TContext ();
            ownsContext = true;
        }

        /// <summary>
        /// Uses the caller's context and leaves it open.
        /// </summary>
        public RepositoryLibrary(
            TContext context
        )
        {
            Context = context;
        }

        public TContext Context { get; }

        public TRepository Get<TRepository>(
        ) where TRepository : new()
        {
            var repository = new TRepository ();
            ((IBoundRepository) repository).Bind (Context);
            return repository;
        }

        public int SaveChanges(
        )
        {
            return Context.SaveChanges ();
        }

        public void Dispose(
        )
        {
            if (ownsContext)
            {
                Context.Dispose ();
            }
        }
    }
}
