/*
 * Generic base for indicator commands that repeat an action. It stores four parameters: a command
 * type of enum T, a repeat count, a gap between repeats and a hold duration. The static getters
 * and setters read and write these values in a ParameterDictionary by fixed keys, so that
 * dictionary must have been built from this class's definitions. Subclasses add their own
 * definitions through RepeatParameterDefinitions, which are yielded after the four fixed ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// Base class for features that perform an action a number of times, separated by a predefined delay.
	/// </summary>
	public abstract class RepeatCommandDefinition<T> : IndicatorCommandDefinition where T : struct
	{
		private const string CommandTypeParameter = "commandtype";
		private const string RepeatCountParameter = "repeatcount";
		private const string RepeatGapParameter = "repeatgap";
		private const string HoldDurationParameter = "holdduration";

		/// <summary>
		/// Unboxes the stored value, which throws if the key is missing or the value is not a boxed
		/// T.
		/// </summary>
		public static T GetCommandType(ParameterDictionary parameters)
		{
			return (T)parameters[CommandTypeParameter].Value;
		}

		public static void SetCommandType(ParameterDictionary parameters, T value)
		{
			parameters[CommandTypeParameter].Value = value;
		}

		public static int GetRepeatCount(ParameterDictionary parameters)
		{
			return (int)parameters[RepeatCountParameter].Value;
		}

		public static void SetRepeatCount(ParameterDictionary parameters, int value)
		{
			parameters[RepeatCountParameter].Value = value;
		}

		public static TimeSpan GetRepeatGap(ParameterDictionary parameters)
		{
			return (TimeSpan)parameters[RepeatGapParameter].Value;
		}

		public static void SetRepeatGap(ParameterDictionary parameters, TimeSpan value)
		{
			parameters[RepeatGapParameter].Value = value;
		}

		public static TimeSpan GetHoldDuration(ParameterDictionary parameters)
		{
			return (TimeSpan)parameters[HoldDurationParameter].Value;
		}

		public static void SetHoldDuration(ParameterDictionary parameters, TimeSpan value)
		{
			parameters[HoldDurationParameter].Value = value;
		}

		protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
		{
			get
			{
				// default(T) is boxed and cast to Enum, which succeeds only when T is an enum
				// type, so the default command type is that enum's zero value.
				yield return new EnumParameterDefinition<T>(CommandTypeParameter, (Enum)(object)default(T));
				// The defaults are three repeats, one second between repeats and a two-second
				// hold.
				yield return new IntParameterDefinition(RepeatCountParameter, 3);
				yield return new TimeSpanParameterDefinition(RepeatGapParameter, TimeSpan.FromSeconds(1));
				yield return new TimeSpanParameterDefinition(HoldDurationParameter, TimeSpan.FromSeconds(2));

				foreach (var parameterDefinition in RepeatParameterDefinitions)
					yield return parameterDefinition;
			}
		}

		protected virtual IEnumerable<ParameterDefinition> RepeatParameterDefinitions
		{
			get { return Enumerable.Empty<ParameterDefinition>(); }
		}

		protected RepeatCommandDefinition()
		{
		}

		/// <summary>
		/// Copies only the four fixed values; parameters added through RepeatParameterDefinitions
		/// stay as they were in copyTo.
		/// </summary>
		public static void CopyRepeatParameters(
			ParameterDictionary copyFrom,
			ParameterDictionary copyTo)
		{
			SetCommandType(copyTo, GetCommandType(copyFrom));
			SetRepeatCount(copyTo, GetRepeatCount(copyFrom));
			SetRepeatGap(copyTo, GetRepeatGap(copyFrom));
			SetHoldDuration(copyTo, GetHoldDuration(copyFrom));
		}
	}
}
