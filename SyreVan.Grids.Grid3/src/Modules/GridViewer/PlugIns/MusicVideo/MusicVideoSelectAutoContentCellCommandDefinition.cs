/*
 * Singleton command definition for selecting a music or video auto-content cell. It adds a "wait"
 * parameter whose CommandExecutionType decides how the command runs. CreateCommand stores the cell
 * content and, for PhotoVideoCellContent, copies that content's ContentExecutionType into the wait
 * parameter. GetExecutionType reads the parameter back, so the choice made at creation drives
 * execution. For other content the parameter keeps the value set up by its definition, which
 * defaults to RunPassively.
 */
using System.Collections.Generic;
using Media = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using CommandExecutionType = SyreVan.Grids.Storage.Grid3.Common.CommandExecutionType;
using ParameterDefinition = SyreVan.Grids.Storage.Grid3.Common.ParameterDefinition;
using ParameterDictionary = SyreVan.Grids.Storage.Grid3.Common.ParameterDictionary;
using WaitParameterDefinition = SyreVan.Grids.Storage.Grid3.Common.WaitParameterDefinition;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
using PhotoVideoCellContent = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media.PhotoVideoCellContent;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MusicVideo;

public class MusicVideoSelectAutoContentCellCommandDefinition : Media.SelectAutoContentCellCommandDefinition
{
	private static MusicVideoSelectAutoContentCellCommandDefinition _instance;
	protected const string WaitParameterKey = "wait";
	public const string CommandID = "internal.musicvideoselectautocontentcell";

	public static MusicVideoSelectAutoContentCellCommandDefinition Instance
	{
		// Created on first access. The constructor is private, so this property is the only way to
		// get an instance.
		get { return _instance ?? (_instance = new MusicVideoSelectAutoContentCellCommandDefinition()); }
	}

	public static CommandExecutionType GetWait(ParameterDictionary parameters)
	{
		// Unboxing cast, so the stored value must be a CommandExecutionType or an
		// InvalidCastException is thrown.
		return (CommandExecutionType) parameters[WaitParameterKey].Value;
	}

	public static void SetWait(ParameterDictionary parameters, CommandExecutionType value)
	{
		parameters[WaitParameterKey].Value = value;
	}

	/// <summary>
	/// Sealed so that subclasses cannot change where the execution type comes from: it is always
	/// the wait parameter.
	/// </summary>
	public sealed override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return GetWait(parameters);
	}

	protected sealed override IEnumerable<ParameterDefinition> AutoContentParameterDefinitions
	{
		get
		{
			yield return new WaitParameterDefinition(WaitParameterKey,
				CommandExecutionType.RunPassively);
		}
	}

	private MusicVideoSelectAutoContentCellCommandDefinition()
	{
	}

	public static Command CreateCommand(CellContentBase cellContent)
	{
		Command command = new Command(Instance);
		SetCellContentParameter(command.Parameters, cellContent);
		// Only photo and video content carry an execution type to copy.
		if (cellContent is PhotoVideoCellContent)
		{
			SetWait(command.Parameters,
				((PhotoVideoCellContent) cellContent).ContentExecutionType);
		}

		return command;
	}

	public override string ID
	{
		get { return CommandID; }
	}
}
