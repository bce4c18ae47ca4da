namespace Sellerix.Bundles.DAL.Migrations
{
    using System;
    using System.Configuration;
    using System.Data;
    using Npgsql;
    using System.Data.Entity.Migrations;
    using Sellerix.Common;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class InitBundleVersionTable : DbMigration, 
        System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(
            typeof (InitBundleVersionTable));
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201710251600249_InitBundleVersionTable"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private static int GetMaxItemVersionAtDb()
        {
            var sqlCommand = "SELECT MAX(\"Version\") FROM dbo.\"BundleItems\"";
            var connectionString = ConfigurationManager.ConnectionStrings["BundleEntities"].ConnectionString;
            try
            {
                using (var connection = new NpgsqlConnection(connectionString))
                {
                    connection.Open();
                    using (var selectCommand = new NpgsqlCommand())
                    {
                        selectCommand.Connection = connection;
                        selectCommand.CommandText = sqlCommand;
                        var result = selectCommand.ExecuteScalar();
                        connection.Close();
                        return Convert.ToInt32(result);
                    }
                }
            }
            catch(Exception)
            {
                return 0;
            }
        }
        
        public override void Up()
        {
            Sql("DELETE FROM dbo.\"BundleItems\" WHERE \"Version\"= 0;");
            var maxItemVersionAtDb = GetMaxItemVersionAtDb();
            if (maxItemVersionAtDb == 0)
                return;
            var now = CustomDate.Now;
            for(var i = 1; i<= maxItemVersionAtDb; ++i)
                Sql(string.Format("Insert into dbo.\"BundleVersions\"(\"UserId\", \"Created\",\"Reason\") values ('{0}', {1},'');",
                    Guid.Empty,
                    now));
        }
        
        public override void Down()
        {
            Sql("TRUNCATE TABLE dbo.\"BundleVersions\";");
        }
    }
}
