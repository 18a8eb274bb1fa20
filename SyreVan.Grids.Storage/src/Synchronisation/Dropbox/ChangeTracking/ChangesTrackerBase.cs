using System;
using System.Threading;
using System.Threading.Tasks;
using SyreVan;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking
{
	/// <summary>
	/// Base class for tracking changes via polling.
	/// The <see cref="WaitForChangesAsync"/> method performs polling on a background thread, calling the overridable <see cref="WaitForChanges"/> method.
	/// </summary>
	internal abstract class ChangesTrackerBase : DisposableBase
	{
		/// <summary>
		/// Hook-in point for checking for changes.
		/// Classes derived from this should override this method to alter its behaviour.
		/// Implementations should return true to indicate that changes are either occurring or have been detected.
		/// Implementations should return false when cancelled via the <paramref name="cancellationToken"/>.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		protected abstract bool WaitForChanges(CancellationToken cancellationToken);

		/// <summary>
		/// Flag to indicate when changes were last detected.
		/// Will be true initially, to allow for a sync on application startup.
		/// </summary>
		public bool HasChanges { get; protected set; }

		protected ChangesTrackerBase()
		{
			HasChanges = true;
		}

		/// <summary>
		/// Polls for changes on a background thread.
		/// </summary>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		public Task WaitForChangesAsync(CancellationToken cancellationToken)
		{
			Action waitForChanges = () =>
				{
					try
					{
						if (WaitForChanges(cancellationToken))
						{
							HasChanges = true;
							Logger.Instance.InfoFormat("{0} has changes", GetType().Name);
						}
					}
					catch (Exception ex)
					{
						if (!ExceptionHelper.IsCancellation(ex))
							throw;
					}
				};

			return Task.Run(waitForChanges, cancellationToken);
		}
	}
}
