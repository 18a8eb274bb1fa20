/*
 * Event handler type carrying ObexServiceRequestEventArgs, which names the sending device.
 */
namespace SyreVan.GridPhone.ObexFramework
{
    public delegate void ObexRequestEvent(object sender, ObexServiceRequestEventArgs e);
}
