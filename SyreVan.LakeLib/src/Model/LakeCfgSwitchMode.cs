/*
 * Switch mode setting as a byte: Ios 0, Keyboard 1.
 */
namespace SyreVan.LakeLib.Model;

public enum LakeCfgSwitchMode : byte
{
    Ios,
    Keyboard
}
