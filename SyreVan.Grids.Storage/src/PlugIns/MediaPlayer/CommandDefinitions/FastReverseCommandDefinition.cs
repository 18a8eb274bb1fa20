/*
 * Describes the rewind command of the media player as one shared definition object that reports a
 * fixed identifier, translated texts, category, sort position, allowed toggle actions, execution
 * type and one symbol name. It keeps no per-use state, so every value it returns is constant
 * except for the language the translator picks.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class FastReverseCommandDefinition : ToggleCommandDefinition
{
	#region Singleton

	/// <summary>
	/// Backing field for Instance; it stays null until the first read of Instance creates the
	/// object, and later reads return that same object.
	/// </summary>
	private static FastReverseCommandDefinition _instance;

	public static FastReverseCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new FastReverseCommandDefinition());
		}
	}

	private FastReverseCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.FastReverse"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Rewind", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return DisplayDescription; }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Play the music in the Music/video cell quickly in reverse.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 11 sits between Back (10) and Next (13) among the MusicVideo definitions shown here.
	/// </summary>
	public override int SortIndex
	{
		get { return 11; }
	}

	/// <summary>
	/// Yields only On and Toggle, so Off is not one of the actions this command offers.
	/// </summary>
	public override IEnumerable<ToggleAction> AvailableToggleActions
	{
		get
		{
			yield return ToggleAction.On;
			yield return ToggleAction.Toggle;
		}
	}

	/// <summary>
	/// Returns Asynchronous without reading the parameters.
	/// </summary>
	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("rewind.wmf");
	}

	#endregion Protected Methods
}
