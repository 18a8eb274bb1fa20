/*
 * Sends simulated up, down and press events to switches by index, and reads or changes whether
 * each switch output is enabled.
 */
namespace SyreVan.EriskayLib.Abstraction;

public interface IEriskaySwitchOutput : IEriskayDeviceFeature
{
    int SwitchCount { get; }
    void SendUpEvent(int index);
    void SendDownEvent(int index);
    void SendPressEvent(int index);
    void UpdateSwitchOutputEnabledState(int index, bool enabled);
    bool GetSwitchOutputEnabledState(int index);
}
