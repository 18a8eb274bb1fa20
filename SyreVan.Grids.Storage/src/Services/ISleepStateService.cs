/*
 * Reports, through one read-only flag, whether a sleep screen is supported.
 */
namespace SyreVan.Grids.Storage.Services
{
    public interface ISleepStateService
    {
        #region Properties

        bool IsSleepScreenSupported { get; }

        #endregion Properties
    }
}
