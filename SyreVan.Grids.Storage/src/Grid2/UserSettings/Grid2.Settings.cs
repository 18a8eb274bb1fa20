using System.Linq;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using Color = SyreVan.Common.Color;
using CountdownIndicatorStyle = SyreVan.Grids.Storage.Grid2.UserSettings.CountdownIndicatorStyle;
using FileData = SyreVan.Grids.Storage.Common.FileData;
using HighlightAuditoryFeedbackType = SyreVan.Grids.Storage.Grid2.UserSettings.HighlightAuditoryFeedbackType;
using IStorageSaveable = SyreVan.Grids.Storage.Common.IStorageSaveable;
using IStorageSerializable = SyreVan.Grids.Storage.Common.Serialization.IStorageSerializable;
using LocalStorageSaveableDataSerializer = SyreVan.Grids.Storage.Common.LocalStorageSaveableDataSerializer;
using MouseInputSettings = SyreVan.Grids.Storage.Grid2.UserSettings.MouseInputSettings;
using MousePointerType = SyreVan.Grids.Storage.Grid2.UserSettings.MousePointerType;
using MouseSelectionMethod = SyreVan.Grids.Storage.Grid2.UserSettings.MouseSelectionMethod;
using ObservableCollection = System.Collections.ObjectModel.ObservableCollection<SyreVan.Grids.Storage.Grid2.UserSettings.FavouriteSettings>;
using StorageSerializableBase = SyreVan.Grids.Storage.Grid2.Common.Serialization.StorageSerializableBase;
using StorageSerializableSaveableBase = SyreVan.Grids.Storage.Grid2.Common.Serialization.StorageSerializableSaveableBase;
using SwitchActionSettingsCollection = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchActionSettingsCollection;
using SwitchAdapterType = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchAdapterType;
using SwitchCellScanningOrder = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchCellScanningOrder;
using SwitchInputSwitchAction = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchInputSwitchAction;
using SwitchKeyboardMappingCollection = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchKeyboardMappingCollection;
using SwitchSelectionMethod = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchSelectionMethod;
using SwitchTimingSettings = SyreVan.Grids.Storage.Grid2.UserSettings.SwitchTimingSettings;
using UserSettings = SyreVan.Grids.Storage.Grid2.UserSettings.UserSettings;
using TimeSpan = System.TimeSpan;
using VoiceSettings = SyreVan.Grids.Storage.Grid2.UserSettings.VoiceSettings;
using Workspace = SyreVan.Grids.Storage.Grid2.UserSettings.Workspace;
namespace SyreVan.Grids.Storage.Grid2.UserSettings {
    public class AppearanceSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the BorderWidth property value.
        /// </summary>
        public int BorderWidth { get; set; }

        /// <summary>
        /// Gets or sets the CellSpacing property value.
        /// </summary>
        public int CellSpacing { get; set; }

        /// <summary>
        /// Gets or sets the HideEmptyCells property value.
        /// </summary>
        public bool HideEmptyCells { get; set; }

        /// <summary>
        /// Gets or sets the TextAtTop property value.
        /// </summary>
        public bool TextAtTop { get; set; }

        /// <summary>
        /// Gets or sets the IndicatorOnColour property value.
        /// </summary>
        public Color IndicatorOnColour { get; set; }

        /// <summary>
        /// Gets or sets the IndicatorLockedColour property value.
        /// </summary>
        public Color IndicatorLockedColour { get; set; }

