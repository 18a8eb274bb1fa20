/*
 * Root serializable object for per-computer settings, grouping the access-device, general and
 * telemetry sections. The constructor creates all three, so none is null on a fresh instance, and
 * as an IStorageContainer it reports only itself as the file to save.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class ComputerSettings : SerializableBase<ComputerSettings>, IStorageContainer
    {
        public AccessDevicesSettings AccessDevicesSettings { get; set; }

        public GeneralSettings GeneralSettings { get; set; }

        public TelemetrySettings TelemetrySettings { get; set; }

        public ComputerSettings()
        {
            AccessDevicesSettings = new AccessDevicesSettings { };
            GeneralSettings = new GeneralSettings { };
            TelemetrySettings = new TelemetrySettings { };
        }

        /// <summary>
        /// This is an explicit interface implementation, so GetFiles is reachable only through an
        /// IStorageContainer reference. The iterator yields one item.
        /// </summary>
        IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
        {
            // This Serializable class corresponds to a single file. No associated resource files
            // are saved.
            yield return this;
        }
    }
}
