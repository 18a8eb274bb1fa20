namespace SyreVan.Grids.Grid3.Framework.Automation
{
	/// <summary>
	/// Defines an item that exposes a automation ID that automated testing can reference.
	/// </summary>
	public interface IAutomationIdProvider
	{
		/// <summary>
		/// Gets the automation ID of the data object.
		/// </summary>
		string AutomationId { get; }
	}
}
