/*
 * Base for plug-ins that play animations in a player set from outside through AnimationPlayer. Key
 * presses and script actions are queued under locks by the Queue methods, which then raise
 * KeyPress or JavaScriptActionEvent; listeners drain each queue with GetKeyPresses or
 * GetJavaScriptActions. When the grid changes to one without animation cells, the player is
 * disposed on the UI thread and both queues are emptied. Disposing the plug-in does the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.OnScreenKeyboard.PluginActions;
using SyreVan.Services;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation
{
    public abstract class BrowserAnimationPlugInBase : PlugInBase
    {
        /// <summary>
        /// Set by outside code; this class only disposes it and resets it to null.
        /// </summary>
        public IDisposable AnimationPlayer { get; set; }
        private readonly List<char?> _keyPresses = [];
        private readonly List<string> _scriptActions = [];

        public event EventHandler KeyPress;
        
        public event EventHandler JavaScriptActionEvent;

        public string SchemeName { get; }

        public BrowserAnimationPlugInBase(IPlugInDefinition definition, GridViewer gridViewer, string schemeName) : base(definition, gridViewer)
        {
            this.SchemeName = schemeName;
        }

        /// <summary>
        /// Runs only while a player exists; a grid that still has an animation cell keeps it
        /// running.
        /// </summary>
        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            if (AnimationPlayer != null)
            {
                var isOnAnimation = GridViewer.Grid.Cells.Any(c => c.Content is AnimationLiveCellViewModel);
                if (isOnAnimation == false)
                {
                    // Disposal is sent to the UI thread, so the player and queues are cleared
                    // after this handler returns, not during it.
                    ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                    {
                        DisposeAnimationPlayer();
                    });
                }
            }
        }
        
        /// <summary>
        /// A null key is accepted and queued like any other. The event is raised after the lock is
        /// released, so a handler on another thread can take the lock to drain the queue.
        /// </summary>
        public void QueueKeyPress(char? key)
        {
            lock (_keyPresses)
            {
                _keyPresses.Add(key);
            }
            KeyPress?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the queued keys in arrival order and empties the queue, so each key is handed
        /// out once; an empty queue gives an empty list.
        /// </summary>
        public List<char?> GetKeyPresses()
        {
            lock (_keyPresses)
            {
                var removed = _keyPresses.ToList();
                _keyPresses.Clear();
                return removed;
            }
        }

        public void QueueScriptAction(string action)
        {
            lock (_scriptActions)
            {
                _scriptActions.Add(action);
            }
            JavaScriptActionEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Works like GetKeyPresses: returns the actions in arrival order and empties the queue.
        /// </summary>
        public List<string> GetJavaScriptActions()
        {
            lock (_scriptActions)
            {
                var removed = _scriptActions.ToList();
                _scriptActions.Clear();
                return removed;
            }
        }
        
        /// <summary>
        /// The queues are emptied after the player is disposed, so input left over from a closed
        /// animation is not handed to the next player.
        /// </summary>
        void DisposeAnimationPlayer()
        {
            AnimationPlayer?.Dispose();
            AnimationPlayer = null;
            lock (_keyPresses)
            {
                _keyPresses.Clear();
            }
            lock (_scriptActions)
            {
                _scriptActions.Clear();
            }
        }

        /// <summary>
        /// The player and queues are cleared before the base teardown runs.
        /// </summary>
        protected override void OnDispose()
        {
            DisposeAnimationPlayer();
            base.OnDispose();
        }
    }
}
