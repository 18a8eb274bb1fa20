/*
 * Sends a byte buffer to a GATT characteristic as a windowed segment exchange: Reset, then
 * Synchronize, then streamed data segments while acknowledgements are consumed, then a closing
 * Reset. The ValueChanged handler parses each notification into a segment and pushes it into a
 * shared awaitable queue. The send loop drains that queue either without blocking or with a
 * timeout. Window and sequence bookkeeping is delegated to RWCPSendDataRequest, while this class
 * slices the input into chunks, wraps each with the supplied packet factory and writes segments.
 * Only one SendData may run at a time, enforced by a lock-protected flag.
 */
using SyreVan.ComponentModel;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Utils;
using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.RWCP;

public class RWCPCharacteristic : DisposableBase
{
    private readonly ILogger _logger;
    private readonly int _maxWindowSize;
    private readonly ushort _maxDataPayloadSize;
    private readonly Func<byte[], bool, byte[]> _createPacket;
    private readonly ISLGattCharacteristic _characteristic;
    private readonly AwaitableConcurrentQueue<RWCPSegment> _responses;
    private bool _isSingleRequestRunning = false;
    private readonly object _singleSendRequestLock = new();

    public RWCPCharacteristic(
        ISLGattCharacteristic characteristic,
        Func<byte[], bool, byte[]> createPacket,
        ushort maxDataPayloadSize,
        ILogger logger,
        int maxWindowSize = RWCPConstants.RWCP_WINDOW_MAX)
    {
        _createPacket = createPacket;
        _characteristic = characteristic;
        _maxDataPayloadSize = maxDataPayloadSize;
        _logger = logger.ForContext<RWCPCharacteristic>();
        _maxWindowSize = maxWindowSize;
        // The 2000 ms default timeout applies to the data loop's parameterless DequeueAsync calls;
        // the queue is registered for disposal with this object.
        _responses = AddDisposable(new AwaitableConcurrentQueue<RWCPSegment>(
            RWCPConstants.RWCP_DATA_TIMEOUT_MS_NORMAL, logger));

        // Both the subscribe and unsubscribe lambdas are handed to the base class, so incoming
        // notifications reach the queue for as long as the subscription lasts.
        AddDisposableEventHandler<EventHandler<SLGattValueChangedEventArgs>>(
            h => _characteristic.ValueChanged += h,
            h => _characteristic.ValueChanged -= h,
            OnCharacteristicValueChanged);
    }

    /// <summary>
    /// Send a byte array of data over RWCP to a characteristic
    /// </summary>
    /// <param name="data">Data to send</param>
    /// <param name="onPayloadProcessed">Called with each RWCP sequence completed</param>
    /// <param name="isLastRequest">Was this the last request, send an EndData opcode</param>
    public async Task<bool> SendData(byte[] data, Action<uint> onPayloadProcessed, bool isLastRequest)
    {
        // The flag is checked and set under the lock, so a second concurrent caller throws before
        // anything is written; that throw sits outside the try and reaches the caller instead of
        // becoming false.
        lock (_singleSendRequestLock)
        {
            if (_isSingleRequestRunning)
            {
                throw new NotImplementedException(
                    "RWCPCharacteristic currently only supports a single send data request at a time");
            }

            _isSingleRequestRunning = true;
        }

        // Any exception from the exchange is logged and turned into a false result, and the flag
        // is cleared in finally, so a failed send does not block later ones.
        try
        {
            return await SendDataInternal(data, onPayloadProcessed, isLastRequest);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "RWCPCharacteristic failed to send data");
        }
        finally
        {
            lock (_singleSendRequestLock)
            {
                _isSingleRequestRunning = false;
            }
        }

