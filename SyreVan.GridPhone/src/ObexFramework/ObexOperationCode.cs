namespace SyreVan.GridPhone.ObexFramework
{
    /// <summary>
    /// Operation Codes 
    /// https://www.bluetooth.org/Technical/Specifications/adopted.htm - (Object Exchange / OBEx)
    /// See OBEx Spec 1.5 - Section 2.2.3
    /// </summary>
    public enum ObexOperationCode : byte
    {
        // Byte 1 and 2 of some Connect requests
        Connect = 0x80,

        // Byte 1 of ALL disconnect requests handled by this application
        Disconnect = 0x81,

        // Byte 1 of some THREE PART Put requests
        Put = 0x82,

        // Byte 1 of some multiple packet Get requests
        Get = 0x83,

        // Put and Get above already carry the final bit (0x80), as does every later packet of a Get
        PutFinal = Put,
        GetFinal = Get,
        GetFinalBit = Get,
        GetNext = Get,

        // Reserved for future use
        Reserved = 0x84,

        //  Byte 1 of SetPath Requests
        SetPath = 0x85,

        // Byte 1 of some Abort requests
        Abort = 0xFF,

        // Alternative codes [used by some client devices]

        // alternative Put Code
        PutAlternative = 0x02,

        // alternative Get code
        GetAlternative = 0x03,

        // Reserved alternative code
        ReservedAlternative = 0x04
    }
}
