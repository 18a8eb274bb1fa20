/*
 * Provides a shared base for transmitter commands that can learn codes. It stores two parameters
 * per command: a TransmitterType under "controller" and a code string under "code". The overridden
 * type accessors route through the static GetTransmitter and SetTransmitter helpers. A command
 * counts as configured once its code is non-empty, whatever its controller is.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Translation;

using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	/// <summary>
	/// Defines a command that transmits the stored environment control code.
	/// </summary>
	public abstract class LearnableTransmitterCommandDefinitionBase : TransmitterCommandDefinitionBase
	{
		private const string ControllerTypeParameterKey = "controller";

		/// <summary>
		/// Always true for every subclass; subclasses can't change it without overriding again.
		/// </summary>
		public override bool CanLearn
		{
			get { return true; }
		}

		/// <summary>
		/// Delegates to the static helper, so the instance and static paths read the same
		/// "controller" entry.
		/// </summary>
		public override TransmitterType GetTransmitterType(ParameterDictionary parameters)
		{
			return GetTransmitter(parameters);
		}

		public override void SetTransmitterType(ParameterDictionary parameters, TransmitterType value)
		{
			SetTransmitter(parameters, value);
		}

		public static TransmitterType GetTransmitter(ParameterDictionary parameters)
		{
			// Unboxes the stored object to TransmitterType; the cast throws if the value is not of
			// that enum type.
			return (TransmitterType)parameters[ControllerTypeParameterKey].Value;
		}

		public static void SetTransmitter(ParameterDictionary parameters, TransmitterType value)
		{
			parameters[ControllerTypeParameterKey].Value = value;
		}

		private const string CodeParameterKey = "code";

		public static string GetCode(ParameterDictionary parameters)
		{
			return (string)parameters[CodeParameterKey].Value;
		}

		public static void SetCode(ParameterDictionary parameters, string value)
		{
			parameters[CodeParameterKey].Value = value;
		}

		/// <summary>
		/// Only the code is checked, so a command with the default Gewa controller and a non-empty
		/// code is already configured.
		/// </summary>
		public override bool IsConfigured(Command command)
		{
			return !string.IsNullOrEmpty(GetCode(command.Parameters));
		}

		/// <summary>
		/// Sealed, so every learnable transmitter has exactly these two parameters, in this order.
		/// </summary>
		protected sealed override IEnumerable<ParameterDefinition> TransmitterParameterDefinitions
		{
			get
			{
				// A new command starts with TransmitterType.Gewa as its controller until
				// SetTransmitter changes it.
				yield return new EnumParameterDefinition<TransmitterType>(ControllerTypeParameterKey, TransmitterType.Gewa);
				yield return new StringParameterDefinition(CodeParameterKey, string.Empty);
			}
		}
	}

}
