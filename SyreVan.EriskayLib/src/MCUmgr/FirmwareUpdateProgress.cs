/*
 * Holds two progress values for a firmware update.
 */
namespace SyreVan.EriskayLib.MCUmgr;

public class FirmwareUpdateProgress
{
    public double Upload { get; internal set; }
    public double Update { get; internal set; }
}
