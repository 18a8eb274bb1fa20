/*
 * Event data naming the access device types that changed. A null list means all types changed, so
 * HasChangedForDeviceType returns true for any type asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Targets
{
    public class AccessTypeEventArgs : EventArgs
    {
        private readonly List<AccessDeviceType> _deviceTypes;

        public bool HasChangedForDeviceType(AccessDeviceType deviceType)
        {
            return _deviceTypes == null || _deviceTypes.Contains(deviceType);
        }

        public AccessTypeEventArgs(AccessDeviceType deviceType)
            : this(new[] { deviceType })
        {
        }

        /// <summary>
        /// Leaving deviceTypes null, which is the default, makes the event apply to every device
        /// type.
        /// </summary>
        public AccessTypeEventArgs(IEnumerable<AccessDeviceType> deviceTypes = null)
        {
            _deviceTypes = deviceTypes?.ToList();
        }
    }
}
