using System;
using System.Runtime.InteropServices;

public class DeviceInterfaceDetailData : IDisposable
{
    readonly IntPtr _nativePtr;

    public string DevicePath => Marshal.PtrToStringAuto(_nativePtr + 4);

    public DeviceInterfaceDetailData(uint requiredSize)
    {
        //initialise for interop
        int sizeOfStructure = Environment.Is64BitProcess ? (8) : (6);
        _nativePtr = Marshal.AllocHGlobal((int)requiredSize);
        Marshal.WriteInt32(_nativePtr, sizeOfStructure);
    }
    /// <summary>Dispose of the unmanaged memory.</summary>
    public void Dispose()
    {
        Marshal.FreeHGlobal(_nativePtr);
    }
    /// <summary>An implicit operator which extracts the stored value.</summary>
    public static implicit operator IntPtr(DeviceInterfaceDetailData instance)
    {
        return instance._nativePtr;
    }
}
