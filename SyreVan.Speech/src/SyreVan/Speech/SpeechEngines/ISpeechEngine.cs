/*
 * Lists the capability flags a speech engine can report, numbered 1 to 7, and the engine contract.
 * The contract covers identity, sort order, voices found under a given folder, asynchronous
 * speaking of one chunk, and stopping. Callers test Capabilities membership before using a
 * feature, for example before writing speech into a wave stream.
 */
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVan.Speech.SpeechEngines;

public enum SpeechEngineCapabilities : short
{
    ChangeSpeed = 1,
    ChangePitch,
    ChangeVolume,
    WordEvents,
    ForceWordEvents,
    CreateWav,
    ChangeDevice
}

public interface ISpeechEngine : IDisposable
{
    string Id { get; }
    string Name { get; }
    int SortOrder { get; }
    IEnumerable<SpeechEngineCapabilities> Capabilities { get; }

    IEnumerable<SpeechEngineVoice> GetVoices(string sensoryFolder);
    Task Speak(SpeechChunk speechChunk);
    void StopSpeaking();
}
