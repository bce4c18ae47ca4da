/*
 * Entity Framework context for the bundle tables on PostgreSQL through Npgsql, exposing bundle
 * versions and bundle items to repositories through its interface. The static constructor switches
 * off database initialization for this context type, so the schema is never created or checked on
 * startup. Each instance turns lazy loading on, and entities map to the dbo schema by default.
 */
namespace Sellerix.Bundles.DAL.Repository.NpgsqlEF.DBHelpers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Npgsql;

    using Models;

    public interface INpgsqlEFContext
        : Sellerix.DAL.Repositories.DbHelper.IEFDbContext
    {
        DbSet <BundleVersion> BundleVersions { get; set; }
        DbSet <BundleItem> BundleItems { get; set; }
    }

    public class NpgsqlEFContext :
        Sellerix.DAL.Repositories.DbHelper.BaseEntityContext,
        INpgsqlEFContext
    {
        public class Initializer : IDatabaseInitializer <NpgsqlEFContext>
        {
            public void InitializeDatabase(
                NpgsqlEFContext context
            )
            {
            }
        }

        static NpgsqlEFContext(
        )
        {
            Database.SetInitializer <NpgsqlEFContext> (null);
        }

        public NpgsqlEFContext(
        ) : this ("BundleEntities")
        {
        }

        public NpgsqlEFContext(
            string nameOrConnectionString
        ) : base (nameOrConnectionString)
        {
            this.Configuration.LazyLoadingEnabled = true;
        }

        public DbSet <BundleVersion> BundleVersions { get; set; }
        public DbSet <BundleItem> BundleItems { get; set; }

        protected override void OnModelCreating(
            DbModelBuilder modelBuilder
        )
        {
            base.OnModelCreating (modelBuilder);
            modelBuilder.HasDefaultSchema ("dbo");
        }

        protected override object[] CreateParameters(
            Dictionary <string, object> dictionary
        )
        {
            // Each dictionary pair becomes one Npgsql parameter named by its key, in the
            // dictionary's enumeration order; for example {"name": "a", "v": 2} yields two
            // parameters, and an empty dictionary yields an empty array.
            return dictionary
                .Select (x => (object) new NpgsqlParameter (x.Key, x.Value))
                .ToArray ();
        }

        public static NpgsqlEFContext Create(
        )
        {
            return new NpgsqlEFContext ();
        }
    }
}
