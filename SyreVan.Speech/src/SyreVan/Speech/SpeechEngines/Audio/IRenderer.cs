/*
 * Internal audio renderer contract: it takes speech chunks into a queue, accepts byte ranges with
 * word-event markers, and accepts a stop signal.
 */
using System.Collections.Generic;
using SyreVan.Speech.SpeechManager;

namespace SyreVan.Speech.SpeechEngines.Audio;

internal interface IRenderer
{
    SpeechChunkQueue Enqueue(SpeechChunk speechChunk);
    void AddBuffer(byte[] buffer, int start, int end, IEnumerable<int> wordEventMarkers);
    void AddStop();
}
