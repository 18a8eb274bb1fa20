/*
 * Shared base for commands that change an access timing setting by setting a value, increasing it
 * or decreasing it. Execution is asynchronous, and auto-repeat is allowed so a held cell can keep
 * stepping. GetParameterValue turns the command's stored value into a TimeSpan or a double for
 * callers.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.PlugIns.Access;

public abstract class SetAccessSettingsCommandDefinitionBase : SetValueOptionCommandDefinition
{
	/// <summary>
	/// Subclasses name which temporary setting they change, such as scan speed or touch dwell.
	/// </summary>
	public abstract TemporarySetting TemporarySettingType { get; }

	public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
	    => CommandExecutionType.Asynchronous;

	/// <summary>
	/// Only these three options are offered; a new array is built on each read.
	/// </summary>
	public override IEnumerable<SetValueOptions> ValidOptions => new[]
	{
		SetValueOptions.SetToValue,
		SetValueOptions.Increase,
		SetValueOptions.Decrease
	};

	protected override SetValueOptions DefaultSetValueOption => SetValueOptions.SetToValue;

	public override bool IsValidAutoRepeatCommand => true;

	/// <summary>
	/// For TimeSpan it reads the raw value as ticks, so 20,000,000 becomes 2 seconds. For double it
	/// takes the base class's double value. The (T)(object) casts let a concrete value be returned
	/// as the generic T. Any other T throws NotImplementedException.
	/// </summary>
	public static T GetParameterValue<T>(Command command)
	{
		if (typeof(T) == typeof(TimeSpan))
		{
			return (T) (object) TimeSpan.FromTicks((long) GetSpecificValue(command.Parameters));
        }

		if (typeof(T) == typeof(double))
		{
			return (T) (object) GetSpecificDoubleValue(command.Parameters);
        }

		throw new NotImplementedException("Unexpected command parameter type for SetAccessSettingsCommandDefinitionBase");
    }
}
