/*
 * Pairs BeginBackgroundTask, which returns an int ID, with EndBackgroundTask, which takes that ID
 * back.
 */
namespace SyreVan.Grids.Storage.Services
{
    public interface IBackgroundSafeTasker
    {
        #region Methods

        int BeginBackgroundTask();

        void EndBackgroundTask(int taskID);

        #endregion Methods
    }
}