        return false;
    }

    private async Task<bool> SendDataInternal(byte[] data, Action<uint> onPayloadProcessed, bool isLastRequest)
    {
        var request = new RWCPSendDataRequest(_logger, _maxWindowSize);
        using var reader = new BinaryReader(new MemoryStream(data));

        _logger.Information("Beginning RWCP send data request for {Length} bytes", data.Length);

        // Reset and Synchronize must each be acknowledged by a segment with the same opcode within
        // 1500 ms before any data is queued.
        if (!await SendRWCPOperation(request.CreateNextSegment(RWCPOpCode.Reset)))
        {
            return false;
        }

        if (!await SendRWCPOperation(request.CreateNextSegment(RWCPOpCode.Synchronize)))
        {
            return false;
        }

        // Each pass enqueues at most one chunk, handles at most one response and writes at most
        // one segment, looping until the request reports completion.
        do
        {
            // Populate request send queue
            if (reader.BaseStream.Position < reader.BaseStream.Length && !request.IsDataToSendQueueFull)
            {
                var dataRemaining = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
                // Example: 500 bytes with a 200-byte maximum give chunks of 200, 200 and 100, and
                // only the last has 100 <= 200 and so is flagged as the end when isLastRequest is
                // set.
                var dataChunkSize = Math.Min(dataRemaining, _maxDataPayloadSize);
                var isEndOfRequest = isLastRequest && dataRemaining <= _maxDataPayloadSize;
                var requestPayload = _createPacket(reader.ReadBytes(dataChunkSize), isEndOfRequest);

                request.EnqueueDataToSend(requestPayload);
            }

            // Wait for response, if any. If sent queue is full wait for space to free up
            if (!_responses.TryDequeue(out var response))
            {
                // Wait until we can free up space to enqueue more, or for the last acknowledgements
                if ((request.IsSentDataQueueFull || request.IsDataToSendQueueEmpty) && (response = await _responses.DequeueAsync()) == null)
                {
                    // Failed to get next response in time, fail
                    return false;
                }
            }

            // Response is null when nothing was waiting and the loop had no need to block, meaning
            // the sent queue has room and chunks are still pending; a blocking wait that times out
            // ends the send with false.
            if (response != null)
            {
                request.HandleResponse(response);
            }

            // Send next segment in queue, if window size allows
            if (request.TryDequeueDataToSend(out var nextSegment) && !await WriteRWCPSegment(nextSegment))
            {
                // Write failure
                return false;
            }

            // Progress is the number of input bytes read so far, not the number acknowledged, and
            // the same value may be reported on several passes.
            onPayloadProcessed(((uint)reader.BaseStream.Position));
        } while (!request.IsComplete);

        _logger.Information("Completed RWCP request, {ResentPackets} resent packets.", request.ResentPackets);

        // The closing Reset's acknowledgement decides the overall result.
        return await SendRWCPOperation(request.CreateNextSegment(RWCPOpCode.Reset));
    }

    private async Task<bool> SendRWCPOperation(RWCPSegment segment)
    {
        if (!await WriteRWCPSegment(segment))
        {
            return false;
        }

        // While waiting, segments with another opcode are discarded by the predicate. A timeout
        // yields null and thus false, and GetTimeout throws for any opcode other than Data,
        // Synchronize or Reset.
        return await _responses.DequeueAsync(
            r => r.OpCode == segment.OpCode,
            segment.OpCode.GetTimeout()) != null;
    }

    private async Task<bool> WriteRWCPSegment(RWCPSegment segment)
    {
        _logger.Information("Sending RWCP Segment {Segment}", segment);
        return await _characteristic.WriteValueAsync(segment.ToBytes(), false);
    }

    private void OnCharacteristicValueChanged(object? sender, SLGattValueChangedEventArgs args)
    {
        // Empty notifications, or ones whose opcode is undefined, are dropped; each valid one
        // releases exactly one waiter on the queue.
        if (!args.Value.TryParseRWCPSegment(out var segment, _logger))
        {
            return;
        }

        _logger.Information("\tReceived RWCP acknowledgement {Segment}", segment);
        _responses.Enqueue(segment);
    }
}
