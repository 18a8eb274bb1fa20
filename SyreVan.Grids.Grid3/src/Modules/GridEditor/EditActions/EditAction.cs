/*
 * Abstract undoable action on a target, with two separate modes: execute/undo and
 * preview/undo-preview. HasExecuted and HasPreviewed keep the modes exclusive. BeforeExecute
 * rejects starting while either flag is set, and each undo demands its own flag and rejects the
 * other's, so the calls must be paired. By default previews run the same OnExecute and OnUndo as a
 * real execution.
 */
using System;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public abstract class EditAction<T>
    {
        public bool HasExecuted { get; private set; }
        public bool HasPreviewed { get; private set; }
        public T Target { get; private set; }
        /// <summary>
        /// An ineffective action cannot be executed or previewed; both throw.
        /// </summary>
        public virtual bool IsEffective => true;

        public void Execute(T target = default)
        {
            if (!IsEffective)
            {
                throw new InvalidOperationException("EditAction has no effect.");
            }
            BeforeExecute(target);
            OnExecute();
            // Set only after OnExecute returns, so a throwing OnExecute leaves the action not
            // executed.
            HasExecuted = true;
        }

        public void ExecutePreview(T target)
        {
            if (!IsEffective)
            {
                throw new InvalidOperationException("EditAction has no effect.");
            }
            BeforeExecute(target);
            OnExecutePreview();
            HasPreviewed = true;
        }

        public void Undo()
        {
            if (HasPreviewed)
            {
                throw new InvalidOperationException("EditAction has already been previewed.");
            }
            if (!HasExecuted)
            {
                throw new InvalidOperationException("EditAction has not been executed.");
            }
            OnUndo();
            // Clearing the flag lets the same action be executed again, as redo would need.
            HasExecuted = false;
        }

        public void UndoPreview()
        {
            if (HasExecuted)
            {
                throw new InvalidOperationException("EditAction has already been executed.");
            }
            if (!HasPreviewed)
            {
                throw new InvalidOperationException("EditAction has not been previewed.");
            }
            OnUndoPreview();
            HasPreviewed = false;
        }

        protected virtual void BeforeExecute(T target)
        {
            if (HasPreviewed)
            {
                throw new InvalidOperationException("EditAction has already been previewed.");
            }
            if (HasExecuted)
            {
                throw new InvalidOperationException("EditAction has already been executed.");
            }
            // Target is replaced on every start, including by default(T) when Execute gets no
            // argument.
            Target = target;
        }

        protected virtual void OnExecutePreview()
        {
            OnExecute();
        }

        protected virtual void OnUndoPreview()
        {
            OnUndo();
        }

        protected abstract void OnExecute();

        protected abstract void OnUndo();
    }
}
