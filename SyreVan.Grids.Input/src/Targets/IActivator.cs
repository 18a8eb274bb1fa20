/*
 * Checks whether a target can be activated and activates it, with an optional callback and group
 * index.
 */
namespace SyreVan.Grids.Input.Targets;

public interface IActivator
{
    void Activate(ITarget activatable, Action? activatedCallback = null, int groupIndex = 0);
    bool CanActivate(ITarget activatable);
}
