/*
 * Workspace cell view model that shows a calculator core. With a plug-in it shares the plug-in's
 * core and forwards typed text to it. With no plug-in it builds its own core and computes 1 + 2 on
 * it, so the cell shows a finished sum of 3. The automation name is the core's current text.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Calculator {
    public class CalculatorWorkspaceCellViewModel : WorkspaceCellContentViewModel, ITextInputHandler {
        private readonly CalculatorPlugIn _plugIn;
        private readonly CalculatorCore _core;

        public CalculatorCore Core => _core;

        public CalculatorWorkspaceCellViewModel(CalculatorPlugIn plugIn, WorkspaceFabricationParameters parameters)
            : base("Calculator", parameters.Activation, parameters.Content, parameters.Style) {
            _plugIn = plugIn;
            // The standalone core takes its number format from the parameters' culture, which
            // controls the decimal separator used by the states.
            if (_plugIn == null) {
                _core = new CalculatorCore();
                _core.NumberFormatInfo = parameters.CultureInfo.NumberFormat;
                _core.Digit(1);
                _core.Operation(CalculatorOperations.Add);
                _core.Digit(2);
                _core.Equals();
            } else {
                _core = _plugIn.Core;
            }
        }

        public void OnTextInput(string text) {
            // Without a plug-in, text input is dropped.
            if (_plugIn != null) {
                _plugIn.OnTextInput(text);
            }
        }

        public override string AutomationName => _core.CalculatorText;
    }
}
