/*
 * Adapts a HidSharp device to IHidDeviceFeature. TryOpen opens a stream and wraps it in a private
 * class that forwards reads, writes and disposal, so callers see only IHidStream.
 */
using System.Diagnostics.CodeAnalysis;
using HidSharp;
using SyreVan.EriskayLib.Abstraction;

namespace SyreVan.EriskayLib.Framework;

public class HidDeviceFeature : IHidDeviceFeature
{
  private readonly HidDevice _device;

  public HidDeviceFeature(HidDevice device)
  {
    _device = device;
  }

  public bool TryOpen([NotNullWhen(true)] out IHidStream? stream)
  {
    // When the device cannot be opened, stream is null and the method returns false.
    stream = _device.TryOpen(out var hidStream)
      ? new HidStreamWrapper(hidStream)
      : null;

    return stream is not null;
  }

  private class HidStreamWrapper : IHidStream
  {
    private readonly HidStream _hidStream;

    public HidStreamWrapper(HidStream stream)
    {
      _hidStream = stream;
    }

    public int Read(byte[] buffer, int offset, int count) => _hidStream.Read(buffer, offset, count);

    public void Write(byte[] buffer) => _hidStream.Write(buffer);

    public void Dispose() => _hidStream.Dispose();
  }
}
