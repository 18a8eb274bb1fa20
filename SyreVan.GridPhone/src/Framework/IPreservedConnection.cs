/*
 * Marks a connection that can be told to refresh an idle link.
 */
namespace SyreVan.GridPhone.Framework
{
    public interface IPreservedConnection
    {
        void KeepAlive();
    }
}
