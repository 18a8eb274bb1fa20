/*
 * Wraps a CellParameters model and raises one ParameterChanged event whenever any parameter in the
 * model raises ValueChanged. Subscriptions to the individual parameters exist only while
 * ParameterChanged has at least one handler: adding the first handler attaches to every parameter
 * in Model.Values, and removing the last handler detaches them. Create returns null for a null
 * model, whereas the constructor throws.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class CellParametersViewModel : ViewModelBase
    {
        public CellParameters Model { get; }

        private CellParametersViewModel(CellParameters model)
        {
            this.Model = model ?? throw new ArgumentNullException(nameof(model));
        }

        #region ParameterChanged event handling

        /// <summary>
        /// Serializes adding and removing handlers, so the attached flag and the per-parameter
        /// subscriptions stay consistent when handlers change on several threads.
        /// </summary>
        private readonly object _eventHandlerUpdateLock = new object();
        private Boolean _isAttached = false;
        event EventHandler _parameterChanged;

        public event EventHandler ParameterChanged
        {
            add
            {
                lock (_eventHandlerUpdateLock)
                {
                    _parameterChanged += value;
                    UpdateEventHandlers(_parameterChanged != null);
                }
            }
            remove
            {
                lock (_eventHandlerUpdateLock)
                {
                    _parameterChanged -= value;
                    UpdateEventHandlers(_parameterChanged != null);
                }
            }
        }

        /// <summary>
        /// Acts only when the state changes; repeated calls with the same flag do nothing, so each
        /// parameter carries at most one subscription from this instance.
        /// </summary>
        private void UpdateEventHandlers(Boolean shouldAttach)
        {
            if (!_isAttached && shouldAttach)
            {
                foreach (Parameter parameter in this.Model.Values)
                {
                    parameter.ValueChanged += OnParameterValueChanged;
                }
                _isAttached = true;
            }
            else
            if (_isAttached && !shouldAttach)
            {
                foreach (Parameter parameter in this.Model.Values)
                {
                    parameter.ValueChanged -= OnParameterValueChanged;
                }
                _isAttached = false;
            }
           
        }

        /// <summary>
        /// Passes the changed parameter on as sender, with empty event args.
        /// </summary>
        private void OnParameterValueChanged(object sender, EventArgs e)
        {
            _parameterChanged?.Invoke(sender, EventArgs.Empty);
        }

        #endregion ParameterChanged event handling

        public static CellParametersViewModel Create(CellParameters model)
        {
            if (model == null)
            {
                return null;
            }
            return new CellParametersViewModel(model);
        }

        public static CellParametersViewModel CreateMigratedDefaultParameters(string liveCellId)
        {
            // If the migrated-defaults factory returns null, Create returns null here as well.
            return CellParametersViewModel.Create(CellParameters.CreateMigratedDefaultParameters(liveCellId));
        }
    }
}
