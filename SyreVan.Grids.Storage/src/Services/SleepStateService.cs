/*
 * Stand-in for the operating system's display power control, through which the program turns the
 * screen off and wakes it. There is no such control here, so sleeping the screen is not supported.
 */
namespace SyreVan.Grids.Storage.Services
{
    public class SleepStateService : ISleepStateService
    {
        public bool IsSleepScreenSupported => false;
    }
}
