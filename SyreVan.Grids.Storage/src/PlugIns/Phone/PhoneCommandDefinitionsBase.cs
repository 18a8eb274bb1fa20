using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Phone
{
	/// <summary>
	/// Base class for commands in the Phone category
	/// </summary>
	public abstract class PhoneCommandDefinitionsBase : CommandDefinition
	{
		public override CommandCategory Category
		{
			get { return CommandCategories.Phone; }
		}

		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			// These commands can be executed whilst the phone is busy with a call
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}
	}
}
