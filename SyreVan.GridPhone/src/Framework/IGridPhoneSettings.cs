/*
 * Read-only choices for audio devices, output volume, echo cancellation, the phone address and
 * whether the SCO server is enabled.
 */
using InTheHand.Net;
using SyreVan.GridPhone.WebRtcPort;

namespace SyreVan.GridPhone.Framework
{
    public interface IGridPhoneSettings
    {
        int AudioOutVolume { get; }

        string AudioOutDevice { get; }

        string AudioInDevice { get; }

        bool IsScoServerEnabled { get; }

        BluetoothAddress Address { get; }

        EchoCancellationMode EchoCancellation { get; }
    }
}
