/*
 * Sets a caption through the supplied callback, and undo sets the original caption back before
 * running the optional extra undo action. Update can change the target caption after creation; if
 * the action has already executed, the new caption is applied at once.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeCaptionAction : GridEditAction
    {
        private readonly Action _additionalUndoAction;
        private readonly Action<string> _setCaption;
        private readonly string _originalCaption;
        private string _caption;

        public ChangeCaptionAction(Action<string> setCaption, string originalCaption, string caption = null, Action additionalUndoAction = null)
        {
            _setCaption = setCaption;
            _originalCaption = originalCaption;
            // Without a caption, the target equals the original, so the action is not effective
            // until Update supplies a different one.
            _caption = caption ?? originalCaption;
            _additionalUndoAction = additionalUndoAction;
        }

        public void Update(string caption)
        {
            _caption = caption;
            if (HasExecuted)
            {
                _setCaption(_caption);
            }
        }

        protected override void OnExecute()
        {
            _setCaption(_caption);
        }

        protected override void OnUndo()
        {
            _setCaption(_originalCaption);
            
            if (_additionalUndoAction != null)
            {
                _additionalUndoAction();
            }
        }

        /// <summary>
        /// Joining the two strings catches both being null or empty. For example, null and "" give
        /// "" and so are not effective, while null and "A" are effective.
        /// </summary>
        public override bool IsEffective => !string.IsNullOrEmpty(_originalCaption + _caption) && _originalCaption != _caption;
    }
}
