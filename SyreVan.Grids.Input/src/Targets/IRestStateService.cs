/*
 * Gets and sets a rest flag for each access device type, and raises RestStateChanged with that
 * type.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Targets;

public interface IRestStateService
{
    bool GetRestState(AccessDeviceType deviceType);
    void SetRestState(AccessDeviceType accessType, bool restState);


    event EventHandler<AccessTypeEventArgs> RestStateChanged;
}
