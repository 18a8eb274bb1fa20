/*
 * Registers, in the constructor, the handlers for the word processor's commands, each run on the
 * UI thread. Previous, next, new document, delete and the three alignment commands each forward to
 * one method of the plugin. The bold, italic and underline commands first read the toggle action
 * from the command's parameters. ToggleCommandUtility then uses a getter and a setter on the
 * controller from GetController(context) to decide the new value and apply it. Indicator state is
 * left to the plugin: SetAlignment refreshes it directly, and the plugin's text-changed handling
 * covers the style toggles.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.ExceptionManagement;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Embedded;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.WordProcessor;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Translation;


namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WordProcessor
{
    public class WordProcessorCommandHandler : SymbolWorkspaceCommandHandler<WordProcessorPluginDefinition, WordProcessorPlugIn, SymbolWorkspaceCore>
    {
        public WordProcessorCommandHandler(WordProcessorPluginDefinition plugInDefinition) : base(plugInDefinition)
        {
            // Previous and Next only invoke the PreviousItem and NextItem actions the plugin was
            // given, so they do nothing until those are set.
            AddCommandImplementation(PreviousCommandDefinition.Instance,
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.Previous();
                });

            AddCommandImplementation(NextCommandDefinition.Instance,                
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.Next();
                });

            AddCommandImplementation(NewDocumentCommandDefinition.Instance,                
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.NewDocument();
                });

            // The plugin moves to the document now at the same position, clamped to the new last
            // one, or creates a fresh document if none remain.
            AddCommandImplementation(DeleteCommandDefinition.Instance,                
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.DeleteCurrentDocument();
                });

            // SetAlignment also relatches the three alignment indicators and marks the plugin
            // dirty, so the change is saved even if no text was typed.
            AddCommandImplementation(AlignLeftCommandDefinition.Instance,
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.SetAlignment(TextAlignment.Left);
                });

            AddCommandImplementation(AlignCentreCommandDefinition.Instance,
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.SetAlignment(TextAlignment.Centre);
                });

            AddCommandImplementation(AlignRightCommandDefinition.Instance,
                InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.SetAlignment(TextAlignment.Right);
                });

            // The toggle handlers take the whole context rather than plugin and parameters,
            // because they need both the command's parameters and the controller.
            AddCommandImplementation(BoldToggleCommandDefinition.Instance,
                InvokeOn.UIThread, context =>
                {
                    var actionType = ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters);
                    // The controller is fetched again in both the getter and the setter rather
                    // than captured once.
                    ToggleCommandUtility.UpdateToggle(() => GetController(context).IsBold, bold => GetController(context).IsBold = bold, actionType);
                });

            AddCommandImplementation(ItalicToggleCommandDefinition.Instance,
                InvokeOn.UIThread, context =>
                {
                    var actionType = ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters);
                    ToggleCommandUtility.UpdateToggle(() => GetController(context).IsItalic, italic => GetController(context).IsItalic = italic, actionType);
                });

            AddCommandImplementation(UnderlineToggleCommandDefinition.Instance,
                InvokeOn.UIThread, context =>
                {
                    var actionType = ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters);
                    ToggleCommandUtility.UpdateToggle(() => GetController(context).IsUnderline, underline => GetController(context).IsUnderline = underline, actionType);
                });
        }    
    }      
}
