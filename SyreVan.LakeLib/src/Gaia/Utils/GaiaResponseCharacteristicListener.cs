using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Gaia.Model;
using SyreVan.LakeLib.Utils;
using Serilog;

namespace SyreVan.LakeLib.Gaia.Utils;

public class GaiaResponseCharacteristicListener : DisposableBase
{
    private readonly ILogger _logger;
    private readonly ISLGattCharacteristic _characteristic;

    private readonly ConcurrentBag<GaiaNotificationPacket> _errors;
    private readonly AwaitableConcurrentQueue<GaiaV2GATTPacket> _responses;
    private readonly AwaitableConcurrentQueue<GaiaNotificationPacket> _notifications;

    public GaiaResponseCharacteristicListener(ISLGattCharacteristic characteristic, ILogger logger)
    {
        _logger = logger.ForContext<GaiaResponseCharacteristicListener>();
        _characteristic = characteristic;
        _errors = [];
        _responses = AddDisposable(new AwaitableConcurrentQueue<GaiaV2GATTPacket>(GaiaConstants.GaiaCommandTimeout, logger));
        _notifications =
            AddDisposable(
                new AwaitableConcurrentQueue<GaiaNotificationPacket>(GaiaConstants.GaiaNotificationTimeout, logger));
        AddDisposableEventHandler<EventHandler<SLGattValueChangedEventArgs>>(
            handler => _characteristic.ValueChanged += handler,
            handler => _characteristic.ValueChanged -= handler,
            OnCharacteristicValueChanged);
    }

    /// <summary>
    /// Fetch the next gaia packet result with a command ID matching the expected command from the packet queue
    /// </summary>
    /// <param name="expectedCommand">packet to be matched</param>
    /// <param name="timeoutOverride">Timeout to use for dequeueing. If not given, <see cref="GaiaConstants.GaiaCommandTimeout"/></param>
    /// <returns>The first packet in the response queue that has a CommandID field matching expectedCommand</returns>
    /// <exception cref="TimeoutException">If no response packet can be found after the specified timeout</exception>
    public async Task<GaiaV2GATTPacket> NextMatchingResponse(V2Commands expectedCommand, TimeSpan? timeoutOverride = null)
    {
        return await _responses.DequeueAsync(packet => packet.CommandID == expectedCommand, timeoutOverride);
    }

    /// <summary>
    /// Fetch the next packet from the notification queue with an operation matching the expected operation (or an error packet)
    /// </summary>
    /// <param name="expectedOperation">Operation to be matched with the notification packet</param>
    /// <param name="timeoutOverride">Timeout to use for dequeueing. If not given, <see cref="GaiaConstants.GaiaNotificationTimeout"/></param>
    /// <returns>The first packet in the notification queue with an operation matching expectedOperation or an error code operation</returns>
    /// <exception cref="TimeoutException">If no notification packet can be found after the specified timeout</exception>
    public async Task<GaiaNotificationPacket> NextMatchingNotification(UpdateControlOperations expectedOperation, TimeSpan? timeoutOverride = null)
    {
        var predicate = (GaiaNotificationPacket packet) =>
        {
            return (packet.Operation == expectedOperation ||
                    packet.Operation == UpdateControlOperations.UPGRADE_ERROR_IND ||
                    packet.Operation == UpdateControlOperations.UPGRADE_ERROR_RES);
        };
        return await _notifications.DequeueAsync(predicate, timeoutOverride);
    }

    private void OnCharacteristicValueChanged(object? sender, SLGattValueChangedEventArgs args)
    {
        if (!args.Value.TryParseGaiaPacket(out var packet, _logger)) return;
        if (packet.TryReadUpdateControlNotification(out var controlOp, _logger))
        {
            _logger.Information("Received notification {Notification}", controlOp);
            _notifications.Enqueue(controlOp);
        }
        // Response packets
        else if (packet.Ack)
        {
            _logger.Information("Received response {Packet}", packet);
            _responses.Enqueue(packet);
        }
        else
        {
            _logger.Warning("Received unexpected gaia packet: {Packet}", packet);
        }
    }
}
