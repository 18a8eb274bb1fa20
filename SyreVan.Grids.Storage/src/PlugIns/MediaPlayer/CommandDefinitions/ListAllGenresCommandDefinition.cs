/*
 * Describes the command that shows genres in music and video auto content cells, as one shared
 * instance with constant values, asynchronous execution and one symbol.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;

public class ListAllGenresCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Remains null until Instance is first read, which stores the new object here for reuse.
	/// </summary>
	private static ListAllGenresCommandDefinition _instance;

	public static ListAllGenresCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new ListAllGenresCommandDefinition());
		}
	}

	private ListAllGenresCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.ListGenres"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Genres", "Media Player"); }
	}

	/// <summary>
	/// Short and full descriptions are translated separately; neither is built from the other.
	/// </summary>
	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Show genres in auto content.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Show music genres in music and video auto content cells.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 34 places it after Songs (33) and before Playlists (35).
	/// </summary>
	public override int SortIndex
	{
		get { return 34; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("guitar.wmf");
	}

	#endregion Protected Methods
}
