using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
    public enum SetValueOptions
    {
        [Translate("Cycle", "Settings")]
        Cycle = -1,
        [Translate("Increase", "Settings")]
        Increase = 0,
        [Translate("Decrease", "Settings")]
        Decrease = 1,
        [Translate("Set to value", "Settings")]
        SetToValue = 2,
        // Names the input code uses.
        Increment = Increase,
        Decrement = Decrease,
    }

    public enum CommandExecutionType
    {
        [Translate("Never", "Speech")]
        SynchronousSingleActivationNonBlocking,
        [Translate("Always", "Speech")]
        SynchronousSingleActivationBlocking,
        [Translate("Allow interruption", "Speech")]
        SynchronousProlongedActivation,
        Asynchronous,
    }

    public enum ToggleAction
    {
        Toggle,
        On,
        Off,
        Temporary
    }

    public enum CommandRequirement
    {
        None,
        JumpTarget,
        KeyboardJumpTarget,
        GridSetTarget,
        ChangeUserTarget,
        WritingGrid,
        ComputerControlGrid,
        ComputerControlOrWebBrowserGrid,
        ComputerControlWithTabletModeDisabled,
        NonComputerControlGrid,
        SleepState,
    }
}
