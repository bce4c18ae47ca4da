/*
 * Binds the shared repository library to NpgsqlEFContext; one constructor hands a given context to
 * the base, the other uses the base's parameterless constructor.
 */
namespace Sellerix.Bundles.DAL.Repository.NpgsqlEF.Repositories
{
    using DBHelpers;

    public class RepositoryLibrary : Sellerix.DAL.Repositories.RepositoryLibrary <NpgsqlEFContext>
    {
        public RepositoryLibrary(
        )
        {
        }

        public RepositoryLibrary(
            NpgsqlEFContext context
        ) : base (context)
        {
        }
    }
}
