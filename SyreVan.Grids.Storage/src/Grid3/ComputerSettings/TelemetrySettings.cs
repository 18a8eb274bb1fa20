/*
 * Telemetry consent state and identifiers: whether telemetry is on, whether the consent dialog has
 * been shown, an installation id, and the first telemetry version with a flag recording that it
 * was set.
 */
using System.ComponentModel;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public class TelemetrySettings : KeepsUnknownNodesBase
    {
        [DefaultValue(false)]
        public bool IsTelemetryEnabled { get; set; }

        [DefaultValue(false)]
        public bool HasTelemetryDialogBeenDisplayed { get; set; }

        public string ApplicationInstallationId { get; set; }

        public string InitialTelemetryVersion { get; set; }

        public bool InitialTelemetryVersionSet { get; set; }
    }
}
