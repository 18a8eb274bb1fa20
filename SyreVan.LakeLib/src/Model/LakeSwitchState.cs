/*
 * Internal snapshot of a switch's pressed, inserted and simulation flags.
 */
namespace SyreVan.LakeLib.Model;

internal record LakeSwitchState(
    bool IsPressed,
    bool IsInserted,
    bool IsSimulationEnabled,
    bool IsPressedSimulated
);
