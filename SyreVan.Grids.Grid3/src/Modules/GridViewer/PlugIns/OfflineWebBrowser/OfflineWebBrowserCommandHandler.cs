/*
 * Maps the four whiteboard commands (pen colour, pen thickness, undo and clear) onto the offline
 * web browser plug-in. The constructor registers each command definition with a lambda that the
 * base handler runs on the calling thread, given the plug-in, a context and the parameters; none
 * of these lambdas uses the context. Each handler builds a JavaScript string from its command
 * definition and runs it in the plug-in's page. The two pen handlers also store the chosen value
 * under a query parameter name.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard;
using SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser.Whiteboard.CommandDefinitions;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser
{
    public class OfflineWebBrowserCommandHandler : PlugInCommandHandlerBase<OfflineWebBrowserPlugInDefinition, OfflineWebBrowserPlugIn>
    {
        #region Constructors

        public OfflineWebBrowserCommandHandler(OfflineWebBrowserPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            AddCommandImplementation(WhiteboardPenColourCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => SetColour(plugIn, parameters));
            AddCommandImplementation(WhiteboardPenThicknessCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => SetPenThickness(plugIn, parameters));
            AddCommandImplementation(WhiteboardUndoCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => Undo(plugIn));
            AddCommandImplementation(WhiteboardClearCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) => Clear(plugIn));
        }

        #endregion Constructors

        #region Private Methods

        private void Undo(OfflineWebBrowserPlugIn plugIn)
        {
            plugIn.ExecuteJavascript(WhiteboardUndoCommandDefinition.GetJavaScriptCommand());
        }

        private void Clear(OfflineWebBrowserPlugIn plugIn)
        {
            plugIn.ExecuteJavascript(WhiteboardClearCommandDefinition.GetJavaScriptCommand());
        }

        private void SetPenThickness(OfflineWebBrowserPlugIn plugIn, Storage.Grid3.Common.ParameterDictionary parameters)
        {
            plugIn.ExecuteJavascript(WhiteboardPenThicknessCommandDefinition.GetJavaScriptCommand(parameters));
            // The thickness is cast to int before ToString, so any fractional part is dropped (2.7
            // is stored as "2"), while the JavaScript call above was built from the raw
            // parameters.
            plugIn.StoreQueryParameter("penWidth", ((int)WhiteboardPenThicknessCommandDefinition.GetPenThickness(parameters)).ToString());
        }

        private static void SetColour(OfflineWebBrowserPlugIn plugIn, Storage.Grid3.Common.ParameterDictionary parameters)
        {
            plugIn.ExecuteJavascript(WhiteboardPenColourCommandDefinition.GetJavaScriptCommand(parameters));
            // The colour is stored under "penColor" as its own ToString text, after the JavaScript
            // has already applied it.
            plugIn.StoreQueryParameter("penColor", WhiteboardPenColourCommandDefinition.GetPenColour(parameters).ToString());
        }

        #endregion Private Methods
    }
}
