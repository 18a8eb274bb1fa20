/*
 * Sends a HID command with optional data and retry time; the compiler fills in the caller's member
 * name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Abstraction;

public interface IEriskayHidCmd : IEriskayDeviceFeature
{
    Task<HidCmdMessage> SendHidCommand(HidCommand command, object? data = null, TimeSpan? retryTime = null, [CallerMemberName] string? caller = null);
}
