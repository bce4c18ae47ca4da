namespace Sellerix.Bundles.DAL.Models
{
    using System;

    public class BundleVersion
    {
        public BundleVersion(
        )
        {
        }

        public BundleVersion(
            Guid userId,
            int created,
            string reason
        )
        {
            UserId = userId;
            Created = created;
            Reason = reason;
        }

        public int Id { get; set; }

        public Guid UserId { get; set; }

        /// <summary>
        /// A CustomDate value: seconds since 1970-01-01 UTC.
        /// </summary>
        public int Created { get; set; }

        public string Reason { get; set; }

        /// <summary>
        /// Each argument that is not null replaces its field; null leaves the field as it was.
        /// </summary>
        public void Update(
            Guid? userId,
            int? created,
            string reason
        )
        {
            UserId = userId ?? UserId;
            Created = created ?? Created;
            Reason = reason ?? Reason;
        }
    }
}
