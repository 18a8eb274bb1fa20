/*
 * Describes the command that plays an embedded video file, built on
 * PlayEmbeddedFileCommandDefinitionBase. Besides its fixed texts, it declares two embedded-file
 * parameters: a wait setting under the base's WaitParameterKey and a Boolean "play" flag that
 * GetPlayImmediately and SetPlayImmediately read and write by key. Its file filter is Videos, and
 * it names one symbol.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class OpenVideoFileCommandDefinition : PlayEmbeddedFileCommandDefinitionBase
{
	#region Singleton

	/// <summary>
	/// Set on the first read of Instance and returned on every later read.
	/// </summary>
	private static OpenVideoFileCommandDefinition _instance;

	public static OpenVideoFileCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new OpenVideoFileCommandDefinition());
		}
	}

	private OpenVideoFileCommandDefinition()
	{
	}

	#endregion

	#region Parameters

	/// <summary>
	/// Private, so code outside the class reaches this entry only through the two static accessors.
	/// </summary>
	private const string PlayImmediatelyParameterKey = "play";

	public static Boolean GetPlayImmediately(ParameterDictionary parameters)
	{
		// Unboxes the stored object to Boolean, so an entry holding any other type throws
		// InvalidCastException.
		return (Boolean)parameters[PlayImmediatelyParameterKey].Value;
	}

	public static void SetPlayImmediately(ParameterDictionary parameters, Boolean value)
	{
		parameters[PlayImmediatelyParameterKey].Value = value;
	}

	/// <summary>
	/// Sealed. It yields the wait definition first and the play flag second; the flag is created
	/// with true and the wait with SynchronousSingleActivationNonBlocking.
	/// </summary>
	protected sealed override IEnumerable<ParameterDefinition> EmbeddedFileParameterDefinitions
	{
		get
		{
			yield return new WaitParameterDefinition(
											WaitParameterKey,
											CommandExecutionType.SynchronousSingleActivationNonBlocking
										);

			yield return new BooleanParameterDefinition(
											PlayImmediatelyParameterKey,
											true
										);
		}
	}

	#endregion Parameters

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.OpenVideoFile"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Play video file", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Play a video file.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Play a video file (e.g. mp4) in the Music/video cell.  You can browse your computer for the file to play.  The file will be saved as part of the grid set.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 36 places it before the Videos list command (37).
	/// </summary>
	public override int SortIndex
	{
		get { return 36; }
	}

	/// <summary>
	/// Selects the Videos filter, where the music file command selects Sounds.
	/// </summary>
	public override ExternalFileType FileFilter
	{
		get { return ExternalFileType.Videos; }
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("file_video.wmf");
	}

	#endregion Protected Methods
}
