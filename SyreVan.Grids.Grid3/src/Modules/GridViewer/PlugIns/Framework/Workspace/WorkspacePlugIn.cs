/*
 * Base for workspace plug-ins that hold editable text. It keeps per-plug-in verb and noun grammar
 * state, keeps the capitalisation of letter cells in step with the shift and caps lock indicators
 * and with grid changes, speaks text as it is typed, and saves its state through an
 * IWorkspacePlugInState made by the subclass. Most text features are virtual defaults that offer
 * nothing (no suggestions, no recording or printing, an empty context) for subclasses to override.
 * VerbState and NounState are built lazily from the grid set's locale, so the locale is read on
 * first use rather than in the constructor.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.PlugIns.Framework.Definitions;
using SyreVan.Grids.Grid3.Framework.Controls;
using SyreVan.Grids.Grid3.Modules.GridViewer.Controls;
using SyreVan.Grids.Grid3.Modules.GridViewer.DependencyProperties;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Dock;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EyeGaze;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Messaging;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Internet;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Photos;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.LiveCells;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Photos;
using SyreVan.Grids.Storage.PlugIns.WebControl;
using SyreVan.Grids.Storage.PlugIns.Demo;
using SyreVan.Grids.Storage.Grid3.GridCaches;
using SyreVan.Grids.Storage.Grid3.Media;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.PlugIns.Dock;
using SyreVan.Locales;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Text.TextProcessing.Predictor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Storage.MessageQueue;
using System.Windows;
using CommonMark.Syntax;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.Accessibility;
using SyreVan.Grids.Grid3.Modules.GridViewer.Events;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Cells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Controls;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;
using SyreVan.Grids.Grid3.PlugIns.Framework;
using SyreVan.Net;
using SyreVan.Grids.Storage.PlugIns.Switch;
using SyreVan.Grids.Grid3.Modules.GridViewer.Diagnostics;
using SyreVan.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Simulate;
using SyreVan.Annotations;
using SyreVan.Xml.Linq;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Actions;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils.Extensions;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells.ConversationLiveCellResizing;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells.MessageList;
using SyreVan.Grids.Grid3.GridApplication.LocaleSettings;
using SyreVan.Grids.Storage.Grid3.LiveCells.Framework;
using SyreVan.Grids.Grid3.Framework.Utils.Diagnostics;
using SyreVan.Grids.Grid3.Controls.DataProcessing;
using SyreVan.Logging;
using SyreVan.Grids.Storage.Grid3.MessageCaches.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    public abstract class WorkspacePlugIn : PlugInBase
    {
        /// <summary>
        /// Raised by RaiseTextChanged. After a user settings change it is raised from a Task.Run
        /// task, so handlers may run off the calling thread.
        /// </summary>
        public event EventHandler TextChanged;

        /// <summary>The computer control the program was started with (a service); none means computer control is not available.</summary>
        protected internal static IComputerControlImplementation GetComputerControl()
        {
            return ServiceContainer.GlobalInstance.GetServiceOrDefault<IComputerControlImplementation>()
                   ?? throw new InvalidOperationException("Computer Control not available.");
        }

        /// <summary>
        /// Built on first access by copying the locale verber's reset state into a new VerbState of
        /// its own. WorkspacePlugInState checks IsValueCreated so that it skips a state that was
        /// never touched.
        /// </summary>
        public Lazy<VerbState> VerbState { get; }

        private readonly IEnumerable<IIndicatorStateKey> _indicatorStateKeys;
        private readonly Func<NounState> GetDefaultNounState;

        private NounState _nounState;

        /// <summary>
        /// PredictionEnabled reports this source's IsEnabled.
        /// </summary>
        protected readonly DisablingTokenSource _predictionDisablingTokenSource = new DisablingTokenSource();

        public NounState NounState
        {
            // Setting null makes the next read fetch a fresh default through GetDefaultNounState.
            get => _nounState ??= GetDefaultNounState();
            set => _nounState = value;
        }

        public virtual IEnumerable<TextBase> GetSuggestions(int maxSuggestions, IEnumerable<string> except, bool alwaysKeepFirstSuggestion, IEqualityComparer<string> comparer) => Enumerable.Empty<TextBase>();

        public virtual TextContext Context => new TextContext(
            DocumentController.CreateTextBase(string.Empty),
            null,
            null);

        public virtual bool CanRecord => false;
        public virtual bool CanPrint => false;

        public virtual bool IsAutoReplaceAvailable => false;

        public bool PredictionEnabled => _predictionDisablingTokenSource.IsEnabled; 

        protected WorkspacePlugIn(IPlugInDefinition definition, IGridViewer gridViewer) : base(definition, gridViewer)
        {
            VerbState = new Lazy<VerbState>(() =>
                                            {
                                                var state = new VerbState();
                                                state.CloneProperties(gridViewer.GridSet.Locale.Verber.Config.ResetState);
                                                return state;
                                            });

            GetDefaultNounState = () => gridViewer.GridSet.Locale.Nouner.GetDefaultNounState();
            
            // Only the shift and caps lock indicators are watched; HandleIndicatorStatusChanged
            // ignores changes to any other indicator.
            _indicatorStateKeys = new IndicatorCommandDefinition[] {ToggleShiftCommandDefinition.Instance, CapsLockCommandDefinition.Instance}
                .Select(cd => cd.ToIndicatorStateKey())
                .ToList();

            AddDisposableEventHandler<EventHandler<IndicatorStateChangedEventArgs>>(
                h => GridApp.IndicatorStatus.IndicatorStatusChanged += h,
                h => GridApp.IndicatorStatus.IndicatorStatusChanged -= h,
                HandleIndicatorStatusChanged);
        }

        internal virtual TextBase CloneSelectedText(AddToWordListUnit unit)
        {
            return null;
        }
        
        public virtual void OnTextSpoken(TextBase textBase, MoveInsertionPointUnit unit) {}

        public virtual SymbolTextBlockViewModel CreateTextBlockViewModel() => null;
        
        public virtual double GetFontSize() => 0.0;

        protected override void OnUserSettingsChanged()
        {
            // TextChanged is raised on a background task and the base handler runs without waiting
            // for it, so the order between the two is not fixed.
            Task.Run(() => RaiseTextChanged());
            base.OnUserSettingsChanged();
        }

        protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
        {
            base.OnGridChanged(gridChangedEventArgs);

            // Letter cells of the new grid are refreshed after the base handling, so they show the
            // current capitalisation.
            CapitalisationHelper.UpdateLetterCells(GridViewer);
        }

        public virtual void Activated()
        {
        }

        private void HandleIndicatorStatusChanged(object sender, IndicatorStateChangedEventArgs e)
        {
            if (e.HasChanged(_indicatorStateKeys))
                CapitalisationHelper.UpdateLetterCells(GridViewer);
        }
        

        internal virtual void RaiseTextChanged()
        {
            TextChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void SpeakAsYouType(TextBase fullTextUpToCaret, TextBase text)
        {
            var secondaryDisplayService = ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>();
            //if no letters are to be spoken but 2nd screen is active make it busy/mute
            if (!CanSpeakAsYouType || TextBase.IsNullOrEmpty(fullTextUpToCaret))
            {
                if (CanUseSecondScreen)
                {
                    secondaryDisplayService.SendBusyMessage(GridViewer.GridSet.Settings.Language);
                }
                return;
            }

            // fullTextUpToCaret is expected to end with text, and the preceding text is what is
            // left after cutting text's length off the end. Example: full text "the cat" with text
            // "cat" gives "the ".
            var previousTextBase = fullTextUpToCaret.Substring(0, fullTextUpToCaret.Text.Length - text.Text.Length);
            // The helper picks, from the speech settings, what to speak and reports the unit,
            // which is then passed to Speak and OnTextSpoken.
            var textBase = SpeakAsYouTypeHelper.SpeakAsYouType(GridApp.User.Settings.SpeechSettings, previousTextBase, text, out var unit);

            // Whitespace-only text is neither spoken nor sent as busy, because the else branch
            // checks only for empty text.
            if (!TextBase.IsNullOrWhiteSpace(textBase))
            {
                SpeechPluginCommandHandler.Speak(
                    fullTextUpToCaret,
                    textBase,
                    new SpeechLanguageOptions(GridViewer),
                    GridViewer.GridSet.Locale.Settings,
                    CanUseSecondScreen,
                    unit,
                    false,
                    false,
                    CancellationToken.None,
                    true);
                // Subclasses are told what was spoken only when something non-blank was spoken.
                OnTextSpoken(textBase, unit);
            }
            //OR if SAYT text is empty but 2nd screen is active make it busy/mute 
            else if (CanUseSecondScreen && TextBase.IsNullOrEmpty(textBase))
            {
                secondaryDisplayService.SendBusyMessage(GridViewer.GridSet.Settings.Language);
            }
        }

        protected abstract IWorkspacePlugInState CreatePlugInState();

        public override GridViewerPlugInState SaveState()
        {
            // A subclass may return null here, and then null is saved. The cast requires any
            // non-null state to also be a GridViewerPlugInState, as WorkspacePlugInState<TP> is.
            var state = CreatePlugInState();
            state?.CopyFrom(this);
            return (GridViewerPlugInState) state;
        }

        protected virtual bool _canSpeakAsYouType => false;
        /// <summary>
        /// Speak-as-you-type needs the subclass to opt in through _canSpeakAsYouType and also needs
        /// this to be true. It is true when no SpeechPlugin is loaded, or when that plug-in allows
        /// it.
        /// </summary>
        protected bool AllowSpeakAsYouType =>
            //always speak selection when the speech plugin has been removed 
            GridViewer.PlugInManager.GetPlugIn<SpeechPlugin>() is not { } speechPlugin ||
            speechPlugin.AllowSpeakAsYouType;
        protected bool CanSpeakAsYouType => _canSpeakAsYouType && AllowSpeakAsYouType;
    }
}
