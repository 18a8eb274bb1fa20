/*
 * Behaviour that requests a target activation through the ActivateTarget event.
 */
namespace SyreVan.Grids.Input.Hardware.Behaviours;

public interface ITargetActivator : IInputBehaviour
{
    event EventHandler<ActivateTargetEventArgs> ActivateTarget;
}
