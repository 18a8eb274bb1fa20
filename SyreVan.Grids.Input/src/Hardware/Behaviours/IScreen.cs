/*
 * Screen behaviour that reports pointer movement through the Move event.
 */
namespace SyreVan.Grids.Input.Hardware.Behaviours;

public interface IScreen : IInputBehaviour
{
    event EventHandler<InputDeviceMoveEventArgs> Move;
}
