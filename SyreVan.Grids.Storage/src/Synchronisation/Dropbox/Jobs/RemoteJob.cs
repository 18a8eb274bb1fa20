namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	public abstract class RemoteJob : SynchronisationJob
	{
		public abstract int Priority { get; }

		public abstract void Execute(RemoteJobExecutionContext context);

		/// <summary>
		/// Called when job added to queue, before it has been executed
		/// </summary>
		public virtual void OnAddToQueue(RemoteJobExecutionContext context)
		{
		}
	}
}