        /// <summary>
        /// Gets or sets the FlashOnSelection property value.
        /// </summary>
        public bool FlashOnSelection { get; set; }
    }

    public class DictionarySettings : StorageSerializableBase {
        /// <summary>
        /// Gets the Prediction property value.
        /// </summary>
        public PredictionSettings Prediction { get; internal set; }

        /// <summary>
        /// Gets the Verb property value.
        /// </summary>
        public VerbSettings Verb { get; internal set; }

        public DictionarySettings() {
            Prediction = new PredictionSettings();
            Verb = new VerbSettings();
        }
    }

    public class FavouriteSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the Caption property value.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the Url property value.
        /// </summary>
        public string Url { get; set; }
    }

    public class FavouriteSettingsCollection : System.Collections.ObjectModel.ObservableCollection<SyreVan.Grids.Storage.Grid2.UserSettings.FavouriteSettings>, SyreVan.Grids.Storage.Common.Serialization.IStorageSerializable {
        /// <summary>
        /// Gets or sets the OriginalElement property value.
        /// </summary>
        public System.Xml.Linq.XElement OriginalElement { get; set; }

        public FavouriteSettingsCollection(System.Collections.Generic.IEnumerable<FavouriteSettings> values) : base(values) { }

        public FavouriteSettingsCollection() { }
    }

    public class GeneralWorkspaceFontSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the FontColour property value.
        /// </summary>
        public Color FontColour { get; set; }

        /// <summary>
        /// Gets or sets the PageColour property value.
        /// </summary>
        public Color PageColour { get; set; }

        /// <summary>
        /// Gets or sets the HighlightColour property value.
        /// </summary>
        public Color HighlightColour { get; set; }

        /// <summary>
        /// Gets or sets the HighlightBackColour property value.
        /// </summary>
        public Color HighlightBackColour { get; set; }

        /// <summary>
        /// Gets or sets the FontName property value.
        /// </summary>
        public string FontName { get; set; }

        /// <summary>
        /// Gets or sets the FontSize property value.
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// Gets or sets the SymbolFontName property value.
        /// </summary>
        public string SymbolFontName { get; set; }

        /// <summary>
        /// Gets or sets the SymbolFontSize property value.
        /// </summary>
        public double SymbolFontSize { get; set; }
    }

    public class GeneralWorkspaceSettings : StorageSerializableBase {
        public GeneralWorkspaceSettings()
        {
            this.Font = new GeneralWorkspaceFontSettings();
        }

        /// <summary>
        /// Gets or sets the Font property value.
        /// </summary>
        public GeneralWorkspaceFontSettings Font { get; set; }
    }

    public class InputSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the MouseInput property value.
        /// </summary>
        public MouseInputSettings MouseInput { get; set; }

        /// <summary>
        /// Gets or sets the SwitchInput property value.
        /// </summary>
        public SwitchInputSettings SwitchInput { get; set; }

        public InputSettings() {
            this.MouseInput = new MouseInputSettings() { 
                Enabled = true
            };

            this.SwitchInput = new SwitchInputSettings();
        }
    }

    public class MouseInputSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the Enabled property value.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the HighlightStyle property value.
        /// </summary>
        public CellHighlightStyles HighlightStyle { get; set; }

        /// <summary>
        /// Gets or sets the HighlightColour property value.
        /// </summary>
        public Color HighlightColour { get; set; }

        /// <summary>
        /// Gets or sets the AcceptFirstCellTouched property value.
        /// </summary>
        public bool AcceptFirstCellTouched { get; set; }

        /// <summary>
        /// Gets or sets the PointerType property value.
        /// </summary>
        public MousePointerType PointerType { get; set; }

        /// <summary>
        /// Gets or sets the SelectionMethod property value.
        /// </summary>
        public MouseSelectionMethod SelectionMethod { get; set; }

        /// <summary>
        /// Gets or sets the MinimumTimeBetweenSelections property value.
        /// </summary>
        public System.TimeSpan MinimumTimeBetweenSelections { get; set; }

        /// <summary>
        /// Gets or sets the Timeout property value.
        /// </summary>
        public System.TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the RepeatDwell property value.
        /// </summary>
        public bool RepeatDwell { get; set; }

        /// <summary>
        /// Gets or sets the CountdownStyle property value.
        /// </summary>
        public CountdownIndicatorStyle CountdownStyle { get; set; }

        /// <summary>
        /// Gets or sets the CountdownColour property value.
        /// </summary>
        public Color CountdownColour { get; set; }

        public MouseInputSettings() {
            this.SelectionMethod = MouseSelectionMethod.Click;
            this.HighlightStyle = CellHighlightStyles.ColourCellBackground;
            this.HighlightColour = Color.FromRgb(255, 0, 0);
            this.MinimumTimeBetweenSelections = TimeSpan.Zero;
            this.Timeout = TimeSpan.FromSeconds(5);
        }
    }

    public class PictureSearchSettings : StorageSerializableBase {
        public PictureSearchSettings()
        {
            PictureSearchKeys = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Gets or sets the PictureSearchKeys property value.
        /// </summary>
        public System.Collections.Generic.List<string> PictureSearchKeys { get; set; }
    }

    public class PredictionSettings : StorageSerializableBase {
        public PredictionSettings()
        {
            LearnWords = true;
            SpellCheck = true;
            MinimumLength = 1;
            Pictures = true;
            Symbolise = true;
        }

        /// <summary>
        /// Gets or sets the LearnWords property value.
        /// </summary>
        public bool LearnWords { get; set; }

        /// <summary>
        /// Gets or sets the SpellCheck property value.
        /// </summary>
        public bool SpellCheck { get; set; }

        /// <summary>
        /// Gets or sets the MinimumLength property value.
        /// </summary>
        public int MinimumLength { get; set; }

        /// <summary>
        /// Gets or sets the Pictures property value.
        /// </summary>
        public bool Pictures { get; set; }

        /// <summary>
        /// Gets or sets the OnlyPictures property value.
        /// </summary>
        public bool OnlyPictures { get; set; }

        /// <summary>
        /// Gets or sets the AutoComplete property value.
        /// </summary>
        public bool AutoComplete { get; set; }

        /// <summary>
        /// Gets or sets the IgnoreRepeats property value.
        /// </summary>
        public bool IgnoreRepeats { get; set; }

        /// <summary>
        /// Gets or sets the DoublePrediction property value.
        /// </summary>
        public bool DoublePrediction { get; set; }

        /// <summary>
        /// Gets or sets the Symbolise property value.
        /// </summary>
        public bool Symbolise { get; set; }
    }


    public class SpeechSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the SpeakLetters property value.
        /// </summary>
        public bool SpeakLetters { get; set; }

        /// <summary>
        /// Gets or sets the SpeakWords property value.
        /// </summary>
        public bool SpeakWords { get; set; }

        /// <summary>
        /// Gets or sets the SpeakSentences property value.
        /// </summary>
        public bool SpeakSentences { get; set; }
       
        public VoiceSettings MainSpeech { get; set; }

        public HighlightAuditoryFeedbackType HighlightAuditoryFeedbackType { get; set; }
        
        /// <summary>
        /// Gets or sets the PlaySoundWhenCellSelected property value.
        /// </summary>
        public bool PlaySoundWhenCellSelected { get; set; }
        
    }

    public class StartupSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the StartGrid property value.
        /// </summary>
        public string StartGrid { get; set; }

        /// <summary>
        /// Gets or sets the GroupName property value.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the Description property value.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the Language property value.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the ExplorerGroup property value.
        /// </summary>
        public string ExplorerGroup { get; set; }

        /// <summary>
        /// Gets or sets the Commands property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.Common.CommandCollection Commands { get; set; }

        /// <summary>
        /// Gets or sets the InitialWorkspace property value.
        /// </summary>
        public Workspace InitialWorkspace { get; set; }

        public StartupSettings() {
            Commands = new SyreVan.Grids.Storage.Grid2.Common.CommandCollection();
        }
    }

    public class SwitchActionSettings {
        /// <summary>
        /// Gets or sets the Action property value.
        /// </summary>
        public SwitchInputSwitchAction Action { get; set; }

        /// <summary>
        /// Gets or sets the LongHoldAction property value.
        /// </summary>
        public SwitchInputSwitchAction LongHoldAction { get; set; }

        /// <summary>
        /// Gets the Commands property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.Common.CommandCollection Commands { get; internal set; }

        /// <summary>
        /// Gets the LongHoldCommands property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.Common.CommandCollection LongHoldCommands { get; internal set; }

        public SwitchActionSettings() {
            this.Commands = new SyreVan.Grids.Storage.Grid2.Common.CommandCollection();
            this.LongHoldCommands = new SyreVan.Grids.Storage.Grid2.Common.CommandCollection();
        }
    }

    public class SwitchActionSettingsCollection : System.Collections.Generic.List<SyreVan.Grids.Storage.Grid2.UserSettings.SwitchActionSettings> {
        public SwitchActionSettingsCollection() { }
    }

    public class SwitchInputSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the Enabled property value.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the AdapterType property value.
        /// </summary>
        public SwitchAdapterType AdapterType { get; set; }

        /// <summary>
        /// Gets or sets the AdapterName property value.
        /// </summary>
        public string AdapterName { get; set; }

        /// <summary>
        /// Gets or sets the Port property value.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the HighlightStyle property value.
        /// </summary>
        public CellHighlightStyles HighlightStyle { get; set; }

        /// <summary>
        /// Gets or sets the HighlightColour1 property value.
        /// </summary>
        public Color HighlightColour1 { get; set; }

        /// <summary>
        /// Gets or sets the HighlightColour2 property value.
        /// </summary>
        public Color HighlightColour2 { get; set; }

        /// <summary>
        /// Gets or sets the HighlightColour3 property value.
        /// </summary>
        public Color HighlightColour3 { get; set; }

        /// <summary>
        /// Gets or sets the HighlightColour4 property value.
        /// </summary>
        public Color HighlightColour4 { get; set; }

        /// <summary>
        /// Gets or sets the SelectionMethod property value.
        /// </summary>
        public SwitchSelectionMethod SelectionMethod { get; set; }

        /// <summary>
        /// Gets or sets the SwapScan property value.
        /// </summary>
        public bool SwapScan { get; set; }

        /// <summary>
        /// Gets or sets the CellScanningOrder property value.
        /// </summary>
        public SwitchCellScanningOrder CellScanningOrder { get; set; }

        /// <summary>
        /// Gets or sets the FilterShortPresses property value.
        /// </summary>
        public bool FilterShortPresses { get; set; }

        /// <summary>
        /// Gets or sets the FilterRepeatPresses property value.
        /// </summary>
        public bool FilterRepeatPresses { get; set; }

        /// <summary>
        /// Gets or sets the PlaySoundOnLongHold property value.
        /// </summary>
        public bool PlaySoundOnLongHold { get; set; }

        /// <summary>
        /// Gets or sets the ScanWorkspace property value.
        /// </summary>
        public bool ScanWorkspace { get; set; }

        /// <summary>
        /// Gets or sets the BlockScan property value.
        /// </summary>
        public bool BlockScan { get; set; }

        /// <summary>
        /// Gets or sets the LongHold property value.
        /// </summary>
        public bool LongHold { get; set; }

        /// <summary>
        /// Gets or sets the SkipEmptyCells property value.
        /// </summary>
        public bool SkipEmptyCells { get; set; }

        /// <summary>
        /// Gets or sets the MaximumScans property value.
        /// </summary>
        public int MaximumScans { get; set; }

        /// <summary>
        /// Gets or sets the OfferCancel property value.
        /// </summary>
        public bool OfferCancel { get; set; }

        /// <summary>
        /// Gets or sets the OfferCancelExtra property value.
        /// </summary>
        public bool OfferCancelExtra { get; set; }

        /// <summary>
        /// Gets or sets the SelectOnTimeout property value.
        /// </summary>
        public bool SelectOnTimeout { get; set; }

        /// <summary>
        /// Gets or sets the AutoStartNextScan property value.
        /// </summary>
        public bool AutoStartNextScan { get; set; }

        /// <summary>
        /// Gets or sets the RepeatWithSwitch2 property value.
        /// </summary>
        public bool RepeatWithSwitch2 { get; set; }

        /// <summary>
        /// Gets the SwitchActions property value.
        /// </summary>
        public SwitchActionSettingsCollection SwitchActions { get; internal set; }

        /// <summary>
        /// Gets the Timing property value.
        /// </summary>
        public SwitchTimingSettings Timing { get; internal set; }

        /// <summary>
        /// Gets or sets the KeyboardMappings property value.
        /// </summary>
        public SwitchKeyboardMappingCollection KeyboardMappings { get; set; }

        public SwitchInputSettings() {
            SelectionMethod = SwitchSelectionMethod.AutoScan;
            CellScanningOrder = SwitchCellScanningOrder.SimpleScan;
            SwitchActions = new SwitchActionSettingsCollection();
            Timing = new SwitchTimingSettings();
            KeyboardMappings = new SwitchKeyboardMappingCollection();
        }
    }

    public class SwitchKeyboardMappingCollection : System.Collections.ObjectModel.Collection<int>, SyreVan.Grids.Storage.Common.Serialization.IStorageSerializable {
        /// <summary>
        /// Gets or sets the OriginalElement property value.
        /// </summary>
        System.Xml.Linq.XElement SyreVan.Grids.Storage.Common.Serialization.IStorageSerializable.OriginalElement { get; set; }
        public SwitchKeyboardMappingCollection(System.Collections.Generic.IList<int> items) : base(items) { }

        public SwitchKeyboardMappingCollection() { }

        public static SyreVan.Grids.Storage.Grid2.UserSettings.SwitchKeyboardMappingCollection Default {
            get { return new SwitchKeyboardMappingCollection(Enumerable.Range(112, 8).ToList()); }
        }
    }

    public class SwitchTimingSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the Forward property value.
        /// </summary>
        public System.TimeSpan Forward { get; set; }

        /// <summary>
        /// Gets or sets the Initial property value.
        /// </summary>
        public System.TimeSpan Initial { get; set; }

        /// <summary>
        /// Gets or sets the Reverse property value.
        /// </summary>
        public System.TimeSpan Reverse { get; set; }

        /// <summary>
        /// Gets or sets the Timeout property value.
        /// </summary>
        public System.TimeSpan Timeout { get; set; }

        /// <summary>
        /// Gets or sets the LongHold property value.
        /// </summary>
        public System.TimeSpan LongHold { get; set; }

        /// <summary>
        /// Gets or sets the Accept property value.
        /// </summary>
        public System.TimeSpan Accept { get; set; }

        /// <summary>
        /// Gets or sets the Release property value.
        /// </summary>
        public System.TimeSpan Release { get; set; }

        /// <summary>
        /// Gets or sets the CancelRest property value.
        /// </summary>
        public System.TimeSpan CancelRest { get; set; }
    }

    public class UserSettings : StorageSerializableSaveableBase {
        /// <summary>
        /// Gets the Startup property value.
        /// </summary>
        public StartupSettings Startup { get; internal set;}

        /// <summary>
        /// Gets the Speech property value.
        /// </summary>
        public SpeechSettings Speech { get; internal set; }

        /// <summary>
        /// Gets the Dictionary property value.
        /// </summary>
        public DictionarySettings Dictionary { get; internal set; }

        /// <summary>
        /// Gets the Workspace property value.
        /// </summary>
        public WorkspaceSettings Workspace { get; internal set; }

        /// <summary>
        /// Gets the PictureSearch property value.
        /// </summary>
        public PictureSearchSettings PictureSearch { get; internal set; }

        /// <summary>
        /// Gets the Appearance property value.
        /// </summary>
        public AppearanceSettings Appearance { get; internal set; }

        /// <summary>
        /// Gets the Input property value.
        /// </summary>
        public InputSettings Input { get; internal set; }

        /// <summary>
        /// Gets the Favourites property value.
        /// </summary>
        public FavouriteSettingsCollection Favourites { get; internal set; }

        public UserSettings() {
            Startup = new StartupSettings();
            Speech = new SpeechSettings();
            Dictionary = new DictionarySettings();
            Workspace = new WorkspaceSettings();
            PictureSearch = new PictureSearchSettings();
            Appearance = new AppearanceSettings();
            Input = new InputSettings();
            Favourites = new FavouriteSettingsCollection();
        }

        public static UserSettings CreateOrLoad(
            LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer,
            string fileName
            ) {
            var cs = localStorageSaveableDataSerializer.LoadFile(fileName);
            UserSettings userSettings;
            if (cs != null)
            {
                {
                    using (var memoryStream = new System.IO.MemoryStream(cs.Data))
                    {
                        var doc = System.Xml.Linq.XDocument.Load(memoryStream);
                        userSettings = UserSettings.FromXDocument(doc, cs.FileName);
                    }
                }
            } else {
                userSettings = new UserSettings { FileName = fileName };
            }
            return userSettings;
        }

        public static UserSettings FromXDocument(
            System.Xml.Linq.XDocument doc,
            string fileName
            ) {
            return StorageSerializableSaveableBase.PopulateOriginalFileData<UserSettings>(
                new Serialization.UserSettingsSerializer().Deserialize(doc),
                doc.ToString(),
                fileName,
                null
                );
        }

        public override string Serialize() {
            var r = new System.Xml.Linq.XDocument(
                new Serialization.UserSettingsSerializer().Serialize(this)
                );
            return r.ToString();
        }
    }

    public class VerbSettings : StorageSerializableBase {
        public VerbSettings() {
            SkipIdentical = true;
        }

        /// <summary>
        /// Gets or sets the SkipIdentical property value.
        /// </summary>
        public bool SkipIdentical { get; set; }
    }

    public class VoiceSettings : StorageSerializableBase {
        /// <summary>
        /// Gets or sets the Speed property value.
        /// </summary>
        public int Speed { get; set; }
    }

    public class WebBrowserWorkspaceSettings : StorageSerializableBase {
        public WebBrowserWorkspaceSettings()
        {
            this.UrlFilters = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Gets or sets the HomePage property value.
        /// </summary>
        public string HomePage { get; set; }

        /// <summary>
        /// Gets or sets the ShowAddressBar property value.
        /// </summary>
        public bool ShowAddressBar { get; set; }

        /// <summary>
        /// Gets or sets the FilterNone property value.
        /// </summary>
        public bool FilterNone { get; set; }

        /// <summary>
        /// Gets or sets the FilterBlacklist property value.
        /// </summary>
        public bool FilterBlacklist { get; set; }

        /// <summary>
        /// Gets or sets the FilterWhitelist property value.
        /// </summary>
        public bool FilterWhitelist { get; set; }

        /// <summary>
        /// Gets or sets the UrlFilters property value.
        /// </summary>
        public System.Collections.Generic.List<string> UrlFilters { get; set; }

        /// <summary>
        /// Gets or sets the UseTextFont property value.
        /// </summary>
        public bool UseTextFont { get; set; }

        /// <summary>
        /// Gets or sets the UseTextColor property value.
        /// </summary>
        public bool UseTextColor { get; set; }

        /// <summary>
        /// Gets or sets the UseHighlightFocus property value.
        /// </summary>
        public bool UseHighlightFocus { get; set; }

        /// <summary>
        /// Gets or sets the SpeakLinks property value.
        /// </summary>
        public bool SpeakLinks { get; set; }

        /// <summary>
        /// Gets or sets the SpeakInput property value.
        /// </summary>
        public bool SpeakInput { get; set; }
    }

    public class WorkspaceSettings : StorageSerializableBase {
        public WorkspaceSettings()
        {
            this.General = new GeneralWorkspaceSettings();
            this.WebBrowser = new WebBrowserWorkspaceSettings();
        }

        /// <summary>
        /// Gets or sets the General property value.
        /// </summary>
        public GeneralWorkspaceSettings General { get; set; }

        /// <summary>
        /// Gets or sets the WebBrowser property value.
        /// </summary>
        public WebBrowserWorkspaceSettings WebBrowser { get; set; }
    }
}
namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization {
    class AppearanceSettingsSerializer : StorageSerializerBase<AppearanceSettings> {
        private static class XmlConstants {
            public const string BorderWidth = "borderwidth";
            public const string CellSpacing = "cellspacing";
            public const string HideEmptyCells = "hideemptycells";
            public const string TextAtTop = "textattop";
            public const string Indicator = "indicator";
            public const string IndicatorLocked = "indicatorlocked";
            public const string FlashOnSelection = "flashonselection";
        }

        public override string ElementName { get { return "appearance"; } }

        protected override AppearanceSettings DeserializeInternal(System.Xml.Linq.XElement element) {
             return new AppearanceSettings {
                BorderWidth = element.GetElementIntValue("borderwidth", 2), 
                CellSpacing = element.GetElementIntValue("cellspacing", 8), 
                HideEmptyCells = element.GetElementBoolValue("hideemptycells", true), 
                TextAtTop = element.GetElementBoolValue("textattop", false), 
                IndicatorOnColour = element.GetElementOleColorValue("indicator", SyreVan.Common.Colors.LightGreen), 
                IndicatorLockedColour = element.GetElementOleColorValue("indicatorlocked", SyreVan.Common.Colors.DarkGreen), 
                FlashOnSelection = element.GetElementBoolValue("flashonselection", true), 
             };
        }

        protected override void SerializeInternal(AppearanceSettings value, System.Xml.Linq.XElement element)
        {
            element.ReplaceElementValue("borderwidth", value.BorderWidth, false);
            element.ReplaceElementValue("cellspacing", value.CellSpacing, false);
            element.ReplaceElementValue("hideemptycells", value.HideEmptyCells, false);
            element.ReplaceElementValue("textattop", value.TextAtTop, false);
            element.ReplaceElementOleColorValue("indicator", value.IndicatorOnColour, false);
            element.ReplaceElementOleColorValue("indicatorlocked", value.IndicatorLockedColour, false);
            element.ReplaceElementValue("flashonselection", value.FlashOnSelection, false);
        }
    }

    class DictionarySettingsSerializer : StorageSerializerBase<DictionarySettings> {
        public override string ElementName { get { return "dictionary"; } }
        protected override DictionarySettings DeserializeInternal(System.Xml.Linq.XElement element) {
            return new DictionarySettings { 
                Prediction = new PredictionSettingsSerializer().Deserialize(element), 
                Verb = new VerbSettingsSerializer().Deserialize(element),
            };
        }
        protected override void SerializeInternal(DictionarySettings value, System.Xml.Linq.XElement element)
        {
            element.ReplaceElement(new PredictionSettingsSerializer().Serialize(value.Prediction));
            element.ReplaceElement(new VerbSettingsSerializer().Serialize(value.Verb));
        }
    }

    class FavouriteSettingsCollectionSerializer : StorageSerializerBase<FavouriteSettingsCollection> {
        private static class XmlConstants
        {
            public const string Favourite = "favourite";
        }

        public override string ElementName { get { return "favourites"; } }
        protected override FavouriteSettingsCollection DeserializeInternal(System.Xml.Linq.XElement element) {
            var c = new FavouriteSettingsCollection();
            if (element == null) return c;

            foreach (var favouriteElement in element.Elements("favourite")) {
                var favouriteSetting = new FavouriteSettingsSerializer().DeserializeDirect(favouriteElement);
                c.Add(favouriteSetting);
            }
            return c;
        }
        protected override void SerializeInternal(FavouriteSettingsCollection value, System.Xml.Linq.XElement element)
        {
            element.ReplaceNodes(string.Empty);
            foreach (var favourite in value) {
                element.Add(new FavouriteSettingsSerializer().Serialize(favourite));
            }
        }
    }

    class FavouriteSettingsSerializer : StorageSerializerBase<FavouriteSettings> {
        private static class XmlConstants
        {
            public const string Caption = "caption";
            public const string Url = "url";
        }

        public override string ElementName { get { return "favourite"; } }
        protected override FavouriteSettings DeserializeInternal(System.Xml.Linq.XElement element) {
            return new FavouriteSettings {
                Caption = element.GetElementStringValue("caption", string.Empty),
                Url = element.GetElementStringValue("url", string.Empty)
            };
        }

        protected override void SerializeInternal(FavouriteSettings value, System.Xml.Linq.XElement element)        {
            element.ReplaceElementValue("caption", value.Caption);
            element.ReplaceElementValue("url", value.Url);
        }
    }
}
