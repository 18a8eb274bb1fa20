/*
 * Converts switch input settings to and from the children of a "switches" XML element. Reading
 * pulls each flat setting from a named child element with a fixed default, then hands the same
 * element to three nested serializers for switch actions, timing and keyboard mappings. Writing
 * replaces each flat child value in place, then has the nested serializers rebuild their parts.
 * The strings in XmlConstants are the stored format, so both directions must use the same constant
 * for a property, and changing one would stop existing files from matching it.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using SyreVan.Grids.Storage.Grid2.Styles.Serialization;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization;

internal class SwitchInputSettingsSerializer : StorageSerializerBase<SwitchInputSettings>
{
    public override string ElementName => "switches";

    protected override SwitchInputSettings DeserializeInternal(XElement element)
    {
        // The last argument of each call is the default used for that setting. For example,
        // MaximumScans defaults to 3, SkipEmptyCells and OfferCancelExtra to true, and all four
        // highlight colours to red. Several properties are stored under names that differ from
        // them: SelectionMethod under switchaction, SwapScan under elfinscan, CellScanningOrder
        // under scanmode, PlaySoundOnLongHold under longholdindicator, and SkipEmptyCells under
        // skipblankcells. Colours go through the OLE colour helper, so the writer must use
        // ReplaceElementOleColorValue to match.
        return new SwitchInputSettings
        {
            Enabled = element.GetElementBoolValue(XmlConstants.Enabled, false),

            AdapterType = element.GetElementEnumValue(XmlConstants.AdaptorInput, SwitchAdapterType.None),
            AdapterName = element.GetElementStringValue(XmlConstants.AdaptorName, string.Empty),
            Port = element.GetElementIntValue(XmlConstants.Port, 0),

            HighlightStyle = element.GetElementEnumValue(XmlConstants.HighlightStyle, CellHighlightStyles.DrawBorder),
            HighlightColour1 = element.GetElementOleColorValue(XmlConstants.HighlightColour1, Colors.Red),
            HighlightColour2 = element.GetElementOleColorValue(XmlConstants.HighlightColour2, Colors.Red),
            HighlightColour3 = element.GetElementOleColorValue(XmlConstants.HighlightColour3, Colors.Red),
            HighlightColour4 = element.GetElementOleColorValue(XmlConstants.HighlightColour4, Colors.Red),

            SelectionMethod = element.GetElementEnumValue(XmlConstants.SwitchAction, SwitchSelectionMethod.AutoScan),
            SwapScan = element.GetElementBoolValue(XmlConstants.ElfinScan, false),
            CellScanningOrder = element.GetElementEnumValue(XmlConstants.ScanMode, SwitchCellScanningOrder.SimpleScan),
            FilterShortPresses = element.GetElementBoolValue(XmlConstants.FilterShortPress, false),
            FilterRepeatPresses = element.GetElementBoolValue(XmlConstants.FilterRepeats, false),
            PlaySoundOnLongHold = element.GetElementBoolValue(XmlConstants.LongHoldIndicator, false),
            ScanWorkspace = element.GetElementBoolValue(XmlConstants.ScanWorkspace, false),
            BlockScan = element.GetElementBoolValue(XmlConstants.BlockScan, false),
            LongHold = element.GetElementBoolValue(XmlConstants.LongHold, false),
            SkipEmptyCells = element.GetElementBoolValue(XmlConstants.SkipBlankCells, true),
            MaximumScans = element.GetElementIntValue(XmlConstants.MaxScans, 3),
            OfferCancel = element.GetElementBoolValue(XmlConstants.OfferCancel, false),
            OfferCancelExtra = element.GetElementBoolValue(XmlConstants.OfferCancelExtra, true),
            SelectOnTimeout = element.GetElementBoolValue(XmlConstants.SelectOnTimeout, false),
            AutoStartNextScan = element.GetElementBoolValue(XmlConstants.AutoStartNextScan, false),
            RepeatWithSwitch2 = element.GetElementBoolValue(XmlConstants.RepeatWithSw2, false),

            SwitchActions = new SwitchActionSettingsCollectionSerializer().Deserialize(element),
            Timing = new SwitchTimingSettingsSerializer().Deserialize(element),
            KeyboardMappings = new SwitchKeyboardMappingCollectionSerializer().Deserialize(element)
        };
    }

    /// <summary>
    /// Writes in the same order as reading: flat values first, then the nested parts. Timing and
    /// keyboard mappings are each built as a separate element and swapped into this one through
    /// ReplaceElement. The highlight colours use the OLE colour writer, so they read back through
    /// GetElementOleColorValue.
    /// </summary>
    protected override void SerializeInternal(SwitchInputSettings value, XElement element)
    {
        element.ReplaceElementValue(XmlConstants.Enabled, value.Enabled, false);

        element.ReplaceElementValue(XmlConstants.AdaptorInput, value.AdapterType, false);
        element.ReplaceElementValue(XmlConstants.AdaptorName, value.AdapterName);
        element.ReplaceElementValue(XmlConstants.Port, value.Port, false);

        element.ReplaceElementValue(XmlConstants.HighlightStyle, value.HighlightStyle, false);
        element.ReplaceElementOleColorValue(XmlConstants.HighlightColour1, value.HighlightColour1);
        element.ReplaceElementOleColorValue(XmlConstants.HighlightColour2, value.HighlightColour2);
        element.ReplaceElementOleColorValue(XmlConstants.HighlightColour3, value.HighlightColour3);
        element.ReplaceElementOleColorValue(XmlConstants.HighlightColour4, value.HighlightColour4);

        element.ReplaceElementValue(XmlConstants.SwitchAction, value.SelectionMethod, false);
        element.ReplaceElementValue(XmlConstants.ElfinScan, value.SwapScan, false);
        element.ReplaceElementValue(XmlConstants.ScanMode, value.CellScanningOrder, false);
        element.ReplaceElementValue(XmlConstants.FilterShortPress, value.FilterShortPresses, false);
        element.ReplaceElementValue(XmlConstants.FilterRepeats, value.FilterRepeatPresses, false);
        element.ReplaceElementValue(XmlConstants.LongHoldIndicator, value.PlaySoundOnLongHold, false);
        element.ReplaceElementValue(XmlConstants.ScanWorkspace, value.ScanWorkspace, false);
        element.ReplaceElementValue(XmlConstants.BlockScan, value.BlockScan, false);
        element.ReplaceElementValue(XmlConstants.LongHold, value.LongHold, false);
        element.ReplaceElementValue(XmlConstants.SkipBlankCells, value.SkipEmptyCells, false);
        element.ReplaceElementValue(XmlConstants.MaxScans, value.MaximumScans, false);
        element.ReplaceElementValue(XmlConstants.OfferCancel, value.OfferCancel, false);
        element.ReplaceElementValue(XmlConstants.OfferCancelExtra, value.OfferCancelExtra, false);
        element.ReplaceElementValue(XmlConstants.SelectOnTimeout, value.SelectOnTimeout, false);
        element.ReplaceElementValue(XmlConstants.AutoStartNextScan, value.AutoStartNextScan, false);
        element.ReplaceElementValue(XmlConstants.RepeatWithSw2, value.RepeatWithSwitch2, false);

        // Unlike the two calls below, this serializer is handed the target element and writes into
        // it itself, so there is no ReplaceElement step.
        new SwitchActionSettingsCollectionSerializer().Serialize(element, value.SwitchActions);
        element.ReplaceElement(new SwitchTimingSettingsSerializer().Serialize(value.Timing));
        element.ReplaceElement(new SwitchKeyboardMappingCollectionSerializer().Serialize(value.KeyboardMappings));
    }

    /// <summary>
    /// Child element names as stored in the file. Existing data is matched against these strings,
    /// not the property names, and each is used by both DeserializeInternal and SerializeInternal.
    /// </summary>
    private static class XmlConstants
    {
        public const string Enabled = "enabled";

        public const string AdaptorInput = "adaptorinput";
        public const string AdaptorName = "adaptorname";
        public const string Port = "port";

        public const string HighlightStyle = "highlightstyle";
        public const string HighlightColour1 = "highlightcolour1";
        public const string HighlightColour2 = "highlightcolour2";
        public const string HighlightColour3 = "highlightcolour3";
        public const string HighlightColour4 = "highlightcolour4";

        public const string SwitchAction = "switchaction";
        public const string ElfinScan = "elfinscan";
        public const string ScanMode = "scanmode";
        public const string FilterShortPress = "filtershortpress";
        public const string FilterRepeats = "filterrepeats";
        public const string LongHoldIndicator = "longholdindicator";
        public const string ScanWorkspace = "scanworkspace";
        public const string BlockScan = "blockscan";
        public const string LongHold = "longhold";
        public const string SkipBlankCells = "skipblankcells";
        public const string MaxScans = "maxscans";
        public const string OfferCancel = "offercancel";
        public const string OfferCancelExtra = "offercancelextra";
        public const string SelectOnTimeout = "selectontimeout";
        public const string AutoStartNextScan = "autostartnextscan";
        public const string RepeatWithSw2 = "repeatwithsw2";
    }
}
