/*
 * Enumerations for grid cells and grids: visibility, access mode, prediction source, column and
 * row size, and cell type, along with an interface for objects that carry an audio description.
 * Many members are aliases that repeat an earlier member's value, so any of those names parses to
 * the same value. Where several names share a value, Enum.ToString may return any one of them.
 * Translate attributes give display text and a translation context only to the members that carry
 * them.
 */
using SyreVan.Translation;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public interface IHasAudioDescription
    {
        string AudioDescription { get; set; }
    }

    /// <summary>
    /// Translators: Cell Visibility
    /// </summary>
    public enum CellVisibility
    {
        /// <summary>
        /// Normal, visible
        /// </summary>
        [Translate("Fully accessible", "Cell Visibility")]
        Visible,
        /// <summary>
        /// Only activatable by pointing device or touch
        /// </summary>
        [Translate("Pointer and touch only", "Cell Visibility")]
        PointerAndTouchOnly,
        /// <summary>
        /// Not activatable by any input device, but visible
        /// </summary>
        [Translate("Not accessible", "Cell Visibility")]
        Disabled,
        /// <summary>
        /// Not visible and not activatable by any input
        /// </summary>
        [Translate("Hidden", "Cell Visibility")]
        Hidden,
        Deactivated,
        DeactivatedDimmed,
        Empty,
        Obsolete,
        /// <summary>
        /// Shown repeats Visible's 0, so the unassigned members after it count on from there:
        /// ContentOnly is 1 (the value of PointerAndTouchOnly), InvisibleTouchAndSwitchNotEnabled
        /// is 2 and VisibleOnMobileOnProfile is 3.
        /// </summary>
        Shown = Visible,
        ContentOnly, InvisibleTouchAndSwitchNotEnabled, VisibleOnMobileOnProfile,
        Auto = Visible, Dimmed = DeactivatedDimmed, WordList = ContentOnly,
        /// <summary>
        /// Occupied and OccupiedHidden equal Disabled (2) and Hidden (3). The explicit values 8 to
        /// 12 follow Obsolete (7), so ScanningActive and the members after it have values no other
        /// name uses.
        /// </summary>
        Occupied = Disabled, OccupiedHidden = Hidden, Always = Visible, ScanningActive = 8, DwellActive = 9, AccessOnly = 10, AllUsers = 11,
        VisibleTouchOnlyNotSwitchEnabled = 12
    }

    public enum AccessMode
    {
        ReadOnly,
        ReadWrite,
        /// <summary>
        /// Every alias falls on one of the two values, ReadOnly (0) or ReadWrite (1). None counts
        /// as ReadOnly.
        /// </summary>
        Read = ReadOnly, Run = ReadOnly, None = ReadOnly, Write = ReadWrite, Edit = ReadWrite, Save = ReadWrite, Activate = ReadWrite
    }

    public enum GridPredictionSource
    {

        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Dictionary", "Prediction Sources")]
        Predictor,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Word list", "Prediction Sources")]
        WordList,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Word list, then dictionary", "Prediction Sources")]
        WordListAndPredictor,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Last suggested, then word list", "Prediction Sources")]
        LastSuggestedAndWordList,
        /// <summary>
        /// Translators: Prediction settings
        /// </summary>
        [Translate("Do not predict", "Prediction Sources")]
        None,
        /// <summary>
        /// The aliases fold into the five values 0 to 4 declared above. For example,
        /// PersonalDictionaryAndWordList is 2, the same as WordListAndPredictor.
        /// </summary>
        SpellingAndWordList = WordList, PersonalDictionarySpellingAndWordList = LastSuggestedAndWordList, PersonalDictionaryAndWordList = WordListAndPredictor, WordForm = Predictor,
        /// <summary>
        /// SelectedText is set to 7, leaving 5 and 6 without a name.
        /// </summary>
        EveryWord = Predictor, UserWords = WordList, Grid_with_Text_Completions = WordListAndPredictor, Text_Completions_only = Predictor, WordListThenPredictionText = WordListAndPredictor, SelectedText = 7
    }

    public enum ColumnRowSize
    {
        [Translate("Extra small", "Column Row Sizes")]
        ExtraSmall,
        [Translate("Small", "Column Row Sizes")]
        Small,
        [Translate("Medium", "Column Row Sizes")]
        Medium,
        [Translate("Large", "Column Row Sizes")]
        Large,
        [Translate("Extra large", "Column Row Sizes")]
        ExtraLarge,
        /// <summary>
        /// Size1 to Size3 equal Small (1), Medium (2) and Large (3), so ExtraSmall (0) has no
        /// numbered alias.
        /// </summary>
        Size1 = Small, Size2 = Medium, Size3 = Large
    }

    /// <summary>
    /// Workspace is -1 and the explicit run 0 to 2 continues with Unknown 3, Scan 4, Jump 5 and
    /// ComputerControl 6. Every later name is an alias of one of these.
    /// </summary>
    public enum CellType
    {
        Workspace = -1,
        Normal = 0,
        AutoContent = 1,
        LiveCell = 2,
        Unknown, Scan, Jump, ComputerControl, Auto = AutoContent, Live = LiveCell, Map = LiveCell, MultiIconWorkspace = Workspace, Button = Normal,
        /// <summary>
        /// SpecialCell refers to Special, which is declared further down and equals LiveCell, so
        /// both are 2. C# allows this forward reference because no cycle forms.
        /// </summary>
        Autonumber = AutoContent, Command = Normal, Communicate = Normal, Empty = Workspace, None = Normal, Scanning = Scan, SpecialCell = Special, Undefined = Unknown, WordList = AutoContent,
        Captional = Normal, EditableCaptional = LiveCell, Unspecified = Workspace,
        Special = LiveCell, Arbitrary = Workspace, Word = Normal
    }
}
