namespace Sellerix.Bundles.DAL.Migrations
{
    using System.Data.Entity.Migrations;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
    public sealed class ChangeBundleItemColumns : DbMigration,
        System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(
            typeof (ChangeBundleItemColumns));

        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202612131825169_ChangeBundleItemColumns"; }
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
            AddColumn("dbo.BundleItems", "FilePath", c => c.String());
            AddColumn("dbo.BundleItems", "ChangedAt", c => c.Int(nullable: false));
            AddColumn("dbo.BundleItems", "Crc", c => c.String());
            AddColumn("dbo.BundleItems", "Manifest", c => c.String());
            DropColumn("dbo.BundleItems", "TextBody");
            DropColumn("dbo.BundleItems", "Priority");
            DropColumn("dbo.BundleItems", "Checksum");
            DropColumn("dbo.BundleItems", "AffectedBundlesString");
        }

        public override void Down()
        {
            AddColumn("dbo.BundleItems", "AffectedBundlesString", c => c.String());
            AddColumn("dbo.BundleItems", "Checksum", c => c.String());
            AddColumn("dbo.BundleItems", "Priority", c => c.Int(nullable: false));
            AddColumn("dbo.BundleItems", "TextBody", c => c.String());
            DropColumn("dbo.BundleItems", "Manifest");
            DropColumn("dbo.BundleItems", "Crc");
            DropColumn("dbo.BundleItems", "ChangedAt");
            DropColumn("dbo.BundleItems", "FilePath");
        }
    }
}
