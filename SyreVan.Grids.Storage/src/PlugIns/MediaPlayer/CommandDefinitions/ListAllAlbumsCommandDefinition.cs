/*
 * Describes the command that shows albums in music and video auto content cells, as one shared
 * instance with constant values, asynchronous execution and one symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class ListAllAlbumsCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Set on the first read of Instance and returned unchanged on every later read.
	/// </summary>
	private static ListAllAlbumsCommandDefinition _instance;

	public static ListAllAlbumsCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new ListAllAlbumsCommandDefinition());
		}
	}

	private ListAllAlbumsCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.ListAlbums"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Albums", "Media Player"); }
	}

	/// <summary>
	/// Has its own translated short text rather than reusing DisplayDescription, as the transport
	/// commands do.
	/// </summary>
	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Show albums in auto content.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Show music albums in music and video auto content cells.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 32 places it after Artists (31) and before Songs (33) among the list commands.
	/// </summary>
	public override int SortIndex
	{
		get { return 32; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("dvd.wmf");
	}

	#endregion Protected Methods
}
