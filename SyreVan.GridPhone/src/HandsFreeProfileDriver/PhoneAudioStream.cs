/*
 * Audio in the call's format (HfpAudioFormat) that replaces the microphone while it plays: it is
 * read one frame at a time, and has finished once every byte has been read.
 */
using System;
using System.IO;
using System.Threading;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class PhoneAudioStream
    {
        private readonly MemoryStream _audio;

        public PhoneAudioStream(byte[] audio)
        {
            _audio = new MemoryStream(audio, false);
        }

        public bool HasFinished => _audio.Position >= _audio.Length;

        public int ReadFrame(AudioFrame frame, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            return _audio.Read(frame, 0, frame.ByteCount);
        }
    }
}
