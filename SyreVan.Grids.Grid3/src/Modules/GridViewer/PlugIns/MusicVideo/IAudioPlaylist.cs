/*
 * A named playlist holding an array of tracks; tracks offer IsSameTrack for comparing one track
 * with another.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;

public interface IAudioPlaylist
{
    string Name { get; }

    IAudioTrack[] Tracks { get; }
}

public interface IAudioTrack
{
    string Title { get; }
    string Album { get; }
    string Artist { get; }
    TimeSpan Duration { get; }

    bool IsSameTrack(IAudioTrack other);
}
