/*
 * Opens a device stream; the stream is non-null whenever TryOpen returns true.
 */
using System.Diagnostics.CodeAnalysis;

namespace SyreVan.EriskayLib.Abstraction;

public interface IHidDeviceFeature
{
    bool TryOpen([NotNullWhen(true)] out IHidStream? stream);
}
