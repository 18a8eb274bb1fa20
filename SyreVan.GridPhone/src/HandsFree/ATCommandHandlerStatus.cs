/*
 * Run state of an AT command handler: running, finished or timed out.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public enum ATCommandHandlerStatus
    {
        Running, Finished, TimedOut
    }

}
