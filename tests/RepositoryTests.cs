/*
 * Runs the bundle item and version repositories against the real database. Each test resets the
 * schema, seeds a version and its items through TestDatabase.Store, and opens a RepositoryLibrary.
 * It gets repositories from the library and checks finds, queries, counts, pending adds, removals
 * and raw SQL. Changes reach the database only at library.SaveChanges, so a check that must read
 * stored values opens a second library.
 */
namespace Sellerix.Bundles.DAL.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Models;
    using Repository.NpgsqlEF.DBHelpers;
    using Repository.NpgsqlEF.Repositories;
    using Xunit;

    public class RepositoryTests
    {
        [Fact]
        public async Task StoredItem_IsFoundCountedAndLoadsItsVersion(
        )
        {
            TestDatabase.Reset ();
            var version = TestDatabase.Store ("core", "ui");

            using (var library = new RepositoryLibrary ())
            {
                var items = library.Get<BundleItemRepository> ();
                var item = items.Find (1, "core", version.Id);
                Assert.Equal ("core.bundle", item.FilePath);
                Assert.Equal ("release", item.BundleVersions.Reason);
                // FindAsync is expected to return the same instance Find loaded, because both
                // repositories share the library's one context.
                Assert.Same (item, await items.FindAsync (1, "core", version.Id));
                Assert.Equal ("ui", items.Query (filePath: "ui.bundle").Single ().Name);
                Assert.Empty (items.Query (platform: 2));
                // Count with no arguments counts every stored item, which here is the two seeded.
                Assert.Equal (2, items.Count ());
                Assert.Equal (1, await items.CountAsync (1, "ui", version.Id));
                Assert.True (items.Any (1, "ui", version.Id));
                // A version id one past the seeded one matches nothing.
                Assert.False (await items.AnyAsync (1, "ui", version.Id + 1));
            }
        }

        [Fact]
        public void UnsavedItems_ArePreferredAndReused(
        )
        {
            TestDatabase.Reset ();
            var version = TestDatabase.Store ("core");

            using (var library = new RepositoryLibrary ())
            {
                var items = library.Get<BundleItemRepository> ();
                Assert.NotNull (items.Find (1, "core", version.Id));
                // Find sees stored rows, but FindAdded and AnyAdded look only at entries in the
                // Added state, so they miss an item that is already saved.
                Assert.Null (items.FindAdded (1, "core", version.Id));
                Assert.False (items.AnyAdded (1, "core", version.Id));

                var pending = items.CreateOrUpdate (1, "ui", version.Id, crc: "first");
                // A second CreateOrUpdate on the same unsaved key returns the pending object from
                // the first call and overwrites its crc instead of adding a duplicate. QueryAdded
                // then finds it by the new crc.
                Assert.Same (pending, items.CreateOrUpdate (1, "ui", version.Id, crc: "second"));
                Assert.True (items.AnyAdded (1, "ui", version.Id));
                Assert.Single (items.QueryAdded (crc: "second"));

                // For a stored key, CreateOrUpdate returns the tracked row, which keeps its file
                // path and takes the new ChangedAt.
                var stored = items.CreateOrUpdate (1, "core", version.Id, changedAt: 20);
                Assert.Equal ("core.bundle", stored.FilePath);
                library.SaveChanges ();
            }

            // A new library means a new context, so the values read below come from the database
            // and not from tracked entities.
            using (var library = new RepositoryLibrary ())
            {
                var items = library.Get<BundleItemRepository> ();
                Assert.Equal (20, items.Find (1, "core", version.Id).ChangedAt);
                Assert.Equal ("second", items.Find (1, "ui", version.Id).Crc);

                var added = items.Add (new BundleItem (1, "core", version.Id));
                // FindAll is expected to return the unsaved added item in place of the stored row
                // with the same key.
                Assert.Same (added, items.FindAll (1, "core", version.Id));
            }
        }

        [Fact]
        public void Remove_ByKeyEntryAndList(
        )
        {
            TestDatabase.Reset ();
            var version = TestDatabase.Store ("a", "b", "c", "d");

            using (var library = new RepositoryLibrary ())
            {
                var items = library.Get<BundleItemRepository> ();
                Assert.Equal ("a", items.Remove (1, "a", version.Id).Name);
                Assert.Equal ("b", items.Remove (items.Find (1, "b", version.Id)).Name);
                Assert.Single (items.Remove (items.Query (name: "c").ToList ()));
                // A missing key, a null item and a null list each give null instead of throwing.
                Assert.Null (items.Remove (1, "missing", version.Id));
                Assert.Null (items.Remove ((BundleItem) null));
                Assert.Null (items.Remove ((IEnumerable<BundleItem>) null));
                library.SaveChanges ();

                // After saving, only d is left of the four seeded items.
                Assert.Equal ("d", items.Query ().Single ().Name);
            }
        }

        [Fact]
        public void Versions_AreFoundUpdatedAndRemovedWithTheirItems(
        )
        {
            TestDatabase.Reset ();
            var version = TestDatabase.Store ("core");

            using (var library = new RepositoryLibrary ())
            {
                var versions = library.Get<BundleVersionRepository> ();
                Assert.Equal ("release", versions.Find (version.Id).Reason);
                Assert.Equal (version.Id, versions.Query (userId: version.UserId).Single ().Id);
                Assert.Empty (versions.Query (userId: Guid.NewGuid ()));

                versions.CreateOrUpdate (version.Id, reason: "hotfix");
                library.SaveChanges ();
                // The filter combines the user id, the created value 100 from Store and the new
                // reason.
                Assert.Single (versions.Query (userId: version.UserId, created: 100, reason: "hotfix"));

                Assert.NotNull (versions.Remove (version.Id));
                library.SaveChanges ();
                Assert.Equal (0, versions.Count ());
                // Removing the version also removed its item, which matches the cascading foreign
                // key checked in the migration tests.
                Assert.Equal (0, library.Get<BundleItemRepository> ().Count ());
            }
        }

        [Fact]
        public void ExecuteSqlCommand_ChangesTheNamedRow(
        )
        {
            TestDatabase.Reset ();
            TestDatabase.Store ("core", "ui");

            // The context is created here and passed in, so the library neither owns it nor
            // disposes it.
            using (var context = new NpgsqlEFContext ())
            {
                using (var library = new RepositoryLibrary (context))
                {
                    // Parameters are matched by the dictionary's keys. Only the core row is
                    // updated, so the count is 1.
                    var changed = library.Context.ExecuteSqlCommand (
                        "UPDATE dbo.\"BundleItems\" SET \"Crc\" = @crc WHERE \"Name\" = @name",
                        new Dictionary<string, object> { { "crc", "patched" }, { "name", "core" } });
                    Assert.Equal (1, changed);
                }

                // The library leaves a context that it did not make open.
                Assert.Equal ("core", context.BundleItems.Single (item => item.Crc == "patched").Name);
            }
        }
    }
}
