/*
 * Tracks the sender side of an RWCP data transfer. Payloads are wrapped in Data segments and
 * queued, then handed out for sending only while fewer than the window size are awaiting
 * acknowledgement, and dropped once acknowledged. A Gap response puts the unacknowledged segments
 * back at the front of the queue and halves the window. Callers enqueue data, loop over
 * TryDequeueDataToSend to transmit, pass every received segment to HandleResponse, and stop once
 * IsComplete is true.
 */
using System.Diagnostics.CodeAnalysis;
using Serilog;

namespace SyreVan.LakeLib.RWCP;

public class RWCPSendDataRequest
{
    private readonly ILogger _logger;
    /// <summary>
    /// Segments waiting to be sent, in sequence order, with requeued segments placed at the front.
    /// </summary>
    private readonly List<RWCPSegment> _queuedDataSegments = [];
    /// <summary>
    /// Segments sent but not yet acknowledged, keyed by sequence number, so at most 64 can be told
    /// apart.
    /// </summary>
    private readonly Dictionary<byte, RWCPSegment> _sentDataSegments = new();

    /// <summary>
    /// The last sequence number handed out starts at 0, so the first segment gets 1.
    /// </summary>
    private byte _sequence;
    private int _maxWindowSize;
    public int ResentPackets { get; private set; }

    public RWCPSendDataRequest(ILogger logger, int windowSize)
    {
        _logger = logger;
        _maxWindowSize = windowSize;
    }

    public bool IsComplete => _queuedDataSegments is [] && _sentDataSegments.Count == 0;
    public bool IsSentDataQueueFull => _sentDataSegments.Count >= _maxWindowSize;
    public bool IsDataToSendQueueFull => _queuedDataSegments.Count >= _maxWindowSize;
    public bool IsDataToSendQueueEmpty => _queuedDataSegments is [];

    public void EnqueueDataToSend(byte[] data)
    {
        var dataSegment = CreateNextSegment(RWCPOpCode.Data, data);
        _queuedDataSegments.Add(dataSegment);
    }

    public RWCPSegment CreateNextSegment(RWCPOpCode opCode, byte[]? data = null)
    {
        // Each segment made here, of any opcode, takes the next number, so a data segment is
        // numbered when it is queued, not when it is sent.
        _sequence = NextSequenceNumber(_sequence);
        return new(opCode, _sequence, data ?? []);
    }

    public bool TryDequeueDataToSend([NotNullWhen(true)] out RWCPSegment? segment)
    {
        segment = null;
        if (IsSentDataQueueFull || _queuedDataSegments is [])
        {
            return false;
        }

        segment = _queuedDataSegments[0];
        // Dictionary.Add throws if this sequence is still awaiting acknowledgement.
        _sentDataSegments.Add(segment.Sequence, segment);
        _queuedDataSegments.RemoveAt(0);
        return true;
    }

    public bool HandleResponse(RWCPSegment responseSegment)
    {
        return responseSegment.OpCode switch
        {
            RWCPOpCode.Data => HandleDataResponse(responseSegment),
            RWCPOpCode.Gap => HandleGapResponse(responseSegment),
            _ => LogUnexpectedSegment(),
        };

        bool LogUnexpectedSegment()
        {
            _logger.Error("Received unexpected RWCP operation {OpCode} during sent data packets loop", responseSegment.OpCode);
            return false;
        }
    }

    private bool HandleDataResponse(RWCPSegment responseSegment)
    {
        // Each acknowledgement clears only its own sequence and does not acknowledge earlier ones.
        if (!_sentDataSegments.Remove(responseSegment.Sequence))
        {
            _logger.Error("\tReceived RWCP data segment response with unexpected sequence {Sequence}", responseSegment.Sequence);
            return false;
        }

        return true;
    }

    private bool HandleGapResponse(RWCPSegment responseSegment)
    {
        // Identify affected packets
        var affectedSegments = new List<RWCPSegment>();
        // Starts just after the gap's sequence and takes consecutive sent segments until one is
        // missing. Example: with 5, 6 and 7 outstanding, a gap at 4 requeues all three and a gap
        // at 5 requeues 6 and 7.
        var sequence = NextSequenceNumber(responseSegment.Sequence);
        while (_sentDataSegments.Count > 0 && _sentDataSegments.TryGetValue(sequence, out var segment))
        {
            affectedSegments.Add(segment);
            _sentDataSegments.Remove(segment.Sequence);
            sequence = NextSequenceNumber(sequence);
        }

        // Exponential backoff: Reduce window when packets are lost
        if (affectedSegments is not [_, ..])
        {
            _logger.Error("Received RWCP GAP response with no missing data segments");
            return false;
        }

        // Halves the window but never below 2, so 8 becomes 4 and 3 becomes 2; nothing in this
        // class grows it back.
        _maxWindowSize = Math.Max(2, _maxWindowSize / 2);
        _logger.Information("RWCP GAP: Adjusted window to {MaxWindow}, Requeued sequence {FirstSequence} - {LastSequence}", _maxWindowSize, affectedSegments.First().Sequence, affectedSegments.Last().Sequence);
        // Requeued segments keep their order and their original sequence numbers.
        _queuedDataSegments.InsertRange(0, affectedSegments);

        ResentPackets += affectedSegments.Count;
        return true;
    }

    private static byte NextSequenceNumber(byte sequence) => (byte)((sequence + 1) % 64);
}
