/*
 * Lets a feature react after a device reboot; EriskayButtons uses it to restart its listener.
 */
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Abstraction;

internal interface INotifyReboot
{
    Task OnReboot();
}
