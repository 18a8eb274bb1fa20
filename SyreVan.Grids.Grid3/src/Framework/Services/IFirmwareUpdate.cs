namespace SyreVan.Grids.Grid3.Framework.Services
{
	using System.Threading.Tasks;
	using SyreVan.ComponentModel;
	using Grids.Storage;
	using SyreVan.Symbols;

	public interface IFirmwareUpdate
	{
		/// <summary>
		/// Determines whether a firmware update is required based on the current version and the new version.
		/// </summary>
		/// <param name="args">Parameters to determine whether an update is required.</param>
		Task<bool> IsUpdateRequired(object args);

		/// <summary>
		/// Retrieves the specified new version of the device's firmware and updates it if required.
		/// </summary>
		Task UpdateAsync(FormViewModel form);

		/// <summary>
		/// Determines whether to check at launch if updates of this type are available.
		/// </summary>
		bool CheckOnceOnStartup { get; }

		/// <summary>
		/// Gets the desired symbol for the firmware update user notification message.
		/// </summary>
		ISymbol NotificationSymbol { get; }

		/// <summary>
		/// Gets the dismissal ID that remembers a dismissed notification in the event that the device does not provide one with its version number.
		/// </summary>
		NotificationType NotificationId { get; }

		/// <summary>
		/// Gets a message that displayed at the end of a successful update.
		/// </summary>
		string SuccessMessage { get; }

		/// <summary>
		/// Gets a message that displayed at the end of a failed update.
		/// </summary>
		string FailureMessage { get; }
	}
}
