namespace SyreVan.LakeLib.RWCP;

public static class RWCPConstants
{
    // RWCP Header masks and sizes
    public const byte SEGMENT_HEADER_MASK_SEQ_NUMBER = 0b00111111;
    public const byte SEGMENT_HEADER_MASK_OPCODE     = 0b11000000;

    public const byte RWCP_MAX_SEQUENCE = 63;
    public const int RWCP_WINDOW_MAX = 15;

    // Timeouts
    // Data might be pushing data payload size up, the RWCP data timeout is unusually long
    public static readonly TimeSpan RWCP_SYN_TIMEOUT_MS  = TimeSpan.FromMilliseconds(1500);
    public static readonly TimeSpan RWCP_RST_TIMEOUT_MS  = TimeSpan.FromMilliseconds(1500);
    public static readonly TimeSpan RWCP_DATA_TIMEOUT_MS_NORMAL = TimeSpan.FromMilliseconds(2000);

    public static TimeSpan GetTimeout(this RWCPOpCode opCode)
    {
        return opCode switch
        {
            RWCPOpCode.Data           => RWCP_DATA_TIMEOUT_MS_NORMAL,
            RWCPOpCode.Synchronize    => RWCP_SYN_TIMEOUT_MS,
            RWCPOpCode.Reset          => RWCP_RST_TIMEOUT_MS,
            _ => throw new NotImplementedException($"Unknown timeout for RWCPOpCode {opCode}")
        };
    }
}
