/*
 * Describes the command that moves the Music/video cell to the next track or video, as one shared
 * instance that is valid for auto-repeat, runs asynchronously and names one symbol.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;

public class NextCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Created by the first read of Instance and returned by every read after that.
	/// </summary>
	private static NextCommandDefinition _instance;

	public static NextCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new NextCommandDefinition());
		}
	}

	private NextCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.Next"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Next", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Next music track or video.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Go to the next music track or video in the Music/video cell.", "Media Player"); }
	}

	/// <summary>
	/// True, so the command may repeat automatically, as Louder and Back also allow.
	/// </summary>
	public override bool IsValidAutoRepeatCommand
	{
		get { return true; }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 13 follows Rewind (11) in the transport group.
	/// </summary>
	public override int SortIndex
	{
		get { return 13; }
	}

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("next.wmf");
	}

	#endregion Protected Methods
}
