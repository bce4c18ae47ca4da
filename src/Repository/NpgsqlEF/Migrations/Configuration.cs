/*
 * Configures code-first migrations for NpgsqlEFContext: automatic migrations are off, so each
 * schema change needs an explicit migration class in the named namespace, and seeding does
 * nothing.
 */
namespace Sellerix.Bundles.DAL.Repository.NpgsqlEF.Migrations
{
    using System.Data.Entity.Migrations;
    using DBHelpers;

    internal sealed class Configuration : DbMigrationsConfiguration <NpgsqlEFContext>
    {
        public Configuration(
        )
        {
            AutomaticMigrationsEnabled = false;
            MigrationsNamespace = "Sellerix.Bundles.DAL.Migrations";
        }

        protected override void Seed(
            NpgsqlEFContext context
        )
        {
        }
    }
}
