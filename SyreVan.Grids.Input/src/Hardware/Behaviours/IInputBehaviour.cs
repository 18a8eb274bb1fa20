namespace SyreVan.Grids.Input.Hardware.Behaviours;

/// <summary>
/// One behaviour of an input device (its switches, axes, screen, keyboard or target activator).
/// </summary>
public interface IInputBehaviour
{
}
