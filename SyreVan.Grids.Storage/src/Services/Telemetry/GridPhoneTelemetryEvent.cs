/*
 * Names five phone telemetry events: connect, disconnect, call start, call end and settings
 * change.
 */
namespace SyreVan.Grids.Storage.Services.Telemetry
{
    public enum GridPhoneTelemetryEvent
    {
        Connected,
        Disconnected,
        CallStart,
        CallEnd,
        SettingsChanged
    }
}
