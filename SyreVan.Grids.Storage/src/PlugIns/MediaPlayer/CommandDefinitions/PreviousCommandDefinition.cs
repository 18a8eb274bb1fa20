/*
 * Describes the command that moves the Music/video cell back to the previous track or video, as
 * one shared instance that is valid for auto-repeat, runs asynchronously and names one symbol.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;

public class PreviousCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Filled on the first read of Instance; every later read returns this object.
	/// </summary>
	private static PreviousCommandDefinition _instance;

	public static PreviousCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new PreviousCommandDefinition());
		}
	}

	private PreviousCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.Previous"; }
	}

	/// <summary>
	/// The display name is Back while the identifier is Previous; translation changes only the
	/// name.
	/// </summary>
	public override string DisplayName
	{
		get { return StringTranslator.T("Back", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Previous music track or video.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Go to the previous music track or video in the Music/video cell.", "Media Player"); }
	}

	public override bool IsValidAutoRepeatCommand
	{
		get { return true; }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 10 places it just before Rewind (11), at the start of the transport group after Play/pause.
	/// </summary>
	public override int SortIndex
	{
		get { return 10; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("previous.wmf");
	}

	#endregion Protected Methods
}
