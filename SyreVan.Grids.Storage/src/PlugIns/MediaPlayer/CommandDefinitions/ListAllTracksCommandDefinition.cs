/*
 * Describes the command that shows all music tracks in music and video auto content cells, as one
 * shared instance with constant values, asynchronous execution and one symbol.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;

public class ListAllTracksCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Null until Instance is first read; that read creates the object and keeps it here.
	/// </summary>
	private static ListAllTracksCommandDefinition _instance;

	public static ListAllTracksCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new ListAllTracksCommandDefinition());
		}
	}

	private ListAllTracksCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// The identifier text is ListAllMusic while the display name is Songs; the two are
	/// independent, so translating the name leaves the identifier unchanged.
	/// </summary>
	public override string ID
	{
		get { return "MusicVideo.ListAllMusic"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Songs", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Show songs in auto content.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Show all music tracks in music and video auto content cells.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 33 places it between Albums (32) and Genres (34).
	/// </summary>
	public override int SortIndex
	{
		get { return 33; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("music_all.wmf");
	}

	#endregion Protected Methods
}
