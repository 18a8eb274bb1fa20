/*
 * Connects every command definition of the computer control plug-in to a delegate that calls the
 * matching method on the plug-in instance. All connections are made in the constructor through
 * AddCommandImplementation. Each connection is keyed by the definition's singleton Instance and a
 * thread choice. The explorer handler's commands are merged in first, and this class's own mouse,
 * rotation, speed, window and grid-window commands follow. Most delegates read typed values from
 * the ParameterDictionary through static readers on the definition classes and forward them
 * unchanged. Window commands pass a callback to ActOnCurrentWindow, which applies
 * WindowResizeHelper or a window method to whichever window the plug-in treats as current. Speak
 * is overridden with an empty body, so speech through this handler produces nothing.
 */
using System;

using SyreVan.Annotations;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;

using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.ComputerControl.CommandDefinitions.Mouse;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
	using Grid3 = SyreVan.Grids.Grid3.Modules.GridViewer;
	/// <summary>
	/// Handles execution of commands for the Computer Control Plugin.
	/// </summary>
	[UsedImplicitly]
	internal class ComputerControlCommandHandler : SendKeysCommandHandler<ComputerControlPlugInDefinition, Grid3.PlugIns.ComputerControl.ComputerControlPlugIn>
	{
		/// <summary>
		/// The whole command table is built here and nowhere else in this class, so a new command
		/// only takes effect once it gets its own AddCommandImplementation call in this
		/// constructor. Nearly every entry uses InvokeOn.CallingThread. The exceptions are the
		/// entries that move a window to the next screen and those that resize, align or move the
		/// grid window, which use InvokeOn.UIThread.
		/// </summary>
		public ComputerControlCommandHandler(
			ComputerControlPlugInDefinition plugInDefinition,
			ComputerControlExplorerCommandHandler explorerCommands)
			: base(plugInDefinition)
		{
			// Adds the command implementations held by the explorer handler before any of this
			// handler's own entries, so explorer commands are served through this same handler.
			AddRange(explorerCommands);

			// Takes no parameters and clears whatever mouse action an earlier on-dwell command
			// prepared. It is the counterpart of the four PrepareMouseClick entries that follow.
			AddCommandImplementation(CancelMouseDwellCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn, CommandExecutionContext context, ParameterDictionary parameters) {
				plugIn.CancelPreparedMouseCommand();
			});

			// Unlike the other on-dwell entries, the button here is fixed to Left rather than read
			// from the parameters. The toggle action type is still read and passed through, so a
			// move can be toggled in the same way as a click.
			AddCommandImplementation(MouseMoveOnDwellCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												  CommandExecutionContext context,
																												  ParameterDictionary parameters) {
				plugIn.PrepareMouseClick(MouseClickTypes.Move, MouseButton.Left, context, ToggleCommandDefinition.GetToggleActionType(parameters));
			});

			// The on-dwell entries only prepare an action through PrepareMouseClick and perform no
			// click at once. The entries differ only in click type (Single here, Double and Drag
			// below). The button and the toggle action come from the parameters through the
			// dwell-click base reader.
			AddCommandImplementation(MouseClickOnDwellCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																													  CommandExecutionContext context,
																													  ParameterDictionary parameters) {
				plugIn.PrepareMouseClick(
					MouseClickTypes.Single,
					MouseDwellClickCommandDefinitionBase.GetButton(parameters),
					context,
					ToggleCommandDefinition.GetToggleActionType(parameters));
			});

			AddCommandImplementation(MouseDoubleClickOnDwellCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																															  CommandExecutionContext context,
																															  ParameterDictionary parameters) {
				plugIn.PrepareMouseClick(
					MouseClickTypes.Double,
					MouseDwellClickCommandDefinitionBase.GetButton(parameters),
					context,
					ToggleCommandDefinition.GetToggleActionType(parameters));
			});

			AddCommandImplementation(MouseDragPointerOnDwellCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																													  CommandExecutionContext context,
																													  ParameterDictionary parameters) {
				plugIn.PrepareMouseClick(
					MouseClickTypes.Drag,
					MouseDwellClickCommandDefinitionBase.GetButton(parameters),
					context,
					ToggleCommandDefinition.GetToggleActionType(parameters));
			});


			// The immediate click entries call MouseClick straight away, with no toggle action.
			// They read the button through MouseClickCommandDefinitionBase rather than the
			// dwell-click base used by the on-dwell entries above.
			AddCommandImplementation(MouseClickCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												CommandExecutionContext context,
																												ParameterDictionary parameters) {
				plugIn.MouseClick(MouseClickTypes.Single, MouseClickCommandDefinitionBase.GetButton(parameters), context);
			});

			// Same as the single click, but with MouseClickTypes.Double. The button comes from the
			// same reader.
			AddCommandImplementation(MouseDoubleClickCommandDefinition.Instance, InvokeOn.CallingThread, delegate(Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
                                                                                                                 CommandExecutionContext context,
                                                                                                                 ParameterDictionary parameters)
				{
					plugIn.MouseClick(MouseClickTypes.Double, MouseClickCommandDefinitionBase.GetButton(parameters), context);
				});

			// Same as the single click, but with MouseClickTypes.Drag. The button comes from the
			// same reader.
			AddCommandImplementation(MouseDragClickCommandDefinition.Instance, InvokeOn.CallingThread, delegate(Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
                                                                                                                 CommandExecutionContext context,
                                                                                                                 ParameterDictionary parameters)
				{
					plugIn.MouseClick(MouseClickTypes.Drag, MouseClickCommandDefinitionBase.GetButton(parameters), context);
				});


			// Wheel up and wheel down differ only in the sign of the amount: 1 for up and -1 for
			// down. Neither reads anything from the parameters.
			AddCommandImplementation(MouseWheelUpCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											   CommandExecutionContext context,
																											   ParameterDictionary parameters) {
				plugIn.MoveMouseWheel(1, context);
			});

			AddCommandImplementation(MouseWheelDownCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												 CommandExecutionContext context,
																												 ParameterDictionary parameters) {
				plugIn.MoveMouseWheel(-1, context);
			});

			// X and Y are read with the shared screen-coordinate readers and given to
			// MoveMousePointerBy as an offset from the current position. The next two entries read
			// the same values but give them to different plug-in methods.
			AddCommandImplementation(MoveMouseByCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											  CommandExecutionContext context,
																											  ParameterDictionary parameters) {
				plugIn.MoveMousePointerBy(ScreenCoordinateCommandDefinitionBase.GetX(parameters), ScreenCoordinateCommandDefinitionBase.GetY(parameters));
			});

			// The same X and Y readers feed MoveMousePointerTo, which takes them as the target
			// position rather than an offset.
			AddCommandImplementation(MoveMouseToCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											   CommandExecutionContext context,
																											   ParameterDictionary parameters) {
				plugIn.MoveMousePointerTo(ScreenCoordinateCommandDefinitionBase.GetX(parameters), ScreenCoordinateCommandDefinitionBase.GetY(parameters));
			});

			// The same X and Y readers feed a move that the plug-in measures from the focused
			// element rather than from the current pointer or the screen.
			AddCommandImplementation(
				MoveMouseRelativeToFocusedCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																										CommandExecutionContext context,
																										ParameterDictionary parameters) {
					plugIn.MoveMousePointerRelativeToFocused(ScreenCoordinateCommandDefinitionBase.GetX(parameters), ScreenCoordinateCommandDefinitionBase.GetY(parameters));
				});

			AddCommandImplementation(MoveMouseToNextScreenCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																															 CommandExecutionContext context,
																															 ParameterDictionary parameters) {
				plugIn.MoveMousePointerToNextScreen();
			});

			// The horizontal and vertical alignment are read through AlignmentCommandDefinition's
			// readers. The grid-window alignment entry near the end reuses these readers.
			AddCommandImplementation(AlignMouseCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																										 CommandExecutionContext context,
																										 ParameterDictionary parameters) {
				plugIn.AlignMouse(AlignmentCommandDefinition.GetHorizontalAlignment(parameters), AlignmentCommandDefinition.GetVerticalAlignment(parameters));
			});

			// Both the option and the specific value are read from the parameters and forwarded.
			// SetMouseSpeed, MouseSpeedFaster and MouseSpeedSlower below call the same
			// SetMouseGlideSpeed method with fixed options instead.
			AddCommandImplementation(MouseSpeedCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
                                                                                                             CommandExecutionContext context,
                                                                                                             ParameterDictionary parameters)
				{
					plugIn.SetMouseGlideSpeed(SetValueOptionCommandDefinition.GetOption(parameters), context, SetValueOptionCommandDefinition.GetSpecificValue(parameters));
				});

			// The context's cancellation token is passed so that cancelling the context can stop a
			// glide in progress. The pointer colour comes from the active access method.
			AddCommandImplementation(GlideMouseCommandDefinition.Instance, InvokeOn.CallingThread, delegate(Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
                                                                                                            CommandExecutionContext context,
                                                                                                            ParameterDictionary parameters)
				{
					plugIn.GlideMouse(context.CancellationToken, context.AccessMethod.ComputerControlPointerColour);
				});

			// The angle from the parameters is in degrees, but MouseGlideAngle is set in radians.
			// For example, 90 becomes 90 * 2 * π / 360 = π/2, about 1.5708.
			AddCommandImplementation(SetMouseAngleCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
                                                                                                                CommandExecutionContext context,
                                                                                                                ParameterDictionary parameters)
				{
					plugIn.MouseGlideAngle = ConvertDegreesToRadians(SetMouseAngleCommandDefinition.GetAngle(parameters));
				});

			// This mirrors the mouse speed entry: the option and the specific value from the
			// parameters go to SetRotationSpeed.
			AddCommandImplementation(RotationSpeedCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																													CommandExecutionContext context,
																													ParameterDictionary parameters) {
				plugIn.SetRotationSpeed(SetValueOptionCommandDefinition.GetOption(parameters), context, SetValueOptionCommandDefinition.GetSpecificValue(parameters));
			});

			// The animation timing is built from the plug-in's current SecondsPerRotation, so a
			// rotation speed change made earlier affects how fast this rotation turns.
			AddCommandImplementation(StartRotationWithDirectionCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																															   CommandExecutionContext context,
																															   ParameterDictionary parameters) {
				plugIn.StartRotationWithDirection(context.CancellationToken,
												  context.AccessMethod.ComputerControlPointerColour,
												  RotationAnimationInfo.FromSecondsPerRotation(StartRotationWithDirectionCommandDefinition.GetDirection(parameters), plugIn.SecondsPerRotation));
			});

			// This reads the direction with the same StartRotationWithDirectionCommandDefinition
			// reader as the entry above. The difference is that the animation is derived from the
			// current MouseGlideSpeed instead of SecondsPerRotation.
			AddCommandImplementation(ChangeMouseAngleCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												   CommandExecutionContext context,
																												   ParameterDictionary parameters) {
				plugIn.StartRotationWithDirection(context.CancellationToken,
												  context.AccessMethod.ComputerControlPointerColour,
												  RotationAnimationInfo.FromGlideSpeed(StartRotationWithDirectionCommandDefinition.GetDirection(parameters), plugIn.MouseGlideSpeed));
			});

			// This forces the SpecificValue option and takes the speed from this definition's own
			// reader, not from the SetValueOption reader.
			AddCommandImplementation(SetMouseSpeedCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											   CommandExecutionContext context,
																											   ParameterDictionary parameters) {
				plugIn.SetMouseGlideSpeed(SetValueOptions.SpecificValue, context, SetMouseSpeedCommandDefinition.GetSpeed(parameters));
			});

			// Faster and Slower pass SetValueOptions.True and SetValueOptions.False. Both give 0
			// as the specific value, because no value is read from the parameters for these two
			// commands.
			AddCommandImplementation(MouseSpeedFasterCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												   CommandExecutionContext context,
																												   ParameterDictionary parameters) {
				plugIn.SetMouseGlideSpeed(SetValueOptions.True, context, 0);
			});

			AddCommandImplementation(MouseSpeedSlowerCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												   CommandExecutionContext context,
																												   ParameterDictionary parameters) {
				plugIn.SetMouseGlideSpeed(SetValueOptions.False, context, 0);
			});

			// The window is looked up by the title read from the parameters. The next entry calls
			// a FindWindow overload with a window handle instead.
			AddCommandImplementation(FindWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											 CommandExecutionContext context,
																											 ParameterDictionary parameters) {
				plugIn.FindWindow(FindWindowCommandDefinition.GetWindowTitle(parameters));
			});

			// The handle comes from the parameters, so the target window is fixed by whatever
			// stored that handle.
			AddCommandImplementation(WindowAutoContentCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												   CommandExecutionContext context,
																												   ParameterDictionary parameters) {
				plugIn.FindWindow(WindowAutoContentCommandDefinition.GetWindowHandle(parameters));
			});

			// The minimise flag, the interval and the context's cancellation token are all
			// forwarded, so flipping can be stopped by cancelling the context.
			AddCommandImplementation(FlipThroughWindowsCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																													CommandExecutionContext context,
																													ParameterDictionary parameters) {
				plugIn.FlipThroughWindows(FlipThroughWindowsCommandDefinition.GetMinimiseOtherWindows(parameters), FlipThroughWindowsCommandDefinition.GetInterval(parameters), context.CancellationToken);
			});

			// Next window and previous window share SetFocusToNextWindow. Its first argument is
			// false here and true for previous window.
			AddCommandImplementation(NextWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											CommandExecutionContext context,
																											ParameterDictionary parameters) {
				plugIn.SetFocusToNextWindow(false, NextWindowCommandDefinition.GetMinimiseOtherWindows(parameters));
			});

			// Passes true to reverse the direction. The minimise flag is read through
			// NextWindowCommandDefinition's reader, the same reader used by next window.
			AddCommandImplementation(PreviousWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												 CommandExecutionContext context,
																												 ParameterDictionary parameters) {
				plugIn.SetFocusToNextWindow(true, NextWindowCommandDefinition.GetMinimiseOtherWindows(parameters));
			});

			// Window commands do not look up a window themselves. They hand a callback to
			// ActOnCurrentWindow, which decides which window it receives.
			AddCommandImplementation(MaximiseWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												CommandExecutionContext context,
																												ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  window.Maximise();
										  });
			});

			// After the current window is minimised, focus is moved to the first open window so
			// that keyboard focus does not stay with the minimised window.
			AddCommandImplementation(MinimiseWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												CommandExecutionContext context,
																												ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  window.Minimise();
										  });

				plugIn.SetFocusToFirstOpenWindow();
			});

			AddCommandImplementation(RestoreWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											  CommandExecutionContext context,
																											  ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  window.Restore();
										  });
			});

			// The grid window is excluded from Close: when the current window is the grid window,
			// a warning is logged and the callback returns without closing anything.
			AddCommandImplementation(CloseWindowCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											  CommandExecutionContext context,
																											  ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  if (window.IsGridWindow)
											  {
												  Logger.Instance.Warn("Skipping Close Window command activated against grid window.");
												  return;
											  }

											  window.Close();
										  });
			});

			// Acts on the desktop as a whole rather than going through ActOnCurrentWindow.
			AddCommandImplementation(ShowDesktopCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																												CommandExecutionContext context,
																												ParameterDictionary parameters) {
				plugIn.ShowDesktop();
			});

			// Only the width comes from the parameters, and 0 is passed as the height argument.
			// The height entry below does the reverse.
			AddCommandImplementation(ChangeWindowWidthDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											CommandExecutionContext context,
																											ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  WindowResizeHelper.ResizeWindow(window, ChangeWindowWidthDefinition.GetWidth(parameters), 0);
										  });
			});

			// 0 is passed as the width argument, and the height comes from the parameters.
			AddCommandImplementation(ChangeWindowHeightDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											  CommandExecutionContext context,
																											  ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  WindowResizeHelper.ResizeWindow(window, 0, ChangeWindowHeightDefinition.GetHeight(parameters));
										  });
			});

			// Unlike the two entries above, both width and height are read and given to
			// SetWindowSize.
			AddCommandImplementation(WindowSizeToCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											  CommandExecutionContext context,
																											  ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  WindowResizeHelper.SetWindowSize(window, WindowSizeToCommandDefinition.GetWidth(parameters), WindowSizeToCommandDefinition.GetHeight(parameters));
										  });
			});


			// Moving by uses WindowResizeHelper.MoveWindow, and moving to uses SetWindowPosition.
			// Both read X and Y with the shared screen-coordinate readers.
			AddCommandImplementation(MoveWindowByCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											  CommandExecutionContext context,
																											  ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  WindowResizeHelper.MoveWindow(window, ScreenCoordinateCommandDefinitionBase.GetX(parameters), ScreenCoordinateCommandDefinitionBase.GetY(parameters));
										  });
			});

			AddCommandImplementation(MoveWindowToCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											   CommandExecutionContext context,
																											   ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  WindowResizeHelper.SetWindowPosition(window, ScreenCoordinateCommandDefinitionBase.GetX(parameters), ScreenCoordinateCommandDefinitionBase.GetY(parameters));
										  });
			});

			// This is the only ActOnCurrentWindow entry registered with InvokeOn.UIThread. All the
			// other window entries run on the calling thread.
			AddCommandImplementation(MoveWindowToNextScreenCommandDefinition.Instance, InvokeOn.UIThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																													 CommandExecutionContext context,
																													 ParameterDictionary parameters) {
				plugIn.ActOnCurrentWindow(window =>
										  {
											  WindowResizeHelper.MoveWindowToNextScreen(window);
										  });
			});

			// This entry is registered on the calling thread but queues its work on the UI thread
			// at background priority. The handler therefore returns before docking happens, and
			// the current window is looked up only when the queued delegate runs.
			AddCommandImplementation(DockCommandDefinition.Instance, InvokeOn.CallingThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																							 CommandExecutionContext context,
																							 ParameterDictionary parameters) {
				ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(delegate
																						  {
																							  plugIn.ActOnCurrentWindow(window => { WindowResizeHelper.DockWindow(window); });
																						  },
																						  InvokePriority.Background);
			});

			// Smaller and larger cell size share ChangeCellSize, with false for smaller and true
			// for larger. Both run on the UI thread.
			AddCommandImplementation(ComputerControlWindowSmallerCommandDefinition.Instance, InvokeOn.UIThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																														   CommandExecutionContext context,
																														   ParameterDictionary parameters) {
				plugIn.ChangeCellSize(false);
			});

			AddCommandImplementation(ComputerControlWindowLargerCommandDefinition.Instance, InvokeOn.UIThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																														  CommandExecutionContext context,
																														  ParameterDictionary parameters) {
				plugIn.ChangeCellSize(true);
			});

			// This reuses the alignment readers from AlignMouse, but the alignment is applied to
			// the grid window instead of the pointer.
			AddCommandImplementation(AlignGridWindowCommandDefinition.Instance, InvokeOn.UIThread, delegate (Grid3.PlugIns.ComputerControl.ComputerControlPlugIn plugIn,
																											 CommandExecutionContext context,
																											 ParameterDictionary parameters) {
				plugIn.SetGridWindowAlignment(AlignmentCommandDefinition.GetHorizontalAlignment(parameters), AlignmentCommandDefinition.GetVerticalAlignment(parameters));
			});

			// This ignores the plug-in and the parameters. It reads the grid's CurrentAlignment
			// from the context's grid viewer and passes it to the move, so the window is moved
			// using its present alignment.
			AddCommandImplementation(MoveGridWindowToNextScreenCommandDefinition.Instance, InvokeOn.UIThread,
									 (plugIn, context, parameters) => { WindowResizeHelper.MoveComputerControlWindowToNextScreen(context.GridViewer.Grid.CurrentAlignment); });
		}

		/// <summary>
		/// Multiplies by 2π and divides by 360. For example, 180 gives π. No range check or wrap is
		/// applied, so 450 gives 2.5π.
		/// </summary>
		private static double ConvertDegreesToRadians(double angle)
		{
			return (angle * 2 * Math.PI) / 360.0;
		}

		/// <summary>
		/// Overridden with an empty body, so any speak request routed through this handler produces
		/// no output.
		/// </summary>
		protected override void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret, bool canUseSecondScreen)
		{
		}
	}
}
