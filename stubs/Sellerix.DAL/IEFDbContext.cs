// Stand-in for the shared repository library's context interface (Sellerix.DAL), which is not
// published: only the member that this project calls.
namespace Sellerix.DAL.Repositories.DbHelper
{
    using System.Collections.Generic;
    using System.Data.Entity.Infrastructure;

    public interface IEFDbContext
    {
        /// <summary>
        /// The context's entries of T in the Added state.
        /// </summary>
        IEnumerable<DbEntityEntry<T>> Added<T>(
        ) where T : class;
    }
}
