/*
 * Stores a command execution type as a short string code. Non-blocking single activation is "0",
 * blocking single activation is "2", and every other type is "1".
 */
namespace SyreVan.Grids.Storage.Grid3.Common
{
	public class WaitParameterDefinition : StringParameterDefinition<CommandExecutionType>
	{
		public WaitParameterDefinition(string key, CommandExecutionType defaultValue)
			: base(key, defaultValue, null)
		{

		}

		/// <summary>
		/// A value that is already a string is written unchanged.
		/// </summary>
		protected override string SerializeStringValue(object value)
		{
			if (value is string)
			{
				return (string)value;
			}

			CommandExecutionType executionType = (CommandExecutionType)value;
			switch (executionType)
			{
				case CommandExecutionType.SynchronousSingleActivationNonBlocking:
					return "0";
				case CommandExecutionType.SynchronousSingleActivationBlocking:
					return "2";
				default:
					return "1";
			}
		}

		/// <summary>
		/// Any code other than "0" or "2", including "1" and unknown strings, reads back as
		/// prolonged activation. So any other type written as "1" returns as prolonged activation.
		/// </summary>
		protected override object DeserializeStringValue(string value)
		{
			switch (value)
			{
				case "0":
					return CommandExecutionType.SynchronousSingleActivationNonBlocking;
				case "2":
					return CommandExecutionType.SynchronousSingleActivationBlocking;
				default:
					return CommandExecutionType.SynchronousProlongedActivation;
			}
		}
	}
}
