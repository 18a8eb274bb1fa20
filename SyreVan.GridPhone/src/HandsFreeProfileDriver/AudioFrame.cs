/*
 * Holds one frame of PCM audio in a byte array that can also be handed out as a short array. Both
 * fields sit at offset 0, so the short-array conversion returns the same object as the byte
 * buffer. bytesPerSample must be 1 or 2.
 */
using System.Runtime.InteropServices;
using System;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    [StructLayout(LayoutKind.Explicit, Pack = 2)]
    public class AudioFrame
    {
        [FieldOffset(0)] 
        private byte[] _byteBuffer;

        [FieldOffset(0)]
        private short[] _shortBuffer;

        public AudioFrame(int samplesPerFrame, int bytesPerSample)
        {
            if (bytesPerSample < 1)
            {
                throw new ArgumentOutOfRangeException($"{nameof(AudioFrame)} invalid bytes per sample - {bytesPerSample}");
            }

            if (bytesPerSample > 2)
            {
                throw new NotImplementedException($"{nameof(AudioFrame)} does not support {bytesPerSample} bytes per sample");
            }

            // Example: 80 samples at 2 bytes per sample give a 160-byte buffer.
            _byteBuffer = new byte[samplesPerFrame * bytesPerSample];
        }

        public byte[] ByteBuffer => _byteBuffer;

        public int ByteCount => _byteBuffer.Length;

        public static implicit operator byte[](AudioFrame frame) => frame._byteBuffer;
        public static implicit operator short[](AudioFrame frame) => frame._shortBuffer;
    }
}
