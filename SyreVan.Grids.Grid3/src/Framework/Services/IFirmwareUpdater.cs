namespace SyreVan.Grids.Grid3.Framework.Services
{
	using System;
	using SyreVan.ComponentModel;

	public interface IFirmwareUpdater
	{
		/// <summary>
		/// Check for firmware update with the specifed firmware type.
		/// </summary>
		/// <param name="firmwareId">The identifier of the firmware type to check.</param>
		/// <param name="args">Arguments to be checked to determine whether an update is required.</param>
		void CheckForUpdates(string firmwareId, object? args = null);

		/// <summary>
		/// Finalisation method for firmware updater once the update has completed.
		/// </summary>
		void OnFirmwareUpdateCompleted(IFirmwareUpdate updater, FormViewModel form, Exception ex);
	}
}
