/*
 * Checks that the migrations build the dbo schema and can be run again, and that moving up from
 * the InitBundleDB migration turns existing item rows into versions. Each test drops and recreates
 * the schema without migrating. It then migrates through Migrate.RunMigrations or a DbMigrator and
 * reads the results with raw scalar queries.
 */
namespace Sellerix.Bundles.DAL.Tests
{
    using System.Data.Entity.Migrations;
    using Migrations;
    using Repository.NpgsqlEF.Migrations;
    using Xunit;

    public class MigrationTests
    {
        /// <summary>
        /// Counts the foreign keys from BundleItems to BundleVersions whose delete action is
        /// cascade ('c'); one such key is expected.
        /// </summary>
        private const string CascadingForeignKeys =
            "SELECT COUNT(*) FROM pg_constraint WHERE contype = 'f' AND confdeltype = 'c'"
            + " AND conrelid = 'dbo.\"BundleItems\"'::regclass AND confrelid = 'dbo.\"BundleVersions\"'::regclass";

        private const string Migrations = "SELECT COUNT(*) FROM dbo.\"__MigrationHistory\"";

        [Fact]
        public void RunMigrations_BuildsTheSchemaOnce(
        )
        {
            TestDatabase.Reset (migrate: false);

            Migrate.RunMigrations ();
            Assert.Equal (1L, TestDatabase.Scalar (CascadingForeignKeys));
            // A second run must leave the history count at six and leave no pending migrations, so
            // a rerun applies nothing.
            Assert.Equal (6L, TestDatabase.Scalar (Migrations));

            Migrate.RunMigrations ();
            Assert.Equal (6L, TestDatabase.Scalar (Migrations));
            Assert.Empty (new DbMigrator (new Configuration ()).GetPendingMigrations ());
        }

        [Fact]
        public void RunMigrations_FromInitBundleDB_MakesOneVersionPerItemVersion(
        )
        {
            TestDatabase.Reset (migrate: false);
            new DbMigrator (new Configuration ()).Update ("InitBundleDB");
            // Adds items at versions 0 through 3 under one platform and name. After migrating, the
            // test expects three versions and three items, with none left at version 0.
            for (var version = 0; version <= 3; ++version)
            {
                TestDatabase.Scalar (
                    "INSERT INTO dbo.\"BundleItems\" (\"Platform\", \"Name\", \"Version\", \"Priority\") VALUES ($1, $2, $3, $4)",
                    (short) 1, "item", version, 0);
            }

            Migrate.RunMigrations ();

            Assert.Equal (3L, TestDatabase.Scalar ("SELECT COUNT(*) FROM dbo.\"BundleVersions\""));
            Assert.Equal (3L, TestDatabase.Scalar ("SELECT COUNT(*) FROM dbo.\"BundleItems\""));
            Assert.Equal (0L, TestDatabase.Scalar ("SELECT COUNT(*) FROM dbo.\"BundleItems\" WHERE \"Version\" = $1", 0));
        }
    }
}
