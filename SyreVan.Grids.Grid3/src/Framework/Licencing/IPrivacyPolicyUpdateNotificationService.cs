namespace SyreVan.Grids.Grid3.Framework.Licencing
{
	using System.Threading.Tasks;

	/// <summary>
	/// Defines a service that alerts the user when the privacy policy is updated
	/// </summary>
	public interface IPrivacyPolicyUpdateNotificationService
	{
		/// <summary>
		/// Raises the privacy policy update notification if the policy has been updated since the notification was
		/// last displayed.
		/// </summary>
		Task RaiseUpdateNotificationAsync();

		/// <summary>
		/// Marks the privacy policy notification message as having been read.
		/// </summary>
		Task MarkAsReadAsync();
	}
}
