/*
 * Presents one audio track for a media live cell. Title, artist and album text fall back to
 * translated "Unknown" strings when they are null or empty. Album art comes from the player as a
 * file symbol, or falls back to a default album symbol. Progress gives the playback position as a
 * fraction of the track's duration. Create builds a sample cell from a SampleAudioTrack with no
 * player, so its progress stays at 0.5.
 */
using System;
using Symbols = SyreVan.Symbols;
using ISymbol = SyreVan.Symbols.ISymbol;
using MediaItemViewModel = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media.MediaItemViewModel;
using MediaLiveCellViewModel = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media.MediaLiveCellViewModel;
using StringTranslator = SyreVan.Translation.StringTranslator;
using FileSymbol = SyreVan.Grids.Storage.Common.FileSymbol;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo.ViewModels;

public class AudioTrackMediaViewModel : MediaItemViewModel
{
	private readonly IAudioTrack _track;
	private readonly IMusicPlayer _player;

	public string TrackText
	{
		get
		{
			String title = _track.Title;
			return (!String.IsNullOrEmpty(title))
				? title
				: StringTranslator.T("Unknown Track", "Media Player");
		}
	}

	public string ArtistText
	{
		get { return GetArtistText(_track.Artist); }
	}

	public string AlbumText
	{
		get { return GetAlbumText(_track.Album); }
	}

	public ISymbol AlbumArt
	{
		get { return GetAlbumArt(_track.Album, _player) ?? MusicVideoConstants.AlbumSymbol; }
	}

	internal static string GetArtistText(string artist)
	{
		return !String.IsNullOrEmpty(artist)
			? artist
			: StringTranslator.T("Unknown Artist", "Media Player");
	}

	internal static string GetAlbumText(string album)
	{
		return !String.IsNullOrEmpty(album)
			? album
			: StringTranslator.T("Unknown Album", "Media Player");
	}

	/// <summary>
	/// Returns null unless there is both an album name and a player, and the player returns a path
	/// for that album. AlbumArt then substitutes the default symbol.
	/// </summary>
	internal static ISymbol GetAlbumArt(string album, IMusicPlayer player)
	{
		if ((!String.IsNullOrEmpty(album)) &&
		    (player != null))
		{
			String path = player.GetAlbumArt(album);
			if (path != null)
			{
				return new FileSymbol(path);
			}
		}

		return null;
	}

	/// <summary>
	/// Cached so that when progress can't be computed, the getter returns the last value it had.
	/// </summary>
	private double _progress;

	public double Progress
	{
		get
		{
			if (_player != null)
			{
				TimeSpan duration = _track.Duration;
				// A zero duration skips the division and keeps the cached value.
				if (duration != TimeSpan.Zero)
				{
					try
					{
						// For example, position 30 s of a 120 s track gives 0.25. Any exception
						// here also leaves the cached value in place.
						_progress = (float) _player.MediaPosition.Ticks / (float) duration.Ticks;
					}
					catch
					{
						// ignored
					}
				}
			}

			return _progress;
		}
	}

	public AudioTrackMediaViewModel(IAudioTrack track, IMusicPlayer player)
	{
		if (track == null)
		{
			// A track is required because every text property reads it. The player may be null.
			throw new ArgumentNullException();
		}

		_track = track;
		_player = player;

		if (_player == null)
		{
			// The getter only recomputes when a player exists, so without one Progress stays fixed
			// at 0.5.
			_progress = 0.5;
		}
	}

	public static MediaLiveCellViewModel Create(MusicVideoPlugIn plugIn,
	                                            Framework.LiveCellFabricationParameters parameters)
	{
		Symbols.LibrarySymbol sampleImage =
			new Symbols.LibrarySymbol("[GRID3X]music-and-video.wmf");
		// The null player gives the sample its half-way progress and the default album art.
		AudioTrackMediaViewModel track = new AudioTrackMediaViewModel(new SampleAudioTrack(), null);
		return new Framework.Media.MediaLiveCellViewModel(plugIn, "MusicVideo", sampleImage, track,
			parameters.Style, parameters.Commands, (parameters.Model?.CaptionAndImage));
	}
}
