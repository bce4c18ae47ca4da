/*
 * Provides the database the tests share. Reset drops and recreates the dbo schema and can rerun
 * migrations. Scalar runs one SQL statement on its own connection, and Store seeds rows through
 * the repositories. Parallel runs are turned off for the whole assembly because every test
 * rewrites the same schema.
 */
[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

namespace Sellerix.Bundles.DAL.Tests
{
    using System;
    using System.Configuration;
    using Npgsql;
    using Migrations;
    using Models;
    using Repository.NpgsqlEF.Repositories;

    /// <summary>
    /// The tests share one database; each starts from a new dbo schema.
    /// </summary>
    internal static class TestDatabase
    {
        public static void Reset(
            bool migrate = true
        )
        {
            // CASCADE drops every table in dbo, including the migration history, so migrations
            // start from empty.
            Scalar ("DROP SCHEMA IF EXISTS dbo CASCADE; CREATE SCHEMA dbo");
            if (migrate)
            {
                Migrate.RunMigrations ();
            }
        }

        public static object Scalar(
            string sql,
            params object[] values
        )
        {
            using (var connection = new NpgsqlConnection (ConfigurationManager.ConnectionStrings["BundleEntities"].ConnectionString))
            using (var command = new NpgsqlCommand (sql, connection))
            {
                // Unnamed parameters bind by position, so the values fill $1, $2 and so on in the
                // order given.
                foreach (var value in values)
                {
                    command.Parameters.Add (new NpgsqlParameter { Value = value });
                }

                connection.Open ();
                // Returns the first column of the first row, such as a COUNT(*) as a long.
                return command.ExecuteScalar ();
            }
        }

        /// <summary>
        /// Stores one version and an item on it for each name, at platform 1 and version 1.
        /// </summary>
        public static BundleVersion Store(
            params string[] names
        )
        {
            using (var library = new RepositoryLibrary ())
            {
                // The version object itself is handed to each item, so the single SaveChanges
                // below stores the version and all its items together.
                var version = library.Get<BundleVersionRepository> ().Create (Guid.NewGuid (), 100, "release");
                foreach (var name in names)
                {
                    library.Get<BundleItemRepository> ().Create (1, name, 1, name + ".bundle", 10, "crc", "manifest", version);
                }

                library.SaveChanges ();
                return version;
            }
        }
    }
}
