/*
 * Enumerations for grid set settings: how the writing area responds to a click, how much space
 * lies between cells, and which workspace is meant. Translate attributes give display text and a
 * translation context to the members that carry them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.GridSetSettings
{
    public enum WritingAreaActivation
    {
        [Translate("Click in writing area to speak", "Grid Set Settings")]
        SpeakContents,
        [Translate("Click in writing area to move cursor", "Grid Set Settings")]
        MoveCursor,
        AlwaysActive,
        /// <summary>
        /// Aliases that take no new value: WhenTapped and Speak equal SpeakContents (0), and Always
        /// equals AlwaysActive (2).
        /// </summary>
        WhenTapped = SpeakContents, Speak = SpeakContents, Always = AlwaysActive
    }

    /// <summary>
    /// Values run from -2 to 3 with Medium at 0, so a zero or default value reads as Medium.
    /// </summary>
    public enum CellSpacing
    {
        [Translate("Extra Small", "Cell Spacing")]
        ExtraSmall = -2,
        [Translate("Small", "Cell Spacing")]
        Small = -1,
        [Translate("Medium", "Cell Spacing")]
        Medium = 0,
        [Translate("Large", "Cell Spacing")]
        Large = 1,
        [Translate("Extra Large", "Cell Spacing")]
        ExtraLarge = 2,
        [Translate("Jumbo", "Cell Spacing")]
        Jumbo = 3,

    }

    /// <summary>
    /// The three negative members sit apart from the numbered workspaces 1 to 18. No member has the
    /// value 0, so default(Workspace) has no name.
    /// </summary>
    public enum Workspace
    {
        None = -3,
        Default = -2,
        Current = -1,
        TextChatMessages = 1,
        TextChat = 2,
        ComputerControl = 3,
        Sms = 4,
        Internet = 5,
        Email = 6,
        Media = 7,
        Calculator = 8,
        SymbolChat = 9,
        Clock = 10,
        Contacts = 11,
        Settings = 12,
        WordProcessor = 13,
        Skype = 14,
        Dvd = 15,
        ProgramControl = 16,
        WebCam = 17,
        Photos = 18
    }
}
