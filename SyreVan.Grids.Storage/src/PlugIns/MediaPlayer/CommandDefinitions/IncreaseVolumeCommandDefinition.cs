/*
 * Describes the command that raises the Music/video cell's volume, exposed through one lazily
 * created shared instance. Unlike most definitions beside it, it reports itself as not shown in
 * the browser but valid for auto-repeat, and it names two symbols instead of one.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class IncreaseVolumeCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Null until Instance is first read, then holds the single object returned on every read.
	/// </summary>
	private static IncreaseVolumeCommandDefinition _instance;

	public static IncreaseVolumeCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new IncreaseVolumeCommandDefinition());
		}
	}

	private IncreaseVolumeCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Reports false, so any code that reads this flag treats the command as not displayed in the
	/// browser, even though it still has a category and sort index.
	/// </summary>
	public override Boolean IsDisplayedInBrowser
	{
		get { return false; }
	}

	public override string ID
	{
		get { return "MusicVideo.Volumeup"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Louder", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return DisplayDescription; }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Increase the volume of the Music/video cell by 10%.", "Media Player"); }
	}

	/// <summary>
	/// Reports true, as Next and Previous also do; the other definitions shown here leave the
	/// inherited value.
	/// </summary>
	public override bool IsValidAutoRepeatCommand
	{
		get { return true; }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	public override int SortIndex
	{
		get { return 22; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	/// <summary>
	/// Yields two names in order, music_plus first and add second.
	/// </summary>
	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("music_plus.wmf");
		yield return String.Format("add.wmf");
	}

	#endregion Protected Methods
}
