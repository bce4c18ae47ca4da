/*
 * Reads and changes bundle items through the context's BundleItem set, each item addressed by
 * platform, name and version. Lookups come in two kinds: Query builds a database query from
 * optional equality filters, while QueryAdded applies the same filters to the entities yielded by
 * Context.Added. FindAll tries those added entities first and then the database, and FindOrCreate
 * and CreateOrUpdate build on it, so repeated calls for one key before a save reuse the same item.
 * Adds and removes only change the context; nothing is written until the context saves.
 */
namespace Sellerix.Bundles.DAL.Repository.NpgsqlEF.Repositories
{
    using Models;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Data.Entity;
    using DBHelpers;
    using System.Threading;
    using System.Collections.Generic;
    using Sellerix.DAL.Repositories;

    public class BundleItemRepository : BaseRepository<BundleItem>, IBundleItemRepository
    {
        public bool Any(
            byte platform,
            string name,
            int version
        )
        {
            return Query (platform, name, version)
                .Any ();
        }

        /// <summary>
        /// A null token is replaced by CancellationToken.None, so the check then cannot be
        /// cancelled; the other async methods follow the same rule.
        /// </summary>
        public Task<bool> AnyAsync(
            byte platform,
            string name,
            int version,
            CancellationToken? cancellationToken = null
        )
        {
            return Query (platform, name, version)
                .AnyAsync (cancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// Looks only at entities from Context.Added, so an item that exists only as a stored row
        /// gives false here.
        /// </summary>
        public bool AnyAdded(
            byte platform,
            string name,
            int version
        )
        {
            return QueryAdded (platform, name, version)
                .Any ();
        }

        public int Count(
            byte platform,
            string name,
            int version
        )
        {
            return Query (platform, name, version)
                .Count ();
        }

        public Task<int> CountAsync(
            byte platform,
            string name,
            int version,
            CancellationToken? cancellationToken = null
        )
        {
            return Query (platform, name, version)
                .CountAsync (cancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// Query with no arguments applies no filter, so this counts every row of the set.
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

        public BundleItem Add(
            BundleItem entry
        )
        {
            return DbSet
                .Add (entry);
        }

        /// <summary>
        /// Declared with new, so it hides the base AddRange; a call made through a BaseRepository
        /// reference reaches the base version instead.
        /// </summary>
        public new void AddRange(
            IEnumerable<BundleItem> entries
        )
        {
            DbSet
                .AddRange (entries);
        }

        /// <summary>
        /// Builds an item from every field and adds it to the set; it is written to the database
        /// only when the context saves.
        /// </summary>
        public BundleItem Create(
            byte platform,
            string name,
            int version,
            string filePath,
            int changedAt,
            string crc,
            string manifest,
            BundleVersion bundleVersions = null
        )
        {
            return Add (new BundleItem (
                platform,
                name,
                version,
                filePath,
                changedAt,
                crc,
                manifest,
                bundleVersions
            ));
        }

        /// <summary>
        /// Only the key fields are passed; every other field is left to the BundleItem constructor.
        /// </summary>
        public BundleItem CreateDefault(
            byte platform,
            string name,
            int version
        )
        {
            return Add (new BundleItem (
                platform,
                name,
                version
            ));
        }

        /// <summary>
        /// Every optional value, including a default left null, goes to Update exactly as given;
        /// how Update treats nulls decides which fields change.
        /// </summary>
        public BundleItem CreateOrUpdate(
            byte platform,
            string name,
            int version,
            string filePath = default,
            int? changedAt = default,
            string crc = default,
            string manifest = default,
            BundleVersion bundleVersions = null
        )
        {
            var entry = FindOrCreate (platform, name, version);
            entry.Update (
                filePath,
                changedAt,
                crc,
                manifest,
                bundleVersions
            );
            return entry;
        }

        public BundleItem Find(
            byte platform,
            string name,
            int version
        )
        {
            return Query (platform, name, version)
                .FirstOrDefault ();
        }

        public Task<BundleItem> FindAsync(
            byte platform,
            string name,
            int version,
            CancellationToken? cancellationToken = null
        )
        {
            return Query (platform, name, version)
                .FirstOrDefaultAsync (cancellationToken ?? CancellationToken.None);
        }

        public BundleItem FindAdded(
            byte platform,
            string name,
            int version
        )
        {
            return QueryAdded (platform, name, version)
                .FirstOrDefault ();
        }

        /// <summary>
        /// Added entities are checked before the database because a query on the set reads stored
        /// rows, so an item added earlier in the same unit of work would otherwise be missed.
        /// </summary>
        public BundleItem FindAll(
            byte platform,
            string name,
            int version
        )
        {
            return
                FindAdded (platform, name, version) ??
                Find (platform, name, version);
        }

        /// <summary>
        /// For example, two CreateOrUpdate calls for platform 1, name "a", version 2 before a save:
        /// the first finds nothing and adds a default item, the second finds that item through
        /// FindAdded, so only one item is added.
        /// </summary>
        public BundleItem FindOrCreate(
            byte platform,
            string name,
            int version
        )
        {
            return
                FindAll (platform, name, version) ??
                CreateDefault (platform, name, version);
        }

        /// <summary>
        /// Each non-null argument adds an equality filter and all filters must hold; a null
        /// argument leaves its field unfiltered. For example, platform 1 and name "x" with the rest
        /// null match every version of that bundle. The query runs only when it is enumerated.
        /// </summary>
        public IQueryable<BundleItem> Query(
            byte? platform = default,
            string name = default,
            int? version = default,
            string filePath = default,
            int? changedAt = default,
            string crc = default,
            string manifest = default
        )
        {
            var query = DbSet
                .AsQueryable ();

            if (platform != null)
            {
                query = query
                    .Where (entry => entry.Platform == platform.Value);
            }

            if (name != null)
            {
                query = query
                    .Where (entry => entry.Name == name);
            }

            if (version != null)
            {
                query = query
                    .Where (entry => entry.Version == version.Value);
            }

            if (filePath != null)
            {
                query = query
                    .Where (entry => entry.FilePath == filePath);
            }

            if (changedAt != null)
            {
                query = query
                    .Where (entry => entry.ChangedAt == changedAt.Value);
            }

            if (crc != null)
            {
                query = query
                    .Where (entry => entry.Crc == crc);
            }

            if (manifest != null)
            {
                query = query
                    .Where (entry => entry.Manifest == manifest);
            }

            return query;
        }

        /// <summary>
        /// Same optional filters as Query, applied to the entities taken from Context.Added instead
        /// of to the table.
        /// </summary>
        public IEnumerable<BundleItem> QueryAdded(
            byte? platform = default,
            string name = default,
            int? version = default,
            string filePath = default,
            int? changedAt = default,
            string crc = default,
            string manifest = default
        )
        {
            var result = Context.Added<BundleItem> ()
                .Select (entry => entry.Entity);

            if (platform != null)
            {
                result = result
                    .Where (entry => entry.Platform == platform.Value);
            }

            if (name != null)
            {
                result = result
                    .Where (entry => entry.Name == name);
            }

            if (version != null)
            {
                result = result
                    .Where (entry => entry.Version == version.Value);
            }

            if (filePath != null)
            {
                result = result
                    .Where (entry => entry.FilePath == filePath);
            }

            if (changedAt != null)
            {
                result = result
                    .Where (entry => entry.ChangedAt == changedAt.Value);
            }

            if (crc != null)
            {
                result = result
                    .Where (entry => entry.Crc == crc);
            }

            if (manifest != null)
            {
                result = result
                    .Where (entry => entry.Manifest == manifest);
            }

            return result;
        }

        /// <summary>
        /// Find reads stored rows only, so an item that exists only among the added entities is not
        /// removed by key; a key with no row returns null.
        /// </summary>
        public BundleItem Remove(
            byte platform,
            string name,
            int version
        )
        {
            var entry = Find (platform, name, version);
            return Remove (entry);
        }

        public new BundleItem Remove(
            BundleItem entry
        )
        {
            // A missing entry returns null instead of being passed to DbSet.Remove.
            if (entry == null)
            {
                return null;
            }

            return DbSet
                .Remove (entry);
        }

        public new IEnumerable<BundleItem> Remove(
            IEnumerable<BundleItem> entries
        )
        {
            // A null sequence returns null; otherwise RemoveRange marks each item for deletion and
            // returns them.
            if (entries == null)
            {
                return null;
            }

            return DbSet
                .RemoveRange (entries);
        }
    }
}
