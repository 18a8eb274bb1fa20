namespace SyreVan.Grids.Grid3.Framework
{
	using System;

	using Modules.GridExplorer.ViewModels;

	/// <summary>
	/// Defines a mechanism that triggers maintenence on the current platform
	/// </summary>
	public interface IMaintenanceNotifier
	{
		bool IsUpdating { get; }

		event EventHandler IsUpdatingChanged;

		event EventHandler<FinishedDownloadingProductEventArgs> FinishedDownloadingProduct;

		void BeginSetNotifications(UserViewModel user, bool checkEventLog);

		void BeginPreparingUpdates();

		bool InstallPreparedUpdates();
	}
}
