/*
 * Shared base for screen-pointing access methods. It stores selection timing, highlight and
 * countdown appearance, desktop zoom, computer-control dwell settings and the accept switch. Each
 * subclass supplies the selection methods it supports, and SetDefaults takes the first of them as
 * the default, so the order a subclass yields them in decides the starting method. SetDefaults
 * reaches this class from the SettingsWithDefaults constructor. A subclass's SelectionMethods must
 * therefore already work before any derived constructor body has run.
 */
using SyreVan.Common;
using SyreVan.ComponentModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SyreVan.Grids.Storage.Grid3.UserSettings
{
    public abstract class ScreenAccessMethodBase : UserAccessMethod, IScreenAccessMethod, IDwellAccessMethod
    {
        /// <summary>
        /// Must yield at least one value, because SetDefaults calls First on it and First throws on
        /// an empty sequence.
        /// </summary>
        public abstract IEnumerable<ScreenSelectionMethod> SelectionMethods { get; }

        #region shared properties

        public TimeSpan MinimumTimeBetweenSelections { get; set; }

        public bool AllowRepeatSelections { get; set; }

        public ScreenSelectionMethod SelectionMethod { get; set; }

        public TimeSpan Timeout { get; set; }

        public SwitchIdentifier AcceptSwitch { get; set; }
        
        #region Highlight/CountDown colour settings

        
        [DefaultValue(HighlightAuditoryFeedbackType.DoNotPlaySound)]
        public HighlightAuditoryFeedbackType HighlightAuditoryFeedbackType { get; set; }
        
        [DefaultValue(CellHighlightStyles.ColourCellBackground)]
        public CellHighlightStyles HighlightStyle { get; set; }
        
        [DefaultValue(CountdownIndicatorStyle.DwellClicker)]
        public CountdownIndicatorStyle CountdownStyle { get; set; }

        #endregion

        [DefaultValue("#F37934CC")]
        public Color HighlightColour { get; set; }

        [DefaultValue("#D3D3D3FF")]
        public Color CountdownColour { get; set; }

        #endregion

        #region Computer Control Access

        [DefaultValue(ComputerControlAccess.DesktopZoom)]
        public ComputerControlAccess ComputerControlAccess { get; set; }

        public bool ShowZoomDot { get; set; }

        public TimeSpan DesktopZoomTime { get; set; }

        public double DesktopMagnification { get; set; }
        
        public TimeSpan ComputerControlDwellTime { get; set; }

        public TimeSpan ComputerControlMouseClickDwellTime { get; set; }

        public double AcceptProgress { get; set; }

        #endregion

        /// <summary>
        /// Populates the specified dictionary with links between switch IDs and actions.
        /// </summary>
        public override void PopulateSwitchActionLinks(SwitchActionDictionary links, bool isLongHold)
        {
            // Binds the accept switch to PointerAccept whatever isLongHold is, and overwrites any
            // earlier entry for the same switch. A null AcceptSwitch is skipped by
            // SetSwitchAction, so no link is added.
            links.SetSwitchAction(AcceptSwitch, SwitchAction.PointerAccept);
        }

        public override void SetDefaults(bool fromConstructor = false)
        {
            // The base call runs the attribute helper first, so the assignments below win for the
            // properties they set.
            base.SetDefaults(fromConstructor);

            SelectionMethod = SelectionMethods.First();
            MinimumTimeBetweenSelections = TimeSpan.Zero;
            Timeout = TimeSpan.FromSeconds(1.5);

            DesktopZoomTime = TimeSpan.FromSeconds(2.5);
            DesktopMagnification = 6;
            
            ComputerControlDwellTime = TimeSpan.FromSeconds(2);
            ComputerControlMouseClickDwellTime = TimeSpan.FromSeconds(0.8);
            
            AcceptProgress = 0.95;
        }
    }
}
