/*
 * Maps each web-browser grid command to an action on the plug-in's WebBrowserContainer, such as
 * navigation, scrolling, zoom, element and spatial movement, reading mode, favourites, JavaScript
 * and speech. The constructor registers every command; the private Add and InvokeWithBrowser
 * overloads route the callbacks through the plug-in's InvokeAction, wrapped in shared JavaScript
 * error handling. Task-returning callbacks are waited on synchronously with the plug-in's
 * cancellation token. The text-editing overrides act on the page's focused text context and fall
 * back to page-level movement when there is no text context or the caret is at an edge.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Threading;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    internal class WebBrowserCommandHandler : SendKeysCommandHandler<WebBrowserPlugInDefinition, WebBrowserPlugIn>
    {
        public WebBrowserCommandHandler(WebBrowserPlugInDefinition plugInDefinition) : base(plugInDefinition)
        {
            // The URL comes from the command's parameters and is passed to NavigateUrl without any
            // checks here.
            Add(NavigateUrlCommandDefinition.Instance, InvokeOn.CallingThread, (command, vm) =>
            {
                vm.NavigateUrl(NavigateUrlCommandDefinition.GetUrl(command.Parameters));
            });

            // Single-argument lambdas bind to the Add overload taking Action<WebBrowserContainer>,
            // which drops the Command and routes through InvokeWithBrowser with error handling.
            Add(BackCommandDefinition.Instance, InvokeOn.CallingThread, vm => vm.Browser.GoBack());
            Add(ForwardCommandDefinition.Instance, InvokeOn.CallingThread, vm => vm.Browser.GoForward());
            Add(StopCommandDefinition.Instance, InvokeOn.CallingThread, vm => vm.Browser.Stop());
            Add(ReloadCommandDefinition.Instance, InvokeOn.CallingThread, vm => vm.Browser.ReloadWithBypass());

            // Registered through AddCommandImplementation rather than Add because the callback
            // also needs the context, to read the grid set's locale settings.
            AddCommandImplementation(PreviousElementCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                InvokeWithBrowser(context, vm => vm.MoveElementAsync(CursorDirection.Backward, context.GridViewer.GridSet.Locale.Settings));
            });

            AddCommandImplementation(NextElementCommandDefinition.Instance, InvokeOn.CallingThread, context =>
            {
                InvokeWithBrowser(context, vm => vm.MoveElementAsync(CursorDirection.Forwards, context.GridViewer.GridSet.Locale.Settings));
            });

            // Async lambdas bind to the Func<Command, WebBrowserContainer, Task> overload of Add,
            // so the returned task is waited on inside the plug-in's action instead of running as
            // fire-and-forget.
            Add(ActivateElementCommandDefinition.Instance, InvokeOn.CallingThread, async (c, vm) =>
            {
               await vm.ActivateElementAsync();
            });
            
            // The movement size comes from the command parameters. All four scroll directions
            // share this parsing and differ only in the ScreenDirection passed in.
            Add(ScrollUpCommandDefinition.Instance, InvokeOn.CallingThread, (c, vm) => vm.Browser.Scroll(ScreenDirection.Up, ScrollCommandDefinitionBase.GetMovementSize(c.Parameters)));
            Add(ScrollDownCommandDefinition.Instance, InvokeOn.CallingThread, (c, vm) => vm.Browser.Scroll(ScreenDirection.Down, ScrollCommandDefinitionBase.GetMovementSize(c.Parameters)));
            Add(ScrollLeftCommandDefinition.Instance, InvokeOn.CallingThread, (c, vm) => vm.Browser.Scroll(ScreenDirection.Left, ScrollCommandDefinitionBase.GetMovementSize(c.Parameters)));
            Add(ScrollRightCommandDefinition.Instance, InvokeOn.CallingThread, (c, vm) => vm.Browser.Scroll(ScreenDirection.Right, ScrollCommandDefinitionBase.GetMovementSize(c.Parameters)));

            AddCommandImplementation(SpatialNavigateUpCommandDefinition.Instance, InvokeOn.CallingThread, (context) =>
            {
                InvokeWithBrowser(context, (vm) => vm.SpatialNavigateAsync(ScreenDirection.Up, context.GridViewer.GridSet.Locale.Settings));
            });

            AddCommandImplementation(SpatialNavigateDownCommandDefinition.Instance, InvokeOn.CallingThread, (context) =>
            {
                InvokeWithBrowser(context, (vm) => vm.SpatialNavigateAsync(ScreenDirection.Down, context.GridViewer.GridSet.Locale.Settings));
            });

            AddCommandImplementation(SpatialNavigateLeftCommandDefinition.Instance, InvokeOn.CallingThread, (context) =>
            {
                InvokeWithBrowser(context, (vm) => vm.SpatialNavigateAsync(ScreenDirection.Left, context.GridViewer.GridSet.Locale.Settings));
            });

            AddCommandImplementation(SpatialNavigateRightCommandDefinition.Instance, InvokeOn.CallingThread, (context) =>
            {
                InvokeWithBrowser(context, (vm) => vm.SpatialNavigateAsync(ScreenDirection.Right, context.GridViewer.GridSet.Locale.Settings));
            });

            Add(PreviousHeadingCommandDefinition.Instance, InvokeOn.CallingThread, async (c, vm) =>
            {
                await vm.MoveParagraphAsync(CursorDirection.BackwardToHeading);
            });

            Add(NextHeadingCommandDefinition.Instance, InvokeOn.CallingThread, async (c, vm) =>
            {
                await vm.MoveParagraphAsync(CursorDirection.ForwardsToHeading);
            });

            AddCommandImplementation(ReadingModeToggleCommandDefinition.Instance, InvokeOn.CallingThread, (context) =>
            {
                InvokeWithBrowser(context, (vm) => vm.ToggleReadingModeAsync(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            });

            // This runs on the UI thread. The statement body makes the lambda bind to the Action
            // overload of InvokeWithBrowser, which neither blocks nor checks the thread. An
            // expression body returning a Task would bind to the Func overload instead, and that
            // overload throws on the UI thread.
            AddCommandImplementation(MobileVersionToggleCommandDefinition.Instance, InvokeOn.UIThread, (context) =>
            {
                InvokeWithBrowser(context, (vm) =>
                {
                    vm.ToggleMobileVersionAsync(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters));
                });
            });

            // Favourite commands call the plug-in directly and do not go through InvokeAction or
            // the JavaScript error wrapper.
            AddCommandImplementation(InsertInternetFavouriteToggleCommandDefinition.Instance, InvokeOn.UIThread, (context) =>
            {
                GetPlugIn(context).ToggleInsertInternetFavourite(
                    ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters),
                    InsertInternetFavouriteToggleCommandDefinition.GetLocation(context.Command.Parameters),
                    InsertInternetFavouriteToggleCommandDefinition.GetItemIndex(context.Command.Parameters));
            });
            AddCommandImplementation(DeleteInternetFavouriteToggleCommandDefinition.Instance, InvokeOn.CallingThread, (context) =>
            {
                GetPlugIn(context).ToggleDeleteInternetFavourite(
                    ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters));
            });

            AddCommandImplementation(InsertFavouriteAutoContentCommandDefinition.Instance, InvokeOn.UIThread, context =>
            {
                GetPlugIn(context).InsertInternetFavourite(context.GridViewer,
                    InsertFavouriteAutoContentCommandDefinition.GetItemIndex(context.Command.Parameters));
            });

            AddCommandImplementation(DeleteFavouriteAutoContentCommandDefinition.Instance, InvokeOn.UIThread, context =>
            {
                GetPlugIn(context).DeleteInternetFavourite(context.GridViewer,
                    DeleteFavouriteAutoContentCommandDefinition.GetItemIndex(context.Command.Parameters));
            });

            // If the plug-in has no WebBrowserContainer yet, the command does nothing. Otherwise
            // the script from the parameters is run and its result is read aloud in the grid set's
            // locale.
            AddCommandImplementation(SpeakJavascriptFunctionCommandDefinition.Instance, InvokeOn.CallingThread, async context =>
            {
                var webBrowserContainer = GetPlugIn(context).WebBrowserContainer;
                if (webBrowserContainer != null)
                {
                    var language = context.GridViewer.GridSet.Locale.Settings;
                    await webBrowserContainer.ReadJavaScriptResult(JavaScriptCommandDefinition.GetExecutingScript(context.Command.Parameters), language);
                }
            });

            Add(ActivateSpecificElementCommandDefinition.Instance, InvokeOn.CallingThread, (c, vm) => vm.ActivateElementAsync(ActivateSpecificElementCommandDefinition.GetElement(c.Parameters))
            );

            // The target zoom may depend on the current zoom, so it is awaited before SetZoom is
            // called. GetTargetZoom explains how it is worked out.
            Add(SetZoomCommandDefinition.Instance, InvokeOn.CallingThread, async (c, vm) =>
                vm.Browser.SetZoom(await GetTargetZoom(vm, c.Parameters))
            );

            Add(ExecuteJavaScriptCommandDefinition.Instance, InvokeOn.CallingThread,
                    (c, vm) => vm.ExecuteJavaScript(JavaScriptCommandDefinition.GetExecutingScript(c.Parameters))
            );

            // Zoom levels in the parameters are percentages, while SetZoom takes a factor. For
            // example, 150 becomes 1.5.
            Add(ZoomCommandDefinition.Instance, InvokeOn.CallingThread, (c, vm) =>
                    vm.Browser.SetZoom(ZoomCommandDefinition.GetZoomLevel(c.Parameters) / 100f)
            );

            // Raises the zoom factor by 0.1 with no upper limit here. For example, 1.0 becomes
            // 1.1.
            Add(ZoomInCommandDefinition.Instance, InvokeOn.CallingThread, async (c, vm) =>
                    vm.Browser.SetZoom(await vm.Browser.GetZoomAsync() + 0.1f)
            );

            Add(ZoomOutCommandDefinition.Instance, InvokeOn.CallingThread, async (c, vm) =>
            {
                // Lowers the zoom by 0.1 but never below 1. For example, 1.05 gives 0.95, which is
                // raised to 1, so zooming out stops at 100%.
                vm.Browser.SetZoom(Math.Max(await vm.Browser.GetZoomAsync() - 0.1f, 1));
            });
        }

        /// <summary>
        /// Increase and Decrease step the current factor by 0.1 without clamping. Any other option
        /// uses the specific value as a percentage, so 80 gives 0.8.
        /// </summary>
        private static async Task<float> GetTargetZoom(WebBrowserContainer vm, ParameterDictionary parameters)
        {
            switch (SetValueOptionCommandDefinition.GetOption(parameters))
            {
                case SetValueOptions.Increase:
                    return await vm.Browser.GetZoomAsync() + 0.1f;

                case SetValueOptions.Decrease:
                    return await vm.Browser.GetZoomAsync() - 0.1f;

                default:
                    return SetValueOptionCommandDefinition.GetSpecificValue(parameters) / 100f;
            }
        }

        /// <summary>
        /// Clears only the text content of the workspace, which is expected to be a
        /// WebBrowserWorkspaceContent.
        /// </summary>
        protected override void Clear(CommandExecutionContext context)
        {
            (GetPlugIn(context).WorkspaceContent as WebBrowserWorkspaceContent).ClearTextContent();
        }

        /// <summary>
        /// Adapts a browser-only callback to the (Command, WebBrowserContainer) form so it runs
        /// with error handling and does not block.
        /// </summary>
        private void InvokeWithBrowser(CommandExecutionContext context, Action<WebBrowserContainer> callback)
        {
            InvokeWithBrowser(context, (Command command, WebBrowserContainer browser) => callback(browser));
        }

        /// <summary>
        /// Blocks the invoking thread until the task completes or the plug-in's cancellation token
        /// fires, so it refuses to run on the UI thread. Cancellation surfaces as an
        /// OperationCanceledException, which the wrapper does not catch.
        /// </summary>
        private void InvokeWithBrowser(CommandExecutionContext context, Func<WebBrowserContainer, Task> callback)
        {
            if (ServiceContainer.GlobalInstance.GetService<IDispatcher>().CurrentlyOnUIThread)
            {
                throw new Exception($"{nameof(InvokeWithBrowser)} cannot be executed on the UI thread");
            }

            var plugin = GetPlugIn(context);

            Action<Command, WebBrowserContainer> action = (command, browser) =>
            {
                // Wait reports task failures as an AggregateException. WrapActionWithErrorHandling
                // unwraps that exception to find JavaScript errors.
                callback(browser).Wait(plugin.CancellationToken);
            };

            plugin.InvokeAction(context.Command, WrapActionWithErrorHandling(action));
        }

        private void InvokeWithBrowser(CommandExecutionContext context, Action<Command, WebBrowserContainer> callback)
        {
            GetPlugIn(context).InvokeAction(context.Command, WrapActionWithErrorHandling(callback));
        }

        /// <summary>
        /// JavaScript execution failures are logged as warnings and swallowed, whether thrown
        /// directly or inside an AggregateException from Wait. Every other exception is rethrown
        /// with its original stack.
        /// </summary>
        private static Action<Command, WebBrowserContainer> WrapActionWithErrorHandling(Action<Command, WebBrowserContainer> callback)
        {
            return (Command command, WebBrowserContainer browser) =>
            {
                try
                {
                    callback(command, browser);
                }
                catch (JavaScriptExecutionException jsError)
                {
                    Logger.Instance.Warn(@$"Error executing JavaScript: {jsError}");
                }
                catch (AggregateException ae)
                {
                    // Only the unwrapped inner exception decides whether the error is logged. The
                    // log message still contains the whole AggregateException.
                    var ex = ExceptionHelper.Unwrap(ae);
                    if (ex != null && ex is JavaScriptExecutionException)
                    {
                        Logger.Instance.Warn(@$"Error executing JavaScript: {ae}");
                    }
                    else
                    {
                        throw;
                    }
                }
            };
        }

        private void Add(CommandDefinition commandDefinition, InvokeOn invokeOn, Action<WebBrowserContainer> callback)
        {
            Add(commandDefinition, invokeOn, (command, webBrowser) => callback(webBrowser));
        }

        private void Add(CommandDefinition commandDefinition, InvokeOn invokeOn, Action<Command, WebBrowserContainer> callback)
        {
            AddCommandImplementation(commandDefinition, invokeOn, (context) =>
            {
                InvokeWithBrowser(context, callback);
            });
        }

        /// <summary>
        /// Mirrors the Func overload of InvokeWithBrowser, but without the UI-thread check.
        /// Commands registered with InvokeOn.CallingThread can therefore block whichever thread
        /// calls them.
        /// </summary>
        private void Add(CommandDefinition commandDefinition, InvokeOn invokeOn, Func<Command, WebBrowserContainer, Task> callback)
        {
            AddCommandImplementation(commandDefinition, invokeOn, context =>
            {
                var plugIn = GetPlugIn(context);

                plugIn.InvokeAction(context.Command, WrapActionWithErrorHandling((x, y) =>
                {
                    callback(x, y).Wait(plugIn.CancellationToken);
                }));
            });
        }

        protected override void CopyToClipboard(CommandExecutionContext context)
        {
            InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.CopyToClipboardAsync());
        }

        protected override void PasteFromClipboard(CommandExecutionContext context)
        {
            InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.PasteFromClipboard());
        }

        /// <summary>
        /// The locale is read once, before the callback is queued, and is then shared by every
        /// speech unit below.
        /// </summary>
        protected override void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret, bool canUseSecondScreen)
        {
            var language = context.GridViewer.GridSet.Locale.Settings;

            switch (unit)
            {
                case SpeakUnit.All:
                    InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.SpeakAllAsync(language));
                    break;

                case SpeakUnit.Paragraph:
                    InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.SpeakParagraphAsync(language, moveCaret));
                    break;

                case SpeakUnit.Sentence:
                    InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.SpeakSentenceAsync(language, moveCaret));
                    break;

                case SpeakUnit.Word:
                    InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.SpeakWordAsync(language));
                    break;

                // Reads the browser's text context synchronously through .Result. If there is no
                // text context, nothing is spoken.
                case SpeakUnit.Selected:
                    InvokeWithBrowser(context, webBrowserContainer =>
                    {
                        var textContext = webBrowserContainer.Browser.GetTextContextAsync().Result;
                        if (textContext != null)
                        {
                            var selectedText = textContext.SelectedText;
                            ServiceContainer.GlobalInstance.GetService<ISpeechService>().Speak(selectedText, language);
                        }
                    });
                    break;

                // Any speech unit not listed above throws, so new SpeakUnit values need a case
                // here.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Does nothing when the page has no focused text context.
        /// </summary>
        protected override void DeleteCharacters(CommandExecutionContext context, Direction direction, int count)
        {
            var textContext = GetTextContext(context);

            if (textContext == null)
            {
                return;
            }

            // Forward deletion of more than one character becomes moving right count times and
            // then deleting backwards by the same count. For example, with count 3 the caret moves
            // three characters right and three characters are deleted behind it, which removes the
            // same three characters. A count of 1 goes to the base unchanged.
            if (direction == Direction.Forwards && count > 1)
            {
                for(var i = 0; i < count; i++)
                {
                    // These moves go through this class's MoveInsertionPoint override. At the end
                    // of the text that override moves through the page instead.
                    MoveInsertionPoint(context, MoveInsertionPointUnit.Character, Direction.Forwards, select: false);
                }
                direction = Direction.Backwards;
            }

            base.DeleteCharacters(context, direction, count);
        }

        protected override void MoveInsertionPoint(CommandExecutionContext context, MoveInsertionPointUnit moveUnit, Direction direction, bool select)
        {
            var textContext = GetTextContext(context);

            // Falls back to page navigation when there is no text context, or when nothing is
            // selected and the caret is already at the edge in the direction of travel: Length for
            // forwards and 0 for backwards. For example, a caret at 10 in text of length 10 moving
            // forwards navigates the page by word, sentence or paragraph.
            if (textContext == null || (!textContext.SelectionAnchor.HasValue && textContext.InsertionPoint == (direction == Direction.Forwards ? textContext.Length : 0)))
            {
                // In this branch the select flag is ignored. Units other than the four handled
                // here do nothing, because the method returns without calling the base.
                switch (moveUnit)
                {
                    case MoveInsertionPointUnit.Word:
                        InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.MoveWordAsync(ConvertDirection(direction)));
                        break;

                    case MoveInsertionPointUnit.Sentence:
                        InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.MoveSentenceAsync(ConvertDirection(direction)));
                        break;

                    case MoveInsertionPointUnit.Paragraph:
                        InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.MoveParagraphAsync(ConvertDirection(direction)));
                        break;

                    case MoveInsertionPointUnit.StartOfDocument:
                        InvokeWithBrowser(context, webBrowserContainer => webBrowserContainer.MoveParagraphAsync(CursorDirection.Start));
                        break;
                }

                return;
            }

            // Inside the text, with a selection or with room to move, the base class edits the
            // text context as usual.
            base.MoveInsertionPoint(context, moveUnit, direction, select);
        }

        protected override void SelectNone(CommandExecutionContext context)
        {
            var textContext = GetTextContext(context);

            // Returns when there is no text context, no anchor, or an anchor equal to the caret,
            // since then there is no selection to collapse.
            if (textContext == null || (!textContext.SelectionAnchor.HasValue || textContext.SelectionAnchor.Value == textContext.InsertionPoint))
            {
                return;
            }

            var sendKeys = GetPlugIn(context).WorkspaceContent;

            // The arrow key is chosen by the caret's side of the anchor, so the selection
            // collapses onto the caret. A caret at 2 with the anchor at 7 sends {left}, which
            // leaves the caret at 2.
            if (textContext.InsertionPoint < textContext.SelectionAnchor.Value)
            {
                sendKeys.SendKeys("{left}");
            }
            else
            {
                sendKeys.SendKeys("{right}");
            }
        }

        /// <summary>
        /// Any value other than Backwards maps to Forwards.
        /// </summary>
        private CursorDirection ConvertDirection(Direction direction)
        {
            return direction == Direction.Backwards ? CursorDirection.Backward : CursorDirection.Forwards;
        }
    }
}
