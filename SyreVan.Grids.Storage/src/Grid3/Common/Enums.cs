/*
 * Shared command enumerations. Each alias takes the number of the member it names, so parsing any
 * alias gives that member's value. Formatting a value with several names returns just one of them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Common
{
    /// <summary>
    /// Cycle is fixed at -1 and the rest run from 0 to 2. Increment, Up, True and AddOne all parse
    /// to Increase (0).
    /// </summary>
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
        Set = SetToValue, Specific = SetToValue,
        Up = Increase, Disable = Decrease, True = Increase, False = Decrease, AddOne = Increase, DecrementByOne = Decrease, SetValue = SetToValue, SpecificValue = SetToValue, Specify = SetToValue,
        SetSpecific = SetToValue
    }

    /// <summary>
    /// Numbered from 0 to 3. Only the first three carry a Translate attribute. Asynchronous and its
    /// alias RunPassively (3) carry none.
    /// </summary>
    public enum CommandExecutionType
    {
        [Translate("Never", "Speech")]
        SynchronousSingleActivationNonBlocking,
        [Translate("Always", "Speech")]
        SynchronousSingleActivationBlocking,
        [Translate("Allow interruption", "Speech")]
        SynchronousProlongedActivation,
        Asynchronous,
        Synchronous = SynchronousSingleActivationNonBlocking, SerialNoFocus = SynchronousSingleActivationBlocking, WaitForPreviousToComplete = SynchronousSingleActivationBlocking, Prolonged = SynchronousProlongedActivation, ParallelNoFocus = Asynchronous,
        Normal = SynchronousSingleActivationNonBlocking, Command = Normal, DefaultCommand = Normal, Fast = Normal, SingleAction = Normal, Utility = Normal, InPlace = Normal, None = Normal, UserInterface = SynchronousSingleActivationBlocking, Wait = SynchronousSingleActivationBlocking, Debounce = SynchronousSingleActivationBlocking, DebounceTrailEdge = SynchronousSingleActivationBlocking, Input = SynchronousProlongedActivation, RunPassively = Asynchronous
    }

    public enum ToggleAction
    {
        Toggle,
        On,
        Off,
        Temporary,
        Disable = Off, Enable = On, TurnOff = Off, TurnOn = On, UnToggle = Off, Nudge = Temporary,
        SwitchOn = On,
        /// <summary>
        /// DoNothing is set explicitly to 4, one past Temporary (3), so it is the only name with a
        /// value of its own among the later entries.
        /// </summary>
        Unspecified = Toggle, LeaveTemporarilyOn = Temporary, DoNothing = 4
    }

    /// <summary>
    /// None through SleepState run from 0 to 10, and IsDesktop through RequiresWindowsFullMode
    /// continue from 11 to 14.
    /// </summary>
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
        IsDesktop, IsEyeGaze, RequiresWindowsLineMode, RequiresWindowsFullMode,
        /// <summary>
        /// Aliases share their target's number even where they read as opposites. For example,
        /// IsComputerControlGrid and IsNotComputerControl both parse to 6.
        /// </summary>
        MultipleGrids = JumpTarget, GridDoesNotExist = JumpTarget, GridExists = KeyboardJumpTarget, LocalGridDoesNotExist = KeyboardJumpTarget,
        GridSetExists = GridSetTarget, GridSetDoesNotExist = GridSetTarget, UserExists = ChangeUserTarget, PreExistingUserProfileDoesNotExist = ChangeUserTarget,
        IsWritingAreaGrid = WritingGrid, NotWritingAreaCell = WritingGrid, IsComputerControlGrid = ComputerControlGrid, IsNotComputerControl = ComputerControlGrid,
        NotInComputerControl = NonComputerControlGrid, IsComputerControl = NonComputerControlGrid,
        IsComputerControlOrWebBrowser = ComputerControlOrWebBrowserGrid, IsNotComputerControlAndIsNotWebBrowser = ComputerControlOrWebBrowserGrid,
        NotInTabletMode = ComputerControlWithTabletModeDisabled, NotAvailableInTabletMode = ComputerControlWithTabletModeDisabled,
        IsSleepScreenSupported = SleepState, NotAvailableOnUnsupportedDevice = SleepState,
    }
}
