/*
 * Chat workspace plug-in that drives its history auto-content source. Text changes and
 * user-setting changes trigger a suggestion refresh. Spoken text is handed over to be stored as
 * phrases when every recording condition passes. Delete-mode toggling and single deletions go to
 * the same source, which is created for, and retrieved by, the "Chat.History" key.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Chat;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class ChatPlugIn : SymbolWorkspacePlugIn<SymbolWorkspaceCore>
    {
        /// <summary>
        /// Printing needs non-empty text in the symbol text box.
        /// </summary>
        public override bool CanPrint => !string.IsNullOrEmpty(Core.SymbolTextBox.Document.Text);

        public override bool CanUseSecondScreen => true;

        public ChatPlugIn(IPlugInDefinition definition, GridViewer gridViewer, ChatPlugInState plugInState)
            : base(definition, gridViewer)
        {
            // State is optional. Null leaves the plug-in in its fresh state.
            plugInState?.ApplyTo(this);

            TextChanged += OnTextChanged;
        }

        protected override IWorkspacePlugInState CreatePlugInState()
        {
            return new ChatPlugInState();
        }

        protected override void OnUserSettingsChanged()
        {
            // Refreshes the suggestions first so they reflect the changed settings, then runs the
            // base handling.
            OnTextChanged(this, EventArgs.Empty);

            base.OnUserSettingsChanged();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // With no current workspace plug-in there is nothing to refresh. Refreshing also
            // happens only when that plug-in can record.
            if (GridViewer.CurrentWorkspacePlugIn == null)
                return;

            if (GridViewer.CurrentWorkspacePlugIn.CanRecord)
            {
                var chatHistoryAutoContentSource = GetChatHistoryAutoContentSource();
                chatHistoryAutoContentSource.OnTextTyped();
            }
        }

        public override void OnTextSpoken(TextBase text, MoveInsertionPointUnit unit)
        {
            // Only learn phrases if we're speaking all, word, or character
            if (unit != MoveInsertionPointUnit.All && unit != MoveInsertionPointUnit.Word &&
                unit != MoveInsertionPointUnit.Character)
                return;

            // Each gate below returns early. CanRecord, the LearnPhrases setting and
            // IsRecordingAllowed must all pass.
            var context = GridViewer.CurrentWorkspacePlugIn.Context;
            if (!GridViewer.CurrentWorkspacePlugIn.CanRecord)
                return;

            if (!GridApp.User.Settings.DictionarySettings.LearnPhrases)
                return;

            // Don't record in "do not record" mode.
            if (!GridViewer.IsRecordingAllowed)
            {
                return;
            }
            var chatHistoryAutoContentSource = GetChatHistoryAutoContentSource();
            chatHistoryAutoContentSource.OnTextSpoken(text);
        }

        private ChatHistoryAutoContentSource GetChatHistoryAutoContentSource()
        {
            // The key must match the one CreateAutoContentSource recognises. The cast assumes the
            // registered source is a ChatHistoryAutoContentSource.
            return (ChatHistoryAutoContentSource)GetAutoContentSource("Chat.History");
        }

        protected override AutoContentSource CreateAutoContentSource(string autoContentType)
        {
            return autoContentType == "Chat.History" ? new ChatHistoryAutoContentSource(GridViewer) : null;
        }

        internal void ToggleDeleteFromChatHistory(ToggleAction toggleAction)
        {
            IndicatorCommandHelper.ToggleDelete(toggleAction, GridViewer, DeleteFromHistoryToggleCommandDefinition.Instance, DeleteHistoryAutoContentCommandDefinition.Instance);
            
            var chatHistoryAutoContentSource = GetChatHistoryAutoContentSource();
            // Raises a change without new items, so the cells rebuild their commands, switching
            // between insert and delete for the new toggle state.
            chatHistoryAutoContentSource.RaiseAutoContentChanged(false, allowRaiseTargetsAvailableEvent: true);
        }

        internal void DeleteFromChatHistory(GridViewer gridViewer, int index)
        {
            // index is the phrase id placed in the command by GetCommands.
            IndicatorCommandHelper.Delete(gridViewer, DeleteFromHistoryToggleCommandDefinition.Instance, DeleteHistoryAutoContentCommandDefinition.Instance);

            var chatHistoryAutoContentSource = GetChatHistoryAutoContentSource();
            chatHistoryAutoContentSource.RemovePhraseAt(index);

            // Re-running the suggestion query drops the deleted phrase from the displayed list.
            OnTextChanged(this, EventArgs.Empty);
        }
    }

}
