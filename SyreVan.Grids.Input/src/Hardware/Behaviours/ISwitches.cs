/*
 * Switch behaviour with Down and Up events per button, a settable connection state paired with
 * IsConnectedChanged, and a count of switches.
 */
namespace SyreVan.Grids.Input.Hardware.Behaviours;

public interface ISwitches : IInputBehaviour
{
    event EventHandler<InputDeviceButtonEventArgs> Down;
    event EventHandler<InputDeviceButtonEventArgs> Up;

    event EventHandler IsConnectedChanged;

    bool IsConnected { get; set; }

    int SwitchCount { get; }
}
