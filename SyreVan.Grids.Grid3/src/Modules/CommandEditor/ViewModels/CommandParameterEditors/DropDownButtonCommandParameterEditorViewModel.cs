/*
 * View model for a drop-down button in a parameter editor: a caption, an icon image path, an
 * enable flag, an open flag and a list of DropDownButtonItem entries. Choosing an entry is a
 * one-off action: the selection is cleared straight afterwards, so the list never keeps a selected
 * item.
 */
using System;
using System.Collections.ObjectModel;
using SyreVan.ComponentModel;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class DropDownButtonCommandParameterEditorViewModel : CommandParameterEditorViewModelBase
    {
        #region Fields

        private readonly string _caption;
        private readonly string _image;
        private bool _dropDownOpen;
        private object _selectedItem;
        #endregion

        #region Construction

        public string Caption
        {
            get { return _caption; }
        }

        public string Image
        {
            get { return _image; }
        }

        public ObservableCollection<DropDownButtonItem> Items { get; private set; }

        public DropDownButtonCommandParameterEditorViewModel(string caption, ButtonCommandParameterEditorViewModel.ButtonIcons icon)
        {
            _caption = caption;
            // The icon's enum name becomes a file name under ..\Resources; for example, a member
            // named Add gives ..\Resources\Add.png. A value with no named member gives
            // ..\Resources\.png, because Enum.GetName returns null and string.Format prints null
            // as empty.
            _image = string.Format(@"..\Resources\{0}.png", Enum.GetName(typeof(ButtonCommandParameterEditorViewModel.ButtonIcons), icon));
            Items = new ObservableCollection<DropDownButtonItem>();
        }

        #endregion

        #region IsEnabled

        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                NotifyOfPropertyChange("IsEnabled");
            }
        }

        #endregion

        public bool DropDownOpen
        {
            get
            {
                return _dropDownOpen;
            }
            set
            {
                _dropDownOpen = value;
                NotifyOfPropertyChange("DropDownOpen");
            }
        }

        /// <summary>
        /// A non-null item queues a background-priority reset to null on the UI thread, which runs
        /// after the current set completes. The reset passes null, so it queues nothing further.
        /// </summary>
        public object NullSelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                NotifyOfPropertyChange("NullSelectedItem");

                if (value != null)
                    ////Invoke back to set the null value after the current set has completed
                    SyreVan.Services.ServiceContainer.GlobalInstance.GetService<SyreVan.Threading.IDispatcher>().QueueOnUIThread(() => NullSelectedItem = null, SyreVan.Threading.InvokePriority.Background);
            }
        }
    }

    /// <summary>
    /// One entry in the drop-down list. IsEnabled starts as true, and none of its setters call
    /// NotifyOfPropertyChange.
    /// </summary>
    public class DropDownButtonItem : ViewModelBase
    {
        public bool IsEnabled { get; set; }
        public string Caption { get; set; }
        public string Status { get; set; }

        public ISymbol Symbol { get; set; }

        public RelayCommand Command { get; set; }

        public DropDownButtonItem()
        {
            IsEnabled = true;
        }
    }
}
