// Stand-in for the Entity Framework 6 provider for Npgsql, which the registry does not serve: the
// provider services that EF resolves for the invariant name "Npgsql", small, for PostgreSQL.
namespace Npgsql
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Core.Common.CommandTrees;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure.DependencyResolution;
    using System.Data.Entity.Migrations.Sql;
    using System.Runtime.CompilerServices;

    public sealed class NpgsqlServices : DbProviderServices
    {
        public static readonly NpgsqlServices Instance = new NpgsqlServices ();

        private NpgsqlServices(
        )
        {
            AddDependencyResolver (new SingletonDependencyResolver<Func<MigrationSqlGenerator>> (
                () => new NpgsqlMigrationSqlGenerator (),
                "Npgsql"));
        }

        /// <summary>
        /// On .NET no config file registers an ADO.NET factory, so the assembly does it when it loads.
        /// </summary>
        [ModuleInitializer]
        internal static void RegisterFactory(
        )
        {
            DbProviderFactories.RegisterFactory ("Npgsql", NpgsqlFactory.Instance);
        }

        protected override string GetDbProviderManifestToken(
            DbConnection connection
        )
        {
            // Returns the fixed token without using the connection, unlike the Npgsql provider,
            // which reads the server version from it.
            return NpgsqlProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(
            string manifestToken
        )
        {
            return new NpgsqlProviderManifest ();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(
            DbProviderManifest providerManifest,
            DbCommandTree commandTree
        )
        {
            var command = new NpgsqlCommand ();
            command.CommandText = new NpgsqlSqlGenerator (command).Generate (commandTree);
            return CreateCommandDefinition (command);
        }

        protected override bool DbDatabaseExists(
            DbConnection connection,
            int? commandTimeout,
            StoreItemCollection storeItemCollection
        )
        {
            if (connection.State == ConnectionState.Open)
            {
                return true;
            }

            try
            {
                connection.Open ();
                connection.Close ();
                return true;
            }
            catch (PostgresException exception) when (exception.SqlState == "3D000")
            {
                return false;
            }
        }
    }
}
