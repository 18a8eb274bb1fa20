/*
 * Carries the calculator's SumState object from the plug-in's core into this state and back again,
 * through the copy and apply hooks.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
    public class CalculatorPlugInState : WorkspacePlugInState<CalculatorPlugIn> {
        private CalculatorSumState State { get; set; }

        protected override void OnCopyFrom(CalculatorPlugIn plugIn) {
            State = plugIn.Core.SumState;
        }

        protected override void OnApplyTo(CalculatorPlugIn plugIn) {
            plugIn.Core.SumState = State;
        }
    }
}
