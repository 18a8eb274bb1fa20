/*
 * Flag bits for the Windows SetupAPI device-enumeration call, combined with |; DIGCF_PRESENT |
 * DIGCF_DEVICEINTERFACE is 0x12.
 */
using System;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    /// <summary>
    /// DiGetClassFlags from SetupApi.h
    /// </summary>
    [Flags]
    public enum DiGetClassFlags : uint
    {
        DIGCF_DEFAULT = 0x00000001,
        DIGCF_PRESENT = 0x00000002,
        DIGCF_ALLCLASSES = 0x00000004,
        DIGCF_PROFILE = 0x00000008,
        DIGCF_DEVICEINTERFACE = 0x00000010,
    }
}
