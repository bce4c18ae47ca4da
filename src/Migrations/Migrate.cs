/*
 * Applies any pending Entity Framework migrations using the NpgsqlEF migrations configuration,
 * creating a migrator from it and updating only when migrations are pending.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq;
using Sellerix.Bundles.DAL.Repository.NpgsqlEF;

namespace Sellerix.Bundles.DAL.Migrations
{
    public class Migrate
    {
        public static void RunMigrations()
        {
            RunMigrations<Sellerix.Bundles.DAL.Repository.NpgsqlEF.Migrations.Configuration>();
        }

        protected static void RunMigrations<T>() where T : DbMigrationsConfiguration, new()
        {
            var migrator = new DbMigrator(new T());
            // Returns early when nothing is pending; otherwise Update with no target migrates to
            // the latest migration.
            if (!migrator.GetPendingMigrations().Any())
                return;
            migrator.Update();
        }
    }
}
