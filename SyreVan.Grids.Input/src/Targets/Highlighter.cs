/*
 * Applies and removes cell highlights for one access device type. Every highlight state on an
 * IHighlightable is keyed by that device type's priority, so highlights from other devices are
 * neither skipped nor removed here. Highlight and HighlightMany choose a style per cell through
 * OverrideHighlightStyle and a colour per cell or group, then raise HighlightedTarget with the
 * audio description. UnhighlightMany and ClearHighlights undo the highlights at this priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Targets
{
    public class Highlighter
    {
        private readonly CellHighlightStyles _highlightStyle;
        private readonly Color[] _highlightColours;
        private readonly AccessDeviceType _deviceType;
        private readonly bool _isUnhighlightingEnabled;
        private readonly ITargetProvider _targetProvider;
        /// <summary>
        /// Derived once from the device type. Each IsHighlighted, Highlight, SetUnHighlight and
        /// RemoveHighlight call passes this value.
        /// </summary>
        private readonly int _deviceTypePriority;

        public event EventHandler<AudioDescription> HighlightedTarget;

        public Highlighter(CellHighlightStyles highlightStyle, Color colour, AccessDeviceType deviceType, bool isUnhighlightingEnabled, ITargetProvider targetProvider)
            : this(highlightStyle, new[] { colour }, deviceType, isUnhighlightingEnabled, targetProvider)
        {
        }

        public Highlighter(CellHighlightStyles highlightStyle, Color[] groupColours, AccessDeviceType deviceType, bool isUnhighlightingEnabled, ITargetProvider targetProvider)
        {
            _highlightStyle = highlightStyle;
            _highlightColours = groupColours;
            _deviceType = deviceType;
            _isUnhighlightingEnabled = isUnhighlightingEnabled;
            _targetProvider = targetProvider;
            _deviceTypePriority = AccessDeviceHighlightPriority.ToPriority(_deviceType);
        }

        private CellHighlightStyles OverrideHighlightStyle(bool isBlockScanning, IHighlightable highlightable)
        {
            // override is on target level not static
            var target = highlightable as ITarget;
            // A target that is not an ITarget is never treated as a fast-typing target.
            bool isFastTypingTarget = target != null && target.IsFastTypingTarget;

            // Override for Fast typing only if there is no Highlight color (See Task 10889: Inheritance is incorrect for Highlight color on Fast typing meta keys)
            if (_highlightStyle == CellHighlightStyles.BackgroundColour && isFastTypingTarget && _targetProvider != null && _targetProvider.IsFastTypingEnabled)
            {
                return CellHighlightStyles.BackgroundImage;
            }
            
            // Any style that includes the Zoom flag is replaced whole by BackgroundImage during
            // block scanning, so no other flags it carried remain.
            if (isBlockScanning && _highlightStyle.HasFlag(CellHighlightStyles.Zoom))
            {
                return CellHighlightStyles.BackgroundImage; // Zoom is only for Block Scanned cells
            }

            return _highlightStyle;
        }

        /// <summary>
        /// Targets that are not IHighlightable are ignored, and HighlightedTarget is not raised for
        /// them.
        /// </summary>
        public void Highlight(ITarget target, int groupIndex = 0, bool isBlockScanning = false, bool canUpdateZ = true)
        {
            if (target is IHighlightable highlightable)
            {
                HighlightMany(new [] { highlightable }, target?.AudioDescription, groupIndex, isBlockScanning, canUpdateZ);
            }
        }

        public void HighlightMany(IEnumerable<IHighlightable> highlightables, AudioDescription description, int groupIndex, bool isBlockScanning, bool canUpdateZ = true)
        {
            // Cells already highlighted at this device's priority are left as they are and are not
            // restyled.
            var highlightablesToUpdate = highlightables.Where(h => !h.IsHighlighted(_deviceTypePriority)).ToList();

            // True unless exactly one cell needs updating. For example, a block of three
            // unhighlighted cells passes true to each, and a lone cell passes false.
            var isParentHighlighted = highlightablesToUpdate.Count != 1;

            foreach (var highlightable in highlightablesToUpdate)
            {
                var highlightStyle = OverrideHighlightStyle(isBlockScanning, highlightable);
                // An IFixedHighlightable's own colour wins over the group colour. groupIndex must
                // index the colour array.
                var highlightColor = (highlightable as IFixedHighlightable)?.HighlightColor ?? _highlightColours[groupIndex];

                highlightable.Highlight(highlightStyle, _deviceTypePriority, highlightColor, canUpdateZ, isParentHighlighted);
            }

            // Raised even when every cell was already highlighted and nothing was updated.
            HighlightedTarget?.Invoke(this, description);
        }

        public void UnhighlightMany(IEnumerable<IHighlightable> highlightables)
        {
            // Does nothing when unhighlighting is disabled. ClearHighlights does not check this
            // flag.
            if (!_isUnhighlightingEnabled) return;
            foreach (var highlightable in highlightables)
            {
                highlightable.SetUnHighlight(_deviceTypePriority, true);
            }
        }

        public void ClearHighlights(IEnumerable<IHighlightable> highlightables)
        {
            foreach (var highlightable in highlightables)
            {
                // Removes only highlights made at this device's priority.
                if (highlightable.IsHighlighted(_deviceTypePriority))
                {
                    highlightable.RemoveHighlight(_deviceTypePriority);
                }
            }
        }
    }
}
