namespace SyreVan.ComponentModel
{
    /// <summary>The base of the program's view models: observable and disposable.</summary>
    public abstract class ViewModelBase : ObservableBase
    {
    }
}
