/*
 * Base for indicator commands that change a value by cycling, stepping up or down, or setting it
 * directly. The option and the target values are kept as parameters. The target is stored under
 * two keys, one holding an int and one a double, and each defaults to 50. SetOption also ties the
 * indicator to the option, enabling it only for SetToValue.
 */
using System;
using System.Collections.Generic;
using SyreVan.Text;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public abstract class SetValueOptionCommandDefinition : IndicatorCommandDefinition
	{
		const string _optionParameterKey = "option";
		/// <summary>
		/// The int value's key is "brightness"; renaming it would stop it matching parameter keys
		/// that were saved before.
		/// </summary>
		const string _specificValueKey = "brightness";
		const string _specificDoubleValueKey = "double";

		protected virtual SetValueOptions DefaultSetValueOption => SetValueOptions.Cycle;

		public virtual IEnumerable<SetValueOptions> ValidOptions => EnumUtility.GetValues<SetValueOptions>();

        public override bool IsValidAutoRepeatCommand => true;

        /// <summary>
        /// Builds the four option descriptions as bullets, starting on a new line and separated by
        /// carriage returns.
        /// </summary>
        protected string GetOptionDisplayDescription()
		{
			return Environment.NewLine + $"• {StringTranslator.T("Cycle through each 25% value", "Settings")}\r" +
			$"• {StringTranslator.T("Increase by 10%", "Settings")}\r" +
			$"• {StringTranslator.T("Decrease by 10%", "Settings")}\r" +
		    $"• {StringTranslator.T("Set to a specific value", "Settings")}";
		}

		public static SetValueOptions GetOption(ParameterDictionary parameters)
		{
			return (SetValueOptions)parameters[_optionParameterKey].Value;
		}

		public static void SetOption(ParameterDictionary parameters, SetValueOptions value)
		{
			parameters[_optionParameterKey].Value = value;
            // Runs after the option is stored, so the indicator flag follows the option just set.
            IndicatorCommandDefinition.SetIndicatorEnabled(parameters, value == SetValueOptions.SetToValue);
		}

		public static int GetSpecificValue(ParameterDictionary parameters)
		{
			return (int)parameters[_specificValueKey].Value;
		}

		public static void SetSpecificValue(ParameterDictionary parameters, int value)
		{
			parameters[_specificValueKey].Value = value;
		}

		public static double GetSpecificDoubleValue(ParameterDictionary parameters)
		{
			return (double)parameters[_specificDoubleValueKey].Value;
		}

		public static void SetSpecificDoubleValue(ParameterDictionary parameters, double value)
		{
			parameters[_specificDoubleValueKey].Value = value;
		}

		protected sealed override IEnumerable<ParameterDefinition> IndicatorParameterDefinitions
		{
			get
			{
				// Subclasses pick the default option through DefaultSetValueOption, which is Cycle
				// unless overridden.
				yield return new EnumParameterDefinition<SetValueOptions>(_optionParameterKey, DefaultSetValueOption);
				yield return new IntParameterDefinition(_specificValueKey, 50);
				yield return new DoubleParameterDefinition(_specificDoubleValueKey, 50d);
			}
		}
	}
}
