/*
 * Input behaviour that raises PositionChanged when a device's axis position changes.
 */
namespace SyreVan.Grids.Input.Hardware.Behaviours;

public interface IAxes : IInputBehaviour
{
    event EventHandler<InputDeviceAxisEventArgs> PositionChanged;
}
