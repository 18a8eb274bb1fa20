/*
 * Describes the command that shows artists in music and video auto content cells, as one shared
 * instance with constant values, asynchronous execution and one symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class ListAllArtistsCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Created by the first read of Instance; each later read returns this same object.
	/// </summary>
	private static ListAllArtistsCommandDefinition _instance;

	public static ListAllArtistsCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new ListAllArtistsCommandDefinition());
		}
	}

	private ListAllArtistsCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.ListArtists"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Artists", "Media Player"); }
	}

	/// <summary>
	/// A separate translated text, shorter than DisplayDescription, not a copy of it.
	/// </summary>
	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Show artists in auto content.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Show music artists in music and video auto content cells.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	/// <summary>
	/// 31 is the lowest sort index of the list commands, ahead of Albums (32).
	/// </summary>
	public override int SortIndex
	{
		get { return 31; }
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("contact.wmf");
	}

	#endregion Protected Methods
}
