/*
 * Holds the options for scan access: which scanning selection method is chosen, the scan timings,
 * how a scan is accepted, and the highlight and timeout colours. SelectionMethod is the one stored
 * choice. IsAutoScan, IsHoldToAdvance and IsOverscanEnabled are read-only views worked out from it
 * on every get, so they cannot get out of step with it. The class does not derive from
 * SettingsWithDefaults, so its own constructor calls SetDefaults. SetDefaults first runs the
 * attribute helper, then assigns the timings and the accept switch, which carry no DefaultValue
 * attribute.
 */
using System;
using System.ComponentModel;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public class ScanningAccessSettings : KeepsUnknownNodesBase,
        IScanningAccessSettings
    {
        [DefaultValue(ScanningSelectionMethod.AutoScan)]
        public ScanningSelectionMethod SelectionMethod { get; set; }

        /// <summary>
        /// True for AutoScan and AutoScanWithOverscan. For example, HoldToAdvanceWithOverscan gives
        /// false here but true from both IsHoldToAdvance and IsOverscanEnabled.
        /// </summary>
        public bool IsAutoScan
        {
            get
            {
                var supportedSelectionMethods = new[]
                {
                    ScanningSelectionMethod.AutoScan,
                    ScanningSelectionMethod.AutoScanWithOverscan
                };

                return supportedSelectionMethods.Contains(SelectionMethod);
            }
        }

        /// <summary>
        /// Works like IsAutoScan for the hold-to-advance pair. A selection method that is in
        /// neither pair makes both of these properties false.
        /// </summary>
        public bool IsHoldToAdvance
        {
            get
            {
                var supportedAdvanceMethods = new[]
                {
                    ScanningSelectionMethod.HoldToAdvance,
                    ScanningSelectionMethod.HoldToAdvanceWithOverscan
                };

                return supportedAdvanceMethods.Contains(SelectionMethod);
            }
        }

        /// <summary>
        /// Is overscan currently enabled in the settings? 
        /// Values True when ScanningSelectionMethod is AutoScanWithOverscan OR HoldtoAdvanceWithOverscan
        /// </summary>
        public bool IsOverscanEnabled
        {
            get
            {
                switch (SelectionMethod)
                {
                    case ScanningSelectionMethod.AutoScanWithOverscan:
                    case ScanningSelectionMethod.HoldToAdvanceWithOverscan:
                        return true;
                    default:
                        return false;
                }
            }
        }

        [DefaultValue(false)]
        public bool IsSwapScanEnabled { get; set; }

        public TimeSpan ForwardScanSpeed { get; set; }

        public TimeSpan BackwardsScanSpeed { get; set; }

        public TimeSpan PauseAtStartOfScan { get; set; }

        #region AcceptScanMethodType

        [DefaultValue(AcceptScanType.Switch)]
        public AcceptScanType AcceptScanMethodType { get; set; }

        public SwitchIdentifier AcceptScanSwitch { get; set; }

        #endregion

        #region Highlight related colour settings

        [DefaultValue(HighlightAuditoryFeedbackType.DoNotPlaySound)]
        public HighlightAuditoryFeedbackType HighlightAuditoryFeedbackType { get; set; }

        [DefaultValue(CellHighlightStyles.ColourCellBackground)]
        public CellHighlightStyles HighlightStyle { get; set; }

        [DefaultValue("#F77808FF")]
        public Color HighlightColour { get; set; }

        #endregion

        [DefaultValue("#D3D3D3FF")]
        public Color AcceptOnTimeoutColour { get; set; }

        public TimeSpan DwellTime { get; set; }

        [DefaultValue(false)]
        public bool StartNextScanAutomatically { get; set; }

        public ScanningAccessSettings()
        {
            SetDefaults();
        }
        
        /// <summary>
        /// Public so the settings can be reset after construction. The helper runs first, so the
        /// assignments below take precedence for the properties they set. AcceptScanSwitch becomes
        /// switch number 1 with a short press, because the two-argument constructor defaults
        /// LongHold to false.
        /// </summary>
        public void SetDefaults()
        {
            DefaultValueHelper.SetAllPropertiesToDefaultAttributes(this);
            this.PauseAtStartOfScan = TimeSpan.FromSeconds(0.5);
            this.ForwardScanSpeed = TimeSpan.FromSeconds(1.5);
            this.BackwardsScanSpeed = TimeSpan.FromSeconds(1.5);
            this.DwellTime = TimeSpan.FromSeconds(2);
            this.AcceptScanSwitch = new SwitchIdentifier(1);
        }
    }
}
