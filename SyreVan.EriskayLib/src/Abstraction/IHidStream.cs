/*
 * A disposable device stream that writes whole buffers and reads into a range of a buffer.
 */
using System;

namespace SyreVan.EriskayLib.Abstraction;

public interface IHidStream : IDisposable
{
    void Write(byte[] buffer);
    int Read(byte[] buffer, int offset, int count);
}
