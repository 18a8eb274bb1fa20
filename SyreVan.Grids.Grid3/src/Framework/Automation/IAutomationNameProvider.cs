namespace SyreVan.Grids.Grid3.Framework.Automation
{
	/// <summary>
	/// Defines an item that exposes a automation name that automated testing can reference.
	/// </summary>
	public interface IAutomationNameProvider
	{
		/// <summary>
		/// Gets the automation name of the data object.
		/// </summary>
		string AutomationName { get; }
	}
}
