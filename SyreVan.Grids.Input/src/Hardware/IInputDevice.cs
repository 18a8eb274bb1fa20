/*
 * An input device is a disposable object that exposes a set of input behaviours.
 */
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Hardware;

public interface IInputDevice : IDisposable
{
    IEnumerable<IInputBehaviour> Behaviours { get; }
}
