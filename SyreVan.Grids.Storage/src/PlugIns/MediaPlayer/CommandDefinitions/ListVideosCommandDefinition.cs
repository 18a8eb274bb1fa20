/*
 * Describes the command that shows videos in auto content cells. Unlike the other list commands,
 * it declares a "playwait" parameter that holds a CommandExecutionType. Static helpers read and
 * write that value by key in a ParameterDictionary, and ParameterDefinitions supplies the
 * definition for it. GetExecutionType returns Asynchronous whatever the dictionary holds.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions; 

public class ListVideosCommandDefinition : CommandDefinition
{
	#region Singleton

	/// <summary>
	/// Null until the first read of Instance, then the single object returned on every read.
	/// </summary>
	private static ListVideosCommandDefinition _instance;

	public static ListVideosCommandDefinition Instance
	{
		get
		{
			return _instance ?? (_instance = new ListVideosCommandDefinition());
		}
	}

	private ListVideosCommandDefinition()
	{
	}

	#endregion

	#region Parameters

	/// <summary>
	/// Key shared by GetPlayWait, SetPlayWait and the parameter definition below;
	/// PlayCommandDefinition declares its own constant with the same text.
	/// </summary>
	protected const string PlayWaitParameterKey = "playwait";

	public static CommandExecutionType GetPlayWait(ParameterDictionary parameters)
	{
		// Unboxes the stored object, so an entry holding a value of any other type throws
		// InvalidCastException.
		return (CommandExecutionType)parameters[PlayWaitParameterKey].Value;
	}

	public static void SetPlayWait(ParameterDictionary parameters, CommandExecutionType value)
	{
		// Stores the enum boxed under the same key that GetPlayWait reads.
		parameters[PlayWaitParameterKey].Value = value;
	}

	/// <summary>
	/// Sealed, so subclasses cannot change the list; it yields one wait definition, created with
	/// SynchronousSingleActivationNonBlocking.
	/// </summary>
	public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
	{
		get
		{
			yield return new WaitParameterDefinition(
											PlayWaitParameterKey,
											CommandExecutionType.SynchronousSingleActivationNonBlocking
										);
		}
	}

	#endregion Parameters

	#region Public Methods

	public override string ID
	{
		get { return "MusicVideo.ListVideos"; }
	}

	public override string DisplayName
	{
		get { return StringTranslator.T("Videos", "Media Player"); }
	}

	public override string DisplayShortDescription
	{
		get { return StringTranslator.T("Show videos in auto content.", "Media Player"); }
	}

	public override string DisplayDescription
	{
		get { return StringTranslator.T("Show videos from your computer in music and video auto content cells.", "Media Player"); }
	}

	public override CommandCategory Category
	{
		get { return CommandCategories.MusicVideo; }
	}

	public override int SortIndex
	{
		get { return 37; }
	}

	/// <summary>
	/// Returns Asynchronous without consulting the "playwait" entry.
	/// </summary>
	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	#endregion Public Methods


	#region Protected Methods

	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return String.Format("video.wmf");
	}

	#endregion Protected Methods
}
