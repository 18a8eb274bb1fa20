/*
 * Edits an auto-repeat command: the list of commands to repeat, how many times, and the gap
 * between repeats, all stored in the command's own parameters. The constructor builds a read-only
 * bullet list of command summaries, an Edit Commands button, a repeat-count slider and a gap combo
 * box. EditCommands works on a copy of the stored commands in a popout editor; acceptance writes
 * the copy back as one undoable action, while cancel undoes every action recorded since the popout
 * opened. Summaries of nested commands are produced by building and disposing temporary view
 * models for each one.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AutoRepeatCommandDefinition = SyreVan.Grids.Storage.PlugIns.Miscellaneous.AutoRepeatCommandDefinition;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public class AutoRepeatCommandParametersViewModel : CommandParametersViewModel
    {
        private readonly GridEditorViewModelBase _gridEditor;
        private readonly GridEditingContext _editingContext;
        private readonly CommandBrowserState _commandBrowserState;

        /// <summary>
        /// Holds the working copy only while EditCommands is running; it is null at other times.
        /// </summary>
        private CommandCollection _commands;


        private CommandListOwner Owner => CommandListOwners.AutoRepeatCommand;
        /// <summary>
        /// Lists at most three quoted names and counts the rest, for example five commands A to E
        /// give "Auto repeat 'A', 'B', 'C' and 2 more commands", while an empty list falls back to
        /// the base summary.
        /// </summary>
        public override string Summary
        {
            get
            {
                if (Commands.Count == 0) return base.Summary;
                
                int commandCountToShow = Math.Min(Commands.Count, 3);

                string commandNames = string.Empty;
                for (int i = 0; i < commandCountToShow; i++)
                {
                    commandNames += "'" + Commands[i].CommandDefinition.DisplayName + "'";
                    if (i < commandCountToShow - 1) commandNames += ", ";
                }

                if (Commands.Count > commandCountToShow)
                {
                    int commandsRemaining = Commands.Count - commandCountToShow;
                    return string.Format(commandsRemaining == 1 ? StringTranslator.T("Auto repeat {0} and 1 more command", "Miscellaneous") : StringTranslator.T("Auto repeat {0} and {1} more commands", "Miscellaneous"), commandNames, commandsRemaining);
                }
                return string.Format(StringTranslator.T("Auto repeat {0}", "Grid Editor"), commandNames);
            }
        }
        /// <summary>
        /// The getter returns a fresh empty collection when nothing is stored, so adding to it does
        /// not persist; only the setter writes back, and it raises Summary and RepeatCommandNames
        /// too because both are derived from the list.
        /// </summary>
        private CommandCollection Commands
        {
            get => AutoRepeatCommandDefinition.GetCommands(Command.Model.Parameters) ?? new CommandCollection();
            set
            {
                AutoRepeatCommandDefinition.SetCommands(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => Summary);
                NotifyOfPropertyChange(() => RepeatCommandNames);
                NotifyOfPropertyChange(() => Commands);
            }
        }
        /// <summary>
        /// Builds one bullet per command joined by newlines, for example two commands give " • X\n
        /// • Y"; the Any check is needed because Aggregate throws on an empty sequence. The result
        /// is recomputed on every read, and the field only keeps the last value.
        /// </summary>
        public string RepeatCommandNames
        {
            get
            {
                _repeatCommandNames = Commands.Any()
                    ? Commands.Select(GetCommandSummary)
                              .Select(n => " • " + n)
                              .Aggregate((c1, c2) => c1 + "\n" + c2)
                    : " • " + StringTranslator.T("No commands", "Miscellaneous");
                return _repeatCommandNames;
            }
        }

        /// <summary>
        /// Each nested command's summary comes from its own parameters view model, created through
        /// CommandParametersFactory and disposed together with its temporary CommandViewModel as
        /// soon as the text is read.
        /// </summary>
        private string GetCommandSummary([NotNull] Command command)
        {
            using (var commandViewModel = new CommandViewModel(Command.EditingContext, command))
            using (var commandParametersViewModel = CommandParametersFactory.CreateViewModel(command.CommandDefinition, commandViewModel))
            {
                return commandParametersViewModel.Summary;
            }
        }

        public int RepeatCount
        {
            get => AutoRepeatCommandDefinition.GetRepeatCount(Command.Model.Parameters);
            set
            {
                AutoRepeatCommandDefinition.SetRepeatCount(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => RepeatCount);
            }
        }
        public TimeSpan RepeatGap
        {
            get => AutoRepeatCommandDefinition.GetRepeatGap(Command.Model.Parameters);
            set
            {
                AutoRepeatCommandDefinition.SetRepeatGap(Command.Model.Parameters, value);
                NotifyOfPropertyChange(() => RepeatGap);
            }
        }
        

        private string _repeatCommandNames;


        public AutoRepeatCommandParametersViewModel(CommandViewModel command) 
            : base(command)
        {
            AddItem(new TextBlockCommandParameterEditorViewModel(() => RepeatCommandNames), 0);
            AddItem(new ButtonCommandParameterEditorViewModel(
                EditCommands, 
                StringTranslator.T("Edit Commands", "Miscellaneous"),
                ButtonCommandParameterEditorViewModel.ButtonIcons.Edit), 1);
            // Limits the count to 1 to 30 with an extra infinite option; iPad labels drop the
            // trailing colon used elsewhere.
            AddItem(new NumberSliderCommandParameterEditorViewModel(() => RepeatCount,
                                                                    minimum: 1,
                                                                    maximum: 30,
                                                                    textSingular: PlatformUtility.PlatformType == PlatformType.iPad
                                                                        ? StringTranslator.T("Repeat 1 time", "Miscellaneous")
                                                                        : StringTranslator.T("Repeat 1 time:", "Miscellaneous"),
                                                                    textPlural: PlatformUtility.PlatformType == PlatformType.iPad
                                                                        ? StringTranslator.T("Repeat {0} times", "Miscellaneous")
                                                                        : StringTranslator.T("Repeat {0} times:", "Miscellaneous"),
                                                                    allowInfinite: true,
                                                                    infiniteText: PlatformUtility.PlatformType == PlatformType.iPad
                                                                        ? StringTranslator.T("Repeat infinite times", "Miscellaneous")
                                                                        : StringTranslator.T("Repeat infinite times:", "Miscellaneous")), 2);
            AddItem(new ComboBoxTimeSpanCommandParameterEditorViewModel(
                () => RepeatGap, CreateRepeatGapComboBoxItems()), StringTranslator.T("Repeat gap", "Miscellaneous"), 3);


            // These are assigned after the rows are built; that is fine because only EditCommands
            // reads them, and it runs on a button click after construction.
            _gridEditor = Command.EditingContext.GridEditor;
            _editingContext = Command.EditingContext.GridEditingContext;
            // Without a grid editor there is no shared browser state, so a private one is created
            // and registered for disposal with this view model.
            _commandBrowserState = _gridEditor is null
                                   ? AddDisposable(new CommandBrowserState())
                                   : _gridEditor.CommandBrowserState;
        }


        /// <summary>
        /// Opens the popout commands editor on a copy of the stored list and either commits or
        /// rolls back the edits made while it was open.
        /// </summary>
        private async void EditCommands()
        {
            // Records the newest action before editing so a cancel can undo exactly the actions
            // added while the popout was open.
            var editActionsBeforeEditingCommands = _editingContext.PeekLastAction();
            // Editing a copy keeps the stored parameters untouched until the user accepts.
            _commands    = new CommandCollection(Commands);

            var hasGridEditor = _gridEditor != null;
            var parent = hasGridEditor ? _gridEditor.Parent : Command.Parent;
            bool accepted;
            if (hasGridEditor)
            {
                // With a grid editor, the editing context is built from it; otherwise it is built
                // from the command's text processor and locale.
                var commandEditingContextCreator = new Func<BrowserWindowViewModelBase, CommandEditingContext>(w => new CommandEditingContext(_gridEditor, _commands, Owner, w));

                accepted = await PopoutCommandsEditorTabViewModel.ShowBrowserWindowViewModel(commandEditingContextCreator, _commandBrowserState, parent);
            }
            else
            {
                var commandEditingContextCreator = new Func<BrowserWindowViewModelBase, CommandEditingContext>(w => new CommandEditingContext(Command.EditingContext.TextProcessor,
                                                                                             Command.EditingContext.Locale,
                                                                                             _commands, Owner, w));

                accepted = await PopoutCommandsEditorTabViewModel.ShowBrowserWindowViewModel(commandEditingContextCreator, _commandBrowserState, parent);
            }

            if (accepted)
            {
                // Storing another copy of the working list means the stored value does not share
                // an instance with _commands, which is cleared below; the whole edit becomes a
                // single undoable step.
                var setCommands = new ChangeSettingAction<CommandCollection>(
                    () => Commands, 
                    value => Commands = value,
                    new CommandCollection(_commands),
                    Enumerable.Empty<string>());
                _editingContext.DoAction(setCommands);
            }
            else
            {
                // Undoes actions one at a time until the last action is again the one recorded
                // before editing.
                while (_editingContext.PeekLastAction() != editActionsBeforeEditingCommands)
                {
                    _editingContext.UndoLastAction();
                }
            }

            // Both outcomes refresh the summaries, since nested edits may have been undone or
            // committed.
            _commands = null;
            NotifyOfPropertyChange(() => Summary);
            NotifyOfPropertyChange(() => RepeatCommandNames);
        }




        /// <summary>
        /// Labels each gap with its length in seconds, for example 0.25 seconds gives "0.25-second
        /// gap" and 1 second gives "1-second gap".
        /// </summary>
        internal static ObservableCollection<NameValueViewModel<TimeSpan>> CreateRepeatGapComboBoxItems()
        {
            return GetRepeatGapTimes()
                .Select(x => new NameValueViewModel<TimeSpan>(x, string.Format(StringTranslator.T("{0}-second gap", "Miscellaneous"), x.TotalSeconds)))
                .ToObservableCollection();
        }

        /// <summary>
        /// Uses the same times as the gap list but labels them as hold durations.
        /// </summary>
        internal static ObservableCollection<NameValueViewModel<TimeSpan>> CreateHoldTimeComboBoxItems()
        {
            return GetRepeatGapTimes()
                .Select(x => new NameValueViewModel<TimeSpan>(x, string.Format(StringTranslator.T("{0}-second hold", "Miscellaneous"), x.TotalSeconds)))
                .ToObservableCollection();
        }

        /// <summary>
        /// Yields 18 fixed durations in ascending order from 0.01 to 30 seconds; the sequence is
        /// rebuilt on each enumeration.
        /// </summary>
        private static IEnumerable<TimeSpan> GetRepeatGapTimes() {
            yield return TimeSpan.FromSeconds(0.01);
            yield return TimeSpan.FromSeconds(0.25);
            yield return TimeSpan.FromSeconds(0.5);
            yield return TimeSpan.FromSeconds(0.75);
            yield return TimeSpan.FromSeconds(1);
            yield return TimeSpan.FromSeconds(1.5);
            yield return TimeSpan.FromSeconds(2);
            yield return TimeSpan.FromSeconds(3);
            yield return TimeSpan.FromSeconds(4);
            yield return TimeSpan.FromSeconds(5);
            yield return TimeSpan.FromSeconds(6);
            yield return TimeSpan.FromSeconds(8);
            yield return TimeSpan.FromSeconds(10);
            yield return TimeSpan.FromSeconds(12);
            yield return TimeSpan.FromSeconds(15);
            yield return TimeSpan.FromSeconds(20);
            yield return TimeSpan.FromSeconds(25);
            yield return TimeSpan.FromSeconds(30);
        }
    }
}
