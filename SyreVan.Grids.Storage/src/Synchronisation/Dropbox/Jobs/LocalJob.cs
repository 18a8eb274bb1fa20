/*
 * Base for jobs run against local storage; by default a job may run only while its file is not
 * open locally.
 */
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.Jobs
{
	public abstract class LocalJob : SynchronisationJob
	{
		public abstract void Execute(JobExecutionContext context);

		public virtual bool CanExecute(ILocalFileStateManager localFileStateManager)
		{
			return !localFileStateManager.IsLocalFileOpen(Path);
		}
	}
}
