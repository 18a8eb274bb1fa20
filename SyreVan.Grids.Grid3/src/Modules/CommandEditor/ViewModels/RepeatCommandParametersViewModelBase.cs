/*
 * Shared base for editing repeat-style commands whose command type is the value type T. Command
 * type, repeat count, repeat gap and hold duration are all read from and written to the model
 * parameters through static helpers on RepeatCommandDefinition<T>. Derived classes create the
 * three protected parameter view models and define when the repeat and hold rows apply. A change
 * to CommandType then triggers UpdateParameterViewModels to show or hide those rows.
 */
using System;
using System.Linq.Expressions;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels
{
    public abstract class RepeatCommandParametersViewModelBase<T> : CommandParametersViewModel
        where T : struct
    {
        /// <summary>
        /// These stay null until a derived class assigns them, and UpdateParameterViewModels checks
        /// each one for null before using it.
        /// </summary>
        protected CommandParameterViewModel _repeatCountParameterViewModel;
        protected CommandParameterViewModel _repeatGapParameterViewModel;
        protected CommandParameterViewModel _holdDurationParameterViewModel;

        public virtual T CommandType
        {
            get => RepeatCommandDefinition<T>.GetCommandType(Command.Model.Parameters);
            set
            {
                RepeatCommandDefinition<T>.SetCommandType(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(CommandType));
            }
        }

        public int RepeatCount
        {
            get => RepeatCommandDefinition<T>.GetRepeatCount(Command.Model.Parameters);
            set
            {
                RepeatCommandDefinition<T>.SetRepeatCount(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(RepeatCount));
            }
        }

        public TimeSpan RepeatGap
        {
            get => RepeatCommandDefinition<T>.GetRepeatGap(Command.Model.Parameters);
            set
            {
                RepeatCommandDefinition<T>.SetRepeatGap(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(RepeatGap));
            }
        }

        public TimeSpan HoldDuration
        {
            get => RepeatCommandDefinition<T>.GetHoldDuration(Command.Model.Parameters);
            set
            {
                RepeatCommandDefinition<T>.SetHoldDuration(Command.Model.Parameters, value);
                NotifyOfPropertyChange(nameof(HoldDuration));
            }
        }

        /// <summary>
        /// Repeat count and repeat gap share this flag, so they are always shown or hidden
        /// together.
        /// </summary>
        protected abstract bool IsRepeatVisible { get; }

        protected abstract bool IsHoldVisible { get; }

        public RepeatCommandParametersViewModelBase(CommandViewModel command)
            : base(command)
        {
            // Visibility is refreshed only when CommandType raises a change, so a derived class
            // should call UpdateParameterViewModels itself once its rows exist, or they keep their
            // starting visibility.
            this.AddRemotelyUndoablePropertyChangedEventHandler(() => CommandType, (sender, e) =>
            {
                UpdateParameterViewModels();
            });
        }

        protected virtual void UpdateParameterViewModels()
        {
            if (_repeatCountParameterViewModel != null)
                _repeatCountParameterViewModel.IsVisible = IsRepeatVisible;
            if (_repeatGapParameterViewModel != null)
                _repeatGapParameterViewModel.IsVisible = IsRepeatVisible;
            if (_holdDurationParameterViewModel != null)
                _holdDurationParameterViewModel.IsVisible = IsHoldVisible;
        }
    }
}
