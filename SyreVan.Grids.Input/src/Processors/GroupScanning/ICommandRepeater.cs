/*
 * Repeats the last commands for the given access method.
 */
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.GroupScanning;

public interface ICommandRepeater
{
    void RepeatLastCommands(UserAccessMethod accessMethod);
}
