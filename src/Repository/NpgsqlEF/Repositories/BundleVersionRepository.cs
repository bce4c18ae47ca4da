/*
 * Reads and changes bundle versions through the context's BundleVersion set, laid out like the
 * item repository but keyed by an integer id. Query filters stored rows by optional id, user,
 * creation value and reason, and QueryAdded filters the entities from Context.Added the same way.
 * FindAll checks those added entities before the database, and FindOrCreate and CreateOrUpdate
 * build on it. Adds and removes change only the context until it saves.
 */
namespace Sellerix.Bundles.DAL.Repository.NpgsqlEF.Repositories
{
    using System;
    using Models;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Data.Entity;
    using DBHelpers;
    using System.Threading;
    using System.Collections.Generic;
    using Sellerix.DAL.Repositories;

    public class BundleVersionRepository : BaseRepository<BundleVersion>, IBundleVersionRepository
    {
        public bool Any(
            int id
        )
        {
            return Query (id)
                .Any ();
        }

        /// <summary>
        /// A null token becomes CancellationToken.None, so the call cannot be cancelled; the other
        /// async methods do the same.
        /// </summary>
        public Task<bool> AnyAsync(
            int id,
            CancellationToken? cancellationToken = null
        )
        {
            return Query (id)
                .AnyAsync (cancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// Only entities from Context.Added are checked, so a version that exists only as a stored
        /// row gives false.
        /// </summary>
        public bool AnyAdded(
            int id
        )
        {
            return QueryAdded (id)
                .Any ();
        }

        public int Count(
            int id
        )
        {
            return Query (id)
                .Count ();
        }

        public Task<int> CountAsync(
            int id,
            CancellationToken? cancellationToken = null
        )
        {
            return Query (id)
                .CountAsync (cancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// With no arguments Query applies no filter, so every row is counted.
        /// </summary>
        public int Count(
        )
        {
            return Query ()
                .Count ();
        }

        public Task<int> CountAsync(
            CancellationToken? cancellationToken = null
        )
        {
            return Query ()
                .CountAsync (cancellationToken ?? CancellationToken.None);
        }

        public BundleVersion Add(
            BundleVersion entry
        )
        {
            return DbSet
                .Add (entry);
        }

        /// <summary>
        /// Declared with new, so it hides the base AddRange; calls through a BaseRepository
        /// reference use the base version.
        /// </summary>
        public new void AddRange(
            IEnumerable<BundleVersion> entries
        )
        {
            DbSet
                .AddRange (entries);
        }

        /// <summary>
        /// The new version is only added to the set; it reaches the database when the context
        /// saves.
        /// </summary>
        public BundleVersion Create(
            Guid userId,
            int created,
            string reason
        )
        {
            return Add (new BundleVersion (
                userId,
                created,
                reason
            ));
        }

        public BundleVersion CreateDefault(
        )
        {
            return Add (new BundleVersion ());
        }

        /// <summary>
        /// Every optional value, including a null default, is passed to Update as given, so Update
        /// decides which fields change.
        /// </summary>
        public BundleVersion CreateOrUpdate(
            int id,
            Guid? userId = default,
            int? created = default,
            string reason = default
        )
        {
            var entry = FindOrCreate (id);
            entry.Update (
                userId,
                created,
                reason
            );
            return entry;
        }

        public BundleVersion Find(
            int id
        )
        {
            return Query (id)
                .FirstOrDefault ();
        }

        public Task<BundleVersion> FindAsync(
            int id,
            CancellationToken? cancellationToken = null
        )
        {
            return Query (id)
                .FirstOrDefaultAsync (cancellationToken ?? CancellationToken.None);
        }

        public BundleVersion FindAdded(
            int id
        )
        {
            return QueryAdded (id)
                .FirstOrDefault ();
        }

        public BundleVersion FindAll(
            int id
        )
        {
            // Added entities come first because a query on the set reads stored rows only, so a
            // version added earlier in the same unit of work would otherwise be missed.
            return
                FindAdded (id) ??
                Find (id);
        }

        /// <summary>
        /// CreateDefault takes no id, so when nothing matches, the new entry's Id is whatever the
        /// BundleVersion constructor sets, not the id requested.
        /// </summary>
        public BundleVersion FindOrCreate(
            int id
        )
        {
            return
                FindAll (id) ??
                CreateDefault ();
        }

        /// <summary>
        /// Each non-null argument adds an equality filter and all must hold; for example, a user id
        /// with everything else null matches every version that user created. The query runs only
        /// when enumerated.
        /// </summary>
        public IQueryable<BundleVersion> Query(
            int? id = default,
            Guid? userId = default,
            int? created = default,
            string reason = default
        )
        {
            var query = DbSet
                .AsQueryable ();

            if (id != null)
            {
                query = query
                    .Where (entry => entry.Id == id.Value);
            }

            if (userId != null)
            {
                query = query
                    .Where (entry => entry.UserId == userId);
            }

            if (created != null)
            {
                query = query
                    .Where (entry => entry.Created == created.Value);
            }

            if (reason != null)
            {
                query = query
                    .Where (entry => entry.Reason == reason);
            }

            return query;
        }

        /// <summary>
        /// Same filters as Query, applied to the entities yielded by Context.Added instead of to
        /// the table.
        /// </summary>
        public IEnumerable<BundleVersion> QueryAdded(
            int? id = default,
            Guid? userId = default,
            int? created = default,
            string reason = default
        )
        {
            var result = Context.Added<BundleVersion> ()
                .Select (entry => entry.Entity);

            if (id != null)
            {
                result = result
                    .Where (entry => entry.Id == id.Value);
            }

            if (userId != null)
            {
                result = result
                    .Where (entry => entry.UserId == userId);
            }

            if (created != null)
            {
                result = result
                    .Where (entry => entry.Created == created.Value);
            }

            if (reason != null)
            {
                result = result
                    .Where (entry => entry.Reason == reason);
            }

            return result;
        }

        /// <summary>
        /// Find reads stored rows only, so a version present only among the added entities is not
        /// removed by id; an id with no row returns null.
        /// </summary>
        public BundleVersion Remove(
            int id
        )
        {
            var entry = Find (id);
            return Remove (entry);
        }

        public new BundleVersion Remove(
            BundleVersion entry
        )
        {
            // A missing entry returns null instead of reaching DbSet.Remove.
            if (entry == null)
            {
                return null;
            }

            return DbSet
                .Remove (entry);
        }

        public new IEnumerable<BundleVersion> Remove(
            IEnumerable<BundleVersion> entries
        )
        {
            // A null sequence returns null; otherwise RemoveRange marks every version for deletion
            // and returns them.
            if (entries == null)
            {
                return null;
            }

            return DbSet
                .RemoveRange (entries);
        }
    }
}
