// Stand-in for the Entity Framework 6 provider for Npgsql: the store types and their EDM mapping.
namespace Npgsql
{
    using System;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.IO;
    using System.Xml;

    internal sealed class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "PostgreSQL";

        private const string Fixed =
            "<Unicode DefaultValue=\"true\" Constant=\"true\" />" +
            "<FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>";

        /// <summary>
        /// Declares nine store types; the Npgsql provider's manifest also has types such as
        /// numeric, float4, float8, date and timestamptz, which this stub lacks.
        /// </summary>
        private const string Xml =
            "<ProviderManifest Namespace=\"Npgsql\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>" +
            "<Type Name=\"int2\" PrimitiveTypeKind=\"Int16\" />" +
            "<Type Name=\"int4\" PrimitiveTypeKind=\"Int32\" />" +
            "<Type Name=\"int8\" PrimitiveTypeKind=\"Int64\" />" +
            "<Type Name=\"bool\" PrimitiveTypeKind=\"Boolean\" />" +
            "<Type Name=\"uuid\" PrimitiveTypeKind=\"Guid\" />" +
            "<Type Name=\"timestamp\" PrimitiveTypeKind=\"DateTime\"><FacetDescriptions>" +
            "<Precision DefaultValue=\"6\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "<Type Name=\"text\" PrimitiveTypeKind=\"String\"><FacetDescriptions>" +
            "<MaxLength DefaultValue=\"1073741823\" Constant=\"true\" />" + Fixed +
            "<Type Name=\"varchar\" PrimitiveTypeKind=\"String\"><FacetDescriptions>" +
            "<MaxLength Minimum=\"1\" Maximum=\"10485760\" DefaultValue=\"10485760\" Constant=\"false\" />" + Fixed +
            "<Type Name=\"bytea\" PrimitiveTypeKind=\"Binary\"><FacetDescriptions>" +
            "<MaxLength DefaultValue=\"1073741823\" Constant=\"true\" />" +
            "<FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "</Types></ProviderManifest>";

        public NpgsqlProviderManifest(
        ) : base (XmlReader.Create (new StringReader (Xml)))
        {
        }

        /// <summary>
        /// The store type that keeps values of an EDM primitive kind.
        /// </summary>
        public static string StoreTypeName(
            PrimitiveTypeKind kind
        )
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.Int16:
                    return "int2";
                case PrimitiveTypeKind.Int32:
                    return "int4";
                case PrimitiveTypeKind.Int64:
                    return "int8";
                case PrimitiveTypeKind.Boolean:
                    return "bool";
                case PrimitiveTypeKind.Guid:
                    return "uuid";
                case PrimitiveTypeKind.DateTime:
                    return "timestamp";
                case PrimitiveTypeKind.String:
                    return "text";
                case PrimitiveTypeKind.Binary:
                    return "bytea";
            }

            // Decimal, Double, Single and DateTimeOffset kinds throw here, while the Npgsql
            // provider maps them to store types.
            throw new NotSupportedException ("EDM type " + kind);
        }

        public override TypeUsage GetEdmType(
            TypeUsage storeType
        )
        {
            var edmType = PrimitiveType.GetEdmPrimitiveType (((PrimitiveType) storeType.EdmType).PrimitiveTypeKind);
            if (storeType.EdmType.Name == "varchar")
            {
                return TypeUsage.CreateStringTypeUsage (edmType, true, false, (int) storeType.Facets["MaxLength"].Value);
            }

            return TypeUsage.CreateDefaultTypeUsage (edmType);
        }

        public override TypeUsage GetStoreType(
            TypeUsage edmType
        )
        {
            var kind = ((PrimitiveType) edmType.EdmType).PrimitiveTypeKind;
            if (kind == PrimitiveTypeKind.String
                && edmType.Facets.TryGetValue ("MaxLength", false, out var maxLength)
                && !maxLength.IsUnbounded
                && maxLength.Value != null)
            {
                return TypeUsage.CreateStringTypeUsage (
                    StoreTypeNameToStorePrimitiveType["varchar"], true, false, (int) maxLength.Value);
            }

            return TypeUsage.CreateDefaultTypeUsage (StoreTypeNameToStorePrimitiveType[StoreTypeName (kind)]);
        }

        protected override XmlReader GetDbInformation(
            string informationType
        )
        {
            // Throws for every information type, whereas the Npgsql provider returns its store
            // schema definition and mapping for EF.
            throw new NotSupportedException (informationType);
        }
    }
}
