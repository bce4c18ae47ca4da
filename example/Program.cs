/*
 * Runs the migrations, then creates a bundle version and stores two items for one platform under
 * that version's Id. A second library then reads each item back by its platform, name and version,
 * counts the platform's items and tries to remove a key that was never stored, printing every
 * result to the console.
 */
namespace Example
{
    using System;
    using System.Linq;
    using Sellerix.Bundles.DAL.Migrations;
    using Sellerix.Bundles.DAL.Repository.NpgsqlEF.Repositories;
    using Sellerix.Common;

    /// <summary>
    /// Migrates the database named by App.config, stores a version with two items, and reads them back.
    /// </summary>
    internal static class Program
    {
        private const byte Platform = 1;

        private static void Main(
        )
        {
            Migrate.RunMigrations ();

            int version;
            using (var library = new RepositoryLibrary ())
            {
                var bundleVersion = library.Get<BundleVersionRepository> ().Create (Guid.NewGuid (), CustomDate.Now, "example run");
                library.SaveChanges ();
                // Read after the first SaveChanges and used below as the Version part of both
                // items' keys, which also links each item to this version.
                version = bundleVersion.Id;

                var items = library.Get<BundleItemRepository> ();
                items.CreateOrUpdate (Platform, "core", version, "bundles/core.bin", CustomDate.Now, "1a2b", "{}", bundleVersion);
                items.CreateOrUpdate (Platform, "ui", version, "bundles/ui.bin", CustomDate.Now, "3c4d", "{}", bundleVersion);
                library.SaveChanges ();
            }

            // A second library, opened after the first is disposed, reads back what the first one
            // saved.
            using (var library = new RepositoryLibrary ())
            {
                var items = library.Get<BundleItemRepository> ();
                foreach (var name in new[] { "core", "ui" })
                {
                    var item = items.Find (Platform, name, version);
                    Console.WriteLine (
                        $"{item.Platform}/{item.Name}/{item.Version}: {item.FilePath}, changed {item.ChangedAt}, crc {item.Crc}, "
                        + $"manifest {item.Manifest}, version reason \"{item.BundleVersions.Reason}\"");
                }

                Console.WriteLine ($"items on platform {Platform}: {items.Query (platform: Platform).Count ()}");
                // No item named "missing" was created; the next line reports whether Remove gave
                // null for it.
                var removed = items.Remove (Platform, "missing", version);
                Console.WriteLine (removed == null ? "nothing removed for a missing key" : "removed " + removed.Name);
            }
        }
    }
}
