/*
 * Empty interface for the bundle item repository; it declares no members.
 */
namespace Sellerix.Bundles.DAL.Repository
{
    public interface IBundleItemRepository
    {
    }
}
