/*
 * Reports whether the switches are connected and raises SwitchPressed carrying a LakeSwitchEvent.
 */
using SyreVan.LakeLib.Model;
using System;

namespace SyreVan.LakeLib.Abstraction
{
    public interface ILakeSwitches
    {
        bool IsSwitchesConnected { get; }

        event EventHandler<LakeSwitchEvent> SwitchPressed;
    }
}
