namespace Sellerix.Bundles.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class InitBundleDB : DbMigration,
        System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(
            typeof (InitBundleDB));
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201702211020550_InitBundleDB"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.BundleItems",
                c => new
                    {
                        Platform = c.Short(nullable: false),
                        Name = c.String(nullable: false, maxLength: 128),
                        Version = c.Int(nullable: false),
                        TextBody = c.String(),
                        Priority = c.Int(nullable: false),
                        Checksum = c.String(),
                        AffectedBundlesString = c.String(),
                    })
                .PrimaryKey(t => new {t.Platform, t.Name, t.Version});
            
        }
        
        public override void Down()
        {
            DropTable("dbo.BundleItems");
        }
    }
}
