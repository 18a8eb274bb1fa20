/*
 * Describes the mute toggle as a shared instance of ToggleCommandDefinition. It supplies
 * translated texts for the toggle's on and off options and for its indicator, along with its
 * identity, category, order and one symbol. It leaves the available toggle actions to the base
 * class and returns Asynchronous for any parameters.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class MuteToggleCommandDefinition : ToggleCommandDefinition
{
	#region Singleton

	/// <summary>
	/// Null until Instance is first read; the object created then is returned on every later read.
	/// </summary>
	private static MuteToggleCommandDefinition _instance;

	public static MuteToggleCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new MuteToggleCommandDefinition());
		}
	}

	private MuteToggleCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.Mute"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Mute", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return DisplayDescription; }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Toggle the sound for the Music/video cell.", "Media Player"); }
	}

	/// <summary>
	/// The indicator text, which only the mute and play toggles shown here override; like the
	/// others, it is translated on each read.
	/// </summary>
	public override string DisplayIndicatorDescription
	{
		get { return StringTranslator.T("Change colour when ready muted.", "Media Player"); }
	}

	/// <summary>
	/// On and Off texts label the toggle's two states, here Mute on and Mute off.
	/// </summary>
	public override string OnOptionText
	{
		get { return StringTranslator.T("Mute on", "Media Player"); }
	}

	public override string OffOptionText
	{
		get { return StringTranslator.T("Mute off", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 24 places it after Louder (22) in the volume group.
	/// </summary>
	public override int SortIndex
	{
		get { return 24; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("music_off.wmf");
	}

	#endregion Protected Methods
}
