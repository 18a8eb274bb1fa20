/*
 * Gives the discovered lake devices and the one currently in use, with events for discovery and
 * for a change of connected device.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.LakeLib.Abstraction
{
    public interface ILakeServices
    {
        ILakeDevice CurrentLakeDevice { get; }

        IEnumerable<ILakeDevice> GetLakeDevices();

        event EventHandler Discovered;

        event EventHandler ConnectedDeviceChanged;
    }
}
