/*
 * A ring of audio frames for overlapped driver I/O. Each frame and the array of overlapped
 * structures stay pinned while the ring lives, and each overlapped structure has its own event.
 * When an I/O on the current frame goes pending, NextBuffer keeps that frame and moves on; once
 * the ring comes round to a pending frame, WaitForBufferReady waits for its event.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public sealed class NativeOverlappingAudioBuffers : IDisposable
    {
        private readonly AudioFrame[] _frames;
        private readonly GCHandle[] _pinnedFrames;
        private readonly bool[] _pending;
        private GCHandle _pinnedOverlaps;

        public readonly NativeOverlapped[] Overlaps;

        public NativeOverlappingAudioBuffers(int count)
        {
            _frames = Enumerable.Range(0, count).Select(_ => new AudioFrame(HfpAudioFormat.SamplesPerFrame, HfpAudioFormat.BytesPerSample)).ToArray();
            _pinnedFrames = _frames.Select(f => GCHandle.Alloc(f.ByteBuffer, GCHandleType.Pinned)).ToArray();
            _pending = new bool[count];
            Overlaps = new NativeOverlapped[count];
            _pinnedOverlaps = GCHandle.Alloc(Overlaps, GCHandleType.Pinned);
            for (var i = 0; i < count; i++)
                Overlaps[i].EventHandle = NativeIOMethods.CreateEvent(IntPtr.Zero, true, false, null);
        }

        public int Index { get; private set; }

        public AudioFrame Buffer => _frames[Index];

        public bool IsOverlapped => _pending[Index];

        public void NextBuffer()
        {
            _pending[Index] = true;
            Index = (Index + 1) % _frames.Length;
        }

        public bool WaitForBufferReady(CancellationToken token, out uint waitResult)
        {
            var handles = new[] { Overlaps[Index].EventHandle, token.WaitHandle.SafeWaitHandle.DangerousGetHandle() };
            waitResult = NativeIOMethods.WaitForMultipleObjects((uint)handles.Length, handles, false, NativeIOMethods.Infinite);
            token.ThrowIfCancellationRequested();
            if (waitResult != 0)
                return false;

            _pending[Index] = false;
            return true;
        }

        public void Dispose()
        {
            foreach (var overlap in Overlaps)
                NativeIOMethods.CloseHandle(overlap.EventHandle);
            foreach (var pin in _pinnedFrames)
                pin.Free();
            _pinnedOverlaps.Free();
        }
    }
}
