using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{
    /// <summary>
    /// Identifies the various functions available on RF and Z-Wave transmitters.
    /// </summary>
    public enum AccessoryAction
    {
        #region Accessory Actions

        /// <summary>
        /// The power toggle.
        /// </summary>
        [Translate( "Power", "Environment Control Actions" )]
        Power,

        /// <summary>
        /// The play command.
        /// </summary>
        [Translate( "Play", "Environment Control Actions" )]
        Play,

        /// <summary>
        /// The pause command.
        /// </summary>
        [Translate( "Pause", "Environment Control Actions" )]
        Pause,

        /// <summary>
        /// The stop command.
        /// </summary>
        [Translate( "Stop", "Environment Control Actions" )]
        Stop,

        /// <summary>
        /// The record command.
        /// </summary>
        [Translate( "Record", "Environment Control Actions" )]
        Record,

        /// <summary>
        /// The previous track command.
        /// </summary>
        [Translate( "Previous track", "Environment Control Actions" )]
        PreviousTrack,

        /// <summary>
        /// The next track command.
        /// </summary>
        [Translate( "Next track", "Environment Control Actions" )]
        NextTrack,

        /// <summary>
        /// The rewind command.
        /// </summary>
        [Translate( "Rewind", "Environment Control Actions" )]
        Rewind,

        /// <summary>
        /// The fast forward command.
        /// </summary>
        [Translate( "Fast forward", "Environment Control Actions" )]
        FastForward,

        /// <summary>
        /// The shuffle command.
        /// </summary>
        [Translate( "Shuffle", "Environment Control Actions" )]
        Shuffle,

        /// <summary>
        /// The repeat command.
        /// </summary>
        [Translate( "Repeat", "Environment Control Actions" )]
        Repeat,

        /// <summary>
        /// The channel up command.
        /// </summary>
        [Translate( "Channel up", "Environment Control Actions" )]
        ChannelUp,

        /// <summary>
        /// The channel down command.
        /// </summary>
        [Translate( "Channel down", "Environment Control Actions" )]
        ChannelDown,

        /// <summary>
        /// The volume up command.
        /// </summary>
        [Translate( "Volume up", "Environment Control Actions" )]
        VolumeUp,

        /// <summary>
        /// The volume down command.
        /// </summary>
        [Translate( "Volume down", "Environment Control Actions" )]
        VolumeDown,

        /// <summary>
        /// The mute command.
        /// </summary>
        [Translate( "Mute", "Environment Control Actions" )]
        Mute,

        /// <summary>
        /// The preset up command.
        /// </summary>
        [Translate( "Preset up", "Environment Control Actions" )]
        PresetUp,

        /// <summary>
        /// The preset down command.
        /// </summary>
        [Translate( "Preset down", "Environment Control Actions" )]
        PresetDown,

        /// <summary>
        /// The sleep command.
        /// </summary>
        [Translate( "Sleep", "Environment Control Actions" )]
        Sleep,

        /// <summary>
        /// The CD mode command.
        /// </summary>
        [Translate( "CD mode", "Environment Control Actions" )]
        CdMode,

        /// <summary>
        /// The digital radio command.
        /// </summary>
        [Translate( "Digital radio mode", "Environment Control Actions" )]
        DigitalRadioMode,

        /// <summary>
        /// The analogue radio command.
        /// </summary>
        [Translate( "Analogue radio mode", "Environment Control Actions" )]
        AnalogueRadioMode,

        /// <summary>
        /// The iPod mode command.
        /// </summary>
        [Translate( "iPod mode", "Environment Control Actions" )]
        iPodMode,

        /// <summary>
        /// The external mode command.
        /// </summary>
        [Translate( "Ext. mode", "Environment Control Actions" )]
        ExtMode,

        /// <summary>
        /// The AM/FM/LW command.
        /// </summary>
        [Translate( "Band", "Environment Control Actions" )]
        AmFmLw,

        /// <summary>
        /// The source command.
        /// </summary>
        [Translate( "Source", "Environment Control Television Actions" )]
        Source,

        /// <summary>
        /// The DVD mode command.
        /// </summary>
        [Translate( "DVD", "Environment Control Television Actions" )]
        DvdMode,

        /// <summary>
        /// The TV mode command.
        /// </summary>
        [Translate( "TV", "Environment Control Television Actions" )]
        TvMode,

        /// <summary>
        /// The PVR mode command.
        /// </summary>
        [Translate( "PVR", "Environment Control Television Actions" )]
        PvrVcrMode,

        /// <summary>
        /// The external mode command.
        /// </summary>
        [Translate( "Ext.", "Environment Control Television Actions" )]
        CableSatelliteMode,

        /// <summary>
        /// The menu command.
        /// </summary>
        [Translate( "Menu", "Environment Control Television Actions" )]
        Menu,

        /// <summary>
        /// The DVD menu command.
        /// </summary>
        [Translate( "DVD menu", "Environment Control Television Actions" )]
        DvdMenu,

        /// <summary>
        /// The title menu command.
        /// </summary>
        [Translate( "Title menu", "Environment Control Television Actions" )]
        TitleMenu,

        /// <summary>
        /// The OK command.
        /// </summary>
        [Translate( "OK", "Environment Control Television Actions" )]
        Ok,

        /// <summary>
        /// The exit command.
        /// </summary>
        [Translate( "Exit", "Environment Control Television Actions" )]
        Exit,

        /// <summary>
        /// The up command.
        /// </summary>
        [Translate( "Up", "Environment Control Television Actions" )]
        Up,

        /// <summary>
        /// The down command.
        /// </summary>
        [Translate( "Down", "Environment Control Television Actions" )]
        Down,

        /// <summary>
        /// The left command.
        /// </summary>
        [Translate( "Left", "Environment Control Television Actions" )]
        Left,

        /// <summary>
        /// The right command.
        /// </summary>
        [Translate( "Right", "Environment Control Television Actions" )]
        Right,

        /// <summary>
        /// The red command.
        /// </summary>
        [Translate( "Red", "Environment Control Television Actions" )]
        Red,

        /// <summary>
        /// The green command.
        /// </summary>
        [Translate( "Green", "Environment Control Television Actions" )]
        Green,

        /// <summary>
        /// The yellow command.
        /// </summary>
        [Translate( "Yellow", "Environment Control Television Actions" )]
        Yellow,

        /// <summary>
        /// The blue command.
        /// </summary>
        [Translate( "Blue", "Environment Control Television Actions" )]
        Blue,

        /// <summary>
        /// The info command.
        /// </summary>
        [Translate( "Info", "Environment Control Television Actions" )]
        Info,

        /// <summary>
        /// The teletext command.
        /// </summary>
        [Translate( "Teletext", "Environment Control Television Actions" )]
        Teletext,

        /// <summary>
        /// The box office command.
        /// </summary>
        [Translate( "Box office", "Environment Control Television Actions" )]
        BoxOffice,

        /// <summary>
        /// The subtitle command.
        /// </summary>
        [Translate( "Subtitle", "Environment Control Television Actions" )]
        Subtitle,
        #endregion

        #region Custom Actions

        /// <summary>
        /// A display command.
        /// </summary>
        [Translate( "Display", "Environment Control Actions" )]
        Display,

        /// <summary>
        /// A settings command.
        /// </summary>
        [Translate( "Settings", "Environment Control Actions" )]
        Settings,

        /// <summary>
        /// A bed up command.
        /// </summary>
        [Translate( "Bed up", "Environment Control Bed Actions" )]
        BedUp,

        /// <summary>
        /// A bed down command.
        /// </summary>
        [Translate( "Bed down", "Environment Control Bed Actions" )]
        BedDown,

        /// <summary>
        /// A head up command.
        /// </summary>
        [Translate( "Head up", "Environment Control Bed Actions" )]
        HeadUp,

        /// <summary>
        /// A head down command.
        /// </summary>
        [Translate( "Head down", "Environment Control Bed Actions" )]
        HeadDown,

        /// <summary>
        /// A back up command.
        /// </summary>
        [Translate( "Back up", "Environment Control Chair Actions" )]
        BackUp,

        /// <summary>
        /// A back down command.
        /// </summary>
        [Translate( "Back down", "Environment Control Chair Actions" )]
        BackDown,

        /// <summary>
        /// A seat up command.
        /// </summary>
        [Translate( "Seat up", "Environment Control Chair Actions" )]
        SeatUp,

        /// <summary>
        /// A seat down command.
        /// </summary>
        [Translate( "Seat down", "Environment Control Chair Actions" )]
        SeatDown,

        /// <summary>
        /// A knees up command.
        /// </summary>
        [Translate( "Knees up", "Environment Control Bed Actions" )]
        KneesUp,

        /// <summary>
        /// A knees down command.
        /// </summary>
        [Translate( "Knees down", "Environment Control Bed Actions" )]
        KneesDown,

        /// <summary>
        /// A feet up command.
        /// </summary>
        [Translate( "Feet up", "Environment Control Bed Actions" )]
        FeetUp,

        /// <summary>
        /// A feet down command.
        /// </summary>
        [Translate( "Feet down", "Environment Control Bed Actions" )]
        FeetDown,

        /// <summary>
        /// An open command.
        /// </summary>
        [Translate( "Open", "Environment Control Actions" )]
        Open,

        /// <summary>
        /// A close command.
        /// </summary>
        [Translate( "Close", "Environment Control Actions" )]
        Close,

        /// <summary>
        /// A rotate up command.
        /// </summary>
        [Translate( "Rotate up", "Environment Control Actions" )]
        RotateUp,

        /// <summary>
        /// A rotate down command.
        /// </summary>
        [Translate( "Rotate down", "Environment Control Actions" )]
        RotateDown,

        /// <summary>
        /// A start call command.
        /// </summary>
        [Translate( "Start call", "Environment Control Telephone Actions" )]
        StartCall,

        /// <summary>
        /// An end call command.
        /// </summary>
        [Translate( "End call", "Environment Control Telephone Actions" )]
        EndCall,

        /// <summary>
        /// A door release command.
        /// </summary>
        [Translate( "Door release", "Environment Control Actions" )]
        DoorRelease,

        /// <summary>
        /// An on command.
        /// </summary>
        [Translate( "On", "Environment Control Actions" )]
        On,

        /// <summary>
        /// An off command.
        /// </summary>
        [Translate( "Off", "Environment Control Actions" )]
        Off,

        /// <summary>
        /// A toggle command.
        /// </summary>
        [Translate( "Toggle", "Environment Control Actions" )]
        Toggle,

        /// <summary>
        /// A dimmer up command.
        /// </summary>
        [Translate( "Dimmer up", "Environment Control Actions" )]
        DimmerUp,

        /// <summary>
        /// A dimmer down command.
        /// </summary>
        [Translate( "Dimmer down", "Environment Control Actions" )]
        DimmerDown,

        /// <summary>
        /// A secrecy command.
        /// </summary>
        [Translate( "Secrecy", "Environment Control Telephone Actions" )]
        Secrecy,

        /// <summary>
        /// A hands free command.
        /// </summary>
        [Translate( "Hands free", "Environment Control Telephone Actions" )]
        HandsFree,

        /// <summary>
        /// A redial command.
        /// </summary>
        [Translate( "Redial", "Environment Control Telephone Actions" )]
        Redial,

        /// <summary>
        /// An emergency command.
        /// </summary>
        [Translate( "Emergency", "Environment Control Telephone Actions" )]
        Emergency,

        /// <summary>
        /// The number one command.
        /// </summary>
        [Translate( "1", "Environment Control Telephone Actions" )]
        Number1,

        /// <summary>
        /// The number two command.
        /// </summary>
        [Translate( "2", "Environment Control Telephone Actions" )]
        Number2,

        /// <summary>
        /// The number three command.
        /// </summary>
        [Translate( "3", "Environment Control Telephone Actions" )]
        Number3,

        /// <summary>
        /// The number four command.
        /// </summary>
        [Translate( "4", "Environment Control Telephone Actions" )]
        Number4,

        /// <summary>
        /// The number five command.
        /// </summary>
        [Translate( "5", "Environment Control Telephone Actions" )]
        Number5,

        /// <summary>
        /// The number six command.
        /// </summary>
        [Translate( "6", "Environment Control Telephone Actions" )]
        Number6,

        /// <summary>
        /// The number seven command.
        /// </summary>
        [Translate( "7", "Environment Control Telephone Actions" )]
        Number7,

        /// <summary>
        /// The number eight command.
        /// </summary>
        [Translate( "8", "Environment Control Telephone Actions" )]
        Number8,

        /// <summary>
        /// The number nine command.
        /// </summary>
        [Translate( "9", "Environment Control Telephone Actions" )]
        Number9,

        /// <summary>
        /// The number zero command.
        /// </summary>
        [Translate( "0", "Environment Control Telephone Actions" )]
        Number0,

        /// <summary>
        /// The star command.
        /// </summary>
        [Translate( "*", "Environment Control Telephone Actions" )]
        Star,

        /// <summary>
        /// The hash command.
        /// </summary>
        [Translate( "#", "Environment Control Telephone Actions" )]
        Hash,

        /// <summary>
        /// The A command.
        /// </summary>
        [Translate( "A", "Environment Control Telephone Actions" )]
        A,

        /// <summary>
        /// The B command.
        /// </summary>
        [Translate( "B", "Environment Control Telephone Actions" )]
        B,

        /// <summary>
        /// The C command.
        /// </summary>
        [Translate( "C", "Environment Control Telephone Actions" )]
        C,

        /// <summary>
        /// The D command.
        /// </summary>
        [Translate( "D", "Environment Control Telephone Actions" )]
        D,

        /// <summary>
        /// The E command.
        /// </summary>
        [Translate( "E", "Environment Control Telephone Actions" )]
        E,

        /// <summary>
        /// The F command.
        /// </summary>
        [Translate( "F", "Environment Control Telephone Actions" )]
        F,

        /// <summary>
        /// A guide command.
        /// </summary>
        [Translate( "Guide", "Environment Control Television Actions" )]
        Guide,

        /// <summary>
        /// A favourites command.
        /// </summary>
        [Translate( "Favourites", "Environment Control Television Actions" )]
        Favourites,

        /// <summary>
        /// A live command.
        /// </summary>
        [Translate( "Live", "Environment Control Actions" )]
        Live,

        /// <summary>
        /// A last channel command.
        /// </summary>
        [Translate( "Last channel", "Environment Control Actions" )]
        LastChannel,

        /// <summary>
        /// A timer command.
        /// </summary>
        [Translate( "Timer", "Environment Control Actions" )]
        Timer,

        /// <summary>
        /// A rotate to 0° command.
        /// </summary>
        [Translate( "Rotate to 0°", "Environment Control Actions" )]
        Rotate0,

        /// <summary>
        /// A rotate to 90° command.
        /// </summary>
        [Translate( "Rotate to 90°", "Environment Control Actions" )]
        Rotate90,

        /// <summary>
        /// A rotate to 45° command.
        /// </summary>
        [Translate( "Rotate to +45°", "Environment Control Actions" )]
        Rotate45,

        /// <summary>
        /// A rotate to -45° command.
        /// </summary>
        [Translate( "Rotate to -45°", "Environment Control Actions" )]
        Rotate315,

        [Translate( "Decorative light", "Environment Control Actions" )]
        DecorativeLight,

        [Translate( "Privacy light", "Environment Control Actions" )]
        PrivacyLight,

        [Translate( "Reading light", "Environment Control Actions" )]
        ReadingLight,

        [Translate( "Working light", "Environment Control Actions" )]
        WorkingLight,

        [Translate( "Appliance mode", "Environment Control Actions" )]
        ApplianceMode,
        #endregion,
        Digit0 = Number0, Digit1 = Number1, Digit2 = Number2, Digit3 = Number3, Digit4 = Number4, Digit5 = Number5, Digit6 = Number6, Digit7 = Number7, Digit8 = Number8, Digit9 = Number9, DigitHash = Hash, DigitStar = Star
    }
}
