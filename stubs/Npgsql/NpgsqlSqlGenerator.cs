// Stand-in for the Entity Framework 6 provider for Npgsql: PostgreSQL from EF's command trees, for
// the queries and saves that this project makes. Anything else throws NotSupportedException.
namespace Npgsql
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core.Common.CommandTrees;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Globalization;
    using System.Linq;

    internal sealed class NpgsqlSqlGenerator
    {
        private readonly NpgsqlCommand command;

        private readonly Dictionary<string, string> aliases = new Dictionary<string, string> ();

        /// <summary>
        /// Values become parameters of the command; with no command they are written as literals.
        /// </summary>
        public NpgsqlSqlGenerator(
            NpgsqlCommand command
        )
        {
            this.command = command;
        }

        public string Generate(
            DbCommandTree tree
        )
        {
            switch (tree)
            {
                case DbQueryCommandTree query:
                    foreach (var parameter in query.Parameters)
                    {
                        command.Parameters.Add (new NpgsqlParameter { ParameterName = parameter.Key });
                    }

                    return Select (query.Query);
                case DbInsertCommandTree insert:
                    return "INSERT INTO " + From (insert.Target)
                        + " (" + string.Join (", ", insert.SetClauses.Cast<DbSetClause> ().Select (set => Column (set.Property))) + ")"
                        + " VALUES (" + string.Join (", ", insert.SetClauses.Cast<DbSetClause> ().Select (set => Sql (set.Value))) + ")"
                        + Returning (insert.Returning);
                case DbUpdateCommandTree update:
                    return "UPDATE " + From (update.Target)
                        + " SET " + string.Join (", ", update.SetClauses.Cast<DbSetClause> ().Select (set => Column (set.Property) + " = " + Sql (set.Value)))
                        + " WHERE " + Sql (update.Predicate)
                        + Returning (update.Returning);
                case DbDeleteCommandTree delete:
                    return "DELETE FROM " + From (delete.Target) + " WHERE " + Sql (delete.Predicate);
            }

            throw new NotSupportedException (tree.GetType ().Name);
        }

        public static string Quote(
            string name
        )
        {
            return "\"" + name.Replace ("\"", "\"\"") + "\"";
        }

        public static string Literal(
            object value
        )
        {
            switch (value)
            {
                case string text:
                    return "'" + text.Replace ("'", "''") + "'";
                case byte[] bytes:
                    return "decode('" + Convert.ToHexString (bytes) + "', 'hex')";
                case IFormattable number:
                    return number.ToString (null, CultureInfo.InvariantCulture);
            }

            throw new NotSupportedException ("Literal of " + value.GetType ());
        }

        private static string Table(
            EntitySetBase set
        )
        {
            return Quote (set.Schema) + "." + Quote (set.Table ?? set.Name);
        }

        private static string Column(
            DbExpression property
        )
        {
            return Quote (((DbPropertyExpression) property).Property.Name);
        }

        private string Returning(
            DbExpression returning
        )
        {
            return returning == null ? "" : " RETURNING " + Columns (returning);
        }

        private string From(
            DbExpression input,
            string name
        )
        {
            var source = input is DbScanExpression scan ? Table (scan.Target) : "(" + Select (input) + ")";
            return source + " AS " + Quote (name);
        }

        private string From(
            DbExpressionBinding input
        )
        {
            return From (input.Expression, input.VariableName);
        }

        private string Columns(
            DbExpression projection
        )
        {
            if (projection is DbNewInstanceExpression row && row.ResultType.EdmType is RowType rowType)
            {
                return string.Join (", ", row.Arguments.Zip (rowType.Properties, (argument, property) => Sql (argument) + " AS " + Quote (property.Name)));
            }

            return Sql (projection) + " AS \"X\"";
        }

        /// <summary>
        /// A whole SELECT statement for an expression that gives a collection.
        /// </summary>
        private string Select(
            DbExpression expression
        )
        {
            switch (expression)
            {
                case DbScanExpression scan:
                    return "SELECT * FROM " + Table (scan.Target);
                case DbFilterExpression filter:
                    return "SELECT * FROM " + From (filter.Input) + " WHERE " + Sql (filter.Predicate);
                case DbProjectExpression project:
                    return "SELECT " + Columns (project.Projection) + " FROM " + From (project.Input);
                case DbSortExpression sort:
                    return "SELECT * FROM " + From (sort.Input) + " ORDER BY "
                        + string.Join (", ", sort.SortOrder.Select (key => Sql (key.Expression) + (key.Ascending ? "" : " DESC")));
                case DbLimitExpression limit:
                    return Select (limit.Argument) + " LIMIT " + Sql (limit.Limit);
                case DbNewInstanceExpression collection:
                    return string.Join (" UNION ALL ", collection.Arguments.Select (element => "SELECT " + Columns (element)));
                case DbGroupByExpression group:
                    aliases[group.Input.GroupVariableName] = group.Input.VariableName;
                    var names = ((RowType) ((CollectionType) group.ResultType.EdmType).TypeUsage.EdmType).Properties;
                    var keys = group.Keys.Select (Sql).ToList ();
                    var columns = keys
                        .Concat (group.Aggregates.Select (Aggregate))
                        .Zip (names, (column, name) => column + " AS " + Quote (name.Name));
                    return "SELECT " + string.Join (", ", columns)
                        + " FROM " + From (group.Input.Expression, group.Input.VariableName)
                        + (keys.Count == 0 ? "" : " GROUP BY " + string.Join (", ", keys));
            }

            // Joins, Skip, Distinct and other collection expressions throw here, while the Npgsql
            // provider translates them.
            throw new NotSupportedException (expression.ExpressionKind.ToString ());
        }

        private string Aggregate(
            DbAggregate aggregate
        )
        {
            var function = ((DbFunctionAggregate) aggregate).Function.Name;
            if (function != "Count" && function != "BigCount")
            {
                // Only Count and BigCount are written; Sum, Min, Max and Avg throw here, while the
                // Npgsql provider translates them.
                throw new NotSupportedException ("Aggregate " + function);
            }

            var count = "COUNT(" + (((DbFunctionAggregate) aggregate).Distinct ? "DISTINCT " : "") + Sql (aggregate.Arguments[0]) + ")";
            return function == "Count" ? count + "::int4" : count;
        }

        /// <summary>
        /// A scalar expression.
        /// </summary>
        private string Sql(
            DbExpression expression
        )
        {
            switch (expression)
            {
                case DbConstantExpression constant:
                    if (command == null)
                    {
                        return Literal (constant.Value);
                    }

                    var parameter = command.Parameters.AddWithValue ("v" + command.Parameters.Count, constant.Value);
                    return "@" + parameter.ParameterName;
                case DbNullExpression _:
                    return "NULL";
                case DbParameterReferenceExpression reference:
                    return "@" + reference.ParameterName;
                case DbVariableReferenceExpression variable:
                    return Quote (aliases.TryGetValue (variable.VariableName, out var alias) ? alias : variable.VariableName);
                case DbPropertyExpression property:
                    return Sql (property.Instance) + "." + Quote (property.Property.Name);
                case DbComparisonExpression comparison:
                    return "(" + Sql (comparison.Left) + " " + Operator (comparison.ExpressionKind) + " " + Sql (comparison.Right) + ")";
                case DbAndExpression and:
                    return "(" + Sql (and.Left) + " AND " + Sql (and.Right) + ")";
                case DbOrExpression or:
                    return "(" + Sql (or.Left) + " OR " + Sql (or.Right) + ")";
                case DbNotExpression not:
                    return "(NOT " + Sql (not.Argument) + ")";
                case DbIsNullExpression isNull:
                    return "(" + Sql (isNull.Argument) + " IS NULL)";
                case DbCaseExpression @case:
                    return "CASE" + string.Concat (@case.When.Zip (@case.Then, (when, then) => " WHEN " + Sql (when) + " THEN " + Sql (then)))
                        + " ELSE " + Sql (@case.Else) + " END";
                case DbCastExpression cast:
                    return "CAST(" + Sql (cast.Argument) + " AS "
                        + NpgsqlProviderManifest.StoreTypeName (((PrimitiveType) cast.ResultType.EdmType).PrimitiveTypeKind) + ")";
                case DbElementExpression element:
                    return "(" + Select (element.Argument) + ")";
                case DbIsEmptyExpression isEmpty:
                    return "(NOT EXISTS (" + Select (isEmpty.Argument) + "))";
            }

            // Function calls, LIKE and arithmetic expressions reach this throw in this stub, while
            // the Npgsql provider translates them.
            throw new NotSupportedException (expression.ExpressionKind.ToString ());
        }

        private static string Operator(
            DbExpressionKind kind
        )
        {
            switch (kind)
            {
                case DbExpressionKind.Equals:
                    return "=";
                case DbExpressionKind.NotEquals:
                    return "<>";
                case DbExpressionKind.LessThan:
                    return "<";
                case DbExpressionKind.LessThanOrEquals:
                    return "<=";
                case DbExpressionKind.GreaterThan:
                    return ">";
                case DbExpressionKind.GreaterThanOrEquals:
                    return ">=";
            }

            throw new NotSupportedException (kind.ToString ());
        }
    }
}
