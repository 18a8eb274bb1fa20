/*
 * Holds user settings that are serialized to XML: per-button accessibility options, dictionary
 * preferences, email account details, phone link settings and several access methods (elimination,
 * eye gaze, group scanning, joystick scanning and pointer). Each access method reports its device
 * and method type and restores its defaults through an overridable SetDefaults, which calls the
 * base version first and then overrides selected values. The switch-driven methods write their
 * configured switches into a SwitchActionDictionary. Several collections and nested settings are
 * created lazily on first read, so those getters never return null. EmailSettings owns one
 * incoming and one outgoing host object, and each host's secure-connection choice falls back to a
 * legacy flag when no explicit choice is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    /// <summary>
    /// Global toggles for accessible buttons plus per-button settings; property initializers set
    /// all four toggles to true and create an empty, non-null collection on every new instance.
    /// </summary>
    public class AccessibleButtonConfig : KeepsUnknownNodesBase
    {
        public bool IsTouchAccessEnabled { get; set; } = true;

        public bool IsEyeGazeAccessEnabled { get; set; } = true;

        public bool IsButtonBacklightEnabled { get; set; } = true;

    
        public bool IsPlaySoundOnActivateEnabled { get; set; } = true;
        
        [XmlArray]
        [XmlArrayItem(typeof(AccessibleButtonSettings))]
        public AccessibleButtonSettingsCollection AccessibleButtonSettings { get; set; } = new AccessibleButtonSettingsCollection();
    }

    /// <summary>
    /// One button's entry; it adds an on/off flag written as an XML attribute, an audio
    /// description, an optional colour that stays null when unset and a separate command list to
    /// the inherited switch commands.
    /// </summary>
    public class AccessibleButtonSettings : SwitchCommands
    {
        [XmlAttribute]
        public bool IsDisabled { get; set; }

        [XmlElement]
        public string AudioDescription { get; set; }

        [XmlElement]
        public SyreVan.Common.Color? DisplayColor { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(Command))]
        public CommandCollection CustomCommandsBackup { get; set; }
    }
    /// <summary>
    /// Dictionary and prediction preferences whose defaults are declared with DefaultValue
    /// attributes rather than initializers.
    /// </summary>
    public class DictionarySettings : KeepsUnknownNodesBase
    {

        public DictionarySettings()
        {
            // None of these properties has an initializer, so without this call every one starts
            // at false, including those marked DefaultValue(true).
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this, true);
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool SpellCheckWorkspaces { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool PredictSmallWords { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool LearnWords { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool SpellCheck { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool LearnPhrases { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool StorePhraseLocationData { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool AutoComplete { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool IgnoreWordsOnCurrentGrid { get; set; }
    }

    public class EliminationAccessMethod : UserAccessMethod
    {
        /// <summary>
        /// Backing fields for the lazily created collections; each stays null until its property is
        /// first read or assigned.
        /// </summary>
        private SwitchIdentifierCollection _selectGroupSwitches;
        private Storage.Common.ColorCollection _groupColours;

        public override ComputerSettings.AccessDeviceType DeviceType
        {
            get
            {
                return ComputerSettings.AccessDeviceType.Switches;
            }
        }

        public override UserAccessMethodType Type
        {
            get
            {
                return UserAccessMethodType.Elimination;
            }
        }

        [System.ComponentModel.DefaultValue(CellFilterType.ScanCellsWithCommands)]
        public CellFilterType CellFilterType { get; set; }

        [System.ComponentModel.DefaultValue(EliminationMethod.TwoWayHorizontal)]
        public EliminationMethod EliminationMethod { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(SwitchIdentifier))]
        public SwitchIdentifierCollection SelectGroupSwitches
        {
            get
            {
                // Created on first read with an argument of 4; SetDefaults and
                // PopulateSwitchActionLinks both index slots 0 to 3, so any collection assigned
                // through the setter must reach index 3.
                return _selectGroupSwitches ?? (_selectGroupSwitches = new SwitchIdentifierCollection(4));
            }
            set
            {
                _selectGroupSwitches = value;
            }
        }

        public SwitchIdentifier CancelSwitch { get; set; }

        public SwitchIdentifier BackUpOneLevelSwitch { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof(SyreVan.Common.Color))]
        public Storage.Common.ColorCollection GroupColours
        {
            get
            {
                // The first read fills four light grey entries so that indexes 0 to 3 exist;
                // SetDefaults then replaces them with the four command colours.
                if (_groupColours == null)
                {
                    return this._groupColours = new Storage.Common.ColorCollection
                    {
                        SyreVan.Common.Colors.LightGray,
                        SyreVan.Common.Colors.LightGray,
                        SyreVan.Common.Colors.LightGray,
                        SyreVan.Common.Colors.LightGray
                    };
                }
                return _groupColours;
            }
            set
            {
                _groupColours = value;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool IsUnhighlightingEnabled { get; set; }

        [System.ComponentModel.DefaultValue(CellHighlightStyles.ColourCellBackground)]
        public CellHighlightStyles HighlightStyle { get; set; }

        public override void SetDefaults(bool fromConstructor = false)
        {
            base.SetDefaults(fromConstructor);

            // Cancel and back-up start unassigned. Only the first two group slots get switches,
            // numbers 1 and 2 with the second argument false, and slots 2 and 3 are cleared to
            // null.
            CancelSwitch = null;
            BackUpOneLevelSwitch = null;

            SelectGroupSwitches[0] = new SwitchIdentifier(1, false);
            SelectGroupSwitches[1] = new SwitchIdentifier(2, false);
            SelectGroupSwitches[2] = null;
            SelectGroupSwitches[3] = null;

            // Each colour is a command colour with its alpha set to 0xCC, the same alpha the eye
            // gaze defaults use. The colours use the same 0 to 3 positions as SelectGroupSwitches.
            GroupColours[0] = ModifyAlphaValue(CommandColors.Cinnabar, 0xCC);
            GroupColours[1] = ModifyAlphaValue(CommandColors.Mariner, 0xCC);
            GroupColours[2] = ModifyAlphaValue(CommandColors.Turbo, 0xCC);
            GroupColours[3] = ModifyAlphaValue(CommandColors.Fern, 0xCC);
        }

        public override void PopulateSwitchActionLinks(SwitchActionDictionary links, bool isLongHold)
        {
            /* isLongHold should never be taken into account for this type of access method */

            links.SetSwitchAction(BackUpOneLevelSwitch, SwitchAction.EliminationBackUpOneLevel);
            // Every switch is passed on even when null, so with defaults the cancel, back-up,
            // group 2 and group 3 actions receive null. Slot n triggers EliminationGroupn, so by
            // default switch 1 selects group 0 and switch 2 selects group 1.
            links.SetSwitchAction(CancelSwitch, SwitchAction.EliminationCancel);
            links.SetSwitchAction(SelectGroupSwitches[0], SwitchAction.EliminationGroup0);
            links.SetSwitchAction(SelectGroupSwitches[1], SwitchAction.EliminationGroup1);
            links.SetSwitchAction(SelectGroupSwitches[2], SwitchAction.EliminationGroup2);
            links.SetSwitchAction(SelectGroupSwitches[3], SwitchAction.EliminationGroup3);
        }
    }

    /// <summary>
    /// Base for one mail server's connection details; subclasses supply only the secure option that
    /// the legacy Ssl flag maps to.
    /// </summary>
    public abstract class EmailHostSettings : KeepsUnknownNodesBase
    {
        private bool _ssl;

        protected abstract SecureConnectionOptions DefaultConnectionOptionsForSslEnabled { get; }

        public string Host { get; set; }
        public string User { get; set; }
        public string Pass { get; set; }
        public int Port { get; set; }

        /// <summary>
        /// Marked obsolete with the error flag set, so C# code cannot read or write it; its value
        /// lives in _ssl, which ConnectionOptions consults only when no explicit option is stored.
        /// </summary>
        [System.Obsolete("Legacy property retained for backward compatibility. Use the ConnectionOptions property instead", true)]
        public bool Ssl
        {
            get => _ssl;
            set => _ssl = value;
        }

        [XmlIgnore]
        public SecureConnectionOptions ConnectionOptions
        {
            // An explicitly stored option always wins. Otherwise the legacy flag decides: with
            // nothing stored and _ssl true, incoming hosts report SslOnConnect and outgoing hosts
            // StartTls, and with _ssl false both report None.
            get => SecureConnectionOption ?? (_ssl ? DefaultConnectionOptionsForSslEnabled : SecureConnectionOptions.None);
            // Storing any value makes SecureConnectionOption non-null, after which _ssl no longer
            // affects the getter.
            set => SecureConnectionOption = value;
        }

        /// <summary>
        /// Nullable store for the explicit choice, where null means fall back to the legacy flag;
        /// the public ConnectionOptions wrapper is marked XmlIgnore.
        /// </summary>
        protected SecureConnectionOptions? SecureConnectionOption { get; set; }
    }

    public class IncomingEmailHostSettings : EmailHostSettings
    {
        protected override SecureConnectionOptions DefaultConnectionOptionsForSslEnabled
        {
            get { return SecureConnectionOptions.SslOnConnect; }
        }
    }

    public class OutgoingEmailHostSettings : EmailHostSettings
    {
        protected override SecureConnectionOptions DefaultConnectionOptionsForSslEnabled
        {
            get { return SecureConnectionOptions.StartTls; }
        }
    }

    /// <summary>
    /// Email account settings that group the provider choice, the address and the two hosts, and
    /// let listeners be told of changes.
    /// </summary>
    public class EmailSettings : KeepsUnknownNodesBase
    {
        public event System.EventHandler EmailSettingsChanged;
        
        public IncomingEmailHostSettings Incoming { get; set; }

        public OutgoingEmailHostSettings Outgoing { get; set; }

        public EmailProvider EmailProvider { get; set; }


        public string EmailAddress { get; set; }


        /// <summary>
        /// Both hosts must exist before ResetUnusedFields runs, because it writes to them.
        /// EmailProvider still holds its enum default here, so unless that value is Custom the
        /// hosts receive the reset values.
        /// </summary>
        public EmailSettings()
        {
            Incoming = new IncomingEmailHostSettings();
            Outgoing = new OutgoingEmailHostSettings();
            ResetUnusedFields();
        }

        public void ResetUnusedFields()
        {
            // Custom keeps every field as entered. Any other provider clears the address and
            // server details and restores ports 993 and 587 with SslOnConnect and StartTls, but
            // keeps the incoming user and password, since GetEmailAddress reads Incoming.User for
            // non-custom providers.
            if (EmailProvider != EmailProvider.Custom)
            {
                EmailAddress = string.Empty;
                Incoming.Host = string.Empty;
                Incoming.Port = 993;
                Incoming.ConnectionOptions = SecureConnectionOptions.SslOnConnect;
                
                Outgoing.Host = string.Empty;
                Outgoing.User = string.Empty;
                Outgoing.Pass = string.Empty;
                Outgoing.Port = 587;
                Outgoing.ConnectionOptions = SecureConnectionOptions.StartTls;

                // Only None also wipes the incoming credentials, leaving no account details at
                // all.
                if (EmailProvider == EmailProvider.None)
                {
                    Incoming.User = string.Empty;
                    Incoming.Pass = string.Empty;
                }
            }
        }


        public string GetEmailAddress()
        {
            // For example, with a non-custom provider and Incoming.User set to a login name, that
            // login name is returned and EmailAddress is ignored.
            return EmailProvider == EmailProvider.Custom ? EmailAddress : Incoming.User;
        }

        public void RaiseEmailSettingsChanged()
        {
            // Nothing in this class raises the event by itself, so callers must call this after
            // changing settings. Copying the delegate to a local first means an unsubscribe on
            // another thread between the check and the call cannot leave a null handler.
            System.EventHandler handler = this.EmailSettingsChanged;
            if (handler != null)
            {
                handler.Invoke(this, System.EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Eye gaze screen access, exposing tracker, calibration, blink and dot settings through
    /// IEyeGazeSettings.
    /// </summary>
    public class EyeGazeAccessMethod : ScreenAccessMethodBase, SyreVan.EyeGaze.Device.IEyeGazeSettings
    {
        /// <summary>
        /// Sizes for EyeGazeDotSize; SetDefaults picks the large one.
        /// </summary>
        public const int LargeEyeGazeDot = 16;
        public const int SmallEyeGazeDot = 6;

        public override ComputerSettings.AccessDeviceType DeviceType
        {
            get
            {
                return ComputerSettings.AccessDeviceType.EyeGaze;
            }
        }

        public override UserAccessMethodType Type
        {
            get
            {
                return UserAccessMethodType.EyeGaze;
            }
        }

        public bool UseBlinkDetection
        {
            get
            {
                // Blink detection is needed if blinking is used either to select cells or for
                // computer control.
                return SelectionMethod == ScreenSelectionMethod.Blink ||
                    ComputerControlAccess == ComputerControlAccess.Blink;
            }
        }

        public bool UsingManufacturerComputerControl
        {
            get
            {
                return ComputerControlAccess == ComputerControlAccess.Manufacturer;
            }
        }

        public bool ShowEyeGazeDot { get; set; }

        public bool AutoAcceptTargets { get; set; }

        public bool LightsEnabled { get; set; }

        public bool ReflectionReduction { get; set; }

        public SyreVan.EyeGaze.Device.IlluminationMode IlluminationMode { get; set; }

        public int EyeGazeDotSize { get; set; }

        public SyreVan.EyeGaze.Device.EyeGazeSmoothing Smoothing { get; set; }

        public SyreVan.EyeGaze.Device.EyeGazeEyeType SelectedEyeType { get; set; }

        public SyreVan.EyeGaze.Device.EyeGazeCameraType SelectedCamera { get; set; }

        public DuplicatedEyeGazeCameraType AltSelectedCameraType { get; set; }

        public SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed CalibrationSpeed { get; set; }

        public SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern CalibrationPattern { get; set; }

        public SyreVan.EyeGaze.Calibration.EyeGazeCalibrationDisplay CalibrationDisplay { get; set; }

        public SyreVan.EyeGaze.Calibration.EyeGazeCalibrationTargetSize CalibrationTargetSize { get; set; }

        public System.TimeSpan BlinkTimeLowerBound { get; set; }

        public System.TimeSpan BlinkTimeUpperBound { get; set; }

        public SyreVan.Common.Color EyeGazeDotHighlightColour { get; set; }

        public SyreVan.Common.Color CalibrationTargetColour { get; set; }

        public SyreVan.Common.Color CalibrationBackgroundColour { get; set; }

        public Grids.GridImage CustomCalibrationTarget { get; set; }

        public SyreVan.EyeGaze.Monitor.MonitorDistanceUnit MonitorDistanceUnit { get; set; }

        public SyreVan.EyeGaze.Device.AleaCalibrationSetting AleaCalibrationSetting { get; set; }

        public override void SetDefaults(bool fromConstructor = false)
        {
            base.SetDefaults(fromConstructor);

            // The base defaults are applied first, so these assignments override them.
            HighlightStyle = CellHighlightStyles.None;
            CountdownColour = ModifyAlphaValue(CommandColors.Sun, 0xCC);

            ShowEyeGazeDot = false;
            EyeGazeDotSize = LargeEyeGazeDot;
            AutoAcceptTargets = true;
            LightsEnabled = true;
            Smoothing = SyreVan.EyeGaze.Device.EyeGazeSmoothing.Low;
            SelectedEyeType = SyreVan.EyeGaze.Device.EyeGazeEyeType.Unknown;

            CalibrationSpeed = SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed.Normal;
            CalibrationPattern = SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.Large9Point;
            CalibrationDisplay = SyreVan.EyeGaze.Calibration.EyeGazeCalibrationDisplay.HandsetDisplay;
            CalibrationTargetSize = SyreVan.EyeGaze.Calibration.EyeGazeCalibrationTargetSize.Large;

            // Blink timing bounds default to 0.4 and 1.6 seconds, with the lower below the upper.
            BlinkTimeLowerBound = System.TimeSpan.FromSeconds(0.4);
            BlinkTimeUpperBound = System.TimeSpan.FromSeconds(1.6);

            EyeGazeDotHighlightColour = ModifyAlphaValue(SyreVan.Common.Colors.DarkGray, 0xCC);

            CalibrationTargetColour = SyreVan.Common.Colors.Black;
            CalibrationBackgroundColour = SyreVan.Common.Colors.LightGray;
            // A fresh empty image keeps CustomCalibrationTarget non-null after a reset.
            CustomCalibrationTarget = new Grids.GridImage();
            MonitorDistanceUnit = SyreVan.EyeGaze.Monitor.MonitorDistanceUnit.Centimetres;
            AleaCalibrationSetting = SyreVan.EyeGaze.Device.AleaCalibrationSetting.Auto;

            // When called from the constructor, Timeout keeps whatever the base defaults assigned;
            // a later reset sets it to one second.
            if (!fromConstructor)
            {
                Timeout = System.TimeSpan.FromSeconds(1F);
            }
        }

        public override System.Collections.Generic.IEnumerable<ScreenSelectionMethod> SelectionMethods
        {
            get
            {
                // Yielded lazily, so each enumeration produces Dwell, Blink and Switch in that
                // order.
                yield return ScreenSelectionMethod.Dwell;
                yield return ScreenSelectionMethod.Blink;
                yield return ScreenSelectionMethod.Switch;
            }
        }

        public Symbols.ISymbol GetCustomCalibrationTarget()
        {
            // Returns null when no custom target image is set, otherwise whatever the image's
            // GetSymbol returns.
            return CustomCalibrationTarget?.GetSymbol();
        }

        /// <summary>
        /// Gets the folder for storing calibrations in the user archive
        /// </summary>
        /// <returns>The full name of the folder or null if the stored calibration folder does not exist</returns>
        /// <remarks>
        /// Calling this method also takes a look to see if there are any old calibration data in the old calibration folder
        /// If the calibrations folder is empty, it moves the files into the user calibrations folder
        /// </remarks>
        public string GetStoredCalibrationsFolder()
        {
            // Migration runs first so the folder returned already holds any moved files; the data
            // store is fetched from the global service container on every call.
            MigrateOldCalibrationData();
            return ServiceContainer.GlobalInstance.GetService<IDataStore>()
                .GetArchiveCollectionFolder(ArchiveUserContentType.Calibrations)?.FullName;
        }

        private static void MigrateOldCalibrationData()
        {
            var dataStore = ServiceContainer.GlobalInstance.GetService<IDataStore>();
            var targetFolder = dataStore.GetArchiveCollectionFolder(ArchiveUserContentType.Calibrations);

            // Migration proceeds only into an existing, empty user folder. Once any entry has been
            // copied there, later calls return here without looking at the old folder again.
            if (targetFolder is null || targetFolder.GetEntries(false).Any())
                return;

            // A missing old folder yields an empty sequence, so nothing moves. Each entry is
            // copied under its full name and deleted from the old folder only after the write
            // completes; a failure is logged and the loop continues, leaving that entry where it
            // was.
            foreach (var entry in dataStore.GetFolder(ArchiveSingletonType.Calibrations)?.GetEntries(false) ?? Enumerable.Empty<IO.IArchiveEntry>())
            {
                try
                {
                    Logger.Instance.Info($"Migrating calibration data {entry.Name} to the user folder");
                    using (var s = entry.Read())
                        targetFolder.WriteEntry(s, entry.FullName);

                    entry.Delete(false);
                }
                catch (Exception e)
                {
                    Logger.Instance.Error($"Failed to migrate old calibration data - {e}");
                }
            }
        }
    }

    public class GridPhoneSettings : KeepsUnknownNodesBase
    {
        /// <summary>
        /// The SCO server starts enabled and output volume starts at 80; every other member starts
        /// at its type default.
        /// </summary>
        public GridPhoneSettings()
        {
            IsScoServerEnabled = true;
            AudioOutVolume = 80;
        }

        public string Address { get; set; }
        public string AudioInDevice { get; set; }
        public string AudioOutDevice { get; set; }
        public bool IsScoServerEnabled { get; set; }
        public int AudioOutVolume { get; set; }
        public EchoCancellationLevel EchoCancellation { get; set; }

        /// <summary>
        /// True only while Address is null, so a newly built instance asks for migration until some
        /// address is stored.
        /// </summary>
        public bool ShouldAttemptCallCenterMigration => Address == null;

        /// <summary>
        /// Storing this non-null value in Address makes ShouldAttemptCallCenterMigration false
        /// without giving a real address.
        /// </summary>
        public static readonly string PreventCallCenterMigration = string.Empty;
    }

    /// <summary>
    /// Group scanning switch access; scanning timing and acceptance live in a lazily created
    /// ScanningAccessSettings.
    /// </summary>
    public class GroupScanningAccessMethod : UserAccessMethod, IScanningAccessMethod
    {
        private ScanningAccessSettings _scanningAccessSettings;

        public override ComputerSettings.AccessDeviceType DeviceType
        {
            get { return ComputerSettings.AccessDeviceType.Switches; }
        }

        public override UserAccessMethodType Type
        {
            get
            {
                return UserAccessMethodType.GroupScanning;
            }
        }

        public ScanningAccessSettings ScanningAccessSettings
        {
            get
            {
                // Never returns null: a null backing field, whether from a fresh object or an
                // assigned null, is replaced by new settings on the next read.
                return _scanningAccessSettings ?? (_scanningAccessSettings = new ScanningAccessSettings());
            }
            set
            {
                _scanningAccessSettings = value;
            }
        }

        public SwitchIdentifier AdvanceScanSwitch { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool BlockScan { get; set; }

        [System.ComponentModel.DefaultValue(CellScanningOrder.RowColumnScan)]
        public CellScanningOrder CellScanningOrder { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool ScanWorkspace { get; set; }

        [System.ComponentModel.DefaultValue(CellFilterType.ScanCellsWithCommands)]
        public CellFilterType CellFilterType { get; set; }

        [System.ComponentModel.DefaultValue(CancelScanType.None)]
        public CancelScanType CancelScanMethodType { get; set; }

        public SwitchIdentifier CancelScanSwitch { get; set; }

        [System.ComponentModel.DefaultValue(0)]
        public int MaximumScans { get; set; }

        [System.ComponentModel.DefaultValue(false)]
        public bool RepeatWithSecondarySwitch { get; set; }

        public SwitchIdentifier BackUpOneLevelSwitch { get; set; }

        public SwitchIdentifier ReverseScanSwitch { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool IsUnhighlightingEnabled { get; set; }

        [System.ComponentModel.DefaultValue(CellScanningOrder.RowColumnScan)]
        public CellScanningOrder iOSCellScanningOrder { get; set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool iOSScanWorkspace { get; set; }

        public override void PopulateSwitchActionLinks(SwitchActionDictionary links, bool islongHoldEnabled)
        {
            links.SetSwitchAction(AdvanceScanSwitch, SwitchAction.ScanningPrimarySwitch);

            // With long hold enabled and hold-to-advance on, the advance switch is registered a
            // second time with LongHold flipped, so switch 1, for example, advances on both a
            // short and a long press. The null check guards the Number and LongHold reads.
            if (islongHoldEnabled && ScanningAccessSettings.IsHoldToAdvance && AdvanceScanSwitch != null)
            {
                links.SetSwitchAction(new SwitchIdentifier(AdvanceScanSwitch.Number, !AdvanceScanSwitch.LongHold), SwitchAction.ScanningPrimarySwitch);
            }

            // An accept switch is linked only when acceptance is by switch. In either auto-scan
            // mode it clicks the highlighted cell; otherwise it acts as the secondary scanning
            // switch.
            if (ScanningAccessSettings.AcceptScanMethodType == AcceptScanType.Switch)
            {
                links.SetSwitchAction(ScanningAccessSettings.AcceptScanSwitch, ScanningAccessSettings.SelectionMethod == ScanningSelectionMethod.AutoScan
                    || ScanningAccessSettings.SelectionMethod == ScanningSelectionMethod.AutoScanWithOverscan ? SwitchAction.ScanningClickHighlightedCell : SwitchAction.ScanningSecondarySwitch);
            }

            // The cancel switch is linked only when cancelling is done by switch.
            if (CancelScanMethodType == CancelScanType.Switch)
            {
                links.SetSwitchAction(CancelScanSwitch, SwitchAction.ScanningCancel);
            }

            // The back-up and reverse switches are passed on even when null, which is how
            // SetDefaults leaves them.
            links.SetSwitchAction(BackUpOneLevelSwitch, SwitchAction.ScanningBackUpOneLevel);
            links.SetSwitchAction(ReverseScanSwitch, SwitchAction.ScanningReverse);
        }

        public override void SetDefaults(bool fromConstructor = false)
        {
            base.SetDefaults(fromConstructor);

            // The nested settings are reset first, and then HighlightStyle is set to
            // ProgressAndBorder and scans are capped at 3; the optional switches start unassigned.
            ScanningAccessSettings.SetDefaults();
            ScanningAccessSettings.HighlightStyle = CellHighlightStyles.ProgressAndBorder;
            MaximumScans = 3;

            BackUpOneLevelSwitch = null;
            ReverseScanSwitch = null;
            CancelScanSwitch = null;
        }
    }

    /// <summary>
    /// Joystick-driven scanning whose reported device can be either a joystick or switches.
    /// </summary>
    public class JoystickScanningAccessMethod : UserAccessMethod, IScanningAccessMethod
    {
        private ComputerSettings.AccessDeviceType _accessDeviceType;
        private ScanningAccessSettings _scanningAccessSettings;

        public override UserAccessMethodType Type
        {
            get
            {
                return UserAccessMethodType.JoystickScanning;
            }
        }

        public override ComputerSettings.AccessDeviceType DeviceType
        {
            // Returns whatever was last stored in AccessDeviceType.
            get { return AccessDeviceType; }
        }

        [System.ComponentModel.DefaultValue(CellFilterType.ScanCellsWithCommands)]
        public CellFilterType CellFilterType { get; set; }

        [System.ComponentModel.DefaultValue(ComputerSettings.AccessDeviceType.Joystick)]
        public ComputerSettings.AccessDeviceType AccessDeviceType
        {
            get { return _accessDeviceType; }
            set
            {
                // Only Switches and Joystick are accepted; any other value throws
                // ArgumentOutOfRangeException and leaves the stored type unchanged.
                if (value != ComputerSettings.AccessDeviceType.Switches && value != ComputerSettings.AccessDeviceType.Joystick)
                    throw new System.ArgumentOutOfRangeException();
                _accessDeviceType = value;
            }
        }

        public ScanningAccessSettings ScanningAccessSettings
        {
            get
            {
                return _scanningAccessSettings ?? (_scanningAccessSettings = new ScanningAccessSettings());
            }
            set
            {
                _scanningAccessSettings = value;
            }
        }

        public SwitchIdentifier UpSwitch { get; set; }

        public SwitchIdentifier DownSwitch { get; set; }

        public SwitchIdentifier LeftSwitch { get; set; }

        public SwitchIdentifier RightSwitch { get; set; }

        public override void PopulateSwitchActionLinks(SwitchActionDictionary links, bool islongHoldEnabled)
        {
            links.SetSwitchAction(UpSwitch, SwitchAction.JoystickUp);
            links.SetSwitchAction(DownSwitch, SwitchAction.JoystickDown);
            links.SetSwitchAction(LeftSwitch, SwitchAction.JoystickLeft);
            links.SetSwitchAction(RightSwitch, SwitchAction.JoystickRight);

            // Unlike group scanning, the accept switch here always maps to JoystickAccept,
            // whatever the selection method.
            if (ScanningAccessSettings.AcceptScanMethodType == AcceptScanType.Switch)
            {
                links.SetSwitchAction(ScanningAccessSettings.AcceptScanSwitch, SwitchAction.JoystickAccept);
            }
        }

        public override void SetDefaults(bool fromConstructor = false)
        {
            base.SetDefaults(fromConstructor);

            // After the nested defaults, hold-to-advance selection, no pause at scan start and
            // ProgressAndBorder highlighting override them.
            ScanningAccessSettings.SetDefaults();
            ScanningAccessSettings.SelectionMethod = ScanningSelectionMethod.HoldToAdvance;
            ScanningAccessSettings.PauseAtStartOfScan = System.TimeSpan.Zero;
            ScanningAccessSettings.HighlightStyle = CellHighlightStyles.ProgressAndBorder;
        }
    }

    public class PointerAccessMethod : ScreenAccessMethodBase
    {
        public override ComputerSettings.AccessDeviceType DeviceType
        {
            get
            {
                return ComputerSettings.AccessDeviceType.Pointer;
            }
        }

        public override UserAccessMethodType Type
        {
            get
            {
                return UserAccessMethodType.Pointer;
            }
        }

        public override void SetDefaults(bool fromConstructor = false)
        {
            base.SetDefaults(fromConstructor);
            // Unlike eye gaze, the two-second Timeout is applied on every reset, including the one
            // from the constructor.
            HighlightStyle = CellHighlightStyles.DrawBorder;
            Timeout = TimeSpan.FromSeconds(2);
        }

        public override IEnumerable<ScreenSelectionMethod> SelectionMethods
        {
            get
            {
                // Yielded in the order ClickHighlightedCell, Hold, Dwell and Switch; eye gaze
                // offers Blink instead and has neither Hold nor ClickHighlightedCell.
                yield return ScreenSelectionMethod.ClickHighlightedCell;
                yield return ScreenSelectionMethod.Hold;
                yield return ScreenSelectionMethod.Dwell;
                yield return ScreenSelectionMethod.Switch;
            }
        }
    }
}
