/*
 * Defines commands that choose the click method for computer control. The abstract base declares
 * one enum parameter, keyed "computercontrolaccess" with the default
 * ComputerControlAccess.Default. Callers use its static GetComputerControlAccess and
 * SetComputerControlAccess helpers to reach that parameter instead of the raw key. The base seals
 * both the parameter list and the symbol list, so the eye gaze and pointer variants share them
 * exactly. The two variants differ only in category, ID, description text and, for eye gaze,
 * execution type.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access;

public abstract class SetComputerControlAccessCommandDefinitionBase : CommandDefinition
{
	/// <summary>
	/// Shared by the parameter definition and both static accessors; all three must agree for
	/// lookups to find the parameter.
	/// </summary>
	private const string AccessTypeParameterKey = "computercontrolaccess";

	public override string DisplayShortDescription => DisplayDescription;

	public override bool IsValidAutoRepeatCommand => true;

	/// <summary>
	/// Sealed, so no subclass can add or replace parameters; the enum parameter is the only one.
	/// </summary>
	public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
	{
		get
		{
			yield return new EnumParameterDefinition<ComputerControlAccess>(AccessTypeParameterKey, ComputerControlAccess.Default);
		}
	}

	/// <summary>
	/// Asynchronous by default; the pointer variant keeps this, while the eye gaze variant
	/// overrides it.
	/// </summary>
	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.Asynchronous;
	}

	/// <summary>
	/// Casts the stored Value back to the enum, which matches what the definition's default and
	/// SetComputerControlAccess store.
	/// </summary>
	public static ComputerControlAccess GetComputerControlAccess(ParameterDictionary parameters)
	{
		return (ComputerControlAccess)parameters[AccessTypeParameterKey].Value;
	}

	public static void SetComputerControlAccess(ParameterDictionary parameters, ComputerControlAccess value)
	{
		parameters[AccessTypeParameterKey].Value = value;
	}

	/// <summary>
	/// Sealed, so both variants show the mouse pointer symbol, whatever the language.
	/// </summary>
	protected sealed override IEnumerable<string> GetSymbolReferences(string language)
	{
		yield return "mouse_pointer.wmf";
	}
}

public class SetEyeGazeComputerControlAccessCommandDefinition : SetComputerControlAccessCommandDefinitionBase
{
	private static SetEyeGazeComputerControlAccessCommandDefinition _instance;
	/// <summary>
	/// Lazily created singleton, cached in _instance after the first read.
	/// </summary>
	public static SetEyeGazeComputerControlAccessCommandDefinition Instance => _instance ?? (_instance = new SetEyeGazeComputerControlAccessCommandDefinition());

	public override CommandCategory Category => CommandCategories.AccessEyeGaze;

	public override string ID => "Settings.SetEyeGazeComputerControlAccess";

	/// <summary>
	/// The same display text as the pointer variant; the category and description tell them apart.
	/// </summary>
	public override string DisplayName
	{
		get
		{
			return StringTranslator.T
			(
				"Computer control click method", 
				"Settings"
			);
		}
	}

	public override string DisplayDescription
	{
		get
		{
			return StringTranslator.T
			(
				"Sets the way the mouse is moved and clicked for computer control using eye gaze.",
				"Settings"
			);
		}
	}

	/// <summary>
	/// Overrides the base's asynchronous execution with a synchronous single activation that does
	/// not block.
	/// </summary>
	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	{
		return CommandExecutionType.SynchronousSingleActivationNonBlocking;
	}

	private SetEyeGazeComputerControlAccessCommandDefinition()
	{
	}
}

public class SetPointerComputerControlAccessCommandDefinition : SetComputerControlAccessCommandDefinitionBase
{
	private static SetPointerComputerControlAccessCommandDefinition _instance;
	/// <summary>
	/// Lazily created singleton, cached in _instance after the first read.
	/// </summary>
	public static SetPointerComputerControlAccessCommandDefinition Instance => _instance ?? (_instance = new SetPointerComputerControlAccessCommandDefinition());

	public override CommandCategory Category => CommandCategories.AccessPointer;

	public override string ID => "Settings.SetPointerComputerControlAccess";

	public override string DisplayName
	{
		get
		{
			return StringTranslator.T
			(
				"Computer control click method",
				"Settings"
			);
		}
	}

	public override string DisplayDescription
	{
		get
		{
			return StringTranslator.T
			(
				"Sets the way the mouse is clicked for computer control using pointer access.",
				"Settings"
			);
		}
	}

	private SetPointerComputerControlAccessCommandDefinition()
	{
	}
}
