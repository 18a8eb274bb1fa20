/*
 * Tracks two hardware switches through a notifying characteristic. The factory method finds the
 * characteristic, enables notifications, reads the initial state and builds the listener,
 * returning null on any failure. Each notification is parsed into per-switch states and compared
 * with the previous snapshot. A change in pressed state raises an event carrying the switch index.
 */
using SyreVan.ComponentModel;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Model;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Utils;

public class LakeSwitches : DisposableBase
{
    /// <summary>
    /// Switch i is read from bit i of each of the first four data bytes.
    /// </summary>
    private const int SwitchCount = 2;

    private readonly ILogger _logger;
    private readonly ISLGattCharacteristic _switchCharacteristic;
    private readonly Action<LakeSwitchEvent> _onSwitchEvent;
    /// <summary>
    /// Replaced as a whole on every notification, so the comparison always uses the last complete
    /// snapshot.
    /// </summary>
    private List<LakeSwitchState> _switchState;

    private LakeSwitches(ISLGattCharacteristic switchCharacteristic, List<LakeSwitchState> initialSwitchState,
        Action<LakeSwitchEvent> onSwitchEvent, ILogger logger)
    {
        _switchCharacteristic = switchCharacteristic;
        _switchState = initialSwitchState;
        _onSwitchEvent = onSwitchEvent;
        _logger = logger;

        AddDisposableEventHandler<EventHandler<SLGattValueChangedEventArgs>>(
            h => _switchCharacteristic.ValueChanged += h,
            h => _switchCharacteristic.ValueChanged -= h,
            OnSwitchValueChanged);
    }

    private void OnSwitchValueChanged(object? sender, SLGattValueChangedEventArgs e)
    {
        var newSwitchState = ParseSwitchStates(e.Value, _logger);

        for (var i = 0; i < SwitchCount; i++)
        {
            // Only IsPressed is compared, so changes in the other three flags update the snapshot
            // without raising an event.
            if (newSwitchState[i].IsPressed != _switchState[i].IsPressed)
            {
                _onSwitchEvent(new LakeSwitchEvent(i, newSwitchState[i].IsPressed));
            }
        }

        _switchState = newSwitchState;
    }

    private static List<LakeSwitchState> ParseSwitchStates(byte[] data, ILogger logger)
    {
        var switchState = new List<LakeSwitchState>();

        // Short data is treated as all zeros, so a malformed notification reads as every switch
        // released and raises a release event for any switch that was pressed.
        if (data.Length < 4)
        {
            logger.Error("Invalid switch state data length: {Length}", data.Length);
            data = [0, 0, 0, 0];
        }

        for (var i = 0; i < SwitchCount; i++)
        {
            // Example: with data[0] = 0b10, switch 0 gets false and switch 1 gets true for the
            // first flag; any bytes beyond the fourth are ignored.
            switchState.Add(new LakeSwitchState(
                (data[0] & 1 << i) != 0,
                (data[1] & 1 << i) != 0,
                (data[2] & 1 << i) != 0,
                (data[3] & 1 << i) != 0));
        }

        return switchState;
    }

    public static async Task<LakeSwitches?> CreateLakeSwitchListener(
        ISLBluetoothLEDevice device, Action<LakeSwitchEvent> onSwitchEvent, ILogger logger)
    {
        try
        {
            var switchCharacteristic = await device.GetCharacteristic(
                LakeServiceGuids.LakeService,
                LakeServiceGuids.LakeSwitchCharacteristic,
                nameof(CreateLakeSwitchListener));

            if (switchCharacteristic == null)
            {
                return null;
            }

            // Returns null if notification registration fails, so a listener is never built
            // without notifications.
            if (!await switchCharacteristic.RegisterForNotifications())
            {
                return null;
            }

            var switchState = ParseSwitchStates(
                await switchCharacteristic.ReadBytesAsync(),
                logger);

            // The constructor attaches the change handler, so notifications that arrive before
            // this point are not compared.
            return new LakeSwitches(
                switchCharacteristic,
                switchState,
                onSwitchEvent,
                logger);
        }
        catch (Exception e)
        {
            logger.Error(e, "Failed to create LakeSwitchListener");
            return null;
        }
    }
}
