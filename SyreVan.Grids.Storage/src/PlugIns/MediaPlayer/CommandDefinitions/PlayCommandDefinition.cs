/*
 * Describes the play/pause toggle as a shared instance. It is the only definition shown here whose
 * execution type comes from its parameters: ToggleParameterDefinitions declares a "playwait" wait
 * parameter, and GetExecutionType reads it back through GetPlayWait. Its on and off options are
 * labelled Play and Pause, and it names two symbols.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class PlayCommandDefinition : ToggleCommandDefinition
{
	#region Singleton

	/// <summary>
	/// Null until the first read of Instance, which stores the object returned from then on.
	/// </summary>
	private static PlayCommandDefinition _instance;

	public static PlayCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new PlayCommandDefinition());
		}
	}

	private PlayCommandDefinition()
	{
	}

	#endregion

	#region Parameters

	/// <summary>
	/// Has the same key text as the constant in ListVideosCommandDefinition but is declared
	/// separately, so changing one leaves the other alone.
	/// </summary>
	protected const string PlayWaitParameterKey = "playwait";

	public static CommandExecutionType GetPlayWait(ParameterDictionary parameters)
	{
		// Unboxes the stored object, so a value that is not a CommandExecutionType throws
		// InvalidCastException.
		return (CommandExecutionType)parameters[PlayWaitParameterKey].Value;
	}

	public static void SetPlayWait(ParameterDictionary parameters, CommandExecutionType value)
	{
		parameters[PlayWaitParameterKey].Value = value;
	}

	#endregion Parameters

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.Play"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Play/pause", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return DisplayDescription; }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Play or pause the music or video in the Music/video cell.", "Media Player"); }
	}

	public override string OnOptionText
	{
		get { return StringTranslator.T("Play", "Media Player"); }
	}

	public override string OffOptionText
	{
		get { return StringTranslator.T("Pause", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 2 is the lowest sort index among the MusicVideo definitions shown here.
	/// </summary>
	public override int SortIndex
	{
		get { return 2; }
	}

	/// <summary>
	/// Delegates to GetPlayWait; for example, a dictionary holding Asynchronous under "playwait"
	/// makes this return Asynchronous.
	/// </summary>
	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return GetPlayWait(parameters);
	}


	/// <summary>
	/// Adds one wait definition, created with SynchronousSingleActivationNonBlocking, to the
	/// toggle's parameters; this is the entry GetExecutionType depends on.
	/// </summary>
	protected override IEnumerable<ParameterDefinition> ToggleParameterDefinitions
	{
		get
		{
			yield return new WaitParameterDefinition(
											PlayWaitParameterKey,
											CommandExecutionType.SynchronousSingleActivationNonBlocking
										);
		}
	}

	#endregion Public Methods

	#region Protected Methods

	/// <summary>
	/// Yields two names in order, play_pause first.
	/// </summary>
	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("play_pause.wmf");
		yield return String.Format("play.wmf");
	}

	#endregion Protected Methods
}
