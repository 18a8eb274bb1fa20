/*
 * Finds a device's single behaviour of a given type, returning default when none exists and
 * throwing when several match.
 */
using System.Linq;

namespace SyreVan.Grids.Input.Hardware
{
    public static class InputDeviceExtensions
    {
        public static TBehaviour GetBehaviourOfType<TBehaviour>(this IInputDevice device)
        {
            return device.Behaviours.OfType<TBehaviour>().SingleOrDefault();
        }
    }
}
