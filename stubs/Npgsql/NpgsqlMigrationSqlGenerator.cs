// Stand-in for the Entity Framework 6 provider for Npgsql: PostgreSQL for the migration operations
// that this project's migrations and EF's history table need. Anything else throws
// NotSupportedException.
namespace Npgsql
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Migrations.Model;
    using System.Data.Entity.Migrations.Sql;
    using System.Linq;

    internal sealed class NpgsqlMigrationSqlGenerator : MigrationSqlGenerator
    {
        public override IEnumerable<MigrationStatement> Generate(
            IEnumerable<MigrationOperation> migrationOperations,
            string providerManifestToken
        )
        {
            return migrationOperations
                .SelectMany (Sql)
                .Select (sql => new MigrationStatement { Sql = sql })
                .ToList ();
        }

        private static IEnumerable<string> Sql(
            MigrationOperation operation
        )
        {
            switch (operation)
            {
                case CreateTableOperation create:
                    var key = create.PrimaryKey == null
                        ? ""
                        : ", CONSTRAINT " + NpgsqlSqlGenerator.Quote (create.PrimaryKey.Name) + " PRIMARY KEY (" + Names (create.PrimaryKey.Columns) + ")";
                    return new[] { "CREATE TABLE " + Name (create.Name) + " (" + string.Join (", ", create.Columns.Select (column => Column (column, false))) + key + ")" };
                case DropTableOperation drop:
                    return new[] { "DROP TABLE " + Name (drop.Name) };
                case AddForeignKeyOperation foreignKey:
                    return new[]
                    {
                        "ALTER TABLE " + Name (foreignKey.DependentTable) + " ADD CONSTRAINT " + NpgsqlSqlGenerator.Quote (foreignKey.Name)
                            + " FOREIGN KEY (" + Names (foreignKey.DependentColumns) + ") REFERENCES " + Name (foreignKey.PrincipalTable)
                            + " (" + Names (foreignKey.PrincipalColumns) + ")" + (foreignKey.CascadeDelete ? " ON DELETE CASCADE" : "")
                    };
                case DropForeignKeyOperation foreignKey:
                    return new[] { "ALTER TABLE " + Name (foreignKey.DependentTable) + " DROP CONSTRAINT " + NpgsqlSqlGenerator.Quote (foreignKey.Name) };
                case AddColumnOperation add:
                    return new[] { "ALTER TABLE " + Name (add.Table) + " ADD COLUMN " + Column (add.Column, true) };
                case DropColumnOperation drop:
                    return new[] { "ALTER TABLE " + Name (drop.Table) + " DROP COLUMN " + NpgsqlSqlGenerator.Quote (drop.Name) };
                case SqlOperation sql:
                    return new[] { sql.Sql };
                case HistoryOperation history:
                    return history.CommandTrees.Select (tree => new NpgsqlSqlGenerator (null).Generate (tree));
            }

            // Operations such as RenameColumnOperation, AlterColumnOperation,
            // RenameTableOperation, CreateIndexOperation and DropIndexOperation reach this throw
            // in this stub, while the Npgsql provider's generator writes SQL for them.
            throw new NotSupportedException (operation.GetType ().Name);
        }

        private static string Name(
            string name
        )
        {
            return string.Join (".", name.Split ('.', 2).Select (NpgsqlSqlGenerator.Quote));
        }

        private static string Names(
            IEnumerable<string> columns
        )
        {
            return string.Join (", ", columns.Select (NpgsqlSqlGenerator.Quote));
        }

        /// <summary>
        /// A NOT NULL column added to a table that may hold rows gets its CLR default when it has
        /// no default of its own.
        /// </summary>
        private static string Column(
            ColumnModel column,
            bool added
        )
        {
            var type = column.Type == PrimitiveTypeKind.String && column.MaxLength != null
                ? "varchar(" + column.MaxLength + ")"
                : column.IsIdentity
                    ? (column.Type == PrimitiveTypeKind.Int64 ? "bigserial" : "serial")
                    : NpgsqlProviderManifest.StoreTypeName (column.Type);
            var sql = NpgsqlSqlGenerator.Quote (column.Name) + " " + type;
            if (column.IsNullable == false)
            {
                sql += " NOT NULL";
            }

            if (column.DefaultValueSql != null)
            {
                return sql + " DEFAULT " + column.DefaultValueSql;
            }

            if (column.DefaultValue != null || (added && column.IsNullable == false && !column.IsIdentity))
            {
                return sql + " DEFAULT " + NpgsqlSqlGenerator.Literal (column.DefaultValue ?? column.ClrDefaultValue);
            }

            return sql;
        }
    }
}
