/*
 * Reads one speech chunk through Speak and reports progress through the Started, NextWord (with a
 * character position) and Stopped events.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Speech.SpeechManager.Readers;

internal interface ISpeechChunkReader
{
    event EventHandler Stopped;
    event EventHandler Started;
    event EventHandler<CharacterPositionEventArgs> NextWord;

    Task Speak();
}
