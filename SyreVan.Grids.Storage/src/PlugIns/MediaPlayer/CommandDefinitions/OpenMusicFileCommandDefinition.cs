/*
 * Describes the command that plays a music file saved with the grid set, as one shared instance
 * over OpenEmbeddedFileCommandDefinitionBase. This class supplies the identity, texts, ordering,
 * one symbol and the Sounds file filter. It overrides neither the execution type nor the
 * parameters, so both come from the base class.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class OpenMusicFileCommandDefinition : OpenEmbeddedFileCommandDefinitionBase
{
	#region Singleton

	/// <summary>
	/// Null until Instance is first read, then the single object handed out on each read.
	/// </summary>
	private static OpenMusicFileCommandDefinition _instance;

	public static OpenMusicFileCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new OpenMusicFileCommandDefinition());
		}
	}

	private OpenMusicFileCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.OpenMusicFile"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Play music file", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Play a music file.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Play a music file (e.g. mp3) in the Music/video cell.  You can browse your computer for the file to play.  The file will be saved as part of the grid set.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	/// <summary>
	/// 39 is the highest sort index among the MusicVideo definitions shown here.
	/// </summary>
	public override int SortIndex
	{
		get { return 39; }
	}

	/// <summary>
	/// Selects the Sounds filter, where the video file command selects Videos.
	/// </summary>
	public override ExternalFileType FileFilter
	{
		get { return ExternalFileType.Sounds; }
	}

	#endregion Public Methods

	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("file_music.wmf");
	}

	#endregion Protected Methods
}
