/*
 * A leaf scan group that stands for the Cancel option and has no targets. It drives the visibility
 * and progress of a CancelScanViewModel and announces the translated word "Cancel" when selected.
 * Parent, ChildGroups and CreateChildGroup throw NotImplementedException, so it can only be used
 * as a leaf.
 */
using System;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Translation;
using System.Linq;

namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping
{
    public class CancelScanGroup : IScanGroup
    {
        private readonly CancelScanViewModel _ui;
        private readonly Highlighter _highlighter;

        public IScanGroup Parent { get => throw new NotImplementedException(); }

        public IScanGroupCollection ChildGroups { get => throw new NotImplementedException(); }

        public bool IsLeafNode { get => true; }

        /// <summary>
        /// Each read returns a new, empty collection.
        /// </summary>
        public TargetCollection UngroupedTargets => new TargetCollection();

        public AudioDescription Description => new AudioDescription(null, StringTranslator.T("Cancel", "General"));

        public CancelScanGroup(CancelScanViewModel ui, Highlighter highlighter)
        {
            _ui = ui;
            _highlighter = highlighter;
        }

        public IScanGroup CreateChildGroup(TargetCollection ungroupedTargets, AudioDescription description, ProgressDirection progressDirection, bool isRowColumnScanning, bool isBlockScanning)
        {
            throw new NotImplementedException();
        }

        public void Activate(Action activatedCallback)
        {
            // The cancel UI is hidden before the callback runs, so the callback always sees it
            // hidden.
            _ui.IsVisible = false;
            activatedCallback();
        }


        public void ShowProgress(ProgressDisplayer progressDisplayer, double progress, ScanDirection scanDirection)
        {
            // Only the numeric progress reaches the view model; the displayer and direction are
            // ignored.
            _ui.Progress = progress;
        }

        public void RemoveProgress()
        {
        }

        public void OnSelected()
        {
            _ui.IsVisible = true;
            // Passes an empty target set together with the Cancel description, so selecting this
            // group highlights no cells.
            _highlighter.HighlightMany(Enumerable.Empty<IHighlightable>(), Description, 0, false);
        }

        public void OnDeselected()
        {
            _ui.IsVisible = false;
        }
    }
}
