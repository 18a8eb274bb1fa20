/*
 * Voice data to be played into a call: pieces of encoded audio (WAV or MP3) in the order they are
 * to be heard. Each piece is converted to the call's audio format before it is sent.
 */
using System.Collections.Generic;

namespace SyreVan.GridPhone.HandsFreeProfileDriver
{
    public class PhoneAudioData
    {
        private readonly List<(byte[] Data, AudioType Type)> _parts = new List<(byte[] Data, AudioType Type)>();

        public IReadOnlyList<(byte[] Data, AudioType Type)> Parts => _parts;

        public void Add(byte[] data, AudioType type) => _parts.Add((data, type));
    }
}
