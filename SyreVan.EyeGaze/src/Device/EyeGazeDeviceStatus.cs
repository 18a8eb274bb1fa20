/*
 * Connection states stored in a byte, with translatable labels; the Disconnected label reads as a
 * failure to connect. The aliases share values, and NotConnected equals Disconnecting, not
 * Disconnected.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

public enum EyeGazeDeviceStatus : byte
{
    [Translate("Failed to connect", "Eye Gaze Settings")] Disconnected,
    [Translate("Disconnecting...", "Eye Gaze Settings")] Disconnecting,
    [Translate("Connecting...", "Eye Gaze Settings")] Connecting,
    [Translate("Connected", "Eye Gaze Settings")] Connected,
    Running = Connected,
    Ok = Connected,
    Stopped = Disconnected,
    NotRunning = Disconnected,
    Unknown = Disconnected,
    NotConnected = Disconnecting,
}
