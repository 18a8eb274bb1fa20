/*
 * Two-way binding between an editor's Value and one property of an object that raises
 * PropertyChanged, given as a lambda such as () => this.Delay. The constructor takes a compiled
 * getter, a reflection-based setter and the owning object from the expression. It subscribes to
 * the owner's PropertyChanged, so outside changes to that property refresh Value. Writes to Value
 * go straight through the setter when no Editor is set; otherwise they become ChangeSettingAction
 * objects run by the Editor's editing context. OnDispose detaches from the owner and stops further
 * writes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public abstract class CommandParameterEditorViewModel<T> : CommandParameterEditorViewModelBase
    {
        private readonly Func<T> _getValue;
        private Action<T> _setValue;
        private readonly PropertyInfo _propertyInfo;
        private readonly INotifyPropertyChanged _contextObject;

        /// <summary>
        /// The action this editor last handed to the editing context. It is used to fold a run of
        /// edits into one step.
        /// </summary>
        private EditAction<IGridViewModel> _lastAction;

        public T Value
        {
            get 
            { 
                return _getValue();
            }
            set
            {
                var oldValue = _getValue();
                // Null-aware inequality. Setting null over null, or a value that Equals the
                // current one, produces no action and no notification.
                if (value == null && oldValue != null || value != null && !value.Equals(oldValue))
                {
                    var setValue = _setValue;
                    if (setValue != null)
                    {
                        if (Editor != null)
                        {
                            // If this editor's previous action is still on top of the editing
                            // context, it is undone before the new one runs. Repeated edits, for
                            // example a slider moved through 3, 4 and 5, then replace each other
                            // instead of piling up.
                            if (_lastAction != null && _lastAction == Editor.EditingContext.PeekLastAction())
                                Editor.EditingContext.UndoLastAction();

                            var args = new EditActionCreatedEventArgs
                                {
                                    EditAction = new ChangeSettingAction<T>(_getValue, setValue, value, Enumerable.Empty<string>())
                                };

                            
                            // Listeners may replace args.EditAction, because the action that is
                            // stored and run below is read back from args after the event.
                            RaiseEditActionCreated(args);

                            _lastAction = args.EditAction;

                            SelectionHelper.ExtendAutoContentSelection(Editor);

                            Editor.EditingContext.DoAction(_lastAction);

                            
                        }
                        else
                            setValue(value);
                    }

                    NotifyOfPropertyChange("Value");

                }
            }
        }

        public CommandParameterEditorViewModel(Expression<Func<T>> propertyExpression)
        {
            _getValue = propertyExpression.Compile();

            if (propertyExpression == null)
                throw new InvalidOperationException("Expression must be a lambda");

            Expression body = propertyExpression.Body;
            var memberExpression = body as MemberExpression;
            if (memberExpression == null)
                throw new InvalidOperationException("Expression must be a member expression");

            _propertyInfo = memberExpression.Member as PropertyInfo;
            if (_propertyInfo == null)
                throw new InvalidOperationException("Member must be a property");

            // The owner must be a constant node. The compiler emits one for this in () =>
            // this.Delay. A property reached through a local or field, as in () => settings.Delay,
            // sits on a further member node and fails here.
            var constantExpression = memberExpression.Expression as ConstantExpression;
            if (constantExpression == null)
                throw new InvalidOperationException("Member expression must be a constant");

            _contextObject = constantExpression.Value as INotifyPropertyChanged;
            if (_contextObject == null)
                throw new InvalidOperationException("Expression context must implement INotifyPropertyChanged");

            // Writes go through PropertyInfo.SetValue on the captured owner, so the property's own
            // setter logic runs.
            _setValue = x => _propertyInfo.SetValue(_contextObject, x);

            _contextObject.PropertyChanged += OnContextObjectPropertyChanged;
           
        }

        /// <summary>
        /// Relays a change of the watched property, matched by name, as a change of Value. Other
        /// property names are ignored.
        /// </summary>
        private void OnContextObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _propertyInfo.Name)
            {
                NotifyOfPropertyChange("Value");
            }
        }

        protected override void OnDispose()
        {
            // Once _setValue is null, later Value sets still compare and notify but write nothing.
            _setValue = null;
            _contextObject.PropertyChanged -= OnContextObjectPropertyChanged;

            base.OnDispose();
        }
    }
}
