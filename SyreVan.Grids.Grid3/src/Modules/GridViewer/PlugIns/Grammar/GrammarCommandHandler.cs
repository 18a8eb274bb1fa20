/*
 * Registers the grammar plug-in's commands, each as a static handler that runs on the calling
 * thread and applies a verb or noun state to the current grid viewer. The verb commands build a
 * VerbState from their parameters and hand it to GrammarHelper.SetVerbCellState. The noun command
 * instead combines the requested state with the NounState stored on the viewer's current workspace
 * plug-in, using the locale's Nouner, then stores the result and refreshes the grammar cells. That
 * stored NounState is the only state the handlers read or write across calls.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Grammar;
using SyreVan.Text.TextProcessing.Grammar;
using VerbState = SyreVan.Text.TextProcessing.Grammar.VerbState;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;

/// <summary>
/// Binds the grammar commands to the grammar plug-in type, so each handler receives the plug-in,
/// the command context and the raw parameters.
/// </summary>
public class GrammarCommandHandler : PlugInCommandHandlerBase<GrammarPlugInDefinition, GrammarPlugIn>
{
    /// <summary>
    /// All handlers are registered here, so they exist as soon as the handler is built. The lambdas
    /// are static and cannot capture the instance, so they work only from context and parameters.
    /// </summary>
    public GrammarCommandHandler(GrammarPlugInDefinition plugInDefinition)
        : base(plugInDefinition)
    {
        // SetVerbCellState
        AddCommandImplementation(
            SetVerbCellStateCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // Unlike the other verb commands, this one takes a complete VerbState from the
                // parameters and passes it on unchanged.
                VerbState verbState = SetVerbCellStateCommandDefinition.GetVerbState(parameters);

                GrammarHelper.SetVerbCellState(gridViewer, verbState);
            });

        // ModifyNounCells
        AddCommandImplementation(
            ModifyNounCellsCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                Nouner nouner = gridViewer.GridSet.Locale.Nouner;
                // Only case, number and article come from the parameters; any other NounState
                // members keep their defaults.
                NounState nounState = new()
                {
                    Case = ModifyNounCellsCommandDefinition.GetCase(parameters),
                    Number = ModifyNounCellsCommandDefinition.GetNumber(parameters),
                    Article = ModifyNounCellsCommandDefinition.GetArticle(parameters)
                };

                // The next state is worked out from the stored state before that state is
                // overwritten, and the cells are refreshed only after the result is stored.
                NounState next = nouner.GetNextNounState(gridViewer.CurrentWorkspacePlugIn.NounState, nounState);
                gridViewer.CurrentWorkspacePlugIn.NounState = next;
                GrammarHelper.UpdateGrammarCells(gridViewer);
            });

        // SetVerbPerson
        AddCommandImplementation(
            SetVerbPersonCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // Marked as an Update part carrying only person, number and gender; time, aspect
                // and participle fields keep their defaults.
                VerbState current = new()
                {
                    VerbPart = VerbPart.Update,
                    Person = SetVerbPersonCommandDefinition.GetPerson(parameters),
                    Number = SetVerbPersonCommandDefinition.GetNumber(parameters),
                    Gender = SetVerbPersonCommandDefinition.GetGender(parameters),
                };

                GrammarHelper.SetVerbCellState(gridViewer, current);
            });

        // SetVerbTime
        AddCommandImplementation(
            SetVerbTimeCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // Same Update pattern, but only Time is set.
                VerbState current = new()
                {
                    VerbPart = VerbPart.Update,
                    Time = SetVerbTimeCommandDefinition.GetTime(parameters)
                };

                GrammarHelper.SetVerbCellState(gridViewer, current);
            });

        // SetAspect
        AddCommandImplementation(
            SetVerbAspectCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // Same Update pattern, but only Aspect is set.
                VerbState current = new()
                {
                    VerbPart = VerbPart.Update,
                    Aspect = SetVerbAspectCommandDefinition.GetAspect(parameters)
                };

                GrammarHelper.SetVerbCellState(gridViewer, current);
            });

        // SetParticiple
        AddCommandImplementation(
            SetVerbParticipleCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // Switches the verb to its participle form, with the participle type read from the
                // parameters.
                VerbState current = new()
                {
                    VerbPart = VerbPart.Participle, ParticipleType = SetVerbParticipleCommandDefinition.GetParticiple(parameters)
                };

                GrammarHelper.SetVerbCellState(gridViewer, current);
            });

        // SetRoot
        AddCommandImplementation(
            SetVerbRootCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // Only the part is set; no person, time or other value goes with the root.
                VerbState current = new() { VerbPart = VerbPart.Root };

                GrammarHelper.SetVerbCellState(gridViewer, current);
            });

        // SetInfinitive
        AddCommandImplementation(
            SetVerbInfinitiveCommandDefinition.Instance, InvokeOn.CallingThread, static (plugIn, context, parameters) =>
            {
                GridViewer gridViewer = context.GridViewer;
                // The infinitive is a Participle part with the fixed type "infinitive" rather than
                // its own VerbPart, and this command reads no parameters.
                VerbState current = new() { VerbPart = VerbPart.Participle, ParticipleType = "infinitive" };

                GrammarHelper.SetVerbCellState(gridViewer, current);
            });
    }
}
