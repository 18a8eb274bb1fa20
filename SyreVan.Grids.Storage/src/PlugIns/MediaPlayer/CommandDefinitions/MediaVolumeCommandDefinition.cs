/*
 * Describes the set-volume command as a shared instance built on SetValueOptionCommandDefinition,
 * which supplies the value options. This class adds the identity, texts, ordering and five symbol
 * names. Its full description appends the inherited option description to a translated opening
 * sentence.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;

public class MediaVolumeCommandDefinition : SetValueOptionCommandDefinition
{
	#region Singleton

	/// <summary>
	/// Set on the first read of Instance and reused on every later read.
	/// </summary>
	private static MediaVolumeCommandDefinition _instance;

	public static MediaVolumeCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new MediaVolumeCommandDefinition());
		}
	}

	private MediaVolumeCommandDefinition()
	{
	}

	#endregion

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.Volume"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Set volume", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Set the volume for the Music/video cell.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		// The translated sentence comes first, and the text from GetOptionDisplayDescription is
		// joined straight after it with no separator added here.
		get { return StringTranslator.T("Set the volume for the Music/video cell in one of several ways.", "Media Player") + GetOptionDisplayDescription(); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	public override int SortIndex
	{
		get { return 21; }
	}

	/// <summary>
	/// Unlike most definitions shown here, it reports SynchronousSingleActivationNonBlocking, and
	/// it does so for any parameters.
	/// </summary>
	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.SynchronousSingleActivationNonBlocking;
	}

	#endregion Public Methods

	#region Protected Methods

	/// <summary>
	/// Yields five names in this order: the three numbered music symbols from 3 down to 1, then
	/// plus, then minus.
	/// </summary>
	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("music_3.wmf");
		yield return String.Format("music_2.wmf");
		yield return String.Format("music_1.wmf");
		yield return String.Format("music_plus.wmf");
		yield return String.Format("music_minus.wmf");
	}

	#endregion Protected Methods
}
