/*
 * Registers the plug-in's command implementations: transmitting, queueing, sending, deleting and
 * clearing environment-control actions, and selecting accessories. Each transmit command is routed
 * by its repeat parameter either to immediate transmission or into the plug-in's Actions list,
 * which several commands share as a queue. Accessory actions are resolved through the plug-in's
 * selected accessory into a stored command, then run as a nested command via
 * ExecuteEmbeddedCommand. Raw transmitter commands are sent through
 * EnvironmentControlCommandSender. Queue items are added on the UI thread through the dispatcher,
 * while sending the queue works on a snapshot on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Services;
using SyreVan.Translation;


namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    /// <summary>
    /// Each registration in the constructor pairs a command definition with a thread choice and a
    /// delegate, so adding a command means adding one more call here.
    /// </summary>
    class EnvironmentControlCommandHandler : PlugInCommandHandlerBase<EnvironmentControlPlugInDefinition, EnvironmentControlPlugIn>
    {
        public EnvironmentControlCommandHandler(EnvironmentControlPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            // Deletes only the most recently queued action; on an empty queue LastOrDefault yields
            // the default value, which is then passed to Remove.
            AddCommandImplementation(DeleteActionCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    var actionList = plugIn.Actions;
                    var lastValue = actionList.LastOrDefault();
                    actionList.Remove(lastValue);
                });

            // Runs on the calling thread because it blocks for 250 ms between items, while other
            // commands change Actions on the UI thread.
            AddCommandImplementation(SendQueueCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, context =>
                {
                    // Set the command indicator to show that we are transmitting.

                    var commandIndicatorId = new CommandIndicatorStateKey(context.Command, null);
                    // The indicator key uses a null action, the same form TransmitNow uses for raw
                    // transmitter commands.
                    context.GridViewer.SetIndicatorStatus(commandIndicatorId, IndicatorStatus.Busy);

                    // Copy the queue so we can iterate over it without it modifying anything.

                    var queue = new Queue<QueueItemViewModel>(this.GetPlugIn(context).Actions);

                    Logger.Instance.Info("Begin processing EC command queue with " + queue.Count.ToString() + " items");

                    // Cancellation is checked before each item, so a cancelled send stops at the
                    // next item and still reaches the indicator reset below.
                    while (queue.Any())
                    {
                        if (context.CancellationToken.IsCancellationRequested)
                        {
                            break;
                        }

                        var item = queue.Dequeue();

                        item.IsTransmitting = true;

                        Command command;

                        // Accessory items store only the accessory type and action, so the
                        // selected accessory is looked up at send time, not when the item was
                        // queued.
                        if (item is AccessoryActionQueueItemViewModel)
                        {
                            // If this is an accessory action, we need to map the accessory name and action name
                            // into a full command.

                            command = this.CreateActionCommand(context, ((AccessoryActionQueueItemViewModel)item).Accessory, ((AccessoryActionQueueItemViewModel)item).Action);
                        }
                        else if (item is TransmitterCommandQueueItemViewModel)
                        {
                            // Otherwise it is a Transmitter Command and we merely take that command.

                            command = ((TransmitterCommandQueueItemViewModel)item).Command;
                        }
                        else
                        {
                            // This should not happen.

                            Logger.Instance.Warn("Unknown item in EC queue.");
                            // A null command is skipped by ExecuteEmbeddedCommand, so an unknown
                            // item is only logged and still gets the pause.
                            command = null;
                        }

                        // A failing item is logged and the loop goes on, so one bad item does not
                        // stop the rest of the queue.
                        try
                        {
                            this.ExecuteEmbeddedCommand(context, command);
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.ErrorFormat("Error transmitting EC queue item: {0}", ex);
                        }

                        // Don't delay if we've been cancelled.

                        if (!context.CancellationToken.IsCancellationRequested)
                        {
                            // Blocks this thread, so a queue of 4 items spends at least 1 second
                            // waiting; the wait itself is not cut short by cancellation.
                            System.Threading.Tasks.Task.Delay(250).Wait();
                        }

                        // Cleared only after the pause, so the item shows as transmitting for the
                        // whole gap before the next one.
                        item.IsTransmitting = false;
                    }

                    Logger.Instance.Info("End processing EC command queue");

                    // Set the indicator back to 'not busy'.

                    context.GridViewer.SetIndicatorStatus(commandIndicatorId, IndicatorStatus.None);
                });

            // Empties the whole queue, unlike DeleteAction, which removes one item.
            AddCommandImplementation(ClearCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
                {
                    plugIn.Actions.Clear();
                });

            // Transmitter definitions share one delegate that picks between sending now and
            // queueing.
            AddTransmitCommandImplementation(LearnableTransmitterCommandDefinition.Instance);
            AddTransmitCommandImplementation(BjTransmitterCommandDefinition.Instance);
            AddTransmitCommandImplementation(EasyWaveTransmitterCommandDefinition.Instance);
            AddTransmitCommandImplementation(EvoAssistTransmitterCommandDefinition.Instance);
            AddTransmitCommandImplementation(GewaMemoryTransmitterCommandDefinition.Instance);
            AddTransmitCommandImplementation(ZWaveCommandDefinition.Instance);
            
            // The accessory object comes straight from the command parameters; the selection is
            // made on the calling thread.
            AddCommandImplementation(SelectAccessoryAutoContentCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, (plugIn, context, parameters) =>
            {
                var accessory = SelectAccessoryAutoContentCommandDefinition.GetAccessory(parameters);

                plugIn.SelectAccessory(accessory);
            });

            AddCommandImplementation(SelectAccessoryByIdCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
            {
                // The parameter is matched against FriendlyName, not against any other identifier.
                var id = SelectAccessoryByIdCommandDefinition.GetAccessoryName(parameters);

                // SingleOrDefault throws if two accessories share the name; no match leaves the
                // current selection unchanged.
                var accessory = GridApp.AccessoriesArchive.AccessorySettings.SingleOrDefault(a => a.FriendlyName == id);

                if (accessory != null)
                {
                    plugIn.SelectAccessory(accessory);
                }
            });

            // Add the command implementations for each of the established accessory types.

            foreach (var d in new[]
                                  {
                                    (TransmitCommandDefinitionBase)TelevisionAccessoryCommandDefinition.Instance,
                                    SetTopBoxAccessoryCommandDefinition.Instance,
                                    DvdAccessoryCommandDefinition.Instance,
                                    AudioAccessoryCommandDefinition.Instance,
                                    TelephoneAccessoryCommandDefinition.Instance,
                                    IntercomAccessoryCommandDefinition.Instance,
                                    SocketAccessoryCommandDefinition.Instance,
                                    RelayAccessoryCommandDefinition.Instance,
                                    LightSwitchAccessoryCommandDefinition.Instance,
                                    BedAccessoryCommandDefinition.Instance,
                                    ChairAccessoryCommandDefinition.Instance,
                                    CurtainAccessoryCommandDefinition.Instance,
                                    BlindAccessoryCommandDefinition.Instance,
                                    DoorAccessoryCommandDefinition.Instance,
                                    WindowAccessoryCommandDefinition.Instance,
                                    AlarmAccessoryCommandDefinition.Instance
                                  }.OrderBy(x => x.DisplayName))
            {
                // The sort by DisplayName only sets the order of registration; every definition
                // gets the same transmit delegate.
                AddTransmitCommandImplementation(d);
            }

            // Checks the transmitter type and logs whether a contact name was supplied; nothing
            // else happens here.
            AddCommandImplementation(AddContactCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.UIThread, (plugIn, context, parameters) =>
            {
                TransmitterType transmitterType;

                if (plugIn.TryGetTransmitterType(out transmitterType))
                {
                    var contactName = AddContactCommandDefinition.GetContactName(parameters);

                    if (string.IsNullOrWhiteSpace(contactName))
                    {
                        Logger.Instance.Info("AddContact prompting for name");
                    }
                    else
                    {
                        Logger.Instance.DebugFormat("AddContact with name {0}", contactName);
                    }
                }
                else
                {
                    Logger.Instance.Warn("AddContact could not determine a transmitter type");
                }
            });
        }

        /// <summary>
        /// Every transmit definition is registered on the calling thread, so the route choice below
        /// runs wherever the command was invoked.
        /// </summary>
        private void AddTransmitCommandImplementation(TransmitCommandDefinitionBase commandDefinition)
        {
            this.AddCommandImplementation(commandDefinition, GridCommandHandlerBase.InvokeOn.CallingThread, context => TransmitCommandImplementation(context));
        }

        private void TransmitCommandImplementation(CommandExecutionContext context)
        {
            // AddToQueue sends the command to the queue; any other command type, including
            // Transmit, sends it now.
            var transmitType = RepeatCommandDefinition<TransmitterCommandType>.GetCommandType(context.Command.Parameters);

            if (transmitType == TransmitterCommandType.AddToQueue)
            {
                this.AddToQueue(context);
            }
            else
            {
                this.TransmitNow(context);
            }
        }

        private void TransmitNow(CommandExecutionContext context)
        {
            if (context.Command.CommandDefinition is AccessoryActionCommandDefinition)
            {
                // Accessory actions are not sent directly: the action is mapped through the
                // selected accessory of this type.
                var accessoryId = ((AccessoryActionCommandDefinition)context.Command.CommandDefinition).AccessoryType;
                var action = AccessoryActionCommandDefinition.GetAction(context.Command.Parameters);

                // Keyed by command and action, so the busy state shows on the specific action that
                // was pressed.
                var indicatorID = new CommandIndicatorStateKey(context.Command, action);
                context.GridViewer.SetIndicatorStatus(indicatorID, IndicatorStatus.Busy);

                // The finally block resets the indicator even if creating or executing the command
                // throws.
                try
                {
                    var actionCommand = this.CreateActionCommand(context, accessoryId, action);
                    this.ExecuteEmbeddedCommand(context, actionCommand);
                }
                finally
                {
                    context.GridViewer.SetIndicatorStatus(indicatorID, IndicatorStatus.None);
                }
            }
            else if (context.Command.CommandDefinition is TransmitterCommandDefinitionBase)
            {
                var indicatorID = new CommandIndicatorStateKey(context.Command, null);
                context.GridViewer.SetIndicatorStatus(indicatorID, IndicatorStatus.Busy);

                // Raw transmitter commands carry their transmitter type in the parameters and are
                // sent with the grid set's locale settings.
                var transmitterType = ((TransmitterCommandDefinitionBase)context.Command.CommandDefinition).GetTransmitterType(context.Command.Parameters);

                try
                {
                    EnvironmentControlCommandSender.TransmitCommand(transmitterType, context, context.GridViewer.GridSet.Locale.Settings);
                }
                finally
                {
                    context.GridViewer.SetIndicatorStatus(indicatorID, IndicatorStatus.None);
                }
            }
            else
            {
                // Only the two recognised definition kinds can be transmitted; anything else
                // reaching this handler throws.
                throw new ArgumentException("Cannot transmit unrecognised command");
            }
        }

        private void AddToQueue(CommandExecutionContext context)
        {
            QueueItemViewModel queueItem;

            // An image named in the parameters takes priority; each branch falls back to the
            // definition's default symbol when none resolves.
            var symbol = GridImageResolver.ResolveImage(TransmitCommandDefinitionBase.GetQueueImage(context.Command.Parameters), false);

            if (context.Command.CommandDefinition is AccessoryActionCommandDefinition)
            {
                // This is an action, so see which action it is and create an item describing the accessory and the action.

                var accessoryType = ((AccessoryActionCommandDefinition)context.Command.CommandDefinition).AccessoryType;
                var action = AccessoryActionCommandDefinition.GetAction(context.Command.Parameters);

                if (symbol == null)
                {
                    symbol = ((TransmitCommandDefinitionBase)context.Command.CommandDefinition).GetDefaultQueueSymbol(context.Command.Parameters);
                }

                // The action text is the translated action name, while raw commands use the
                // definition's DisplayName.
                string actionText = action.GetTranslation();

                queueItem = new AccessoryActionQueueItemViewModel(accessoryType, action, actionText, symbol);
            }
            else if (context.Command.CommandDefinition is TransmitterCommandDefinitionBase)
            {
                // This is a raw command, so create an item describing the accessory and the action.

                if (symbol == null)
                {
                    symbol = ((TransmitCommandDefinitionBase)context.Command.CommandDefinition).GetDefaultQueueSymbol(context.Command.Parameters);
                }

                var actionText = context.Command.CommandDefinition.DisplayName;

                // The clone is set to Transmit so that replaying the queued item sends it rather
                // than routing back into AddToQueue, and the command being handled keeps its own
                // parameters.
                var command = context.Command.Clone();
                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(command.Parameters, TransmitterCommandType.Transmit);

                queueItem = new TransmitterCommandQueueItemViewModel(command, actionText, symbol);
            }
            else
            {
                // Mirrors TransmitNow: only accessory actions and transmitter commands can be
                // queued.
                throw new ArgumentException("Cannot queue unrecognised command");
            }

            // Add the item to the view model, which may be updated from another thread.

            ServiceContainer.GlobalInstance.GetService<SyreVan.Threading.IDispatcher>().InvokeOnUIThread(() =>
            {
                // The item is built on the calling thread, but only the dispatcher touches the
                // Actions list.
                this.GetPlugIn(context).Actions.Add(queueItem);
            });
        }

        /// <summary>
        /// Create an action command for a specific accessory in this profile.
        /// </summary>
        private Command CreateActionCommand(CommandExecutionContext context, string accessory, AccessoryAction action)
        {
            // Resolves the accessory type to the plug-in's selected accessory; a null result means
            // none is selected or available.
            var selectedAccessory = this.GetPlugIn(context).GetSelectedAccessory(accessory);

            if (selectedAccessory == null)
            {
                // Finds the accessory command definition only to describe and illustrate the
                // missing accessory in the notification.
                var accessoryCommand = AccessoryActionCommandDefinition.All.SingleOrDefault(x => x.AccessoryType == accessory);

                string accessoryDescription;

                if (accessoryCommand == null)
                {
                    // With no matching definition, the raw type is shown in quotes; otherwise the
                    // display name is lower-cased through the locale, for example "You do not have
                    // any television accessories."
                    accessoryDescription = "'" + accessory + "'";
                }
                else
                {
                    accessoryDescription = context.GridViewer.GridSet.Locale.ChangeCase(accessoryCommand.DisplayName,
                                                                                        SyreVan.Grids.Grid3.Framework.Locales.Casing.LowerCase);
                }

                var accessorySymbol = accessoryCommand != null
                                          ? accessoryCommand.Symbol
                                          : new SyreVan.Symbols.LibrarySymbol("[GRID3X]ecu.wmf");

                Notification.Enqueue(string.Format(StringTranslator.T("You do not have any {0} accessories.", "Environment Control", null, null), accessoryDescription), accessorySymbol, CommandCategories.EnvironmentControl.DefaultColour, context.GridViewer.GridSet.Locale.Settings);

                Logger.Instance.InfoFormat("SendAction cancelled because there is no selected {0} accessory.", accessory);

                // Returning null makes ExecuteEmbeddedCommand do nothing, so the user sees only
                // the notification.
                return null;
            }

            var accessoryAction = selectedAccessory.GetAction(action);

            // The accessory exists but the action is either missing or has no command set up.
            if (accessoryAction == null || accessoryAction.Command == null)
            {
                Notification.Enqueue(string.Format(StringTranslator.T("{0} has not been set up for {1}.", "Environment Control", null, null), selectedAccessory.FriendlyName, action.GetTranslation()), selectedAccessory.Image.GetSymbol(), CommandCategories.EnvironmentControl.DefaultColour, context.GridViewer.GridSet.Locale.Settings);

                Logger.Instance.InfoFormat("SendAction cancelled because there is no {0} action for the selected {1} accessory '{2}'.", action, accessory, selectedAccessory.FriendlyName);
                return null;
            }

            // A transmit command passes its own repeat settings on to the stored command; any
            // other caller, such as sending the queue, forces Transmit so the action runs at once.
            if (context.Command.CommandDefinition is TransmitCommandDefinitionBase)
            {
                // The Transmit command sent determines the action and transmit instruction.

                RepeatCommandDefinition<TransmitterCommandType>.CopyRepeatParameters(context.Command.Parameters, accessoryAction.Command.Parameters);
            }
            else
            {
                // Set repeat to "now"

                RepeatCommandDefinition<TransmitterCommandType>.SetCommandType(accessoryAction.Command.Parameters, TransmitterCommandType.Transmit);
            }

            // Returns the command object held by the accessory action itself, with its repeat
            // parameters already set.
            return accessoryAction.Command;
        }

        /// <summary>
        /// Prepare the command context (plugIn, GridViewer) for executing a command based on a command prepared by the 
        /// Environment Control PlugIn (such as 'switch accessory').
        /// </summary>
        private void ExecuteEmbeddedCommand(CommandExecutionContext context, Command command)
        {
            // Null is how CreateActionCommand and the unknown queue-item case signal that nothing
            // should run.
            if (command != null)
            {
                // The new context keeps the existing context but carries the stored command, which
                // is then run through this handler's ExecuteCommand.
                var environmentControlCommandContext = context.WithNewCommand(command);

                this.ExecuteCommand(environmentControlCommandContext);
            }
        }
    }
}
