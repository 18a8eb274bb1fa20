/*
 * Describes the command that shows playlists in music and video auto content cells, as one shared
 * instance with constant values, asynchronous execution and one symbol.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;

public class ListAllPlaylistsCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Filled on the first read of Instance; every later read returns the stored object.
	/// </summary>
	private static ListAllPlaylistsCommandDefinition _instance;

	public static ListAllPlaylistsCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new ListAllPlaylistsCommandDefinition());
		}
	}

	private ListAllPlaylistsCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.ListPlaylists"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Playlists", "Media Player"); }
	}

	/// <summary>
	/// Translated on each read with the "Media Player" argument, like every text in these
	/// definitions.
	/// </summary>
	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Show playlists in auto content.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Show music playlists in music and video auto content cells.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 35 places it after Genres (34) and before the video file command (36).
	/// </summary>
	public override int SortIndex
	{
		get { return 35; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("playlist.wmf");
	}

	#endregion Protected Methods
}
