/*
 * Wraps a click action, a caption and an icon choice into a bindable button editor. Both
 * constructors end in the Action<object> one, which builds the RelayCommand once; the caption and
 * icon stay changeable and raise change notices.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using System;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class ButtonCommandParameterEditorViewModel : CommandParameterEditorViewModelBase
    {
        /// <summary>
        /// Adapts a parameterless action by wrapping it in a lambda that discards the command
        /// parameter, so the Action&lt;object&gt; constructor does all setup.
        /// </summary>
        public ButtonCommandParameterEditorViewModel(Action buttonAction, string caption, ButtonIcons icon) : this(
            _ => buttonAction(), caption, icon)
        {
        }

        public ButtonCommandParameterEditorViewModel(Action<object> buttonAction, string caption, ButtonIcons icon)
        {
            _command = new RelayCommand(buttonAction);
            _caption = caption;
            _buttonIcon = icon;
        }

        private readonly RelayCommand _command;

        public enum ButtonIcons
        {
            Record,
            MoreOptions,
            Test,
            Edit,
            Stop,
        }

        public RelayCommand Command
        {
            get
            {
                return _command;
            }
        }

        private ButtonIcons _buttonIcon;
        public ButtonIcons ButtonIcon {
            get => _buttonIcon;
            set {
                _buttonIcon = value;
                NotifyOfPropertyChange(nameof(ButtonIcon));
            }
        }

        /// <summary>
        /// Image has no setter or notice of its own; it is marked as derived from ButtonIcon, whose
        /// setter notifies only its own name.
        /// </summary>
        [DependsOn(nameof(ButtonIcon))]
        public string Image
        {
            get
            {
                // The enum member name becomes the file name: Stop gives ..\Resources\Stop.png,
                // while a value outside the enum makes Enum.GetName return null, giving
                // ..\Resources\.png.
                return string.Format(@"..\Resources\{0}.png", Enum.GetName(typeof(ButtonIcons), ButtonIcon));
            }
        }
            

        private string _caption;
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
                NotifyOfPropertyChange(nameof(Caption));
            }
        }
    }
}
