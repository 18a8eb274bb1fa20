namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum SwitchAction
{
    None = 0,
    ScanningClickHighlightedCell = 1,
    ScanningPrimarySwitch = 2,
    ScanningAccept = 3,
    ScanningCancel = 4,
    ScanningReverse = 5,
    ScanningSecondarySwitch = 6,
    JoystickUp = 7,
    JoystickDown = 8,
    JoystickLeft = 9,
    JoystickRight = 10,
    EliminationGroup0 = 12,
    EliminationGroup1 = 13,
    EliminationGroup2 = 14,
    EliminationGroup3 = 15,
    ExecuteCommands = 20,
    PointerAccept = 21,
    EliminationBackUpOneLevel = 22,
    EliminationCancel = 23,
    JoystickAccept = 24,
    ScanningBackUpOneLevel = 25
}
