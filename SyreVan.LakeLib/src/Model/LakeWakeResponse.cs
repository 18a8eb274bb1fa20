/*
 * States a device reports for a wake request, numbered 0 through 6.
 */
namespace SyreVan.LakeLib.Model;

public enum LakeWakeResponse
{
    STATE_UNDEFINED = 0,
    STATE_LIMBO,
    STATE_CONNECTABLE,
    STATE_DISCOVERABLE,
    STATE_CONNECTED,
    STATE_CALLING,
    STATE_PLAYING
}
