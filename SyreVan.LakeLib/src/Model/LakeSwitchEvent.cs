/*
 * Event data naming which switch changed and whether it is now pressed.
 */
namespace SyreVan.LakeLib.Model;

public class LakeSwitchEvent : EventArgs
{
    public int SwitchId { get; }
    public bool IsPressed { get; }

    public LakeSwitchEvent(int switchId, bool isPressed)
    {
        SwitchId = switchId;
        IsPressed = isPressed;
    }
}
