/*
 * Maps mouse input settings to child elements of the mouse element. These cover the enabled flag,
 * cell highlighting, pointer type, selection method, timing and the dwell countdown display.
 * DeserializeInternal reads each key with a typed helper and a default, and SerializeInternal
 * writes the same keys back. Several XML keys differ from the property names, so the pairing
 * through XmlConstants is what keeps the two methods in step.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;
using System;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Grid2.UserSettings.Serialization
{
	internal class MouseInputSettingsSerializer : StorageSerializerBase<MouseInputSettings>
	{
		#region Constants
		private static class XmlConstants
		{
			#region Attributes
			public const string Enabled = "enabled";
			public const string HighlightStyle = "highlightstyle";
			public const string HighlightColour = "highlightcolour";
			/// <summary>
			/// highlightonpress holds AcceptFirstCellTouched, release holds
			/// MinimumTimeBetweenSelections, and the two dwellprogress keys hold CountdownStyle and
			/// CountdownColour.
			/// </summary>
			public const string HighlightOnPress = "highlightonpress";
			public const string PointerType = "pointertype";
			public const string SelectionMethod = "selectionmethod";
			public const string Release = "release";
			public const string Timeout = "timeout";
			public const string RepeatDwell = "repeatdwell";
			public const string DwellProgressStyle = "dwellprogressstyle";
			public const string DwellProgressColour = "dwellprogresscolour";
			#endregion
		}
		#endregion
		#region Properties
		public override string ElementName => "mouse";
		#endregion
		#region Methods
		protected override MouseInputSettings DeserializeInternal(XElement element)
		{
			// Defaults passed here are enabled, accepting the first cell touched and repeating
			// dwell all true, with no highlight or countdown style, red colours, a plain mouse
			// pointer and click selection.
			return new MouseInputSettings()
			{
				Enabled = element.GetElementBoolValue(XmlConstants.Enabled, true),
				HighlightStyle = element.GetElementEnumValue(XmlConstants.HighlightStyle, CellHighlightStyles.None),
				HighlightColour = element.GetElementOleColorValue(XmlConstants.HighlightColour, Colors.Red),
				AcceptFirstCellTouched = element.GetElementBoolValue(XmlConstants.HighlightOnPress, true),
				PointerType = element.GetElementEnumValue(XmlConstants.PointerType, MousePointerType.Mouse),
				SelectionMethod = element.GetElementEnumValue(XmlConstants.SelectionMethod, MouseSelectionMethod.Click),
				MinimumTimeBetweenSelections = element.GetElementTimeSpanValueFromSeconds(XmlConstants.Release, TimeSpan.FromSeconds(0)),
				Timeout = element.GetElementTimeSpanValueFromSeconds(XmlConstants.Timeout, TimeSpan.FromSeconds(5)),
				RepeatDwell = element.GetElementBoolValue(XmlConstants.RepeatDwell, true),
				CountdownStyle = element.GetElementEnumValue(XmlConstants.DwellProgressStyle, CountdownIndicatorStyle.None),
				CountdownColour = element.GetElementOleColorValue(XmlConstants.DwellProgressColour, Colors.Red),
			};
		}

		protected override void SerializeInternal(MouseInputSettings value, XElement element)
		{
			element.ReplaceElementValue(XmlConstants.Enabled, value.Enabled);
			element.ReplaceElementValue(XmlConstants.HighlightStyle, value.HighlightStyle);
			// Colours use the OLE colour helper so the written form matches what
			// GetElementOleColorValue reads.
			element.ReplaceElementOleColorValue(XmlConstants.HighlightColour, value.HighlightColour);
			element.ReplaceElementValue(XmlConstants.HighlightOnPress, value.AcceptFirstCellTouched);
			element.ReplaceElementValue(XmlConstants.PointerType, value.PointerType);
			element.ReplaceElementValue(XmlConstants.SelectionMethod, value.SelectionMethod);
			// Times are stored as seconds. A MinimumTimeBetweenSelections of 1.5 seconds is
			// written as TotalSeconds 1.5 and read back through the seconds helper, whose defaults
			// here are 0 seconds for release and 5 for timeout.
			element.ReplaceElementValue(XmlConstants.Release, value.MinimumTimeBetweenSelections.TotalSeconds);
			element.ReplaceElementValue(XmlConstants.Timeout, value.Timeout.TotalSeconds);
			element.ReplaceElementValue(XmlConstants.RepeatDwell, value.RepeatDwell);
			element.ReplaceElementValue(XmlConstants.DwellProgressStyle, value.CountdownStyle);
			element.ReplaceElementOleColorValue(XmlConstants.DwellProgressColour, value.CountdownColour);
		}
		#endregion
	}
}
