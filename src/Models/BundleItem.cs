/*
 * Describes one stored bundle file, keyed by platform, name and version, with its path, change
 * time, checksum text and manifest, and a link to the BundleVersion whose Id equals Version. The
 * three-argument constructor fills only the key, the longer one chains to it and sets the rest,
 * and Update overwrites only the fields it is given a non-null value for.
 */
namespace Sellerix.Bundles.DAL.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class BundleItem
    {
        public BundleItem(
        )
        {
        }

        public BundleItem(
            byte platform,
            string name,
            int version
        )
        {
            Platform = platform;
            Name = name;
            Version = version;
        }

        public BundleItem(
            byte platform,
            string name,
            int version,
            string filePath,
            int changedAt,
            string crc,
            string manifest,
            BundleVersion bundleVersions
        ) : this (platform, name, version)
        {
            FilePath = filePath;
            ChangedAt = changedAt;
            Crc = crc;
            Manifest = manifest;
            BundleVersions = bundleVersions;
        }

        /// <summary>
        /// Platform, Name and Version together form a composite key, and EF needs these Column
        /// orders to know the sequence of its parts.
        /// </summary>
        [Key, Column (Order = 0)]
        public byte Platform { get; set; }

        [Key, Column (Order = 1)]
        public string Name { get; set; }

        [Key, Column (Order = 2)]
        public int Version { get; set; }

        public string FilePath { get; set; }

        /// <summary>
        /// Program stores CustomDate.Now here, a count of seconds held in an int, like
        /// BundleVersion.Created.
        /// </summary>
        public int ChangedAt { get; set; }

        public string Crc { get; set; }

        public string Manifest { get; set; }

        /// <summary>
        /// The foreign key is the Version key column itself, so an item always refers to the
        /// version whose Id equals its own Version.
        /// </summary>
        [ForeignKey ("Version")]
        public virtual BundleVersion BundleVersions { get; set; }

        /// <summary>
        /// Each argument that is not null replaces its field; null leaves the field as it was.
        /// </summary>
        public void Update(
            string filePath,
            int? changedAt,
            string crc,
            string manifest,
            BundleVersion bundleVersions
        )
        {
            // Because null means keep, these string fields cannot be cleared to null through
            // Update; passing "" sets them to empty instead.
            FilePath = filePath ?? FilePath;
            // changedAt is int? so that 0 can still be written: Update(null, 0, null, null, null)
            // sets ChangedAt to 0, while null keeps the old value.
            ChangedAt = changedAt ?? ChangedAt;
            Crc = crc ?? Crc;
            Manifest = manifest ?? Manifest;
            BundleVersions = bundleVersions ?? BundleVersions;
        }
    }
}
